/*
 * Loads the scene at build index 2 when this object is clicked.
 */
using UnityEngine;
public class GoToHelp : MonoBehaviour {
	void OnMouseDown () {
		Application.LoadLevel(2);
	}
}

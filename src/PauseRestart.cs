/*
 * Reloads the current scene by name when this object is clicked.
 */
using UnityEngine;

public class PauseRestart : MonoBehaviour {
	void OnMouseDown () {
		Application.LoadLevel(Application.loadedLevelName);
	}
}

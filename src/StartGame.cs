/*
 * Reloads the currently loaded scene when this object is clicked, restarting play.
 */
using UnityEngine;

public class StartGame : MonoBehaviour {

	void OnMouseDown(){
		Application.LoadLevel(Application.loadedLevel);
	}
}

/*
 * Closes the pause menu when clicked. It hides every renderer and collider under "menubuttons" and
 * sets the time scale back to 1.
 */
using UnityEngine;

public class PauseContinue : MonoBehaviour {
	GameObject menuButtons;
	
	// Use this for initialization
	void Start () {
		Time.timeScale = 1f;
		menuButtons =  GameObject.Find("menubuttons");
	}
	void OnMouseDown() {
		foreach (Renderer ren in menuButtons.GetComponentsInChildren<Renderer>()) {
			ren.enabled=false;
			if(ren.collider != null)
				ren.collider.enabled = false;
		}
		Time.timeScale = 1f;
	}
}

/*
 * Handles Escape and clicks on this object. Escape quits from scene 0; elsewhere it toggles a
 * pause menu, made of the renderers and colliders under "menubuttons", through Time.timeScale.
 * Clicking this object quits.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour {
	GameObject menuButtons;
	GameObject switcher;
	
	// Use this for initialization
	void Start () {
		Time.timeScale = 1f;
		menuButtons =  GameObject.Find("menubuttons");
		switcher =  GameObject.Find("3dSwitcher");
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(Application.loadedLevel == 0) {
				Application.Quit();
			} else {
				// A zero time scale means the menu is open, so Escape closes it and resumes.
				if(Time.timeScale == 0) {
					foreach (Renderer ren in menuButtons.GetComponentsInChildren<Renderer>()) {
						ren.enabled=false;
						if(ren.collider != null)
							ren.collider.enabled = false;
					}
					Time.timeScale = 1f;
					switcher.SendMessage("FixCameraView");
				} else if(MoveObj.gameOverSide == -1) {
					foreach (Renderer ren in menuButtons.GetComponentsInChildren<Renderer>()) {
						if(MoveObj.gameOverSide != -1)
							if(ren.name == "continueGame" || ren.name == "continueTxt") {
								continue;
							}
						ren.enabled=true;
						if(ren.collider != null)
							ren.collider.enabled = true;
					}
					Time.timeScale = 0f;
					Camera.main.orthographic = true;
				}
			}
		}
	}
	void OnMouseDown() {
		Application.Quit();
	}
}

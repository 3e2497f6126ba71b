/*
 * Animates a title screen: on start both curtains close with an elastic ease and the menu buttons
 * move into view, and clicking this object opens the curtains and hides the buttons over three
 * seconds, then loads scene1 once just over a second has passed.
 */
using UnityEngine;

public class PlayGame : MonoBehaviour {

	GameObject curtainLeft;
	GameObject curtainRight;
	GameObject menuButtons;
	/// <summary>
	/// Set only by a click; until then Update counts no time.
	/// </summary>
	bool startGame;
	float curTime;

	private float closeXLeft = -9.702508f;
	private float closeXRight =  9.963216f;
	private float openXLeft = -29.07722f;
	private float openXRight = 29.97237f;
	private float menuButtonsHide = -33.23689f;
	private float menuButtonsShow = 9.795094f;

	// Use this for initialization
	void Start () {
		startGame = false;

		curTime = 0;
		curtainLeft = GameObject.Find ("curtainLeft");
		curtainRight = GameObject.Find ("curtainRight");
		menuButtons = GameObject.Find ("menubuttons");

		iTween.MoveTo(curtainLeft, iTween.Hash("x", closeXLeft, "time", 1f, "easetype", iTween.EaseType.easeInOutElastic));
		iTween.MoveTo (curtainRight, iTween.Hash ("x", closeXRight, "time", 1f, "easetype", iTween.EaseType.easeInOutElastic));
		iTween.MoveTo(menuButtons, iTween.Hash("y", menuButtonsShow, "time",1f, "easetype", iTween.EaseType.easeInOutElastic));
	}
	
	// Update is called once per frame
	void Update () {
		Debug.Log ("start? " + startGame);
		if (startGame) {
			curTime += Time.deltaTime;
				
			// Passes just over one second after the click, so loading begins before the
			// three-second opening tweens end.
			if(curTime>1){
				StartGame();
			}
		}
	}

	void OnMouseDown(){
		startGame = true;

		iTween.MoveTo(curtainLeft, iTween.Hash("x", openXLeft, "time", 3f));
		iTween.MoveTo (curtainRight, iTween.Hash ("x", openXRight, "time", 3f));
		iTween.MoveTo(menuButtons, iTween.Hash("y", menuButtonsHide, "time", 3f));
	}

	void StartGame(){
		Application.LoadLevel ("scene1");
	}
}

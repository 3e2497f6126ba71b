/*
 * Toggles the main camera between orthographic and perspective, keeping the choice in PlayerPrefs
 * (1 means orthographic, default 1). Children "2D" and "3D" serve as indicators: the active one
 * gets a green rim with power 1, the other black with power 3. Each mode also sets its own heights
 * for this object and the ScoreKeeper.
 */
using UnityEngine;

public class SwitchDView : MonoBehaviour {

	Transform d2;
	Transform d3;
	GameObject scoreKeeper;
	int orthographic = 1;
	string key = "orthographic";

	void Start () {

		d2 = transform.FindChild ("2D");
		d3 = transform.FindChild ("3D");
		scoreKeeper = GameObject.Find ("ScoreKeeper");

		if (!PlayerPrefs.HasKey(key)) {
			PlayerPrefs.SetInt (key, 1);
		}

		// Applies the saved mode on load, so the camera matches the stored preference before any
		// click.
		FixCameraView ();
	}

	void OnMouseDown()
	{
		// Any stored value other than 1 becomes 1.
		if (PlayerPrefs.GetInt (key) == 1) {
			PlayerPrefs.SetInt (key, 0);
		}
		else {
			PlayerPrefs.SetInt (key, 1);
		} 

		FixCameraView ();
	}

	void FixCameraView()
	{
		// The flag is read back from PlayerPrefs, so the branch below follows the stored value.
		Camera.main.orthographic = PlayerPrefs.GetInt(key) == 1;
		
		if (Camera.main.orthographic) {
			d2.renderer.material.SetColor ("_RimColor", Color.green);
			d2.renderer.material.SetFloat ("_RimPower", 1);
			
			d3.renderer.material.SetColor ("_RimColor", Color.black);
			d3.renderer.material.SetFloat ("_RimPower", 3);
			
			transform.position = new Vector3(transform.position.x, 19.30367f, transform.position.z);
			scoreKeeper.transform.position = new Vector3(scoreKeeper.transform.position.x, 20.69549f, scoreKeeper.transform.position.z);
		} else {
			d2.renderer.material.SetColor ("_RimColor", Color.black);
			d2.renderer.material.SetFloat ("_RimPower", 3);
			
			d3.renderer.material.SetColor ("_RimColor", Color.green);
			d3.renderer.material.SetFloat ("_RimPower", 1);
			
			transform.position = new Vector3(transform.position.x, 18.74071f, transform.position.z);
			scoreKeeper.transform.position = new Vector3(scoreKeeper.transform.position.x, 19.59913f, scoreKeeper.transform.position.z);
		}
	}
}

using UnityEngine;

public class ShowIndicator : MonoBehaviour {

	float currentTime;
	float showingTime = 1.5f;
	bool show = true;

	// Use this for initialization
	void Start () {
		currentTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// The countdown runs only while visible; hiding resets it to 0 for the next ShowIndi.
		if (renderer.enabled) {
			currentTime += Time.deltaTime;

			if(currentTime >= showingTime){
				renderer.enabled = false;
				currentTime = 0;
			}
		}
	}

	/// <summary>
	/// Calling again while shown does not restart the 1.5 second timer.
	/// </summary>
	public void ShowIndi(){
		renderer.enabled = true;
	}
}

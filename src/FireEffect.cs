using UnityEngine;

/// <summary>
/// Looping sound for shaking stacks. Pitch runs from 1 to 3 as the strongest reported shake goes
/// from 0 to maxHit.
/// </summary>
public class FireEffect : MonoBehaviour {
	float hitWaiting;
	float maxHit;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(hitWaiting == 0f) {
			audio.Stop();
		} else {
			if(!audio.isPlaying) {
				audio.loop = true;
				audio.Play();
			}
			audio.pitch = 1f + 2f*(hitWaiting / maxHit);
		}
		// Cleared every frame, so the sound stops once no stack reports a shake.
		hitWaiting = 0f;
	}
	
	public void setHit(float hit, float inMaxHit) {
		maxHit = inMaxHit;
		if(hit > hitWaiting) {
			hitWaiting = hit;
		}
	}
}

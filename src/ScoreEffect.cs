/*
 * Shakes this object sideways when it spawns and sets its z to -2.
 */
using UnityEngine;

public class ScoreEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.ShakePosition(gameObject, iTween.Hash("x", 0.2));

		transform.position  = new Vector3 (transform.position.x, transform.position.y, -2);
	}
}

/*
 * Writes the saved-animal count and score to this object's TextMesh every frame. The text is
 * labelled a new high score once the score beats the best stored at scene start.
 */
using UnityEngine;

public class GameOverScore : MonoBehaviour {
	TextMesh txtMesh;
	int lastMax;
	// Use this for initialization
	void Start () {
		if(!PlayerPrefs.HasKey(ScoreKeeper.key))
			PlayerPrefs.SetInt(ScoreKeeper.key, 0);
		
		// Read once here, so lastMax stays the pre-scene best even though MoveObj raises the
		// stored value during play.
		lastMax = PlayerPrefs.GetInt(ScoreKeeper.key);
		txtMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		if(ScoreKeeper.score > lastMax)
			txtMesh.text = (int)(ScoreKeeper.animalsSaved + 0.9f) + " animals saved\nNew Highscore : " + ScoreKeeper.score;
		else
			txtMesh.text = (int)(ScoreKeeper.animalsSaved + 0.9f) + " animals saved\nScore : " + ScoreKeeper.score + "\nBest score : " + ScoreKeeper.maxScore;
	}
}

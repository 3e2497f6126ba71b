/*
 * Resets the run's score and saved count on start, loads the stored best score (seeding zero if
 * absent), and shows level, score and best every frame.
 */
using UnityEngine;

public class ScoreKeeper : MonoBehaviour {

	public static string key = "maxScore";
	public static int score;
	public static int maxScore;
	public static float animalsSaved;


	void Start () {
		score = 0;
		animalsSaved = 0;
		if(!PlayerPrefs.HasKey(key)){
			PlayerPrefs.SetInt(key, 0);
		}
		 
		maxScore = PlayerPrefs.GetInt(key);
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<TextMesh>().text = "Level: " + LevelInitializer.level + "\nScore : " + score + " | Best : " + maxScore;
	}
}

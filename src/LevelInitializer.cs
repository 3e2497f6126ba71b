/*
 * Spawns the falling parts. Start loads the part prefabs, maps sides and indicators, and lays out
 * startParts in rows. Update then drops a random part over a random side at random gaps that
 * shrink as the score rises. Every few drops it prefers a prefab with no live copy in the scene.
 * Spawning stops while MoveObj.gameOverSide marks a lost side.
 */
using UnityEngine;
using System.Collections.Generic;
public class LevelInitializer : MonoBehaviour {
	public int startParts = 20;
	GameObject[] parts;
	GameObject[] sides;
	float newPartTime = 3;
	public float nextPartMaxTime = 3;
	float nextPartCurrentTime;
	float currentTime;
	GameObject[] indicators;
	public static bool showBanner = false;
	public static int level = 1;
	public float levelStep = 20f;
	bool seenInThisStep = false;
	int pieceCount;
	
	Dictionary<string, int> partToPos;
	// Use this for initialization
	void Start () {
		pieceCount = 5;
		AdmobVNTIS_Interstitial.visible = false;
		// Static fields outlive scene loads, so Start resets this one each time.
		showBanner = false;
		seenInThisStep = false;
		parts = Resources.LoadAll<GameObject>("parts");
		partToPos = new Dictionary<string, int>();
		for(int i=0;i<parts.Length;i++) {
			// Keys take the form identifier_position_totalParts and must differ across prefabs,
			// because Dictionary.Add throws on a repeat.
			partToPos.Add(parts[i].GetComponent<PartI>().identifier + "_" + parts[i].GetComponent<PartI>().position + "_" + parts[i].GetComponent<PartI>().totalParts, i);
		}
		
		sides = GameObject.FindGameObjectsWithTag("side");
		indicators = new GameObject[5];
		GameObject[] indicatorsArray = GameObject.FindGameObjectsWithTag("indicator");
		foreach(GameObject indi in indicatorsArray) {
			// Each indicator goes in the slot given by the number after the first '-' in its name.
			// Update later uses the same index for a side.
			indicators[System.Convert.ToInt32(indi.name.Split(new char[] {'-'})[1])] = indi;
		}
		InitGame();
	}
	
	// Update is called once per frame
	void Update () {
		// Float division, then truncation: a score of 45 with levelStep 20 gives level 3.
		level = 1 + (int)(ScoreKeeper.score / levelStep);
		// Upper bound of the spawn gap with the default max of 3: level 3 gives 3 - 0.3 = 2.7
		// seconds, and level 14 gives 3 - 1 - 0.2 = 1.8.
		if(level <= 10)
			nextPartCurrentTime = nextPartMaxTime - level/10f;
		else
			nextPartCurrentTime = nextPartMaxTime - 1f - (level - 10)/20f;
		if(MoveObj.gameOverSide == -1)
		{
			currentTime += Time.deltaTime;
			if(currentTime >= newPartTime) {
				pieceCount--;
				Debug.Log("piece?" + pieceCount);
				int randomSide = Random.Range(0, sides.Length);
				indicators[randomSide].SendMessage("ShowIndi");
				Vector3 randomPos = sides[randomSide].transform.position;
				randomPos.y += 22f;
				randomPos.z = 0;
				
				GameObject prefab;
				// The first forced pick of a missing prefab comes after five drops, then every 4
				// to 10 drops.
				if(pieceCount == 0) {
					pieceCount = Random.Range(4, 11);
					GameObject[] presents = GameObject.FindGameObjectsWithTag("part");
					bool[] exist = new bool[parts.Length];
					foreach(GameObject pres in presents) {
						exist[partToPos[pres.GetComponent<PartI>().identifier + "_" + pres.GetComponent<PartI>().position + "_" + pres.GetComponent<PartI>().totalParts]] = true;
					}
					int noCount = 0;
					foreach(bool ex in exist) {
						if(!ex) {
							noCount++;
						}
					}
					// If every prefab already has a live copy, any prefab may be picked.
					if(noCount == 0) {
						prefab = parts[Random.Range(0, parts.Length)];
					} else {
						GameObject[] notExisted = new GameObject[noCount];
						int inde = 0;
						for(int i=0;i<exist.Length;i++) {
							if(!exist[i]) {
								notExisted[inde] = parts[i];
								inde++;
							}
						}
						prefab = notExisted[Random.Range(0, noCount)];
					}
				} else {
					prefab = parts[Random.Range(0, parts.Length)];
				}
				GameObject newpart = (GameObject)Instantiate(prefab, randomPos, Quaternion.identity);
				newpart.GetComponent<MoveObj>().mySide = randomSide;
				currentTime = 0;
				newPartTime = Random.Range(0.5f, nextPartCurrentTime);
			}
		}
	}
	
	void InitGame() {
		int side = 0;
		float hight = 2f;
		// Cycles through the sides, raising the row height by 2 after each full pass. For example,
		// 20 parts over 4 sides fill five rows at heights 2, 4, 6, 8 and 10.
		for(int i=0;i<startParts;i++) {
			if(side >= sides.Length) {
				side = 0;
				hight+=2f;
			}
			Vector3 startPos = sides[side].transform.position;
			startPos.y += hight;
			startPos.z = 0;
			GameObject prefab = parts[Random.Range(0, parts.Length)];
			GameObject newpart = (GameObject)Instantiate(prefab, startPos, Quaternion.identity);
			newpart.GetComponent<MoveObj>().mySide = side;
			side++;
		}
	}
	
}

/*
 * Runs bonus rounds over the objects tagged "bonus". After a pause with nothing pending, a random
 * set of them is shown in black. Each UnlockBonus call with one of their names turns that one
 * white, and clearing the whole set sends MatchedAndDestroy to part-tagged objects. Update,
 * CreateNewBonus and UnlockBonus share the pending count and the per-name done flags. Start must
 * run first, because it fills the name lists the other methods index.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusScript : MonoBehaviour {
	GameObject[] bonuses;
	int totalPending;
	int num;
	/// <summary>
	/// Built once in Start. Bonus object names must be unique, because Dictionary.Add throws on a
	/// repeated key.
	/// </summary>
	private Dictionary<string, GameObject> nameToBonus = new Dictionary<string, GameObject>();
	/// <summary>
	/// True means not pending. Every name starts true, so UnlockBonus ignores it until
	/// CreateNewBonus marks it false.
	/// </summary>
	private Dictionary<string, bool> bonusToDone = new Dictionary<string, bool>();
	private List<string> bonusNames = new List<string>();
	float currentTime;
	public float timeUntilNextBonus = 1.5f;
	AudioSource achivementsound;
	// Use this for initialization
	void Start () {
		bonuses = GameObject.FindGameObjectsWithTag("bonus");
		foreach(GameObject bonus in bonuses) {
			bonusNames.Add(bonus.name);
			nameToBonus.Add(bonus.name, bonus);
			bonusToDone.Add(bonus.name, true);
		}
		totalPending = 0;
		currentTime = 0;
		achivementsound = GameObject.Find("achivementsound").audio;
	}
	
	// Update is called once per frame
	void Update () {
		// The timer runs only while nothing is pending, so a new set appears timeUntilNextBonus
		// seconds after the last one clears. Time.deltaTime is zero while Time.timeScale is zero,
		// so pausing stalls it.
		if(totalPending == 0) {
			currentTime += Time.deltaTime;
			if(currentTime >= timeUntilNextBonus) {
				CreateNewBonus();
				currentTime = 0;
			}
		}
	}
	
	void CreateNewBonus(){
		// Integer Random.Range excludes its upper bound, so num is 4 to 7. The loop below
		// therefore needs at least seven bonus objects to index.
		num = Random.Range(4,8);
		foreach(GameObject bonus in bonuses) {
			bonus.renderer.enabled = false;
		}
		// In-place Fisher-Yates shuffle: slot i swaps with a random slot from i to the end, so the
		// first num names form a random pick without repeats.
		for (int i=0;i<bonusNames.Count;i++) {
			string temp = bonusNames[i];
			int randomIndex = Random.Range(i, bonusNames.Count);
			bonusNames[i] = bonusNames[randomIndex];
			bonusNames[randomIndex] = temp;
		}
		for(int i=0;i<num;i++) {
			nameToBonus[bonusNames[i]].renderer.enabled = true;
			nameToBonus[bonusNames[i]].renderer.material.color = new Color(0,0,0,1f);
			bonusToDone[bonusNames[i]] = false;
		}
		totalPending = num;
	}
	
	public void UnlockBonus(string name) {
		// Only names in the current set that are still pending count, so a repeated or unknown
		// name cannot lower totalPending.
		if(nameToBonus.ContainsKey(name) && !(bonusToDone[name])) {
			achivementsound.Play();
			totalPending--;
			nameToBonus[name].renderer.material.color = new Color(1,1,1,1f);
			bonusToDone[name] = true;
			if(totalPending == 0) {
				// Which parts get the message follows the order FindGameObjectsWithTag returns.
				// The array must hold at least as many entries as the branch indexes.
				GameObject[] parts = GameObject.FindGameObjectsWithTag("part");
				// Bigger sets clear more parts: 4 bonuses clear 4 parts, 5 clear 7, 6 clear 9 and
				// 7 clear 11.
				if(num == 4) {
					parts[0].SendMessage("MatchedAndDestroy");
					parts[1].SendMessage("MatchedAndDestroy");
					parts[2].SendMessage("MatchedAndDestroy");
					parts[3].SendMessage("MatchedAndDestroy");
				} else if (num == 5) {
					parts[0].SendMessage("MatchedAndDestroy");
					parts[1].SendMessage("MatchedAndDestroy");
					parts[2].SendMessage("MatchedAndDestroy");
					parts[3].SendMessage("MatchedAndDestroy");
					parts[4].SendMessage("MatchedAndDestroy");
					parts[5].SendMessage("MatchedAndDestroy");
					parts[6].SendMessage("MatchedAndDestroy");
				} else if (num == 6) {
					parts[0].SendMessage("MatchedAndDestroy");
					parts[1].SendMessage("MatchedAndDestroy");
					parts[2].SendMessage("MatchedAndDestroy");
					parts[3].SendMessage("MatchedAndDestroy");
					parts[4].SendMessage("MatchedAndDestroy");
					parts[5].SendMessage("MatchedAndDestroy");
					parts[6].SendMessage("MatchedAndDestroy");
					parts[7].SendMessage("MatchedAndDestroy");
					parts[8].SendMessage("MatchedAndDestroy");
				} else if (num == 7) {
					parts[0].SendMessage("MatchedAndDestroy");
					parts[1].SendMessage("MatchedAndDestroy");
					parts[2].SendMessage("MatchedAndDestroy");
					parts[3].SendMessage("MatchedAndDestroy");
					parts[4].SendMessage("MatchedAndDestroy");
					parts[5].SendMessage("MatchedAndDestroy");
					parts[6].SendMessage("MatchedAndDestroy");
					parts[7].SendMessage("MatchedAndDestroy");
					parts[8].SendMessage("MatchedAndDestroy");
					parts[9].SendMessage("MatchedAndDestroy");
					parts[10].SendMessage("MatchedAndDestroy");
				}
			}
		}
	}
}

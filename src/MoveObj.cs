/*
 * Controls one falling part. The player drags it between sides, and collisions stack it onto a
 * base or onto the top of a same-side stack as a chain of single children. The bottom part of each
 * stack scans the chain for complete animals and for overheight. Matched parts score, play
 * effects, unlock a bonus and release the part above after a short delay. The static gameOverSide
 * stops play for every part once one stack shakes too long.
 */
using UnityEngine;
using System.Collections.Generic;
public class MoveObj : MonoBehaviour {
	/// <summary>
	/// Holds -1 while playing, otherwise the index of the side that lost. Each part's Start resets
	/// it, so a reloaded scene begins in play.
	/// </summary>
	public static int gameOverSide;
	
	Vector3 screenPoint;
	Vector3 scanPos;
	Vector3 offset;
	GameObject[] sides;
	bool moving=false;
	float currentZ;
	bool destroyMe=false;
	float timeToDestroyMe=0;
	public int mySide;
	float hitShaking = 0;
	public float maxHitShake = 2;
	public float magnitude = 1;
	public float duration = 1;
	AudioSource poof;
	public GameObject[] fires;
	public GameObject poofEffect;
	public GameObject bombEffect;
	public GameObject scoreShow;
	FireEffect fire1;
	BonusScript bonusS;
	GameObject menuButtons;
	
	// Use this for initialization
	void Start () {
		gameOverSide = -1;
		hitShaking = 0;
		timeToDestroyMe = 0;
		// Gives this part its own material so the tint and rim changes below affect only it.
		renderer.material = new Material(renderer.material);
		sides = GameObject.FindGameObjectsWithTag("side");
		constructRigidBody();
		poof = GameObject.Find(GetComponent<PartI>().identifier + "-poof").audio;
		poofEffect = Resources.Load<GameObject>("poofEffect");
		bombEffect = Resources.Load<GameObject>("bombEffect");
		scoreShow = Resources.Load<GameObject>("Score");
		fire1 = GameObject.Find("fire1").GetComponent<FireEffect>();
		bonusS = GameObject.Find("bonuser").GetComponent<BonusScript>();
		menuButtons =  GameObject.Find("menubuttons");
	}
	
	// Update is called once per frame
	void Update () {
		// Parts on the lost side detach, fall under physics with colliders off and stop updating.
		// The menu then opens without the continue buttons.
		if(gameOverSide == mySide) {
			transform.parent = null;
			rigidbody.isKinematic = false;
			collider.enabled = false;
			enabled = false;
			foreach (Renderer ren in menuButtons.GetComponentsInChildren<Renderer>()) {
				if(MoveObj.gameOverSide != -1)
					if(ren.name == "continueGame" || ren.name == "continueTxt") {
						continue;
					}
				ren.enabled=true;
				if(ren.collider != null)
					ren.collider.enabled = true;
			}
			
			return;
		}
		if(gameOver()) {
			return;
		}
		// Keeps a stacked part at local depth 0 so the chain stays flat.
		if(!moving  && transform.parent != null) {
			transform.localPosition= new Vector3(transform.localPosition.x, transform.localPosition.y, 0) ;
		}
		
		if(destroyMe) {
			timeToDestroyMe += Time.deltaTime;
			// Delay between MatchedAndDestroy's highlight and the part's removal.
			if(timeToDestroyMe >= 0.7) {
				// The part above, if any, is freed to fall onto its nearest side. A bomb also
				// sends DestroyImidiately to that part and to the object it rests on.
				if(transform.childCount == 1) {
					if(GetComponent<PartI>().identifier == "bomb") {
						transform.GetChild(0).SendMessage("DestroyImidiately");
					}
					transform.GetChild(0).SendMessage("SanitizePosition");
					transform.GetChild(0).rigidbody.isKinematic = false;
					transform.GetChild(0).parent = null;
				}
				if(transform.parent != null && GetComponent<PartI>().identifier == "bomb") {
					transform.parent.SendMessage("DestroyImidiately");
				}
				if(!poof.isPlaying) {
					poof.Play();
				}
				ScoreKeeper.score++;
				// Each piece adds its share of one animal: a 4-piece animal adds 0.25 per piece,
				// so all four add 1.
				ScoreKeeper.animalsSaved += 1f/GetComponent<PartI>().totalParts;
				if(ScoreKeeper.score > ScoreKeeper.maxScore) {
					PlayerPrefs.SetInt(ScoreKeeper.key,ScoreKeeper.score);
					ScoreKeeper.maxScore = ScoreKeeper.score;
				}
				if(GetComponent<PartI>().identifier == "bomb"){
					fixCameraPosition();
					iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.2f , "y", 0.2f, "oncomplete", "fixCameraPosition"));
					Destroy(Instantiate(bombEffect, transform.position, Quaternion.identity), 1f);
					
				} else {
					Destroy(Instantiate(poofEffect, transform.position, Quaternion.identity), 1f);
				}
				Destroy(Instantiate(scoreShow, transform.position, Quaternion.identity), 1f);
				// Bonus names are the identifier followed by "-bonus"; BonusScript ignores names
				// it has no object for.
				bonusS.UnlockBonus(GetComponent<PartI>().identifier + "-bonus");
				Destroy(gameObject);
			}
		}
		
		// Only a stack's bottom part that is not being dragged and has at least one part above
		// runs the shake and match checks for the whole chain.
		if(transform.parent != null && transform.parent.tag == "bottom" && !moving) {
			if(transform.childCount == 0)
				return;
			
			// Reports last frame's shake level. FireEffect keeps the highest report each frame and
			// raises its sound pitch with it.
			fire1.setHit(hitShaking, maxHitShake);
			List<Transform> membersList = new List<Transform>();
			membersList.Add(transform);
			Transform current = transform;
			while(current.childCount == 1) {
				current = current.GetChild(0);
				membersList.Add(current);
			}
			// A stack over 11 parts builds shake at 0.1 per second for each extra part. For
			// example, 14 parts add 0.3 a second and pass the default maxHitShake of 2 after about
			// 6.7 seconds, which loses this side.
			if(membersList.Count > 11) {
				hitShaking += (membersList.Count-11)*0.1f*Time.deltaTime;
				if(hitShaking > maxHitShake) {
					gameOverSide = mySide;
				}
				// The green and blue channels swing between 1 and (maxHitShake - hitShaking) /
				// maxHitShake, so the stack flashes redder as the shake builds.
				float sinvalue = (maxHitShake - Mathf.Abs(hitShaking* Mathf.Sin(7.2f*Time.time)))/maxHitShake;
				Debug.Log("Shaking children");
				Debug.Log("Sin? " + sinvalue + " - " + ((maxHitShake - hitShaking)/maxHitShake));
				foreach(Transform child in membersList) {
					child.renderer.material.SetColor("_ColorTint", new Color(1,sinvalue,sinvalue));
				}
			} else {
				foreach(Transform child in membersList) {
					child.renderer.material.SetColor("_ColorTint", new Color(1,1,1));
				}
				// Bringing the stack down to 11 or fewer parts clears the built-up shake at once.
				hitShaking = 0;
			}
			
			
			// posCalculator holds the zero-based position of the last piece in the current run of
			// one identifier, or -1 when no run is open. A run can start only at a position-0
			// piece.
			int posCalculator = -1;
			string prePId = GetComponent<PartI>().identifier;
			
			if(posCalculator==GetComponent<PartI>().position - 1)
				posCalculator = 0;
			List<GameObject> prevAnimals = new List<GameObject>();
			prevAnimals.Add(this.gameObject);
			Transform nextOne = this.transform.GetChild(0);
			while(true) {
				prevAnimals.Add(nextOne.gameObject);
				PartI nextI = nextOne.GetComponent<PartI>();
				if(nextI.identifier != prePId || posCalculator != nextI.position-1){
					posCalculator = -1;
				}
				prePId = nextI.identifier;
				if(posCalculator == nextI.position-1) {
					posCalculator++;
				}
				// Trace for a 3-piece animal stacked as positions 0, 1, 2: the counter goes 0, 1,
				// then 2 = totalParts - 1. The last three entries of prevAnimals, exactly that
				// run, are then marked.
				if(posCalculator == nextI.totalParts-1) {
					for(int i=0;i<nextI.totalParts;i++) {
						prevAnimals[prevAnimals.Count-i-1].SendMessage("MatchedAndDestroy");
					}
					posCalculator = -1;
				}
				if(nextOne.childCount == 1)
					nextOne = nextOne.GetChild(0);
				else
					break;
				
			}
		}
	}
	
	void fixCameraPosition() {
		// Camera home position, restored before each bomb shake: the "oncomplete" message goes to the
		// camera, which lacks this method, and this part is gone by then.
		Camera.main.transform.position = new Vector3(0,8.123261f,-24f);
	}
	
	/// <summary>
	/// A part already matched ignores this and finishes its own countdown.
	/// </summary>
	void DestroyImidiately() {
		if(destroyMe)
			return;
		if(this.transform.childCount == 1) {
			transform.GetChild(0).rigidbody.isKinematic = false;
			transform.GetChild(0).SendMessage("SanitizePosition");
			transform.GetChild(0).parent = null;
		}
		Destroy(this.gameObject);
	}
	
	void MatchedAndDestroy() {
		// The green rim marks the part as matched; Update removes it 0.7 seconds later.
		renderer.material.SetColor("_RimColor", Color.green);
		renderer.material.SetFloat("_RimPower", 1f);
		destroyMe = true;
	}

	void OnMouseDown(){
		if(gameOver() || destroyMe) {
			return;
		}
		// Picking up moves the part to z -4, in front of the stacks, and detaches it. Parts
		// stacked above stay its children and move with it.
		currentZ = -4f;
		rigidbody.isKinematic = false;
		transform.parent = null;
		moving = true;
		// screenPoint.z is the depth OnMouseDrag reuses to map the cursor into the world.
		screenPoint = Camera.main.WorldToScreenPoint(scanPos);
		offset = scanPos - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
	}
	
	void OnMouseUp(){
		if(gameOver() || destroyMe) {
			return;
		}
		rigidbody.velocity = Vector3.zero;
		currentZ = 0;
		moving = false;
		SanitizePosition();
	}
	
	void SanitizePosition() {
		// Starts far away so the first side wins the distance test. Each closer side updates
		// mySide for this part and every part stacked above it.
		Vector3 nearestSide = new Vector3(1000,1000,1000);
		for(int i=0;i<sides.Length;i++) {
			if(Vector3.Distance(transform.position, sides[i].transform.position) < Vector3.Distance(transform.position, nearestSide)) {
				nearestSide = sides[i].transform.position;
				mySide = i;
				Transform child = transform;
				while(child.childCount == 1) {
					child = child.GetChild(0);
					child.GetComponent<MoveObj>().mySide = i;
				}
			}
		}
		// Keeps the part from sinking below a height of -1.6.
		if(transform.position.y < -1.6f) {
			transform.position = new Vector3(nearestSide.x, -1.6f, currentZ);
		} else {
			transform.position = new Vector3(nearestSide.x, transform.position.y, currentZ);
		}
		
	}

	public bool gameOver() {
		return gameOverSide != -1;
	}
	void OnMouseDrag()
	{
		if(gameOver() || destroyMe) {
			return;
		}
		Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);
		// The part follows the cursor, one unit higher, at the current drag depth.
		transform.position = new Vector3(curPosition.x, curPosition.y+1, currentZ);
	}

	void OnCollisionEnter(Collision col) {
		if(gameOver()) {
			return;
		}
		if(moving) {
			return;
		}
		
		// Touching a base makes it this part's parent, which marks this part as the bottom of a
		// stack.
		if(col.gameObject.tag == "bottom") {
			transform.parent = col.transform;
		}
		if(col.gameObject.tag != "part")
			return;
		// Only parts on the same side stack together.
		if(col.transform.GetComponent<MoveObj>().mySide != mySide)
			return;
		// A free part lands on a stack that does not contain it, or on a free part below it.
		// Either way it goes on top of the other chain, placed by the top part's renderer height,
		// and turns kinematic so physics stops moving it.
		if(col.gameObject.tag == "part" && transform.parent == null) {
			if(col.transform.parent != null && !IAmParent(col.transform)) {
				Transform colComp = col.transform;
				while(colComp.childCount == 1) {
					colComp = colComp.GetChild(0);
				}
				transform.position = new Vector3(transform.position.x, colComp.position.y + colComp.renderer.bounds.size.y, transform.position.z);
				transform.parent = colComp;
				rigidbody.isKinematic = true;
				audio.Play();
			} else if(transform.position.y > col.transform.position.y){
				Transform colComp = col.transform;
				while(colComp.childCount == 1) {
					colComp = colComp.GetChild(0);
				}
				transform.position = new Vector3(transform.position.x, colComp.position.y + colComp.renderer.bounds.size.y, transform.position.z);
				transform.parent = colComp;
				rigidbody.isKinematic = true;
				audio.Play();
			}
		}
	}
	
	
	/// <summary>
	/// Walks up from toCheck and returns true when this part is toCheck or one of its ancestors,
	/// since parenting to it would then form a loop.
	/// </summary>
	bool IAmParent(Transform toCheck) {
		Transform current = toCheck;
		while(current != null) {
			if(current == transform)
				return true;
			current = current.parent;
		}
		return false;
	}
	
	
	void constructRigidBody() {
		gameObject.AddComponent<Rigidbody>();
		// With rotation and the X and Z positions frozen, gravity moves the part only vertically.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
	}
	
	void destroyRigidBody() {
		Destroy(rigidbody);
	}
}

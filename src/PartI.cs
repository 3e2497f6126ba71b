/*
 * Holds the identifier, zero-based stack slot and piece count that spawning and matching read.
 */
using UnityEngine;

public class PartI : MonoBehaviour {
	public string identifier;
	public int position;
	public int totalParts;
}

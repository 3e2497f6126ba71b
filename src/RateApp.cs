/*
 * Opens the app's store page through a market link when clicked.
 */
using UnityEngine;

public class RateApp : MonoBehaviour {

	private void OnMouseDown()
	{
		Application.OpenURL ("market://details?id=com.IxriLor.WildSwapper");
	}
}

/*
 * Posts the player's result to a Facebook feed when this object is clicked, first initializing the
 * SDK and logging in as needed. Each click enters initAndFeed, and the callbacks OnInitComplete
 * and LoginCallback carry the chain on until CallFBFeed posts.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookShare : MonoBehaviour {

	public bool IncludeFeedProperties = false;

	// You can also set these values in the inspector
	public string 	FeedToId 			= string.Empty;		// Can use this to specify a friend's ID to post to
	public string 	FeedLink 			= string.Empty;
	public string 	FeedLinkName 			= string.Empty;
	public string 	FeedLinkCaption 		= string.Empty;
	public string 	FeedLinkDescription 		= string.Empty;
	public string 	FeedPicture 			= string.Empty;
	public string 	FeedMediaSource 		= string.Empty;
	public string 	FeedActionName 			= string.Empty;
	public string 	FeedActionLink 			= string.Empty;
	public string 	FeedReference 			= string.Empty;


	/// <summary>
	/// Passed to FB.Feed only when IncludeFeedProperties is true; otherwise null is sent.
	/// </summary>
	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();

	void OnMouseDown() {
		initAndFeed() ;
	}

	private void initAndFeed() {
		if (!FB.IsInitialized) {
			FB.Init(this.OnInitComplete, this.OnHideUnity);
		}else if(!FB.IsLoggedIn) {
			CallFBLogin();
		} else {
			CallFBFeed();
		}
	}


	// FEED STUFF

	private void CallFBFeed() {
		Dictionary<string, string[]> feedProperties = null;
		if (IncludeFeedProperties) {
			feedProperties = FeedProperties;
		}
		// Overwrites any inspector value on every post. Adding 0.9 before truncating rounds up
		// fractions of 0.1 or more: 2.25 animals shows as 3, while 2.05 shows as 2.
		FeedLinkDescription = "I just saved " + (int)(ScoreKeeper.animalsSaved + 0.9f) + " animals and scored " + ScoreKeeper.score + " points. Can you save more?";
		FB.Feed(
			toId: FeedToId,
			link: FeedLink,
			linkName: FeedLinkName,
			linkCaption: FeedLinkCaption,
			linkDescription: FeedLinkDescription,
			picture: FeedPicture,
			mediaSource: FeedMediaSource,
			actionName: FeedActionName,
			actionLink: FeedActionLink,
			reference: FeedReference,
			properties: feedProperties,
			callback: this.feedCallback
		);
	}

	// Login
	private void CallFBLogin() {
		// Requests the email and publish_actions permissions; the result arrives in LoginCallback.
		FB.Login("email,publish_actions", this.LoginCallback);
	}

	/// <summary>
	/// Only a result with no error that leaves the user logged in goes on to post; any other
	/// outcome ends the chain without a message.
	/// </summary>
	private void LoginCallback(FBResult result) {
		if (result.Error != null)
		{
		}		
		else if (!FB.IsLoggedIn) {
		}
		else {
			CallFBFeed();
		}
	}

	// Init and hide
	private void OnInitComplete() {
		CallFBLogin();
		Debug.Log("Initialized");
	}

	private void OnHideUnity(bool isGameShown) {
		Debug.Log("Hidden");
	}

	// FEED CALL
	private void feedCallback(FBResult result) {
		Debug.Log("Feeding");
	}

}

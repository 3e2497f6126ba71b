// Stand-in for the Facebook SDK for Unity, written for this project: a plain local sign-in with no
// network, and a post that is printed instead of sent.
using System;
using System.Collections.Generic;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult {
	public string Error;
}

public static class FB {
	public static bool IsInitialized, IsLoggedIn;

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
		IsInitialized = true;
		onInitComplete();
	}
	public static void Login(string scope, FacebookDelegate callback) {
		IsLoggedIn = true;
		callback(new FBResult());
	}
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
		string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
		Dictionary<string, string[]> properties = null, FacebookDelegate callback = null) {
		Console.WriteLine("Facebook post: " + linkDescription);
		if (callback != null)
			callback(new FBResult());
	}
}

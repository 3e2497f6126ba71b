// Stand-in for the ad plug-in's interstitial, written for this project: there are no ads here, only the flag.
public static class AdmobVNTIS_Interstitial {
	public static bool visible;
}

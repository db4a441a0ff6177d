// Stand-in for Chartboost's ads plug-in (outside service, not reachable here): starting it only
// logs; it never has an ad to show.
using UnityEngine;

public static class Chartboost
{
	public static void init(string googleAppId, string googleAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		Debug.Log("Chartboost: started for " + googleAppId + " (no ads here)");
	}
}

// Plain ad stand-ins for Unity Ads (UnityEngine.Advertisements) and the game's AdsTest plug-in (AdMob, Leadbolt and
// the store): nothing is shown and nothing is paid; each call writes one line saying what a device would have shown.
using UnityEngine;

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		static bool ready;
		public static void Initialize(string id, bool testMode) { ready = true; Debug.Log("Unity Ads initialized for " + id); }
		public static bool isReady() => ready;
		public static void Show() { Debug.Log("Unity ad would show"); }
	}
}

public static class AdsTest {
	public static string UnityAdsId = "unity-ads-id";
	public static void InitializAds() { Debug.Log("AdMob and Leadbolt initialized"); }
	public static void _ShowAdmobInterstitial() { Debug.Log("AdMob interstitial would show"); }
	public static void _ShowLeadboltInterstitial() { Debug.Log("Leadbolt interstitial would show"); }
	public static void RateUs() { Debug.Log("Rate-us prompt would show"); }
	public static void MoreApps() { Debug.Log("Store would open the publisher's page"); }
}

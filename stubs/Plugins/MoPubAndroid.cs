// Stand-in for the MoPub ads Android plugin (MoPubAndroid): no ad network and nothing shown. A requested banner
// or interstitial "loads" on a later frame and raises its loaded event; every call is printed.
using UnityEngine;

public class MoPubAndroid
{
	public static float getScreenDensity()
	{
		// The stand-in screen has one pixel per density-independent pixel.
		return 1f;
	}

	public static void createBanner(string adUnitId, int x, int y)
	{
		Debug.Log("MoPub: banner " + adUnitId + " requested at " + x + "," + y);
		PluginFrameRunner.Later(MoPubAndroidManager.raiseAdLoaded);
	}

	public static void destroyBanner()
	{
		Debug.Log("MoPub: banner destroyed");
	}

	public static void hideBanner(bool shouldHide)
	{
		Debug.Log("MoPub: banner " + (shouldHide ? "hidden" : "shown"));
	}

	public static void requestInterstitalAd(string adUnitId)
	{
		Debug.Log("MoPub: interstitial " + adUnitId + " requested");
		PluginFrameRunner.Later(MoPubAndroidManager.raiseInterstitialLoaded);
	}

	public static void showInterstitalAd()
	{
		Debug.Log("MoPub: interstitial shown (nothing drawn)");
	}
}

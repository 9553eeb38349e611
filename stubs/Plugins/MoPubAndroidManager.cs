// Stand-in for the MoPub ads Android plugin's event manager (MoPubAndroidManager): the events the ad calls
// answer with. MoPubAndroid raises them.
using System;
using UnityEngine;

public class MoPubAndroidManager : MonoBehaviour
{
	public static event Action onAdLoadedEvent;
	public static event Action onAdFailedEvent;
	public static event Action onInterstitialLoadedEvent;
	public static event Action onInterstitialFailedEvent;

	internal static void raiseAdLoaded()
	{
		if (onAdLoadedEvent != null)
		{
			onAdLoadedEvent();
		}
	}

	internal static void raiseInterstitialLoaded()
	{
		if (onInterstitialLoadedEvent != null)
		{
			onInterstitialLoadedEvent();
		}
	}

	public static void Reset()
	{
		onAdLoadedEvent = null;
		onAdFailedEvent = null;
		onInterstitialLoadedEvent = null;
		onInterstitialFailedEvent = null;
	}
}

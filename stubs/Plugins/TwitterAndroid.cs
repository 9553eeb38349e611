// Stand-in for the Twitter Android plugin (TwitterAndroid). No network: nobody is logged in at start, the login
// dialog logs a local user in on a later frame, logout() ends it, and each tweet is printed and kept in Tweets.
using System.Collections.Generic;
using UnityEngine;

public class TwitterAndroid
{
	private const string LocalUserName = "LocalPlayer";

	public static readonly List<string> Tweets = new List<string>();

	private static bool sLoggedIn;

	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("Twitter: init " + consumerKey);
	}

	public static bool isLoggedIn()
	{
		return sLoggedIn;
	}

	public static void showLoginDialog()
	{
		Debug.Log("Twitter: login dialog shown");
		PluginFrameRunner.Later(delegate
		{
			sLoggedIn = true;
			Debug.Log("Twitter: " + LocalUserName + " logged in");
			TwitterAndroidManager.raiseLoginDidSucceed(LocalUserName);
		});
	}

	public static void logout()
	{
		sLoggedIn = false;
		Debug.Log("Twitter: logged out");
	}

	public static void postUpdate(string status)
	{
		PluginFrameRunner.Later(delegate
		{
			if (!sLoggedIn)
			{
				Debug.Log("Twitter: tweet refused, nobody is logged in");
				TwitterAndroidManager.raiseRequestFailed("Not logged in");
				return;
			}
			Tweets.Add(status);
			Debug.Log("Twitter: tweeted \"" + status + "\"");
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["id"] = Tweets.Count;
			result["text"] = status;
			TwitterAndroidManager.raiseRequestSucceeded(result);
		});
	}

	public static void Reset()
	{
		sLoggedIn = false;
		Tweets.Clear();
	}
}

// Stand-in for the Facebook Android plugin (FacebookAndroid). No network: nobody is logged in at start, login()
// logs a local user in on a later frame, logout() ends the session, and a post made through the dialog is
// printed and kept in Posts (its message text) before the dialog completes with a post url.
using System.Collections.Generic;
using UnityEngine;

public class FacebookAndroid
{
	public static readonly List<string> Posts = new List<string>();

	private static bool sSessionValid;

	public static void init(string appId)
	{
		Debug.Log("Facebook: init " + appId);
	}

	public static bool isSessionValid()
	{
		return sSessionValid;
	}

	public static void login()
	{
		Debug.Log("Facebook: login requested");
		PluginFrameRunner.Later(delegate
		{
			sSessionValid = true;
			Debug.Log("Facebook: local user logged in");
			FacebookManager.raiseLoginSucceeded();
		});
	}

	public static void logout()
	{
		sSessionValid = false;
		Debug.Log("Facebook: logged out");
		PluginFrameRunner.Later(FacebookManager.raiseLoggedOut);
	}

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
		PluginFrameRunner.Later(delegate
		{
			if (!sSessionValid)
			{
				Debug.Log("Facebook: post refused, nobody is logged in");
				FacebookManager.raiseDialogFailed("No valid session");
				return;
			}
			Posts.Add(caption);
			Debug.Log("Facebook: posted \"" + caption + "\" link " + link + " (" + linkName + ") image " + linkToImage);
			// The dialog's success url carries the new post's id.
			FacebookManager.raiseDialogCompletedWithUrl("fbconnect://success?post_id=" + Posts.Count);
		});
	}

	public static void Reset()
	{
		sSessionValid = false;
		Posts.Clear();
	}
}

// Stand-in for the Facebook Android plugin's event manager (FacebookManager): the events that login, logout and
// the post dialog answer with. FacebookAndroid raises them on a later frame.
using System;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action loggedOutEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action dialogDidNotCompleteEvent;
	public static event Action<string> dialogFailedEvent;

	internal static void raiseLoginSucceeded()
	{
		if (loginSucceededEvent != null)
		{
			loginSucceededEvent();
		}
	}

	internal static void raiseLoggedOut()
	{
		if (loggedOutEvent != null)
		{
			loggedOutEvent();
		}
	}

	internal static void raiseDialogCompletedWithUrl(string url)
	{
		if (dialogCompletedWithUrlEvent != null)
		{
			dialogCompletedWithUrlEvent(url);
		}
	}

	internal static void raiseDialogFailed(string error)
	{
		if (dialogFailedEvent != null)
		{
			dialogFailedEvent(error);
		}
	}

	public static void Reset()
	{
		loginSucceededEvent = null;
		loginFailedEvent = null;
		loggedOutEvent = null;
		dialogCompletedWithUrlEvent = null;
		dialogDidNotCompleteEvent = null;
		dialogFailedEvent = null;
	}
}

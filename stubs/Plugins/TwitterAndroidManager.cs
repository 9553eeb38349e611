// Stand-in for the Twitter Android plugin's event manager (TwitterAndroidManager): the events that login and
// requests answer with. TwitterAndroid raises them on a later frame.
using System;
using UnityEngine;

public class TwitterAndroidManager : MonoBehaviour
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> requestFailedEvent;

	internal static void raiseLoginDidSucceed(string username)
	{
		if (loginDidSucceedEvent != null)
		{
			loginDidSucceedEvent(username);
		}
	}

	internal static void raiseRequestSucceeded(object result)
	{
		if (requestSucceededEvent != null)
		{
			requestSucceededEvent(result);
		}
	}

	internal static void raiseRequestFailed(string error)
	{
		if (requestFailedEvent != null)
		{
			requestFailedEvent(error);
		}
	}

	public static void Reset()
	{
		loginDidSucceedEvent = null;
		loginDidFailEvent = null;
		requestSucceededEvent = null;
		requestFailedEvent = null;
	}
}

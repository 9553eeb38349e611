// Stand-in for the Flurry analytics Android plugin (FlurryAndroid): nothing is sent anywhere; the session start
// and every logged event with its parameters are printed and kept in LoggedEvents.
using System.Collections.Generic;
using UnityEngine;

public class FlurryAndroid
{
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> LoggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void onStartSession(string apiKey)
	{
		Debug.Log("Flurry: session started (" + apiKey + ")");
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		// The caller may clear its dictionary after the call, so a copy is kept.
		Dictionary<string, string> copy = new Dictionary<string, string>(parameters);
		LoggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> kvp in copy)
		{
			pairs.Add(kvp.Key + "=" + kvp.Value);
		}
		Debug.Log("Flurry: event " + eventName + (isTimed ? " (timed)" : "") + " {" + string.Join(", ", pairs) + "}");
	}

	public static void Reset()
	{
		LoggedEvents.Clear();
	}
}

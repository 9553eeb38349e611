// Stand-in helper with no SDK counterpart: the native SDK plugins answer through messages that arrive on a
// later frame. This hidden behaviour runs each queued answer on the first frame after the one it was queued in.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginFrameRunner : MonoBehaviour
{
	private static PluginFrameRunner sRunner;
	private static readonly List<KeyValuePair<int, Action>> sPending = new List<KeyValuePair<int, Action>>();

	internal static void Later(Action answer)
	{
		if (sRunner == null)
		{
			// A runner destroyed by the engine's Reset takes the old run's answers with it.
			sPending.Clear();
			GameObject go = new GameObject("PluginFrameRunner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			sRunner = go.AddComponent<PluginFrameRunner>();
		}
		sPending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
	}

	private void Update()
	{
		List<Action> due = new List<Action>();
		for (int i = 0; i < sPending.Count; i++)
		{
			if (sPending[i].Key < Time.frameCount)
			{
				due.Add(sPending[i].Value);
				sPending.RemoveAt(i);
				i--;
			}
		}
		foreach (Action answer in due)
		{
			answer();
		}
	}
}

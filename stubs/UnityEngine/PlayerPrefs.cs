// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory for the run (Player.Reset clears it).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

		public static int GetInt(string key)
		{
			object v;
			return s_Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static void SetInt(string key, int value)
		{
			s_Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			s_Values[key] = value;
		}

		internal static void Clear()
		{
			s_Values.Clear();
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): Debug. Messages go to standard output, as to Unity's console,
// and into Player.Log; the line drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message)
		{
			Write(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogError(object message)
		{
			Write("Error: " + (message == null ? "Null" : message.ToString()));
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		static void Write(string line)
		{
			Console.WriteLine(line);
			StandIn.Player.Log.Add(line);
		}
	}
}

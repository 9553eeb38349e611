// Stand-in for the Unity engine (UnityEngine): Application on an Android device. dataPath is the repo's
// Assets folder, persistentDataPath the host's data folder; OpenURL and Quit are printed and recorded.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage
	{
		English = 10
	}

	public sealed class Application
	{
		internal static bool s_QuitRequested;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static bool isPlaying { get { return true; } }

		public static string dataPath { get { return StandIn.Player.AssetsPath; } }

		public static string persistentDataPath { get { return StandIn.Player.PersistentDataPath; } }

		public static void LoadLevel(string name)
		{
			Runtime.RequestLevel(name);
		}

		public static void OpenURL(string url)
		{
			System.Console.WriteLine("[Application.OpenURL] " + url);
			StandIn.Player.OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			System.Console.WriteLine("[Application.Quit]");
			s_QuitRequested = true;
		}
	}
}

// Stand-in for the Unity engine (UnityEngine): SystemInfo and the old iPhoneSettings, for a plain Android device.
namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel { get { return "StandIn Device"; } }

		public static string operatingSystem { get { return "Android OS"; } }

		public static bool supportsImageEffects { get { return false; } }
	}

	public enum iPhoneGeneration
	{
		Unknown = 0,
		iPhone = 1,
		iPhone3G = 2,
		iPodTouch1Gen = 4,
		iPodTouch2Gen = 5
	}

	public sealed class iPhoneSettings
	{
		// Not an iOS device: Unity answers Unknown.
		public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
	}
}

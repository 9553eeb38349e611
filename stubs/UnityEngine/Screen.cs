// Stand-in for the Unity engine (UnityEngine): Screen; the size comes from the host (Player.SetScreen).
namespace UnityEngine
{
	/// <summary>
	/// Unity's enum also has Unknown, PortraitUpsideDown, LandscapeLeft and LandscapeRight; this
	/// stub lacks them.
	/// </summary>
	public enum ScreenOrientation
	{
		Portrait = 1,
		AutoRotation = 5
	}

	public sealed class Screen
	{
		internal static int s_Width = 768;
		internal static int s_Height = 1024;

		public static int width { get { return s_Width; } }

		public static int height { get { return s_Height; } }

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		public static bool autorotateToPortrait { get; set; } = true;

		public static bool autorotateToPortraitUpsideDown { get; set; } = true;

		public static bool autorotateToLandscapeLeft { get; set; } = true;

		public static bool autorotateToLandscapeRight { get; set; } = true;
	}
}

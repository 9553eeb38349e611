// Stand-in for the Unity engine (UnityEngine): Graphics. DrawTexture is recorded like GUI drawing (into
// Player.Drawn); Blit renders nothing.
namespace UnityEngine
{
	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
			if ((object)texture != null)
				StandIn.Player.Record("texture", null, texture.name, screenRect, GUI.depth);
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			DrawTexture(screenRect, texture);
		}
	}
}

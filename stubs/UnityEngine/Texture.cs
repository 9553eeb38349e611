// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D and RenderTexture. State only: a size and,
// for a Texture2D made in code, its pixels; nothing is uploaded or drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_Pixels;

		internal Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Pixels == null || x < 0 || y < 0 || x >= width || y >= height)
				return;
			m_Pixels[y * width + x] = color;
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		// Nothing is rendered here, so there is nothing to read back.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			if (m_Pixels != null)
				copy.m_Pixels = (Color[])m_Pixels.Clone();
			return copy;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public static RenderTexture active { get; set; }

		public void Release()
		{
		}
	}
}

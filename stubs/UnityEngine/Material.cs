// Stand-in for the Unity engine (UnityEngine): Material and Shader. State only (colour, texture, offset, scale,
// render queue); nothing is rendered.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		/// <summary>
		/// This is always true in this stub, while Unity reports whether the shader can run on the
		/// current graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
	}

	public sealed class Material : Object
	{
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		internal Material()
		{
			shader = new Shader();
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
		}

		// Unity compiles the shader source; here only its name is kept (Shader "Name" { ... }).
		public Material(string contents)
		{
			shader = new Shader();
			Match m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
			if (m.Success)
				shader.name = m.Groups[1].Value;
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture { get; set; }

		public Vector2 mainTextureOffset { get; set; } = Vector2.zero;

		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public int renderQueue { get; set; } = 2000;

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		internal Color GetColor(string propertyName)
		{
			Color c;
			return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.m_Colors = new Dictionary<string, Color>(m_Colors);
			return copy;
		}
	}
}

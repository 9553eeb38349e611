// Stand-in for the Unity engine (UnityEngine): GUIStyle and GUIStyleState. Text is measured with a plain
// model: a character is 0.55 of the font size wide and a line 1.2 of it high.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }

		public Color textColor { get; set; } = Color.black;

		internal GUIStyleState Copy()
		{
			return new GUIStyleState { background = background, textColor = textColor };
		}
	}

	public class GUIStyle
	{
		const float kCharWidth = 0.55f;
		const float kLineHeight = 1.2f;
		const int kDefaultFontSize = 16;

		public GUIStyle()
		{
			normal = new GUIStyleState();
			hover = new GUIStyleState();
			active = new GUIStyleState();
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
			font = other.font;
			fontSize = other.fontSize;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			contentOffset = other.contentOffset;
		}

		internal string name = "";

		public GUIStyleState normal { get; set; }

		public GUIStyleState hover { get; set; }

		public GUIStyleState active { get; set; }

		public Font font { get; set; }

		internal int fontSize;

		public TextAnchor alignment { get; set; }

		public bool wordWrap { get; set; }

		public Vector2 contentOffset { get; set; }

		internal float EffectiveFontSize
		{
			get
			{
				if (fontSize > 0)
					return fontSize;
				if (font != null && font.m_Size > 0)
					return font.m_Size;
				return kDefaultFontSize;
			}
		}

		/// <summary>
		/// This stub measures with the fixed character model and adds no padding, while Unity's
		/// CalcSize measures the font's glyphs and adds the style's padding.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float size = EffectiveFontSize;
			string[] lines = Lines(content);
			int longest = 0;
			foreach (string line in lines)
			{
				if (line.Length > longest)
					longest = line.Length;
			}
			return new Vector2(longest * size * kCharWidth, lines.Length * size * kLineHeight);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			float size = EffectiveFontSize;
			int perLine = System.Math.Max(1, (int)(width / (size * kCharWidth)));
			int count = 0;
			foreach (string line in Lines(content))
				count += WrappedLineCount(line, perLine);
			return count * size * kLineHeight;
		}

		static string[] Lines(GUIContent content)
		{
			string text = content == null || content.text == null ? "" : content.text;
			return text.Replace("\r", "").Split('\n');
		}

		// Greedy word wrap: words move to the next line when they don't fit; a longer word is split.
		static int WrappedLineCount(string line, int perLine)
		{
			int lines = 1;
			int used = 0;
			foreach (string word in line.Split(' '))
			{
				int len = word.Length;
				int need = used == 0 ? len : used + 1 + len;
				if (need <= perLine)
				{
					used = need;
					continue;
				}
				if (used > 0)
				{
					lines++;
					used = 0;
				}
				while (len > perLine)
				{
					lines++;
					len -= perLine;
				}
				used = len;
			}
			return lines;
		}
	}
}

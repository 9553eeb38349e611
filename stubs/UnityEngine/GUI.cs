// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Each control draws nothing; in the
// Repaint pass it is recorded (kind, text, texture, screen rect, depth) into Player.Drawn. GUI.Button returns
// true in the MouseUp pass when both the press and the release were inside it (after group offsets and clip)
// and GUI.enabled; the first such button takes the click, as Unity's hot control does.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill = 0,
		ScaleAndCrop = 1,
		ScaleToFit = 2
	}

	public class GUI
	{
		static GUISkin s_DefaultSkin;
		static GUISkin s_Skin;
		static readonly List<Rect> s_Groups = new List<Rect>();

		internal static GUISkin DefaultSkin
		{
			get
			{
				if ((object)s_DefaultSkin == null)
					s_DefaultSkin = new GUISkin { name = "GameSkin" };
				return s_DefaultSkin;
			}
		}

		public static GUISkin skin
		{
			get { return (object)s_Skin == null ? DefaultSkin : s_Skin; }
			set { s_Skin = value; }
		}

		/// <summary>
		/// This stub stores the colour but never records or applies it, while Unity tints every
		/// control drawn after it is set.
		/// </summary>
		public static Color color { get; set; } = Color.white;

		public static bool enabled { get; set; } = true;

		public static int depth { get; set; }

		// ---- controls ----

		public static void Label(Rect position, string text)
		{
			Label(position, text, skin.label);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Draw("label", position, text, style);
		}

		public static void Label(Rect position, GUIContent content)
		{
			Label(position, content, skin.label);
		}

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			Draw("label", position, content == null ? null : content.text, style);
		}

		public static bool Button(Rect position, string text)
		{
			return Button(position, text, skin.button);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Event e = Event.current;
			if (e.type == EventType.Repaint)
			{
				Draw("button", position, text, style);
				return false;
			}
			if (!enabled || (e.type != EventType.MouseDown && e.type != EventType.MouseUp))
				return false;
			Rect r = ToScreen(position);
			if (!Hits(r, e.m_MousePosition))
				return false;
			if (e.type == EventType.MouseDown)
			{
				e.Use();
				return false;
			}
			if (!Hits(r, Input.s_GuiPressPosition))
				return false;
			e.Use();
			return true;
		}

		public static string TextArea(Rect position, string text)
		{
			// This stub returns the text unchanged, while Unity's TextArea edits it from keyboard
			// input while the control has focus.
			Draw("textarea", position, text, skin.textArea);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill, true);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			DrawTexture(position, image, scaleMode, true);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
		{
			if (Event.current.type != EventType.Repaint || (object)image == null)
				return;
			// This stub ignores scaleMode and alphaBlend and records only the texture name; Unity
			// uses them to fit and blend the image within the rect.
			Record("texture", position, null, image.name);
		}

		public static void BeginGroup(Rect position)
		{
			s_Groups.Add(ToScreen(position));
		}

		public static void EndGroup()
		{
			if (s_Groups.Count == 0)
			{
				Debug.LogError("You are pushing more GUIClips than you are popping. Make sure they are balanced)");
				return;
			}
			s_Groups.RemoveAt(s_Groups.Count - 1);
		}

		// ---- engine side ----

		static void Draw(string kind, Rect position, string text, GUIStyle style)
		{
			if (Event.current.type != EventType.Repaint)
				return;
			Texture2D background = style == null || style.normal == null ? null : style.normal.background;
			Record(kind, position, text, (object)background == null ? null : background.name);
		}

		static void Record(string kind, Rect position, string text, string texture)
		{
			Rect r = ToScreen(position);
			if (s_Groups.Count > 0 && !Overlaps(r, Clip()))
				return;
			StandIn.Player.Record(kind, text, texture, r, depth);
		}

		static Rect ToScreen(Rect r)
		{
			if (s_Groups.Count == 0)
				return r;
			Rect g = s_Groups[s_Groups.Count - 1];
			return new Rect(r.x + g.x, r.y + g.y, r.width, r.height);
		}

		static Rect Clip()
		{
			float xMin = float.MinValue, yMin = float.MinValue, xMax = float.MaxValue, yMax = float.MaxValue;
			foreach (Rect g in s_Groups)
			{
				xMin = Mathf.Max(xMin, g.x);
				yMin = Mathf.Max(yMin, g.y);
				xMax = Mathf.Min(xMax, g.x + g.width);
				yMax = Mathf.Min(yMax, g.y + g.height);
			}
			return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
		}

		static bool Overlaps(Rect a, Rect b)
		{
			return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
		}

		static bool Hits(Rect r, Vector2 point)
		{
			if (!r.Contains(point))
				return false;
			return s_Groups.Count == 0 || Clip().Contains(point);
		}

		internal static void BeginOnGUI(int guiDepth)
		{
			s_Skin = null;
			color = Color.white;
			enabled = true;
			depth = guiDepth;
			s_Groups.Clear();
		}

		internal static void BeginFrame()
		{
			StandIn.Player.BeginFrameRecords();
		}

		internal static void EndFrame()
		{
			StandIn.Player.EndFrameRecords();
		}

		internal static void Reset()
		{
			s_Skin = null;
			s_DefaultSkin = null;
			color = Color.white;
			enabled = true;
			depth = 0;
			s_Groups.Clear();
		}
	}
}

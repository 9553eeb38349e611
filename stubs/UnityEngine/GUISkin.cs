// Stand-in for the Unity engine (UnityEngine): GUISkin, a named set of GUIStyles. Skins are read from
// Resources (.guiskin, see AssetFiles); the default skin has plain label/button/box/textArea styles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

		internal GUISkin()
		{
			AddStyle(NewStyle("label", TextAnchor.UpperLeft, true));
			AddStyle(NewStyle("button", TextAnchor.MiddleCenter, false));
			AddStyle(NewStyle("box", TextAnchor.UpperCenter, false));
			AddStyle(NewStyle("textField", TextAnchor.UpperLeft, false));
			AddStyle(NewStyle("textArea", TextAnchor.UpperLeft, true));
		}

		static GUIStyle NewStyle(string name, TextAnchor alignment, bool wordWrap)
		{
			GUIStyle style = new GUIStyle();
			style.name = name;
			style.alignment = alignment;
			style.wordWrap = wordWrap;
			style.normal.textColor = Color.white;
			style.hover.textColor = Color.white;
			style.active.textColor = Color.white;
			return style;
		}

		internal void AddStyle(GUIStyle style)
		{
			m_Styles[style.name] = style;
		}

		/// <summary>
		/// Public and settable in Unity; internal and read-only here.
		/// </summary>
		internal GUIStyle label { get { return m_Styles["label"]; } }

		internal GUIStyle button { get { return m_Styles["button"]; } }

		internal GUIStyle box { get { return m_Styles["box"]; } }

		internal GUIStyle textArea { get { return m_Styles["textArea"]; } }

		public GUIStyle FindStyle(string styleName)
		{
			GUIStyle style;
			return styleName != null && m_Styles.TryGetValue(styleName, out style) ? style : null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style = FindStyle(styleName);
			if (style != null)
				return style;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "' " + (Event.current == null ? "" : Event.current.type.ToString()));
			return new GUIStyle();
		}
	}
}

// Stand-in for UIToolkit (the open-source sprite UI kit for Unity): UIText, a bitmap font on a toolkit's atlas
// that makes text instances. Glyph widths and the line height come from the font's BMFont text description
// (a TextAsset at Resources/<fontFilename>); without one every glyph is half a default line height wide.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIText
{
	private const float kDefaultLineHeight = 32f;

	internal UIToolkit manager;
	internal string textureName;
	private float _lineHeight = kDefaultLineHeight;
	private Dictionary<int, float> _advances;

	public UIText(UIToolkit manager, string fontFilename, string textureFilename)
	{
		this.manager = manager;
		textureName = textureFilename;
		TextAsset font = Resources.Load(fontFilename, typeof(TextAsset)) as TextAsset;
		if (font != null)
		{
			loadFont(font.text);
		}
	}

	// BMFont text format: "common lineHeight=32 ..." and one "char id=65 ... xadvance=18 ..." line a glyph.
	private void loadFont(string description)
	{
		_advances = new Dictionary<int, float>();
		Regex pair = new Regex("(\\w+)=(\"[^\"]*\"|\\S+)");
		foreach (string line in description.Split('\n'))
		{
			string trimmed = line.Trim();
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (Match match in pair.Matches(trimmed))
			{
				values[match.Groups[1].Value] = match.Groups[2].Value;
			}
			if (trimmed.StartsWith("common "))
			{
				_lineHeight = float.Parse(values["lineHeight"], CultureInfo.InvariantCulture);
			}
			else if (trimmed.StartsWith("char "))
			{
				_advances[int.Parse(values["id"], CultureInfo.InvariantCulture)] = float.Parse(values["xadvance"], CultureInfo.InvariantCulture);
			}
		}
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale)
	{
		return addTextInstance(text, xPos, yPos, scale, 1);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth)
	{
		return addTextInstance(text, xPos, yPos, scale, depth, Color.white);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth, Color color)
	{
		return addTextInstance(text, xPos, yPos, scale, depth, color, UITextAlignMode.Left, UITextVerticalAlignMode.Top);
	}

	public UITextInstance addTextInstance(string text, float xPos, float yPos, float scale, int depth, Color color, UITextAlignMode alignMode, UITextVerticalAlignMode verticalAlignMode)
	{
		return new UITextInstance(this, text, xPos, yPos, scale, depth, color, alignMode, verticalAlignMode);
	}

	// The size of the text's block: its widest line by its number of lines, at the given scale.
	internal Vector2 sizeForText(string text, float scale)
	{
		string[] lines = (text ?? string.Empty).Split('\n');
		float widest = 0f;
		foreach (string line in lines)
		{
			float lineWidth = 0f;
			foreach (char c in line)
			{
				float advance;
				if (_advances == null)
				{
					lineWidth += _lineHeight / 2f;
				}
				else if (_advances.TryGetValue(c, out advance))
				{
					lineWidth += advance;
				}
			}
			widest = Mathf.Max(widest, lineWidth);
		}
		return new Vector2(widest * scale, lines.Length * _lineHeight * scale);
	}
}

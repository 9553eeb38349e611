// Stand-in for the Unity engine (UnityEngine): how asset files become engine objects, shared by Resources and
// AssetBundle. An asset is found in a folder by its file name without extension (case-sensitive first, then
// not). Kinds: .xml/.txt/.bytes/.json -> TextAsset; .png/.jpg -> Texture2D (size from the file header);
// .guiskin -> GUISkin (XML, below); .fontsettings/.ttf -> Font (pixel size from the file's text, else the
// digits at the end of its name); .mat -> Material; .wav/.ogg -> AudioClip (length from the WAV header).
// Each file is loaded once and the same object is returned afterwards.
//
// .guiskin: <GUISkin><Style name="GameStateText" fontSize="24" alignment="MiddleCenter" wordWrap="true"
//   textColor="1,1,1,1" font="Font/SAF_24" background="FE/btn_buy" contentOffset="0,0"/>...</GUISkin>
//   (every attribute but name optional; font and background are Resources paths).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace UnityEngine
{
	internal static class AssetFiles
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static void Clear()
		{
			s_Loaded.Clear();
		}

		// Destroys the object loaded from file, if any (AssetBundle.Unload(true)).
		internal static void Forget(string file)
		{
			string full = Path.GetFullPath(file);
			Object obj;
			if (s_Loaded.TryGetValue(full, out obj))
			{
				obj.m_Destroyed = true;
				s_Loaded.Remove(full);
			}
		}

		internal static IEnumerable<Object> Loaded()
		{
			foreach (Object o in s_Loaded.Values)
			{
				if (!o.m_Destroyed)
					yield return o;
			}
		}

		internal static Type KindOf(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".xml":
				case ".txt":
				case ".bytes":
				case ".json":
					return typeof(TextAsset);
				case ".png":
				case ".jpg":
				case ".jpeg":
					return typeof(Texture2D);
				case ".guiskin":
					return typeof(GUISkin);
				case ".fontsettings":
				case ".ttf":
					return typeof(Font);
				case ".mat":
					return typeof(Material);
				case ".wav":
				case ".ogg":
					return typeof(AudioClip);
			}
			return null;
		}

		// The asset files in folder named `name` whose kind fits type (null: any kind), exact-case ones first.
		internal static List<string> Find(string folder, string name, Type type)
		{
			List<string> exact = new List<string>();
			List<string> loose = new List<string>();
			if (!Directory.Exists(folder))
				return exact;
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Type kind = KindOf(file);
				if (kind == null || (type != null && !type.IsAssignableFrom(kind)))
					continue;
				string stem = Path.GetFileNameWithoutExtension(file);
				if (stem == name)
					exact.Add(file);
				else if (string.Equals(stem, name, StringComparison.OrdinalIgnoreCase))
					loose.Add(file);
			}
			exact.AddRange(loose);
			return exact;
		}

		internal static Object LoadFirst(string folder, string name, Type type)
		{
			List<string> files = Find(folder, name, type);
			return files.Count == 0 ? null : Load(files[0]);
		}

		internal static List<Object> LoadAll(string folder, Type type)
		{
			List<Object> all = new List<Object>();
			if (!Directory.Exists(folder))
				return all;
			string[] files = Directory.GetFiles(folder);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Type kind = KindOf(file);
				if (kind != null && (type == null || type.IsAssignableFrom(kind)))
					all.Add(Load(file));
			}
			return all;
		}

		internal static Object Load(string file)
		{
			string full = Path.GetFullPath(file);
			Object obj;
			if (s_Loaded.TryGetValue(full, out obj) && !obj.m_Destroyed)
				return obj;
			obj = Read(full);
			if ((object)obj != null)
			{
				obj.name = Path.GetFileNameWithoutExtension(full);
				s_Loaded[full] = obj;
			}
			return obj;
		}

		static Object Read(string file)
		{
			Type kind = KindOf(file);
			byte[] bytes = File.ReadAllBytes(file);
			if (kind == typeof(TextAsset))
				return new TextAsset { m_Bytes = bytes, m_Text = Text(bytes) };
			if (kind == typeof(Texture2D))
			{
				int w, h;
				ImageSize(bytes, out w, out h);
				return new Texture2D { width = w, height = h };
			}
			if (kind == typeof(GUISkin))
				return ReadSkin(Text(bytes));
			if (kind == typeof(Font))
			{
				int size;
				Match m = Regex.Match(Path.GetExtension(file) == ".fontsettings" ? Text(bytes) : "", "^\\s*(\\d+)");
				if (!m.Success)
					m = Regex.Match(Path.GetFileNameWithoutExtension(file), "(\\d+)$");
				int.TryParse(m.Success ? m.Groups[1].Value : "", out size);
				return new Font { m_Size = size };
			}
			if (kind == typeof(Material))
				return new Material();
			if (kind == typeof(AudioClip))
				return new AudioClip { m_Length = WavLength(bytes) };
			return null;
		}

		static string Text(byte[] bytes)
		{
			using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
				return reader.ReadToEnd();
		}

		// PNG: IHDR width/height (big-endian at 16 and 20). JPEG: the first SOFn marker.
		static void ImageSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return;
			}
			if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8)
				return;
			int i = 2;
			while (i + 9 < b.Length)
			{
				if (b[i] != 0xFF)
				{
					i++;
					continue;
				}
				int marker = b[i + 1];
				int len = (b[i + 2] << 8) | b[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (b[i + 5] << 8) | b[i + 6];
					w = (b[i + 7] << 8) | b[i + 8];
					return;
				}
				i += 2 + len;
			}
		}

		// RIFF/WAVE: data chunk size / byte rate of the fmt chunk.
		static float WavLength(byte[] b)
		{
			if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
				return 0f;
			int byteRate = 0, dataSize = 0;
			int i = 12;
			while (i + 8 <= b.Length)
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				int size = BitConverter.ToInt32(b, i + 4);
				if (id == "fmt " && i + 16 <= b.Length)
					byteRate = BitConverter.ToInt32(b, i + 16);
				else if (id == "data")
					dataSize = size;
				i += 8 + size + (size & 1);
			}
			return byteRate > 0 ? (float)dataSize / byteRate : 0f;
		}

		static GUISkin ReadSkin(string xml)
		{
			GUISkin skin = new GUISkin();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				XmlElement e = node as XmlElement;
				if (e == null || e.Name != "Style")
					continue;
				string name = e.GetAttribute("name");
				GUIStyle style = skin.FindStyle(name);
				style = style == null ? new GUIStyle() : new GUIStyle(style);
				style.name = name;
				if (e.HasAttribute("fontSize"))
					style.fontSize = int.Parse(e.GetAttribute("fontSize"), CultureInfo.InvariantCulture);
				if (e.HasAttribute("alignment"))
					style.alignment = (TextAnchor)Enum.Parse(typeof(TextAnchor), e.GetAttribute("alignment"));
				if (e.HasAttribute("wordWrap"))
					style.wordWrap = bool.Parse(e.GetAttribute("wordWrap"));
				if (e.HasAttribute("textColor"))
					style.normal.textColor = ParseColor(e.GetAttribute("textColor"));
				if (e.HasAttribute("font"))
					style.font = Resources.Load(e.GetAttribute("font"), typeof(Font)) as Font;
				if (e.HasAttribute("background"))
					style.normal.background = Resources.Load(e.GetAttribute("background"), typeof(Texture2D)) as Texture2D;
				if (e.HasAttribute("contentOffset"))
				{
					float[] v = Floats(e.GetAttribute("contentOffset"));
					style.contentOffset = new Vector2(v[0], v[1]);
				}
				skin.AddStyle(style);
			}
			return skin;
		}

		static Color ParseColor(string text)
		{
			float[] v = Floats(text);
			return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
		}

		static float[] Floats(string text)
		{
			string[] parts = text.Split(',');
			float[] values = new float[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				values[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
			return values;
		}
	}
}

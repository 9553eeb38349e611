// Stand-in for the Unity engine (UnityEngine): the part of Unity's player that the host program drives. Not a
// Unity API: the host (and tests) set the screen and folders, register scene and prefab builders, run frames,
// feed touches and keys, and read what the frame drew.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.StandIn
{
	// One thing drawn in a frame: kind ("label", "button", "texture", "textarea", "box", or a drawer's own),
	// its text, its texture name, its screen rect (pixels, top-left origin) and GUI depth.
	public sealed class DrawRecord
	{
		public string Kind;
		public string Text;
		public string Texture;
		public Rect Rect;
		public int Depth;

		public override string ToString()
		{
			return Kind + " [" + Rect.x + "," + Rect.y + " " + Rect.width + "x" + Rect.height + "]"
				+ (Text == null ? "" : " \"" + Text + "\"") + (Texture == null ? "" : " tex=" + Texture);
		}
	}

	public static class Player
	{
		static List<DrawRecord> s_Current = new List<DrawRecord>();
		static List<DrawRecord> s_Drawn = new List<DrawRecord>();
		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static string s_AssetsPath;
		static string s_PersistentDataPath;

		// Seconds of game time per frame (before Time.timeScale).
		public static float FrameStep { get; set; } = 1f / 30f;

		// Application.dataPath: the Assets folder (default: ./Assets).
		public static string AssetsPath
		{
			get { return s_AssetsPath ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets"); }
			set { s_AssetsPath = value; }
		}

		// Application.persistentDataPath: env GAME_DATA_DIR, else ~/.gnome-garden; created when read.
		public static string PersistentDataPath
		{
			get
			{
				string path = s_PersistentDataPath;
				if (path == null)
				{
					path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gnome-garden");
				}
				Directory.CreateDirectory(path);
				return path;
			}
			set { s_PersistentDataPath = value; }
		}

		public static List<string> OpenedUrls { get; } = new List<string>();

		public static bool QuitRequested { get { return Application.s_QuitRequested; } }

		// Every Debug.Log/LogWarning/LogError line (and logged exception) since the last Reset.
		public static List<string> Log { get; } = new List<string>();

		// What the last finished frame drew.
		public static IReadOnlyList<DrawRecord> Drawn { get { return s_Drawn; } }

		public static string LoadedLevelName { get { return Runtime.s_LoadedLevelName; } }

		public static void SetScreen(int width, int height)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
		}

		// Destroys every object (DontDestroyOnLoad too, no messages sent) and clears time, input, PlayerPrefs,
		// the drawn list, the log, opened URLs, the quit flag and built prefabs. Registered scenes and prefab
		// builders stay.
		public static void Reset()
		{
			Runtime.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Event.current = null;
			RenderTexture.active = null;
			PlayerPrefs.Clear();
			AssetFiles.Clear();
			s_Prefabs.Clear();
			s_Current = new List<DrawRecord>();
			s_Drawn = new List<DrawRecord>();
			Log.Clear();
			OpenedUrls.Clear();
			Application.s_QuitRequested = false;
		}

		public static void RegisterScene(string name, Action builder)
		{
			Runtime.s_Scenes[name] = builder;
		}

		// Resources.Load(resourcesPath) returns the prefab this builder makes (built once, kept out of the scene).
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> builder)
		{
			s_PrefabBuilders[resourcesPath] = builder;
			s_Prefabs.Remove(resourcesPath);
		}

		// A prefab (asset) object: not in the scene, gets no messages, not found by Find; Instantiate clones it.
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			return CreatePrefab(() => new GameObject(name, components));
		}

		// Runs builder with every GameObject it creates made a prefab (children included).
		public static GameObject CreatePrefab(Func<GameObject> builder)
		{
			Runtime.s_PrefabBuildDepth++;
			try
			{
				return builder();
			}
			finally
			{
				Runtime.s_PrefabBuildDepth--;
			}
		}

		internal static GameObject FindPrefab(string resourcesPath)
		{
			GameObject prefab;
			if (s_Prefabs.TryGetValue(resourcesPath, out prefab))
				return prefab;
			Func<GameObject> builder;
			if (!s_PrefabBuilders.TryGetValue(resourcesPath, out builder))
				return null;
			prefab = CreatePrefab(builder);
			s_Prefabs[resourcesPath] = prefab;
			return prefab;
		}

		// The registered prefabs directly in a Resources folder (Resources.LoadAll).
		internal static List<GameObject> PrefabsIn(string folder)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (string path in new List<string>(s_PrefabBuilders.Keys))
			{
				int slash = path.LastIndexOf('/');
				if ((slash < 0 ? "" : path.Substring(0, slash)) == folder.TrimEnd('/'))
					found.Add(FindPrefab(path));
			}
			return found;
		}

		// Application.LoadLevel(name) and the load itself, right away (between frames).
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			Runtime.LoadPendingLevel();
		}

		public static void RunFrame()
		{
			Runtime.RunFrame();
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Runtime.RunFrame();
		}

		// Input, in screen pixels from the top-left. Each queued change takes effect on a later frame, one
		// touch change per frame: a tap begins on the next frame and ends on the frame after.
		public static void Tap(float x, float y)
		{
			TouchDown(x, y);
			TouchUp(x, y);
		}

		public static void TouchDown(float x, float y)
		{
			Input.Enqueue(new Input.Action { kind = Input.ActionKind.Down, x = x, y = y });
		}

		public static void TouchMove(float x, float y)
		{
			Input.Enqueue(new Input.Action { kind = Input.ActionKind.Move, x = x, y = y });
		}

		public static void TouchUp(float x, float y)
		{
			Input.Enqueue(new Input.Action { kind = Input.ActionKind.Up, x = x, y = y });
		}

		// GetKeyUp is true on the frame after the press.
		public static void PressKey(KeyCode key)
		{
			Input.Enqueue(new Input.Action { kind = Input.ActionKind.KeyDown, key = key });
			Input.Enqueue(new Input.Action { kind = Input.ActionKind.KeyUp, key = key });
		}

		// True while queued input has not reached a frame yet.
		public static bool InputPending { get { return Input.Pending; } }

		// For drawers outside OnGUI (the UIToolkit stand-in): adds a record to the frame being drawn.
		public static void Record(string kind, string text, string texture, Rect rect, int depth = 0)
		{
			s_Current.Add(new DrawRecord { Kind = kind, Text = text, Texture = texture, Rect = rect, Depth = depth });
		}

		internal static void BeginFrameRecords()
		{
			s_Current = new List<DrawRecord>();
		}

		internal static void EndFrameRecords()
		{
			s_Drawn = s_Current;
		}

		// The live scene objects (active or not), in creation order.
		public static IReadOnlyList<GameObject> FindAll()
		{
			return Runtime.s_Objects.FindAll(go => !go.m_Destroyed);
		}

		// The live components of type T in the scene.
		public static List<T> FindAll<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Runtime.s_Objects)
			{
				if (go.m_Destroyed)
					continue;
				foreach (Component c in go.m_Components)
				{
					if (c is T && !c.m_Destroyed)
						found.Add((T)c);
				}
			}
			return found;
		}
	}
}

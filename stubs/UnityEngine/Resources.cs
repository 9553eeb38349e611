// Stand-in for the Unity engine (UnityEngine): Resources, read from the Assets/Resources folder under
// Player.AssetsPath (file kinds: see AssetFiles). Prefabs come from the builders the host registered by path
// (Player.RegisterPrefab). Nothing found gives null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static string Root { get { return Path.Combine(StandIn.Player.AssetsPath, "Resources"); } }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
			{
				GameObject prefab = StandIn.Player.FindPrefab(path);
				if ((object)prefab != null)
					return prefab;
			}
			int slash = path.LastIndexOf('/');
			string folder = slash < 0 ? Root : Path.Combine(Root, path.Substring(0, slash));
			return AssetFiles.LoadFirst(folder, path.Substring(slash + 1), systemTypeInstance);
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> all = AssetFiles.LoadAll(Path.Combine(Root, path), systemTypeInstance);
			if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
				all.AddRange(StandIn.Player.PrefabsIn(path));
			return all.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		// Every live object of the type: scene objects and their components, built prefabs and loaded assets.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.s_Objects)
			{
				if (go.m_Destroyed)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			foreach (Object o in AssetFiles.Loaded())
			{
				if (type.IsInstanceOfType(o))
					found.Add(o);
			}
			return found.ToArray();
		}
	}
}

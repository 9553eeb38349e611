// Stand-in for the Unity engine (UnityEngine): AssetBundle, here a folder whose files are its assets, found by
// file name without extension (file kinds: see AssetFiles). A bundle named *.unity.ab holds streamed scenes:
// its scenes come from the host's scene builders, so it only has to load.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly string m_Folder;

		internal AssetBundle(string folder)
		{
			m_Folder = folder;
			name = Path.GetFileName(folder);
		}

		internal static bool IsStreamedScene(string path)
		{
			return path.EndsWith(".unity.ab", StringComparison.OrdinalIgnoreCase);
		}

		// A bundle built without a main asset (none of these folders names one) has none.
		public Object mainAsset { get { return null; } }

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			if (m_Destroyed)
				return null;
			return AssetFiles.LoadFirst(m_Folder, name, type);
		}

		public bool Contains(string name)
		{
			return !m_Destroyed && AssetFiles.Find(m_Folder, name, null).Count > 0;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && Directory.Exists(m_Folder))
			{
				foreach (string file in Directory.GetFiles(m_Folder))
					AssetFiles.Forget(file);
			}
			m_Destroyed = true;
		}
	}
}

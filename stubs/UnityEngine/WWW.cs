// Stand-in for the Unity engine (UnityEngine): WWW for local urls only. file://P reads P; jar:file://A!/B and
// jar:file://A/!/B (a file B inside the archive A) read A/B, the archive being a folder. An asset bundle is a
// folder (see AssetBundle). The request is done at once; error is set when nothing is at the path.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		readonly string m_Path;
		string m_Error;
		AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			m_Path = LocalPath(url);
			if (m_Path == null)
				m_Error = "Unsupported URL";
			else if (!Directory.Exists(m_Path) && !File.Exists(m_Path))
				m_Error = "Couldn't open file " + m_Path;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public bool isDone { get { return true; } }

		public string error { get { return m_Error; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_Error != null)
					return null;
				if ((object)m_AssetBundle == null && (Directory.Exists(m_Path) || AssetBundle.IsStreamedScene(m_Path)))
					m_AssetBundle = new AssetBundle(m_Path);
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
		}

		static string LocalPath(string url)
		{
			const string jar = "jar:file://";
			const string file = "file://";
			if (url.StartsWith(jar, StringComparison.Ordinal))
			{
				string rest = url.Substring(jar.Length);
				int bang = rest.IndexOf("!/", StringComparison.Ordinal);
				if (bang < 0)
					return rest;
				return Path.Combine(rest.Substring(0, bang).TrimEnd('/'), rest.Substring(bang + 2));
			}
			if (url.StartsWith(file, StringComparison.Ordinal))
				return url.Substring(file.Length);
			return null;
		}
	}
}

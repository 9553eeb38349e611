// Stand-in for Unity's Google Play OBB downloader plugin (GooglePlayDownloader): the expansion files live in a
// local folder of the game's data, Assets/OBB, and the main OBB "archive" is the folder main.obb in it.
using System.IO;
using UnityEngine;

public class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return Application.dataPath + "/OBB";
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		string path = expansionFilePath + "/main.obb";
		if (!Directory.Exists(path))
		{
			return null;
		}
		return path;
	}
}

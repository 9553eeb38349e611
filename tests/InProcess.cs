// The fixture of the in-process tests. The game keeps its state in statics, so they all run in the one collection
// "InProcess" (never side by side), and each starts from a clean engine, the repo's Assets and a profile of its own.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine.StandIn;
using Xunit;

[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection
{
}

public static class InProcess
{
	const BindingFlags kStatic = BindingFlags.NonPublic | BindingFlags.Static;

	public static readonly string RepoAssets = FindAssets();

	// Clean engine, the UI bundle loaded by the game's own loader (the tables and atlases need it) and a fresh
	// profile: the save singletons are dropped and the save (whose folder AutoSaveManager takes once, when its type
	// is first used) goes to a new empty folder. Returns the save file's path.
	public static string Start()
	{
		Player.Reset();
		Player.SetScreen(768, 1024);
		Player.AssetsPath = RepoAssets;
		string saveFolder = NewFolder();
		Player.PersistentDataPath = saveFolder;
		typeof(AutoSaveManager).GetField("_sSavePath", kStatic).SetValue(null, saveFolder + "/");
		typeof(AutoSaveManager).GetField("_sManager", kStatic).SetValue(null, null);
		typeof(AchievementManager).GetField("_sManager", kStatic).SetValue(null, null);
		for (IEnumerator load = AssetBundleLoader.Instance.LoadUIAssetBundleCoroutine(); load.MoveNext(); )
		{
		}
		return Path.Combine(saveFolder, "auto_save");
	}

	// The first level's scene from the start program's builders, its logic switched on as the loading screen does
	// once its countdown is over. An earlier case's level is left first as a scene change leaves it (its GameLogic
	// destroyed, which empties the bug and mushroom pools), and its gnome's touch zones are dropped; profile changes
	// (such as gadgets equipped) go in before the level loads.
	public static GameLogic StartFirstLevel(Action beforeLevel = null)
	{
		foreach (GameLogic level in Player.FindAll<GameLogic>())
			UnityEngine.Object.DestroyImmediate(level.gameObject);
		TouchEventManager.UnInstanceTouchEventManager();
		Start();
		beforeLevel?.Invoke();
		GameHost.Setup();
		Player.LoadScene(LevelMetaData.getEnvironment(0, 0).environmentName);
		Player.RunFrame();
		GameLogic.sGameLogic.enableLogic(true);
		GameLogic.SpeedScaleFactor = 1f;
		return GameLogic.sGameLogic;
	}

	// An empty Assets folder of the test's own, for data files the test writes: its Resources/LevelData path.
	public static string UseOwnData()
	{
		string assets = NewFolder();
		Player.AssetsPath = assets;
		return Directory.CreateDirectory(Path.Combine(assets, "Resources", "LevelData")).FullName;
	}

	static string NewFolder()
	{
		return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gnome-rules-" + Guid.NewGuid().ToString("N"))).FullName;
	}

	static string FindAssets()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string candidate = Path.Combine(dir.FullName, "Assets");
			if (Directory.Exists(Path.Combine(candidate, "Resources")))
				return candidate;
		}
		throw new DirectoryNotFoundException("no Assets folder above " + AppContext.BaseDirectory);
	}
}

// The start program's core: sets the screen, frame step and folders, registers the scene and prefab builders,
// loads the first scene and carries out the player's commands.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

public static class GameHost
{
	public const string kFirstScene = "CentipedeMainFE";

	public static void Setup()
	{
		Player.SetScreen(768, 1024);
		Player.FrameStep = 1f / 30f;
		Player.AssetsPath = FindAssets();
		UnityEngine.Random.seed = 1;
		// The bugs draw from their own System.Random (BugsBehavior.random); seeded too, so a run can be repeated.
		typeof(BugsBehavior).GetField("random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(1));
		Scenes.Register();
		Prefabs.Register();
	}

	public static void Start()
	{
		Player.LoadScene(kFirstScene);
		Player.RunFrame();
	}

	// The game's data: GAME_ASSETS_DIR, else the first Assets folder up from here or from the program.
	static string FindAssets()
	{
		string env = System.Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
		if (!string.IsNullOrEmpty(env))
			return env;
		foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "Assets");
				if (Directory.Exists(Path.Combine(candidate, "Resources")))
					return candidate;
			}
		}
		return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
	}

	// Carries out one command; false when the game is over (quit, or the game asked to quit).
	public static bool Execute(string line, TextWriter output)
	{
		string[] word = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0 || word[0].StartsWith("#"))
			return true;
		switch (word[0])
		{
		case "frames":
			Player.RunFrames(int.Parse(word[1], CultureInfo.InvariantCulture));
			break;
		case "tap":
			Player.Tap(Number(word[1]), Number(word[2]));
			RunInput();
			break;
		case "down":
			Player.TouchDown(Number(word[1]), Number(word[2]));
			RunInput();
			break;
		case "move":
			Player.TouchMove(Number(word[1]), Number(word[2]));
			RunInput();
			break;
		case "up":
			Player.TouchUp(Number(word[1]), Number(word[2]));
			RunInput();
			break;
		case "key":
			Player.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), word[1], true));
			RunInput();
			break;
		case "screen":
			output.WriteLine("scene " + Player.LoadedLevelName);
			foreach (DrawRecord record in Player.Drawn)
				output.WriteLine(record);
			break;
		case "quit":
			return false;
		default:
			output.WriteLine("unknown command: " + line);
			break;
		}
		output.Flush();
		return !Player.QuitRequested;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// Runs frames until the queued input has reached the game.
	static void RunInput()
	{
		do
			Player.RunFrame();
		while (Player.InputPending && !Player.QuitRequested);
	}
}

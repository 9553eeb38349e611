// Runs the start program as a player would: a fresh process with its own data folder, fed commands on standard
// input; returns what it printed. Each run starts the game from scratch (the game keeps its state in statics).
using System;
using System.Diagnostics;
using System.IO;

public sealed class GameRun
{
	public readonly string DataDir;
	public string Output = "";

	public GameRun(string dataDir = null)
	{
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gnome-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
	}

	public string SavePath { get { return Path.Combine(DataDir, "auto_save"); } }

	// Starts the game, carries out the commands (one per line), and returns everything it printed.
	public string Play(string commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.Environment["GAME_DATA_DIR"] = DataDir;
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(commands.Replace("\r", "") + "\nquit\n");
			process.StandardInput.Close();
			Output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Output += error.Result;
		}
		return Output;
	}

	// The save file's coins (a float at offset 4, shared/GAME.md §3.6).
	public float SavedCoins()
	{
		using (BinaryReader reader = new BinaryReader(File.OpenRead(SavePath)))
		{
			reader.ReadSingle();
			return reader.ReadSingle();
		}
	}
}

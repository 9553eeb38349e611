using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class PlayTests
{
	// From the start to the first level's wave 1: Play, the free-coins hint, the store's Play, the loading screen's
	// Play, and Resume on the first-game pause; then the 3-2-1 countdown runs out.
	const string IntoTheFirstLevel =
		"frames 200\ntap 385 318\nframes 60\ntap 659 267\nframes 30\ntap 680 890\nframes 100\ntap 652 840\n" +
		"frames 200\ntap 136 746\nframes 200\n";

	// The gnome is dragged to and fro along the bottom of its zone, firing; waves pass until its lives
	// run out and the game goes to the summary. The save then holds what the level computed.
	[Fact]
	public void LevelPlayedThroughItsWavesGoesToTheSummaryAndIsSaved()
	{
		StringBuilder commands = new StringBuilder(IntoTheFirstLevel + "down 348 793\nmove 348 900\n");
		int x = 348, step = 8;
		for (int i = 0; i < 1800; i++)
		{
			x += step;
			if (x > 620 || x < 150)
				step = -step;
			commands.Append("move " + x + " 900\nframes 1\n");
		}
		commands.Append("up " + x + " 900\nframes 120\nscreen\n");
		GameRun run = new GameRun();
		string output = run.Play(commands.ToString());

		string summary = output.Substring(output.LastIndexOf("scene CentipedeLevelSummary", StringComparison.Ordinal));
		int levelScore = int.Parse(LabelAfter(summary, "Your Score:").Replace(",", ""));
		using (BinaryReader save = new BinaryReader(File.OpenRead(run.SavePath)))
		{
			save.BaseStream.Position = 4;
			Assert.True(save.ReadSingle() > 2500f, "coins collected on top of the store's gift");
			save.BaseStream.Position = 64 + 4; // level 0, environment 0: unlocked, high score, waves, defeated, multiplier
			int highScore = save.ReadInt32();
			Assert.True(highScore > 0);
			Assert.Equal(levelScore, highScore);
			save.ReadInt32();
			Assert.True(save.ReadInt32() >= 2, "at least one wave completed");
			Assert.True(save.ReadSingle() > 1f, "the survival multiplier grew");
		}
	}

	// The pause menu holds the game; Resume lets play go on (the gnome can be dragged again); Retry restarts
	// the level in place: the countdown again, score 0, the gnome back at its start.
	[Fact]
	public void PauseThenResumeGoesOnAndRetryRestartsTheLevel()
	{
		GameRun run = new GameRun();
		string output = run.Play(IntoTheFirstLevel +
			"key Escape\nframes 30\nscreen\nframes 300\nscreen\n" +
			"tap 136 746\nframes 30\nscreen\ndown 348 793\nmove 348 880\nframes 60\nscreen\n" +
			"up 348 880\nkey Escape\nframes 30\ntap 466 746\nframes 30\nscreen\n");
		string[] screens = output.Split("scene English_Ground").Skip(1).ToArray();
		Assert.Equal(5, screens.Length);

		foreach (string paused in screens.Take(2))
		{
			Assert.Contains("\"Resume\"", paused);
			Assert.Contains("\"Retry\"", paused);
			Assert.Contains("\"Store\"", paused);
			Assert.Contains("\"Level Select\"", paused);
		}
		Assert.DoesNotContain("\"Resume\"", screens[2]);
		float start = TouchZoneY(screens[2]);
		Assert.True(TouchZoneY(screens[3]) > start + 50, "the dragged gnome moved down its zone");

		Assert.Contains("\"Get ready: 3\"", screens[4]);
		Assert.Matches("text \\[153\\.6,[0-9.]+ [0-9.]+x[0-9.]+\\] \"0\" tex=SAF_0", screens[4]);
		Assert.Equal(start, TouchZoneY(screens[4]));
		Assert.Equal(2, Regex.Matches(output, "Flurry: event mission_start").Count);
	}

	// A tap boost and a drag gadget unlocked and equipped in the store work from the HUD bar: the grenade
	// dragged onto the field flies and blasts (score), its slot cools down; the tapped boost runs its life.
	[Fact]
	public void TapBoostAndDragGadgetFromTheStoreWorkFromTheHud()
	{
		// In the store: Volatile Power Supply (a boost) and the grenade (a gadget): unlock, close, tap to equip.
		string equip = "frames 30\ntap 384 620\nframes 30\ntap 619 284\nframes 30\ntap {0}\nframes 30\n";
		GameRun run = new GameRun();
		string output = run.Play("frames 200\ntap 385 318\nframes 60\ntap 659 267\nframes 30\ntap 286 290\n" +
			string.Format(equip, "286 290") + "tap 480 290\n" + string.Format(equip, "480 290") +
			"tap 680 890\nframes 100\ntap 652 840\nframes 200\ntap 136 746\nframes 200\nscreen\n" +
			"down 471 954\nmove 460 900\nmove 440 800\nmove 420 600\nmove 384 400\nup 384 400\nframes 60\nscreen\n" +
			"tap 67 954\nframes 5\nscreen\n");
		string[] screens = output.Split("scene English_Ground").Skip(1).ToArray();
		Assert.Equal(3, screens.Length);
		Assert.Contains("sprite [17,904 100x100] tex=volatilepowersupply_icon_on_idle.png", screens[0]);
		Assert.Contains("sprite [421,904 100x100] tex=grenade_rs_icon_on_idle.png", screens[0]);
		Assert.Contains("\"0\" tex=SAF_0", Score(screens[0]));

		Assert.DoesNotContain("\"0\" tex=SAF_0", Score(screens[1]));
		Assert.Contains("sprite [421,904 100x100] tex=icondrag_disabled_overlay.png", screens[1]);

		Assert.Contains("sprite [17,904 100x100] tex=icontap_disabled_overlay.png", screens[2]);
		Assert.Matches("text \\[[0-9.]+,939 [0-9.]+x24\\] \"15\"", screens[2]);
	}

	// The HUD's score line.
	static string Score(string screen)
	{
		return Regex.Match(screen, "text \\[153\\.6,24[^\n]*SAF_0[^\n]*").Value;
	}

	// The text of the label drawn right after the one showing name.
	static string LabelAfter(string screen, string name)
	{
		string[] lines = screen.Split('\n');
		int i = Array.FindIndex(lines, l => l.Contains("\"" + name + "\""));
		return Regex.Match(lines[i + 1], "\"([^\"]*)\"").Groups[1].Value;
	}

	// The top of the gnome's touch zone, drawn under the gnome.
	static float TouchZoneY(string screen)
	{
		Match m = Regex.Match(screen, "button \\[[-0-9.]+,([-0-9.]+) 64x64\\] tex=gnometouch_zone");
		return float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}
}

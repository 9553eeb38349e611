using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class SummaryTests
{
	// The first Play: menu Play, the store's free-coins hint closed, the store's Play, the loading screen's Play.
	const string kToFirstLevel = "frames 200\ntap 385 318\nframes 60\ntap 659 267\nframes 30\ntap 680 890\nframes 100\ntap 652 840\nframes 200\ntap 136 746\nframes 200\n";
	const int kXPOffset = 2918;			// iEXPPointInTotal in the save (shared/GAME.md 3.6)
	const int kHighScoreOffset = 68;	// level 0, environment 0: {unlocked, hiScore, ...} from offset 64
	const int kWeaponsOffset = 2500;	// 21 x {weaponId, ammo, upgradeLevel}
	const int kGrenadeId = 17;			// the weapon the XP table gives at XP level 1 (250 XP)

	// A player one XP short of level 1 plays the first level, sweeping the gnome along the bottom, until
	// the lives run out. The summary first hands out the level-1 rewards (the Grenade, then 100 coins), then shows
	// the score panel: the stars the score earns against the level's star score (15,000: half of it one star, two
	// thirds two, all of it three), the XP earned added to the saved total, the new XP level and its next target;
	// the score is saved as the level's high score and submitted to the level's OpenFeint leaderboard.
	[Fact]
	public void FinishedLevelGivesScoreStarsAndXPAndPostsTheHighScore()
	{
		GameRun run = new GameRun();
		run.Play("frames 1");
		WriteInt(run, kXPOffset, 249);

		StringBuilder commands = new StringBuilder(kToFirstLevel + "down 348 793\n");
		for (int i = 0, x = 348, step = 16; i < 1500; i++, x += step)
		{
			if (x >= 648 || x <= 120)
				step = -step;
			commands.Append("move " + x + " 880\n");
		}
		commands.Append("frames 300\nscreen\ntap 574 862\nframes 10\ntap 574 862\nframes 150\nscreen");
		string[] screens = run.Play(commands.ToString()).Split("scene CentipedeLevelSummary");

		Assert.Equal(3, screens.Length);
		Assert.Contains("\"Level 1 ( 250 XP )\"", screens[1]);
		Assert.Contains("\"Grenade NOW Lv.1\"", screens[1]);
		Assert.Equal(1, WeaponLevel(run, kGrenadeId));

		int score = int.Parse(Value(screens[2], "Your Score:").Replace(",", ""));
		Assert.True(score >= 7500, "the run should earn a star, scored " + score);
		int stars = score >= 15000 ? 3 : score >= 10000 ? 2 : 1;
		Assert.Equal(stars, Regex.Matches(screens[2], "tex=Star_Filled").Count);
		Assert.Equal(score, ReadInt(run, kHighScoreOffset));
		Assert.Contains("OpenFeint: score " + score + " submitted to leaderboard " + LevelMetaData.GetOpenFeintLeaderboardId(0), run.Output);

		int xp = int.Parse(Value(screens[2], "XP Earned:"));
		Assert.True(xp > 0);
		Assert.Equal(249 + xp, ReadInt(run, kXPOffset));
		Assert.Equal("1(1 lv. up)", Value(screens[2], "XP LEVEL:"));
		Assert.Equal("750", Value(screens[2], "XP Next target:"));
	}

	// The text of the label drawn right after the label with this title.
	static string Value(string screen, string title)
	{
		Match match = Regex.Match(screen, "\"" + Regex.Escape(title) + "\"\r?\nlabel \\[[^\\]]*\\] \"([^\"]*)\"");
		Assert.True(match.Success, "no \"" + title + "\" on the screen");
		return match.Groups[1].Value;
	}

	static int ReadInt(GameRun run, int offset)
	{
		using (BinaryReader reader = new BinaryReader(File.OpenRead(run.SavePath)))
		{
			reader.BaseStream.Seek(offset, SeekOrigin.Begin);
			return reader.ReadInt32();
		}
	}

	static void WriteInt(GameRun run, int offset, int value)
	{
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(run.SavePath)))
		{
			writer.Seek(offset, SeekOrigin.Begin);
			writer.Write(value);
		}
	}

	static int WeaponLevel(GameRun run, int weaponId)
	{
		for (int i = 0; i < 21; i++)
		{
			if (ReadInt(run, kWeaponsOffset + i * 12) == weaponId)
				return ReadInt(run, kWeaponsOffset + i * 12 + 8);
		}
		return -1;
	}
}

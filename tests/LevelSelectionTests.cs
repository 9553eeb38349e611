using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LevelSelectionTests
{
	// Play, wait for the slide to the level page, tap the locked second level, then the popup's button.
	const string kBuySecondLevel = "frames 200\ntap 385 318\nframes 60\ntap 384 415\nframes 3\nscreen\ntap 384 737\nframes 3\nscreen";

	// A locked level opens the unlock popup; its button buys the level for 500 coins when the player has
	// them (the page then shows one lock fewer), and only offers the store when not, leaving coins and lock alone.
	[Fact]
	public void LockedLevelIsBoughtOnlyWithEnoughCoins()
	{
		GameRun rich = ReturningPlayer(600f);
		string[] screens = rich.Play(kBuySecondLevel).Split("scene CentipedeMainFE");
		Assert.Contains("\"Unlock Mission\"", screens[1]);
		Assert.Equal(100f, rich.SavedCoins());
		Assert.True(Unlocked(rich, 1));
		Assert.Equal(2, Regex.Matches(screens[2], "\"Buy with coins\"").Count);

		GameRun poor = ReturningPlayer(400f);
		screens = poor.Play(kBuySecondLevel).Split("scene CentipedeMainFE");
		Assert.Contains("\"Go to Store\"", screens[1]);
		Assert.DoesNotContain("\"Unlock Mission\"", screens[1]);
		Assert.Equal(400f, poor.SavedCoins());
		Assert.False(Unlocked(poor, 1));
	}

	// A locked level's unlock popup is closed with one Android back press; the level page stays (no slide back to
	// the main menu).
	[Fact]
	public void BackKeyOnTheUnlockPopupKeepsTheLevelPage()
	{
		GameRun run = ReturningPlayer(600f);
		string[] screens = run.Play("frames 200\ntap 385 318\nframes 60\ntap 384 415\nframes 3\nscreen\n"
			+ "key Escape\nframes 30\nscreen").Split("scene CentipedeMainFE");
		Assert.Contains("\"Unlock this mission for 500 coins?\"", screens[1]);
		Assert.DoesNotContain("\"Unlock this mission", screens[2]);
		Assert.Contains("\"Level Select\"", screens[2]);
	}

	// A double tap in the level page's corner (bottom right on screen: Touch.position counts from the bottom)
	// unlocks every level in the save, and the page shows no lock.
	[Fact]
	public void CornerDoubleTapUnlocksAllLevels()
	{
		GameRun run = ReturningPlayer(0f);
		string screen = run.Play("frames 200\ntap 385 318\nframes 60\ntap 700 1000\ntap 700 1000\nframes 3\nscreen");
		Assert.True(Unlocked(run, 1) && Unlocked(run, 2) && Unlocked(run, 3));
		Assert.DoesNotContain("\"Buy with coins\"", screen);
	}

	// A player who has played before (so Play slides to the levels instead of opening the store) with these coins.
	static GameRun ReturningPlayer(float coins)
	{
		GameRun run = new GameRun();
		run.Play("frames 1");
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(run.SavePath)))
		{
			writer.Seek(4, SeekOrigin.Begin);
			writer.Write(coins);
			writer.Seek(2906, SeekOrigin.Begin);	// iFirstTimeEnterAnyLevel: 1 = a level was entered before
			writer.Write(1);
		}
		return run;
	}

	// The unlocked flag of the level's first environment (40 levels x 3 environments x 20 bytes from offset 64).
	static bool Unlocked(GameRun run, int level)
	{
		using (BinaryReader reader = new BinaryReader(File.OpenRead(run.SavePath)))
		{
			reader.BaseStream.Seek(64 + level * 3 * 20, SeekOrigin.Begin);
			return reader.ReadInt32() == 1;
		}
	}
}

using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class SaveTests
{
	const int kSaveLength = 2979;	// shared/GAME.md §3.6, no ladybug levels

	// A returning player takes the store's first-visit gift (2,500 coins) and buys the locked second level
	// (500); the next start from the same data folder shows the level open, 2,000 coins and no second gift.
	[Fact]
	public void ProgressIsKeptForTheNextStart()
	{
		GameRun run = new GameRun();
		run.Play("frames 1");
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(run.SavePath)))
		{
			writer.Seek(2906, SeekOrigin.Begin);	// iFirstTimeEnterAnyLevel = 1: Play slides to the levels
			writer.Write(1);
		}
		// Store, close the gift, close the store, Play, tap the second level, Unlock Mission.
		run.Play("frames 200\ntap 620 830\nframes 60\ntap 659 267\nframes 30\ntap 93 890\nframes 40\n" +
			"tap 385 318\nframes 40\ntap 384 415\nframes 3\ntap 384 737");
		Assert.Equal(2000f, run.SavedCoins());

		// Play, print the level page; Back, Store, print the store.
		string[] screens = new GameRun(run.DataDir).Play("frames 200\ntap 385 318\nframes 40\nscreen\n" +
			"tap 90 900\nframes 40\ntap 620 830\nframes 40\nscreen").Split("scene CentipedeMainFE");
		Assert.Equal(2, Regex.Matches(screens[1], "\"Buy with coins\"").Count);
		Assert.Contains("\"2,000\"", screens[2]);
		Assert.DoesNotContain("free coins", screens[2]);
	}

	// A save cut short, or of a version older than 0.9, is replaced by a fresh profile at start-up.
	[Fact]
	public void BrokenSaveIsReplacedByFreshProfile()
	{
		foreach (float version in new[] { 0.91f, 0.5f })
		{
			GameRun run = new GameRun();
			using (BinaryWriter writer = new BinaryWriter(File.Create(run.SavePath)))
			{
				writer.Write(version);
				writer.Write(2500f);	// coins
				if (version < 0.9f)
					writer.Write(new byte[kSaveLength - 8]);
			}
			run.Play("frames 5");
			Assert.Equal(kSaveLength, new FileInfo(run.SavePath).Length);
			Assert.Equal(0f, run.SavedCoins());
		}
	}
}

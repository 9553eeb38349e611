using System;
using System.IO;
using Xunit;

public class AchievementsProfilesTests
{
	// The save's achievement flags: 16 int16 at offset 2468, in ACHIEVEMENT_TYPES order (shared/GAME.md §3.6).
	const int kAchievementFlagsOffset = 2468;
	const int kVeteranGnome = 13;

	// J12: an achievement held in the save is listed as held (no "?" over its icon) and counted in the title.
	[Fact]
	public void AchievementHeldInSaveShowsAsHeld()
	{
		GameRun run = new GameRun();
		run.Play("frames 100");
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(run.SavePath)))
		{
			writer.Seek(kAchievementFlagsOffset + 2 * kVeteranGnome, SeekOrigin.Begin);
			writer.Write((short)1);
		}
		string output = run.Play("frames 200\ntap 627 482\nframes 10\nscreen");
		string[] lines = output.Split('\n');
		int held = Array.FindIndex(lines, l => l.Contains("tex=veteran_gnome"));
		int notHeld = Array.FindIndex(lines, l => l.Contains("tex=high_roller"));
		Assert.True(held > 0 && notHeld > 0, output);
		Assert.DoesNotContain("\"?\"", lines[held + 1]);
		Assert.Contains("\"?\"", lines[notHeld + 1]);
		Assert.Contains("\"1 of 16 earned, 100 points\"", output);
	}

	// J13: the first Facebook sign-in gives 1000 coins; signing out and in again gives none; the first Twitter
	// sign-in gives 1000 more (and saves the coins held in memory by then).
	[Fact]
	public void FirstFacebookSignInGivesCoinsOnce()
	{
		GameRun run = new GameRun();
		string output = run.Play("frames 200\ntap 107 481\nframes 10\ntap 611 365\nframes 5\nscreen\n" +
			"tap 611 365\nframes 5\ntap 611 365\nframes 5\ntap 611 513\nframes 5");
		string signedIn = output.Substring(output.IndexOf("scene CentipedeMainFE"));
		Assert.Contains("button [534,332.27274 155x65] \"Sign Out\"", signedIn);
		Assert.Equal(2, output.Split("Facebook: local user logged in").Length - 1);
		Assert.Contains("Twitter: LocalPlayer logged in", output);
		Assert.Equal(2000f, run.SavedCoins());
		using (BinaryReader reader = new BinaryReader(File.OpenRead(run.SavePath)))
		{
			reader.BaseStream.Seek(2886, SeekOrigin.Begin);
			Assert.Equal(2, reader.ReadInt32());
			Assert.Equal(1, reader.ReadInt32());
		}
	}
}

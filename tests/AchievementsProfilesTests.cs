using System;
using System.IO;
using Xunit;

public class AchievementsProfilesTests
{
	// The save's achievement flags: 16 int16 at offset 2468, in ACHIEVEMENT_TYPES order (shared/GAME.md §3.6).
	const int kAchievementFlagsOffset = 2468;
	const int kVeteranGnome = 13;
	// Menu Profiles, OpenFeint's Sign In, Back; then menu Leaderboards & Achievements and its Leaderboard tab.
	const string kSignInToOpenFeint = "frames 200\ntap 107 481\nframes 10\ntap 611 661\nframes 5\ntap 90 900\nframes 10\n";
	const string kToLeaderboard = "tap 627 482\nframes 10\ntap 480 212\nframes 5\nscreen\n";

	// An achievement held in the save is listed as held (no "?" over its icon) and counted in the title.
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

	// The first Facebook sign-in gives 1000 coins; signing out and in again gives none; the first Twitter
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

	// A player signed in to OpenFeint opens the Leaderboard tab; a few frames later the first level's page
	// shows its rows, here "No data is available for this leader board", not the spinner (the spinner alone would
	// stay for the 6 s request timeout).
	[Fact]
	public void SignedInLeaderboardShowsItsDataNotTheSpinner()
	{
		GameRun run = new GameRun();
		string output = run.Play(kSignInToOpenFeint + kToLeaderboard);
		Assert.Contains("OpenFeint: LocalPlayer logged in", output);
		string leaderboard = output.Substring(output.LastIndexOf("scene "));
		Assert.DoesNotContain("tex=beachball", leaderboard);
		Assert.Contains("\"No data is available for this leader board\"", leaderboard);
	}

	// A player signed in to OpenFeint plays the first level (store hint closed, store's Play, loading screen's
	// Play) and loses it without moving, which sends the score to the level's leaderboard; back on the menu the
	// player opens the Leaderboard tab, swipes to the next level's page and back: the player's row is listed once.
	[Fact]
	public void LeaderboardPageShownAgainListsThePlayerOnce()
	{
		GameRun run = new GameRun();
		string output = run.Play(kSignInToOpenFeint + "tap 385 318\nframes 60\ntap 659 267\nframes 30\ntap 680 890\n" +
			"frames 100\ntap 652 840\nframes 200\ntap 136 746\nframes 3000\ntap 192 786\nframes 200\ntap 90 900\nframes 30\n" +
			kToLeaderboard + "down 600 600\nmove 400 600\nmove 200 600\nup 200 600\nframes 30\n" +
			"down 200 600\nmove 400 600\nmove 600 600\nup 600 600\nframes 30\nscreen");
		Assert.Contains("OpenFeint: score 0 submitted to leaderboard " + LevelMetaData.GetOpenFeintLeaderboardId(0), output);
		string shownAgain = output.Substring(output.LastIndexOf("scene "));
		Assert.Contains("\"Bumpkinpatch Gardens\"", shownAgain);
		Assert.Equal(1, shownAgain.Split("\"LocalPlayer\"").Length - 1);
	}
}

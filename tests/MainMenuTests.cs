using System.IO;
using Xunit;

public class MainMenuTests
{
	const string kMainMenu = "\"Leaderboards & Achievements\"";

	// A save past the first Play and the first store visit (shared/GAME.md §3.6: iFirstTimeToTheWeaponStore at 2902,
	// iFirstTimeEnterAnyLevel at 2906), so Play slides to level selection and the store opens without its gift.
	static GameRun ReturningPlayer()
	{
		GameRun run = new GameRun();
		run.Play("frames 5");
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(run.SavePath)))
		{
			writer.Seek(2902, SeekOrigin.Begin);
			writer.Write(1);
			writer.Write(1);
		}
		return run;
	}

	// Each main-menu button opens its screen and Back returns; − steps the volume and the playing
	// music follows (+ at full volume changes nothing); About shows its text; More games opens the market; the back
	// key leaves Help & Options for the menu, and on the menu quits.
	[Fact]
	public void EachButtonOpensItsScreenAndBackReturns()
	{
		string output = ReturningPlayer().Play(
			"frames 200\nscreen\n" +
			"tap 385 318\nframes 30\nscreen\ntap 87 900\nframes 30\nscreen\n" +
			"tap 623 829\nframes 40\nscreen\ntap 93 890\nframes 40\nscreen\n" +
			"tap 627 482\nframes 10\nscreen\ntap 90 986\nframes 10\nscreen\n" +
			"tap 107 481\nframes 10\nscreen\ntap 87 900\nframes 10\nscreen\n" +
			"tap 123 560\nframes 5\ntap 569 493\ntap 199 493\nframes 2\nscreen\n" +
			"tap 384 622\nframes 5\nscreen\ntap 87 900\nframes 5\nscreen\nkey Escape\nframes 5\nscreen\n" +
			"tap 698 44\nkey Escape\nframes 5\nscreen");
		string[] screen = output.Split("scene CentipedeMainFE");
		Assert.Equal(14, screen.Length);
		Assert.Contains(kMainMenu, screen[1]);
		Assert.Contains("\"Level Select\"", screen[2]);
		Assert.Contains(kMainMenu, screen[3]);
		Assert.Contains("\"Close\nInventory\"", screen[4]);
		Assert.DoesNotContain(kMainMenu, screen[4]);
		Assert.Contains(kMainMenu, screen[5]);
		Assert.Contains("\"Achievements\"", screen[6]);
		Assert.Contains(kMainMenu, screen[7]);
		Assert.Contains("\"Sign In\"", screen[8]);
		Assert.Contains(kMainMenu, screen[9]);
		Assert.Contains("Audio: centipede_front_end volume 0.9", screen[9]);
		Assert.DoesNotContain("volume 1", screen[9]);
		Assert.Contains("\"Sound\"", screen[10]);
		Assert.Contains(" 252x18] tex=bar_sound", screen[10]);
		Assert.Contains("Defend the garden", screen[11]);
		Assert.Contains("\"Sound\"", screen[12]);
		Assert.Contains(kMainMenu, screen[13]);
		Assert.Contains("[Application.OpenURL] market://", screen[13]);
		Assert.Contains("[Application.Quit]", screen[13]);
	}

	// − stops at silence, never below, and every playing sound follows: the music and the button effect.
	[Fact]
	public void VolumeStepsDownToZeroAndNoFurther()
	{
		string output = new GameRun().Play("frames 200\ntap 123 560\nframes 5\n" +
			string.Concat(System.Linq.Enumerable.Repeat("tap 199 493\n", 11)) + "screen");
		Assert.EndsWith("volume 0", output.Substring(0, output.IndexOf("scene CentipedeMainFE")).Trim());
		Assert.Contains("Audio: centipede_front_end volume 0\n", output);
		Assert.Contains("Audio: ButtonSelect volume 0\n", output);
		Assert.DoesNotContain("volume -", output);
		Assert.Contains(" 0x18] tex=bar_sound", output);
	}
}

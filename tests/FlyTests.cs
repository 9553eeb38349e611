using System.IO;
using System.Text;
using Xunit;

public class FlyTests
{
	// On the aerial level (level 1, which has flies): a returning player with it unlocked picks it, and sweeps
	// the gnome along its zone, firing. The fly comes in at the top, works its way down the field and, reaching
	// the gnome, kills it: the death is put down to a fly.
	[Fact]
	public void FlyComesDownTheAerialFieldAndKillsTheGnomeItReaches()
	{
		GameRun run = new GameRun();
		run.Play("frames 1");
		using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(run.SavePath)))
		{
			writer.Seek(64 + 1 * 3 * 20, SeekOrigin.Begin);	// level 1, environment 0: unlocked
			writer.Write(1);
			writer.Seek(2906, SeekOrigin.Begin);	// iFirstTimeEnterAnyLevel: 1 = a level was entered before
			writer.Write(1);
		}

		StringBuilder commands = new StringBuilder(
			"frames 200\ntap 385 318\nframes 60\ntap 384 415\nframes 100\ntap 652 840\nframes 200\ndown 348 760\n");
		int x = 348, step = 10;
		for (int i = 0; i < 450; i++)
		{
			x += step;
			if (x > 620 || x < 150)
				step = -step;
			commands.Append("move " + x + " 760\nframes 1\n");
		}
		string output = run.Play(commands.ToString());

		Assert.Contains("Flurry: event mission_start {environment=Bumpkinpatch Aerial View", output);
		Assert.Contains("killed_by=BUG_FLY", output);
	}
}

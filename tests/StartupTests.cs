using System.IO;
using Xunit;

public class StartupTests
{
	// The logos give way to the main menu; the save is created; the services start and the banner is asked for.
	[Fact]
	public void StartShowsLogosThenMainMenu()
	{
		GameRun run = new GameRun();
		string output = run.Play("frames 5\nscreen\nframes 200\nscreen");
		string[] screens = output.Split("scene CentipedeMainFE");
		Assert.Equal(3, screens.Length);
		Assert.Contains("tex=FE_Atlas", screens[1]);
		Assert.DoesNotContain("\"Store\"", screens[1]);
		Assert.Contains("\"Help & Options\"", screens[2]);
		Assert.Contains("\"Store\"", screens[2]);
		Assert.True(File.Exists(run.SavePath));
		Assert.Contains("OpenFeint: initialised", output);
		Assert.Contains("Facebook: init", output);
		Assert.Contains("Twitter: init", output);
		Assert.Contains("Flurry: session started", output);
		Assert.Contains("MoPub: banner", output);
	}
}

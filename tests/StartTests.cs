/*
 * Starts the game host, runs a short scripted wait, then checks the screen's text for the title
 * labels and settings button.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void HostStartsTheGameAndReachesTheTitle()
	{
		// The wait lets startup reach the title before the screen is read.
		HostRun run = new HostRun().Run("wait 3");
		string screen = run.Screen();
		Assert.Contains("label \"Tap to play\"", screen);
		Assert.Contains("label \"Best\"", screen);
		Assert.Contains("button Button_Settings", screen);
	}
}

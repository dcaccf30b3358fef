using Xunit;

public class SplashTests
{
	// J1: the Player loads SplashScene, the splash view shows its sprite, and after the splash
	// time the scene change asks for TitleScene.
	[Fact]
	public void SplashShowsItsSpriteThenAsksForTheTitle()
	{
		string output = PlayerProcess.Run(new[] { "frames 10", "screen", "frames 150", "quit" });
		Assert.Contains("UIP_Splash", PlayerProcess.After(output, "screen"));
		Assert.Contains("[sprite Test_Splash]", PlayerProcess.After(output, "screen"));
		Assert.DoesNotContain("TitleScene", PlayerProcess.After(output, "frames 10"));
		Assert.Contains("scene 'TitleScene'", PlayerProcess.After(output, "frames 150"));
	}
}

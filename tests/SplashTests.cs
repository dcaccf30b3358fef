using Xunit;

public class SplashTests
{
	// The Player loads SplashScene, the splash view shows its sprite, and after the splash
	// time the scene change asks for TitleScene.
	[Fact]
	public void SplashShowsItsSpriteThenAsksForTheTitle()
	{
		using (GameSession game = new GameSession())
		{
			game.Command("frames 10");
			Assert.Contains("Sprite [sprite Test_Splash]", game.Screen());
			// No scene change within frames 11 to 90, but one by frame 110.
			Assert.DoesNotContain("TitleScene", game.Command("frames 80"));
			Assert.Contains("loaded scene 'TitleScene'", game.Command("frames 20"));
		}
	}
}

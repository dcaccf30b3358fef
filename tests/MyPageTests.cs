using System.Text.Json.Nodes;
using Xunit;

// J3 my page, J4 notices and login bonus: what the login and the my page visit show from the server's data.
public class MyPageTests : GameTest
{
	[Fact]
	public void LoginLandsOnMyPageWithTheHeaderAndThePresentCount()
	{
		JsonObject user = m_server.GetUser(1);
		m_game.Command("tap UIP_Title(Clone)/Tap");
		Assert.Contains("loaded scene 'UI_MyPageScene'", m_game.Command("frames 100"));

		string screen = m_game.Screen();
		Assert.Equal(user["present"].AsArray().Count, Number(screen, "Num"));
		Assert.Equal((int)user["stone"] + (int)user["free_stone"], Number(screen, "Jewel"));
		Assert.Equal((int)user["money"], Number(screen, "Coin"));
		Assert.Equal((int)user["rank"], Number(screen, "Rank"));
	}
}

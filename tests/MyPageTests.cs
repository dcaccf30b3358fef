using System.Text.Json.Nodes;
using Xunit;

// J3 my page, J4 notices and login bonus: what the login and the my page visit show from the server's data.
public class MyPageTests : GameTest
{
	// Taps the title; answers what the game printed up to my page.
	private string Login()
	{
		m_game.Command("tap UIP_Title(Clone)/Tap");
		return m_game.Command("frames 100");
	}

	[Fact]
	public void LoginLandsOnMyPageWithTheHeaderAndThePresentCount()
	{
		JsonObject user = m_server.GetUser(1);
		Assert.Contains("loaded scene 'UI_MyPageScene'", Login());

		string screen = m_game.Screen();
		Assert.Equal(user["present"].AsArray().Count, Number(screen, "Num"));
		Assert.Equal((int)user["stone"] + (int)user["free_stone"], Number(screen, "Jewel"));
		Assert.Equal((int)user["money"], Number(screen, "Coin"));
		Assert.Equal((int)user["rank"], Number(screen, "Rank"));
	}

	[Fact]
	public void NewNoticeOpensInTheWebPopupThenEachLoginBonusShows()
	{
		JsonNode notice = m_server.Data["master"]["infomation"][0];
		JsonArray bonuses = m_server.GetUser(1)["bonus"].AsArray();
		bonuses.Add(new JsonObject { ["title"] = "連続ログインボーナス", ["text"] = "2日目 コイン1000枚" });
		Assert.Contains("WebViewObject.LoadURL " + (string)notice["note"], Login());
		Assert.Contains("Title [label \"" + (string)notice["title"] + "\"]", m_game.Screen());

		foreach (JsonNode bonus in bonuses)
		{
			m_game.Command("tap UIP_WinBtn_Red(Clone)");
			m_game.Command("frames 30");
			string screen = m_game.Screen();
			Assert.Contains("Title [label \"" + (string)bonus["title"] + "\"]", screen);
			Assert.Contains("MainText [label \"" + (string)bonus["text"] + "\"]", screen);
		}
	}
}

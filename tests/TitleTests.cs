/*
 * Drives the title screen through m_game's text commands and checks the results against m_server's
 * data and the client objects reached with m_game.Invoke. Each test taps a title control, then
 * runs frames so scenes can load and popups can draw. One test compares the logged-in user's
 * currencies and card ids with the server's user 1; the others check error popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The title's tap logs in against the game-server stand-in; errors show aeHttpResponseBase's texts.
public class TitleTests : GameTest
{
	[Fact]
	public void TapLogsInAndTheUserEqualsTheServersUser()
	{
		m_game.Command("tap UIP_Title(Clone)/Tap");
		// The scene-load line appears in the output of the frames command, not of the tap.
		Assert.Contains("loaded scene 'UI_MyPageScene'", m_game.Command("frames 60"));

		JsonObject server_user = m_server.GetUser(1);
		dynamic user = m_game.Invoke("AppUser", "GetUser");
		Assert.Equal((int)server_user["money"], (int)user.GetMoney());
		Assert.Equal((int)server_user["stone"], (int)user.GetStone());
		Assert.Equal((int)server_user["free_stone"], (int)user.GetFreeStone());

		// Both id lists are sorted, so a different card order on each side does not fail the
		// comparison; duplicate ids still count.
		List<int> server_cards = server_user["cards"].AsArray().Select(card => (int)card["id"]).OrderBy(id => id).ToList();
		List<int> client_cards = new List<int>();
		foreach (dynamic card in m_game.Invoke("AppUserCardManager", "GetInstance").GetCardList()) client_cards.Add((int)card.GetID());
		client_cards.Sort();
		Assert.Equal(server_cards, client_cards);
	}

	[Fact]
	public void LoginErrorShowsThatCodesText()
	{
		m_server.SetNextError("login", "E0010");
		m_game.Command("tap UIP_Title(Clone)/Tap");
		// The error text is searched in both the frame output and the screen dump.
		string output = m_game.Command("frames 30") + m_game.Screen();
		// At the title the text leaves out "back to the title".
		Assert.Contains("MainText [label \"システムエラーが発生しました。\\n(E0010)\\n\"]", output);
		Assert.DoesNotContain("loaded scene 'UI_MyPageScene'", output);
	}

	[Fact]
	public void TransferWithAnUnknownIdShowsE0061()
	{
		m_game.Command("tap UIP_Title(Clone)/Transfer");
		m_game.Command("type UIP_TransferInputPopup(Clone)/Main/ID 9999999999999999");
		m_game.Command("tap UIP_TransferInputPopup(Clone)/Main/OK/Button");
		Assert.Contains("MainText [label \"この引き継ぎIDは一致しません。\"]", m_game.Command("frames 30") + m_game.Screen());
	}
}

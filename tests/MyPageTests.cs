/*
 * Tests drive the game through m_game's commands, where "tap" presses a named object, "frames N"
 * runs N frames and answers what was printed, Screen lists the shown labels and Invoke calls game
 * code, and they check the results against m_server's JSON user record. Login, EnterMyPage and
 * OpenPresents build on each other, so every test starts again from the title. Server data the
 * game reads at login is changed before the login. Changes made while the game is running are
 * taken under m_server.SyncRoot.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// My page, its notices and login bonus, the news, the presents, the tutorials, the system popups: my page after the login and what opens from it.
public class MyPageTests : GameTest
{
	// Taps the title; answers what the game printed up to my page.
	private string Login()
	{
		m_game.Command("tap UIP_Title(Clone)/Tap");
		// The tap only starts the login; 100 frames give it time to reach my page, and callers
		// search this output for the "loaded scene" line.
		return m_game.Command("frames 100");
	}

	// Logs in and closes what the first visit opens: the new notice, the login bonus, the four first tutorials;
	// answers the screens of the tutorials.
	private string EnterMyPage()
	{
		Login();
		// The first red button closes the new notice and the second closes the login bonus, in the
		// order the first visit opens them; 30 frames let each popup close and the next one open.
		m_game.Command("tap UIP_WinBtn_Red(Clone)");
		m_game.Command("frames 30");
		m_game.Command("tap UIP_WinBtn_Red(Clone)");
		m_game.Command("frames 30");
		string tutorials = string.Empty;
		for (int i = 0; i < 4; i++)
		{
			// The screen is read before each close, so the result holds all four tutorials'
			// titles, which the next-visit test checks.
			tutorials += m_game.Screen();
			m_game.Command("tap UIP_TutorialPopup(Clone)/CloseButton");
			m_game.Command("frames 10");
		}
		return tutorials;
	}

	// From my page to the presents; answers what the game printed.
	private string OpenPresents()
	{
		EnterMyPage();
		m_game.Command("tap MyPage/Present/Button");
		return m_game.Command("frames 60");
	}

	[Fact]
	public void LoginLandsOnMyPageWithTheHeaderAndThePresentCount()
	{
		// The user record is read before the login, and the header numbers are compared with it.
		JsonObject user = m_server.GetUser(1);
		Assert.Contains("loaded scene 'UI_MyPageScene'", Login());

		string screen = m_game.Screen();
		Assert.Equal(user["present"].AsArray().Count, Number(screen, "Num"));
		// The Jewel figure is the sum of paid and free stones, e.g. 50 stone and 10 free_stone
		// show as 60.
		Assert.Equal((int)user["stone"] + (int)user["free_stone"], Number(screen, "Jewel"));
		Assert.Equal((int)user["money"], Number(screen, "Coin"));
		Assert.Equal((int)user["rank"], Number(screen, "Rank"));
	}

	[Fact]
	public void TappingTheBannerRunsItsCommand()
	{
		// Guards the fixture: the stock first banner must be a GACHA(...) command for the gacha
		// scene to be the expected result.
		Assert.StartsWith("GACHA(", (string)m_server.Data["master"]["banner"][0]["command"]);
		EnterMyPage();
		m_game.Command("tap MyPage/Banner");
		Assert.Contains("loaded scene 'UI_GachaScene'", m_game.Command("frames 60"));
	}

	// A banner whose command takes no argument (no parentheses) is read at the login and runs as well.
	[Fact]
	public void ABannerCommandWithoutArgumentsRunsToo()
	{
		// Set before the login because the banner is read then.
		m_server.Data["master"]["banner"][0]["command"] = "SHOP";
		EnterMyPage();
		m_game.Command("tap MyPage/Banner");
		Assert.Contains("loaded scene 'UI_ShopScene'", m_game.Command("frames 60"));
	}

	[Fact]
	public void NewNoticeOpensInTheWebPopupThenEachLoginBonusShows()
	{
		JsonNode notice = m_server.Data["master"]["infomation"][0];
		JsonArray bonuses = m_server.GetUser(1)["bonus"].AsArray();
		// A second bonus makes the loop check that the bonuses show one after another, not just
		// the first.
		bonuses.Add(new JsonObject { ["title"] = "連続ログインボーナス", ["text"] = "2日目 コイン1000枚" });
		Assert.Contains("WebViewObject.LoadURL " + (string)notice["note"], Login());
		Assert.Contains("Title [label \"" + (string)notice["title"] + "\"]", m_game.Screen());

		foreach (JsonNode bonus in bonuses)
		{
			// Each red tap closes the popup on screen, first the notice and then each bonus, so
			// the next bonus is shown.
			m_game.Command("tap UIP_WinBtn_Red(Clone)");
			m_game.Command("frames 30");
			string screen = m_game.Screen();
			Assert.Contains("Title [label \"" + (string)bonus["title"] + "\"]", screen);
			Assert.Contains("MainText [label \"" + (string)bonus["text"] + "\"]", screen);
		}
	}

	[Fact]
	public void AcceptingAPresentAddsItsStonesAndTheServerRemovesIt()
	{
		// the stone present is made the newest, the first row of the list
		JsonArray presents = m_server.GetUser(1)["present"].AsArray();
		JsonNode stones = presents.First(present => (int)present["category_id"] == 1);
		presents.Remove(stones);
		presents.Add(stones);
		int stone = (int)m_server.GetUser(1)["stone"];
		Assert.Contains("loaded scene 'UI_PresentScene'", OpenPresents());
		m_game.Command("tap UIP_PresentList(Clone)/Button");
		// The result message is searched in both the frame output and the screen.
		string screen = m_game.Command("frames 30") + m_game.Screen();

		Assert.Contains("MainText [label \"聖石 " + stones["count"] + "個\\nを受け取りました。\"]", screen);
		Assert.Equal(stone + (int)stones["count"], (int)m_game.Invoke("AppUser", "GetUser").GetStone());
		Assert.Equal(stone + (int)stones["count"], (int)m_server.GetUser(1)["stone"]);
		// presents is the array the server holds, so the server's removal shows in it directly.
		Assert.DoesNotContain(presents, present => (int)present["id"] == (int)stones["id"]);
		Assert.Equal(stone + (int)stones["count"] + (int)m_server.GetUser(1)["free_stone"], Number(screen, "Jewel"));
	}

	[Fact]
	public void AcceptAllAddsTheCardAndTheStones()
	{
		JsonObject user = m_server.GetUser(1);
		int cards = user["cards"].AsArray().Count;
		// Expects present 0 to be the stones and present 1 the card, the stock order of the two
		// presents.
		int stone = (int)user["stone"] + (int)user["present"][0]["count"];
		int card_master_id = (int)user["present"][1]["item_id"];
		OpenPresents();
		m_game.Command("tap List/AllButton");
		m_game.Command("frames 30");

		Assert.Empty(user["present"].AsArray());
		Assert.Equal(stone, (int)user["stone"]);
		Assert.Equal(cards + 1, user["cards"].AsArray().Count);
		Assert.Equal(stone, (int)m_game.Invoke("AppUser", "GetUser").GetStone());
		int client_cards = 0;
		foreach (dynamic card in m_game.Invoke("AppUserCardManager", "GetInstance").GetCardList()) client_cards += card.GetMasterID() == card_master_id ? 1 : 0;
		// Two copies of the card means the stock user already held one before the present added
		// another.
		Assert.Equal(2, client_cards);
		// Once every present is taken, the emptied list shows its NotHave element.
		Assert.Contains("NotHave\n", m_game.Screen());
	}

	[Fact]
	public void ACardPresentPastThePossessionLimitIsNotAccepted()
	{
		JsonObject user = m_server.GetUser(1);
		// With the limit equal to the cards held, any card present goes over it; both presents
		// stay, so the tapped row was refused.
		user["card_possession_max"] = user["cards"].AsArray().Count;
		OpenPresents();
		m_game.Command("tap UIP_PresentList(Clone)/Button");
		string screen = m_game.Command("frames 30") + m_game.Screen();

		Assert.Contains("所持数上限の為、\\n受け取れませんでした。", screen);
		Assert.Equal(2, user["present"].AsArray().Count);
	}

	// A change to the scene already loaded is refused, and leaves the footer's tabs working.
	[Fact]
	public void AChangeToTheSceneAlreadyLoadedLeavesTheFooterWorking()
	{
		EnterMyPage();
		// ChangeScene is called directly on the scene already loaded, and the footer tab must
		// still load the card scene afterwards.
		m_game.Invoke("aeSceneManager", "GetInstance").ChangeScene("UI_MyPageScene");
		m_game.Command("frames 10");
		m_game.Command("tap UIP_Co_Tab/Card");
		Assert.Contains("loaded scene 'UI_CardTopScene'", m_game.Command("frames 60"));
	}

	// The saved present list is records of ':' fields ending in ','; a note holding both keeps its present and its text.
	[Fact]
	public void APresentNoteHoldingTheSavedListsSeparatorsKeepsItsText()
	{
		// The note holds both separators, ':' and ',', of the saved list.
		m_server.GetUser(1)["present"][1]["text"] = "はじめまして: 水瀬 湊さん, ようこそ";
		OpenPresents();
		Assert.Contains("Note [label \"はじめまして: 水瀬 湊さん, ようこそ\"]", m_game.Screen());
	}

	[Theory]
	[InlineData("E0010")]
	[InlineData("E0013")]
	[InlineData("E0053")]
	public void AnErrorOnMyPageShowsItsTextAndLeadsBackToTheTitle(string code)
	{
		// The error is answered to the next present/reacquire request, which opening the presents
		// sends.
		m_server.SetNextError("present/reacquire", code);
		OpenPresents();
		Assert.Contains("MainText [label \"システムエラーが発生しました。\\n(" + code + ")\\n\\nタイトルへ戻ります。\"]", m_game.Screen());

		m_game.Command("tap UIP_WinBtn_Red(Clone)");
		string output = m_game.Command("frames 100");
		Assert.Contains("loaded scene 'TitleScene'", output);
		// The new login's output is appended, so the Exception check covers both the return to the
		// title and the login.
		output += Login();
		Assert.Contains("loaded scene 'UI_MyPageScene'", output);
		Assert.DoesNotContain("Exception", output);
		Assert.Equal((int)m_server.GetUser(1)["money"], Number(m_game.Screen(), "Coin"));
	}

	[Fact]
	public void TheDateChangeSendsTheUserToTheTitleAtTheNextSceneChange()
	{
		EnterMyPage();
		// An offset of 86400 seconds moves the server clock one day ahead while the game runs.
		lock (m_server.SyncRoot) m_server.Data["server"]["clock_offset"] = 24 * 60 * 60;
		m_game.Command("tap MyPage/Present/Button");
		m_game.Command("frames 60");
		m_game.Command("tap UIP_Co_Tab/MyPage");
		// The date change is not caught on entering the presents, only on the next scene change,
		// the tab back to my page, which shows the dialog instead of loading.
		string output = m_game.Command("frames 30") + m_game.Screen();
		Assert.Contains("Title [label \"日付が切り替わりました\"]", output);
		Assert.DoesNotContain("loaded scene 'UI_MyPageScene'", output);

		m_game.Command("tap UIP_WinBtn_Red(Clone)");
		Assert.Contains("loaded scene 'TitleScene'", m_game.Command("frames 100"));
	}

	[Fact]
	public void NewsListsTheNoticesOfTodayAndOpensOneInTheWebPopup()
	{
		JsonArray notices = m_server.Data["master"]["infomation"].AsArray();
		// This notice's end has passed, so the news list must show only notice 0.
		notices.Add(new JsonObject { ["id"] = 2, ["title"] = "終了したお知らせ", ["note"] = "https://info.example/watergirl/2",
			["start_date"] = "2015-01-01 00:00:00", ["end_date"] = "2015-01-31 23:59:59" });
		EnterMyPage();
		m_game.Command("tap MyPage/News/Button");
		Assert.Contains("loaded scene 'UI_InfomationScene'", m_game.Command("frames 60"));
		string screen = m_game.Screen();
		Assert.Contains("Title [label \"" + notices[0]["title"] + "\"]", screen);
		Assert.DoesNotContain((string)notices[1]["title"], screen);

		// Tapping a row prints the WebView load at once, in the tap's own output.
		Assert.Contains("WebViewObject.LoadURL " + notices[0]["note"], m_game.Command("tap UIP_InfomationList(Clone)/Button"));
	}

	[Fact]
	public void TheNextVisitShowsANewBonusButNotTheTutorialsAndTheNoticeSeenBefore()
	{
		string tutorials = EnterMyPage();
		foreach (string title in new[] { "ようこそ", "所持アイテム", "マイページ", "引き継ぎIDの確認" }) Assert.Contains("Title [label \"" + title + "\"]", tutorials);

		// a week later (the same day of the week, so no date change) my page asks for MyPage/update, which answers a new bonus
		JsonObject bonus = new JsonObject { ["title"] = "ログインボーナス", ["text"] = "2日目 コイン1000枚をプレゼントボックスに送りました" };
		lock (m_server.SyncRoot)
		{
			m_server.Data["server"]["clock_offset"] = 7 * 24 * 60 * 60;
			// The bonus list is replaced so only the new bonus can show on this visit.
			m_server.GetUser(1)["bonus"] = new JsonArray(bonus);
		}
		m_game.Command("tap MyPage/Present/Button");
		m_game.Command("frames 60");
		m_game.Command("tap UIP_Co_Tab/MyPage");
		string output = m_game.Command("frames 60");
		Assert.Contains("loaded scene 'UI_MyPageScene'", output);
		// The notice seen on the first visit is not opened again.
		Assert.DoesNotContain("WebViewObject.LoadURL", output);
		Assert.Contains("MainText [label \"" + bonus["text"] + "\"]", m_game.Screen());

		m_game.Command("tap UIP_WinBtn_Red(Clone)");
		m_game.Command("frames 30");
		// After the bonus closes, no tutorial popup comes back, since the first visit already
		// showed them.
		Assert.DoesNotContain("UIP_TutorialPopup", m_game.Screen());
	}
}

using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The gacha: the gacha list (UI_GachaScene from the footer's Gacha tab), the draw effect (UI_GachaEffectScene) and the
// list of the cards won (UI_GachaGetListScene).
public class GachaTests : ShopTest
{
	[Fact]
	public void AFreeDrawAddsTheDrawnCardAndTakesThePoints()
	{
		// The expected points are read before the draw: what the user holds minus one draw's
		// use_count. The card count marks where the new cards will start.
		int points = (int)User["gacha_point"] - (int)Gacha(1)["use_count"], cards = User["cards"].AsArray().Count;
		EnterTab("Gacha");
		Tap("UIP_PointGacha(Clone)/1Button");
		// The confirmation text is built from the gacha's own use_count and title, so it follows
		// the data if the data changes.
		Assert.Contains("MainText [label \"ガチャコインを" + Gacha(1)["use_count"] + "枚使用し、\\n【" + Gacha(1)["title"] + "】を\\n1回引きます。", m_game.Screen());
		Assert.Contains("loaded scene 'UI_GachaEffectScene'", Tap("UIP_WinBtn_Red(Clone)", 200));
		// Single fails unless exactly one card was added, so a one-draw tap must not grant two
		// cards.
		JsonNode card = NewCards(cards).Single();
		Tap("UIP_Gacha_DetailBtn(Clone)/DetailButton");
		Assert.Contains("Value [label \"" + Master((int)card["id"])["name"] + "\"]", Block(m_game.Screen(), "UIP_CardDetailsWindow(Clone)/CardDetails/CardTitle"));
		Tap("UIP_CardDetailsWindow(Clone)/OkButton");
		Assert.Contains("loaded scene 'UI_GachaScene'", Tap("UIP_Gacha_DetailBtn(Clone)/OKButton", 100));

		// The points are checked on the server, on the client's AppUser and on the header, so a
		// client that forgets the new balance still fails.
		Assert.Equal(points, (int)User["gacha_point"]);
		Assert.Equal(points, (int)m_game.Invoke("AppUser", "GetUser").GetFreeGachaPoint());
		Assert.NotNull(m_game.Invoke("AppUserCardManager", "GetInstance").GetCardData((int)card["id"]));
		Assert.Contains("UserPoint [label \"" + points + "\"]", m_game.Screen());
	}

	[Fact]
	public void TheTimesButtonDrawsAsOftenAsThePointsPayByTheRatesAndListsTheCards()
	{
		// only SR cards are drawn (the gacha's list holds one), and the rates show only SR
		Gacha(1)["n_card_percent"] = 0.0;
		Gacha(1)["r_card_percent"] = 0.0;
		// Integer division gives the number of whole draws the points pay for; with 10 points and
		// a use_count of 5, times is 2 and the points must end at 0.
		int times = (int)User["gacha_point"] / (int)Gacha(1)["use_count"], cards = User["cards"].AsArray().Count;
		// Single also checks that the master data holds only one card of rarity 3, because the
		// count below relies on every drawn card being that card.
		JsonNode sr = m_server.Data["master_bundle"]["cards"].AsArray().Single(master => (int)master["rarity"] == 3);
		EnterTab("Gacha");
		Tap("UIP_PointGacha(Clone)/ListButton");
		Assert.Contains("MainText [label \"カード出現率\\n\\nSR:" + (double)Gacha(1)["sr_card_percent"] + "%\\n\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)");
		Assert.Equal(times, Digits(Block(m_game.Screen(), "10Button/TimesNum")));
		Tap("UIP_PointGacha(Clone)/10Button");
		Tap("UIP_WinBtn_Red(Clone)", 200);
		Assert.Contains("loaded scene 'UI_GachaGetListScene'", Tap("UIP_Gacha_SkipBtn(Clone)/Button", 60));

		// With the N and R rates set to zero, every drawn card must be the SR card, so the count
		// of matching new cards equals times.
		Assert.Equal(times, NewCards(cards).Count(card => (int)card["master_id"] == (int)sr["id"]));
		Assert.Equal(0, (int)User["gacha_point"]);
		// The get list must show one row per draw, and each row must show the SR card's cost.
		Assert.Equal(Enumerable.Repeat((int)sr["cost"], times), Rows(m_game.Screen()).Select(RowCost));
		Assert.Contains("loaded scene 'UI_GachaScene'", Tap("Contents/CloseButton", 60));
	}

	[Fact]
	public void APaidDrawWithoutATicketTakesTheFreeStonesFirst()
	{
		User["gacha_ticket"] = 0;
		// The expected paid stones are the price less what the free stones cover; with a price of
		// 50, 30 free and 80 paid, the paid stones end at 60. This assumes the price is at least
		// the free stones, as the check below on free_stone expects.
		int price = (int)Gacha(2)["use_count"], stone = (int)User["stone"] - (price - (int)User["free_stone"]), cards = User["cards"].AsArray().Count;
		EnterTab("Gacha");
		Assert.Equal(price, Digits(Block(m_game.Screen(), "JewelButton/Num")));
		Tap("UIP_JewelGacha(Clone)/JewelButton");
		Tap("UIP_WinBtn_Red(Clone)", 200);
		Tap("UIP_Gacha_DetailBtn(Clone)/OKButton", 100);

		Assert.Equal(0, (int)User["free_stone"]);
		Assert.Equal(stone, (int)User["stone"]);
		// The drawn card must come from gacha 2's own card list on the server.
		Assert.Contains((int)NewCards(cards).Single()["master_id"], m_server.Data["master"]["gacha_card_list"]["2"].AsArray().Select(id => (int)id));
		Assert.Equal(stone, (int)m_game.Invoke("AppUser", "GetUser").GetAllStone());
		Assert.Equal(stone, Digits(Block(m_game.Screen(), "UIP_Co_StatusBar/Jewel")));
	}

	[Fact]
	public void APaidDrawWithATicketTakesTheTicketAndNoStones()
	{
		int tickets = (int)User["gacha_ticket"], stones = Stones;
		EnterTab("Gacha");
		Assert.Contains("TicketNum [label \"" + tickets + "\"]", m_game.Screen());
		Tap("UIP_JewelGacha(Clone)/TicketButton");
		Assert.Contains("loaded scene 'UI_GachaEffectScene'", Tap("UIP_WinBtn_Red(Clone)", 200));

		// The ticket count and the total stones are compared as one pair, so a draw that takes
		// both fails too.
		Assert.Equal(new[] { tickets - 1, stones }, new[] { (int)User["gacha_ticket"], Stones });
		Assert.Equal(tickets - 1, (int)m_game.Invoke("AppUser", "GetUser").GetGachaTicket());
	}

	[Fact]
	public void AGachaThatEndedWhileItWasShownIsRefusedAndTheListIsBuiltAgainWithoutIt()
	{
		int points = (int)User["gacha_point"];
		EnterTab("Gacha");
		// The end is moved into the past only after the list is on screen, so the client still
		// offers the draw and the server has to refuse it.
		Gacha(1)["end_date"] = "2015-01-02 00:00:00";
		Tap("UIP_PointGacha(Clone)/1Button");
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.Contains("MainText [label \"このガチャは期間外です。\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 100);

		// The refused draw must leave the points untouched, and the rebuilt list must drop the
		// point gacha but keep the jewel gacha.
		Assert.Equal(points, (int)User["gacha_point"]);
		Assert.DoesNotContain("UIP_PointGacha", m_game.Screen());
		Assert.Contains("UIP_JewelGacha", m_game.Screen());
	}
}

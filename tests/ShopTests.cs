/*
 * Buys shop goods with stones from the Shop tab: a set item limited to one purchase, a heal ticket
 * up to the configured holding limit, and a set item already bought out before login. Each
 * purchase is checked in the server's user data, in the client's AppUser and history lists, and on
 * screen.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The shop (UI_ShopScene from the footer's Shop tab): heal and continue tickets and set items bought with stones.
public class ShopTests : ShopTest
{
	private JsonNode ShopItem(string master_key, int id) { return m_server.Data["master"][master_key].AsArray().First(item => (int)item["id"] == id); }

	[Fact]
	public void ASetItemBoughtWithStonesAddsItsItemsAndCountsInTheHistory()
	{
		// set item 1: money, a gacha ticket and a card, once
		JsonNode set_item = ShopItem("set_item", 1);
		// These are the expected values after buying: the price comes off the stones, money rises
		// by 10000 and tickets by one. The card count is recorded so NewCards finds the one card
		// added.
		int stones = Stones - (int)set_item["price"], money = (int)User["money"] + 10000, tickets = (int)User["gacha_ticket"] + 1, cards = User["cards"].AsArray().Count;
		EnterTab("Shop");
		Tap("main/SetItemButton");
		Assert.Contains("Note [label \"1回まで購入可能\"]", Block(m_game.Screen(), "UIP_SetItemList(Clone)"));
		Tap("UIP_SetItemList(Clone)/Button");
		Assert.Contains("MainText [label \"" + set_item["name"] + "を\\n聖石 " + set_item["price"] + "個で\\n購入しますか？\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.Contains("MainText [label \"購入しました。\"]", m_game.Screen());

		Assert.Equal(new[] { stones, money, tickets }, new[] { Stones, (int)User["money"], (int)User["gacha_ticket"] });
		// The single new card must come from master 5.
		Assert.Equal(5, (int)NewCards(cards).Single()["master_id"]);
		Assert.Equal(1, (int)User["set_item_purchase"][0]["buy_count"]);
		dynamic user = m_game.Invoke("AppUser", "GetUser");
		Assert.Equal(new[] { stones, money, tickets }, new int[] { user.GetAllStone(), user.GetMoney(), user.GetGachaTicket() });
		Assert.Equal(1, (int)m_game.Invoke("AppSetItemHistoryList", "GetBuyCount", 1));
		Assert.Contains("Note [label \"購入不可\"]", Block(m_game.Screen(), "UIP_SetItemList(Clone)"));
		Assert.Equal(stones, Digits(Block(m_game.Screen(), "UIP_Co_StatusBar/Jewel")));
	}

	[Fact]
	public void AHealTicketBoughtWithStonesIsAddedAndOneOverTheLimitIsNotSold()
	{
		JsonNode item = ShopItem("shop_item", 1);
		int stones = Stones - (int)item["price"], heal = (int)User["heal_ticket"] + (int)item["count"];
		// The holding limit equals the count after one purchase, so the second tap must be
		// refused.
		m_server.Data["config"]["max_stamina_item_count"] = heal;
		EnterTab("Shop");
		Tap("UIP_ScrollItem(Clone)/Button");
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.Contains("MainText [label \"購入しました。\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)");

		Assert.Equal(new[] { stones, heal }, new[] { Stones, (int)User["heal_ticket"] });
		Assert.Equal(heal, (int)m_game.Invoke("AppUser", "GetUser").GetHealTicket());
		Assert.Equal(heal, Digits(Block(m_game.Screen(), "StaminaItem/Num")));
		Tap("UIP_ScrollItem(Clone)/Button");
		Assert.Contains("MainText [label \"これ以上所持できません。\"]", m_game.Screen());
		Assert.Equal(heal, (int)User["heal_ticket"]);
	}

	[Fact]
	public void ASetItemBoughtOutBeforeTheLoginCannotBeBought()
	{
		// Set item 1 is marked as bought once before login, which leaves it unbuyable under its
		// one-purchase limit.
		User["set_item_purchase"] = new JsonArray(new JsonObject { ["set_item_id"] = 1, ["buy_count"] = 1 });
		int stones = Stones;
		EnterTab("Shop");
		Tap("main/SetItemButton");
		Assert.Contains("Note [label \"購入不可\"]", Block(m_game.Screen(), "UIP_SetItemList(Clone)"));
		// The tap command reports nothing to tap, so no button is offered for the bought-out item.
		Assert.Contains("nothing to tap", m_game.Command("tap UIP_SetItemList(Clone)/Button"));
		Assert.Equal(stones, Stones);
	}
}

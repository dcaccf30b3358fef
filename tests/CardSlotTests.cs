using Xunit;

// Card slots full: AppCardOverCheck, the check that the stage select and the gacha make before a card
// can come; until those scenes run, the test asks it on the card top as they ask it, and taps its popups.
public class CardSlotTests : CardTest
{
	// With one card more than the slots, on the card top: the check and its popup offering the slot purchase.
	private void CheckWithOneCardTooMany()
	{
		User["card_possession_max"] = User["cards"].AsArray().Count - 1;
		Enter();
		Assert.True((bool)m_game.Invoke("AppCardOverCheck", "IsCardPossessionMaxOver", null, null));
		m_game.Command("frames 30");
		Assert.Contains("MainText [label \"所持数 " + User["cards"].AsArray().Count + "/" + User["card_possession_max"], m_game.Screen());
	}

	[Fact]
	public void AFullCardBoxOffersTheSlotPurchaseAndBuyingItAddsTheSlotsAndTakesTheStones()
	{
		int stones = (int)User["stone"] + (int)User["free_stone"];
		var shop = m_server.Data["master"]["card_possession_shop"];
		shop["price"] = 3;	// not the client's old constants (1 stone, 5 slots): the popup shows what the server sends
		shop["count"] = 2;
		CheckWithOneCardTooMany();
		int possession = (int)User["card_possession_max"] + (int)shop["count"];
		Tap("UIP_WinBtn_Red(Clone)");
		Assert.Contains("聖石" + shop["price"] + "個で\\nカード所持枠を" + shop["count"] + "枠\\n追加しますか？", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		Assert.Equal(possession, (int)User["card_possession_max"]);
		Assert.Equal(stones - (int)shop["price"], (int)User["stone"] + (int)User["free_stone"]);
		Assert.Equal(possession, (int)m_game.Invoke("AppUser", "GetUser").GetCardPossession());
		Assert.Equal(stones - (int)shop["price"], Digits(Block(m_game.Screen(), "UIP_Co_StatusBar/Jewel")));
		Assert.DoesNotContain("UIP_Window_Common", m_game.Screen());
	}

	[Fact]
	public void ABoxAtTheSlotLimitOffersNoPurchase()
	{
		m_server.Data["config"]["max_card_count"] = User["cards"].AsArray().Count - 1;
		CheckWithOneCardTooMany();
		Tap("UIP_WinBtn_Red(Clone)");
		Assert.Contains("MainText [label \"カード所持枠は\\nこれ以上追加できません。\"]", m_game.Screen());
		Assert.Equal(User["cards"].AsArray().Count - 1, (int)User["card_possession_max"]);
	}
}

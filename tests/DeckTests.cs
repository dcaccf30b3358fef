/*
 * Checks the card top and the deck edit against the server's deck 1, whose three cards are shown
 * in the Left, Center and Right slots in that order. A pick runs through the slot's change button,
 * a pick-list row, the change window's OK and the apply button. After that, the server and
 * AppUserCardManager must both hold the new deck.
 */
using System.Linq;
using Xunit;

// The card top, the deck edit, the deck card pick.
public class DeckTests : CardTest
{
	private static readonly string[] SLOTS = { "Left", "Center", "Right" };

	[Fact]
	public void CardTopShowsTheDeckCardsAndTheirCostSumAgainstTheUsersCost()
	{
		Assert.Contains("loaded scene 'UI_CardTopScene'", Enter());
		string screen = m_game.Screen();
		int[] deck = ServerDeck();
		Assert.Equal(deck.Select(id => (int)Card(id)["level"]), SLOTS.Select(slot => Digits(Block(screen, "Deck/" + slot + "/UIP_Deck_Card(Clone)/Level"))));
		string cost = Block(screen, "CardTop/Cost");
		Assert.Equal(deck.Sum(id => (int)Master(id)["cost"]), Digits(cost));
		// The cost block shows the deck's sum as its main number and the user's cost as the common
		// number after the slash.
		Assert.Equal((int)User["cost"], Digits(cost, true));
	}

	[Fact]
	public void ACardPickedForASlotIsSavedOnTheServerAsTheDeck()
	{
		int[] deck = ServerDeck();
		Enter("DeckEdit");
		Tap("Deck/Center/ChengeBtn/Button", 60);
		// sorted by rarity, the list starts with the SR card 105, which fits the cost left
		Tap("__aeScrollObject/0/Button");
		Tap("UIP_DeckChangeWindow(Clone)/Main/OkButton", 60);
		Tap("DeckAppry/Button", 60);

		// Only the centre slot was changed, so only index 1 is replaced.
		deck[1] = 105;
		Assert.Equal(deck, ServerDeck());
		Assert.Equal(deck, (int[])m_game.Invoke("AppUserCardManager", "GetInstance").GetDeck());
		Assert.Contains("loaded scene 'UI_CardTopScene'", Tap("BackButtonAnimation", 60));
		Assert.Equal(deck.Sum(id => (int)Master(id)["cost"]), Digits(Block(m_game.Screen(), "CardTop/Cost")));
	}

	[Fact]
	public void ThePickListRefusesACardOverTheCostLeftAndBackWithoutSavingKeepsTheDeck()
	{
		User["cost"] = 18;		// 13 in the deck: 9 left for the centre slot (cost 4 now); the SR card 105 costs 10, the R card 104 costs 7
		int[] deck = ServerDeck();
		Enter("DeckEdit");
		Tap("Deck/Center/ChengeBtn/Button", 60);
		Assert.Contains("Label [label \"コスト\\nオーバー\"]", Block(m_game.Screen(), "__aeScrollObject/0"));
		Tap("__aeScrollObject/0/Button");
		// A row marked as over the cost takes the tap but opens no change window.
		Assert.DoesNotContain("UIP_DeckChangeWindow(Clone)", m_game.Screen());

		Tap("__aeScrollObject/2/Button");
		Tap("UIP_DeckChangeWindow(Clone)/Main/OkButton", 60);
		Tap("BackButtonAnimation");
		Assert.Contains("Title [label \"デッキに変更があります。\"]", m_game.Screen());
		Assert.Contains("loaded scene 'UI_CardTopScene'", Tap("UIP_WinBtn_Blue(Clone)", 60));
		// Leaving by the blue button drops the unsaved pick, so the server's deck and the shown
		// sum stay as they were.
		Assert.Equal(deck, ServerDeck());
		Assert.Equal(deck.Sum(id => (int)Master(id)["cost"]), Digits(Block(m_game.Screen(), "CardTop/Cost")));
	}
}

using System.Linq;
using Xunit;

// J13 card top, J14 deck edit, J15 deck card pick.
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
		Assert.Equal((int)User["cost"], Digits(cost, true));
	}
}

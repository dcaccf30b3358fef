using System.Linq;
using Xunit;

// The card list, the card details, the sort.
public class CardListTests : CardTest
{
	[Fact]
	public void TheCardListShowsEveryCardOfTheUserAndMarksTheDeckCards()
	{
		Assert.Contains("loaded scene 'UI_CardSelectScene'", Enter("CardList"));
		string screen = m_game.Screen();
		var cards = User["cards"].AsArray().Select(card => (int)card["id"]).ToList();
		// Both sides are sorted because the screen order follows the sort type, so only the set of
		// costs has to match the user's cards.
		Assert.Equal(cards.Select(id => (int)Master(id)["cost"]).OrderBy(cost => cost), Rows(screen).Select(RowCost).OrderBy(cost => cost));
		Assert.Equal(ServerDeck().Select(id => (int)Master(id)["cost"]).OrderBy(cost => cost),
			Rows(screen).Where(row => Shows(row, "Set")).Select(RowCost).OrderBy(cost => cost));
		Assert.Contains("Num [label \"所持数 " + cards.Count + "/" + User["card_possession_max"] + "\"]", screen);
		Assert.Contains("loaded scene 'UI_CardTopScene'", Tap("Contents/CancelButton", 60));
	}

	[Fact]
	public void SortingByCostOrdersTheListByCostFromTheHighest()
	{
		Enter("CardList");
		Tap("UIP_Sort(Clone)/Button/Button", 10);
		Tap("UIP_Sort(Clone)/PopUP/Cost");
		var costs = Rows(m_game.Screen()).Select(RowCost).ToList();
		Assert.Equal(User["cards"].AsArray().Count, costs.Count);
		// A list equal to its own descending order has no cost rising along it.
		Assert.Equal(costs.OrderByDescending(cost => cost), costs);
		Assert.Equal("Cost", m_game.Invoke("AppUserCardManager", "GetInstance").GetSortType().ToString());
	}

	[Fact]
	public void TheDetailsShowTheExpToTheNextLevelAndTheirLockIsSavedOnTheServer()
	{
		Enter("CardList");
		// The index is taken before the tap so that the same row can be read again once the
		// details close.
		int row = RowOf(101);
		TapRowOf(101);
		string details = Block(m_game.Screen(), "UIP_CardDetailsWindow(Clone)/CardDetails");
		int level = (int)Card(101)["level"];
		int level_up_exp = (int)m_server.Data["master_bundle"]["card_exp"].AsArray().First(entry => (int)entry["level"] == level)["exp"];
		Assert.Contains("Value [label \"" + Master(101)["name"] + "\"]", Block(details, "CardTitle"));
		Assert.Equal(level, Digits(Block(details, "Level/Num")));
		// The details show the exp still needed: the card_exp entry for the card's level, minus
		// the card's exp. For example, 100 needed and 30 held shows 70.
		Assert.Equal(level_up_exp - (int)Card(101)["exp"], Digits(Block(details, "Exp/Num")));

		Tap("FovariteButton/FovariteOn");
		Tap("UIP_CardDetailsWindow(Clone)/OkButton");
		Assert.Equal(1, (int)Card(101)["protected"]);
		Assert.True((bool)m_game.Invoke("AppUserCardManager", "GetInstance").GetCardData(101).GetProtected());
		Assert.True(Shows(Rows(m_game.Screen())[row], "Favorite"));
	}
}

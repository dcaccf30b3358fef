using System.Linq;
using Xunit;

// J16 card list, J17 card details, J18 sort.
public class CardListTests : CardTest
{
	[Fact]
	public void TheCardListShowsEveryCardOfTheUserAndMarksTheDeckCards()
	{
		Assert.Contains("loaded scene 'UI_CardSelectScene'", Enter("CardList"));
		string screen = m_game.Screen();
		var cards = User["cards"].AsArray().Select(card => (int)card["id"]).ToList();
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
		Assert.Equal(costs.OrderByDescending(cost => cost), costs);
		Assert.Equal("Cost", m_game.Invoke("AppUserCardManager", "GetInstance").GetSortType().ToString());
	}
}

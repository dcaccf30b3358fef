/*
 * Opens the sell select list from the card top, picks cards by row, sells them, and checks money
 * and cards on the server, the client and the status bar. A second test checks that tapping a
 * favourite-locked card or a deck card adds no coins.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Selling cards: the sell top and the sell select list.
public class SellTests : CardTest
{
	/// <summary>
	/// Indexed by rarity 1 to 3, with index 0 unused.
	/// </summary>
	private static readonly string[] SELL_VALUE_KEYS = { null, "cell_rarity_n_value", "cell_rarity_r_value", "cell_rarity_sr_value" };

	// From the card top to the sell select list; answers its screen.
	private string OpenSellSelect()
	{
		Enter("Sell");
		Tap("SellList/__aeScrollObject", 60);
		return m_game.Screen();
	}

	[Fact]
	public void SellingTwoCardsRemovesThemAndAddsTheMoneyOfTheirSellValues()
	{
		Card(106)["exp"] = 120;
		JsonNode config = m_server.Data["config"];
		int[] sold = { 104, 106 };
		// Each card is worth its rarity's configured value plus its exp divided by
		// cell_exp_mag_rate in integer division; for example, exp 120 with a rate of 50 adds 2.
		int value = sold.Sum(id => (int)config[SELL_VALUE_KEYS[(int)Master(id)["rarity"]]] + (int)Card(id)["exp"] / (int)config["cell_exp_mag_rate"]);
		int money = (int)User["money"];
		OpenSellSelect();
		foreach (int id in sold) TapRowOf(id);
		Assert.Contains("GetCoin [label \"入手コイン: " + value + "枚\"]", m_game.Screen());
		Assert.Contains("loaded scene 'UI_CardSellTopScene'", Tap("Deside/Button", 60));
		Tap("Contents/SellButton");
		Assert.Contains("入手コイン " + value + "枚", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		Assert.Equal(money + value, (int)User["money"]);
		Assert.DoesNotContain(User["cards"].AsArray(), card => sold.Contains((int)card["id"]));
		Assert.Equal(money + value, (int)m_game.Invoke("AppUser", "GetUser").GetMoney());
		Assert.Null(m_game.Invoke("AppUserCardManager", "GetInstance").GetCardData(104));
		Assert.Equal(money + value, Digits(Block(m_game.Screen(), "UIP_Co_StatusBar/Coin")));
	}

	[Fact]
	public void ALockedCardOrADeckCardCannotBePickedForSale()
	{
		Card(106)["protected"] = 1;
		string screen = OpenSellSelect();
		Assert.Contains("Label [label \"お気に入り\"]", Rows(screen).First(row => RowCost(row) == (int)Master(106)["cost"]));
		TapRowOf(106);
		TapRowOf(ServerDeck()[0]);
		// Neither tap picked a card, so the coin total stays 0.
		Assert.Contains("GetCoin [label \"入手コイン: 0枚\"]", m_game.Screen());
	}
}

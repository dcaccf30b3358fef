using System.Linq;
using System.Text.Json.Nodes;

// A test of the gacha, the shop and the jewel purchase: from the title through my page and the footer's tabs.
public abstract class ShopTest : CardTest
{
	// Logs in, closes what the first visit of my page opens, goes to that tab of the footer (Gacha, Shop) and closes its
	// first tutorial; answers what the game printed on the way.
	protected string EnterTab(string tab) { return Tap("UIP_Title(Clone)/Tap", 100) + Dismiss() + Tap("UIP_Co_Tab/" + tab, 100) + Dismiss(); }

	protected JsonNode Gacha(int id) { return m_server.Data["master"]["gacha"].AsArray().First(gacha => (int)gacha["id"] == id); }

	// The cards the server added to the user since it had `count` cards.
	protected JsonNode[] NewCards(int count) { return User["cards"].AsArray().Skip(count).ToArray(); }

	/// <summary>
	/// Paid and free stones together, as the client shows them.
	/// </summary>
	protected int Stones { get { return (int)User["stone"] + (int)User["free_stone"]; } }
}

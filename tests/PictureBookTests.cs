/*
 * Drives the game from the title through the gallery tab into the card collection. It checks that
 * every master card is listed and counted, then narrows the list by rarity and opens a row's card
 * details.
 */
using System.Linq;
using Xunit;

// The picture book (UI_GalleryCardCollectionScene, the gallery top's CardCollection button) and its narrow-down filter.
public class PictureBookTests : CardTest
{
	[Fact]
	public void TheFilterShowsOnlyTheChosenRarityAndARowOpensItsCard()
	{
		var masters = m_server.Data["master_bundle"]["cards"].AsArray();
		// Rarity 3 is the one left after the popup's R and N are tapped, so the expected rows are
		// the masters with rarity 3, in master order.
		var sr = masters.Where(master => (int)master["rarity"] == 3).ToList();
		Tap("UIP_Title(Clone)/Tap", 100);
		Dismiss();
		Tap("UIP_Co_Tab/Gallery", 100);
		Dismiss();
		Assert.Contains("loaded scene 'UI_GalleryCardCollectionScene'", Tap("CardCollection/Button", 60));
		Assert.Equal(masters.Count, Rows(m_game.Screen()).Count);
		Assert.Equal(masters.Count, Digits(Block(m_game.Screen(), "Contents/Num"), true));

		Tap("UIP_NarrowDown(Clone)/Button");
		Tap("Popup/R", 5);
		Tap("Popup/N", 5);
		Tap("Popup/DesideButton");
		var rows = Rows(m_game.Screen());
		Assert.Equal(sr.Count, rows.Count);
		Assert.All(rows, row => Assert.Contains("Reality [sprite Reality_SR]", row));
		Assert.Equal(sr.Count, Digits(Block(m_game.Screen(), "Contents/Num")));
		Assert.Equal(sr.Count, Digits(Block(m_game.Screen(), "Contents/Num"), true));

		// The first row must be sr[0], so the filtered list keeps master order.
		Tap("__aeScrollObject/0/Button");
		Assert.Contains("Value [label \"" + sr[0]["name"] + "\"]", Block(m_game.Screen(), "UIP_CardDetailsWindow(Clone)/CardDetails/CardTitle"));
	}
}

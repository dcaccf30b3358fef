using System.Linq;
using Xunit;

// J23 picture book (UI_GalleryCardCollectionScene) and its narrow-down filter. The scene is asked for as the gallery
// top's CardCollection button asks for it; the gallery top (J22) comes with its own issue.
public class PictureBookTests : CardTest
{
	[Fact]
	public void TheFilterShowsOnlyTheChosenRarityAndARowOpensItsCard()
	{
		var masters = m_server.Data["master_bundle"]["cards"].AsArray();
		var sr = masters.Where(master => (int)master["rarity"] == 3).ToList();
		Enter();
		m_game.Invoke("aeSceneManager", "GetInstance").ChangeScene("UI_GalleryCardCollectionScene");
		Assert.Contains("loaded scene 'UI_GalleryCardCollectionScene'", m_game.Command("frames 60"));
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

		Tap("__aeScrollObject/0/Button");
		Assert.Contains("Value [label \"" + sr[0]["name"] + "\"]", Block(m_game.Screen(), "UIP_CardDetailsWindow(Clone)/CardDetails/CardTitle"));
	}
}

using Xunit;

// J22 gallery top (UI_GalleryTopScene from the footer's Gallery tab).
public class GalleryTests : ShopTest
{
	// Logs in and opens the gallery top by the footer.
	private void EnterGallery()
	{
		Tap("UIP_Title(Clone)/Tap", 100);
		Dismiss();
		Tap("UIP_Co_Tab/Gallery", 100);
		Dismiss();
	}

	[Fact]
	public void TheGalleryTopMarksTheViewerNewForItemsNotYetSeen()
	{
		EnterGallery();
		Assert.True(Shows(Block(m_game.Screen(), "GalleryTop/CharacterViewer"), "New"));
		Assert.False(Shows(Block(m_game.Screen(), "GalleryTop/CardCollection"), "New"));
		Assert.Contains("Image(Clone)", Block(m_game.Screen(), "GalleryTop/Banner"));
	}
}

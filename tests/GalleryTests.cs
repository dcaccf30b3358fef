/*
 * Drives the gallery top and its character viewer through taps and checks the dress-up state on
 * the server's user data (gallery_items, stones), on the client's singletons reached by Invoke,
 * and on the printed screen. The helpers build on each other: EnterGallery logs in and reaches the
 * viewer, OpenList opens the dress-up menu on a tab, TapRow taps a row of the open list and
 * answers the rows again, and Buy taps a row and then its buy button. Rows are addressed by index
 * into the list, so SAILOR and UNIFORM_SET are tied to their positions in the test data. Items are
 * unlocked either by adding their id to gallery_items before entering, or by buying them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The gallery top (UI_GalleryTopScene from the footer's Gallery tab) and the character viewer (UI_GalleryCharacterViewer from
// the gallery top's CharacterViewer button): the dress-up lists, purchases, time of day, weekly costume slots, screenshots.
public class GalleryTests : ShopTest
{
	/// <summary>
	/// The list row object; row n is reached as ROW[n].
	/// </summary>
	private const string ROW = "UIP_CharacterViewerList(Clone)";
	private const int SAILOR = 7;		// the third costume of the list, sold for 30 stones (gallery_sell_condition 1)
	private const int UNIFORM_SET = 11;	// the second set of the list: the sailor costume and the long hair (a default item), 50 stones

	// Logs in and opens the gallery top by the footer, then (unless asked not to) the viewer.
	private void EnterGallery(bool viewer = true)
	{
		Tap("UIP_Title(Clone)/Tap", 100);
		Dismiss();
		Tap("UIP_Co_Tab/Gallery", 100);
		Dismiss();
		if (!viewer) return;
		Tap("CharacterViewer/Button", 100);
		Dismiss();
	}

	// Opens the dress-up menu on the list of a tab (Clothes, Hair, Set, ...); answers its rows.
	private string[] OpenList(string tab)
	{
		Tap("UIP_CharaViewerMenu(Clone)/Open");
		Tap("SubRoot/Tabs/" + tab);
		return Rows(m_game.Screen()).ToArray();
	}

	private string[] TapRow(int index)
	{
		Tap(ROW + "[" + index + "]/Button", 60);
		return Rows(m_game.Screen()).ToArray();
	}

	// Whether the screen shows a model (a character's body, a sky dome) of that name.
	private bool Wears(string model) { return m_game.Screen().Split('\n').Any(line => line.Trim() == model); }

	private bool HasItem(int item_id) { return User["gallery_items"].AsArray().Any(id => (int)id == item_id); }

	private void Buy(int row)
	{
		TapRow(row);
		Tap("button2/Button");
	}

	[Fact]
	public void TheViewerIsMarkedNewUntilItsItemsAreSeenAndAgainWhenAnItemIsGot()
	{
		EnterGallery(false);
		// Only the viewer carries the New mark on a first visit; the card collection does not.
		Assert.True(Shows(Block(m_game.Screen(), "GalleryTop/CharacterViewer"), "New"));
		Assert.False(Shows(Block(m_game.Screen(), "GalleryTop/CardCollection"), "New"));
		Assert.Contains("Image(Clone)", Block(m_game.Screen(), "GalleryTop/Banner"));

		Tap("CharacterViewer/Button", 100);
		Dismiss();
		// Each list tab is opened once and the menu is closed, which counts as seeing the items
		// and clears the mark.
		OpenList("Clothes");
		Tap("SubRoot/Tabs/Hair");
		Tap("SubRoot/Tabs/Set");
		Tap("SubRoot/Tabs/Attachment");
		Tap("AttachmentMenu/Back");
		Tap("SubRoot/End", 100);
		Assert.False(Shows(Block(m_game.Screen(), "GalleryTop/CharacterViewer"), "New"));

		// An item added on the server after the mark was cleared must bring it back; the round
		// trip through MyPage makes the gallery top read the user's items again.
		User["gallery_items"].AsArray().Add(SAILOR);
		Tap("UIP_Co_Tab/MyPage", 100);
		Dismiss();
		Tap("UIP_Co_Tab/Gallery", 100);
		Assert.True(Shows(Block(m_game.Screen(), "GalleryTop/CharacterViewer"), "New"));
	}

	[Fact]
	public void ChoosingAnUnlockedCostumeEquipsItAndTheChoiceIsKept()
	{
		User["gallery_items"].AsArray().Add(SAILOR);
		EnterGallery();
		// With nothing chosen yet, row 0 is the equipped costume and the body model is C4_BDY_0.
		Assert.True(Shows(OpenList("Clothes")[0], "Equip"));
		Assert.True(Wears("C4_BDY_0"));

		// Row 2 is SAILOR, already unlocked above, so a tap equips it at once: row 0 loses Equip
		// and the body becomes C4_BDY_1.
		string[] rows = TapRow(2);
		Assert.False(Shows(rows[0], "Equip"));
		Assert.True(Shows(rows[2], "Equip"));
		Assert.True(Wears("C4_BDY_1"));
		// The choice is read from the client's transfer data, which shows it is kept in the saved
		// user data and not only on screen.
		JsonNode kept = JsonNode.Parse((string)m_game.Invoke("AppLocalUserData", "CreateTranferJsonData").Serialize());
		Assert.Equal(SAILOR, (int)kept["gallery_param"]["select_costumes"]["cloth_id"]);
	}

	[Fact]
	public void BuyingALockedCostumeWithStonesUnlocksItOnTheServerAndTakesTheStones()
	{
		int stones = Stones;
		EnterGallery();
		// SAILOR is locked here, so its row shows the price of 30 instead of Equip.
		Assert.Contains("Price [label \"30\"]", OpenList("Clothes")[2]);
		TapRow(2);
		string popup = Block(m_game.Screen(), "UIP_DressPurchasePopup(Clone)/Main");
		Assert.Contains("ItemName [label \"【衣装】セーラー服\"]", popup);
		Assert.Contains("Price [label \"30\"]", Block(popup, "Price/Jewel"));
		// The popup shows the stones the user holds, read before entering.
		Assert.Contains("Num [label \"" + stones + "\"]", Block(popup, "UserJewel"));

		Tap("button2/Button");
		Assert.Contains("MainText [label \"セーラー服を\\n聖石　30個で\\n購入しますか？\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.Contains("MainText [label \"購入しました。\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		// After the purchase the item is in the server's gallery_items, 30 stones are gone on both
		// sides, and the row loses its price and can be equipped.
		Assert.True(HasItem(SAILOR));
		Assert.Equal(stones - 30, Stones);
		Assert.Equal(stones - 30, (int)m_game.Invoke("AppUser", "GetUser").GetAllStone());
		Assert.False(Shows(Rows(m_game.Screen())[2], "Price"));
		Assert.True(Shows(TapRow(2)[2], "Equip"));
	}

	[Fact]
	public void AUserShortOfStonesIsOfferedTheJewelPurchase()
	{
		// 20 free stones and no paid ones fall short of the price of 30, so the buy offers the
		// jewel purchase instead.
		User["stone"] = 0;
		User["free_stone"] = 20;
		EnterGallery();
		OpenList("Clothes");
		Buy(2);
		Assert.Contains("MainText [label \"聖石を購入しますか？\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		Assert.Contains("Name [label \"聖石10個\"]", Block(m_game.Screen(), "UIP_PurchasePopup(Clone)"));
		// Declining nothing and buying nothing: the item stays locked and all 20 stones are kept.
		Assert.False(HasItem(SAILOR));
		Assert.Equal(20, Stones);
	}

	[Fact]
	public void ACostumeOnSaleIsSoldAtItsSalePriceWhileTheSaleLasts()
	{
		// The sale is tied to SAILOR by its condition_id, with a period wide enough to hold the
		// server's clock, so the price drops from 30 to 20.
		m_server.Data["master"]["gallery_sale"].AsArray().Add(new JsonObject {
			["condition_id"] = 1, ["price"] = 20, ["start_date"] = "2015-01-01 00:00:00", ["end_date"] = "2099-12-31 23:59:59" });
		int stones = Stones;
		EnterGallery();
		string row = OpenList("Clothes")[2];
		Assert.Contains("SalePrice [label \"20\"]", Block(row, "SalePrice"));
		Buy(2);
		Assert.Contains("MainText [label \"セーラー服を\\n聖石　20個で\\n購入しますか？\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		Assert.True(HasItem(SAILOR));
		// Only the sale price of 20 is taken.
		Assert.Equal(stones - 20, Stones);
	}

	[Fact]
	public void BuyingASetHoldingAnItemTheUserHasWarnsOfItThenUnlocksTheSetAndItsItems()
	{
		int stones = Stones;
		EnterGallery();
		OpenList("Set");
		// Row 1 of the Set list is UNIFORM_SET; the first confirmation leads to a warning that
		// names the long hair the user already has.
		Buy(1);
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.Contains("\\n【髪型】ロングヘア\\n", Block(m_game.Screen(), "UIP_Window_Common_L(Clone)"));
		// Nothing is bought until the warning is confirmed as well.
		Assert.False(HasItem(UNIFORM_SET));

		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.Contains("MainText [label \"購入しました。\"]", m_game.Screen());
		// Buying the set also unlocks its costume, on the server and in the client's master data.
		Assert.True(HasItem(UNIFORM_SET) && HasItem(SAILOR));
		Assert.Equal(stones - 50, Stones);
		Assert.True((bool)m_game.Invoke("AppGCVMasterData", "GetInstance").GetItem(SAILOR).IsUnLock());
	}

	// The beach (BG 1) is seen by day and by night only (set_time 1 | 4): the Time button skips the twilight.
	[Fact]
	public void ChangingTheTimeOfDayChangesTheToneTheViewerApplies()
	{
		// The first background's set_time is raised so the beach offers night as well as day.
		m_server.Data["master_bundle"]["gallery_bg"][0]["set_time"] = 5;
		EnterGallery();
		dynamic tone = m_game.Invoke("UnityEngine.GameObject", "Find", "Locator_Camera").GetComponent("ToneCurve");
		// The day tone has a saturation of 1.
		Assert.Equal(1f, (float)tone.saturation);

		Tap("UIP_CharaViewerMenu(Clone)/Time");
		// The night tone lowers the saturation and the red curve's top to 0.6 and puts up the
		// sky_02 dome.
		Assert.Equal(0.6f, (float)tone.saturation);
		Assert.Equal(0.6f, (float)tone.m_ColorCurve.red.Evaluate(1f));
		Assert.True(Wears("sky_02"));
		Assert.Equal(2, (int)m_game.Invoke("AppGCVDressSetting", "GetDressSetting").GetTimeZone());

		Tap("UIP_CharaViewerMenu(Clone)/Time");
		// A second tap comes back to the day tone, so the Time button moves between two states
		// here.
		Assert.Equal(1f, (float)tone.saturation);
	}

	[Fact]
	public void AWeeklySlotKeepsTheCostumeSavedInItAndLoadsItBack()
	{
		User["gallery_items"].AsArray().Add(SAILOR);
		EnterGallery();
		OpenList("Clothes");
		// SAILOR is equipped before saving, so the Monday slot stores it.
		TapRow(2);
		Tap("SubRoot/Close");
		Tap("UIP_WeekEvent(Clone)/ShowButton");
		Tap("SaveSlots/Mon");
		Tap("UIP_WinBtn_Red(Clone)");
		Tap("UIP_WeekEvent(Clone)/MainAnimation/CompletionButton");
		dynamic week = m_game.Invoke("AppWeeklyCostumeHelper", "GetInstance");
		Assert.True((bool)week.IsActive(DayOfWeek.Monday));
		Assert.Equal(SAILOR, (int)week.GetCostumeID(DayOfWeek.Monday));

		Tap("UIP_CharaViewerMenu(Clone)/Open");
		// Row 0 takes the default costume back, so the load below has something to change.
		TapRow(0);
		Tap("SubRoot/Close");
		Assert.True(Wears("C4_BDY_0"));
		Tap("UIP_WeekEvent(Clone)/ShowButton");
		Tap("MenuTab/Load");
		Tap("LoadSlots/Mon");
		// The load's confirmation names the slot's costume before it is applied.
		Assert.Contains("衣装:セーラー服", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Assert.True(Wears("C4_BDY_1"));
		// After the load the body is C4_BDY_1 again and the dress setting holds SAILOR.
		Assert.Equal(SAILOR, (int)m_game.Invoke("AppGCVDressSetting", "GetDressSetting").GetClothID());
	}

	[Fact]
	public void TheCameraButtonSavesAScreenshotAndBringsTheMenuBack()
	{
		EnterGallery();
		Tap("CameraBase/Camera");
		// Single holds because each session without a given data_path starts in a new temporary
		// folder, so only this test's screenshot is there.
		Assert.Single(Directory.GetFiles(Path.Combine(m_game.DataPath, "ScreenShot"), "ScreenShot_*.png"));
		Assert.True(Shows(Block(m_game.Screen(), "UIP_CharaViewerMenu(Clone)"), "Open"));
	}
}

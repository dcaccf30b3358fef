/*
 * Reaches the jewel purchase popup either through a my-page banner whose command is set to STONE()
 * or through a jewel draw with zero stones and tickets. The tests check the popup's contents and
 * that closing it leaves the screen below usable. They also check stones when a purchase is left
 * unpaid, when an unsigned receipt sits in the data folder, and when a signed receipt completes.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The jewel purchase (AppOpenPurchasePopup, UIP_PurchasePopup): from my page's STONE banner or where stones are short; the
// store stand-in answers unpaid unless the test's own call completes the purchase.
public class PurchaseTests : ShopTest
{
	/// <summary>
	/// One receipt serves two tests: the completing test registers it with the server, and the
	/// refused test writes it to disk without that registration.
	/// </summary>
	private const string RECEIPT = "{\"orderId\":\"GPA.0001\",\"productId\":\"jp.watergirl.stone10\"}";

	// My page with its banner made the STONE command, and the purchase popup it opens; answers the popup's screen.
	private string OpenFromMyPage()
	{
		m_server.Data["master"]["banner"][0]["command"] = "STONE()";
		Tap("UIP_Title(Clone)/Tap", 100);
		Dismiss();
		Tap("MyPage/Banner", 60);
		return Block(m_game.Screen(), "UIP_PurchasePopup(Clone)");
	}

	[Fact]
	public void APaidDrawWithoutEnoughStonesOpensTheJewelPurchase()
	{
		// Both counts are zeroed so the jewel draw cannot be paid and the game offers the purchase
		// instead.
		User["gacha_ticket"] = 0;
		User["stone"] = 0;
		EnterTab("Gacha");
		Tap("UIP_JewelGacha(Clone)/JewelButton");
		Assert.Contains("MainText [label \"聖石を購入しますか？\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		string popup = Block(m_game.Screen(), "UIP_PurchasePopup(Clone)");
		Assert.Equal(Stones, Digits(Block(popup, "Main/Num")));
		Assert.Contains("Name [label \"聖石10個\"]", popup);
		Assert.Contains("Price [label \"￥120\"]", popup);
		Assert.Contains("Special [label \"初回限定 ガチャチケット1枚\"]", popup);
		Assert.Contains("Name [label \"聖石60個\"]", popup);
	}

	[Fact]
	public void ClosingThePurchasePopupLeavesTheScreenUnderItTakingTaps()
	{
		m_server.Data["master"]["banner"][0]["command"] = "STONE()";
		User["gacha_ticket"] = 0;
		User["stone"] = 0;
		EnterTab("Gacha");
		Tap("UIP_JewelGacha(Clone)/JewelButton");
		Tap("UIP_WinBtn_Red(Clone)", 60);
		Tap("UIP_PurchasePopup(Clone)/Main/Button");
		Assert.DoesNotContain("UIP_PurchasePopup(Clone)", m_game.Screen());
		Tap("UIP_PointGacha(Clone)/1Button");
		Tap("UIP_WinBtn_Blue(Clone)");
		Tap("UIP_Co_Tab/MyPage", 100);

		Tap("MyPage/Banner", 60);
		Tap("UIP_PurchasePopup(Clone)/Main/Button");
		Tap("UIP_Co_Tab/Gacha", 100);
	}

	[Fact]
	public void APurchaseTheStoreLeavesUnpaidAddsNothing()
	{
		int stones = Stones;
		OpenFromMyPage();
		// The popup's second item is the one the completing test shows adding ten stones, and
		// nothing completes it here.
		Tap("UIP_ScrollItem_2(Clone)/Button", 60);

		Assert.Contains("MainText [label \"購入できませんでした。\"]", m_game.Screen());
		Assert.Equal(stones, Stones);
		Assert.Equal(stones, (int)m_game.Invoke("AppUser", "GetUser").GetAllStone());
		Assert.Empty(User["shop_purchase"].AsArray());
		// The reservation made for the attempt stays on the server although nothing was bought.
		Assert.Single(User["purchase_reservation"].AsObject());
	}

	[Fact]
	public void AReceiptTheStoreDidNotSignLeftInTheDataFolderIsRefused()
	{
		int stones = Stones;
		// A pending reservation together with receipt and signature files makes the popup first
		// ask about the unfinished purchase, and the unregistered signature makes confirming it
		// end in the system error.
		User["purchase_reservation"] = new JsonObject { ["0123abcd"] = "jp.watergirl.stone10" };
		Directory.CreateDirectory(m_game.DataPath);
		File.WriteAllText(Path.Combine(m_game.DataPath, "AndroidReceiptData"), RECEIPT);
		File.WriteAllText(Path.Combine(m_game.DataPath, "AndroidSignatureData"), "abc");
		OpenFromMyPage();
		Assert.Contains("MainText [label \"購入途中の聖石があります。\"]", m_game.Screen());
		Tap("UIP_WinBtn_Red(Clone)", 60);

		Assert.Contains("MainText [label \"システムエラーが発生しました。\\n(E1002)\\n\\nタイトルへ戻ります。\"]", m_game.Screen());
		Assert.Equal(stones, Stones);
		Assert.Equal(stones, (int)m_game.Invoke("AppUser", "GetUser").GetAllStone());
	}

	[Fact]
	public void APurchaseTheStoreCompletesAddsTheStonesTheServerGrantsOnce()
	{
		// Expected stones already include the ten the receipt grants, and presents records the
		// count so the new present is found at that index.
		int stones = Stones + 10, presents = User["present"].AsArray().Count;
		OpenFromMyPage();
		// The receipt is registered with the server before the client queues it as its next
		// completed purchase, so the server accepts its signature.
		m_server.SignReceiptForTest(RECEIPT, "signature");
		m_game.Invoke("Soomla.Store.SoomlaStore", "CompleteNextPurchaseForTest", RECEIPT, "signature");
		Tap("UIP_ScrollItem_2(Clone)/Button", 60);

		Assert.Contains("MainText [label \"聖石10個を購入しました。\\n\\n購入特典はプレゼントから\\nお受け取りください。\"]", m_game.Screen());
		Assert.Equal(stones, Stones);
		Assert.Equal(stones, (int)m_game.Invoke("AppUser", "GetUser").GetAllStone());
		Assert.Equal(stones, Digits(Block(m_game.Screen(), "UIP_PurchasePopup(Clone)/Main/Num")));
		Assert.Equal(6, (int)User["present"][presents]["category_id"]);
		Assert.Equal(presents + 1, (int)m_game.Invoke("AppPresentDataList", "GetPresentList").Count);
		Assert.Equal(1, (int)m_game.Invoke("AppStoneHistoryList", "GetBuyCount", 1));

		// the same receipt again (E0016): the client takes it as done, the server grants nothing
		Tap("UIP_WinBtn_Red(Clone)", 60);
		m_game.Invoke("Soomla.Store.SoomlaStore", "CompleteNextPurchaseForTest", RECEIPT, "signature");
		Tap("UIP_ScrollItem(Clone)/Button", 60);
		Assert.Contains("MainText [label \"聖石10個を購入しました。\"]", m_game.Screen());
		Assert.Equal(stones, Stones);
	}
}

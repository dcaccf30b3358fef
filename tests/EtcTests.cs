using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The Etc menu (options, tutorial list, downloads, present code, links), the transfer ID, the user name: the footer's Etc tab.
public class EtcTests : GameTest
{
	/// <summary>
	/// The red window button answers yes to each prompt.
	/// </summary>
	private const string YES = "tap UIP_WinBtn_Red(Clone)";

	// Runs the Player's command lines; answers what they printed.
	private string Run(params string[] lines)
	{
		return string.Concat(lines.Select(line => m_game.Command(line)));
	}

	// From the title through my page's first visit (notice, login bonus, four tutorials) to the footer's Etc tab,
	// whose first visit shows the Etc tutorial; answers what the game printed.
	private string OpenEtc()
	{
		// The two YES taps close the notice and the login bonus, in that order.
		string output = Run("tap UIP_Title(Clone)/Tap", "frames 100", YES, "frames 30", YES, "frames 30");
		for (int i = 0; i < 4; i++) output += Run("tap UIP_TutorialPopup(Clone)/CloseButton", "frames 10");
		return output + Run("tap UIP_Co_Tab/Etc", "frames 60", "tap UIP_TutorialPopup(Clone)/CloseButton", "frames 10");
	}

	private string Item(string name)
	{
		return Run("tap main/Item_" + name + "/Button", "frames 10");
	}

	[Fact]
	public void TheBgmSliderSetsTheVolumeAndARestartReadsItBack()
	{
		Assert.Contains("loaded scene 'UI_EtcScene'", OpenEtc());
		Item("Option");
		Run("slide Option/BGM 0.25", "tap Option/BackButton", "frames 10");
		// The volume is read from the sound manager itself, not from the slider.
		Assert.Equal(0.25f, (float)m_game.Invoke("aeSoundManager", "GetBGM").GetGroupVolumeRate());

		// a returning player: my page shows no popup and opens the footer at once
		using (GameSession restarted = new GameSession(m_server.Url, "TitleScene", m_game.DataPath))
		{
			restarted.Command("frames 5");	// the title has loaded the saved options, before the Option panel opens
			Assert.Equal(0.25f, (float)restarted.Invoke("aeSoundManager", "GetBGM").GetGroupVolumeRate());
			// Opening the Option panel after a restart must not reset the volume it loaded.
			foreach (string line in new[] { "tap UIP_Title(Clone)/Tap", "frames 100", "tap UIP_Co_Tab/Etc", "frames 60", "tap main/Item_Option/Button", "frames 10" }) restarted.Command(line);
			Assert.Equal(0.25f, (float)restarted.Invoke("aeSoundManager", "GetBGM").GetGroupVolumeRate());
		}
	}

	// The server's log of the bundles fetched, from now on.
	private StringWriter LogBundles()
	{
		StringWriter log = new StringWriter();
		// Only requests made after this call reach the new log, so earlier fetches are not
		// counted.
		m_server.Log = log;
		return log;
	}

	// How many times each bundle of the server's AssetBundleList was fetched, in the list's order.
	private static int[] Fetches(StringWriter log)
	{
		string[] listed = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "bundles/AssetBundleList/AssetBundleList.txt"));
		// The writer is locked while it is read, since the server appends to it as requests
		// arrive. The "/digits/" before the name and the ".ab " after it keep one bundle's name
		// from matching inside a longer one.
		lock (log) return listed.Select(bundle => Regex.Matches(log.ToString(), "GET AssetBundle/Android/\\d+/" + bundle + "\\.ab ").Count).ToArray();
	}

	// A cut-off options file (one line of its four) leaves the defaults, and the title still logs in.
	[Fact]
	public void ACutOffOptionsFileLeavesTheDefaultsAndTheTitleStillLogsIn()
	{
		File.WriteAllText(Path.Combine(m_game.DataPath, "OptionSetting.txt"), "0.25\n");
		using (GameSession restarted = new GameSession(m_server.Url, "TitleScene", m_game.DataPath))
		{
			// StartOutput is included so that an exception thrown while the session starts also
			// fails the test.
			string output = restarted.StartOutput + restarted.Command("frames 5") + restarted.Command("tap UIP_Title(Clone)/Tap") + restarted.Command("frames 100");
			Assert.DoesNotContain("Exception", output);
			Assert.Contains("loaded scene 'UI_MyPageScene'", output);
		}
	}

	[Fact]
	public void AllDownloadFetchesEachListedBundleTheGameHasNot()
	{
		// The log starts before OpenEtc. A count of exactly 1 then means no bundle fetched on the
		// way in was fetched again.
		StringWriter log = LogBundles();
		OpenEtc();
		Item("AllDownload");
		// the progress counts the bundles in digit sprites: the one loading, of the listed ones
		Assert.InRange(Number(Run(YES, "frames 1") + m_game.Screen(), "Count"), 1, Fetches(log).Length);
		Assert.Contains("Title [label \"ダウンロード完了\"]", Run("frames 60") + m_game.Screen());
		Assert.All(Fetches(log), count => Assert.Equal(1, count));
	}

	[Fact]
	public void CancelStopsTheDownloads()
	{
		StringWriter log = LogBundles();
		OpenEtc();
		Item("AllDownload");
		string screen = Run(YES, "frames 1", "tap UIP_DownloadCancel(Clone)/Button", YES, "frames 60") + m_game.Screen();
		// At least one listed bundle was never fetched, so the cancel stopped the downloads before
		// the end.
		Assert.Contains(0, Fetches(log));
		Assert.DoesNotContain("UIP_Download(Clone)", screen);
		Assert.DoesNotContain("ダウンロード完了", screen);
	}

	[Fact]
	public void ReDownloadAsksTheRevisionsAndFetchesEveryListedBundleAgain()
	{
		OpenEtc();
		// The log starts after OpenEtc, so only ReDownload's fetches count. One fetch of each
		// means bundles already held were fetched again.
		StringWriter log = LogBundles();
		Item("ReDownload");
		Assert.Contains("MainText [label \"再ダウンロードを完了しました。", Run(YES, "frames 60") + m_game.Screen());
		Assert.Contains("POST Master/assetBundleRevision", log.ToString());
		Assert.All(Fetches(log), count => Assert.Equal(1, count));
	}

	[Fact]
	public void TheTutorialListShowsTheTutorialsSeenButNotTheHiddenOnes()
	{
		OpenEtc();
		string screen = Item("Tutorial") + m_game.Screen();
		// The titles are compared in screen order, trimmed of their indentation.
		List<string> titles = screen.Split('\n').Where(line => line.Contains("Title [label")).Select(line => line.Trim()).ToList();
		Assert.Equal(new[] { "Title [label \"マイページ\"]", "Title [label \"その他\"]", "Title [label \"所持アイテム\"]" }, titles);
	}

	[Fact]
	public void APresentCodeAddsItsItemsToThePresentBoxOnce()
	{
		JsonArray presents = m_server.GetUser(1)["present"].AsArray();
		int before = presents.Count;
		OpenEtc();
		Run("type main/Item_PresentCode/Input WGSUMMER2015");
		Item("PresentCode");
		int added = m_server.Data["present_code"][0]["items"].AsArray().Count;
		Assert.Equal(before + added, presents.Count);
		// The client's present list grows by the same count as the server's.
		Assert.Equal(before + added, (int)m_game.Invoke("AppPresentDataList", "GetPresentList").Count);

		// Closes the result. The same code entered again must be refused and add nothing.
		Run(YES, "frames 30");
		string output = Item("PresentCode") + m_game.Screen();
		Assert.Contains("MainText [label \"この特典コードは既に使用されています。\"]", output);
		Assert.Equal(before + added, presents.Count);
	}

	[Fact]
	public void APresentCodeShowsItsTitleAndItems()
	{
		OpenEtc();
		Run("type main/Item_PresentCode/Input WGSUMMER2015");
		string screen = Item("PresentCode") + m_game.Screen();
		Assert.Contains("Title [label \"" + m_server.Data["present_code"][0]["title"] + "\"]", screen);
		Assert.Contains("MainText [label \"聖石 10個\\n【ナギサ】 1枚\"]", screen);
	}

	[Fact]
	public void AnUnknownPresentCodeShowsE0041sText()
	{
		OpenEtc();
		Run("type main/Item_PresentCode/Input NOSUCHCODE");
		Assert.Contains("MainText [label \"この特典コードは一致しません。\"]", Item("PresentCode") + m_game.Screen());
	}

	// Transfer, Yes: answers the issued id as the transfer window shows it.
	private string IssueTransferId()
	{
		OpenEtc();
		Item("Transfer");
		string screen = Run(YES, "frames 30") + m_game.Screen();
		// The id is the text of the Label that follows the ID node, digits only.
		return Regex.Match(screen, "\n *ID\n *Label \\[label \"(\\d*)\"\\]").Groups[1].Value;
	}

	[Fact]
	public void TransferIssuesAnIdThatTheWindowShowsMailsAndCancelRevokes()
	{
		string id = IssueTransferId();
		JsonNode issued = m_server.Data["takeover"].AsArray().Single(entry => (string)entry["takeover_id"] == id);
		// The issued id is 16 digits long.
		Assert.Equal(16, id.Length);
		Assert.Equal(1, (int)issued["user_id"]);
		Assert.Equal(id, (string)m_game.Invoke("AppTransferID", "GetID"));
		Assert.Contains("Application.OpenURL mailto:?subject=", Run("tap UIP_TransferOutputPopup(Clone)/Main/MailBtn"));

		Run("tap UIP_TransferOutputPopup(Clone)/Main/Cancel/Button", "frames 10", YES, "frames 30");
		// Cancel marks the server's entry as cancelled and clears the client's id.
		Assert.Equal(1, (int)issued["cancelled"]);
		Assert.Null((string)m_game.Invoke("AppTransferID", "GetID"));
		Assert.DoesNotContain("UIP_TransferOutputPopup", m_game.Screen());

		// the menu takes taps again; at the title the cancelled id carries nothing over
		Item("Title");
		Assert.Contains("loaded scene 'TitleScene'", Run(YES, "frames 60"));
		// The cancelled id entered at the title must be refused with the cancelled text.
		Run("tap UIP_Title(Clone)/Transfer", "type UIP_TransferInputPopup(Clone)/Main/ID " + id, "tap UIP_TransferInputPopup(Clone)/Main/OK/Button");
		Assert.Contains("MainText [label \"この引き継ぎIDはキャンセルされています。\"]", Run("frames 30") + m_game.Screen());
	}

	[Fact]
	public void TitleOnTheTransferWindowGoesBackToTheTitleWhereTheLoginIsHeldUntilTheIdsCancel()
	{
		string id = IssueTransferId();
		// Going to the title this way keeps the issued id on the client.
		Assert.Contains("loaded scene 'TitleScene'", Run("tap UIP_TransferOutputPopup(Clone)/Main/RightBtn/UIP_WinBtn_Red(Clone)", "frames 60"));
		Assert.Equal(id, (string)m_game.Invoke("AppTransferID", "GetID"));

		// the server answers E0059 with the id: the transfer window shows it; its Cancel, then the title's tap logs in
		string output = Run("tap UIP_Title(Clone)/Tap", "frames 60") + m_game.Screen();
		Assert.Contains("UIP_TransferOutputPopup(Clone)", output);
		Assert.Contains("Label [label \"" + id + "\"]", output);
		Assert.DoesNotContain("loaded scene 'UI_MyPageScene'", output);
		Run("tap UIP_TransferOutputPopup(Clone)/Main/Cancel/Button", "frames 10", YES, "frames 30");
		Assert.Contains("loaded scene 'UI_MyPageScene'", Run("tap UIP_Title(Clone)/Tap", "frames 100"));
	}

	[Fact]
	public void ANameEnteredIsSavedAndReplacesTheStorysNameTags()
	{
		OpenEtc();
		Item("UserName");
		Run("type UIP_UserNameInput(Clone)/FirstName 湊", "type UIP_UserNameInput(Clone)/LastName 水瀬", "tap UIP_UserNameInput(Clone)/ApplyButton", "frames 10");
		Assert.Contains("MainText [label \"主人公の名称を保存しました\"]", m_game.Screen());

		// a restart and a login keep them: the story and the name popup show them
		using (GameSession restarted = new GameSession(m_server.Url, "TitleScene", m_game.DataPath))
		{
			foreach (string line in new[] { "frames 5", "tap UIP_Title(Clone)/Tap", "frames 100", "tap UIP_Co_Tab/Etc", "frames 60", "tap main/Item_UserName/Button", "frames 10" }) restarted.Command(line);
			// Analyze replaces the tags with the saved names. The joined text parts end with a
			// newline.
			dynamic analyzed = restarted.New("nortaRel.AppAdvTextAnalyzer").Analyze("<familyname>さん、<firstname>って呼んでいい？");
			string text = string.Concat(((IEnumerable<dynamic>)analyzed).Select(data => (string)data["text"]));
			Assert.Equal("水瀬さん、湊って呼んでいい？\n", text);
			Assert.Matches("FirstName\n *Label \\[label \"湊\"\\]\n *LastName\n *Label \\[label \"水瀬\"\\]", restarted.Screen());
		}
	}

	[Fact]
	public void ContractAndBusinessOpenTheirUrls()
	{
		OpenEtc();
		// The Player prints each OpenURL call, so the link is read from the output.
		Assert.Contains("Application.OpenURL https://downloads.example/Web/Agreement.html", Item("Contract"));
		Assert.Contains("Application.OpenURL https://downloads.example/Web/Trade.html", Item("Business"));
	}
}

using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The story player (TestAdventureScene → AppAdventureScene) on the server stand-in's scenario 1001
// (bundle Scenario/scenario_1000), the start scenario of stage 1-1 and the first chapter's special scenario.
public class AdventureTests : StageTest
{
	private const int SCENARIO = 1001;
	private const string TAP = "tap ___TapChecker";

	// Logs in, saves the user's names (山田 太郎) in the Etc menu's name popup, then my page's Story button.
	private void SaveNamesAndEnterStageSelect()
	{
		Tap("UIP_Title(Clone)/Tap", 100);
		Dismiss();
		Tap("UIP_Co_Tab/Etc", 60);
		Dismiss();
		Tap("main/Item_UserName/Button", 10);
		m_game.Command("type UIP_UserNameInput(Clone)/FirstName 太郎");
		m_game.Command("type UIP_UserNameInput(Clone)/LastName 山田");
		Tap("UIP_UserNameInput(Clone)/ApplyButton", 10);
		Tap("UIP_WinBtn_Blue(Clone)", 10);
		Tap("UIP_Co_Tab/MyPage", 60);
		Tap("MyPage/Story/Button", 60);
	}

	// Stage 1-1 (the first chapter's second row; its start scenario is 1001), then the preparation's Start;
	// answers what the game printed in the frames after (by 200 the first line is drawn).
	private string StartStage(int frames = 200)
	{
		SaveNamesAndEnterStageSelect();
		Tap("UIP_ChapterList(Clone)/Button");
		Tap("__aeScrollObject/UIP_StageList(Clone)[1]/Animation/StartButton", 60);
		return Tap("Start", frames);
	}

	// Taps the screen; answers what the game printed in the frames after.
	private string Tap(int frames = 100)
	{
		return m_game.Command(TAP) + m_game.Command("frames " + frames);
	}

	// The letters a text view (aeUITextViewComponent) under the object `name` shows, one TextMesh each.
	private static string Text(string screen, string name)
	{
		Match block = Regex.Match(screen, "\n( *)" + Regex.Escape(name) + "\n((?:\\1 .*\n)*)");
		return string.Concat(Regex.Matches(block.Groups[2].Value, "\\[text \"(.*?)\"\\]").Select(letter => letter.Groups[1].Value));
	}

	// The scenario's record in AppAdvScenarioSkipLog: { index, skip }.
	private JsonNode SkipLog()
	{
		return JsonNode.Parse((string)m_game.Invoke("nortaRel.AppAdvScenarioSkipLog", "GetInstance").GetLogList().Serialize())[SCENARIO.ToString()];
	}

	[Fact]
	public void FirstLinesShowTheSpeakerAndTheUsersNamesAndTapsGoOnLineByLine()
	{
		Assert.Contains("loaded scene 'TestAdventureScene'", StartStage(100));
		string screen = m_game.Screen();
		Assert.Equal("ナギサ", Text(screen, "NameText"));
		Assert.StartsWith("こんにちは", Text(screen, "MainText"));
		Assert.NotEqual("こんにちは、山田さん。今日はいい天気ですね。", Text(screen, "MainText"));

		// a tap while the line is drawn shows all of it; the next goes on to the next line
		Tap(5);
		Assert.Equal("こんにちは、山田さん。今日はいい天気ですね。", Text(m_game.Screen(), "MainText"));
		Tap();
		screen = m_game.Screen();
		Assert.Equal("山田 太郎", Text(screen, "NameText"));
		Assert.Equal("はじめまして、太郎です。", Text(screen, "MainText"));
	}

	[Fact]
	public void TheChoiceBranchesToItsLabelAndTheEndGoesOnToTheStage()
	{
		StartStage();
		for (int i = 0; i < 5; i++) Tap();
		string screen = m_game.Screen();
		Assert.Contains("[text \"海\"]", screen);
		Assert.Contains("[text \"灯\"]", screen);

		m_game.Command("tap UIP_ADV_Choice(Clone)");
		m_game.Command("frames 60");
		Assert.Equal("……よし、決めた。", Text(m_game.Screen(), "MainText"));
		Tap();
		Assert.Equal("夜の海も、きっと待っていてくれます。", Text(m_game.Screen(), "MainText"));

		Assert.Contains("loaded scene 'GameScene'", Tap());
		Assert.Equal(0, (int)SkipLog()["skip"]);
	}

	[Fact]
	public void TheLogListsTheLinesShownAndTheScreenTakesNoTapWhileItIsOpen()
	{
		StartStage();
		Tap();
		Tap();
		m_game.Command("tap UIP_ADV_Log(Clone)/ShowButton");
		string screen = m_game.Command("frames 10") + m_game.Screen();
		MatchCollection rows = Regex.Matches(screen, "SpeakerName \\[label \"(.*)\"\\]\n *Speaks \\[label \"(.*)\"\\]");
		Assert.Equal(new[] { "ナギサ:こんにちは、山田さん。\\n今日はいい天気ですね。\\n", "山田 太郎:はじめまして、太郎です。\\n", "ナギサ:わっ、波が……！\\n" },
			rows.Select(row => row.Groups[1].Value + ":" + row.Groups[2].Value));

		Assert.Contains("nothing to tap at '___TapChecker'", Tap());
		m_game.Command("tap UIP_ADV_Log(Clone)/Log/CloseButton");
		Tap();
		Assert.Equal("太郎さん、どこへ行きましょうか？", Text(m_game.Screen(), "MainText"));
	}

	[Fact]
	public void SkipEndsTheSpecialScenarioBackToTheStageSelectAndOnlyTheFirstPlayIsRecorded()
	{
		// every drop of the first chapter's stages got: its special scenario opens (and the second chapter, listed first)
		foreach (int stage in new[] { 101, 102, 103 })
		{
			m_server.GetUser(1)["stage_progress"][stage.ToString()] = new JsonObject { ["area_id"] = 1, ["stage_id"] = stage, ["comp_item"] = 1,
				["drop_item_1"] = 1, ["drop_item_2"] = 1, ["drop_item_3"] = 1, ["drop_item_4"] = 1, ["status"] = 1 };
		}
		SaveNamesAndEnterStageSelect();
		for (int play = 0; play < 2; play++)
		{
			Tap("UIP_ChapterList(Clone)[1]/Button");
			Assert.Contains("loaded scene 'TestAdventureScene'", Tap("__StageSelectListSpecial/StartButton", 200));
			for (int i = 0; i < play; i++) Tap();
			m_game.Command("tap UIP_ADV_Skip(Clone)/Button");
			Assert.Contains("loaded scene 'UI_StageSelectScene'", m_game.Command("frames 30"));
			Assert.Equal(1, (int)SkipLog()["skip"]);
			Assert.Equal(1, (int)SkipLog()["index"]);
		}
	}

	[Fact]
	public void AScenarioTheServerLacksShowsTheErrorScenarioAndGoesOnToTheStage()
	{
		m_server.Data["master"]["stage"][0]["start_adv"] = SCENARIO + 1;
		StartStage();
		Assert.Equal("シナリオを読み込めませんでした。", Text(m_game.Screen(), "MainText"));
		Assert.Contains("loaded scene 'GameScene'", Tap());
	}
}

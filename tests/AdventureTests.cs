using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// J12: the story player (TestAdventureScene → AppAdventureScene) on the server stand-in's scenario 1001
// (bundle Scenario/scenario_1000), entered as the stage select enters it.
public class AdventureTests : GameTest
{
	private const int SCENARIO = 1001;
	private const string TAP = "tap ___TapChecker";

	// Logs in, saves the user's names as AppUserNameInputPopup does, and gives stage 101 the start scenario.
	private dynamic Login(int start_adv)
	{
		m_server.Data["master"]["stage"][0]["start_adv"] = start_adv;
		m_game.Command("tap UIP_Title(Clone)/Tap");
		m_game.Command("frames 100");
		m_game.Invoke("AppLocalUserData", "SetUserName", "太郎", "山田");
		return m_game.Invoke("AppStageSelectHelper", "GetInstance");
	}

	// Stage 101's start: what the stage select (AppStageSelectScene.OnStageSelect), the preparation
	// (AppStagePreparationHelper.InitializeSetting) and its stage start (AppStagePreparationScene.OnSuccess) call;
	// answers what the game printed in the frames after (by 200 the first line is drawn).
	private string StartStage(int start_adv, int frames = 200)
	{
		dynamic helper = Login(start_adv);
		foreach (dynamic stage in m_game.Invoke("AppMaster", "GetStages"))
		{
			if ((int)stage.GetId() == 101) helper.SetActiveData(stage);
		}
		helper.SetNextSceneName("GameScene");
		helper.SetADVID(helper.GetStartADVID());
		m_game.Invoke("aeSceneManager", "GetInstance").ChangeScene((string)helper.GetGameBeforeSceneName());
		return m_game.Command("frames " + frames);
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
		Assert.Contains("loaded scene 'TestAdventureScene'", StartStage(SCENARIO, 100));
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
		StartStage(SCENARIO);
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
		StartStage(SCENARIO);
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
		dynamic helper = Login(0);
		for (int play = 0; play < 2; play++)
		{
			// AppUIStageSelectHelper.OnSpecialStageSelect, then the button's scene change (the stage select shown
			// released the helper: the one of now)
			helper = m_game.Invoke("AppStageSelectHelper", "GetInstance");
			helper.SetNextSceneName("UI_StageSelectScene");
			helper.SetADVID(SCENARIO);
			helper.SetSpecialSenarioID(SCENARIO);
			m_game.Invoke("aeSceneManager", "GetInstance").ChangeScene("TestAdventureScene");
			m_game.Command("frames 200");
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
		StartStage(SCENARIO + 1);
		Assert.Equal("シナリオを読み込めませんでした。", Text(m_game.Screen(), "MainText"));
		Assert.Contains("loaded scene 'GameScene'", Tap());
	}
}

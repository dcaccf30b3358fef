/*
 * Enters the stage select from my page and checks the first chapter's listed stages with their New
 * or Clear state. It then starts a stage with too little stamina and checks the heal. The heal
 * uses a heal ticket, or one free stone when there are none, and refills stamina to its maximum.
 */
using System.Text.Json.Nodes;
using Xunit;

// The stage select from my page's Story button, and the stamina heal when a stage needs more stamina than is left.
public class StageSelectTests : StageTest
{
	[Fact]
	public void TheFirstChapterListsItsOpenStagesWithTheirState()
	{
		Assert.Contains("loaded scene 'UI_StageSelectScene'", EnterStageSelect());
		string chapters = m_game.Screen();
		Assert.Contains("ChapterTitle [label \"第1章 はじまりの海\"]", chapters);
		Assert.DoesNotContain("第2章", chapters);

		Tap("UIP_ChapterList(Clone)/Button");
		string stages = m_game.Screen();
		Assert.Contains("StageTitle [label \"岩場の洞窟\"]", stages);
		Assert.Contains("StageTitle [label \"はじまりの浜辺\"]", stages);
		Assert.DoesNotContain("灯台の下", stages);		// 103 opens when 102 is cleared
		// After the stage title the pattern skips to the Stamina line, then lazily to the
		// StageState node whose next line carries the New sprite.
		Assert.Matches("岩場の洞窟\"\\][^\\[]*Stamina(\\n.*)*?\\n *StageState\\n *New \\[sprite New\\]", stages);
		Assert.Matches("はじまりの浜辺\"\\][^\\[]*Stamina(\\n.*)*?\\n *StageState\\n *Clear \\[sprite Clear\\]", stages);
		Assert.Contains("StageTitle [label \"全アイテムコンプリートで\\nおまけシナリオ開放！\"]", stages);		// the special scenario: once all are complete
	}

	[Fact]
	public void AHealTicketRefillsTheStaminaThatTheStageNeeds()
	{
		SetStamina(2);
		StartFirstStage();
		Assert.Contains("Title [label \"スタミナが足りません\"]", m_game.Screen());

		string output = Tap("UIP_WinBtn_Red(Clone)", 60);
		JsonObject user = m_server.GetUser(1);
		Assert.Equal(2, (int)user["heal_ticket"]);
		Assert.Equal((int)user["stamina_max"], (int)user["stamina_current"]);
		Assert.Equal((int)user["stamina_max"], (int)m_game.Invoke("AppUser", "GetUser").GetCurrentStamina());
		Assert.Contains("loaded scene 'UI_StagePreparationScene'", output);
	}

	[Fact]
	public void WithoutHealTicketsTheHealTakesAFreeStone()
	{
		SetStamina(0);
		m_server.GetUser(1)["heal_ticket"] = 0;
		StartFirstStage();
		Assert.Contains("聖石を１個消費し", m_game.Screen());

		Tap("UIP_WinBtn_Red(Clone)", 60);
		JsonObject user = m_server.GetUser(1);
		// One free stone is spent while paid stones stay as they were.
		Assert.Equal(29, (int)user["free_stone"]);
		Assert.Equal(50, (int)user["stone"]);
		Assert.Equal((int)user["stamina_max"], (int)user["stamina_current"]);
	}
}

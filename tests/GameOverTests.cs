/*
 * Plays the first stage through the battle's pause, give-up, game over and continue, and checks
 * the server's user record (m_server.GetUser(1)) and the client's AppUser after each step. A
 * continue is paid with a continue ticket first, then with a stone, and with neither it leads to
 * the jewel purchase. While a continue is pending or taken, stage_play stays on the server; giving
 * up removes it.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;

// The battle's pause and give-up, the game over and its continue.
public class GameOverTests : StageTest
{
	[Fact]
	public void ThePauseStopsTheEnemiesAndGivingUpEndsTheStageWithoutRewards()
	{
		StartFirstStage();
		Tap("Start", 60);
		Battle("__AppEnemy(Clone)", false);

		Tap("UIP_Window_Pause(Clone)/PauseButton");
		string pause = m_game.Screen();
		Assert.Contains("SubTitle [label \"Chapter 1  1-2\\n岩場の洞窟\"]", pause);
		Assert.Contains("SkillValue [label \"攻撃力が1.5倍になる\"]", pause);
		// The enemies' positions are read while paused; 100 more frames must leave them equal.
		List<float[]> paused = EnemyPoints();
		m_game.Command("frames 100");
		Assert.Equal(paused, EnemyPoints());

		Tap("Window/Pause/ResumeButton", 100);
		// After the resume the first enemy must have moved.
		Assert.NotEqual(paused[0], EnemyPoints()[0]);

		Tap("UIP_Window_Pause(Clone)/PauseButton");
		Tap("Window/Pause/ExitButton");
		Tap("Window/Confirmation/ConfirmationYes", 200);
		string retire = m_game.Screen();
		Assert.Contains("UIP_game_GiveUp(Clone)", retire);
		Assert.Contains("Title [label \"あきらめました\"]", retire);

		string output = Tap("UIP_WinBtn_Red(Clone)", 100);
		Assert.Contains("loaded scene 'UI_StageSelectScene'", output);
		JsonObject user = m_server.GetUser(1);
		// The give-up leaves no stage in play and no progress entry for stage 102, and the
		// stamina, money and exp must equal the figures asserted here.
		Assert.Null(user["stage_play"]);
		Assert.Equal(18, (int)user["stamina_current"]);
		Assert.Equal(12000, (int)user["money"]);
		Assert.Equal(350, (int)user["exp"]);
		Assert.Null(user["stage_progress"]["102"]);
	}

	[Fact]
	public void AContinueTicketBringsTheHeroineBackAndTheStageCanStillBeCleared()
	{
		StartFirstStage();
		Tap("Start", 60);
		Battle("ゲームオーバー", false, 8000);
		string game_over = m_game.Screen();
		Assert.Contains("UIP_game_GameOver(Clone)", game_over);
		// The text shows 2 tickets held; the continue takes one, leaving 1 on the server and on
		// the client.
		Assert.Contains("MainText [label \"復活の雫を1個消費し、\\nリトライを行いますか？\\n\\n所持数 2個\\n\\nあきらめる場合、\\n入手したアイテムは失われます。\"]", game_over);

		Tap("UIP_WinBtn_Red(Clone)", 200);
		Assert.Equal(1, (int)m_server.GetUser(1)["continue_ticket"]);
		Assert.Equal(1, (int)m_game.Invoke("AppUser", "GetUser").GetContinueTicket());
		Assert.NotNull(m_server.GetUser(1)["stage_play"]);

		// The continued battle must reach the result without any exception, and stage 102 must
		// then be recorded with status 1.
		Assert.DoesNotContain("Exception", Battle("UIP_Ga_Result(Clone)"));
		Assert.Contains("loaded scene 'UI_StageSelectScene'", Result());
		Assert.Equal(1, (int)m_server.GetUser(1)["stage_progress"]["102"]["status"]);
	}

	[Fact]
	public void WithoutTicketsTheContinueTakesAStone()
	{
		m_server.GetUser(1)["continue_ticket"] = 0;
		StartFirstStage();
		Tap("Start", 60);
		Battle("ゲームオーバー", false, 8000);
		// The 80 shown is the 30 free and 50 paid stones; the continue takes one free stone,
		// leaving 29 free, 50 paid and 79 in all.
		Assert.Contains("MainText [label \"聖石を1個消費し、\\nリトライを行いますか？\\n\\n所持数 80個", m_game.Screen());

		Tap("UIP_WinBtn_Red(Clone)", 200);
		JsonObject user = m_server.GetUser(1);
		Assert.Equal(29, (int)user["free_stone"]);
		Assert.Equal(50, (int)user["stone"]);
		Assert.Equal(79, (int)m_game.Invoke("AppUser", "GetUser").GetAllStone());
		Assert.DoesNotContain("UIP_game_GameOver(Clone)", m_game.Screen());
	}

	// The jewel purchase has its own tests (PurchaseTests): this asserts only that the continue opens it.
	[Fact]
	public void WithoutTicketsOrStonesTheContinueOpensTheJewelPurchase()
	{
		JsonObject user = m_server.GetUser(1);
		user["continue_ticket"] = 0;
		user["stone"] = 0;
		user["free_stone"] = 0;
		StartFirstStage();
		Tap("Start", 60);
		Battle("ゲームオーバー", false, 8000);

		Tap("UIP_WinBtn_Red(Clone)", 100);
		string stone_less = m_game.Screen();
		Assert.Contains("Title [label \"聖石が足りません\"]", stone_less);
		Assert.Contains("MainText [label \"聖石を購入しますか？\"]", stone_less);

		Tap("UIP_WinBtn_Red(Clone)", 100);
		Assert.Contains("UIP_PurchasePopup(Clone)", m_game.Screen());
		// Opening the jewel purchase must keep the stage in play on the server.
		Assert.NotNull(m_server.GetUser(1)["stage_play"]);
	}
}

using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// The preparation's Start, the battle and its result.
public class BattleTests : StageTest
{
	[Fact]
	public void StartTakesTheStaminaAndTheBattleBringsTheStagesWaves()
	{
		Assert.Contains("loaded scene 'UI_StagePreparationScene'", StartFirstStage());

		string output = Tap("Start", 60);
		Assert.Contains("loaded scene 'GameScene'", output);
		JsonObject user = m_server.GetUser(1);
		Assert.Equal(23 - 5, (int)user["stamina_current"]);
		Assert.Equal(18, (int)m_game.Invoke("AppUser", "GetUser").GetCurrentStamina());
		JsonObject play = (JsonObject)user["stage_play"];
		Assert.Equal(102, (int)play["stage_id"]);

		dynamic stage = m_game.Invoke("AppStagePlayHelper", "GetInstance").GetStageData();
		Assert.Equal((int)play["reward_id"], (int)stage.GetRewardId());
		Assert.Equal(3, (int)stage.GetWaves().Length);
		Assert.Equal(6, (int)stage.GetWaveEnemies().Length);

		// the first wave: its skill roulette, then its two enemies come on, the second a second and a half after the first
		Battle("TapToStop", false);
		Assert.Empty(EnemyPoints());
		Battle("__AppEnemy(Clone)", false);
		Assert.Single(EnemyPoints());
		m_game.Command("frames 100");
		Assert.Equal(2, EnemyPoints().Count);
	}

	[Fact]
	public void ShootingEveryEnemyClearsTheStageAndTheResultAddsTheRewards()
	{
		StartFirstStage();
		Tap("Start", 60);
		string output = Battle("UIP_Ga_Result(Clone)");
		string result = m_game.Screen();
		Assert.DoesNotContain("Exception", output);
		Assert.Matches("\\n *Exp\\n *_AppAnchor\\n *0 \\[sprite num_0\\]\\n *00 \\[sprite num_8\\]\\n", result);					// 80 exp
		Assert.Matches("\\n *Num\\n *_AppAnchor\\n *0 \\[sprite num_0\\]\\n *00 \\[sprite num_0\\]\\n *000 \\[sprite num_2\\]\\n", result);	// 200 coins

		// 5 enemies of 10 exp and the last wave's big one of 30; the stage's 200 coins and as many for the full hp, 100 coins dropped; 10 points and 10 dropped;
		// a heal ticket and card 6 dropped; all four drops complete the stage: 5 stones
		JsonObject user = m_server.GetUser(1);
		Assert.Equal(350 + 80, (int)user["exp"]);
		Assert.Equal(12000 + 200 + 200 + 100, (int)user["money"]);
		Assert.Equal(300 + 10 + 10, (int)user["gacha_point"]);
		Assert.Equal(3 + 1, (int)user["heal_ticket"]);
		Assert.Equal(50 + 5, (int)user["stone"]);
		Assert.Contains(((JsonArray)user["cards"]), card => (int)card["master_id"] == 6);
		Assert.Equal(1, (int)user["stage_progress"]["102"]["status"]);
		Assert.Equal(1, (int)user["stage_progress"]["102"]["comp_item"]);
		Assert.Null(user["stage_play"]);

		output = Result();
		Assert.Contains("loaded scene 'UI_StageSelectScene'", output);
		dynamic client = m_game.Invoke("AppUser", "GetUser");
		Assert.Equal(12500, (int)client.GetMoney());
		Assert.Equal(430, (int)client.GetExp());
		Assert.Equal(55, (int)client.GetStone());

		// back in the chapter's list: the stage's complete bonus, then the cleared stage and the stage it opens
		string bonus = m_game.Screen();
		Assert.Contains("Title [label \"コンプリートボーナス\"]", bonus);
		Assert.Contains("MainText [label \"聖石 5 個\\n入手しました\"]", bonus);
		Dismiss();
		m_game.Command("frames 200");
		string stages = m_game.Screen();
		Assert.Contains("StageTitle [label \"灯台の下\"]", stages);
		Assert.Matches("岩場の洞窟\"\\][^\\[]*Stamina(\\n.*)*?\\n *StageState\\n *Clear \\[sprite Clear\\]", stages);
		Assert.Matches("岩場の洞窟.*(\\n.*)*?\\n *Drop1\\n *Icon(\\n.*)*?\\n *Drop2\\n *Icon(\\n.*)*?\\n *Drop3\\n *Icon(\\n.*)*?\\n *Drop4\\n *Icon"
			+ "(\\n.*)*?\\n *Comp\\n *Icon(\\n.*)*?StageNumber \\[label \"1-2\"\\]", stages);
	}

	// Clearing a stage opens every stage that names it as its release, and the stage select's list shows each of them.
	[Fact]
	public void ClearingAStageOpensEveryStageThatItReleases()
	{
		JsonNode second = ((JsonArray)m_server.Data["master"]["stage"]).First(stage => (int)stage["id"] == 201);
		second["area_id"] = 1;
		second["release_id"] = 102;		// as 103 has
		StartFirstStage();
		Tap("Start", 60);
		Battle("UIP_Ga_Result(Clone)");
		Result();
		Dismiss();
		m_game.Command("frames 300");
		string stages = m_game.Screen();
		Assert.Contains("StageTitle [label \"灯台の下\"]", stages);
		Assert.Contains("StageTitle [label \"夕暮れの港\"]", stages);
	}

	// The first wave's two enemies both drop an item: the two drops fly at once, each on its own object.
	[Fact]
	public void TwoItemsDroppedTogetherEachShowTheirOwnDrop()
	{
		StartFirstStage();
		Tap("Start", 60);
		int most = 0;
		for (int frames = 0; frames < 600; frames += 5)
		{
			Battle("UIP_Ga_Result(Clone)", true, 5);
			string screen = m_game.Screen();
			most = System.Math.Max(most, Regex.Matches(screen, "^UIP_DropItem\\(Clone\\)", RegexOptions.Multiline).Count);
		}
		Assert.Equal(2, most);
	}

	// The second battle of a run fetches its enemy again (the first one's result released the enemy assets).
	[Fact]
	public void TwoStagesInOneRunBothBringTheirEnemiesAndReachTheirResults()
	{
		StartFirstStage();
		Tap("Start", 60);
		Battle("UIP_Ga_Result(Clone)");
		Result();
		Dismiss();
		m_game.Command("frames 200");

		Tap("__aeScrollObject/UIP_StageList(Clone)/Animation/StartButton", 60);
		Tap("Start", 60);
		Assert.Equal(103, (int)m_server.GetUser(1)["stage_play"]["stage_id"]);
		Assert.DoesNotContain("Exception", Battle("__AppEnemy(Clone)", false, 300));
		Assert.NotEmpty(EnemyPoints());
		Assert.DoesNotContain("Exception", Battle("UIP_Ga_Result(Clone)"));
		Assert.Contains("loaded scene 'UI_StageSelectScene'", Result());
		Assert.Equal(1, (int)m_server.GetUser(1)["stage_progress"]["103"]["status"]);
	}

	[Fact]
	public void TheRouletteReadiesASkillThatAFlickOfItsWeaponRuns()
	{
		StartFirstStage();
		Tap("Start", 60);
		Battle("__AppEnemy(Clone)", false);

		// the roulette stopped on the first weapon (its SkillActive light is on): its card's skill, アタックアップ
		string screen = m_game.Screen();
		Match ready = Regex.Match(screen, "\\n *Weapon(\\d)\\n *Button\\n *SkillActive\\n(.*\\n)*? *Name \\[label \"([^\"]*)\"\\]");
		Assert.True(ready.Success);
		Assert.Equal("1", ready.Groups[1].Value);
		Assert.Equal("アタックアップ", ready.Groups[3].Value);
		Assert.DoesNotContain("sprite Num1_", screen);		// no damage yet

		// a tap on the readied weapon's button chooses it and leaves the skill readied (the skill reads the touch in Input)
		Assert.DoesNotContain("Exception", Tap("UIP_game_AttackBtn(Clone)/pos/Weapon1/Button", 10));
		Assert.Matches("Weapon1\\n *Button\\n *SkillActive", m_game.Screen());

		// a flick up from the weapon's button: the cut-in, then the skill is spent and hits an enemy (a damage number, with no shot)
		float[] button = BattleUIPoint("UIP_game_AttackBtn(Clone)/pos/Weapon1/Button");
		m_game.Command("drag " + button[0] + " " + button[1] + " " + button[0] + " " + (button[1] + 300));
		m_game.Command("frames 10");
		screen = m_game.Screen();
		Assert.Contains("SkillTitle [label \"アタックアップ\"]", screen);
		Assert.Contains("SkillNote [label \"攻撃力が1.5倍になる\"]", screen);
		for (int frames = 0; frames < 150 && !screen.Contains("sprite Num1_"); frames += 5) screen = m_game.Command("frames 5") + m_game.Screen();
		Assert.DoesNotMatch("Weapon1\\n *Button\\n *SkillActive", screen);
		Assert.Contains("sprite Num1_", screen);
	}

	[Fact]
	public void AShotTakesABulletThatTheWeaponReloads()
	{
		StartFirstStage();
		Tap("Start", 60);
		Battle("__AppEnemy(Clone)", false);
		Assert.Equal(11, Bullets(1));

		float[] enemy = EnemyPoints()[0];
		m_game.Command("touch " + enemy[0] + " " + enemy[1]);
		m_game.Command("frames 3");
		Assert.Equal(10, Bullets(1));
		m_game.Command("frames 30");
		Assert.Equal(11, Bullets(1));
	}

	// Weapon 2 (ポイズン, a machine gun) fires while a finger is held still on the enemy (the touch Stationary).
	[Fact]
	public void AHeldTouchWithTheMachineGunThrowsItsBulletsAndDamagesTheEnemy()
	{
		StartFirstStage();
		Tap("Start", 60);
		Battle("__AppEnemy(Clone)", false);
		Tap("UIP_game_AttackBtn(Clone)/pos/Weapon2/Button");
		Assert.Equal(10, Bullets(2));

		float[] enemy = EnemyPoints()[0];
		m_game.Command("drag " + string.Concat(Enumerable.Repeat(enemy[0] + " " + enemy[1] + " ", 15)));
		Assert.InRange(Bullets(2), 0, 9);
		Assert.Matches("__AppDamageObject\\n *_AppAnchor\\n *0 \\[sprite Num", m_game.Screen());		// a damage number
	}

	// The bullets a weapon's button shows (its Num digits: "1" the ones, "10" the tens, without a sprite under ten).
	private int Bullets(int weapon)
	{
		return Number(m_game.Screen(), "Weapon" + weapon);
	}
}

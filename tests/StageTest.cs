using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

// A test of the stages (stage select to game over): from the title through my page's Story button to the stage select.
public abstract class StageTest : GameTest
{
	// The user's stamina from now on (its recovery counted from the server's clock now).
	protected void SetStamina(int stamina)
	{
		JsonObject user = m_server.GetUser(1);
		user["stamina_current"] = stamina;
		// The recovery time is the server's clock now in its "yyyy-MM-dd HH:mm:ss" form, so no
		// recovery has built up and the game reads exactly `stamina`.
		user["stamina_recovery_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}

	// Logs in, closes what the first visit of my page opens and taps Story; answers what the game printed.
	protected string EnterStageSelect()
	{
		string output = Tap("UIP_Title(Clone)/Tap", 100) + Dismiss();
		return output + Tap("MyPage/Story/Button", 60);
	}

	// The stage select's first chapter, then the start of its newest open stage (the list's first row).
	protected string StartFirstStage()
	{
		string output = EnterStageSelect() + Tap("UIP_ChapterList(Clone)/Button");
		return output + Tap("__aeScrollObject/UIP_StageList(Clone)/Animation/StartButton", 60);
	}

	// Closes the notices, bonuses and first-visit tutorials that are open; answers what the game printed.
	protected string Dismiss()
	{
		string output = string.Empty;
		// The screen is read again after every tap because closing one window can open the next.
		// The loop returns only when neither a tutorial nor a red button shows, and a tutorial is
		// closed first.
		for (string screen = m_game.Screen(); ; screen = m_game.Screen())
		{
			if (screen.Contains("UIP_TutorialPopup(Clone)")) output += Tap("UIP_TutorialPopup(Clone)/CloseButton");
			else if (screen.Contains("UIP_WinBtn_Red(Clone)")) output += Tap("UIP_WinBtn_Red(Clone)");
			else return output;
		}
	}

	// The screen points where the wave's enemies are drawn: their bodies through the enemy camera, as a player sees them.
	protected List<float[]> EnemyPoints()
	{
		List<float[]> points = new List<float[]>();
		dynamic enemies = m_game.Invoke("UnityEngine.GameObject", "Find", "__AppStageObject/Cam_Prefab(Clone)/Locator_Camera/__AppEnemyObjects");
		// With no enemy container the list is empty, so `Battle` touches nothing.
		if (enemies == null) return points;
		for (int i = 0; i < enemies.transform.childCount; i++)
		{
			dynamic enemy = enemies.transform.GetChild(i);
			// Other children and inactive enemies are skipped; a hidden enemy gives no point to
			// touch.
			if (enemy.name != "__AppEnemy(Clone)" || !enemy.gameObject.activeInHierarchy) continue;
			// This uses the body's position rather than the enemy's root, projected through the
			// camera on the container.
			dynamic point = enemies.camera.WorldToScreenPoint(enemy.Find("__AppEnemy_Motion/E1_MOD_0_Model/LOD0/Body").position);
			points.Add(new float[] { point.x, point.y });
		}
		return points;
	}

	// The screen point of an object of the battle's UI (the layer of the pause window and the weapon buttons).
	protected float[] BattleUIPoint(string path)
	{
		string camera_path = "__aeUIGamePause/__aeUIGamePauseCamera2D";
		dynamic camera = m_game.Invoke("UnityEngine.GameObject", "Find", camera_path).camera;
		dynamic target = m_game.Invoke("UnityEngine.GameObject", "Find", camera_path + "/__aeAnchor/__aeUIGamePausePanel/" + path);
		dynamic point = camera.WorldToScreenPoint(target.transform.position);
		return new float[] { point.x, point.y };
	}

	// Plays the battle as a player does until `until` shows on the screen: stops the skill roulette, closes the
	// tutorials and, when `shoot`, shoots at every enemy in sight. Answers what the game printed.
	protected string Battle(string until, bool shoot = true, int max_frames = 3000)
	{
		string output = string.Empty;
		// Each pass advances 5 frames. If `until` never shows, the loop ends at `max_frames`
		// without failing, so the caller has to check the output or the screen.
		for (int frames = 0; frames < max_frames; frames += 5)
		{
			string screen = m_game.Screen();
			if (screen.Contains(until)) break;
			if (screen.Contains("TapToStop")) output += m_game.Command("tap UIP_Roulette(Clone)");
			if (screen.Contains("UIP_TutorialPopup(Clone)")) output += m_game.Command("tap UIP_TutorialPopup(Clone)/CloseButton");
			if (shoot) foreach (float[] point in EnemyPoints()) output += m_game.Command("touch " + point[0] + " " + point[1]);
			output += m_game.Command("frames 5");
		}
		return output;
	}

	// Taps the result's OK button as it shows (next to the exp and coins, next to the drops, back), until the stage select.
	protected string Result()
	{
		string output = string.Empty;
		// At most 40 taps; the loop stops once the tap output shows the stage select loading.
		for (int i = 0; i < 40 && !output.Contains("loaded scene 'UI_StageSelectScene'"); i++)
		{
			if (m_game.Screen().Contains("UIP_WinBtn_Red(Clone)")) output += Tap("UIP_WinBtn_Red(Clone)");
			else output += Tap("UIP_Ga_Result(Clone)/OK/Button", 60);
		}
		return output;
	}

	protected string Tap(string path, int frames = 30)
	{
		return m_game.Command("tap " + path) + m_game.Command("frames " + frames);
	}
}

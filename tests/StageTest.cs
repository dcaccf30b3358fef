using System;
using System.Text.Json.Nodes;

// A test of the stages (J7-J11): from the title through my page's Story button to the stage select.
public abstract class StageTest : GameTest
{
	// The user's stamina from now on (its recovery counted from the server's clock now).
	protected void SetStamina(int stamina)
	{
		JsonObject user = m_server.GetUser(1);
		user["stamina_current"] = stamina;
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
		for (string screen = m_game.Screen(); ; screen = m_game.Screen())
		{
			if (screen.Contains("UIP_TutorialPopup(Clone)")) output += Tap("UIP_TutorialPopup(Clone)/CloseButton");
			else if (screen.Contains("UIP_WinBtn_Red(Clone)")) output += Tap("UIP_WinBtn_Red(Clone)");
			else return output;
		}
	}

	protected string Tap(string path, int frames = 30)
	{
		return m_game.Command("tap " + path) + m_game.Command("frames " + frames);
	}
}

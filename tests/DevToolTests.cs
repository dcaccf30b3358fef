using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// The dev tools: the viewer (ViewerScene), the gacha effect tester (GachaEffectTestScene) and the gacha UI tester
// (GachaUITestScene, TestGachaUICompornent), loaded through the Player's scene table; their OnGUI buttons pressed by label.
public class DevToolTests : GameTest
{
	private dynamic Find(string name) { return m_game.Invoke("UnityEngine.GameObject", "Find", name); }

	[Fact]
	public void TheViewerPlaysTheMotionAndFaceChosenFromItsData()
	{
		Assert.Contains("loaded scene 'ViewerScene'", m_game.Command("scene ViewerScene"));
		m_game.Command("frames 100");
		foreach (string label in new[] { "Model", "Idling", "C1_MOT_105", "C1_FACE_101" }) m_game.Command("gui " + label);
		m_game.Command("frames 10");

		dynamic clips = Find("C1_MOD_201").GetComponent("Animator").runtimeAnimatorController.clips;
		// The motion is checked on the Animator's override controller, where one clip pair must
		// override with C1_MOT_105. The face is looked up as a legacy Animation clip on another
		// model object.
		Assert.Contains("C1_MOT_105", ((object[])clips).Select(pair => (string)((dynamic)pair).overrideClip.name));
		Assert.NotNull(Find("C1_MOD_0").GetComponent("Animation").GetClip("C1_FACE_101"));
	}

	[Fact]
	public void TheGachaEffectTesterThrowsACardOfTheRarityPressedAndPlaysItsSequence()
	{
		Assert.Contains("loaded scene 'GachaEffectTestScene'", m_game.Command("scene GachaEffectTestScene"));
		m_game.Command("frames 200");
		m_game.Command("gui SuperRare");
		m_game.Command("frames 30");
		Assert.Equal("Flame_SR", (string)Find("UIP_GachaEffectUI").transform.Find("Flame").GetComponent("UISprite").spriteName);
		Assert.Contains("TimeLine\n    SuperRare\n", m_game.Screen());
	}

	[Fact]
	public void TheGachaUITesterDrawsOnTheServerAndShowsTheDrawInTheEffect()
	{
		JsonObject user = m_server.GetUser(1);
		int points = (int)user["gacha_point"], cards = user["cards"].AsArray().Count;
		m_game.Command("tap UIP_Title(Clone)/Tap");
		m_game.Command("frames 100");
		m_game.Command("scene GachaUITestScene");
		m_game.Command("frames 30");
		m_game.Command("gui 1回");
		Assert.Contains("loaded scene 'UI_GachaEffectScene'", m_game.Command("frames 200"));

		// Skipping the cards held before the draw leaves the new card, and Single fails if there
		// is none or more than one.
		JsonNode card = user["cards"].AsArray().Skip(cards).Single();
		// One draw costs the first gacha master's use_count in gacha points.
		Assert.Equal(points - (int)m_server.Data["master"]["gacha"][0]["use_count"], (int)user["gacha_point"]);
		Assert.NotNull(m_game.Invoke("AppUserCardManager", "GetInstance").GetCardData((int)card["id"]));
	}
}

/*
 * Loads scenario 1001 the way the story player does and checks the parsed blocks. It looks at the
 * ordered command list with each command's keyed values, the speaker, the mouth-moving character,
 * and the text parts grouped by tag type. A second test feeds single lines to a fresh block to see
 * which ones are refused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The scenario parsers on the server's scenario 1001: nortaRel.AppAdvScenario loads it as the story player does
// and cuts it into blocks (AppAdvBlockData: comments skipped, $: labels, *: commands by AppAdvCommandAnalyzer, 【name】:mouth
// by AppAdvNameAnalyzer, text tags by AppAdvTextAnalyzer).
public class ScenarioParserTests : GameTest
{
	private dynamic Load()
	{
		// Which scenario LoadScenerioFile reads comes from this ADV ID, so it must be set first.
		m_game.Invoke("AppStageSelectHelper", "GetInstance").SetADVID(1001);
		dynamic scenario = m_game.New("nortaRel.AppAdvScenario");
		scenario.LoadScenerioFile();
		// Loading completes over frames, so HasLoadScenarioFile only holds after these 30.
		m_game.Command("frames 30");
		Assert.True((bool)scenario.HasLoadScenarioFile());
		return scenario;
	}

	// The block's commands (type and values by key), in order.
	private static List<Dictionary<string, string>> Commands(object block)
	{
		// Each command is a dictionary whose "type" key names the command and whose other keys
		// hold its values.
		return ((IEnumerable)((dynamic)block).GetCommandList()).Cast<Dictionary<string, string>>().ToList();
	}

	private static Dictionary<string, string> Command(object block, string type)
	{
		return Commands(block).Single(command => command["type"] == type);
	}

	// The block's text parts of that type (AppAdvTextAnalyzer.eTextType).
	private static IEnumerable<Hashtable> Tagged(object block, string type)
	{
		// Text parts are Hashtables whose "type" is compared through ToString, so names such as
		// Wait or NormalText match.
		return ((IEnumerable)((dynamic)block).GetTextData()).Cast<Hashtable>().Where(text => text["type"].ToString() == type);
	}

	[Fact]
	public void TheFirstBlockHoldsItsCommandsSpeakerAndTaggedTextAndALabelAnchorsItsBlock()
	{
		dynamic scenario = Load();
		object block = scenario.GetBlockData(0);
		Assert.Equal(new[] { "START", "TIME_ZONE", "BG", "BGM", "CHARA", "MODEL", "CAMERA", "FADE_IN", "TITLE", "WINDOW" }, Commands(block).Select(command => command["type"]));
		Dictionary<string, string> chara = Command(block, "CHARA");
		Assert.Equal(new[] { "nagisa", "C4_HED_0", "C4_BDY_0", "C4_WET_0", "180" }, new[] { chara["name"], chara["headfile"], chara["bodyfile"], chara["waterfile"], chara["roty"] });
		Assert.Equal("Etc", Command(block, "MODEL")["modeltype"]);
		Assert.Equal("ナギサ", (string)((dynamic)block).GetName());
		Assert.Equal("nagisa", (string)((dynamic)block).GetMouseMoveCharacterName());
		Assert.Equal("0.3", Tagged(block, "Wait").Single()["wait"]);
		Hashtable color = Tagged(block, "ColorStart").Single();
		Assert.Equal(new[] { "0", "128", "255" }, new[] { color["color_r"], color["color_g"], color["color_b"] });
		Assert.Single(Tagged(block, "ColorEnd"));

		// GetBlockData without an index then answers the block at the label "sea".
		scenario.SetScenarioAnchor("sea");
		block = scenario.GetBlockData();
		Dictionary<string, string> camera = Command(block, "CAMERA");
		Assert.Equal(new[] { "20", "inout", "0.5" }, new[] { camera["posy"], camera["mode"], camera["time"] });
		Assert.Equal("gull", Command(block, "ACTIVE")["name"]);
		Assert.Equal("夜の海も、きっと待っていてくれます。\n", string.Concat(Tagged(block, "NormalText").Select(text => (string)text["text"])));
	}

	[Fact]
	public void ACommandOfAnUnknownFormOrAnUnknownTagRefusesItsLine()
	{
		object block = m_game.New("nortaRel.AppAdvBlockData");
		dynamic lines = block;
		// A CHARA with two values where the scenario's carried five, an unknown command and an
		// unknown tag each make AddData answer false, so only BGM_STOP() is kept.
		Assert.False((bool)lines.AddData("*:CHARA(nagisa,C4_HED_0)"));
		Assert.False((bool)lines.AddData("*:SHAKE(1)"));
		Assert.False((bool)lines.AddData("<ruby=umi>海</ruby>"));
		Assert.True((bool)lines.AddData("*:BGM_STOP()"));
		Assert.Equal("BGM_STOP", Commands(block).Single()["type"]);
	}
}

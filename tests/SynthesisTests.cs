using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Card synthesis: the synthesis top, the base and material lists, the result.
public class SynthesisTests : CardTest
{
	// From the card top to the synthesis top with the base card and the materials picked; answers what the game printed.
	private string PickBaseAndMaterials(int base_id, params int[] material_ids)
	{
		string output = Enter("Synthesis") + Tap("BaseCard/Button", 60) + TapRowOf(base_id, 60);
		output += Tap("MaterialList/__aeScrollObject", 60);
		foreach (int id in material_ids) output += TapRowOf(id, 10);
		return output + Tap("Deside/Button", 60);
	}

	[Fact]
	public void ASynthesisAddsTheMaterialsExpToTheBaseAndRaisesItsLevelByTheExpTable()
	{
		// 104 (R, another attack type) and 106 (N, a material of the base's attack type) into 101 (level 5, 500 exp)
		JsonNode config = m_server.Data["config"];
		// The R material gives its value as is. The N material shares the base's attack type, so
		// it gets both bonuses, with integer division after the multiply (for example 100 × (100 +
		// 20 + 30) / 100 = 150).
		int gain = (int)config["enhance_rarity_r_value"]
			+ (int)config["enhance_rarity_n_value"] * (100 + (int)config["enhance_wp_bonus_mag"] + (int)config["enhance_m_bonus_mag"]) / 100;
		int exp = (int)Card(101)["exp"] + gain;
		// The level is read from the first row whose exp exceeds the new total. First throws if no
		// row does, so the total must stay below the last row.
		int level = (int)m_server.Data["master_bundle"]["card_exp"].AsArray().First(row => (int)row["exp"] > exp)["level"];
		// The cost uses the base's level before the synthesis: level × enhance_fix_value_1 × 2.
		int money = (int)User["money"] - (int)Card(101)["level"] * (int)config["enhance_fix_value_1"] * 2;
		PickBaseAndMaterials(101, 104, 106);
		Assert.Equal(gain, Digits(Block(m_game.Screen(), "BaseInfo/Num")));
		Assert.Equal(level, Digits(Block(m_game.Screen(), "BaseInfo/NewLevel")));
		Tap("Contents/SynthesisButton");
		Assert.Contains("loaded scene 'UI_CardSynthesisResultScene'", Tap("UIP_WinBtn_Red(Clone)", 60));

		Assert.Equal(exp, (int)Card(101)["exp"]);
		Assert.Equal(level, (int)Card(101)["level"]);
		Assert.Equal(money, (int)User["money"]);
		Assert.Null(Card(104));
		Assert.Null(Card(106));
		Assert.Equal(level, (int)m_game.Invoke("AppUserCardManager", "GetInstance").GetCardData(101).GetLevel());
		m_game.Command("frames 200");
		Assert.Equal(level, Digits(Block(m_game.Screen(), "Infomation/After/Level")));
		Assert.Contains("loaded scene 'UI_CardSynthesisTopScene'", Tap("Back/Button", 60));
	}

	// A base card with the exp table's last row of exp: the synthesis top shows its level after the materials.
	[Fact]
	public void ABaseCardAtTheExpTablesLastRowShowsItsLevel()
	{
		// Exp at the last row leaves no row above it; the shown level must still be level_max,
		// with no exception.
		Card(101)["exp"] = (int)m_server.Data["master_bundle"]["card_exp"].AsArray().Last()["exp"];
		string output = PickBaseAndMaterials(101, 106);
		Assert.DoesNotContain("Exception", output);
		Assert.Equal((int)Master(101)["level_max"], Digits(Block(m_game.Screen(), "BaseInfo/NewLevel")));
	}

	[Fact]
	public void ASynthesisThatCostsMoreThanTheUserHasIsNotSent()
	{
		// 999 is one coin short of the 1000 this synthesis costs.
		User["money"] = 999;		// the synthesis costs 5 x 100 x 2
		PickBaseAndMaterials(101, 104, 106);
		Tap("Contents/SynthesisButton");
		Tap("UIP_WinBtn_Red(Clone)");
		Assert.Contains("Title [label \"コインが足りません\"]", m_game.Screen());
		Assert.NotNull(Card(104));
		Assert.Equal(5, (int)Card(101)["level"]);
	}
}

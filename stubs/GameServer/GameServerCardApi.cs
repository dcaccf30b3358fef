// The game-server stand-in (not the real server): the card API paths (deck, lock, sell, synthesis,
// card slots), one handler method each, registered by RegisterCardHandlers. The user's cards are
// data.json's users[].cards: { id, master_id, level, exp, expanded_count, protected }; the card
// masters are master_bundle.cards and master_bundle.card_exp; the sell and synthesis values are
// in config (cell_*, enhance_*), as "login" answers them to the client; the card slots' price and
// count are master.card_possession_shop, which "login" answers too.
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private const string BAD_REQUEST = "E1002";

	private void RegisterCardHandlers()
	{
		Add("deck/change", DeckChange, true);
		Add("card/update", CardUpdate, true);
		Add("card/sell", CardSell, true);
		Add("enhancement/proc", EnhancementProc, true);
		Add("shop/buyCardPossession", BuyCardPossession, true);
	}

	// index, decks ("id,id,id": three different cards of the user) => the deck is stored
	private JsonObject DeckChange(Request request)
	{
		JsonObject user = request.USER;
		List<JsonObject> cards = UserCards(user, request.Get("decks"));
		if (cards.Count != 3) throw new ApiError(BAD_REQUEST, "a deck holds three cards");
		JsonObject deck = new JsonObject();
		for (int i = 0; i < cards.Count; i++) deck["deck_" + (i + 1)] = ToInt(cards[i]["id"]);
		JsonObject decks = user["decks"] as JsonObject;
		if (decks == null) user["decks"] = decks = new JsonObject();
		decks[(request.Get("index") ?? "1")] = deck;
		return null;
	}

	// lock, unlock (a card id each, or empty) => the card is protected (its lock keeps it from being sold or used up) or no longer
	private JsonObject CardUpdate(Request request)
	{
		foreach (string key in new[] { "lock", "unlock" })
		{
			if (string.IsNullOrEmpty(request.Get(key))) continue;
			foreach (JsonObject card in UserCards(request.USER, request.Get(key))) card["protected"] = key == "lock" ? 1 : 0;
		}
		return null;
	}

	// the config keys of the sell value of a card of each rarity (AppSkillDataHelper.eReality N, R, SR = 1, 2, 3)
	private static readonly string[] SELL_VALUE_KEYS = { null, "cell_rarity_n_value", "cell_rarity_r_value", "cell_rarity_sr_value" };

	// cards ("id,id,...": the user's, neither locked nor in a deck) => money, sells [ { id } ]; each card adds its rarity's
	// sell value and its exp / cell_exp_mag_rate (up to max_money) and leaves the user
	private JsonObject CardSell(Request request)
	{
		JsonObject user = request.USER;
		JsonObject config = Section("config");
		List<JsonObject> cards = UserCards(user, request.Get("cards"));
		JsonArray sells = new JsonArray();
		int money = ToInt(user["money"]);
		foreach (JsonObject card in cards)
		{
			if (ToInt(card["protected"]) != 0 || InDeck(user, ToInt(card["id"]))) throw new ApiError(BAD_REQUEST, "a locked or deck card is not sold");
			money += ToInt(config[SELL_VALUE_KEYS[ToInt(CardMaster(card)["rarity"])]]) + ToInt(card["exp"]) / ToInt(config["cell_exp_mag_rate"]);
			sells.Add(new JsonObject { ["id"] = ToInt(card["id"]) });
		}
		foreach (JsonObject card in cards) ((JsonArray)user["cards"]).Remove(card);
		user["money"] = System.Math.Min(money, ToInt(config["max_money"]));
		return new JsonObject { ["money"] = ToInt(user["money"]), ["sells"] = sells };
	}

	// the config keys of the synthesis value of a material of each rarity
	private static readonly string[] SYNTHESIS_VALUE_KEYS = { null, "enhance_rarity_n_value", "enhance_rarity_r_value", "enhance_rarity_sr_value" };
	// the attack type of a material that matches every base (AppSkillDataHelper.eBubleAttackType.ALL)
	private const int ANY_ATTACK_TYPE = 99;
	private const int LEVELS_PER_EXPANSION = 5;

	// base, mats ("id,id,...": the user's, neither locked nor in a deck nor the base) => money, consumed_materials [ id ],
	// base { id, master_id, level, exp, expanded_count, protected }, great_success (0: a normal success); the synthesis costs
	// the base's level x enhance_fix_value_1 per material; each material gives (its rarity's value + its exp / enhance_exp_mag_rate)
	// x (100 + the attack type bonus (+ the material bonus) + the same card bonus) / 100 exp, and each of the base's own card
	// raises its level limit by 5 (up to expandable_count times); the base's level follows the card exp table up to that limit.
	// The exp the client sends (its own preview) is not taken: the server counts it.
	private JsonObject EnhancementProc(Request request)
	{
		JsonObject user = request.USER;
		JsonObject config = Section("config");
		JsonObject base_card = UserCards(user, request.Get("base"))[0];
		JsonObject base_master = CardMaster(base_card);
		List<JsonObject> materials = UserCards(user, request.Get("mats"));
		int money = ToInt(user["money"]) - ToInt(base_card["level"]) * ToInt(config["enhance_fix_value_1"]) * materials.Count;
		if (money < 0) throw new ApiError(BAD_REQUEST, "not enough money");

		int exp = 0, expanded = ToInt(base_card["expanded_count"]);
		JsonArray consumed = new JsonArray();
		foreach (JsonObject material in materials)
		{
			JsonObject master = CardMaster(material);
			if (material == base_card || ToInt(material["protected"]) != 0 || InDeck(user, ToInt(material["id"]))) throw new ApiError(BAD_REQUEST, "a locked, deck or base card is not used up");
			int bonus = 100;
			if (ToInt(master["attack_type"]) == ANY_ATTACK_TYPE || ToInt(master["attack_type"]) == ToInt(base_master["attack_type"]))
			{
				bonus += ToInt(config["enhance_wp_bonus_mag"]) + (ToInt(master["material"]) == 1 ? ToInt(config["enhance_m_bonus_mag"]) : 0);
			}
			if (ToInt(master["id"]) == ToInt(base_master["id"]))
			{
				bonus += ToInt(config["enhance_same_card_bonus_mag"]);
				if (expanded < ToInt(base_master["expandable_count"])) expanded++;
			}
			exp += (ToInt(config[SYNTHESIS_VALUE_KEYS[ToInt(master["rarity"])]]) + ToInt(material["exp"]) / ToInt(config["enhance_exp_mag_rate"])) * bonus / 100;
			consumed.Add(ToInt(material["id"]));
		}
		foreach (JsonObject material in materials) ((JsonArray)user["cards"]).Remove(material);

		GrowCard(base_card, base_master, ToInt(base_card["exp"]) + exp, expanded);
		user["money"] = money;
		return new JsonObject { ["money"] = money, ["consumed_materials"] = consumed, ["base"] = base_card.DeepClone(), ["great_success"] = 0 };
	}

	// => stone, free_stone, card_possession_max: master.card_possession_shop's count of card slots more (up to max_card_count)
	// for its price in stones, the free stones taken first
	private JsonObject BuyCardPossession(Request request)
	{
		JsonObject user = request.USER;
		JsonNode shop = Section("master")["card_possession_shop"];
		int price = ToInt(shop["price"]), max = ToInt(Section("config")["max_card_count"]);
		int possession = ToInt(user["card_possession_max"]), free_stone = ToInt(user["free_stone"]), stone = ToInt(user["stone"]);
		if (possession >= max) throw new ApiError(BAD_REQUEST, "no more card slots");
		if (free_stone + stone < price) throw new ApiError(BAD_REQUEST, "not enough stones");
		int from_free = System.Math.Min(free_stone, price);
		user["free_stone"] = free_stone - from_free;
		user["stone"] = stone - (price - from_free);
		user["card_possession_max"] = System.Math.Min(possession + ToInt(shop["count"]), max);
		return new JsonObject { ["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]), ["card_possession_max"] = ToInt(user["card_possession_max"]) };
	}

	// A card's new exp and expansions; its level follows the card exp table up to its level limit (level_max, raised by 5 per
	// expansion, at most level_limit), where its exp stops.
	private void GrowCard(JsonObject card, JsonObject master, int exp, int expanded)
	{
		int level_max = System.Math.Min(ToInt(master["level_max"]) + expanded * LEVELS_PER_EXPANSION, ToInt(master["level_limit"]));
		int level = LevelOfExp(exp);
		if (level > level_max)
		{
			level = level_max;
			exp = LevelUpExp(level_max - 1);
		}
		card["exp"] = exp;
		card["level"] = level;
		card["expanded_count"] = expanded;
	}

	// The card exp table (master_bundle.card_exp) as the client reads it: a level's row holds the total exp that ends the level.
	private int LevelOfExp(int exp)
	{
		JsonArray table = (JsonArray)Section("master_bundle")["card_exp"];
		foreach (JsonNode row in table)
		{
			if (ToInt(row["exp"]) > exp) return ToInt(row["level"]);
		}
		return ToInt(table[table.Count - 1]["level"]);
	}

	private int LevelUpExp(int level)
	{
		foreach (JsonNode row in (JsonArray)Section("master_bundle")["card_exp"])
		{
			if (ToInt(row["level"]) == level) return ToInt(row["exp"]);
		}
		return 0;
	}

	private JsonObject CardMaster(JsonObject card)
	{
		foreach (JsonNode master in Section("master_bundle")["cards"] as JsonArray)
		{
			if (ToInt(master["id"]) == ToInt(card["master_id"])) return (JsonObject)master;
		}
		throw new ApiError(BAD_REQUEST, "no card master " + card["master_id"]);
	}

	private static bool InDeck(JsonObject user, int card_id)
	{
		foreach (KeyValuePair<string, JsonNode> deck in user["decks"] as JsonObject ?? new JsonObject())
		{
			foreach (KeyValuePair<string, JsonNode> slot in (JsonObject)deck.Value)
			{
				if (ToInt(slot.Value) == card_id) return true;
			}
		}
		return false;
	}

	// The user's cards named by a list of ids ("id,id,..."), in its order; an id the user does not have, or one named twice, is refused.
	private static List<JsonObject> UserCards(JsonObject user, string ids)
	{
		List<JsonObject> found = new List<JsonObject>();
		foreach (string id_text in (ids ?? string.Empty).Split(','))
		{
			JsonObject card = null;
			foreach (JsonNode entry in user["cards"] as JsonArray ?? new JsonArray())
			{
				if (ToInt(entry["id"]).ToString() == id_text.Trim()) card = (JsonObject)entry;
			}
			if (card == null || found.Contains(card)) throw new ApiError(BAD_REQUEST, "not the user's card: " + id_text);
			found.Add(card);
		}
		return found;
	}
}

// The game-server stand-in (not the real server): the card API paths (deck, lock, sell, synthesis,
// card slots), one handler method each, registered by RegisterCardHandlers. The user's cards are
// data.json's users[].cards: { id, master_id, level, exp, expanded_count, protected }; the card
// masters are master_bundle.cards and master_bundle.card_exp; the sell and synthesis values are
// in config (cell_*, enhance_*), as "login" answers them to the client.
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

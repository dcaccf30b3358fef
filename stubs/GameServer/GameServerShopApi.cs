// The game-server stand-in (not the real server): the gacha, shop and jewel purchase API paths, one
// handler method each, registered by RegisterShopHandlers. The gachas are data.json's master.gacha
// (as the client reads them: category_id 1 draws for gacha points, 2 for stones or a ticket) and the
// cards each one draws from are the server's own master.gacha_card_list { "<gacha id>": [card master ids] }.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private const string GACHA_ENDED = "E0067";		// the gacha is no longer drawn: the client asks Gacha/update and builds its list again
	private const int GACHA_FREE = 1;
	private const int GACHA_PAY = 2;
	// the card rarities (AppSkillDataHelper.eReality N, R, SR) and the gacha's rate of each
	private static readonly string[] RARITY_RATE_KEYS = { null, "n_card_percent", "r_card_percent", "sr_card_percent" };

	private readonly Random m_gacha_random = new Random(1);		// the draws, the same in every run

	private void RegisterShopHandlers()
	{
		Add("Gacha/update", GachaUpdate, true);
		Add("gacha/free", GachaFree, true);
		Add("gacha/pay", GachaPay, true);
	}

	// => gacha
	private JsonObject GachaUpdate(Request request)
	{
		return new JsonObject { ["gacha"] = Clone(Section("master")["gacha"]) };
	}

	// gacha_id, free, count => gacha_point, item [ { data (the card), is_new } ]: count draws (up to the gacha's limit_count)
	// for use_count gacha points each
	private JsonObject GachaFree(Request request)
	{
		JsonObject user = request.USER;
		JsonNode gacha = Gacha(ToInt(request.Get("gacha_id")), GACHA_FREE);
		int count = ToInt(request.Get("count")), points = ToInt(user["gacha_point"]) - count * ToInt(gacha["use_count"]);
		if (count < 1 || count > ToInt(gacha["limit_count"])) throw new ApiError(BAD_REQUEST, "not a count this gacha draws");
		if (points < 0) throw new ApiError(BAD_REQUEST, "not enough gacha points");
		user["gacha_point"] = points;
		return new JsonObject { ["gacha_point"] = points, ["item"] = Draw(user, gacha, count) };
	}

	// gacha_id, ticket (1: a gacha ticket, 0: use_count stones, the free stones first) => gacha_ticket, free_stone, stone,
	// item [ { data, is_new } ]: one draw
	private JsonObject GachaPay(Request request)
	{
		JsonObject user = request.USER;
		JsonNode gacha = Gacha(ToInt(request.Get("gacha_id")), GACHA_PAY);
		if (ToInt(request.Get("ticket")) == 1)
		{
			if (ToInt(gacha["use_ticket"]) != 1 || ToInt(user["gacha_ticket"]) < 1) throw new ApiError(BAD_REQUEST, "no gacha ticket for this gacha");
			user["gacha_ticket"] = ToInt(user["gacha_ticket"]) - 1;
		}
		else
		{
			TakeStones(user, ToInt(gacha["use_count"]));
		}
		JsonArray item = Draw(user, gacha, 1);
		return new JsonObject { ["gacha_ticket"] = ToInt(user["gacha_ticket"]), ["free_stone"] = ToInt(user["free_stone"]), ["stone"] = ToInt(user["stone"]), ["item"] = item };
	}

	// The gacha of that id and category that is drawn now.
	private JsonNode Gacha(int gacha_id, int category_id)
	{
		DateTime now = DateTime.Parse(ServerTime());
		foreach (JsonNode gacha in Section("master")["gacha"] as JsonArray ?? new JsonArray())
		{
			if (ToInt(gacha["id"]) != gacha_id || ToInt(gacha["category_id"]) != category_id) continue;
			if (DateTime.Parse((string)gacha["start_date"]) < now && DateTime.Parse((string)gacha["end_date"]) > now) return gacha;
		}
		throw new ApiError(GACHA_ENDED, "no such gacha now");
	}

	// count cards from the gacha's card list: each draw picks a rarity by the gacha's rates (of the rarities its list holds),
	// then one of the list's cards of that rarity; a card is new when the user never had its master
	private JsonArray Draw(JsonObject user, JsonNode gacha, int count)
	{
		List<JsonObject>[] by_rarity = { null, new List<JsonObject>(), new List<JsonObject>(), new List<JsonObject>() };
		foreach (JsonNode card_id in Section("master")["gacha_card_list"][ToInt(gacha["id"]).ToString()] as JsonArray ?? new JsonArray())
		{
			JsonObject master = CardMaster(new JsonObject { ["master_id"] = ToInt(card_id) });
			by_rarity[ToInt(master["rarity"])].Add(master);
		}
		double total = 0;
		for (int rarity = 1; rarity < by_rarity.Length; rarity++) total += by_rarity[rarity].Count > 0 ? (double)gacha[RARITY_RATE_KEYS[rarity]] : 0;
		if (total <= 0) throw new ApiError(BAD_REQUEST, "the gacha draws no card");

		JsonArray items = new JsonArray();
		for (int i = 0; i < count; i++)
		{
			double roll = m_gacha_random.NextDouble() * total;
			int rarity = 1;
			for (; rarity < by_rarity.Length - 1; rarity++)
			{
				double rate = by_rarity[rarity].Count > 0 ? (double)gacha[RARITY_RATE_KEYS[rarity]] : 0;
				if (roll < rate) break;
				roll -= rate;
			}
			while (by_rarity[rarity].Count == 0) rarity--;
			List<JsonObject> cards = by_rarity[rarity];
			int master_id = ToInt(cards[m_gacha_random.Next(cards.Count)]["id"]);
			bool is_new = (user["card_have_history"] as JsonObject ?? new JsonObject())[master_id.ToString()] == null;
			items.Add(new JsonObject { ["data"] = AddCard(user, master_id), ["is_new"] = is_new ? 1 : 0 });
		}
		return items;
	}

	// Takes a price in stones, the free stones first.
	private static void TakeStones(JsonObject user, int price)
	{
		int free_stone = ToInt(user["free_stone"]), stone = ToInt(user["stone"]);
		if (free_stone + stone < price) throw new ApiError(BAD_REQUEST, "not enough stones");
		int from_free = Math.Min(free_stone, price);
		user["free_stone"] = free_stone - from_free;
		user["stone"] = stone - (price - from_free);
	}
}

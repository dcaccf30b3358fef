// The game-server stand-in (not the real server): the gacha, shop and jewel purchase API paths, one
// handler method each, registered by RegisterShopHandlers. The gachas are data.json's master.gacha
// (as the client reads them: category_id 1 draws for gacha points, 2 for stones or a ticket) and the
// cards each one draws from are the server's own master.gacha_card_list { "<gacha id>": [card master ids] }.
// The shop sells master.shop_item (heal and continue tickets) and master.set_item (sets of items) for
// stones; the user's purchases of set items are users[].set_item_purchase [ { set_item_id, buy_count } ].
// Stones are bought in the store (master.stone_shop, by product_key): buy/request_purchase reserves a
// purchase (users[].purchase_reservation { "<hash key>": product_key }), buy/purchase takes the store's
// receipt and grants the stones (users[].shop_purchase [ { shop_id, buy_count } ], the receipts taken
// are the server's own purchase_orders); it takes only a receipt that a test's own call signed (SignReceiptForTest).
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
		Add("shop/item", ShopItem, true);
		Add("shop/buyItem", ShopBuyItem, true);
		Add("shop/setItem", ShopSetItem, true);
		Add("shop/buySetItem", ShopBuySetItem, true);
		Add("shop/purchase", ShopPurchase, true);
		Add("buy/request_purchase", RequestPurchase, true);
		Add("buy/purchase", BuyPurchase, true);
	}

	// => gacha
	private JsonObject GachaUpdate(Request request)
	{
		return new JsonObject { ["gacha"] = Clone(Section("master")["gacha"]) };
	}

	// gacha_id, free, count => gacha_point, item [ { data (the card), is_new, card_id (its master, as TestGachaUICompornent reads it) } ]: count draws (up to the gacha's limit_count)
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
		foreach (JsonNode gacha in Section("master")["gacha"] as JsonArray ?? new JsonArray())
		{
			if (ToInt(gacha["id"]) == gacha_id && ToInt(gacha["category_id"]) == category_id && OnSale(gacha, "start_date", "end_date")) return gacha;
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
			items.Add(new JsonObject { ["data"] = AddCard(user, master_id), ["is_new"] = is_new ? 1 : 0, ["card_id"] = master_id });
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

	// Whether the server's time is between an entry's dates.
	private bool OnSale(JsonNode entry, string start_key, string end_key)
	{
		DateTime now = DateTime.Parse(ServerTime());
		return DateTime.Parse((string)entry[start_key]) <= now && now <= DateTime.Parse((string)entry[end_key]);
	}

	// => item [ { id, name, price, count, category_id, note } ]
	private JsonObject ShopItem(Request request)
	{
		return new JsonObject { ["item"] = Clone(Section("master")["shop_item"]) };
	}

	// id => stone, free_stone: one shop item for its price in stones (the free ones first); its count of its category is added
	// (the client adds it on its side)
	private JsonObject ShopBuyItem(Request request)
	{
		JsonObject user = request.USER;
		JsonNode item = ShopEntry("shop_item", ToInt(request.Get("id")));
		CheckLimit(user, ToInt(item["category_id"]), ToInt(item["count"]));
		TakeStones(user, ToInt(item["price"]));
		AddItem(user, ToInt(item["category_id"]), 0, ToInt(item["count"]), new JsonArray());
		return new JsonObject { ["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]) };
	}

	// => item [ { id, name, price, available_count (below 0: no limit), display_start_date, display_end_date, item [ { category_id, item_id, count } ] } ]
	private JsonObject ShopSetItem(Request request)
	{
		return new JsonObject { ["item"] = Clone(Section("master")["set_item"]) };
	}

	// id => stone, free_stone, money, gacha_ticket, gacha_point, heal_ticket, continue_ticket, cards (the cards it added),
	// set_item_purchase: one set item between its display dates and bought fewer than available_count times, for its price in
	// stones (the free ones first); its items are added, none past its limit
	private JsonObject ShopBuySetItem(Request request)
	{
		JsonObject user = request.USER;
		int id = ToInt(request.Get("id"));
		JsonNode set_item = ShopEntry("set_item", id);
		JsonObject record = PurchaseRecord(user, "set_item_purchase", "set_item_id", id);
		int available = ToInt(set_item["available_count"]);
		if (!OnSale(set_item, "display_start_date", "display_end_date")) throw new ApiError(BAD_REQUEST, "the set item is not on sale");
		if (available >= 0 && ToInt(record["buy_count"]) >= available) throw new ApiError(BAD_REQUEST, "the set item is bought out");
		Dictionary<int, int> counts = new Dictionary<int, int>();
		foreach (JsonNode item in (JsonArray)set_item["item"])
		{
			int category_id = ToInt(item["category_id"]);
			counts[category_id] = (counts.ContainsKey(category_id) ? counts[category_id] : 0) + ToInt(item["count"]);
		}
		foreach (KeyValuePair<int, int> count in counts) CheckLimit(user, count.Key, count.Value);
		TakeStones(user, ToInt(set_item["price"]));

		JsonArray new_cards = new JsonArray();
		foreach (JsonNode item in (JsonArray)set_item["item"]) AddItem(user, ToInt(item["category_id"]), ToInt(item["item_id"]), ToInt(item["count"]), new_cards);
		record["buy_count"] = ToInt(record["buy_count"]) + 1;
		JsonObject answer = ItemCounts(user);
		answer["cards"] = new_cards;
		answer["set_item_purchase"] = Clone(user["set_item_purchase"]);
		return answer;
	}

	// The entry of that id in a list of the masters (shop_item, set_item).
	private JsonNode ShopEntry(string master_key, int id)
	{
		foreach (JsonNode entry in Section("master")[master_key] as JsonArray ?? new JsonArray())
		{
			if (ToInt(entry["id"]) == id) return entry;
		}
		throw new ApiError(BAD_REQUEST, "no " + master_key + " " + id);
	}

	// The user's record of the purchases of one shop entry in a list of them (set_item_purchase, shop_purchase): { <id_key>, buy_count },
	// a new one when there is none.
	private static JsonObject PurchaseRecord(JsonObject user, string list_key, string id_key, int id)
	{
		JsonArray list = user[list_key] as JsonArray;
		if (list == null) user[list_key] = list = new JsonArray();
		foreach (JsonNode entry in list)
		{
			if (ToInt(entry[id_key]) == id) return (JsonObject)entry;
		}
		JsonObject record = new JsonObject { [id_key] = id, ["buy_count"] = 0 };
		list.Add(record);
		return record;
	}

	// the config keys of the limits of what the user has, by AppItemCategory.eItemCategoryID (stones: the client checks max_stone)
	private static readonly string[] ITEM_LIMIT_KEYS = { null, null, null, "max_money", "max_gacha_point", "max_stamina_item_count", "max_gacha_item_count", "max_continue_item_count" };

	// Refuses count more of a category that would pass its limit (for cards: the user's card slots).
	private void CheckLimit(JsonObject user, int category_id, int count)
	{
		int have, limit;
		if (category_id == PRESENT_CARD)
		{
			have = (user["cards"] as JsonArray ?? new JsonArray()).Count;
			limit = ToInt(user["card_possession_max"]);
		}
		else if (category_id < ITEM_LIMIT_KEYS.Length && ITEM_LIMIT_KEYS[category_id] != null)
		{
			have = ToInt(user[PRESENT_CATEGORY_KEYS[category_id]]);
			limit = ToInt(Section("config")[ITEM_LIMIT_KEYS[category_id]]);
		}
		else return;
		if (have + count > limit) throw new ApiError(BAD_REQUEST, "more than the user can have");
	}

	private const string RECEIPT_TAKEN = "E0016";		// the receipt's stones were granted already (the client takes it as a success)

	private readonly Random m_hash_random = new Random(2);		// buy/request_purchase's hash keys, the same in every run

	private readonly HashSet<string> m_signed_receipts = new HashSet<string>();		// receipt + "\n" + signature: what the store signed

	// Test hook: the store signed this receipt with this signature. The real server checks the store's signature; the stand-in
	// has no store key, so buy/purchase takes only the receipts a test's own call signed here (no data file or start signs one).
	public void SignReceiptForTest(string receipt, string signature)
	{
		lock (m_lock)
		{
			m_signed_receipts.Add(receipt + "\n" + signature);
		}
	}

	// => item [ { id, device_type, name, product_key, price, count, tier, text, available_count, bonus_category_id_1, bonus_item_id_1,
	// bonus_count_1, display_start_date, display_end_date } ]: the stone shop's items on sale now
	private JsonObject ShopPurchase(Request request)
	{
		JsonArray items = new JsonArray();
		foreach (JsonNode item in Section("master")["stone_shop"] as JsonArray ?? new JsonArray())
		{
			if (OnSale(item, "display_start_date", "display_end_date")) items.Add(item.DeepClone());
		}
		return new JsonObject { ["item"] = items };
	}

	// product_id => hash_key: a new key reserving the purchase of that stone shop item (the store passes it on as the developer payload)
	private JsonObject RequestPurchase(Request request)
	{
		string product_id = request.Get("product_id");
		StoneShopItem(product_id);
		JsonObject reservations = request.USER["purchase_reservation"] as JsonObject;
		if (reservations == null) request.USER["purchase_reservation"] = reservations = new JsonObject();
		string hash_key = m_hash_random.Next().ToString("x8") + m_hash_random.Next().ToString("x8");
		reservations[hash_key] = product_id;
		return new JsonObject { ["hash_key"] = hash_key };
	}

	// receipt (the store's purchase data: { orderId, productId, developerPayload (the hash key, if the store gives it) }), signature
	// => stone, free_stone, present, present_del: a receipt the store signed (SignReceiptForTest) of a purchase the user reserved
	// grants the item's count of stones and, while the user bought it fewer than available_count times, its bonus into the present
	// box; a receipt taken before answers E0016, any other receipt E1002
	private JsonObject BuyPurchase(Request request)
	{
		JsonObject user = request.USER;
		JsonObject receipt;
		try { receipt = JsonNode.Parse(request.Get("receipt") ?? string.Empty) as JsonObject; }
		catch (System.Text.Json.JsonException) { receipt = null; }
		if (receipt == null || !m_signed_receipts.Contains(request.Get("receipt") + "\n" + request.Get("signature"))) throw new ApiError(BAD_REQUEST, "not a receipt the store signed");
		string order_id = (string)receipt["orderId"], product_id = (string)receipt["productId"], payload = (string)receipt["developerPayload"];
		foreach (JsonNode taken in List("purchase_orders"))
		{
			if ((string)taken == order_id) throw new ApiError(RECEIPT_TAKEN, "the receipt was taken");
		}
		JsonObject reservations = user["purchase_reservation"] as JsonObject ?? new JsonObject();
		string hash_key = null;
		foreach (KeyValuePair<string, JsonNode> reservation in reservations)
		{
			if ((string)reservation.Value == product_id && (payload == null || payload == reservation.Key)) hash_key = reservation.Key;
		}
		if (hash_key == null) throw new ApiError(BAD_REQUEST, "no purchase of " + product_id + " was reserved");
		reservations.Remove(hash_key);
		List("purchase_orders").Add(order_id);

		JsonNode item = StoneShopItem(product_id);
		user["stone"] = ToInt(user["stone"]) + ToInt(item["count"]);
		JsonObject record = PurchaseRecord(user, "shop_purchase", "shop_id", ToInt(item["id"]));
		if (ToInt(record["buy_count"]) < ToInt(item["available_count"]))
		{
			JsonArray present = user["present"] as JsonArray;
			if (present == null) user["present"] = present = new JsonArray();
			int next_id = 1;
			foreach (JsonNode entry in present) next_id = Math.Max(next_id, ToInt(entry["id"]) + 1);
			present.Add(new JsonObject {
				["id"] = next_id, ["category_id"] = Clone(item["bonus_category_id_1"]), ["item_id"] = Clone(item["bonus_item_id_1"]), ["count"] = Clone(item["bonus_count_1"]), ["text"] = Clone(item["text"]),
			});
		}
		record["buy_count"] = ToInt(record["buy_count"]) + 1;
		return new JsonObject { ["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]), ["present"] = Clone(user["present"]), ["present_del"] = new JsonArray() };
	}

	private JsonNode StoneShopItem(string product_id)
	{
		foreach (JsonNode item in Section("master")["stone_shop"] as JsonArray ?? new JsonArray())
		{
			if ((string)item["product_key"] == product_id) return item;
		}
		throw new ApiError(BAD_REQUEST, "no stone shop item " + product_id);
	}
}

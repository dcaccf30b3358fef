// The game-server stand-in (not the real server): the API paths the client calls, one handler
// method each, registered in RegisterHandlers. A handler answers the fields of a success (the
// envelope is added by Call) or throws ApiError(result_code, text).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	// the user fields "login" answers (AppUserData, decks, cards, progress, presents, purchase history)
	private static readonly string[] LOGIN_USER_KEYS = {
		"user_id", "rank", "exp", "stamina_max", "stamina_current", "stamina_recovery_time", "stone", "free_stone", "money",
		"gacha_point", "gacha_ticket", "cost", "continue_ticket", "heal_ticket", "card_possession_max", "contact_id",
		"decks", "cards", "card_have_history", "stage_progress", "present", "set_item_purchase", "shop_purchase",
	};
	// the masters "login" answers (the rest of the masters are in the master data bundle)
	private static readonly string[] LOGIN_MASTER_KEYS = {
		"infomation", "gacha", "event", "banner", "area_bonus_info", "area", "stage", "wave_list", "gallery_sale", "card_possession_shop",
	};
	// what the client sends with "login" to be kept (scenario skip log, tutorial counts, download notice count)
	private static readonly string[] LOGIN_SENT_KEYS = { "skip_info", "tutorial", "alldownload" };

	private readonly Random m_takeover_random = new Random(1);		// takeover/create's ids, the same in every run

	private void RegisterHandlers()
	{
		Add("accesstoken", AccessToken, false);
		Add("refreshtoken", RefreshToken, false);
		Add("login", Login, true);
		// etc menu: transfer ids, present codes
		Add("takeover/create", TakeoverCreate, true);
		Add("takeover/cancel", TakeoverCancel, true);
		Add("present/code", PresentCode, true);
		Add("Master/assetBundleRevision", AssetBundleRevision, true);
		Add("stage/all", StageAll, true);
		// stages and stamina (GameServerStageApi.cs)
		RegisterStageHandlers();
		Add("takeover/exec", TakeoverExec, true);
		// my page, presents
		Add("MyPage/update", MyPageUpdate, true);
		Add("present/reacquire", PresentReacquire, true);
		Add("present/accept", PresentAccept, true);
		// cards (GameServerCardApi.cs)
		RegisterCardHandlers();
		// gacha, shop, jewel purchase (GameServerShopApi.cs)
		RegisterShopHandlers();
		// gallery top, character viewer (GameServerGalleryApi.cs)
		RegisterGalleryHandlers();
	}

	// uuid, version => access_token, refresh_token, expires_in
	private JsonObject AccessToken(Request request)
	{
		string uuid = request.Get("uuid");
		if (string.IsNullOrEmpty(uuid)) throw new ApiError("E1001", "no uuid");
		JsonObject devices = Section("devices");
		if (devices[uuid] == null)
		{
			JsonObject user = UserOfDevice(uuid);
			if (user == null) throw new ApiError("E0002", "no user");
			devices[uuid] = ToInt(user["user_id"]);
		}
		return IssueTokens(uuid);
	}

	// refresh_token => access_token, refresh_token, expires_in
	private JsonObject RefreshToken(Request request)
	{
		string uuid = TokenOwner(request.Get("refresh_token"), "refresh");
		if (uuid == null) throw new ApiError("E0002", "invalid refresh token");
		return IssueTokens(uuid);
	}

	// asset_revision, skip_info, tutorial, alldownload => the user, the config, the masters, asset_ver
	private JsonObject Login(Request request)
	{
		JsonObject user = request.USER;
		foreach (string key in LOGIN_SENT_KEYS)
		{
			string value = request.Get(key);
			if (value != null) user[key] = value;
		}

		JsonObject answer = new JsonObject();
		foreach (KeyValuePair<string, JsonNode> pair in Section("config")) answer[pair.Key] = Clone(pair.Value);
		foreach (string key in LOGIN_USER_KEYS) answer[key] = Clone(user[key]);
		JsonObject master = Section("master");
		foreach (string key in LOGIN_MASTER_KEYS) answer[key] = Clone(master[key]);
		answer["present_del"] = new JsonArray();

		// the login bonus is shown once: answered, then cleared
		answer["bonus"] = Clone(user["bonus"]) ?? new JsonArray();
		user["bonus"] = new JsonArray();

		answer["asset_ver"] = new JsonObject { ["main_revision"] = LatestRevision(), ["data"] = Clone(List("asset_revision")) };
		return answer;
	}

	// => asset_revision [url, revision]
	private JsonObject AssetBundleRevision(Request request)
	{
		return new JsonObject { ["asset_revision"] = Clone(List("asset_revision")) };
	}

	// => area
	private JsonObject StageAll(Request request)
	{
		return new JsonObject { ["area"] = Clone(Section("master")["area"]) };
	}

	// takeover_id => local_data, contact_id; this device logs in as the id's user from now on
	private JsonObject TakeoverExec(Request request)
	{
		string takeover_id = request.Get("takeover_id");
		JsonObject takeover = null;
		foreach (JsonNode entry in List("takeover"))
		{
			if ((string)entry["takeover_id"] == takeover_id) takeover = (JsonObject)entry;
		}
		if (takeover == null) throw new ApiError("E0061", "unknown takeover id");
		if (ToInt(takeover["used"]) != 0) throw new ApiError("E0064", "takeover id already used");
		if (ToInt(takeover["cancelled"]) != 0) throw new ApiError("E0063", "takeover id cancelled");
		JsonObject user = GetUser(ToInt(takeover["user_id"]));
		if (user == null) throw new ApiError("E0061", "no user for the takeover id");

		takeover["used"] = 1;
		Section("devices")[request.UUID] = ToInt(user["user_id"]);

		JsonNode local_data = takeover["local_data"];
		string local_text = (local_data is JsonValue) ? (string)local_data : (local_data == null ? string.Empty : local_data.ToJsonString(JSON_OPTIONS));
		return new JsonObject { ["local_data"] = local_text, ["contact_id"] = Clone(user["contact_id"]) };
	}

	// => infomation, banner, event, present, bonus (the login bonus not yet answered, then cleared)
	private JsonObject MyPageUpdate(Request request)
	{
		JsonObject master = Section("master");
		JsonObject answer = new JsonObject {
			["infomation"] = Clone(master["infomation"]),
			["banner"] = Clone(master["banner"]),
			["event"] = Clone(master["event"]),
			["present"] = Clone(request.USER["present"]) ?? new JsonArray(),
			["bonus"] = Clone(request.USER["bonus"]) ?? new JsonArray(),
		};
		request.USER["bonus"] = new JsonArray();
		return answer;
	}

	// => present
	private JsonObject PresentReacquire(Request request)
	{
		return new JsonObject { ["present"] = Clone(request.USER["present"]) ?? new JsonArray() };
	}

	// the user fields a present of each AppItemCategory.eItemCategoryID adds to (Card and GalleryItem are handled apart)
	private static readonly string[] PRESENT_CATEGORY_KEYS = {
		null, "stone", "free_stone", "money", "gacha_point", "heal_ticket", "gacha_ticket", "continue_ticket",
	};
	private const int PRESENT_CARD = 8;
	private const int PRESENT_GALLERY_ITEM = 9;

	// id ("1,2,...") => stone, free_stone, money, gacha_ticket, gacha_point, heal_ticket, continue_ticket,
	// present (the accepted presents' category_id, item_id), cards (the cards they added); the accepted presents
	// leave the user's list, ids the user does not have are passed over
	private JsonObject PresentAccept(Request request)
	{
		JsonObject user = request.USER;
		JsonArray presents = user["present"] as JsonArray ?? new JsonArray();
		JsonArray accepted = new JsonArray();
		JsonArray new_cards = new JsonArray();
		foreach (string id_text in (request.Get("id") ?? string.Empty).Split(','))
		{
			JsonObject present = null;
			foreach (JsonNode entry in presents)
			{
				if (ToInt(entry["id"]).ToString() == id_text.Trim()) present = (JsonObject)entry;
			}
			if (present == null) continue;
			presents.Remove(present);

			int category_id = ToInt(present["category_id"]);
			int item_id = ToInt(present["item_id"]);
			AddItem(user, category_id, item_id, ToInt(present["count"]), new_cards);
			accepted.Add(new JsonObject { ["category_id"] = category_id, ["item_id"] = item_id });
		}

		JsonObject answer = ItemCounts(user);
		answer["present"] = accepted;
		answer["cards"] = new_cards;
		return answer;
	}

	// Adds count of an item (an AppItemCategory.eItemCategoryID and an item id) to the user; the cards it adds go to new_cards.
	private static void AddItem(JsonObject user, int category_id, int item_id, int count, JsonArray new_cards)
	{
		if (category_id > 0 && category_id < PRESENT_CATEGORY_KEYS.Length)
		{
			string key = PRESENT_CATEGORY_KEYS[category_id];
			user[key] = ToInt(user[key]) + count;
		}
		else if (category_id == PRESENT_CARD)
		{
			for (int i = 0; i < count; i++) new_cards.Add(AddCard(user, item_id));
		}
		else if (category_id == PRESENT_GALLERY_ITEM)
		{
			JsonArray gallery_items = user["gallery_items"] as JsonArray;
			if (gallery_items == null) user["gallery_items"] = gallery_items = new JsonArray();
			gallery_items.Add(item_id);
		}
	}

	// The user's stones, money, gacha points and tickets, as the answers that add items give them.
	private static JsonObject ItemCounts(JsonObject user)
	{
		JsonObject counts = new JsonObject();
		foreach (string key in new[] { "stone", "free_stone", "money", "gacha_ticket", "gacha_point", "heal_ticket", "continue_ticket" })
		{
			counts[key] = ToInt(user[key]);
		}
		return counts;
	}

	// A new card of that master at level 1 (a new id after the user's largest); answers a copy for the client.
	private static JsonObject AddCard(JsonObject user, int master_id)
	{
		JsonArray cards = user["cards"] as JsonArray;
		if (cards == null) user["cards"] = cards = new JsonArray();
		int id = 0;
		foreach (JsonNode card in cards) id = System.Math.Max(id, ToInt(card["id"]));
		JsonObject new_card = new JsonObject {
			["id"] = id + 1, ["master_id"] = master_id, ["level"] = 1, ["exp"] = 0, ["expanded_count"] = 0, ["protected"] = 0,
		};
		cards.Add(new_card);
		JsonObject history = user["card_have_history"] as JsonObject;
		if (history == null) user["card_have_history"] = history = new JsonObject();
		history[master_id.ToString()] = 1;
		return (JsonObject)new_card.DeepClone();
	}

	private int LatestRevision()
	{
		int latest = 0;
		foreach (JsonNode entry in List("asset_revision"))
		{
			int revision = ToInt(entry["revision"]);
			if (revision > latest) latest = revision;
		}
		return latest;
	}

	// local_data => takeover_id: a new id of AppTransferID.MAX_DIGITS digits for the user, holding the device's local data
	private JsonObject TakeoverCreate(Request request)
	{
		string takeover_id;
		do takeover_id = m_takeover_random.Next(100000000, 1000000000).ToString() + m_takeover_random.Next(0, 10000000).ToString("D7");
		while (FindTakeover(takeover_id) != null);
		List("takeover").Add(new JsonObject {
			["takeover_id"] = takeover_id, ["user_id"] = ToInt(request.USER["user_id"]), ["used"] = 0, ["cancelled"] = 0, ["local_data"] = request.Get("local_data"),
		});
		return new JsonObject { ["takeover_id"] = takeover_id };
	}

	// takeover_id => (nothing): the user's id can no longer be used
	private JsonObject TakeoverCancel(Request request)
	{
		JsonObject takeover = FindTakeover(request.Get("takeover_id"));
		if (takeover == null || ToInt(takeover["user_id"]) != ToInt(request.USER["user_id"])) throw new ApiError("E0061", "unknown takeover id");
		if (ToInt(takeover["used"]) != 0) throw new ApiError("E0064", "takeover id already used");
		if (ToInt(takeover["cancelled"]) != 0) throw new ApiError("E0063", "takeover id cancelled");
		takeover["cancelled"] = 1;
		return null;
	}

	// E0059 with the id (result.takeover_id) while the user has an id issued that is neither used nor cancelled
	private void HoldIssuedTakeover(JsonObject user)
	{
		foreach (JsonNode entry in List("takeover"))
		{
			if (ToInt(entry["user_id"]) != ToInt(user["user_id"]) || ToInt(entry["used"]) != 0 || ToInt(entry["cancelled"]) != 0) continue;
			throw new ApiError("E0059", "takeover id issued") { RESULT = new JsonObject { ["takeover_id"] = Clone(entry["takeover_id"]) } };
		}
	}

	private JsonObject FindTakeover(string takeover_id)
	{
		foreach (JsonNode entry in List("takeover"))
		{
			if ((string)entry["takeover_id"] == takeover_id) return (JsonObject)entry;
		}
		return null;
	}

	// code => title, items, present, present_del: the code's items go into the user's present box, once per user
	private JsonObject PresentCode(Request request)
	{
		JsonObject entry = null;
		foreach (JsonNode code in List("present_code"))
		{
			if ((string)code["code"] == request.Get("code")) entry = (JsonObject)code;
		}
		if (entry == null) throw new ApiError("E0041", "unknown present code");
		int user_id = ToInt(request.USER["user_id"]);
		JsonArray used_by = (JsonArray)entry["used_by"];
		foreach (JsonNode used in used_by)
		{
			if (ToInt(used) == user_id) throw new ApiError("E0044", "present code already used");
		}
		used_by.Add(user_id);

		JsonArray present = (JsonArray)request.USER["present"];
		int next_id = 1;
		foreach (JsonNode item in present) next_id = Math.Max(next_id, ToInt(item["id"]) + 1);
		foreach (JsonNode item in (JsonArray)entry["items"])
		{
			present.Add(new JsonObject {
				["id"] = next_id++, ["category_id"] = Clone(item["category_id"]), ["item_id"] = Clone(item["item_id"]), ["count"] = Clone(item["count"]), ["text"] = Clone(entry["title"]),
			});
		}
		return new JsonObject { ["title"] = Clone(entry["title"]), ["items"] = Clone(entry["items"]), ["present"] = Clone(present), ["present_del"] = new JsonArray() };
	}
}

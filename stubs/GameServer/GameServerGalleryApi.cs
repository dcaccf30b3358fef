// The game-server stand-in (not the real server): the gallery API paths (the gallery top's update, the character
// viewer's unlocks), one handler method each, registered by RegisterGalleryHandlers. The gallery's items are
// data.json's master_bundle.gallery_item (with their sell conditions, gallery_sell_condition, and the items a set
// unlocks, gallery_sell_set_item), their sales master.gallery_sale and its banners master.gallery_banner; an item is
// the user's when its unlock_type is 99 (default), it is one of config.gallery_default_items or it is in the user's
// users[].gallery_items (item ids: bought, presents, stage clears).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private const string GALLERY_SET_ITEMS_OWNED = "E0074";	// a set holds items the user has: the client asks again with skip_warning 1
	private const int GALLERY_UNLOCK_DEFAULT = 99;
	private const int GALLERY_UNLOCK_PURCHASE = 7;
	private const int GALLERY_ITEM_SET = 9;
	private const int PURCHASE_STONE = 1;				// AppGCV.ePurchaseType.Stone: paid with stones (AppItemCategory Stone)
	private const int PURCHASE_GALLERY_POINT = 10;		// AppGCV.ePurchaseType.GalleryPoint: paid with the gacha points (AppItemCategory GalleryItem)

	private void RegisterGalleryHandlers()
	{
		Add("gallery/update", GalleryUpdate, true);
		Add("gallery/unlockItem", GalleryUnlockItem, true);
	}

	// => gallery_sale, item [ { item_id, status (1: the user's) } ] (every gallery item), gallery_banner
	private JsonObject GalleryUpdate(Request request)
	{
		JsonArray items = new JsonArray();
		foreach (JsonNode item in GalleryItems())
		{
			items.Add(new JsonObject { ["item_id"] = ToInt(item["id"]), ["status"] = HasGalleryItem(request.USER, item) ? 1 : 0 });
		}
		JsonObject master = Section("master");
		return new JsonObject { ["gallery_sale"] = Clone(master["gallery_sale"]) ?? new JsonArray(), ["item"] = items, ["gallery_banner"] = Clone(master["gallery_banner"]) };
	}

	// item_id, local_param (the price the client shows), skip_warning, item_category_id (1: stones, 9: gacha points)
	// => stone, free_stone, gacha_point, money: an item on sale (unlock_type 7, within its dates) is bought for its sell
	// condition's price of that kind (its sale's price while the sale lasts) and becomes the user's, with the items of a set
	private JsonObject GalleryUnlockItem(Request request)
	{
		JsonObject user = request.USER;
		int item_id = ToInt(request.Get("item_id"));
		JsonNode item = GalleryItems().Find(entry => ToInt(entry["id"]) == item_id);
		if (item == null || ToInt(item["unlock_type"]) != GALLERY_UNLOCK_PURCHASE || !OnSale(item, "start_date", "end_date")) throw new ApiError(BAD_REQUEST, "not a gallery item on sale");
		if (HasGalleryItem(user, item)) throw new ApiError(BAD_REQUEST, "the user has the item");

		int purchase_type = ToInt(request.Get("item_category_id")) == PRESENT_GALLERY_ITEM ? PURCHASE_GALLERY_POINT : PURCHASE_STONE;
		JsonNode condition = null;
		foreach (JsonNode entry in Section("master_bundle")["gallery_sell_condition"] as JsonArray ?? new JsonArray())
		{
			if (ToInt(entry["item_id"]) == item_id && ToInt(entry["type"]) == purchase_type) condition = entry;
		}
		if (condition == null) throw new ApiError(BAD_REQUEST, "the item is not sold so");
		int price = ToInt(condition["price"]);
		foreach (JsonNode sale in Section("master")["gallery_sale"] as JsonArray ?? new JsonArray())
		{
			if (ToInt(sale["condition_id"]) == ToInt(condition["condition_id"]) && OnSale(sale, "start_date", "end_date")) price = ToInt(sale["price"]);
		}
		if (ToInt(request.Get("local_param")) != price) throw new ApiError(BAD_REQUEST, "the price is " + price);

		List<JsonNode> unlocked = new List<JsonNode> { item };
		if (ToInt(item["item_type"]) == GALLERY_ITEM_SET)
		{
			JsonArray owned = new JsonArray();
			foreach (JsonNode entry in Section("master_bundle")["gallery_sell_set_item"] as JsonArray ?? new JsonArray())
			{
				if (ToInt(entry["set_id"]) != ToInt(item["data_id"])) continue;
				JsonNode set_item = GalleryItems().Find(found => ToInt(found["id"]) == ToInt(entry["item_id"]));
				if (set_item == null) continue;
				if (HasGalleryItem(user, set_item)) owned.Add(ToInt(set_item["id"]));
				else unlocked.Add(set_item);
			}
			if (owned.Count > 0 && ToInt(request.Get("skip_warning")) != 1) throw new ApiError(GALLERY_SET_ITEMS_OWNED, null) { RESULT = new JsonObject { ["id"] = owned } };
		}

		if (purchase_type == PURCHASE_STONE) TakeStones(user, price);
		else if (ToInt(user["gacha_point"]) < price) throw new ApiError(BAD_REQUEST, "not enough gacha points");
		else user["gacha_point"] = ToInt(user["gacha_point"]) - price;

		JsonArray gallery_items = user["gallery_items"] as JsonArray;
		if (gallery_items == null) user["gallery_items"] = gallery_items = new JsonArray();
		foreach (JsonNode entry in unlocked) gallery_items.Add(ToInt(entry["id"]));
		return new JsonObject { ["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]), ["gacha_point"] = ToInt(user["gacha_point"]), ["money"] = ToInt(user["money"]) };
	}

	private List<JsonNode> GalleryItems()
	{
		return new List<JsonNode>(Section("master_bundle")["gallery_item"] as JsonArray ?? new JsonArray());
	}

	private bool HasGalleryItem(JsonObject user, JsonNode item)
	{
		int item_id = ToInt(item["id"]);
		if (ToInt(item["unlock_type"]) == GALLERY_UNLOCK_DEFAULT) return true;
		if (Array.IndexOf(((string)Section("config")["gallery_default_items"] ?? string.Empty).Split(','), item_id.ToString()) >= 0) return true;
		foreach (JsonNode id in user["gallery_items"] as JsonArray ?? new JsonArray())
		{
			if (ToInt(id) == item_id) return true;
		}
		return false;
	}
}

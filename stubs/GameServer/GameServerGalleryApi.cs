// The game-server stand-in (not the real server): the gallery API paths, one handler method each, registered by
// RegisterGalleryHandlers. The gallery's items are data.json's master_bundle.gallery_item, their sales
// master.gallery_sale and its banners master.gallery_banner; an item is
// the user's when its unlock_type is 99 (default), it is one of config.gallery_default_items or it is in the user's
// users[].gallery_items (item ids: bought, presents, stage clears).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private const int GALLERY_UNLOCK_DEFAULT = 99;


	private void RegisterGalleryHandlers()
	{
		Add("gallery/update", GalleryUpdate, true);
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

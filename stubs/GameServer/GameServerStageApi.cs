// The game-server stand-in (not the real server): the stage and stamina API paths (stage list,
// stamina heal, stage start, clear, give-up, continue), one handler method each, registered by
// RegisterStageHandlers. The stages are data.json's master.stage (and master.wave_list, the wave
// count of each); master.stage_wave holds each stage's waves (stage_id and the fields the client
// reads), master.wave_enemy the enemies that appear in each wave (drop_item_index: the stage's drop
// slot 1-4 that the enemy carries, 0 none) and master.enemy their kinds; master.area_bonus_info the
// areas' bonuses (half stamina, coin, gacha point and exp up) while they last. The user's stamina is
// users[].stamina_current, which recovers one point every config.recover_second_time seconds after
// users[].stamina_recovery_time, up to stamina_max, as the client counts it. The stage being played
// is users[].stage_play: { reward_id, area_id, stage_id, appear (the wave enemies' ids), reward (the drops) }.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
	private const int MIN_HP_RATE = 10;			// the rest hp (%) below which the clear adds no hp bonus coins
	private const int HALF_STAMINA = 1, GACHA_POINT_UP = 3, COIN_UP = 4, EXP_UP = 5;		// AppMasterAreaBonusInfo.eAreaBonusType
	private const int CONTINUE_STONES = 1;

	private void RegisterStageHandlers()
	{
		Add("Stage/update", StageUpdate, true);
		Add("stamina/item", StaminaItem, true);
		Add("stamina/stone", StaminaStone, true);
		Add("stage/start", StageStart, true);
		Add("stage/clear", StageClear, true);
		Add("stage/giveup", StageGiveUp, true);
		Add("stage/continue", StageContinue, true);
	}

	// => area, stage, wave_list, area_bonus_info
	private JsonObject StageUpdate(Request request)
	{
		JsonObject master = Section("master");
		JsonObject answer = new JsonObject();
		foreach (string key in new[] { "area", "stage", "wave_list", "area_bonus_info" }) answer[key] = Clone(master[key]);
		return answer;
	}

	// => the stamina full again for one heal ticket: stamina_current, stamina_recovery_time, stone, free_stone, heal_ticket
	private JsonObject StaminaItem(Request request)
	{
		JsonObject user = request.USER;
		if (ToInt(user["heal_ticket"]) < 1) throw new ApiError(BAD_REQUEST, "no heal ticket");
		user["heal_ticket"] = ToInt(user["heal_ticket"]) - 1;
		return StaminaHealed(user);
	}

	// => the stamina full again for one stone (the free stones taken first): the same fields
	private JsonObject StaminaStone(Request request)
	{
		TakeStones(request.USER, 1);
		return StaminaHealed(request.USER);
	}

	private JsonObject StaminaHealed(JsonObject user)
	{
		FillStamina(user);
		return new JsonObject {
			["stamina_current"] = ToInt(user["stamina_current"]), ["stamina_recovery_time"] = (string)user["stamina_recovery_time"],
			["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]), ["heal_ticket"] = ToInt(user["heal_ticket"]),
		};
	}

	private void FillStamina(JsonObject user)
	{
		user["stamina_current"] = ToInt(user["stamina_max"]);
		user["stamina_recovery_time"] = ServerTime();
	}

	// area_id, stage_id => reward_id, stamina_current, stamina_recovery_time, and the stage's wave, enemy, appear_enemy
	// and reward (the drop each carrying enemy leaves when it is beaten); takes the stage's stamina (half in a half
	// stamina area)
	private JsonObject StageStart(Request request)
	{
		JsonObject user = request.USER;
		JsonObject master = Section("master");
		JsonObject stage = FindById(master["stage"], ToInt(request.Get("stage_id")));
		if (stage == null || ToInt(stage["area_id"]) != ToInt(request.Get("area_id"))) throw new ApiError(BAD_REQUEST, "no such stage");
		if (!IsStageOpen(user, stage)) throw new ApiError(BAD_REQUEST, "the stage is locked");
		int cost = ToInt(stage["stamina"]);
		if (AreaBonusRate(ToInt(stage["area_id"]), HALF_STAMINA) > 0) cost /= 2;
		int stamina = Stamina(user);
		if (stamina < cost) throw new ApiError(BAD_REQUEST, "not enough stamina");
		if (stamina >= ToInt(user["stamina_max"])) user["stamina_recovery_time"] = ServerTime();
		user["stamina_current"] = stamina - cost;

		JsonArray waves = new JsonArray(), appear = new JsonArray(), enemies = new JsonArray(), rewards = new JsonArray(), appear_ids = new JsonArray();
		foreach (JsonNode wave in (JsonArray)master["stage_wave"])
		{
			if (ToInt(wave["stage_id"]) != ToInt(stage["id"])) continue;
			waves.Add(Clone(wave));
			foreach (JsonNode wave_enemy in (JsonArray)master["wave_enemy"])
			{
				if (ToInt(wave_enemy["wave_id"]) != ToInt(wave["wave_id"])) continue;
				appear.Add(Clone(wave_enemy));
				appear_ids.Add(ToInt(wave_enemy["id"]));
				JsonObject enemy = FindById(master["enemy"], ToInt(wave_enemy["enemy_id"]));
				if (FindById(enemies, ToInt(enemy["id"])) == null) enemies.Add(Clone(enemy));
				string slot = "drop_item_" + ToInt(wave_enemy["drop_item_index"]);
				if (ToInt(stage[slot + "_category_id"]) == 0) continue;
				rewards.Add(new JsonObject {
					["id"] = ToInt(wave_enemy["id"]), ["category_id"] = ToInt(stage[slot + "_category_id"]),
					["item_id"] = ToInt(stage[slot + "_item_id"]), ["count"] = ToInt(stage[slot + "_count"]),
				});
			}
		}
		int reward_id = ToInt(user["last_reward_id"]) + 1;
		user["last_reward_id"] = reward_id;
		user["stage_play"] = new JsonObject {
			["reward_id"] = reward_id, ["area_id"] = ToInt(stage["area_id"]), ["stage_id"] = ToInt(stage["id"]), ["appear"] = appear_ids, ["reward"] = Clone(rewards),
		};
		return new JsonObject {
			["reward_id"] = reward_id, ["stamina_current"] = ToInt(user["stamina_current"]), ["stamina_recovery_time"] = (string)user["stamina_recovery_time"],
			["wave"] = waves, ["enemy"] = enemies, ["appear_enemy"] = appear, ["reward"] = rewards,
		};
	}

	// reward_id, genocide (the ids of the wave enemies beaten), rest_hp_rate (%), skill_use => the user's rank, exp, stamina,
	// cost, money, stones, points and tickets after the clear, deck_cards (their level and exp), cards (dropped), present,
	// stage_progress, drop_items (the drop slots beaten this time), bonus_item (the area's clear bonus, to the present box,
	// the first time every stage of the area is cleared), comp_item (the stage's complete item, the first time all its drops
	// are had), full_comp_item (the area's complete bonus, to the present box, the first time every stage of it is complete).
	// The beaten enemies' exp goes to the user and to each deck card; the stage's coins and the rest hp's bonus coins (as the
	// result shows them) and its gacha points are added.
	private JsonObject StageClear(Request request)
	{
		JsonObject user = request.USER;
		JsonObject play = TakePlay(request);
		JsonObject master = Section("master");
		JsonObject stage = FindById(master["stage"], ToInt(play["stage_id"]));
		int area_id = ToInt(stage["area_id"]);
		HashSet<int> appear = new HashSet<int>();
		foreach (JsonNode id in (JsonArray)play["appear"]) appear.Add(ToInt(id));
		HashSet<int> beaten = new HashSet<int>();
		foreach (string id in (request.Get("genocide") ?? string.Empty).Split(','))
		{
			int wave_enemy_id;
			if (int.TryParse(id, out wave_enemy_id) && appear.Contains(wave_enemy_id)) beaten.Add(wave_enemy_id);
		}

		int exp = 0;
		foreach (int id in beaten) exp += ToInt(FindById(master["enemy"], ToInt(FindById(master["wave_enemy"], id)["enemy_id"]))["exp"]);
		exp = exp * (100 + AreaBonusRate(area_id, EXP_UP)) / 100;
		int coin = ToInt(stage["money"]) * (100 + AreaBonusRate(area_id, COIN_UP)) / 100;
		int hp_bonus = (int)((float)coin * (ToInt(request.Get("rest_hp_rate")) - MIN_HP_RATE) / (100 - MIN_HP_RATE));
		user["money"] = Math.Min(ToInt(user["money"]) + coin + hp_bonus, ToInt(Section("config")["max_money"]));
		user["gacha_point"] = ToInt(user["gacha_point"]) + ToInt(stage["gacha_point"]) * (100 + AreaBonusRate(area_id, GACHA_POINT_UP)) / 100;
		AddUserExp(user, exp);

		JsonArray deck_cards = new JsonArray();
		for (int slot = 1; slot <= 3; slot++)
		{
			JsonObject card = UserCards(user, ToInt(user["decks"]["1"]["deck_" + slot]).ToString())[0];
			GrowCard(card, CardMaster(card), ToInt(card["exp"]) + exp, ToInt(card["expanded_count"]));
			deck_cards.Add(card.DeepClone());
		}

		JsonObject progress = StageProgress(user, stage);
		JsonArray new_cards = new JsonArray();
		JsonObject drop_items = new JsonObject();
		foreach (JsonNode reward in (JsonArray)play["reward"])
		{
			if (!beaten.Contains(ToInt(reward["id"]))) continue;
			AddItem(user, ToInt(reward["category_id"]), ToInt(reward["item_id"]), ToInt(reward["count"]), new_cards);
			string slot = ToInt(FindById(master["wave_enemy"], ToInt(reward["id"]))["drop_item_index"]).ToString();
			drop_items[slot] = 1;
			progress["drop_item_" + slot] = 1;
		}

		bool area_cleared = IsAreaDone(user, area_id, "status");
		bool area_complete = IsAreaDone(user, area_id, "comp_item");
		progress["status"] = 1;
		JsonNode comp_item = new JsonArray();
		if (ToInt(progress["comp_item"]) == 0 && ToInt(progress["drop_item_1"]) + ToInt(progress["drop_item_2"]) + ToInt(progress["drop_item_3"]) + ToInt(progress["drop_item_4"]) == 4)
		{
			progress["comp_item"] = 1;
			AddItem(user, ToInt(stage["comp_item_category_id"]), ToInt(stage["comp_item_item_id"]), ToInt(stage["comp_item_count"]), new_cards);
			comp_item = Reward(stage["comp_item_category_id"], stage["comp_item_item_id"], stage["comp_item_count"]);
		}
		JsonObject area = FindById(master["area"], area_id);
		JsonNode bonus_item = new JsonArray(), full_comp_item = new JsonArray();
		if (!area_cleared && IsAreaDone(user, area_id, "status"))
		{
			bonus_item = Reward(area["clear_bonus_category_id"], area["clear_bonus_item_id"], area["clear_bonus_count"]);
			AddPresent(user, bonus_item, (string)area["name"]);
		}
		if (!area_complete && IsAreaDone(user, area_id, "comp_item"))
		{
			full_comp_item = Reward(area["comp_bonus_category_id"], area["comp_bonus_item_id"], area["comp_bonus_count"]);
			AddPresent(user, full_comp_item, (string)area["name"]);
		}

		JsonObject answer = ItemCounts(user);
		foreach (string key in new[] { "rank", "exp", "stamina_max", "stamina_current", "stamina_recovery_time", "cost" }) answer[key] = Clone(user[key]);
		answer["deck_cards"] = deck_cards;
		answer["cards"] = new_cards;
		answer["present"] = Clone(user["present"]);
		answer["present_del"] = new JsonArray();
		answer["stage_progress"] = new JsonObject { ["stage_id"] = ToInt(stage["id"]), ["area_id"] = area_id, ["status"] = 1 };
		answer["drop_items"] = drop_items;
		answer["bonus_item"] = bonus_item;
		answer["comp_item"] = comp_item;
		answer["full_comp_item"] = full_comp_item;
		return answer;
	}

	// reward_id, skill_use => (nothing): the stage ends without rewards; its stamina is spent
	private JsonObject StageGiveUp(Request request)
	{
		TakePlay(request);
		return null;
	}

	// use_ticket (1: a continue ticket, 0: stones) => continue_ticket, stone, free_stone after the continue
	private JsonObject StageContinue(Request request)
	{
		JsonObject user = request.USER;
		if (!(user["stage_play"] is JsonObject)) throw new ApiError(BAD_REQUEST, "no stage is played");
		if (request.Get("use_ticket") == "1")
		{
			if (ToInt(user["continue_ticket"]) < 1) throw new ApiError(BAD_REQUEST, "no continue ticket");
			user["continue_ticket"] = ToInt(user["continue_ticket"]) - 1;
		}
		else
		{
			TakeStones(user, CONTINUE_STONES);
		}
		return new JsonObject { ["continue_ticket"] = ToInt(user["continue_ticket"]), ["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]) };
	}

	// The stage being played, which the request's reward_id names; it ends (is taken from the user).
	private static JsonObject TakePlay(Request request)
	{
		JsonObject play = request.USER["stage_play"] as JsonObject;
		if (play == null || ToInt(play["reward_id"]) != ToInt(request.Get("reward_id"))) throw new ApiError(BAD_REQUEST, "no such stage play");
		request.USER.Remove("stage_play");
		return play;
	}

	// The user's stamina now, with what it has recovered since stamina_recovery_time (kept in the user's data).
	private int Stamina(JsonObject user)
	{
		int stamina = ToInt(user["stamina_current"]), max = ToInt(user["stamina_max"]);
		int interval = Math.Max(1, ToInt(Section("config")["recover_second_time"]));
		if (stamina >= max) return stamina;
		DateTime since = DateTime.Parse((string)user["stamina_recovery_time"]);
		int recovered = (int)((DateTime.Parse(ServerTime()) - since).TotalSeconds / interval);
		if (recovered <= 0) return stamina;
		user["stamina_current"] = stamina = Math.Min(max, stamina + recovered);
		user["stamina_recovery_time"] = since.AddSeconds(recovered * interval).ToString(TIME_FORMAT);
		return stamina;
	}

	// The exp to the user; a rank up (the rank table's row holds the total exp that ends the rank) brings that rank's
	// stamina limit and cost, and the stamina full.
	private void AddUserExp(JsonObject user, int exp)
	{
		user["exp"] = ToInt(user["exp"]) + exp;
		int rank = ToInt(user["rank"]);
		foreach (JsonNode row in (JsonArray)Section("master_bundle")["exp"])
		{
			if (ToInt(row["rank"]) < rank || ToInt(row["exp"]) > ToInt(user["exp"])) continue;
			if (ToInt(row["rank"]) + 1 > ToInt(Section("config")["max_user_rank"])) break;
			rank = ToInt(row["rank"]) + 1;
		}
		if (rank == ToInt(user["rank"])) return;
		user["rank"] = rank;
		foreach (JsonNode row in (JsonArray)Section("master_bundle")["exp"])
		{
			if (ToInt(row["rank"]) != rank) continue;
			user["stamina_max"] = ToInt(row["stamina_max"]);
			user["cost"] = ToInt(row["cost"]);
		}
		FillStamina(user);
	}

	// The area's bonus rate (%) of that type, summed over its bonuses that last now.
	private int AreaBonusRate(int area_id, int bonus_type)
	{
		int rate = 0;
		DateTime now = DateTime.Parse(ServerTime());
		foreach (JsonNode bonus in (JsonArray)Section("master")["area_bonus_info"])
		{
			if (ToInt(bonus["area_id"]) != area_id || ToInt(bonus["bonus_type"]) != bonus_type) continue;
			if (now > DateTime.Parse((string)bonus["start_date"]) && now < DateTime.Parse((string)bonus["end_date"])) rate += Math.Max(1, ToInt(bonus["bonus_rate"]));
		}
		return rate;
	}

	// The user's progress of the stage (kept in users[].stage_progress, made when the stage is first cleared).
	private static JsonObject StageProgress(JsonObject user, JsonObject stage)
	{
		JsonObject progresses = user["stage_progress"] as JsonObject;
		if (progresses == null) user["stage_progress"] = progresses = new JsonObject();
		string key = ToInt(stage["id"]).ToString();
		if (!(progresses[key] is JsonObject)) progresses[key] = new JsonObject {
			["area_id"] = ToInt(stage["area_id"]), ["stage_id"] = ToInt(stage["id"]), ["comp_item"] = 0,
			["drop_item_1"] = 0, ["drop_item_2"] = 0, ["drop_item_3"] = 0, ["drop_item_4"] = 0, ["status"] = 0,
		};
		return (JsonObject)progresses[key];
	}

	// Whether every stage of the area has the progress flag (status: cleared, comp_item: complete).
	private bool IsAreaDone(JsonObject user, int area_id, string flag)
	{
		JsonObject progresses = user["stage_progress"] as JsonObject;
		foreach (JsonNode stage in (JsonArray)Section("master")["stage"])
		{
			if (ToInt(stage["area_id"]) != area_id) continue;
			JsonNode progress = progresses == null ? null : progresses[ToInt(stage["id"]).ToString()];
			if (progress == null || ToInt(progress[flag]) != 1) return false;
		}
		return true;
	}

	// A stage is open when it needs no other stage or the user has cleared the one it needs.
	private static bool IsStageOpen(JsonObject user, JsonObject stage)
	{
		int release_id = ToInt(stage["release_id"]);
		if (release_id == 0) return true;
		JsonObject progresses = user["stage_progress"] as JsonObject;
		JsonNode released_by = progresses == null ? null : progresses[release_id.ToString()];
		return released_by != null && ToInt(released_by["status"]) == 1;
	}

	// A reward as the clear answers it: category, item_id, count.
	private static JsonObject Reward(JsonNode category_id, JsonNode item_id, JsonNode count)
	{
		return new JsonObject { ["category"] = ToInt(category_id), ["item_id"] = ToInt(item_id), ["count"] = ToInt(count) };
	}

	// A reward into the user's present box.
	private static void AddPresent(JsonObject user, JsonNode reward, string text)
	{
		JsonArray present = user["present"] as JsonArray;
		if (present == null) user["present"] = present = new JsonArray();
		int next_id = 1;
		foreach (JsonNode entry in present) next_id = Math.Max(next_id, ToInt(entry["id"]) + 1);
		present.Add(new JsonObject { ["id"] = next_id, ["category_id"] = ToInt(reward["category"]), ["item_id"] = ToInt(reward["item_id"]), ["count"] = ToInt(reward["count"]), ["text"] = text });
	}

	private static JsonObject FindById(JsonNode list, int id)
	{
		foreach (JsonNode entry in (JsonArray)list)
		{
			if (ToInt(entry["id"]) == id) return (JsonObject)entry;
		}
		return null;
	}
}

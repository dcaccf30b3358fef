// The game-server stand-in (not the real server): the stage and stamina API paths (stage list,
// stamina heal, stage start, clear, give-up, continue), one handler method each, registered by
// RegisterStageHandlers. The stages are data.json's master.stage (and master.wave_list, the wave
// count of each); the user's stamina is users[].stamina_current, which recovers one point every
// config.recover_second_time seconds after users[].stamina_recovery_time, up to stamina_max, as the
// client counts it.
using System;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private const string STAGE_REFUSED = "E1002";

	private void RegisterStageHandlers()
	{
		Add("Stage/update", StageUpdate, true);
		Add("stamina/item", StaminaItem, true);
		Add("stamina/stone", StaminaStone, true);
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
		if (ToInt(user["heal_ticket"]) < 1) throw new ApiError(STAGE_REFUSED, "no heal ticket");
		user["heal_ticket"] = ToInt(user["heal_ticket"]) - 1;
		return StaminaHealed(user);
	}

	// => the stamina full again for one stone (the free stones taken first): the same fields
	private JsonObject StaminaStone(Request request)
	{
		JsonObject user = request.USER;
		if (!TakeStones(user, 1)) throw new ApiError(STAGE_REFUSED, "not enough stones");
		return StaminaHealed(user);
	}

	private JsonObject StaminaHealed(JsonObject user)
	{
		user["stamina_current"] = ToInt(user["stamina_max"]);
		user["stamina_recovery_time"] = ServerTime();
		return new JsonObject {
			["stamina_current"] = ToInt(user["stamina_current"]), ["stamina_recovery_time"] = (string)user["stamina_recovery_time"],
			["stone"] = ToInt(user["stone"]), ["free_stone"] = ToInt(user["free_stone"]), ["heal_ticket"] = ToInt(user["heal_ticket"]),
		};
	}

	// Takes stones, the free ones first; false (and nothing taken) when the user has fewer.
	private static bool TakeStones(JsonObject user, int count)
	{
		int free_stone = ToInt(user["free_stone"]), stone = ToInt(user["stone"]);
		if (free_stone + stone < count) return false;
		int from_free = Math.Min(free_stone, count);
		user["free_stone"] = free_stone - from_free;
		user["stone"] = stone - (count - from_free);
		return true;
	}
}

/*
 * Builds display text and effect values for the area bonuses that are live for a given area. Both
 * GetActiveBonuses overloads filter the master bonus list by area and by server time, and the text
 * and stamina methods work from that filtered set.
 */
using System;
using UnityEngine;

public class AppAreaBonusHelper : aeBase
{
    /// <summary>
    /// Templates are indexed by bonus type minus one, so the enum values must start at 1 and follow
    /// this order; $rate$ and $item$ are placeholders filled in below.
    /// </summary>
    private static readonly string[] AREA_BONUS_TEXTS = new string[]
	{
		"スタミナ半分",
		"ドロップ$rate$％増加",
		"$item$$rate$％増加",
		"$item$$rate$％増加",
		"EXP$rate$％増加"
	};

	public static string GetAreaBonusText(int area_id)
	{
		string result = string.Empty;
		AppMasterAreaBonusInfo[] activeBonuses = AppAreaBonusHelper.GetActiveBonuses(area_id);
		if (activeBonuses.Length > 0)
		{
			for (int i = 0; i < activeBonuses.Length; i++)
			{
				string text = AppAreaBonusHelper.AREA_BONUS_TEXTS[(int)(activeBonuses[i].GetBonusType() - 1)];
				// HalfStamina text has no placeholders and is used as is; the other cases
				// substitute the rate and, for point and coin bonuses, the item category name.
				// Types without a case pass through untouched.
				switch (activeBonuses[i].GetBonusType())
				{
				case AppMasterAreaBonusInfo.eAreaBonusType.HalfStamina:
					break;
				case AppMasterAreaBonusInfo.eAreaBonusType.DropUp:
				case AppMasterAreaBonusInfo.eAreaBonusType.ExpUp:
					text = text.Replace("$rate$", activeBonuses[i].GetBonusRate().ToString());
					break;
				case AppMasterAreaBonusInfo.eAreaBonusType.GachaPointUp:
					text = text.Replace("$item$", AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.GachaPoint));
					text = text.Replace("$rate$", activeBonuses[i].GetBonusRate().ToString());
					break;
				case AppMasterAreaBonusInfo.eAreaBonusType.CoinUp:
					text = text.Replace("$item$", AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money));
					text = text.Replace("$rate$", activeBonuses[i].GetBonusRate().ToString());
					break;
				default:
					break;
				}
				// Each text gets a trailing space, so two bonuses give "A B "; no active bonuses
				// gives an empty string.
				result = result + text + " ";
			}
		}
		return result;
	}

	public static AppMasterAreaBonusInfo[] GetActiveBonuses(int area_id, AppMasterAreaBonusInfo.eAreaBonusType bounus_type)
	{
		AppMasterAreaBonusInfo[] activeBonuses = AppAreaBonusHelper.GetActiveBonuses(area_id);
		return Array.FindAll<AppMasterAreaBonusInfo>(activeBonuses, (AppMasterAreaBonusInfo info) => info.GetBonusType() == bounus_type);
	}

	public static AppMasterAreaBonusInfo[] GetActiveBonuses(int area_id)
	{
		AppMasterAreaBonusInfo[] areaBonusInfos = AppMaster.GetAreaBonusInfos();
		// Start and end times are both exclusive: a bonus counts only while server time is
		// strictly between them.
		return Array.FindAll<AppMasterAreaBonusInfo>(areaBonusInfos, (AppMasterAreaBonusInfo info) => info.GetAreaID() == area_id && AppMasterConfig.GetServerTime() > info.GetStartDate() && AppMasterConfig.GetServerTime() < info.GetEndDate());
	}

	public static float GetRequementStaminaMargin(int area_id)
	{
		AppMasterAreaBonusInfo[] activeBonuses = AppAreaBonusHelper.GetActiveBonuses(area_id);
		for (int i = 0; i < activeBonuses.Length; i++)
		{
			if (activeBonuses[i].GetBonusType() == AppMasterAreaBonusInfo.eAreaBonusType.HalfStamina)
			{
				// One HalfStamina bonus is enough; a stage costing 15 stamina becomes 7 once the
				// caller truncates 7.5.
				return 0.5f;
			}
		}
		return 1f;
	}
}

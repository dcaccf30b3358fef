/*
 * Represents one card the user owns. It keeps the user-specific state itself: id, master id,
 * level, experience, expansion count and the protected flag. Every other stat is read by
 * forwarding to the linked master card, so those getters need a non-null master card. The maximum
 * level is derived as the master card's maximum plus 5 per expansion. SetExpandabledCount
 * recomputes it whenever the expansion count changes.
 */
using UnityEngine;
using System;

public class AppUserCard : aeBase, AppCardDataInterface
{
	// properties
	private int m_id;
	private int m_master_id;
	private int m_expanded_count;
	private int m_level;
	private int m_level_max;
	private int m_exp;
	private bool m_protect;
	private AppMasterCard m_master_card;

	// public operator
	public AppUserCard (aeJson.aeJsonData json, AppMasterCard master_card)
	{
		// initialize
		m_id = (int)json ["id"];
		m_level = (int)json ["level"];
		m_exp = (int)json ["exp"];
		m_expanded_count = (int)json ["expanded_count"];
		m_master_id = (int)json ["master_id"];
		// Any positive value counts as protected; 0 or a negative value does not.
		m_protect = (int)json ["protected"] > 0;
		m_master_card = master_card;
		// For example, a master maximum of 50 with 2 expansions gives 60. Without a master card
		// the maximum is 0.
		m_level_max = master_card != null ? master_card.GetLevelMax () + m_expanded_count * 5 : 0;
	}
	/// <summary>
	/// master_card is used without a null check, so it must be non-null here. The stored maximum is
	/// derived from it and the expansion count.
	/// </summary>
	public AppUserCard (int id, int level, int level_max, int exp, int expanded_count, int master_id, AppMasterCard master_card)
	{
		m_id = id;
		m_level = level;
		m_exp = exp;
		m_expanded_count = expanded_count;
		m_master_id = master_id;
		m_master_card = master_card;
		m_level_max = level_max;
		m_level_max = master_card.GetLevelMax () + m_expanded_count * 5;
	}
	public int GetID ()
	{
		return m_id;
	}
	public int GetMasterID ()
	{
		return m_master_id;
	}
	/// <summary>
	/// From here on, most getters forward straight to the master card.
	/// </summary>
	public string GetName ()
	{
		return m_master_card.GetName ();
	}
	public string GetKanaName ()
	{
		return m_master_card.GetKanaName ();
	}
	public int GetResourceID ()
	{
		return m_master_card.GetResourceID ();
	}
	public int GetMaterial ()
	{
		return m_master_card.GetMaterial ();
	}
	public AppSkillDataHelper.eBubleAttackType GetAttackType ()
	{
		return m_master_card.GetAttackType ();
	}
	public int GetGrowType ()
	{
		return m_master_card.GetGrowType ();
	}
	public int GetExpandableCount ()
	{
		return m_master_card.GetExpandableCount ();
	}
	public int GetLevel ()
	{
		return m_level;
	}
	/// <summary>
	/// Includes the expansion bonus. GetMasterCardLevelMax returns the master's base value without
	/// it.
	/// </summary>
	public int GetLevelMax ()
	{
		return m_level_max;
	}
	public int GetMasterCardLevelMax ()
	{
		return m_master_card.GetLevelMax ();
	}
	/// <summary>
	/// Returns the same master value as GetLevelLimit.
	/// </summary>
	public int GetLevelExpandableMax ()
	{
		return m_master_card.GetLevelLimit ();
	}
	public int GetAmmoMin ()
	{
		return m_master_card.GetAmmoMin ();
	}
	public int GetAmmoMax ()
	{
		return m_master_card.GetAmmoMax ();
	}
	public int GetAmmoRecoverPercount ()
	{
		return m_master_card.GetAmmoRecoverPercount ();
	}
	public int GetAmmoRecoverRateMin ()
	{
		return m_master_card.GetAmmoRecoverRateMin ();
	}
	public int GetAmmoRecoverRateMax ()
	{
		return m_master_card.GetAmmoRecoverRateMax ();
	}
	public int GetAttackMin ()
	{
		return m_master_card.GetAttackMin ();
	}
	public int GetAttackMax ()
	{
		return m_master_card.GetAttackMax ();
	}
	public int GetAttackRateMin ()
	{
		return m_master_card.GetAttackRateMin ();
	}
	public int GetAttackRateMax ()
	{
		return m_master_card.GetAttackRateMax ();
	}
	public int GetChargeRateMin ()
	{
		return m_master_card.GetChargeRateMin ();
	}
	public int GetChargeRateMax ()
	{
		return m_master_card.GetChargeRateMax ();
	}
	public int GetCargeScaleMin ()
	{
		return m_master_card.GetCargeScaleMin ();
	}
	public int GetCargeScaleMax ()
	{
		return m_master_card.GetCargeScaleMax ();
	}
	public int GetNockBackMin ()
	{
		return m_master_card.GetNockBackMin ();
	}
	public int GetNockBackMax ()
	{
		return m_master_card.GetNockBackMax ();
	}
	public int GetCost ()
	{
		return m_master_card.GetCost ();
	}
	public int GetExp ()
	{
		return m_exp;
	}
	public int GetRarity ()
	{
		return m_master_card.GetRarity ();
	}
	public int GetSkillID ()
	{
		return m_master_card.GetSkillID ();
	}
	public int GetExpandedCount ()
	{
		return m_expanded_count;
	}
	/// <summary>
	/// Recomputes the maximum as the master maximum plus 5 per expansion; for example, 3 expansions
	/// add 15. The current level is not adjusted.
	/// </summary>
	public void SetExpandabledCount (int expandabled_count)
	{
		m_expanded_count = expandabled_count;
		m_level_max = m_master_card.GetLevelMax () + m_expanded_count * 5;
	}
	public bool GetProtected ()
	{
		return m_protect;
	}

	public void SetProtected (bool protect)
	{
		m_protect = protect;
	}

	public void SetExp (int exp)
	{
		m_exp = exp;
	}
		
	
	/// <summary>
	/// The level is stored as given, with no check against the level maximum.
	/// </summary>
	public void SetLevel (int level)
	{
		m_level = level;
	}
	public int GetVoiceID() {
		return m_master_card.GetVoiceID ();
	}

	public AppMasterCard GetMasterCard ()
	{
		return m_master_card;
	}

	public int GetLevelLimit ()
	{
		return m_master_card.GetLevelLimit ();
	}
	
	public int GetGalleryPriority ()
	{
		return m_master_card.GetGalleryPriority ();
	}
	
	public DateTime GetGalleryDisplayDate ()
	{
		return m_master_card.GetGalleryDisplayDate ();
	}
}

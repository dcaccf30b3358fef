/*
 * Holds the minimum and maximum weapon values for one attack type: ammo recovery, attack, attack
 * rate, charge rate, charge scale and knockback. It can be built either from explicit values or
 * from a JSON row, and the getters only return what was stored. Nothing here checks that a minimum
 * is at most its maximum.
 */
using UnityEngine;

public class AppMasterWeapon : aeBase {
	// flags

	// properties
	private AppSkillDataHelper.eBubleAttackType m_attack_type;
	private int m_ammo_recover_rate_min;
	private int m_ammo_recover_rate_max;
	private int m_attack_min;
	private int m_attack_max;
	private int m_attack_rate_min;
	private int m_attack_rate_max;
	private float m_charge_rate_min;
	private float m_charge_rate_max;
	private float m_charge_scale_min;
	private float m_charge_scale_max;
	private float m_knockback_min;
	private float m_knockback_max;

	// public operator
	public AppMasterWeapon(
        AppSkillDataHelper.eBubleAttackType attack_type,
		int ammo_recover_rate_min,
		int ammo_recover_rate_max,
		int attack_min,
		int attack_max,
		int attack_rate_min,
		int attack_rate_max,
		float charge_rate_min,
		float charge_rate_max,
		float charge_scale_min,
		float charge_scale_max,
		float knockback_min,
		float knockback_max
	) {
		m_attack_type = attack_type;
		m_ammo_recover_rate_min = ammo_recover_rate_min;
		m_ammo_recover_rate_max = ammo_recover_rate_max;
		m_attack_min = attack_min;
		m_attack_max = attack_max;
		m_attack_rate_min = attack_rate_min;
		m_attack_rate_max = attack_rate_max;
		m_charge_rate_min = charge_rate_min;
		m_charge_rate_max = charge_rate_max;
		m_charge_scale_min = charge_scale_min;
		m_charge_scale_max = charge_scale_max;
		m_knockback_min = knockback_min;
		m_knockback_max = knockback_max;
	} // public AppMasterWeapon(
	/// <summary>
	/// The JSON keys differ from the field names. The attack type comes from "id", cast from an
	/// integer. Ammo recovery reads "heal_rate_*", charge rate reads "charge_speed_*", charge scale
	/// reads "charge_size_*", and knockback reads "backpack_*".
	/// </summary>
	public AppMasterWeapon(aeJson.aeJsonData json)
	{
		// setup
		m_attack_type = (AppSkillDataHelper.eBubleAttackType)(int)json ["id"];
		m_attack_min = (int)json ["attack_min"];
		m_attack_rate_min = (int)json ["attack_rate_min"];
		m_ammo_recover_rate_min = (int)json ["heal_rate_min"];
		// Float values are read as double and narrowed to float.
		m_charge_rate_min = (float)(double)json ["charge_speed_min"];
		m_charge_scale_min = (float)(double)json ["charge_size_min"];
		m_knockback_min = (float)(double)json ["backpack_min"];
		m_attack_max = (int)json ["attack_max"];
		m_attack_rate_max = (int)json ["attack_rate_max"];
		m_ammo_recover_rate_max = (int)json ["heal_rate_max"];
		m_charge_rate_max = (float)(double)json ["charge_speed_max"];
		m_charge_scale_max = (float)(double)json ["charge_size_max"];
		m_knockback_max = (float)(double)json ["backpack_max"];
	} // public AppMasterWeapon(
	public AppSkillDataHelper.eBubleAttackType GetAttackType()
	{
		return m_attack_type;
	} // public AppSkillDataHelper.eBubleAttackType GetAttackType()
	public int GetAmmoRecoverRateMin() {
		return m_ammo_recover_rate_min;
	}
	public int GetAmmoRecoverRateMax() {
		return m_ammo_recover_rate_max;
	}
	public int GetAttackMin() {
		return m_attack_min;
	}
	public int GetAttackMax() {
		return m_attack_max;
	}
	public int GetAttackRateMin() {
		return m_attack_rate_min;
	}
	public int GetAttackRateMax() {
		return m_attack_rate_max;
	}
	public float GetChargeRateMin() {
		return m_charge_rate_min;
	}
	public float GetChargeRateMax() {
		return m_charge_rate_max;
	}
	/// <summary>
	/// Returns the value loaded from "charge_size_min" when built from JSON.
	/// </summary>
	public float GetCargeScaleMin() {
		return m_charge_scale_min;
	}
	public float GetCargeScaleMax() {
		return m_charge_scale_max;
	}
	public float GetNockBackMin() {
		return m_knockback_min;
	}
	public float GetNockBackMax() {
		return m_knockback_max;
	}

	// private methods
} // public class AppMasterWeapon : aeBase

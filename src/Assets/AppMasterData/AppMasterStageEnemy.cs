/*
 * Holds one enemy's master stats, read from a JSON row in the constructor and then only exposed
 * through getters. The constructor converts each value as it reads it: enum names are parsed,
 * whole numbers are cast, and decimal numbers are read as double and narrowed to float. The
 * support interval is divided by 1000 and the update date is parsed from text. No setter exists,
 * so the values stay as loaded for the life of the object.
 */
using UnityEngine;

public class AppMasterStageEnemy : aeBase
{
	// flags
	// properties
	private int m_id;
	private AppEnemyData.eEnemyType m_type;
	private string m_model_id;
	private float m_scale;
	private int m_attack;
	private int m_motivity;
	private float m_knock_back;
	private int m_hp;
	private float m_damage_nomal;
	private float m_damage_rapid;
	private float m_damage_heap;
	private float m_damage_explosion;
	private float m_damage_all;
	private float m_attack_range;
	private float m_damage_poison;
	private float m_support_attack;
	private float m_support_heal;
	private float m_support_accelerator;
	private float m_support_reduction;
	private float m_support_interval;
	private AppEnemyData.eHPGaugeType m_hp_view_type;
	private System.DateTime m_update_date;
	private int m_exp;

	// public operator
	public AppMasterStageEnemy (aeJson.aeJsonData json)
	{
		// setup
		this.m_id                      = (int)json ["id"];
		// The enemy type is matched by member name through Enum.Parse. A string that names no
		// member throws, so the whole row fails to load.
		this.m_type                    = (AppEnemyData.eEnemyType)System.Enum.Parse (typeof(AppEnemyData.eEnemyType), (string)json ["type"]);
		this.m_model_id                = (string)json ["model_id"];
		// This and every other float field is read from the JSON as double and narrowed to float,
		// the same two-step cast used throughout this constructor.
		this.m_scale                   = (float)(double)json ["scale"];
		this.m_attack                  = (int)json ["attack"];
		this.m_motivity                = (int)json ["motivity"];
		this.m_knock_back              = (float)(double)json ["knock_back"];
		this.m_hp                      = (int)json ["hp"];
		this.m_damage_nomal            = (float)(double)json ["damage_nomal"];
		this.m_damage_rapid            = (float)(double)json ["damage_rapid"];
		this.m_damage_heap             = (float)(double)json ["damage_heap"];
		this.m_damage_explosion        = (float)(double)json ["damage_explosion"];
		this.m_damage_all              = (float)(double)json ["damage_all"];
		this.m_attack_range            = (float)(double)json ["attack_range"];
		this.m_damage_poison           = (float)(double)json ["damage_poison"];
		this.m_support_attack          = (float)(double)json ["support_attack"];
		this.m_support_heal            = (float)(double)json ["support_heal"];
		this.m_support_accelerator     = (float)(double)json ["support_accelerator"];
		this.m_support_reduction       = (float)(double)json ["support_reduction"];
		// Divided by 1000 as it is stored, so 2500 in the data becomes 2.5 here.
		// GetSupportInterval returns this scaled value, not the raw number.
		this.m_support_interval        = (float)(double)json ["support_interval"] / 1000f;
		// Unlike the enemy type, the gauge type is cast from an integer. An integer with no
		// matching member is kept without error.
		this.m_hp_view_type            = (AppEnemyData.eHPGaugeType)(int)json ["view_hp_gauge"];
		// DateTime.Parse reads the text with the current culture and throws FormatException if it
		// cannot read it.
		this.m_update_date             = System.DateTime.Parse ((string)json ["update_date"]);
		this.m_exp                     = (int)json ["exp"];
	}
	/// <summary>
	/// Only forwards to the base class; no field here is cleared.
	/// </summary>
	public override void Dispose ()
	{
		base.Dispose ();
    }
	public int GetId()
	{
		return m_id;
	}
	public AppEnemyData.eEnemyType GetEnemyType()
	{
		return m_type;
	}
	public string GetModelId()
	{
		return m_model_id;
	}
	public float GetScale()
	{
		return m_scale;
	}
	public int GetAttack()
	{
		return m_attack;
	}
	public int GetMotivity()
	{
		return m_motivity;
	}
	public float GetKnockBack()
	{
		return m_knock_back;
	}
	public int GetHp()
	{
		return m_hp;
	}
	public float GetDamageRateNomal()
	{
		return m_damage_nomal;
	}
	public float GetDamageRateRapid()
	{
		return m_damage_rapid;
	}
	public float GetDamageRateHeap()
	{
		return m_damage_heap;
	}
	public float GetDamageRateExplosion()
	{
		return m_damage_explosion;
	}
	public float GetDamageRateAll()
	{
		return m_damage_all;
	}
    public float GetAttackRange()
    {
        return m_attack_range;
    }
	public float GetDamagePoison()
	{
		return m_damage_poison;
	}
	public float GetSupportAttack()
	{
		return m_support_attack;
	}
	public float GetSupportHeal()
	{
		return m_support_heal;
	}
	public float GetSupportAccelerator()
	{
		return m_support_accelerator;
	}
	public float GetSupportReduction()
	{
		return m_support_reduction;
	}
	/// <summary>
	/// Returns the interval after the division by 1000 made in the constructor.
	/// </summary>
	public float GetSupportInterval()
	{
		return m_support_interval;
	}
	public AppEnemyData.eHPGaugeType GetHpViewType()
	{
		return m_hp_view_type;
	}
	public System.DateTime GetUpdateDate()
	{
		return m_update_date;
	}
	public int GetExp()
	{
		return m_exp;
	}
}

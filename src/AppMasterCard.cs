/*
 * Holds one card master row: the JSON constructor reads each key and forwards the values
 * positionally to the second constructor, which stores them, so that argument list must match the
 * parameter order exactly. Several fields take JSON keys under other names, and the reserve slot
 * receives 0 from the JSON constructor and is never stored. After construction nothing changes the
 * fields and the getters just return them. Min and max pairs are kept as given, without ordering
 * or clamping.
 */
using UnityEngine;
using System;

/// <summary>
/// カード一覧のマスター.
/// </summary>
public class AppMasterCard : aeBase, AppCardDataInterface
{
	private int									m_id;							///< マスターID
	private string								m_name;							///< 名前
	private string								m_kana_name;					///< 名前(かな)
	private int									m_resource_id;					///< 画像リソースID
	private int									m_material;						///< 素材カードか(1:素材)
	/// <summary>
	/// Cast from the JSON int through eBubleAttackType; any integer is accepted, since an enum cast
	/// does not validate.
	/// </summary>
	private AppSkillDataHelper.eBubleAttackType	m_attack_type;					///< 攻撃属性
	private int									m_grow_type;					///< 成長タイプ
	private int									m_expandable_count;				///< 限界突破できる回数
	private int									m_gallery_priority;				///< 図鑑の並び順
	/// <summary>
	/// Parsed once in the constructor by AppDateTime.DateParse from the "gallery_display_date"
	/// string.
	/// </summary>
	private DateTime							m_gallery_display_date;			///< 図鑑に表示する日
	private int									m_rarity;						///< レアリティ
	private int									m_cost;							///< コスト
	private int									m_skill_id;						///< スキルID
	private int									m_voice_id;						///< ボイスID
	/// <summary>
	/// Read from JSON key "ammo_recover_percount", which the JSON constructor passes after ammo_min
	/// and ammo_max, matching the parameter order.
	/// </summary>
	private int									m_ammo_recover_percount;		///< 弾の回復数
	private int									m_ammo_min;						///< 弾数
	private int									m_ammo_max;
	/// <summary>
	/// Filled from JSON keys "heal_rate_min" and "heal_rate_max" through the ammo_recover_rate
	/// parameters.
	/// </summary>
	private int									m_ammo_recover_rate_min;		///< 弾の回復速度
	private int									m_ammo_recover_rate_max;
	private int									m_attack_min;					///< 攻撃力
	private int									m_attack_max;
	private int									m_attack_rate_min;				///< 連射速度
	private int									m_attack_rate_max;
	/// <summary>
	/// Filled from "charge_speed_min" and "charge_speed_max".
	/// </summary>
	private int									m_charge_rate_min;				///< チャージ速度
	private int									m_charge_rate_max;
	/// <summary>
	/// Filled from "charge_size_min" and "charge_size_max".
	/// </summary>
	private int									m_charge_scale_min;				///< チャージの大きさ
	private int									m_charge_scale_max;
	/// <summary>
	/// Filled from "backpack_min" and "backpack_max".
	/// </summary>
	private int									m_knockback_min;				///< ノックバック
	private int									m_knockback_max;
	private int									m_level_limit;					///< 限界突破込みの最大レベル
	private int									m_level_max;					///< 最大レベル

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterCard( aeJson.aeJsonData json ) :
		this( (int)json["id"],
		      (string)json["name"],
		      (string)json["kana_name"],
		      (int)json["resource_id"],
		      (int)json["material"],
		      (AppSkillDataHelper.eBubleAttackType)(int)json["attack_type"],
		      (int)json["grow_type"],
		      (int)json["expandable_count"],
		      (int)json["gallery_priority"],
		      (string)json["gallery_display_date"],
		      (int)json["rarity"],
		      (int)json["cost"],
		      (int)json["skill_id"],
		      (int)json["voice_id"],
		      0,
		      (int)json["ammo_min"],
		      (int)json["ammo_max"],
		      (int)json["ammo_recover_percount"],
		      (int)json["heal_rate_min"],
		      (int)json["heal_rate_max"],
		      (int)json["attack_min"],
		      (int)json["attack_max"],
		      (int)json["attack_rate_min"],
		      (int)json["attack_rate_max"],
		      (int)json["charge_speed_min"],
		      (int)json["charge_speed_max"],
		      (int)json["charge_size_min"],
		      (int)json["charge_size_max"],
		      (int)json["backpack_min"],
		      (int)json["backpack_max"],
		      (int)json["level_limit"],
		      (int)json["level_max"] )
	{
	}

	/// <summary>
	/// コンストラクタ(reserve は予備で使わない)
	/// </summary>
	public AppMasterCard( int id, string name, string kana_name, int resource_id, int material, AppSkillDataHelper.eBubleAttackType attack_type,
	                      int grow_type, int expandable_count, int gallery_priority, string gallery_display_date,
	                      int rarity, int cost, int skill_id, int voice_id, int reserve,
	                      int ammo_min, int ammo_max, int ammo_recover_percount, int ammo_recover_rate_min, int ammo_recover_rate_max,
	                      int attack_min, int attack_max, int attack_rate_min, int attack_rate_max,
	                      int charge_rate_min, int charge_rate_max, int charge_scale_min, int charge_scale_max, int knockback_min, int knockback_max,
	                      int level_limit, int level_max )
	{
		m_id						= id;
		m_name						= name;
		m_kana_name					= kana_name;
		m_resource_id				= resource_id;
		m_material					= material;
		m_attack_type				= attack_type;
		m_grow_type					= grow_type;
		m_expandable_count			= expandable_count;
		m_gallery_priority			= gallery_priority;
		// The only argument transformed in the constructor; every other value is assigned as
		// passed.
		m_gallery_display_date		= AppDateTime.DateParse( gallery_display_date );
		m_rarity					= rarity;
		m_cost						= cost;
		m_skill_id					= skill_id;
		m_voice_id					= voice_id;
		// Assigned in field order rather than parameter order; the names, not positions, tie each
		// value to its field.
		m_ammo_recover_percount		= ammo_recover_percount;
		m_ammo_min					= ammo_min;
		m_ammo_max					= ammo_max;
		m_ammo_recover_rate_min		= ammo_recover_rate_min;
		m_ammo_recover_rate_max		= ammo_recover_rate_max;
		m_attack_min				= attack_min;
		m_attack_max				= attack_max;
		m_attack_rate_min			= attack_rate_min;
		m_attack_rate_max			= attack_rate_max;
		m_charge_rate_min			= charge_rate_min;
		m_charge_rate_max			= charge_rate_max;
		m_charge_scale_min			= charge_scale_min;
		m_charge_scale_max			= charge_scale_max;
		m_knockback_min				= knockback_min;
		m_knockback_max				= knockback_max;
		m_level_limit				= level_limit;
		m_level_max					= level_max;
	}

	/// <summary>
	/// Returns the JSON "id"; the skill and voice ids here are plain numbers, and this class looks
	/// nothing up.
	/// </summary>
	public int GetMasterID()									{ return m_id; }
	public string GetName()										{ return m_name; }
	public string GetKanaName()									{ return m_kana_name; }
	public int GetResourceID()									{ return m_resource_id; }
	/// <summary>
	/// Returns the raw int; the class offers no bool form of it.
	/// </summary>
	public int GetMaterial()									{ return m_material; }
	public AppSkillDataHelper.eBubleAttackType GetAttackType()	{ return m_attack_type; }
	public int GetGrowType()									{ return m_grow_type; }
	public int GetExpandableCount()								{ return m_expandable_count; }
	public int GetAmmoMin()										{ return m_ammo_min; }
	public int GetAmmoMax()										{ return m_ammo_max; }
	public int GetAmmoRecoverPercount()							{ return m_ammo_recover_percount; }
	/// <summary>
	/// Return the values read from "heal_rate_min" and "heal_rate_max".
	/// </summary>
	public int GetAmmoRecoverRateMin()							{ return m_ammo_recover_rate_min; }
	public int GetAmmoRecoverRateMax()							{ return m_ammo_recover_rate_max; }
	public int GetAttackMin()									{ return m_attack_min; }
	public int GetAttackMax()									{ return m_attack_max; }
	public int GetAttackRateMin()								{ return m_attack_rate_min; }
	public int GetAttackRateMax()								{ return m_attack_rate_max; }
	/// <summary>
	/// Return the values read from "charge_speed_min" and "charge_speed_max".
	/// </summary>
	public int GetChargeRateMin()								{ return m_charge_rate_min; }
	public int GetChargeRateMax()								{ return m_charge_rate_max; }
	/// <summary>
	/// Callers must use these spellings: GetCargeScaleMin/Max and GetNockBackMin/Max return the
	/// charge scale and knockback pairs.
	/// </summary>
	public int GetCargeScaleMin()								{ return m_charge_scale_min; }
	public int GetCargeScaleMax()								{ return m_charge_scale_max; }
	/// <summary>
	/// Return the values read from "backpack_min" and "backpack_max".
	/// </summary>
	public int GetNockBackMin()									{ return m_knockback_min; }
	public int GetNockBackMax()									{ return m_knockback_max; }
	public int GetCost()										{ return m_cost; }
	public int GetRarity()										{ return m_rarity; }
	public int GetSkillID()										{ return m_skill_id; }
	public int GetVoiceID()										{ return m_voice_id; }
	/// <summary>
	/// GetLevelLimit and GetLevelMax return separate JSON values; nothing here derives one from the
	/// other or compares them.
	/// </summary>
	public int GetLevelLimit()									{ return m_level_limit; }
	public int GetLevelMax()									{ return m_level_max; }
	public int GetGalleryPriority()								{ return m_gallery_priority; }
	/// <summary>
	/// Returns the DateTime parsed at construction, not the source string.
	/// </summary>
	public DateTime GetGalleryDisplayDate()						{ return m_gallery_display_date; }
};

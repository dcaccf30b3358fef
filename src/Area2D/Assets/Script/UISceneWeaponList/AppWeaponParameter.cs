/*
 * Computes a card's weapon stats at a given level from its master min/max values along a growth
 * curve chosen by grow type. GetWeaponParametor then maps those level-scaled values through the
 * min/max range of the weapon entry matching the card's attack type. GetGrowTypeName maps grow
 * type numbers to display names.
 */
using System.Collections.Generic;

public class AppWeaponParameter : aeBase
{
	/*
	 * MAX 有効値
	 */
	private const float MAX_VALUE = 8000f;

	/*
	 * 成長タイプ名前
	 */
	private const string NO_GROW_TYPE_NAME = "無し";
	/// <summary>
	/// Filled once by the static constructor; GetGrowTypeName falls back to NO_GROW_TYPE_NAME for
	/// any key not added there.
	/// </summary>
	private static readonly Dictionary< int, string>	GROW_TYPE_NAMES;
	static AppWeaponParameter()
	{
		Dictionary<int, string> work = new Dictionary<int, string>();
		work.Add(1, "早熟");
		work.Add(2, "通常");
		work.Add(3, "晩成");
		GROW_TYPE_NAMES = work;
	}

	private int m_attack_power;
	private float m_attack_rate;
	private float m_recovery_rate;
	private float m_nock_back;
	private float m_charge_speed;
	private float m_charge_size;
	private int m_ammo_count;

	/*
	 * ユーザーカードの現在レベルのステータスを計算する
	 */
	public static AppWeaponParameter GetWeaponStatus(AppUserCard card)
	{
		// Uses the card's master data at the card's current level.
		return GetWeaponStatus(card.GetMasterCard(),card.GetLevel());
	}

	/*
	 * カードデータを指定したレベルのステータスを計算
	 */
	public static AppWeaponParameter GetWeaponStatus(AppCardDataInterface card, int card_level)
	{	
		// 指定レベルのカード情報の取得
		return new AppWeaponParameter()
		{
			// 計算上の数値の設定
			m_attack_power = (int)CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetAttackMin(), card.GetAttackMax()),
			m_attack_rate = (int)CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetAttackRateMin(), card.GetAttackRateMax()),
			m_recovery_rate = (int)CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetAmmoRecoverRateMin(), card.GetAmmoRecoverRateMax()),
			m_nock_back = (int)CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetNockBackMin(), card.GetNockBackMax()),
			m_charge_speed = CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetChargeRateMin(), card.GetChargeRateMax()),
			m_charge_size = CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetCargeScaleMin(), card.GetCargeScaleMax()),
			m_ammo_count = (int)CalcParametor(card.GetGrowType(), card_level, card.GetLevelMax(), card.GetLevelLimit(), card.GetAmmoMin(), card.GetAmmoMax()),
		};
	}

	/*
	 * ユーザーカードの装備武器を確認し、適切な補正を行ったステータスを計算する
	 */
	public static AppWeaponParameter GetWeaponParametor(AppUserCard card)
	{
		return GetWeaponParametor(card.GetMasterCard(),card.GetLevel());
	}

	/*
	 * 装備武器を確認し、適切な補正を行ったステータスを計算する
	 */
	public static AppWeaponParameter GetWeaponParametor(AppCardDataInterface card, int card_level)
	{
		AppMasterWeapon[] weapon = AppMaster.GetWeapon();
		// A weapon entry with the card's attack type must exist; the first match is used.
		int index = System.Array.FindIndex(weapon, delegate (AppMasterWeapon weapon_input)
		{
			return (card.GetAttackType() == weapon_input.GetAttackType());
		});

		// Each value from GetWeaponStatus is already truncated to a whole number by CalcParametor.
		// Ammo count keeps its level-scaled value; the other six stats are mapped below.
		AppWeaponParameter status = AppWeaponParameter.GetWeaponStatus(card, card_level);
		// For example, with weapon min 1.0, max 2.0 and input 4000: (2 − 1) / 8000 × 4000 + 1 =
		// 1.5. Attack power is then cast back to int.
		status.m_attack_power = (int)CalcParametor(weapon[index].GetAttackMin(), weapon[index].GetAttackMax(), status.m_attack_power);
		status.m_attack_rate = CalcParametor(weapon[index].GetAttackRateMin(), weapon[index].GetAttackRateMax(), status.m_attack_rate);
		status.m_recovery_rate = CalcParametor(weapon[index].GetAmmoRecoverRateMin(), weapon[index].GetAmmoRecoverRateMax(), status.m_recovery_rate);
		status.m_nock_back = CalcParametor(weapon[index].GetNockBackMin(), weapon[index].GetNockBackMax(), status.m_nock_back);
		status.m_charge_speed = CalcParametor(weapon[index].GetChargeRateMin(), weapon[index].GetChargeRateMax(), status.m_charge_speed);
		status.m_charge_size = CalcParametor(weapon[index].GetCargeScaleMin(), weapon[index].GetCargeScaleMax(), status.m_charge_size);

		return status;
	}

	public int GetAttackPower()
	{
		return m_attack_power;
	}

	public void SetAttackPower(int attack_power)
	{
		m_attack_power = attack_power;
	}

	public float GetAttackRate()
	{
		return m_attack_rate;
	}

	public void SetAttackRate(float attack_rate)
	{
		m_attack_rate = attack_rate;
	}

	public float GetRecoveryRate()
	{
		return m_recovery_rate;
	}

	public void SetRecoveryRate(float recovery_rate)
	{
		m_recovery_rate = recovery_rate;
	}

	public float GetNockBack()
	{
		return m_nock_back;
	}

	public void SetNockBack(float nock_back)
	{
		m_nock_back = nock_back;
	}

	public float GetChargeSpeed()
	{
		return m_charge_speed;
	}

	public void SetChargeSpeed(float charge_speed)
	{
		m_charge_speed = charge_speed;
	}

	public float GetChargeSize()
	{
		return m_charge_size;
	}

	public void SetChargeSize(float charge_size)
	{
		m_charge_size = charge_size;
	}

	/// <summary>
	/// The curve grow types take this share from the linear line and the rest from the curve.
	/// </summary>
	static float BREND_RATE = 0.5f;

	/**
	 * カードパラメータを計算する
	 * @param	grow_type		成長タイプ
	 * @param	level			現在のカードのレベル
	 * @param	level_max		最大レベル(マスター等から取得)
	 * @param	level_limit		現在進化段階でのレベルの上限
	 * @param	parameter_base	カードのパラメータ初期値(低 master)
	 * @param	parameter_max	カードのパラメータ最大値(高 master)
	 * @return	計算結果
	 * グラフ 横X / 縦Y
	 * MAX/CURの計算方法異なる。
	 */
	static public float CalcParametor(int grow_type, int level, int level_max, int level_limit, float parameter_base, float parameter_max)
	{ 
		//	level_max が1の場合は最大値を返す
		if( level_max - 1 == 0 )
		{
			// This return also keeps the level_max − 1 divisor below from being zero.
			return (float)parameter_max;
		}

		float result		= 0;

		// 計算に必要な数値類
		float grow_speed	= (float)parameter_base;									// 初期値 低
		float grow_value	= (float)parameter_max - (float)parameter_base;				// 成長できるパラメータ(初期値から最大まで)
		// グラフの比の設定値
		float graph_ratio	= 1;
		// 曲線タイプの場合 
		// ① 曲線 - 線形 × 重み係数
		// ② 線形 × 重み係数
		// ③ 曲線 - 線形 × 重み係数
		
		// X軸方向の設定 0～1.0
		float grow_point	= 0.0f;
		// Up to level_max, x runs from 0 at level 1 to 1 at level_max, and the growth range
		// shrinks by (level_max − 1) / (level_limit − 1). For example, with base 100, max 500,
		// level_max 11, level_limit 21 and level 6: x = 5 / 10 = 0.5 and grow_value = 400 × 10 /
		// 20 = 200. Above level_max, x is measured against level_limit with the full range and
		// linear growth: level 16 gives 15 / 20 = 0.75 and 100 + 0.75 × 400 = 400.
		if( level <= level_max )
		{
			// グラフ原点から見て横方向の比率(level_maxで1.0)
			grow_point = (float)(level - 1) / (float)(level_max - 1);

			// (level_max / level_limit) を掛けて、グラフの切り取り
			grow_value = (grow_value * (level_max - 1)) / (level_limit - 1);		// マスターの数値を初期値に合わせる
		}
		else
		{
			// グラフ原点から見て横方向の比率(1.0 < の場合)
			grow_point = (float)(level - 1) / (float)(level_limit - 1);

			// 線形設定に切り替える
			grow_type = 2;
		}

		// When max is below base, growth is clamped so the result stays at the base value.
		if (grow_value < 0)
		{
			grow_value = 0;
		}

		// Any grow type other than 0 to 3 leaves result at 0.
		switch (grow_type)
		{
			// 曲線タイプ 
			// ① 曲線 - 線形 × 重み係数
			case 1:
				// 上昇値
				result = ((grow_speed + (grow_point * grow_value)) * BREND_RATE );

				// 曲線の滑らかさ設定
				grow_point /= graph_ratio;

				// -v·x·(x − 2) equals v·(2x − x²), which rises fast and then flattens. With x =
				// 0.5, v = 200 and base 100: the linear half gives 100 and the curve half gives
				// 125, for 225 in total.
				result += ((-grow_value * grow_point * (grow_point - 2) + grow_speed)) * (1.0f - BREND_RATE);
				break;

			// ② 線形 × 重み係数
			case 0:
			case 2:
				// With x = 0.5, v = 200 and base 100, the result is 200.
				result = (grow_speed + (grow_point * grow_value));
				break;

			// ③ 曲線 - 線形 × 重み係数
			case 3:
				result = ( (grow_speed + (grow_point * grow_value ))) * BREND_RATE;

				// 曲線の滑らかさ設定
				grow_point /= graph_ratio;

				// v·x² rises slowly and then steepens. The same numbers give 100 + 75 = 175.
				result += (grow_value * grow_point * (grow_point) + grow_speed) * (1.0f - BREND_RATE);
				break;

			default:
				break;
		}

		// The result is truncated toward zero, so every stat built from it is a whole number even
		// though it is returned as a float.
		return (int)result;
	}

	/* 
	 * 武器補正係数計算
	 * @param	parameter_base 武器での補正初期値
	 * @param	parameter_max 武器での補正最大値
	 * @param	input 入力値
	 */
	private static float CalcParametor(float parameter_base, float parameter_max, float input)
	{ 
		// Input 0 gives parameter_base and input MAX_VALUE gives parameter_max; inputs outside
		// that range extrapolate along the same line.
		return (parameter_max - parameter_base) / MAX_VALUE * input + parameter_base;
	}

	public int GetAmmoCount()
	{
		return m_ammo_count;
	}

	public void SetAmmoCount(int ammo_count)
	{
		m_ammo_count = ammo_count;
	}

	/*
	 * 成長タイプ名取得
	 */
	static public string GetGrowTypeName(int type)
	{
		return (GROW_TYPE_NAMES.ContainsKey(type))? GROW_TYPE_NAMES[type] : NO_GROW_TYPE_NAME; 
	}
}

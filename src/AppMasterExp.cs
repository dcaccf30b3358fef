/*
 * Holds one row of the per-rank table read from JSON: the rank, a cumulative experience figure,
 * maximum stamina and deck cost. The constructor sets all four integers once, and the getters only
 * return them.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのランクごとの経験値のマスター.
/// </summary>
public class AppMasterExp : aeBase
{
	private int m_rank;				///< ランク
	private int m_exp;				///< このランクを上げるのに必要な累計経験値
	private int m_stamina_max;		///< スタミナ最大値
	private int m_cost;				///< デッキコスト

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterExp( aeJson.aeJsonData json )
	{
		m_rank			= (int)json["rank"];
		m_exp			= (int)json["exp"];
		m_stamina_max	= (int)json["stamina_max"];
		m_cost			= (int)json["cost"];
	}

	public int GetRank()		{ return m_rank; }
	public int GetExp()			{ return m_exp; }
	public int GetStaminaMax()	{ return m_stamina_max; }
	public int GetCost()		{ return m_cost; }
};

/*
 * Holds one gacha entry parsed from a JSON row: id, kind, title, banner key, background id, draw
 * counts, ticket flag, per-rarity rates and an availability window. The constructor reads every
 * field once, and after that the getters only return stored values.
 */
using UnityEngine;
using System;

/// <summary>
/// ガチャ一覧のマスター.
/// </summary>
public class AppMasterGacha : aeBase
{
	/// <summary>
	/// ガチャの種類.
	/// </summary>
	public enum GachaType
	{
		/// <summary>
		/// The explicit values 1 and 2 are the integers that category_id carries in the JSON.
		/// </summary>
		Free = 1,			/// <summary>ガチャコインで引く.</summary>
		Pay = 2,			/// <summary>聖石・ガチャチケで引く.</summary>
	};

	private int			m_id;					///< ガチャID
	private GachaType	m_category_id;			///< ガチャの種類
	private string		m_title;				///< タイトル
	private string		m_resource_key;			///< バナー画像のキー
	private int			m_bg_id;				///< 演出の背景ID
	private int			m_use_count;			///< 1回に使う数
	private int			m_limit_count;			///< 1度に引ける回数の上限
	private bool		m_use_ticket;			///< ガチャチケが使えるか
	private float		m_n_card_percent;		///< Nの出現率
	private float		m_r_card_percent;		///< Rの出現率
	private float		m_sr_card_percent;		///< SRの出現率
	private DateTime	m_start_time;			///< 開始時刻
	private DateTime	m_end_time;				///< 終了時刻

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterGacha( aeJson.aeJsonData json )
	{
		m_id				= (int)json["id"];
		// category_id is cast straight to GachaType, so a number other than 1 or 2 gives an
		// unnamed enum value rather than an error.
		m_category_id		= (GachaType)(int)json["category_id"];
		m_title				= (string)json["title"];
		m_resource_key		= (string)json["resource_key"];
		m_bg_id				= (int)json["bg_id"];
		m_use_count			= (int)json["use_count"];
		m_limit_count		= (int)json["limit_count"];
		// use_ticket arrives as an integer, and only exactly 1 counts as true, so 0, 2 or -1 all
		// give false.
		m_use_ticket		= (int)json["use_ticket"] == 1;
		// Each rate is read from the JSON as a double and narrowed to float.
		m_n_card_percent	= (float)(double)json["n_card_percent"];
		m_r_card_percent	= (float)(double)json["r_card_percent"];
		m_sr_card_percent	= (float)(double)json["sr_card_percent"];
		// The JSON keys are start_date and end_date even though these fields are the start and end
		// time. Both keys go through the same date parser that the other masters use.
		m_start_time		= AppDateTime.DateParse( (string)json["start_date"] );
		m_end_time			= AppDateTime.DateParse( (string)json["end_date"] );
	}

	public int GetID()					{ return m_id; }
	public GachaType GetCategoryID()	{ return m_category_id; }
	public string GetTitle()			{ return m_title; }
	public string GetResourceKey()		{ return m_resource_key; }
	public int GetBGID()				{ return m_bg_id; }
	public int GetUseCount()			{ return m_use_count; }
	public int GetLimitCount()			{ return m_limit_count; }
	public bool CanUseTicket()			{ return m_use_ticket; }
	public float GetNCardPercent()		{ return m_n_card_percent; }
	public float GetRCardPercent()		{ return m_r_card_percent; }
	public float GetSRCardPercent()		{ return m_sr_card_percent; }
	public DateTime GetStartTime()		{ return m_start_time; }
	public DateTime GetEndTime()		{ return m_end_time; }
};

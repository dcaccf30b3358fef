/*
 * Holds one notice entry from JSON and decides whether it is visible now. isShowDate compares the
 * stored window with the server time from AppMasterConfig, not with device time.
 */
using UnityEngine;
using System;

/// <summary>
/// お知らせ一覧のマスター.
/// </summary>
public class AppMasterInfomation : aeBase
{
	private int			m_id;				///< ID
	private string		m_title;			///< タイトル
	private string		m_note;				///< 本文のURL
	private DateTime	m_start_date;		///< 表示開始日時
	private DateTime	m_end_date;			///< 表示終了日時

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterInfomation( aeJson.aeJsonData json )
	{
		m_id			= (int)json["id"];
		m_title			= (string)json["title"];
		m_note			= (string)json["note"];
		m_start_date	= AppDateTime.DateParse( (string)json["start_date"] );
		m_end_date		= AppDateTime.DateParse( (string)json["end_date"] );
	}

	public int GetID()			{ return m_id; }
	public string GetTitle()	{ return m_title; }
	public string GetNote()		{ return m_note; }

	/// <summary>
	/// 表示開始日時と終了日時の間ならtrueを返す.
	/// </summary>
	public bool isShowDate()
	{
		DateTime now = AppMasterConfig.GetServerTime();
		// Both bounds are inclusive. With a start of 10:00 and an end of 12:00, a server time of
		// exactly 12:00 still returns true.
		return ( now >= m_start_date && now <= m_end_date );
	}
};

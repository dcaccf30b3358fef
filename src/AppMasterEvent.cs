/*
 * Holds one timed global event read from a JSON row: its type and its start and end dates. The
 * constructor sets all three once, parsing the dates with AppDateTime.DateParse, and the getters
 * only return them.
 */
using UnityEngine;
using System;

/// <summary>
/// 期間イベント(強化アップなど)のマスター.
/// </summary>
public class AppMasterEvent : aeBase
{
	private AppEventType.eGlobalEventType	m_event_type;		///< イベントの種類
	private DateTime						m_start_date;		///< 開始日
	private DateTime						m_end_date;			///< 終了日

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterEvent( aeJson.aeJsonData json )
	{
		// The integer is cast to the enum without a range check, so an unknown number becomes an
		// unnamed enum value.
		m_event_type	= (AppEventType.eGlobalEventType)(int)json["event_type"];
		m_start_date	= AppDateTime.DateParse( (string)json["start_date"] );
		m_end_date		= AppDateTime.DateParse( (string)json["end_date"] );
	}

	public AppEventType.eGlobalEventType GetEventType()	{ return m_event_type; }
	public DateTime GetStartDate()						{ return m_start_date; }
	public DateTime GetEndDate()						{ return m_end_date; }
};

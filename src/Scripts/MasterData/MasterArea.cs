using UnityEngine;
using System;

/// <summary>
/// エリア一覧マスター.
/// </summary>
public class AppMasterArea : aeBase
{
	/// <summary>
	/// Zero marks an area with no special episode; compare GetBonusAdvId against this constant
	/// rather than a literal.
	/// </summary>
	public const int NO_SPECIAL_ADV_ID = 0;								/// <summary>特別編のIDを持っていない時.</summary>
	private int 							m_id;						///< ID
	private string							m_name;						///< タイトル
	private string							m_note;						///< タイトルの評価
	private AppEventType.eEventType			m_event_type;				///< イベント種別
	private AppEventType.eWeeklyEventType	m_week_type;				///< ウィークリーイベント種別
	private int								m_bonus_adv_id;				///< 特別編ID.
	private string							m_bonus_adv_title;			///< 特別編タイトル.
	private DateTime						m_start_date;				///< 開始日.
	private DateTime						m_end_date;					///< 終了日.
	private int								m_clear_bonus_category_id;	///< クリア時ボーナスカテゴリID.
	private int								m_clear_bonus_count;		///< クリア時ボーナスアイテム個数.
	private int								m_clear_bonus_item_id;		///< クリア時ボーナスアイテムID.
	private int								m_comp_bonus_category_id;	///< コンプリート時ボーナスカテゴリID.
	private int								m_comp_bonus_count;			///< コンプリート時ボーナスアイテム個数.
	private int								m_comp_bonus_item_id;		///< コンプリート時ボーナスアイテムID.

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterArea( aeJson.aeJsonData json )
	{
		m_id				= (int)json["id"];
		m_name				= (string)json["name"];
		m_note				= (string)json["note"];
		// The int-to-enum casts do not validate, so a number outside the enum is stored unchanged
		// and matches no case below.
		m_event_type		= (AppEventType.eEventType)(int)json["event_type"];
		m_week_type			= (AppEventType.eWeeklyEventType)(int)json["week_type"];
		m_bonus_adv_id		= (int)json["bonus_adv"];
		m_bonus_adv_title	= (string)json["bonus_adv_title"];

		// Only NormalEvent areas carry dates; for Normal, WeeklyEvent or any other value both
		// dates stay default(DateTime), i.e. DateTime.MinValue.
		switch( m_event_type)
		{
		case AppEventType.eEventType.Normal:
			break;
		case AppEventType.eEventType.WeeklyEvent:
			// なし
			break;
		case AppEventType.eEventType.NormalEvent:
			m_start_date = AppDateTime.DateParse( (string)json["start_date"] );
			m_end_date = AppDateTime.DateParse( (string)json["end_date"] );
			break;
		}

		// Bonus fields are read for every event type, whatever the switch above did.
		m_clear_bonus_category_id		= (int)json["clear_bonus_category_id"];
		m_clear_bonus_count				= (int)json["clear_bonus_count"];
		m_clear_bonus_item_id			= (int)json["clear_bonus_item_id"];
		m_comp_bonus_category_id		= (int)json["comp_bonus_category_id"];
		m_comp_bonus_count				= (int)json["comp_bonus_count"];
		m_comp_bonus_item_id			= (int)json["comp_bonus_item_id"];
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Dispose()
	{
		// Only defers to the base class; the parsed fields are not cleared.
		base.Dispose();
	}

	/// <summary>
	/// Get the identifier.
	/// </summary>
	/// <returns>The identifier.</returns>
	public int GetId()
	{
		return m_id;
	}

	/// <summary>
	/// Get the name.
	/// </summary>
	/// <returns>The name.</returns>
	public string GetName()
	{
		return m_name;
	}
	
	/// <summary>
	/// Get the note.
	/// </summary>
	/// <returns>The note.</returns>
	public string GetNote()
	{
		return m_note;
	}
	
	/// <summary>
	/// Get the type of the event.
	/// </summary>
	/// <returns>The event type.</returns>
	public AppEventType.eEventType GetEventType()
	{
		return m_event_type;
	}

	/// <summary>
	/// ウィークリーイベント種別の取得.
	/// </summary>
	/// <returns>The event type.</returns>
	public AppEventType.eWeeklyEventType GetWeekType()
	{
		return m_week_type;	
	}
	
	/// <summary>
	/// 特別編ID取得.
	/// </summary>
	public int GetBonusAdvId()
	{
		// Equals NO_SPECIAL_ADV_ID when the area has no special episode.
		return m_bonus_adv_id;
	}

	/// <summary>
	/// 特別編タイトル取得.
	/// </summary>
	public string GetBonusAdvTitle()
	{
		return m_bonus_adv_title;
	}

	/// <summary>
	/// 開始日取得.
	/// </summary>
	/// <returns>The start date.</returns>
	public DateTime GetStartDate()
	{
		// DateTime.MinValue unless the event type is NormalEvent.
		return m_start_date;
	}

	/// <summary>
	/// 終了日取得.
	/// </summary>
	/// <returns>The end date.</returns>
	public DateTime GetEndDate()
	{
		// Same rule as GetStartDate: only meaningful for NormalEvent areas.
		return m_end_date;
	}

	/// <summary>
	/// クリアボーナスのカテゴリID.
	/// </summary>
	/// <returns>The clear bonus category I.</returns>
	public int GetClearBonusCategoryID()
	{
		return m_clear_bonus_category_id;
	}

	/// <summary>
	/// クリア認定時のボーナス給与数.
	/// </summary>
	/// <returns>The clear bonus count.</returns>
	public int GetClearBonusCount()
	{
		return m_clear_bonus_count;
	}

	/// <summary>
	/// クリアボーナスのアイテムID.
	/// </summary>
	/// <returns>The clear bonus item I.</returns>
	public int GetClearBonusItemID()
	{
		return m_clear_bonus_item_id;
	}

	/// <summary>
	/// コンプリートボーナスのカテゴリID.
	/// </summary>
	/// <returns>The clear bonus category I.</returns>
	public int GetCompBonusCategoryID()
	{
		return m_comp_bonus_category_id;
	}

	/// <summary>
	/// コンプリート認定時のボーナス給与数.
	/// </summary>
	/// <returns>The clear bonus count.</returns>
	public int GetCompBonusCount()
	{
		return m_comp_bonus_count;
	}

	/// <summary>
	/// コンプリートボーナスのアイテムID.
	/// </summary>
	/// <returns>The clear bonus item I.</returns>
	public int GetCompBonusItemID()
	{
		return m_comp_bonus_item_id;
	}
};

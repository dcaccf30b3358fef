using UnityEngine;

/// <summary>
/// エリアボーナス情報.
/// </summary>
public class AppMasterAreaBonusInfo : aeBase
{
	/// <summary>
	/// Values start at 1; 0 or any unlisted number from the data is still cast in without a check.
	/// </summary>
	public enum eAreaBonusType		/// エリアボーナスタイプ.
	{
		HalfStamina = 1,			/// <summary>スタミナが半分で消費可能.</summary>
		DropUp = 2,					/// <summary>ドロップ量増加.</summary>
		GachaPointUp = 3,			/// <summary>ガチャポイント増加.</summary>
		CoinUp = 4,					/// <summary>ルピー増加.</summary>
		ExpUp = 5,					/// <summary>経験値増加.</summary>
	};
	private int m_id;						///< ID
	private int m_area_id;					///< エリアID.
	private int m_bonus_rate;				///< ボーナス増加率.
	private eAreaBonusType m_bonus_type;	///< ボーナスタイプ.
	private System.DateTime m_end_date;		///< 終了日.
	private System.DateTime m_start_date;	///< 開始日.
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterAreaBonusInfo( aeJson.aeJsonData json )
	{
		m_id = (int)json["id"];
		m_area_id = (int)json["area_id"];
		// Kept as the raw integer from the data; no scaling or clamping happens here.
		m_bonus_rate = (int)json["bonus_rate"];
		// Both dates are parsed for every record, unlike AppMasterArea, where only NormalEvent
		// entries have them.
		m_end_date = AppDateTime.DateParse( (string)json["end_date"] );
		m_start_date = AppDateTime.DateParse( (string)json["start_date"] );
		m_bonus_type = (eAreaBonusType)(int)json["bonus_type"];
	}

	/// <summary>
	/// IDの取得.
	/// </summary>
	/// <returns>The I.</returns>
	public int GetID()
	{
		return m_id;
	}

	/// <summary>
	/// Get the area I.
	/// </summary>
	/// <returns>The area I.</returns>
	public int GetAreaID()
	{
		return m_area_id;
	}

	/// <summary>
	/// Get the bonus rate.
	/// </summary>
	/// <returns>The bonus rate.</returns>
	public int GetBonusRate()
	{
		return m_bonus_rate;
	}

	/// <summary>
	/// Get the type of the bonus.
	/// </summary>
	/// <returns>The type of the bonus.</returns>
	public eAreaBonusType GetBonusType()
	{
		return m_bonus_type;
	}

	/// <summary>
	/// Get the end date.
	/// </summary>
	/// <returns>The end date.</returns>
	public System.DateTime GetEndDate()
	{
		return m_end_date;
	}

	/// <summary>
	/// Get the start date.
	/// </summary>
	/// <returns>The start date.</returns>
	public System.DateTime GetStartDate()
	{
		return m_start_date;
	}
};

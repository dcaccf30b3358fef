using UnityEngine;
using System;

/// <summary>
/// 各種アセット情報のバージョン情報マスター.
/// </summary>
public class AppMasterAssetVersion : aeBase
{
	private int						m_id;							/// ID
	private string					m_name;							/// 名前
	private int						m_revision;						/// リビジョン
	private DateTime				m_update_date;					/// 更新日時
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">Json データ</param>
	public AppMasterAssetVersion( aeJson.aeJsonData json )
	{
		m_id			= (int)json["id"];
		m_name			= (string)json["name"];
		m_revision		= (int)json["revision"];
		// The TryParse result is ignored, so an unparsable or null string leaves m_update_date at
		// DateTime.MinValue without throwing. Parsing follows the current culture rather than
		// AppDateTime.DateParse.
		DateTime.TryParse( (string)json["update_date"], out m_update_date );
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
	/// 名前の取得.
	/// </summary>
	/// <returns>The name.</returns>
	public string GetName()
	{
		return m_name;
	}

	/// <summary>
	/// リビジョンの取得.
	/// </summary>
	/// <returns>The version.</returns>
	public int GetVersion()
	{
		return m_revision;
	}

	/// <summary>
	/// 更新日時の取得.
	/// </summary>
	/// <returns>The update time.</returns>
	public DateTime GetUpdateTime()
	{
		return m_update_date;
	}
};

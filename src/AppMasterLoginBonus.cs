using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスのマスター(まだ見せていないボーナスの一覧).
/// </summary>
public class AppMasterLoginBonus : aeBase
{
	private List<AppLoginBonusData> m_login_bonus_data;		///< ログインボーナス

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">ボーナスの配列(bonus)</param>
	public AppMasterLoginBonus( aeJson.aeJsonData json )
	{
		// The list must exist before AddLoginBonusData, which only appends to it.
		m_login_bonus_data = new List<AppLoginBonusData>();
		AddLoginBonusData( json );
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		// After Dispose, AddLoginBonusData and ClearData throw NullReferenceException, and
		// GetLoginBonusData returns null.
		m_login_bonus_data = null;
	}

	/// <summary>
	/// ログインボーナスの追加.
	/// </summary>
	/// <param name="json">ボーナスの配列(bonus). 無い時は null.</param>
	public void AddLoginBonusData( aeJson.aeJsonData json )
	{
		// A null array leaves the list unchanged.
		if( json == null ) return;

		for( int i = 0; i < json.GetCount(); i++ )
		{
			// Entries are appended, never replaced. Bonuses that have been shown must be removed
			// with ClearData, or they stay in the list.
			m_login_bonus_data.Add( new AppLoginBonusData( json[i] ) );
		}
	}

	public List<AppLoginBonusData> GetLoginBonusData()
	{
		// This returns the live list, so changes made by the caller alter the master data.
		return m_login_bonus_data;
	}

	/// <summary>
	/// 見せ終わったのでクリアする.
	/// </summary>
	public void ClearData()
	{
		m_login_bonus_data.Clear();
	}
};

/*
 * Holds the current stage's enemy data and answers lookups over it. Initialize copies three arrays
 * from the stage play helper's current stage: wave enemies, stage enemy masters and drop items.
 * The other methods then resolve prefab paths, filter by wave and find drop items with linear
 * scans. Initialize must run first and find stage data. Otherwise the arrays stay null and only
 * GetDropItem guards against that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using aeUnityEngine;

/// <summary>
/// ゲームメインの情報管理
/// </summary>
[System.Serializable]
public class AppEnemySetting : aeBase
{
	const string PREFAB_PATH = "Dummy_Resources/3D/Enemy/";
	private AppMasterStageWaveEnemy[] m_data;		// 出てきた敵の一覧
	AppMasterStageEnemy[] m_stage_data;             // 今回のステージの敵マスター
	private AppMasterDropItem[] m_drop_item;		// ドロップアイテム


	//============================================================
	#region パブリック処理
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		AppUserStage user_stage = AppStagePlayHelper.GetInstance().GetStageData();
		
		if(user_stage != null)
		{
			m_data = user_stage.GetWaveEnemies();
			m_stage_data = user_stage.GetEnemies();
			m_drop_item = user_stage.GetDropItems();
		}

	}
	/// <summary>
	/// 敵のprefabのパスを取得
	/// </summary>
	/// <param name="data"></param>
	public string GetPrefabPath(AppMasterStageWaveEnemy data)
	{
		// Maps a wave entry to its stage enemy master by matching enemy id against master id.
		AppMasterStageEnemy stage_enemy = GetMasterStageEnemy( data );

		if(stage_enemy != null)
		{
			return GetPrefabPath( stage_enemy );
		}

		// Returns an empty string, rather than null, when no master matches.
		return string.Empty;
	}
	/// <summary>
	/// 敵データ取得
	/// </summary>
	/// <param name="enemy"></param>
	/// <returns></returns>
	public AppMasterStageEnemy GetMasterStageEnemy(AppMasterStageWaveEnemy enemy )
	{
		// The scan returns the first match, so with duplicate master ids the later entries are
		// never returned.
		for(int i = 0; i < m_stage_data.Length; i++)
		{
			if(enemy.GetEnemyId() == m_stage_data[ i ].GetId())
			{
				return m_stage_data[i];
			}
		}

		return null;
	}

	

	/// <summary>
	/// 敵のprefabのパスを取得
	/// </summary>
	/// <param name="data"></param>
	public string GetPrefabPath(AppMasterStageEnemy data)
	{
		// Simple concatenation; if GetModelId returns 12, the result is
		// "Dummy_Resources/3D/Enemy/12".
		return PREFAB_PATH + data.GetModelId();
	}
	/// <summary>
	/// 現在のウェーブ以下の敵リストをもらう
	/// </summary>
	/// <param name="wave_num"></param>
	public AppMasterStageWaveEnemy[] GetWaveEnemyList(int wave_num)
	{
		List<AppMasterStageWaveEnemy> list = new List<AppMasterStageWaveEnemy>();

		// Keeps only entries whose wave id equals wave_num exactly. The result is a new array,
		// which is empty when nothing matches.
		for(int i = 0; i < m_data.Length; i++)
		{
			if(wave_num == m_data[ i ].GetWaveId())
            {
                list.Add(m_data[ i ]);                
            }
        }

		return list.ToArray();
	}

	/// <summary>
	/// 敵データリストを取得
	/// </summary>
	public AppMasterStageWaveEnemy[] GetEnemyDataList()
	{
		// Returns the stored array itself, so changes made by callers affect this object's data.
		return m_data;
	}

	/// <summary>
	/// 敵表示データリストを取得
	/// </summary>
	public AppMasterStageEnemy[] GetMasterStageEnemyes()
    {
        return m_stage_data;
    }

	/// <summary>
	/// ドロップアイテムを取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public AppMasterDropItem GetDropItem(long id)
	{
		// Drop items may be absent; in that case, or when no id matches, the result is null.
		if(m_drop_item != null)
		{
			for(int i = 0; i < m_drop_item.Length; i++)
			{
				if(m_drop_item[i].GetID() == id)
				{
					return m_drop_item[i];
				}
			}
		}

		return null;
	}
	
	#endregion // パブリック処理
}

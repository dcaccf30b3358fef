/*
 * Built from a battle-start response. It copies the reward ID, pushes the current stamina and
 * recovery time onto the user, and wraps the wave, enemy, appear_enemy and reward arrays into
 * master objects for the battle to read. The header UI is refreshed last. Dispose disposes and
 * nulls every element and array.
 */
using UnityEngine;

//バトルを開始したときに作ります
//その時にサーバーにバトル開始したことを伝えます
//今後はこのバトルが終わるまで以前のレスポンスのデータを使うシーンが一つ減ります
//変更したときはStageManagerを消去時にユーザーチェック、
//データ更新しておく必要あり
public class AppUserStage : aeBase
{
	private int						m_reward_id;						// 報酬のID(choise_reward_id)
	private AppMasterStageWave[]	m_waves;							// ウェーブ　weavesではない
	private AppMasterStageEnemy[]	m_enemies;							// ボック属性も含め7章の敵イメージ
	private AppMasterStageWaveEnemy[]	m_appear_enemies;			// 出現する敵の情報
	private AppMasterDropItem[]		m_dropitems;						// ドロップ品

	public AppUserStage( aeJson.aeJsonData json )
	{
		// reward_id, stamina_current and stamina_recovery_time must all be present in the
		// response.
		m_reward_id = (int)json[ "reward_id" ];
		AppUser.GetUser().SetCurrentStamina( (int)json["stamina_current"] );
		AppUser.GetUser().SetStaminaRecoveryTime( AppDateTime.DateParse( json["stamina_recovery_time"].ToString() ) );

		// wave, enemy and appear_enemy are required, and a count of 0 gives an empty array.
		m_waves = new AppMasterStageWave[ json[ "wave" ].GetCount() ];
		for( int i = 0; i < m_waves.Length; ++i )
		{
			m_waves[ i ] = new AppMasterStageWave( json[ "wave" ][i] );
		}
		
		m_enemies = new AppMasterStageEnemy[ json[ "enemy" ].GetCount() ];
		for( int i = 0; i < m_enemies.Length; ++i )
		{
			m_enemies[ i ] = new AppMasterStageEnemy( json[ "enemy" ][i] );
		}
		
		m_appear_enemies = new AppMasterStageWaveEnemy[ json[ "appear_enemy" ].GetCount() ];
		for( int i = 0; i < m_appear_enemies.Length; ++i )
		{
			m_appear_enemies[ i ] = new AppMasterStageWaveEnemy( json[ "appear_enemy" ][i] );
		}
		
		// reward is optional; when it is missing or empty, m_dropitems stays null, and so does
		// GetDropItems.
		if( json[ "reward" ] != null && json[ "reward" ].GetCount() > 0 )
		{
			m_dropitems = new AppMasterDropItem[ json[ "reward" ].GetCount() ];
			for( int i = 0; i < m_dropitems.Length; ++i )
			{
				m_dropitems[ i ] = new AppMasterDropItem( json[ "reward" ][i] );
			}
		}		

        // Runs after the stamina setters so the header shows the new values.
        AppHeaderUI.GetInstance().AppryPlayerData();
	}
	
	override public void Dispose()
	{
		base.Dispose();
		
		// Null checks let the arrays be released only once, since each is nulled afterwards.
		if( m_waves != null )
		{
			for( int i = 0; i < m_waves.Length; ++i )
			{
				m_waves[ i ].Dispose();
				m_waves[ i ] = null;
			}
			m_waves = null;
		}
		
		if( m_enemies != null )
		{
			for( int i = 0; i < m_enemies.Length; ++i )
			{
				m_enemies[ i ].Dispose();
				m_enemies[ i ] = null;
			}
			m_enemies = null;
		}
		
		if( m_appear_enemies != null )
		{
			for( int i = 0; i < m_appear_enemies.Length; ++i )
			{
				m_appear_enemies[ i ].Dispose();
				m_appear_enemies[ i ] = null;
			}
			m_appear_enemies = null;
		}	
		
		if( m_dropitems != null )
		{
			for( int i = 0; i < m_dropitems.Length; ++i )
			{
				m_dropitems[ i ].Dispose();
				m_dropitems[ i ] = null;
			}
			m_dropitems = null;
		}						
	}
	
	public int GetRewardId()
	{
		return m_reward_id;
	}
	
	public AppMasterStageWave[] GetWaves()
	{
		return m_waves;
	}
	
	public AppMasterStageEnemy[] GetEnemies()
	{
		return m_enemies;
	}
	
	public AppMasterStageWaveEnemy[] GetWaveEnemies()
	{
		return m_appear_enemies;
	}
	
	public AppMasterDropItem[] GetDropItems()
	{
		return m_dropitems;
	}
}

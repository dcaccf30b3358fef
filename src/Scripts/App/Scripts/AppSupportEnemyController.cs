/*
 * Enemy that buffs other enemies. On appearing it subscribes to the manager's enemy-active event
 * and gives attack, move and defense bonuses to the enemies the manager returns as active. Enemies
 * that appear later get the same bonuses through OnOtherEnemyActive, and during its wind-up it
 * heals active enemies on a timer. Each bonus is a master-data percentage divided by 100 and added
 * to the target's support value. CancellSupport subtracts the same amounts from the recorded
 * targets and deletes the effects when this enemy dies or is stopped. Targets must therefore be
 * recorded in the start array or the later list to be undone.
 */
using System.Collections.Generic;
using aeUnityEngine;
using UnityEngine;

public class AppSupportEnemyController : AppBaseEnemyController
{
	// サポートタイマー
	private float m_support_timer = 0.0f;

	// 最初に支援を行った時の対象格納配列
	AppBaseEnemyController[] m_start_supported_enemy = null;

	// 支援を行ったエネミー
	private List<AppBaseEnemyController> m_supported_enemy = new List<AppBaseEnemyController>();

	// 支援によって呼び出されたエフェクトのハンドル
	private List<long> m_support_effect_handles = new List<long>();
	
	//ステータス変化のSEハンドル
	private long m_status_up_se_handle_id = -1;

	/// <summary>
	/// 初期データ設定
	/// </summary>
	public override void  Create (AppMasterStageWaveEnemy master_wave_data ,AppMasterStageEnemy master_data)
	{
		// Does not call the base Create. It only stores the master data and the list of required
		// enemies, resets the standby timer and sets full HP.
		m_master_wave_data = master_wave_data;
		m_master_data = master_data;

		m_die_index_list = m_master_wave_data.GetRequirementEnemies();
		
		m_standby_timer = 0.0f;

		m_now_hp = m_master_data.GetHp();
	}

	/// <summary>
	/// 登場行動開始時
	/// </summary>
	protected override void OnApperAction()
	{
		base.OnApperAction();
		PlayAndWaitForApperEffectEnd(aeEffectFileName.eList.EnemyAppears);
		// Subscribing before the first buffs means enemies that become active later are covered by
		// OnOtherEnemyActive.
		m_manager_interface.RegistrOnEnemyActiveEvent( new AppEnemyManager.OnEnemyActiveDelegate( OnOtherEnemyActive ) );

		OnStartSupportAction();
	}
	
	/// <summary>
	/// 攻撃前予備動作開始時
	/// </summary>
	protected override void OnAttackRizeAction()
	{
		base.OnAttackRizeAction();
		m_manager_interface.RegistIdleEffect(aeEffectFileName.eList.EnemyIdle2, m_enemy.GetGameObject());
	}
	
	protected override void OnDamageEffect()
	{
		base.OnDamageEffect();

	}
	
	/// <summary>
	///	スポーンするまで
	/// </summary>
	protected override void OnAttackRizeWait( float upper_value )
	{
		base.OnAttackRizeWait( upper_value );

		//アゲアゲ状態ではサポートしない
		if( m_flag.IsOn( ( int )eFlag.BrokenNow ) || m_flag.IsOn( (int)eFlag.DeathBlow ) )
		{
			return;
		}

		m_support_timer += aeTime.GetDeltaTime();
		// Example: with an interval of 5, healing fires on the first frame past 5 seconds of
		// wind-up, and the timer restarts from zero, dropping any excess.
		if( m_support_timer > m_master_data.GetSupportInterval() )
		{
			m_support_timer = 0.0f;
			
			// ステージのエネミーリストから全ての生存しているエネミー を取得する
			AppBaseEnemyController[] targeted_enemy = m_manager_interface.GetActiveEnemyes(new AppEnemyData.eEnemyType[] { AppEnemyData.eEnemyType.Support });
			
			OnHealSuppportAction( targeted_enemy );
		}
	}

	#region サポート

	/// <summary>
	/// 支援エネミー フレンジー時のサポートやり直し
	/// </summary>
	private void OnStartSupportAction()
	{
		//アゲアゲ状態ではサポートしない
		if( m_flag.IsOn( (int)eFlag.BrokenNow ) )
		{
			return;
		}

		// ステージのエネミーリストから全ての生存しているエネミー を取得する
		m_start_supported_enemy = m_manager_interface.GetActiveEnemyes(new AppEnemyData.eEnemyType[] { AppEnemyData.eEnemyType.Support });
		// With no active enemies the start array stays null, and CancellSupport has nothing from
		// it to undo.
		if (null == m_start_supported_enemy)
		{
			return;
		}
		
		OnAttackSuppportAction( m_start_supported_enemy );
		OnAccelSuppportAction( m_start_supported_enemy );
		OnDiffenceSuppportAction( m_start_supported_enemy );

	}

	/// <summary>
	///	回復支援
	/// </summary>
	private void OnHealSuppportAction( AppBaseEnemyController[] enemyes )
	{
		if( null == enemyes )
		{
			return;
		}

		float heal_per = m_master_data.GetSupportHeal() / 100.0f;
		
		// A heal of zero percent skips all effects and sounds.
		if( heal_per == 0.0f )
		{
			return;
		}
		
		for( int i = 0; i < enemyes.Length ; ++i )
		{
			// Heal is a share of each target's max HP, truncated to int. Example: 20 percent of
			// 500 heals 100, and 3 percent of 50 heals 1.
			float heal = enemyes[i].GetMaxHp();
			heal *= heal_per;

			enemyes[i].SetHeal( ( int )heal ) ;
			aeEffectManager.Regist( aeEffectFileName.eList.EnemyHealing , enemyes[i].GetModelPosition() , Vector3.zero , Vector3.one );
			aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_supportrecovery );
		}
	}

	/// <summary>
	///	防御支援
	/// </summary>
	private void OnDiffenceSuppportAction( AppBaseEnemyController[] enemyes )
	{
		// Callers must pass a non-null array; both callers check first. This applies to all three
		// bonus methods.
		float value = m_master_data.GetSupportReduction() / 100.0f;

		if( value == 0 )
		{
			return;
		}
		for( int i = 0; i < enemyes.Length ; ++i )
		{
			// Bonuses stack by addition. Two support enemies at 10 percent each raise the target's
			// value by 0.2.
			enemyes[i].SetSupportDiffenceValue( enemyes[i].GetSupportDiffenceValue() + value );
			AddEffect( aeEffectFileName.eList.EnemyHardening , enemyes[i] );
		}
	}

	/// <summary>
	///	攻撃支援
	/// </summary>
	private void OnAttackSuppportAction( AppBaseEnemyController[] enemyes )
	{
		float value = m_master_data.GetSupportAttack() / 100.0f;
		
		if( value == 0 )
		{
			return;
		}
		
		for( int i = 0; i < enemyes.Length ; ++i )
		{
			enemyes[i].SetSupportAttackValue( enemyes[i].GetSupportAttackValue() + value );
			AddEffect( aeEffectFileName.eList.EnemyATUP , enemyes[i] );
		}
	}

	/// <summary>
	///	移動支援
	/// </summary>
	private void OnAccelSuppportAction( AppBaseEnemyController[] enemyes )
	{
		float value = m_master_data.GetSupportAccelerator() / 100.0f;

		if( value == 0 )
		{
			return;
		}
		
		for( int i = 0; i < enemyes.Length ; ++i )
		{
			enemyes[i].SetSupportMoveValue( enemyes[i].GetSupportMoveValue() + value );
			AddEffect( aeEffectFileName.eList.EnemyAcceleration , enemyes[i] );
		}
	}

	/// <summary>
	/// 別の敵が生成された時呼ばれる
	/// </summary>
	/// <param name='enemy'></param>
	public override void  OnOtherEnemyActive (AppBaseEnemyController enemy)
	{
		//アゲアゲ状態ではサポートしない
		if( m_flag.IsOn ( (int)eFlag.BrokenNow) ) 
		{
			return;
		}

		//サポート同士ではサポートしない
		if( enemy.GetType() == typeof( AppSupportEnemyController ) )
		{
			return;
		}

		base.OnOtherEnemyActive (enemy);
		
		//攻撃支援
		float attack_value = m_master_data.GetSupportAttack() / 100.0f;
		
		//移動支援
		float move_value = m_master_data.GetSupportAccelerator() / 100.0f;
		
		//防御支援
		float diffence_value = m_master_data.GetSupportReduction() / 100.0f;
		
		// Only positive bonuses are applied here, matching CancellSupport, which subtracts only
		// positive ones.
		if( move_value > 0.0f )
		{
			enemy.SetSupportMoveValue( enemy.GetSupportMoveValue() + move_value );
			AddEffect( aeEffectFileName.eList.EnemyAcceleration , enemy );
		}
		if( diffence_value > 0.0f )
		{
			enemy.SetSupportDiffenceValue( enemy.GetSupportDiffenceValue() + diffence_value );
			AddEffect( aeEffectFileName.eList.EnemyHardening , enemy );
		}
		
		
		if( attack_value > 0.0f )
		{
			enemy.SetSupportAttackValue( enemy.GetSupportAttackValue() + attack_value );
			AddEffect( aeEffectFileName.eList.EnemyATUP , enemy );
		}
		
		//支援された敵を登録しておく
		m_supported_enemy.Add( enemy );
	}

	/// <summary>
	/// サポート効果付与とエフェクト再生
	/// </summary>
	private void AddEffect( aeEffectFileName.eList effect , AppBaseEnemyController enemy )
	{
		// The handle is kept both here, for ResetSupportEffect, and on the target.
		long handle_id = aeEffectManager.Regist( effect , enemy.GetModelAnimatorGameObject() );
		m_support_effect_handles.Add( handle_id );
		enemy.AddSupportEffect( handle_id );
		PlayStatusUpSE();
	}

	#endregion

	protected override void OnDieAction()
	{

		//サポートの打ち切り
		CancellSupport();

		base.OnDieAction();
	}

	public override void SetEffectStop( bool stop , bool action )
	{
		base.SetEffectStop( stop , action );
		//サポートの打ち切り
		if( stop )
		{

			// Stopping withdraws every bonus and deletes the effects.
			CancellSupport();
		}
		else
		{
			//起こす時はサポートを再度
			if( m_flag.IsOn( (int)eFlag.DecelerationNow ) )
			{
				//二回目以降はフレンジー中は再呼出しを行わない。。
				if( action )
				{
					AppBaseEnemyController[] enemyes = m_manager_interface.GetActiveEnemyes(new AppEnemyData.eEnemyType[] { AppEnemyData.eEnemyType.Support });
					if( null != enemyes )
					{
						
						OnAttackSuppportAction( enemyes );
						OnAccelSuppportAction( enemyes );
						OnDiffenceSuppportAction( enemyes );
						
						for( int i = 0; i < enemyes.Length ; ++i )
						{
							m_supported_enemy.Add( enemyes[i] );
						}
						
					}
				}
			}
		}
	}

	/// <summary>
	/// サポートしたときに出しているエフェクトを止める
	/// </summary>
	public void ResetSupportEffect()
	{
		if( null != m_support_effect_handles )
		{
			for( int i = 0; i < m_support_effect_handles.Count ; ++i )
			{
				aeEffectManager.Delete( m_support_effect_handles[i] ) ;
			}
		}
	}

	/// <summary>
	///	支援をやめるときの解除
	/// </summary>
	private void CancellSupport()
	{
		//エフェクトの解除
		ResetSupportEffect();

		//攻撃支援
		float attack_value = m_master_data.GetSupportAttack() / 100.0f;
		
		//移動支援
		float move_value = m_master_data.GetSupportAccelerator() / 100.0f;
		
		//防御支援
		float diffence_value = m_master_data.GetSupportReduction() / 100.0f;
		
		//支援した敵を解除
		if( null != m_start_supported_enemy )
		{
			//死亡中は回復を行わない
			for( int i = 0 ; i < m_start_supported_enemy.Length ; ++i )
			{
				// Knocked-down targets are skipped and keep their bonus; the array is dropped
				// either way.
				if( m_start_supported_enemy[ i ].IsNockDown() )
				{
					continue;
				}

				if( move_value > 0.0f )
				{
					m_start_supported_enemy[i].SetSupportMoveValue( m_start_supported_enemy[i].GetSupportMoveValue() - move_value );
				}
				if( diffence_value > 0.0f )
				{
					m_start_supported_enemy[i].SetSupportDiffenceValue( m_start_supported_enemy[i].GetSupportDiffenceValue() - diffence_value );
				}
				if( attack_value > 0.0f )
				{
					m_start_supported_enemy[i].SetSupportAttackValue( m_start_supported_enemy[i].GetSupportAttackValue() - attack_value );
				}
			}
			m_start_supported_enemy = null;
		}
		
		//途中から呼ばれたエネミーを解除
		if( null != m_supported_enemy )
		{
			for( int i = 0; i < m_supported_enemy.Count ; ++i )
			{
				if( m_supported_enemy[ i ].IsNockDown() )
				{
					continue;
				}

				if( move_value > 0.0f )
				{
					m_supported_enemy[i].SetSupportMoveValue( m_supported_enemy[i].GetSupportMoveValue() - move_value );
				}
				if( diffence_value > 0.0f )
				{
					m_supported_enemy[i].SetSupportDiffenceValue( m_supported_enemy[i].GetSupportDiffenceValue() - diffence_value );
				}
				if( attack_value > 0.0f )
				{
					m_supported_enemy[i].SetSupportAttackValue( m_supported_enemy[i].GetSupportAttackValue() - attack_value );
				}
			}
			// With both lists emptied, a second cancel subtracts nothing more.
			m_supported_enemy.Clear();
		}
	}


	private void PlayStatusUpSE()
	{
		// The handle is stored only here, so once one is held, later calls play nothing.
		if( m_status_up_se_handle_id == -1 )
		{
			m_status_up_se_handle_id = aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_supportstatusup );
		}
	}

	public override void Release ()
	{
		// Only empties the lists. Bonuses already on targets and their effects are not touched
		// here.
		m_supported_enemy.Clear();
		m_support_effect_handles.Clear();

		base.Release ();
	}
}

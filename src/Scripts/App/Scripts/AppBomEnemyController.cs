/*
 * Enemy that explodes after it dies. On death it removes its HP gauge, clears its flags and stores
 * the position of its model. It then hides its object, unhooks from the manager's enemy-active
 * event and starts the disappear effect. Finally it starts a coroutine that waits TIMER_BOM
 * seconds before damaging enemies around the stored position and showing the blast there. The
 * stored death position is the only state the delayed steps share with OnDieAction, so it must be
 * set before the coroutine starts.
 */
using System.Collections.Generic;
using System.Collections;
using aeUnityEngine;
using UnityEngine;


public class AppBomEnemyController : AppBaseEnemyController
{

	//爆発の待機時間
	private float TIMER_BOM = 0.3f;

	/// <summary>
	/// 死亡時の座標
	/// </summary>
	Vector3 m_die_pos;


	/// <summary>
	/// 登場行動
	/// </summary>
	protected override void OnApperAction()
	{
		base.OnApperAction();
		PlayAndWaitForApperEffectEnd(aeEffectFileName.eList.EnemyAppears);
		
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
		//SE
		aeSoundManager.GetSE().Play( aeSoundFileName.eList.SeEnemyDamage );
	}
	
	protected override void OnDieAction()
	{
		//HPゲージ削除
		if( null != m_gauge_ui_object )
		{
			aeGameObject.Delete( m_gauge_ui_object );
			m_gauge_ui_object = null;
		}
		
		m_flag.Clear();
		//どこで死ぬか取る
		m_die_pos = m_enemy.GetMoveAnimationComponent().transform.position;
		
		m_enemy.gameObject.SetActive( false );
		
		m_status = eEnemyStatus.Die;
		m_manager_interface.DeleteOnEnemyActiveEvent( new AppEnemyManager.OnEnemyActiveDelegate( OnOtherEnemyActive ) );
		//消失演出をする。
		m_manager_interface.OnEnemyDie( this , aeEffectFileName.eList.EnemyDisappears2 , m_dead_position );
		//待機時間を見てから爆発する。
		aeCoroutine.Execution( TimerBom() );
	}

	
	IEnumerator TimerBom()
	{	
		yield return new WaitForSeconds( TIMER_BOM );
		EnemyesDamageFromBom();
		PlayBomEffect();
		

	}

	/// <summary>
	///	待機時間の後エネミーにダメージを与える
	/// </summary>
	void EnemyesDamageFromBom()
	{
		// The area query is centred on the death position, uses the attack range from master data
		// and is given a type list holding Poison. A null result is skipped, so nothing is
		// damaged.
		AppBaseEnemyController[] enemys = m_manager_interface.GetAreaEnemy(  m_die_pos  ,
             m_master_data.GetAttackRange() , new AppEnemyData.eEnemyType[]{AppEnemyData.eEnemyType.Poison}
                                                            );
		if( null != enemys )
		{
			// Every enemy returned takes the value of GetSupportedAttackPower, so attack bonuses
			// from support enemies raise the blast damage.
			m_manager_interface.DamageListEnemy( enemys , GetSupportedAttackPower() );
		}
		
	}
	
	/// <summary>
	///	死亡時の座標にエフェクトを出す。
	/// </summary>
	void PlayBomEffect()
	{
		aeEffectManager.Regist( aeEffectFileName.eList.EnemyBom , m_die_pos , Vector3.zero , Vector3.one );
	}
	
	
	
}

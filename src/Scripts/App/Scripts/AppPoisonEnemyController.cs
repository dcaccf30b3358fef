/*
 * Enemy that rises during its wind-up instead of moving in to attack. If it leaves the screen it
 * dies without hitting. If it dies otherwise while not broken, it deals its poison damage through
 * OnEnemyAttack. Every death path here removes the HP gauge, and the two that report to the
 * manager use the poison disappear effect.
 */
using aeUnityEngine;
using UnityEngine;

public class AppPoisonEnemyController : AppBaseEnemyController
{

	
	/// <summary>
	/// 登場行動開始時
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
		m_manager_interface.RegistIdleEffect( aeEffectFileName.eList.EnemyIdle2 , m_enemy.GetGameObject() );
	}
	
	protected override void OnDamageEffect()
	{
		base.OnDamageEffect();
	}
	
	protected override void OnAttackRizeWait( float upper_value )
	{
		// Once FirstUpFlag is on, the attack starts only after the current move animation has
		// played past one full cycle (normalized time above 1).
		if( m_flag.IsOn( (int)eFlag.FirstUpFlag ) )
		{
			if (m_playing_move_animation_state.normalizedTime > 1.0f)
			{
				m_status = eEnemyStatus.AttackAction;
				m_enemy.StartAttackAnimation();
			}
		}
		else
		{
			Transform tf = m_enemy.GetTransform();
			Vector3 pos = tf.localPosition;
			// The climb per frame scales with the supported move power, so move bonuses from
			// support enemies make it rise faster.
			pos.y += GetSupportedMovePower() * upper_value;
			tf.localPosition = pos;
			
			if( m_manager_interface.IsOffScreen( this ) )
			{
				//HPゲージ削除
				if( null != m_gauge_ui_object )
				{
					aeGameObject.Delete( m_gauge_ui_object );
					m_gauge_ui_object = null;
				}
				
				m_status = eEnemyStatus.Die;
				// Reaching off screen counts as death without the poison damage that OnDieAction
				// deals.
				m_manager_interface.OnEnemyDie( this , aeEffectFileName.eList.PoisonDisappears , tf.position , false );
			}
		}
		
	}

	/// <summary>
	/// 死亡攻撃
	/// </summary>
	public override void OnAttackEnd()
	{
		
		//HPゲージ削除
		if( null != m_gauge_ui_object )
		{
			aeGameObject.Delete( m_gauge_ui_object );
			m_gauge_ui_object = null;
		}
		
		m_flag.Clear();
		m_flag.Off( (int)eFlag.DecelerationNow );
		m_status = eEnemyStatus.Die;
		
	}

	protected override void OnDieAction()
	{
		
		//HPゲージ削除
		if( null != m_gauge_ui_object )
		{
			aeGameObject.Delete( m_gauge_ui_object );
			m_gauge_ui_object = null;
		}
		
		// A broken poison enemy dies without dealing its poison damage; this must be checked
		// before the flags are cleared just below.
		if( !m_flag.IsOn( (int)eFlag.BrokenNow ) )
		{
			m_manager_interface.OnEnemyAttack( this , ( int )m_master_data.GetDamagePoison() );
		}
		m_flag.Clear();
		
		//状態変更
		m_status = eEnemyStatus.Die;
		
		
		m_manager_interface.DeleteOnEnemyActiveEvent( new AppEnemyManager.OnEnemyActiveDelegate( OnOtherEnemyActive ) );
		m_manager_interface.OnEnemyDie( this , aeEffectFileName.eList.PoisonDisappears , m_dead_position );
	}
 
}

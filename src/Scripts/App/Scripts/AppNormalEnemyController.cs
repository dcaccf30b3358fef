/*
 * Plain enemy: it waits for the appear effect when it appears and registers the EnemyIdle2 idle
 * effect on its model when the attack wind-up begins.
 */
using aeUnityEngine;

/// <summary>
/// 通常エネミーコントローラー
/// </summary>
public class AppNormalEnemyController : AppBaseEnemyController
{
	
	/// <summary>
	/// 登場行動開始時
	/// </summary>
	protected override void OnApperAction()
	{
		base.OnApperAction();
		PlayAndWaitForApperEffectEnd(aeEffectFileName.eList.EnemyAppears);
		

	}
	#region AttackRize
	/// <summary>
	/// 攻撃前予備動作開始時
	/// </summary>
	protected override void OnAttackRizeAction()
	{
		base.OnAttackRizeAction();
		m_manager_interface.RegistIdleEffect(aeEffectFileName.eList.EnemyIdle2, m_enemy.GetGameObject());
	}
	
	#endregion
}

/*
 * Damage-over-time skill: for GetTimes milliseconds it hits every active Poison-type enemy each
 * 0.5 s with a fraction of that enemy's max HP. Each tick plays a sound, shows a hit effect on the
 * enemy and places a screen effect relative to the camera. The single damage delegate, enemy
 * manager and camera transform must be set before the first tick.
 */
using UnityEngine;

/**
 * POISONスキル.
 */
public class AppPoisonSkillTask : AppBaseEnemySkillTask
{
	/// <summary>
	/// This offset is rotated by the camera's rotation before use, so the screen effect follows the
	/// camera's orientation.
	/// </summary>
	private static readonly Vector3 SCREEN_POSITION = new Vector3(0f,20f,-10f);// 攻撃時のエフェクト位置調整用
	private const float ATTACK_INTERVAL = 0.5f;// 次のダメージまで
		
	private float 		m_attack_time;	// トータルの攻撃時間
	private float 		m_attack_timer;		// 攻撃カウント
	private float 		m_damage_margin;	// ダメージ割合
	private Transform 	m_camera_transform;	// カメラの位置を受け取る
	
	/**
	 * コンストラクタ
	 */
	public AppPoisonSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents )
        :base( skill, get_status, button_effect_parents )
	{
	}
	
	/**
	 * 初期化.
	 */
	public override void Initialize()
	{
		base.Initialize();
		
		ResetStatus();
	}

	/**
	 * 実行.
	 */
	public override void Execution()
	{
		base.Execution();

       	if( m_get_status() == AppSkillManager.eSkillStatus.Hold )
       	{
       		return;
       	}
       	
       	// ゲージ表示を調整
      	m_slider.value = m_attack_time / ( m_skill.GetTimes() / 1000.0f );
      	
      	// カウントを減らす
		m_attack_timer-=aeUnityEngine.aeTime.GetDeltaTime();
		// Both counters drop by the same delta; the end check follows the tick, so a tick due on
		// the last frame still lands.
		m_attack_time-=aeUnityEngine.aeTime.GetDeltaTime();
		
		// 攻撃時に行う処理
		if( m_attack_timer <= 0 )
		{
			aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_skill_poisondamage );
			
			// 次回までの間隔カウント
			m_attack_timer = ATTACK_INTERVAL;
			
			// 猛毒敵を攻撃する
			AppBaseEnemyController[] list = m_enemy_manager_interface.GetActiveEnemyes( new AppEnemyData.eEnemyType[]{AppEnemyData.eEnemyType.Poison});
			if( ( list != null ) && ( list.Length >0 ) )
			{
				for( int count=0;count<list.Length;count++)
				{
					PoisonDamage( list[count] );
				}
			}
		}
		
		// 終了判定
		if( m_attack_time <= 0 )
		{
			OnSkillEnd();
		}
	}
	
	/**
	 * ダメージを与える処理
	 */
	private void PoisonDamage( AppBaseEnemyController choised )
	{
		// 攻撃対象にエフェクト表示
  		aeEffectManager.Regist( aeEffectFileName.eList.SkillPoisnHit , choised.GetMovePosition(), Vector3.zero, Vector3.one );
      	// 画面内エフェクト表示
      	if( m_screen_effect_handle_id != -1 )
      	{
      		// Only one screen effect is kept: the previous one is deleted before the next is
      		// registered, and the last handle is left for DeleteEffect at skill end.
      		aeEffectManager.Delete( m_screen_effect_handle_id );
      	}
  		m_screen_effect_handle_id = aeEffectManager.Regist( aeEffectFileName.eList.SkillPoisnScreen , 
  															( m_camera_transform.rotation * SCREEN_POSITION ), 
  															Vector3.zero, 
  															Vector3.one );
  		
  		// 攻撃
    	var damage = choised.GetMaxHp() * m_damage_margin;
    	// Value is a percentage of max HP, floored at 1: max HP 200 at 3 gives 6, while max HP 20
    	// gives 0.6, sent as 1.
    	m_single_damage_enemy( choised, (int)( damage >= 1 ? damage : 1 ), AppSkillDataHelper.eBubleAttackType.PoisonDamage, false );
	}
	
   	/**
   	 * ステータスを初期化して再利用する
   	 */
	public override void ResetStatus()
	{
      	base.ResetStatus();

      	m_attack_time = ( m_skill.GetTimes() / 1000.0f );
      	m_attack_timer = ATTACK_INTERVAL;
		m_damage_margin = ( m_skill.GetValue() / 100.0f );
	}

	/**
	 * カメラのトランスフォームを取得
	 */
	public Transform GetCameraTransform()
	{
		return m_camera_transform;
	}
	
	/**
	 * カメラのトランスフォーム設定
	 */
	public void SetCameraTransform( Transform camera_transform )
	{
		m_camera_transform = camera_transform;
	}
	
	/**
	 * 終了.
	 */
	public override void Release()
	{
		base.Release();
		
		m_camera_transform = null;
	}
}

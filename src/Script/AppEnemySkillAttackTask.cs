/*
 * Strikes random active Poison enemies several times over 1.5 seconds. Each interval it plays a
 * sound and splash and deals scaled damage to one enemy, and it ends the skill after the last
 * strike.
 */
using UnityEngine;
using aeUnityEngine;

public class AppAttackSkillTask : AppBaseEnemySkillTask {

	private const float TOTAL_ATTACK_TIME = 1.5f;
	// ===========================================================
	int			m_attack_count;
	float		m_attack_timer;
	AppWeaponManagerInterface	m_weapon_manager_interface;

	private float		m_attack_scale;	// スキルの効果=>1.5f => 150%
	private float		m_attack_interval;
	private float		m_attack_power;
	// ===========================================================
	public AppAttackSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, GameObject[] button_effect_parents )
		: base( skill, get_status, button_effect_parents ) {

		// Spreads strikes evenly, e.g. 5 times gives one every 0.3 seconds; the first comes one
		// interval after a reset.
		m_attack_interval = TOTAL_ATTACK_TIME / skill.GetTimes();
		m_attack_scale = m_skill.GetValue() / 100f;
	}

	public override void Initialize (){
		base.Initialize ();

		ResetStatus();
	}

	public override void Execution (){
		base.Execution ();

		// Nothing counts down while the status getter returns the enum's default value.
		if( m_get_status() == default( AppSkillManager.eSkillStatus ) ){
			return;
		}
		m_attack_timer -= aeTime.GetDeltaTime();
		if( m_attack_timer <= 0f ){
			--m_attack_count;
			m_attack_timer = m_attack_interval;
			AppBaseEnemyController[] enemys = m_enemy_manager_interface.GetActiveEnemyes( new AppEnemyData.eEnemyType[]{ AppEnemyData.eEnemyType.Poison } );
			if( enemys != null && enemys.Length > 0 ){
				// 攻撃時のSEを再生
				PlayAttackSE();
				AppBaseEnemyController enemy = enemys[ aeRandom.Range( 0, enemys.Length - 1 ) ];
				// エフェクトの設定
				aeEffectManager.Regist( aeEffectFileName.eList.SplashA, enemy.GetMovePosition() , Vector3.zero, Vector3.one );
				// Damage is truncated to int, e.g. power 40 at scale 1.5 deals 60; power stays 0
				// until SetAttackPower is called.
				m_single_damage_enemy( enemy, (int)(m_attack_power * m_attack_scale), AppSkillDataHelper.eBubleAttackType.TotalAttack, false );
			}
			// A strike with no enemy still uses up a count, so the skill ends on schedule even
			// without targets.
			if( m_attack_count <= 0 ){
				OnSkillEnd();
			}
		}
	}

	/// <summary>
	/// Also clears the weapon and skill manager references, so SetWeaponManagerInterface must be
	/// called again after Initialize or any reset.
	/// </summary>
	public override void ResetStatus (){
		base.ResetStatus ();

		m_attack_count = m_skill.GetTimes();
		m_attack_timer = m_attack_interval;
		m_weapon_manager_interface = null;
		m_skill_manager_interface = null;
	}

	public AppSkillManagerInterface GetSkillManagerInterface(){
		return m_skill_manager_interface;
	}

	public AppWeaponManagerInterface GetWeaponManagerInterface(){
		return m_weapon_manager_interface;
	}
	
	public void SetWeaponManagerInterface( AppWeaponManagerInterface weapon_manager_interface ){
		m_weapon_manager_interface = weapon_manager_interface;
	}

	public void SetAttackPower( float attack_power ){
		m_attack_power = attack_power;
	}

	public void PlayAttackSE(){
		aeSoundManager.GetSE().Play( aeSoundFileName.eList.SeEnemyDamage );
	}
}

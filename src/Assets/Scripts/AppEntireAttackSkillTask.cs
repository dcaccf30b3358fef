/// <summary>
/// Repeated attack skill: it strikes GetTimes times spread over 1.5 seconds, and each strike deals
/// the attack power scaled by the skill value to every active enemy of the Poison type through the
/// list damage delegate; after the last strike the skill ends. The weapon and skill manager
/// interfaces are only stored and returned here.
/// </summary>
public class AppEntireAttackSkillTask : AppBaseEnemySkillTask
{
	private const float		TOTAL_ATTACK_TIME = 1.5f;									// 全体攻撃の合計時間（秒）
	
	private int				m_attack_count;												// 強制攻撃回数
	private float			m_attack_timer;												// 攻撃間隔タイマー
	private float			m_attack_scale;												// 攻撃倍率
	private float			m_attack_interval;											// 攻撃間隔
	private float			m_attack_power;												// 攻撃力
	
	private AppWeaponManagerInterface	m_weapon_manager_interface;  					// 武器管理へのインターフェース


	/// <summary>
	/// Both values are set here, after the base constructor has already run ResetStatus, so that
	/// first reset sees an interval of 0 and the first strike comes on the first non-held
	/// Execution; 5 strikes later gives a 0.3 s interval.
	/// </summary>
	public AppEntireAttackSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents )
        :base( skill, get_status, button_effect_parents )
	{
		// 全体攻撃にかかる時間から、攻撃間隔を算出する
		m_attack_interval = ( TOTAL_ATTACK_TIME / skill.GetTimes() );
		// Value is a percentage: 150 makes each strike 1.5 times the attack power.
		m_attack_scale = ( m_skill.GetValue() / 100.0f );
	}

	public override void Initialize()
	{
		base.Initialize();

		ResetStatus();
	}

	public override void Execution()
	{
		base.Execution();
		
		if( m_get_status() == AppSkillManager.eSkillStatus.Hold ) return;

		// 攻撃間隔カウント
		m_attack_timer -= aeUnityEngine.aeTime.GetDeltaTime();
	
		// 攻撃時に行う処理
		if( m_attack_timer <= 0.0f )
		{
			m_attack_count--;
			
			// 次回までの間隔カウント
			m_attack_timer = m_attack_interval;

			// 猛毒敵を攻撃する
			AppBaseEnemyController[] list = m_enemy_manager_interface.GetActiveEnemyes( new AppEnemyData.eEnemyType[]{AppEnemyData.eEnemyType.Poison});
			if( ( list != null )
			&&  ( list.Length > 0 ) )
			{
				// Power 120 at scale 1.5 deals 180 to each listed enemy; m_list_damage_enemy must
				// be set.
				m_list_damage_enemy( list, (int)( m_attack_power * m_attack_scale ), AppSkillDataHelper.eBubleAttackType.TotalAttack );
			}
			
			// 終了？
			if( m_attack_count <= 0 )
			{
				OnSkillEnd();
			}
		}
		
	}

	public override void ResetStatus()
	{
		base.ResetStatus();
      	
		m_attack_count = m_skill.GetTimes();
		m_attack_timer = m_attack_interval;
		// Both interfaces are cleared on every reset, so they must be set again after ResetStatus.
		m_weapon_manager_interface = null;
		m_skill_manager_interface = null;
	}

	public AppSkillManagerInterface GetSkillManagerInterface()
	{
		return m_skill_manager_interface;
	}
	
	public AppWeaponManagerInterface GetWeaponManagerInterface()
	{
		return m_weapon_manager_interface;
	}

	public void SetWeaponManagerInterface( AppWeaponManagerInterface weapon_manager_interface )
	{
		m_weapon_manager_interface = weapon_manager_interface;
	}
	
	public void SetAttackPower( float attack_power )
	{
		m_attack_power = attack_power;
	}

	/**
	* 攻撃SE再生
	*/
	public void PlayAttackSE()
	{
		aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_skill_watktdamage );
	}
}

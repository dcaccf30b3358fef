/*
 * Timed skill derived straight from the base task, without enemy access: Execution counts down the
 * GetTimes duration in seconds, updates the slider and ends the skill at zero, doing nothing while
 * the status is Hold.
 */
using UnityEngine;

/**
 * INFINITEスキル.
 */
public class AppInfiniteSkillTask : AppBaseSkillTask
{
    private float m_time;

   	/**
   	 * コンストラクタ
   	 */
	public AppInfiniteSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents )
        :base( skill, get_status, button_effect_parents )
   	{
   		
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
       	
      	m_slider.value = m_time/(m_skill.GetTimes()/1000.0f);
        m_time -= aeUnityEngine.aeTime.GetDeltaTime();
        if( m_time <= 0 )
        {
    	    OnSkillEnd();
        }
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
   	 * 持続時間をリセットして再利用.
   	 */
	public override void ResetStatus()
	{
      	base.ResetStatus();
      	
		// Milliseconds to seconds, so 8000 gives 8 s; also called on reuse, after base.ResetStatus
		// deletes effects.
		m_time = m_skill.GetTimes()/1000.0f;
	}
}

/*
 * Player skill task, based on AppBaseSkillTask rather than the enemy base. It counts down GetTimes
 * milliseconds, skips updates in Hold and ends the skill at zero.
 */
using UnityEngine;

public class AppStrengtheningWeaponsSkillTask : AppBaseSkillTask
{
	private float m_time;

	public AppStrengtheningWeaponsSkillTask( 
			AppMasterCardSkill 						skill,
			GetSkillManagerStatusDelegate 			get_status,
			GameObject[] 							button_effect_parents )
		: base( skill, get_status, button_effect_parents )
	{
	}
	
	public override void Execution()
	{
		base.Execution();
		
		if( m_get_status() == AppSkillManager.eSkillStatus.Hold )
		{
			return;
		}
		
		// Fraction left: with GetTimes 2000 and 0.5 s remaining, the slider shows 0.25.
		m_slider.value = m_time / ( (float)m_skill.GetTimes() / 1000.0f );
		
		m_time -= aeUnityEngine.aeTime.GetDeltaTime();
		if( m_time <= 0.0f )
		{
			OnSkillEnd();
		}
	}
	
	public override void Initialize()
	{
		base.Initialize();
		ResetStatus();
	}
	
	public override void ResetStatus()
	{
		base.ResetStatus();
		m_time = (float)m_skill.GetTimes() / 1000.0f;
	}
}

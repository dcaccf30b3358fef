/*
 * Enemy skill task that adds nothing to AppBaseEnemySkillTask; it only forwards its constructor
 * arguments.
 */
using UnityEngine;

public class AppSkillResuscitationSkillTask : AppBaseEnemySkillTask
{
	public AppSkillResuscitationSkillTask( 
		AppMasterCardSkill 						skill,
		GetSkillManagerStatusDelegate 			get_status,
		GameObject[] 							button_effect_parents )
		: base( skill, get_status, button_effect_parents )
	{
	}
}

using UnityEngine;

/**
 * COMFORTスキル.
 */
public class AppComfortSkillTask : AppBaseEnemySkillTask
{
   	/**
   	 * コンストラクタ
   	 */
	public AppComfortSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents )
        :base( skill, get_status, button_effect_parents )
   	{
   		
   	}
}

using UnityEngine;

/**
 * KNOCKBACKスキル.
 */
public class AppKnockBackSkillTask : AppBaseEnemySkillTask
{
   	/**
   	 * コンストラクタ
   	 */
	public AppKnockBackSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents )
        :base( skill, get_status, button_effect_parents )
   	{
   		
   	}
}

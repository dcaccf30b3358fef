/**
 * ReloadAmmoスキル.
 */
public class AppReloadAmmoSkillTask : AppBaseEnemySkillTask
{
   	/**
   	 * コンストラクタ
   	 */
	public AppReloadAmmoSkillTask( AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents )
        :base( skill, get_status, button_effect_parents )
   	{
   		
   	}

	/**
	 * 初期化.
	 */
	public override void Initialize()
	{
		base.Initialize();
		
		// Runs inside the base constructor, after the button parents are stored, so the effect is
		// attached as soon as the task exists.
		AddButtonEffect( aeEffectFileName.eList.SkillBulletRecovery );
	}
}

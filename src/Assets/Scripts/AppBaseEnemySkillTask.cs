/// <summary>
/// Extends the skill task with access to enemies: an enemy manager and two damage delegates are
/// injected through setters after construction, and subclasses use them to find and hurt enemies.
/// On release it tells the enemy manager the skill has ended when the skill manager no longer
/// reports that skill type as active.
/// </summary>
public class AppBaseEnemySkillTask : AppBaseSkillTask
{
    protected AppEnemyManagerInterface m_enemy_manager_interface = null;
    protected AppGameScene.DamageSingleEnemyDelegate m_single_damage_enemy = null;
    protected AppGameScene.DamageListEnemyDelegate m_list_damage_enemy = null;

    /**
    * コンストラクタ.
    */
    public AppBaseEnemySkillTask(AppMasterCardSkill skill, AppBaseSkillTask.GetSkillManagerStatusDelegate get_status, UnityEngine.GameObject[] button_effect_parents)
        :base(skill, get_status, button_effect_parents)
    {
    
    }

    /**
    * EnemyManager渡し.
    */
    public void SetEnemyManagerInterface(AppEnemyManagerInterface enemy_manager)
    {
        m_enemy_manager_interface = enemy_manager;
    }

    /**
     * エフェクト設定.
     */
    public virtual long AddEffect(UnityEngine.GameObject effect_target)
    {
        // Default hook with no effect, returning 0 as the handle.
        return 0;
    }

    /**
     * スキル終了処理.
     */
    protected override void OnSkillEnd()
    {
        base.OnSkillEnd();
    }

    /**
     * タスクの破棄.
     */
    public override void Release()
    {
        // Must run before base.Release, which nulls m_skill that GetSkillType reads;
        // m_skill_manager_interface must have been set by then.
        if( m_skill_manager_interface.IsSkillActiveType( GetSkillType() ) == false)
        {
            m_enemy_manager_interface.OnSkillEnd( this );
        }
        
        base.Release();

        m_enemy_manager_interface = null;
        m_single_damage_enemy = null;
        m_list_damage_enemy = null;
    }
    
    /**
     * 敵単体ダメージデリゲート設定.
     */
    public void SetSingleEnemyDamageDelegate(AppGameScene.DamageSingleEnemyDelegate single_damage_enemy)
    {
        m_single_damage_enemy = single_damage_enemy;
    }

    /**
     * 敵複数体ダメージデリゲート設定.
     */
    public void SetListEnemyDamageDelegate(AppGameScene.DamageListEnemyDelegate list_damage_enemy)
    {
        m_list_damage_enemy = list_damage_enemy;
    }
}

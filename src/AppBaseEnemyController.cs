/*
 * Runs one wave enemy as a state machine, one step per frame. The owner calls Execution each
 * frame, and it dispatches on m_status through these stages: standby until the wave's appearance
 * requirement is met, then appearance, a rise towards the player, an attack, and a disappearance
 * that reports the hit. SetDamage branches off this path into hit stop and knock-back, then
 * rejoins the rise, or leads to DieWait and Die. The states share m_status and the bit flags in
 * m_flag, and the Stop flag freezes the rise, attack and disappear stages. SetManagerInterface
 * must be called before Create, because Create registers with the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base controller for one enemy slot. Derived classes override the protected On* hooks to change
/// single stages while keeping the shared flow.
/// </summary>
public class AppBaseEnemyController : aeBase
{
    /// <summary>
    /// Signature for the callback that colliders receive through SetHitBubleCallBack. OnBubleHit
    /// matches it and forwards each hit to the manager along with this controller.
    /// </summary>
    public delegate void OnBubleHitDelegate(AppEnemyCollider collider, AppBaseBuble buble);

    /// <summary>
    /// States dispatched by Execution. Die and All have no case there, so an enemy in either state
    /// does nothing per frame.
    /// </summary>
    public enum eEnemyStatus
    {
        Standby,
        ApperAction,
        ApperWait,
        AttackRizeAction,
        AttackRizeWait,
        AttackAction,
        AttackWait,
        DisApperPon,
        DisApper,
        HitStop,
        NockBack,
        DieWait,
        Die,
        All
    }

    /// <summary>
    /// Bit indices into m_flag. ControllAnimation means a loaded clip drives the rise instead of
    /// code. Stop freezes the attack-side states. ApperedChecked and ListEnemyDied latch a standby
    /// requirement once it has been met.
    /// </summary>
    protected enum eFlag
    {
        ControllAnimation,
        Active,
        Appered,
        ApperedChecked,
        Stop,
        EffectStop,
        ListEnemyDied,
        FirstUpFlag,
        DecelerationNow,
        BrokenNow,
        DeathBlow
    }

    private const string ANIMATION_CLIP_PATH = "Dummy_Resources/3D/Enemy/AnimationClip/";

    private const string ANIMATION_CLIP_FIRST_NAME = "EnemyAnimation_";

    /// <summary>
    /// Length in seconds of the approach in OnDisApper.
    /// </summary>
    private const float ATTACK_TIME = 1.5f;

    /// <summary>
    /// Knock-back is spread over this many Execution calls, and the total distance is divided by it
    /// to get the step per call.
    /// </summary>
    private const int NOCK_BACK_FRAME_COUNT = 3;

    private const float ACC_POWER = 2f;

    /// <summary>
    /// Rewind divides its input by this value. For example, a rewind of 10 takes 2 seconds off the
    /// standby timer.
    /// </summary>
    private const float REWIND_SCALE = 5f;

    /// <summary>
    /// Added to the wave's y in SetArrangePosition. A wave y of 30 places the enemy at 7.
    /// </summary>
    private const float Y_GAP = -23f;

    protected AppEnemyComponent m_enemy;

    protected AppMasterStageWaveEnemy m_master_wave_data;

    protected AppMasterStageEnemy m_master_data;

    /// <summary>
    /// Starts at the master HP in Create. A lethal hit can drive it below zero, and SetHeal caps it
    /// at the master HP.
    /// </summary>
    protected int m_now_hp;

    protected AppBaseEnemyController.eEnemyStatus m_status;

    protected GameObject m_gauge_ui_object;

    /// <summary>
    /// Seconds accumulated in Standby and compared against the wave's requirement time. Rewind and
    /// SetResumeWait also set it.
    /// </summary>
    protected float m_standby_timer;

    protected float m_disapper_timer;

    /// <summary>
    /// Hit stop length. OnDamageAction passes this same value back into StartHitStop.
    /// </summary>
    protected float m_hit_stop_time;

    /// <summary>
    /// Indices of the other enemies that the ListEnemy* appearance types wait on. A null list skips
    /// that wait.
    /// </summary>
    protected int[] m_die_index_list;

    protected AppEnemyManagerInterface m_manager_interface;

    /// <summary>
    /// Set only when OnAttackRizeAction loads a clip, so every use of it outside the clip path
    /// checks for null.
    /// </summary>
    protected AnimationState m_playing_move_animation_state;

    protected Transform m_character_head_transform;

    /// <summary>
    /// Total distance covered by the approach in OnDisApper.
    /// </summary>
    protected float m_to_head_distance;

    /// <summary>
    /// Countdown for ApperWait, set by PlayAndWaitForApperEffectEnd.
    /// </summary>
    protected float m_apper_timer;

    /// <summary>
    /// The three support values are fractions added on top of the base stat, so 0.5 means +50%.
    /// SetResumeWait resets them to zero.
    /// </summary>
    protected float m_support_move_power;

    protected float m_support_attack_power;

    protected float m_support_diffence_power;

    /// <summary>
    /// Multiplier applied to every knock-back distance.
    /// </summary>
    protected float m_nockback_margin;

    protected AppSkillManagerInterface m_skill_manager;

    protected Vector3 m_start_position;

    /// <summary>
    /// Countdown set through SetDieTime and consumed by DieWait.
    /// </summary>
    private float m_die_timer;

    /// <summary>
    /// World position captured at the lethal hit and passed to OnEnemyDie, so the death effect
    /// appears where the enemy was killed.
    /// </summary>
    protected Vector3 m_dead_position;

    private float m_hit_stop_timer;

    /// <summary>
    /// Number of knock-back steps taken so far, and the distance of each step.
    /// </summary>
    private int m_knock_back_count;

    private float m_delta_knock_back_value;

    /// <summary>
    /// Effect handles attached to this enemy. DeleteSupportEffects deletes them all.
    /// </summary>
    protected List<long> m_support_effects;

    protected aeFlag m_flag = new aeFlag();

    /// <summary>
    /// Loads the HP and requirement list from master data and subscribes OnOtherEnemyActive, which
    /// OnDieAction unsubscribes again. The support effect list is created here, so AddSupportEffect
    /// needs Create to have run first.
    /// </summary>
    public virtual void Create(AppMasterStageWaveEnemy master_wave_data, AppMasterStageEnemy master_data)
    {
        m_master_wave_data = master_wave_data;
        m_master_data = master_data;
        m_die_index_list = m_master_wave_data.GetRequirementEnemies();
        m_standby_timer = 0f;
        m_now_hp = m_master_data.GetHp();
        m_manager_interface.RegistrOnEnemyActiveEvent(new AppEnemyManager.OnEnemyActiveDelegate(OnOtherEnemyActive));
        m_support_effects = new List<long>();
    }

    /// <summary>
    /// upper_value is used only by the rise. Standby, the appearance states, DieWait, HitStop and
    /// NockBack keep running while the Stop flag is on. Only the rise, attack and disappear states
    /// are frozen.
    /// </summary>
    public virtual void Execution(float upper_value)
    {
        switch (m_status)
        {
            case AppBaseEnemyController.eEnemyStatus.Standby:
                OnStandby();
                break;
            case AppBaseEnemyController.eEnemyStatus.ApperAction:
                OnApperAction();
                break;
            case AppBaseEnemyController.eEnemyStatus.ApperWait:
                OnApperWait();
                break;
            case AppBaseEnemyController.eEnemyStatus.AttackRizeAction:
                OnAttackRizeAction();
                break;
            case AppBaseEnemyController.eEnemyStatus.AttackRizeWait:
                if (!m_flag.IsOn((int)eFlag.Stop))
                {
                    OnAttackRizeWait(upper_value);
                }
                break;
            case AppBaseEnemyController.eEnemyStatus.AttackAction:
                if (!m_flag.IsOn((int)eFlag.Stop))
                {
                    OnAttackAction();
                }
                break;
            case AppBaseEnemyController.eEnemyStatus.AttackWait:
                if (!m_flag.IsOn((int)eFlag.Stop))
                {
                    OnAttackWait();
                }
                break;
            case AppBaseEnemyController.eEnemyStatus.DisApper:
                if (!m_flag.IsOn((int)eFlag.Stop))
                {
                    OnDisApper();
                }
                break;
            case AppBaseEnemyController.eEnemyStatus.DisApperPon:
                if (!m_flag.IsOn((int)eFlag.Stop))
                {
                    OnDisApperPon();
                }
                break;
            case AppBaseEnemyController.eEnemyStatus.DieWait:
                DieWait();
                break;
            case AppBaseEnemyController.eEnemyStatus.HitStop:
                HitStop();
                break;
            case AppBaseEnemyController.eEnemyStatus.NockBack:
                NockBackProgram();
                break;
        }
    }

    /// <summary>
    /// Negative damage is treated as zero, and once HP is at or below zero further calls are
    /// ignored. Both the reaction and the damage effect play even on the lethal hit. For example,
    /// HP 10 with damage 15 gives -5, which takes the death path.
    /// </summary>
    public virtual void SetDamage(int damage)
    {
        if (damage < 0)
        {
            damage = 0;
        }
        if (m_now_hp > 0)
        {
            m_now_hp -= damage;
            OnDamageEffect();
            m_enemy.PlayReaction();
            if (m_now_hp > 0)
            {
                OnDamageAction();
            }
            else
            {
                // On death, every collider is disabled so no further bubble hits reach this enemy
                // while it waits to be removed.
                m_dead_position = m_enemy.GetWorldPosition();
                AppEnemyCollider[] enemyColliderList = m_enemy.GetEnemyColliderList();
                if (enemyColliderList != null)
                {
                    for (int i = 0; i < enemyColliderList.Length; i++)
                    {
                        enemyColliderList[i].enabled = false;
                        enemyColliderList[i].collider.enabled = false;
                    }
                }
                // DieWait then counts down the time given to SetDieTime before OnDieAction runs.
                m_status = AppBaseEnemyController.eEnemyStatus.DieWait;
                m_manager_interface.DieStart(this);
            }
            UpdateGaugeValue();
        }
    }

    public void SetDieTime(float die_time)
    {
        m_die_timer = die_time;
    }

    public virtual void SetNockBackMargin(float margin)
    {
        m_nockback_margin = margin;
    }

    /// <summary>
    /// HP is capped at the master value. For example, HP 80 with a heal of 30 against a maximum of
    /// 100 gives 100.
    /// </summary>
    public virtual void SetHeal(int _heal)
    {
        m_now_hp += _heal;
        if (m_now_hp > m_master_data.GetHp())
        {
            m_now_hp = m_master_data.GetHp();
        }
        UpdateGaugeValue();
    }

    public int GetMaxHp()
    {
        return m_master_data.GetHp();
    }

    protected virtual void OnDamageEffect()
    {
    }

    /// <summary>
    /// Reached from DieWait once the die timer runs out. It removes the gauge, clears Active, and
    /// reports the death with its effect at the captured position.
    /// </summary>
    protected virtual void OnDieAction()
    {
        if (m_gauge_ui_object != null)
        {
            aeGameObject.Delete(m_gauge_ui_object);
            m_gauge_ui_object = null;
        }
        m_flag.Off((int)eFlag.Active);
        m_status = AppBaseEnemyController.eEnemyStatus.Die;
        m_manager_interface.DeleteOnEnemyActiveEvent(new AppEnemyManager.OnEnemyActiveDelegate(OnOtherEnemyActive));
        m_manager_interface.OnEnemyDie(this, aeEffectFileName.eList.EnemyDisappears2, m_dead_position);
    }

    private aeUISliderComponent m_gauge_slider;

    /// <summary>
    /// The slider shows current HP over maximum HP, so 25 of 100 gives 0.25. After a lethal hit the
    /// ratio can be negative.
    /// </summary>
    public virtual void UpdateGaugeValue()
    {
        if (m_gauge_slider != null)
        {
            m_gauge_slider.value = (float)m_now_hp / (float)m_master_data.GetHp();
        }
    }

    /// <summary>
    /// Projects the move-animation transform to screen coordinates and uses the result as the
    /// gauge's local position. It does nothing when there is no gauge.
    /// </summary>
    public void SetGaugePosition(Camera camera)
    {
        if (m_gauge_ui_object != null)
        {
            Vector3 positionToScreen = aeScreenHelper.GetPositionToScreen(camera, m_enemy.GetMoveAnimationComponent().transform.position);
            if (m_gauge_ui_object != null)
            {
                m_gauge_ui_object.transform.localPosition = positionToScreen;
            }
        }
    }

    /// <summary>
    /// Checks the wave's appearance requirement once per frame. When the requirement is met, it
    /// asks the manager to create the instance and moves to ApperAction.
    /// </summary>
    protected virtual void OnStandby()
    {
        AppEnemyData.EnemyAppearType requirement = (AppEnemyData.EnemyAppearType)m_master_wave_data.GetRequirement();
        switch (requirement)
        {
            case AppEnemyData.EnemyAppearType.First:
                m_manager_interface.CreateEnemyInstance(this, m_master_data.GetHpViewType());
                m_status = AppBaseEnemyController.eEnemyStatus.ApperAction;
                break;
            case AppEnemyData.EnemyAppearType.Time:
                m_standby_timer += aeUnityEngine.aeTime.GetDeltaTime();
                if (m_standby_timer >= m_master_wave_data.GetRequirementTime())
                {
                    m_manager_interface.CreateEnemyInstance(this, m_master_data.GetHpViewType());
                    m_status = AppBaseEnemyController.eEnemyStatus.ApperAction;
                }
                break;
            // Waits until the listed enemies have appeared, then latches ApperedChecked so the
            // check is not repeated. The delay timer starts counting only after that.
            case AppEnemyData.EnemyAppearType.ListEnemyAppered:
                if (m_die_index_list != null && !m_flag.IsOn((int)eFlag.ApperedChecked))
                {
                    if (!m_manager_interface.IsListEnemyAppered(m_die_index_list))
                    {
                        return;
                    }
                    m_flag.On((int)eFlag.ApperedChecked);
                }
                m_standby_timer += aeUnityEngine.aeTime.GetDeltaTime();
                if (m_standby_timer >= m_master_wave_data.GetRequirementTime())
                {
                    m_manager_interface.CreateEnemyInstance(this, m_master_data.GetHpViewType());
                    m_status = AppBaseEnemyController.eEnemyStatus.ApperAction;
                }
                break;
            // Appears on the first frame that all listed enemies are dead, with no added delay.
            case AppEnemyData.EnemyAppearType.ListEnemyDie:
                if (m_die_index_list != null && !m_manager_interface.IsListEnemyDie(m_die_index_list))
                {
                    return;
                }
                m_manager_interface.CreateEnemyInstance(this, m_master_data.GetHpViewType());
                m_status = AppBaseEnemyController.eEnemyStatus.ApperAction;
                break;
            // The timer is held at zero until the listed enemies are dead, so the delay counts
            // from that moment. With a requirement time of 2 and the deaths at 5 seconds, the
            // enemy appears at about 7 seconds.
            case AppEnemyData.EnemyAppearType.ListEnemyDieAndTime:
                if (!m_flag.IsOn((int)eFlag.ListEnemyDied))
                {
                    if (m_die_index_list != null && !m_manager_interface.IsListEnemyDie(m_die_index_list))
                    {
                        m_standby_timer = 0f;
                        return;
                    }
                    m_flag.On((int)eFlag.ListEnemyDied);
                }
                m_standby_timer += aeUnityEngine.aeTime.GetDeltaTime();
                if (m_standby_timer >= m_master_wave_data.GetRequirementTime())
                {
                    m_manager_interface.CreateEnemyInstance(this, m_master_data.GetHpViewType());
                    m_status = AppBaseEnemyController.eEnemyStatus.ApperAction;
                }
                break;
        }
    }

    /// <summary>
    /// Lowering the standby timer lengthens the wait before appearance, and the timer can go below
    /// zero.
    /// </summary>
    public void Rewind(float rewind_value)
    {
        m_standby_timer -= rewind_value / REWIND_SCALE;
    }

    /// <summary>
    /// In the base class this only marks the enemy as appeared and leaves the status unchanged.
    /// PlayAndWaitForApperEffectEnd is the method here that moves on to ApperWait.
    /// </summary>
    protected virtual void OnApperAction()
    {
        m_flag.On((int)eFlag.Appered);
    }

    /// <summary>
    /// When the appearance countdown ends, the next frame starts the rise.
    /// </summary>
    protected virtual void OnApperWait()
    {
        m_apper_timer -= aeUnityEngine.aeTime.GetDeltaTime();
        if (m_apper_timer <= 0f)
        {
            m_status = AppBaseEnemyController.eEnemyStatus.AttackRizeAction;
        }
    }

    /// <summary>
    /// Starts the rise and marks the enemy Active. If the wave names a nonzero animation and the
    /// clip loads, ControllAnimation is set so the rise follows the clip instead of code. It
    /// records the start position and notifies the manager.
    /// </summary>
    protected virtual void OnAttackRizeAction()
    {
        aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_enemy);
        m_status = AppBaseEnemyController.eEnemyStatus.AttackRizeWait;
        m_flag.On((int)eFlag.Active);
        int animation = m_master_wave_data.GetAnimation();
        if (animation != 0)
        {
            AnimationClip animationClip = aeResource.Load<AnimationClip>("Dummy_Resources/3D/Enemy/AnimationClip/" + "EnemyAnimation_" + animation);
            if (animationClip != null)
            {
                Animation moveAnimationComponent = m_enemy.GetMoveAnimationComponent();
                moveAnimationComponent.AddClip(animationClip, animationClip.name);
                m_playing_move_animation_state = moveAnimationComponent.PlayQueued(animationClip.name, QueueMode.PlayNow);
                m_flag.On((int)eFlag.ControllAnimation);
            }
        }
        // The manager decides when this closure runs. It checks Stop at that time, so an enemy
        // stopped in the meantime shows up already paused.
        m_manager_interface.RegistrAction(delegate
        {
            m_enemy.GetGameObject().SetActive(true);
            m_enemy.PlayIdling();
            if (m_flag.IsOn((int)eFlag.Stop))
            {
                m_enemy.Pause();
            }
        });
        m_start_position = m_enemy.GetTransform().position;
        m_manager_interface.OnEnemyActive(this);
    }

    /// <summary>
    /// In clip mode, a normalizedTime above 1 means the clip has played through once. In code mode,
    /// the enemy climbs by move power times upper_value each frame until y passes 7.5. For example,
    /// motivity 500 with support 0.2 gives 0.6, and an upper_value of 0.1 then climbs 0.06 per
    /// frame.
    /// </summary>
    protected virtual void OnAttackRizeWait(float upper_value)
    {
        if (m_flag.IsOn((int)eFlag.ControllAnimation))
        {
            if (m_playing_move_animation_state.normalizedTime > 1f)
            {
                m_status = AppBaseEnemyController.eEnemyStatus.AttackAction;
                m_enemy.StartAttackAnimation();
            }
        }
        else
        {
            Transform transform = m_enemy.GetTransform();
            Vector3 localPosition = transform.localPosition;
            localPosition.y += GetSupportedMovePower() * upper_value;
            transform.localPosition = localPosition;
            if (transform.localPosition.y > 7.5f)
            {
                m_status = AppBaseEnemyController.eEnemyStatus.AttackAction;
                m_enemy.StartAttackAnimation();
            }
        }
    }

    /// <summary>
    /// A single-frame pass-through into AttackWait.
    /// </summary>
    protected virtual void OnAttackAction()
    {
        m_status = AppBaseEnemyController.eEnemyStatus.AttackWait;
    }

    /// <summary>
    /// When the attack motion ends, the enemy becomes unhittable, its gauge is removed, and it
    /// vanishes through OnDisApperPonStart.
    /// </summary>
    protected virtual void OnAttackWait()
    {
        if (m_enemy.IsMotionEnd())
        {
            aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_enemyattack);
            AppEnemyCollider[] enemyColliderList = m_enemy.GetEnemyColliderList();
            for (int i = 0; i < enemyColliderList.Length; i++)
            {
                enemyColliderList[i].enabled = false;
                enemyColliderList[i].collider.enabled = false;
            }
            if (m_gauge_ui_object != null)
            {
                aeGameObject.Delete(m_gauge_ui_object);
                m_gauge_ui_object = null;
            }
            OnDisApperPonStart();
        }
    }

    /// <summary>
    /// Hides the enemy and spawns the disappear effect at its current position.
    /// </summary>
    protected virtual void OnDisApperPonStart()
    {
        m_enemy.GetGameObject().SetActive(false);
        aeEffectManager.Regist(aeEffectFileName.eList.EnemyDisappears2, m_enemy.GetTransform().position, Vector3.zero, Vector3.one);
        m_status = AppBaseEnemyController.eEnemyStatus.DisApperPon;
    }

    /// <summary>
    /// Calls OnAttack on every unstopped frame while in this state. The status changes only
    /// elsewhere, for example in OnAttackEnd, which sets Die.
    /// </summary>
    protected virtual void OnDisApperPon()
    {
        OnAttack();
    }

    /// <summary>
    /// When the countdown drops below zero, the manager adds a combo and then the death completes.
    /// </summary>
    private void DieWait()
    {
        m_die_timer -= aeUnityEngine.aeTime.GetDeltaTime();
        if (m_die_timer < 0f)
        {
            m_manager_interface.AddCombo();
            OnDieAction();
        }
    }

    /// <summary>
    /// Moves towards the head over ATTACK_TIME. The speed factor falls linearly from 2 to 0 and
    /// averages 1, so the total travel is about m_to_head_distance. At 0.75 s the factor is 2 -
    /// 2*0.75/1.5 = 1. The direction is recomputed every frame, and the scale and alpha each drop
    /// by the same per-frame fraction dt/1.5.
    /// </summary>
    protected virtual void OnDisApper()
    {
        m_disapper_timer += aeUnityEngine.aeTime.GetDeltaTime();
        if (m_disapper_timer < ATTACK_TIME)
        {
            float num = 2f * m_disapper_timer / ATTACK_TIME;
            num = 2f - num;
            float num2 = Time.deltaTime / ATTACK_TIME;
            Transform transform = m_enemy.GetTransform();
            float num3 = m_to_head_distance * num2 * num;
            Vector3 vector = m_character_head_transform.position - transform.position;
            vector = vector.normalized * num3;
            transform.position += vector;
            float x = transform.localScale.x;
            transform.localScale = Vector3.one * (x - num2);
            m_enemy.SubtractionAlpha(num2);
        }
        else
        {
            OnAttack();
        }
    }

    /// <summary>
    /// Sets the appearance countdown from the effect's wait time, spawns the effect at the
    /// move-animation position, and enters ApperWait.
    /// </summary>
    protected void PlayAndWaitForApperEffectEnd(aeEffectFileName.eList effect)
    {
        m_apper_timer = AppEnemyApperEffect.GetWaitTime(effect);
        aeEffectManager.Regist(effect.ToString(), m_enemy.GetMoveAnimationComponent().transform.position, Vector3.zero, Vector3.one);
        m_status = AppBaseEnemyController.eEnemyStatus.ApperWait;
    }

    public virtual void OnDamageAction()
    {
        StartHitStop(m_hit_stop_time);
    }

    /// <summary>
    /// Ignored while already in HitStop, so repeated hits neither restart nor extend the stop.
    /// </summary>
    public void StartHitStop(float _time)
    {
        if (m_status != AppBaseEnemyController.eEnemyStatus.HitStop)
        {
            m_status = AppBaseEnemyController.eEnemyStatus.HitStop;
            m_hit_stop_time = _time;
            m_hit_stop_timer = 0f;
        }
    }

    /// <summary>
    /// Holds the clip frozen every frame. If HP runs out during the stop, it goes to DieWait.
    /// Otherwise, once the time passes it goes to NockBack without restoring the previous state,
    /// choosing clip rewind or code knock-back by ControllAnimation.
    /// </summary>
    protected void HitStop()
    {
        if (m_playing_move_animation_state != null)
        {
            m_playing_move_animation_state.enabled = false;
        }
        if (m_now_hp <= 0)
        {
            m_status = AppBaseEnemyController.eEnemyStatus.DieWait;
            return;
        }
        m_hit_stop_timer += Time.deltaTime;
        if (m_hit_stop_timer < m_hit_stop_time)
        {
            return;
        }
        if (m_playing_move_animation_state != null)
        {
            m_playing_move_animation_state.enabled = true;
        }
        m_status = AppBaseEnemyController.eEnemyStatus.NockBack;
        if (m_flag.IsOn((int)eFlag.ControllAnimation))
        {
            StartNockBackAnimation();
        }
        else
        {
            StartNockBackProgram();
        }
    }

    /// <summary>
    /// Acts only when the master knock-back value is positive, but uses the given value for
    /// distance. For example, margin 1, value 6 and skill margin 1 give 2 per step, 6 in total. It
    /// always uses the code knock-back, whatever ControllAnimation says.
    /// </summary>
    public void StartKnockBack(int knock_back_value)
    {
        if (m_master_data.GetKnockBack() > 0f)
        {
            m_knock_back_count = 0;
            m_delta_knock_back_value = m_nockback_margin * knock_back_value * m_skill_manager.GetNockBackMargin() / NOCK_BACK_FRAME_COUNT;
            m_status = AppBaseEnemyController.eEnemyStatus.NockBack;
            m_enemy.PlayReaction();
        }
    }

    protected virtual void StartNockBackProgram()
    {
        m_knock_back_count = 0;
        // Same formula as StartKnockBack, but it takes the distance from master data.
        m_delta_knock_back_value = m_nockback_margin * m_master_data.GetKnockBack() * m_skill_manager.GetNockBackMargin() / NOCK_BACK_FRAME_COUNT;
        m_status = AppBaseEnemyController.eEnemyStatus.NockBack;
    }

    protected virtual void StartNockBackAnimation()
    {
        // The coroutine runs on the enemy component, so it needs that component to be set.
        m_enemy.StartCoroutine(NockBackAnimation());
    }

    /// <summary>
    /// Pushes the enemy down by one step per call. After three steps it resumes the attack if it is
    /// still above 7.5, or otherwise goes back to rising.
    /// </summary>
    protected void NockBackProgram()
    {
        Transform transform = m_enemy.GetTransform();
        if (m_now_hp <= 0)
        {
            m_status = AppBaseEnemyController.eEnemyStatus.DieWait;
            return;
        }
        Vector3 localPosition = transform.localPosition;
        localPosition.y -= m_delta_knock_back_value;
        transform.localPosition = localPosition;
        if (++m_knock_back_count >= NOCK_BACK_FRAME_COUNT)
        {
            m_status = ((transform.localPosition.y > 7.5f) ? AppBaseEnemyController.eEnemyStatus.AttackAction : AppBaseEnemyController.eEnemyStatus.AttackRizeWait);
        }
    }

    /// <summary>
    /// Plays the clip backwards for three frames, then restores the speed. HitStop sets NockBack
    /// before starting this coroutine, so oldstat is NockBack on that path and the enemy returns to
    /// AttackRizeWait.
    /// </summary>
    protected IEnumerator NockBackAnimation()
    {
        AppBaseEnemyController.eEnemyStatus oldstat = m_status;
        int count = 0;
        m_playing_move_animation_state.speed *= -1f;
        while (count < NOCK_BACK_FRAME_COUNT)
        {
            if (m_now_hp <= 0)
            {
                m_status = AppBaseEnemyController.eEnemyStatus.DieWait;
                yield break;
            }
            count++;
            yield return null;
        }
        m_playing_move_animation_state.speed *= -1f;
        m_status = ((oldstat != AppBaseEnemyController.eEnemyStatus.NockBack) ? oldstat : AppBaseEnemyController.eEnemyStatus.AttackRizeWait);
    }

    /// <summary>
    /// Freezes both the rise clip and the model.
    /// </summary>
    public virtual void Pause()
    {
        if (m_playing_move_animation_state != null)
        {
            m_playing_move_animation_state.enabled = false;
        }
        if (m_enemy != null)
        {
            m_enemy.Pause();
        }
    }

    /// <summary>
    /// Does nothing while Stop is on, so a stopped enemy stays paused until SetStop(false).
    /// </summary>
    public virtual void Resume()
    {
        if (!m_flag.IsOn((int)eFlag.Stop))
        {
            if (m_playing_move_animation_state != null)
            {
                m_playing_move_animation_state.enabled = true;
            }
            if (m_enemy != null)
            {
                m_enemy.Resume();
            }
        }
    }

    /// <summary>
    /// Reports an attack to the manager using the attack power with support applied.
    /// </summary>
    protected virtual void OnAttack()
    {
        m_manager_interface.OnEnemyAttack(this, GetSupportedAttackPower());
    }

    /// <summary>
    /// Deletes the gauge and drops the component reference. It does not destroy the component.
    /// Clearing m_flag resets every flag, including Active, Appered and Stop.
    /// </summary>
    public virtual void Release()
    {
        if (m_gauge_ui_object != null)
        {
            aeGameObject.Delete(m_gauge_ui_object);
            m_gauge_ui_object = null;
        }
        if (m_enemy != null)
        {
            m_enemy = null;
        }
        m_flag.Clear();
    }

    public void SetManagerInterface(AppEnemyManagerInterface manager_interface)
    {
        m_manager_interface = manager_interface;
    }

    public float GetHitStopTime()
    {
        return m_hit_stop_time;
    }

    public void SetHitStopTime(float hit_stop_time)
    {
        m_hit_stop_time = hit_stop_time;
    }

    public AppBaseEnemyController.eEnemyStatus GetStatus()
    {
        return m_status;
    }

    /// <summary>
    /// Turned on when the rise starts and off in OnDieAction, OnAttackEnd and Release.
    /// </summary>
    public bool GetActive()
    {
        return m_flag.IsOn((int)eFlag.Active);
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            m_flag.On((int)eFlag.Active);
        }
        else
        {
            m_flag.Off((int)eFlag.Active);
        }
    }

    /// <summary>
    /// These accessors return zero, identity or null when no component is set.
    /// </summary>
    public Vector3 GetModelPosition()
    {
        if (m_enemy != null)
        {
            return m_enemy.GetModelAnimatorComponent().transform.position;
        }
        return Vector3.zero;
    }

    public Quaternion GetModelRotation()
    {
        if (m_enemy != null)
        {
            return m_enemy.GetModelAnimatorComponent().transform.rotation;
        }
        return Quaternion.Euler(Vector3.zero);
    }

    public Vector3 GetMovePosition()
    {
        if (m_enemy != null)
        {
            return m_enemy.GetMoveAnimationComponent().transform.position;
        }
        return Vector3.zero;
    }

    public GameObject GetModelAnimatorGameObject()
    {
        if (m_enemy != null)
        {
            return m_enemy.GetModelAnimatorComponent().gameObject;
        }
        return null;
    }

    public void SetEnemyComponent(AppEnemyComponent enemyc)
    {
        m_enemy = enemyc;
    }

    public AppEnemyComponent GetEnemyComponent()
    {
        return m_enemy;
    }

    /// <summary>
    /// Mirrors the wave z against distance and lowers y by Y_GAP. For example, distance 100 with a
    /// wave z of 20 gives 80.
    /// </summary>
    public void SetArrangePosition(float distance)
    {
        Vector3 position = m_master_wave_data.GetPosition();
        position.z = distance - position.z;
        position.y += Y_GAP;
        Transform transform = m_enemy.GetTransform();
        transform.localPosition = position;
        transform.localEulerAngles = AppEnemyManager.ENEMY_ROTATION;
    }

    public GameObject GetGaugeUIObject()
    {
        return m_gauge_ui_object;
    }

    /// <summary>
    /// Caches the first slider found under the gauge, which UpdateGaugeValue then writes to.
    /// </summary>
    public void SetGaugeObject(GameObject gauge_ui_object)
    {
        m_gauge_ui_object = gauge_ui_object;
        if (m_gauge_ui_object != null)
        {
            m_gauge_slider = m_gauge_ui_object.GetComponentInChildren<aeUISliderComponent>();
        }
    }

    public void SetCharacterHeadTransform(Transform head_transform)
    {
        m_character_head_transform = head_transform;
    }

    /// <summary>
    /// Counts as down either when dead or when the wave setting marks this enemy as not required to
    /// be killed.
    /// </summary>
    public virtual bool IsNockDown()
    {
        AppEnemyData.eKillNecessityType settingType = GetSettingType();
        return m_status == AppBaseEnemyController.eEnemyStatus.Die || settingType == AppEnemyData.eKillNecessityType.NotKillNecessity || settingType == AppEnemyData.eKillNecessityType.NotKillNecessityAndLoop;
    }

    public AppEnemyData.eKillNecessityType GetSettingType()
    {
        return (AppEnemyData.eKillNecessityType)m_master_wave_data.GetSetingType();
    }

    /// <summary>
    /// Picks the master damage rate for the attack type. Any other type keeps the multiplier at 1.
    /// </summary>
    public virtual float GetAttributeDamageAdjust(AppSkillDataHelper.eBubleAttackType weapon_attribute)
    {
        float result = 1f;
        switch (weapon_attribute)
        {
            case AppSkillDataHelper.eBubleAttackType.ChargeShoot:
                result = m_master_data.GetDamageRateHeap();
                break;
            case AppSkillDataHelper.eBubleAttackType.ContinuouslyShoot:
                result = m_master_data.GetDamageRateRapid();
                break;
            case AppSkillDataHelper.eBubleAttackType.SingleShoot:
                result = m_master_data.GetDamageRateNomal();
                break;
            case AppSkillDataHelper.eBubleAttackType.BomShoot:
                result = m_master_data.GetDamageRateExplosion();
                break;
            case AppSkillDataHelper.eBubleAttackType.TotalAttack:
                result = m_master_data.GetDamageRateAll();
                break;
        }
        return result;
    }

    public float GetSupportAttackValue()
    {
        return m_support_attack_power;
    }

    public void SetSupportAttackValue(float support_attack_power)
    {
        m_support_attack_power = support_attack_power;
    }

    public float GetSupportDiffenceValue()
    {
        return m_support_diffence_power;
    }

    public void SetSupportDiffenceValue(float support_diffence_power)
    {
        m_support_diffence_power = support_diffence_power;
    }

    public float GetSupportMoveValue()
    {
        return m_support_move_power;
    }

    public void SetSupportMoveValue(float support_move_power)
    {
        m_support_move_power = support_move_power;
    }

    /// <summary>
    /// Attack 100 with support 0.25 gives 125. The added part is truncated to an integer.
    /// </summary>
    public int GetSupportedAttackPower()
    {
        int attack = m_master_data.GetAttack();
        return attack + (int)((float)attack * m_support_attack_power);
    }

    /// <summary>
    /// Motivity is stored scaled by 1000, so 500 becomes 0.5 before support is applied.
    /// </summary>
    public float GetSupportedMovePower()
    {
        float num = (float)m_master_data.GetMotivity() / 1000f;
        return num + num * m_support_move_power;
    }

    /// <summary>
    /// Release clears every flag, so after this the enemy is inactive and in Die.
    /// </summary>
    public virtual void OnAttackEnd()
    {
        Release();
        m_flag.Off((int)eFlag.Active);
        m_status = AppBaseEnemyController.eEnemyStatus.Die;
    }

    /// <summary>
    /// Hook that Create subscribes to the manager's enemy-active event. The base class ignores it.
    /// </summary>
    public virtual void OnOtherEnemyActive(AppBaseEnemyController enemy)
    {
    }

    private void OnBubleHit(AppEnemyCollider collider, AppBaseBuble buble)
    {
        m_manager_interface.OnBubleHitEnemy(collider, this, buble);
    }

    /// <summary>
    /// Routes bubble hits from this collider to the manager together with this controller.
    /// </summary>
    public void SetHitBubleCallBack(AppEnemyCollider collider)
    {
        collider.SetBubleHitCallBack(new AppBaseEnemyController.OnBubleHitDelegate(OnBubleHit));
    }

    public float GetScale()
    {
        return m_master_data.GetScale();
    }

    /// <summary>
    /// For example, model id 12 gives "E12_MOD_0".
    /// </summary>
    public string GetAssetName()
    {
        return "E" + m_master_data.GetModelId() + "_MOD_0";
    }

    /// <summary>
    /// Applies the master scale to the parent of the animator transform, not to the animator
    /// itself.
    /// </summary>
    public void LocalResize()
    {
        Transform transform = m_enemy.GetModelAnimatorComponent().transform.parent;
        transform.localScale = Vector3.one * m_master_data.GetScale();
    }

    public AppEnemyData.EnemyAppearType GetRequement()
    {
        return (AppEnemyData.EnemyAppearType)m_master_wave_data.GetRequirement();
    }

    public float GetRequementTime()
    {
        return m_master_wave_data.GetRequirementTime();
    }

    public bool IsAppered()
    {
        return m_flag.IsOn((int)eFlag.Appered);
    }

    public void SetSkillManagerInterface(AppSkillManagerInterface skill_manager)
    {
        m_skill_manager = skill_manager;
    }

    public long GetID()
    {
        return m_master_wave_data.GetId();
    }

    public int GetDropIndex()
    {
        return m_master_wave_data.GetDropItemIndex();
    }

    /// <summary>
    /// Motivity per 1000, without the support bonus applied.
    /// </summary>
    public float GetMovelyty()
    {
        return m_master_data.GetMotivity() / 1000f;
    }

    public virtual void SetStop(bool stop)
    {
        SetStop(stop, true);
    }

    /// <summary>
    /// pause controls whether the model and clip are paused or resumed along with the flag. Resume
    /// runs after the flag is cleared, so it is not blocked.
    /// </summary>
    public virtual void SetStop(bool stop, bool pause)
    {
        if (stop)
        {
            m_flag.On((int)eFlag.Stop);
            if (pause)
            {
                Pause();
            }
        }
        else
        {
            m_flag.Off((int)eFlag.Stop);
            if (pause)
            {
                Resume();
            }
        }
    }

    public virtual void SetEffectStop(bool stop)
    {
        SetEffectStop(stop, true);
    }

    /// <summary>
    /// Only toggles the EffectStop flag. action is not read here.
    /// </summary>
    public virtual void SetEffectStop(bool stop, bool action)
    {
        if (stop)
        {
            m_flag.On((int)eFlag.EffectStop);
        }
        else
        {
            m_flag.Off((int)eFlag.EffectStop);
        }
    }

    /// <summary>
    /// Resets this enemy so the wave can restart. It releases the enemy, clears support and deletes
    /// support effects.
    /// </summary>
    public void SetResumeWait(List<AppBaseEnemyController> last_attack_enemy, float timer_time)
    {
        Release();
        m_support_move_power = 0f;
        m_support_attack_power = 0f;
        m_support_diffence_power = 0f;
        // Enemies in the given list stay dead if they are dead. If alive, they wait again with the
        // timer already at the requirement time, so a timed requirement is met on the next Standby
        // frame.
        if (last_attack_enemy.Contains(this))
        {
            if (m_now_hp <= 0)
            {
                m_flag.On((int)eFlag.Appered);
                m_status = AppBaseEnemyController.eEnemyStatus.Die;
            }
            else
            {
                m_status = AppBaseEnemyController.eEnemyStatus.Standby;
                m_standby_timer = m_master_wave_data.GetRequirementTime();
            }
        }
        else
        {
            // For the other enemies, any live stage returns to Standby with the timer chosen by
            // appearance type. Dying enemies are finished off as Die and marked as appeared.
            switch (m_status)
            {
                case AppBaseEnemyController.eEnemyStatus.ApperAction:
                case AppBaseEnemyController.eEnemyStatus.ApperWait:
                case AppBaseEnemyController.eEnemyStatus.AttackRizeAction:
                case AppBaseEnemyController.eEnemyStatus.AttackRizeWait:
                case AppBaseEnemyController.eEnemyStatus.AttackAction:
                case AppBaseEnemyController.eEnemyStatus.AttackWait:
                case AppBaseEnemyController.eEnemyStatus.DisApperPon:
                case AppBaseEnemyController.eEnemyStatus.DisApper:
                case AppBaseEnemyController.eEnemyStatus.HitStop:
                case AppBaseEnemyController.eEnemyStatus.NockBack:
                    m_flag.Off((int)eFlag.Appered);
                    m_flag.Off((int)eFlag.ApperedChecked);
                    m_status = AppBaseEnemyController.eEnemyStatus.Standby;
                    switch (GetRequement())
                    {
                        case AppEnemyData.EnemyAppearType.First:
                            break;
                        case AppEnemyData.EnemyAppearType.Time:
                            m_standby_timer = timer_time;
                            break;
                        case AppEnemyData.EnemyAppearType.ListEnemyAppered:
                            m_standby_timer = 0f;
                            break;
                        case AppEnemyData.EnemyAppearType.ListEnemyDie:
                            break;
                        case AppEnemyData.EnemyAppearType.ListEnemyDieAndTime:
                            m_standby_timer = 0f;
                            break;
                    }
                    break;
                case AppBaseEnemyController.eEnemyStatus.DieWait:
                case AppBaseEnemyController.eEnemyStatus.Die:
                    m_flag.On((int)eFlag.Appered);
                    m_status = AppBaseEnemyController.eEnemyStatus.Die;
                    break;
                case AppBaseEnemyController.eEnemyStatus.Standby:
                    break;
            }
        }
        DeleteSupportEffects();
    }

    public int GetEnterID()
    {
        return m_master_wave_data.GetEnterId();
    }

    public int GetExp()
    {
        return m_master_data.GetExp();
    }

    public AppEnemyData.eEnemyType GetEnemyType()
    {
        return m_master_data.GetEnemyType();
    }

    /// <summary>
    /// Needs Create to have run, since the list is created there.
    /// </summary>
    public void AddSupportEffect(long handle_id)
    {
        m_support_effects.Add(handle_id);
    }

    /// <summary>
    /// Deletes every stored effect handle and empties the list, so calling it twice does nothing
    /// more.
    /// </summary>
    public void DeleteSupportEffects()
    {
        if (m_support_effects != null && m_support_effects.Count > 0)
        {
            for (int i = 0; i < m_support_effects.Count; i++)
            {
                aeEffectManager.Delete(m_support_effects[i]);
            }
            m_support_effects.Clear();
        }
    }
}

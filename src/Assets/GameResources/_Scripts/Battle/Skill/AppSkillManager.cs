/*
 * Runs the in-battle skill flow: it builds one skill button per deck skill, waits for a press,
 * plays a start animation and a cut-in, then creates or reuses a timed skill task and reports it
 * to the game scene. Execution drives this as a state machine on m_status every frame and also
 * unregisters finished tasks. The active task list is the shared state behind the multiplier
 * getters, which combine every active task of one type. Some of these count a task only when its
 * skill covers all weapons or its slot is the selected weapon. Call SetSkillButton,
 * SetStatusObject and SetOnRouletteAppry before loading, then InitializeSettings, and set the
 * weapon manager interface before any multiplier query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill slots are parallel arrays: index i in m_skill, m_card_skill, m_deck, m_deck_master_id and
/// m_effect_parents all refer to the same card. Only one skill at a time goes through the press,
/// animation and cut-in sequence, tracked by m_skill_index.
/// </summary>
public class AppSkillManager : aeObjectTask, AppSkillManagerInterface
{
    /// <summary>
    /// スキル状態
    /// </summary>
    public enum eSkillStatus
    {
        /// <summary>
        /// スキル未使用
        /// </summary>
        SkillNonActive = 0,
        /// <summary>
        /// スキル入力受付中
        /// </summary>
        SkillInputWait,
        /// <summary>
        /// スキルカットイン開始
        /// </summary>
        SkillCutInAction,
        /// <summary>
        /// スキルカットイン終了待ち
        /// </summary>
        SkillCutInWait,
        /// <summary>
        /// スキル開始アクション
        /// </summary>
        SkillStartAction,
        /// <summary>
        /// スキル終了待ち待機
        /// </summary>
        SkillAction,
        /// <summary>
        /// スキル終了待ち
        /// </summary>
        SkillWait,
        /// <summary>
        /// スキルの時間を止める（ポーズ中、ウェーブ間はSkillNonActiveにされる）
        /// </summary>
        Hold = SkillNonActive,
    }

    /// <summary>
    /// スキル時間切れ通知デリゲート
    /// </summary>
    /// <param name="skill_task">スキルタスク</param>
    public delegate void OnSkillResetDelegate(AppBaseSkillTask skill_task);

    /// <summary>
    /// Bits kept in m_flag and read by IsCutinEnd, IsRouletteStoped and IsRouletteAnimationStoped.
    /// </summary>
    public enum eFlag
    {
        /// <summary>
        /// Cleared when the reel starts, and set when it stops on a slot or the decide-all path
        /// runs.
        /// </summary>
        RouletteStopEnd,
        /// <summary>
        /// Despite the name, this is on while the decide animation plays: it is set at the stop and
        /// cleared by the animation's callback.
        /// </summary>
        RouletteStopAnimationEnd,
        /// <summary>
        /// On from the start of the cut-in until the cut-in's finish callback runs.
        /// </summary>
        CutInPlaying,
    }

    /// <summary>
    /// ロングタッチ判定時間
    /// </summary>
    private static readonly float LONG_TOUCH_TIME = 0.20f;

    /// <summary>
    /// デフォルトクリティカル範囲
    /// </summary>
    private static readonly float DEFAULT_CRITICAL_AREA = 0.25f;
    /// <summary>
    /// Name of the child object created under each button to hold that slot's status effects.
    /// </summary>
    private static readonly string STATUS_OBJECT_NAME = "StatusEffect";

    /// <summary>
    /// Handle of the Comfort effect, or -1 when none plays. The effect's end callback resets it,
    /// and OnWaveChange deletes the effect early. A second Comfort overwrites the handle.
    /// </summary>
    private long m_status_effect_handle_id = -1;

    protected const string CUTIN_PREFAB_PATH = "2D/UI/Prefab/UIP_Skill_CutIn";
    protected const string SKILL_APPRY_PREFAB_PATH = "2D/Effect/Prefab/UIP_Roulette_AppryFlame";

    protected static readonly string[] SKILL_APPRY_ANIMATION_NAMES = new string[]
    {
        "UIA_Skill_Appry_Left",
        "UIA_Skill_Appry_Center",
        "UIA_Skill_Appry_Right"
    };

    /// <summary>
    /// Button icon effect prefab per skill type, where null means the type has no icon. Every type
    /// that appears in the deck's skills needs a key here, or the constructor's lookup throws
    /// KeyNotFoundException. Types mapped to null are never cached, so only types with a path may
    /// be looked up in m_button_icon_effect_cache.
    /// </summary>
    private static readonly Dictionary<AppSkillDataHelper.eSkillType, string> BUTTON_EFFECT_PREFAB_PATH = new Dictionary<AppSkillDataHelper.eSkillType, string>() {
        { AppSkillDataHelper.eSkillType.Attack,                 null },
        { AppSkillDataHelper.eSkillType.Poison,                 null },
        { AppSkillDataHelper.eSkillType.ExpandingScope,         "2D/Effect/Prefab/EF_Skill_RangeUP" },
        { AppSkillDataHelper.eSkillType.StrengtheningWeapons,   "2D/Effect/Prefab/EF_Skill_AttackUP" },
        { AppSkillDataHelper.eSkillType.Sniper,                 "2D/Effect/Prefab/EF_Skill_Snipe" },
        { AppSkillDataHelper.eSkillType.Infinite,               "2D/Effect/Prefab/EF_Skill_BulletInfinity" },
        { AppSkillDataHelper.eSkillType.CondensationBullets,    "2D/Effect/Prefab/EF_Skill_Condensation" },
        { AppSkillDataHelper.eSkillType.EntireAttack,           null },
        { AppSkillDataHelper.eSkillType.KnockBack,              null },
        { AppSkillDataHelper.eSkillType.ReloadAmmo,             "2D/Effect/Prefab/EF_Skill_BulletRecovery" },
        { AppSkillDataHelper.eSkillType.RapidWeapon,            "2D/Effect/Prefab/EF_Skill_SpeedUP" },
        { AppSkillDataHelper.eSkillType.Comfort,                null },
        { AppSkillDataHelper.eSkillType.SkillResuscitation,     null },
        { AppSkillDataHelper.eSkillType.StrengtheningBack,      "2D/Effect/Prefab/EF_Skill_KnockBackUP" },
        { AppSkillDataHelper.eSkillType.EffectStop,             null },
        { AppSkillDataHelper.eSkillType.Slow,                   null },
        { AppSkillDataHelper.eSkillType.Stop,                   null },
    };

    /// <summary>
    /// スキル行動通知デリゲート
    /// </summary>
    private AppGameScene.OnSkillActionDelegate m_on_skill_action = null;
    /// <summary>
    /// カットインデリゲート
    /// </summary>
    private AppGameScene.OnSkillCutInDelegate m_on_skill_cutin_action = null;

    /// <summary>
    /// スキル状態
    /// </summary>
    private eSkillStatus m_status = eSkillStatus.SkillNonActive;
    /// <summary>
    /// スキルボタンUIObject
    /// </summary>
    protected aeUIObject m_skill_button;
    /// <summary>
    /// StatusEffectのがUIObject
    /// </summary>
    protected aeUIObject m_status_object;
    
    /// <summary>
    /// スキル
    /// </summary>
    private AppSkillObject[] m_skill = null;
    
    /// <summary>
    /// フラッグ
    /// </summary>
    private aeFlag m_flag;

    /// <summary>
    /// 選択しているスキルのインデックス番号
    /// </summary>
    private int m_skill_index = 0;

    /// <summary>
    /// 使ってるスキルのユーザーのマスターID
    /// </summary>
    private int[] m_deck_master_id = null;

    /// <summary>
    /// スキル
    /// </summary>
    private AppMasterCardSkill[] m_card_skill;

    /// <summary>
    /// デッキ
    /// </summary>
    private int[] m_deck;

    /// <summary>
    /// 使用中のスキルタスク
    /// </summary>
    private List<AppBaseSkillTask> m_active_task = new List<AppBaseSkillTask>();

    /// <summary>
    /// カットイン
    /// </summary>
    private AppCutInComponent m_cutin = null;

    /// <summary>
    /// ルーレットエフェクト(弾道Ver)
    /// スキルの抽選と消費弾数変更のために必要
    /// </summary>
    private AppUISkillSelectRouletteLight m_reel = null;

    /// <summary>
    /// 武器マネージャーのインターフェース
    /// </summary>
    private AppWeaponManagerInterface m_weapon_manager_interface = null;

    /// <summary>
    /// One parent object per button, created in InitializeSettings. Every new skill task receives
    /// the whole array, and it is the target for recovery effects.
    /// </summary>
    private GameObject[] m_effect_parents = null;

    /// <summary>
    /// Loaded prefab per skill type, filled once in the constructor and only for types with a
    /// non-null path.
    /// </summary>
    private Dictionary<AppSkillDataHelper.eSkillType, GameObject> m_button_icon_effect_cache = new Dictionary<AppSkillDataHelper.eSkillType, GameObject>();

    private GameObject m_skill_animation_object;

    /// <summary>
    /// Start animation component on the button grid. The end callback of its animation returns the
    /// state to SkillInputWait.
    /// </summary>
    private AppSkillActiveAnimationComponent m_skill_active;

    /// <summary>
    /// スキルの使用回数　クリア画面表示用
    /// </summary>
    private Dictionary<int, int> m_skill_use_count;

    // 使用する弾の数
    private int m_ammo_consumption = 1;
    // クリティカル範囲
    private float m_critical_area_margin;

    /// <summary>
    /// Passed by value to the reel when LoadExecution creates it, so assigning it after that point
    /// does not reach the reel.
    /// </summary>
    private Action m_roulette_appry;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AppSkillManager() : base()
    {
        // スキル取得
        m_card_skill = AppDeckHelper.GetUserSkill();
        // デッキ取得
        m_deck = AppUserCardManager.GetInstance().GetDeck();

        // Master ID for each deck slot, used as the key for use counts. For example, deck card
        // handles {7, 9} whose cards have master IDs {1001, 1002} give {1001, 1002}.
        m_deck_master_id = Array.ConvertAll(m_deck, input => AppUserCardManager.GetInstance().GetCardData(input).GetMasterID());

        // フラッグマネージャー作成
        m_flag = new aeFlag();

        // カットイン作成
        GameObject prefab = aeResource.Load<GameObject>(AppSkillManager.CUTIN_PREFAB_PATH, true);
        // The cut-in prefab is placed on the panel layer under the pop-up window's handle, so it
        // draws in that layer.
        long handle_id = AppPopUpWindow.GetHandleID();
        // パネルレイヤー登録
        aeLayerManager.SetGameObjectToPanel(handle_id, prefab);

        // The transform is reset after parenting so the cut-in sits at the panel origin at unit
        // scale.
        Transform prefab_transform = prefab.transform;
        prefab_transform.localScale = Vector3.one;
        prefab_transform.localPosition = Vector3.zero;

        // The prefab must carry AppCutInComponent, because Execution calls m_cutin every frame.
        m_cutin = aeGameObject.GetComponent<AppCutInComponent>(prefab);
        // テクスチャ作成
        m_cutin.LoadCard();

        // ポーズ時に動作しないように優先度を変更する
        SetPauseLv(13000);

        // Every deck card starts with a use count of 0. Two deck cards with the same master ID
        // would make Add throw ArgumentException.
        m_skill_use_count = new Dictionary<int, int>();
        for (int i = 0; i < m_deck.Length; i++)
        {
            m_skill_use_count.Add(m_deck_master_id[i], 0);
        }

        // Loads the button effect prefab once per distinct skill type. Types mapped to null are
        // skipped and stay out of the cache.
        for (int i = 0; i < m_card_skill.Length; i++)
        {
            if(m_button_icon_effect_cache.ContainsKey(m_card_skill[i].GetTypeID()) == false)
            {
                if(BUTTON_EFFECT_PREFAB_PATH[m_card_skill[i].GetTypeID()] == null)
                {
                    continue;
                }

                GameObject effect_prefab = aeResource.Load<GameObject>(BUTTON_EFFECT_PREFAB_PATH[m_card_skill[i].GetTypeID()]);
                m_button_icon_effect_cache.Add(m_card_skill[i].GetTypeID(), effect_prefab);
            }
        }
    }

    /// <summary>
    /// 配置用ロード
    /// </summary>
    public override void LoadInitializeProcess()
    {
        // Starts material creation for both card sizes and the voice download. LoadExecution polls
        // both until they finish.
        base.LoadInitializeProcess();

        // デッキで使用しているカード
        List<int> deck_list = new List<int>(AppDeckHelper.GetDeckResourceIDList());

        AppCardMaterialManager.GetInstance().CreateMaterials(deck_list, AppCardAssetManager.eCardSize.Weapon);
        AppCardMaterialManager.GetInstance().CreateMaterials(deck_list, AppCardAssetManager.eCardSize.Normal);

        AppCardVoiceManager.GetInstance().StartDownLoadGameVoiceList();
    }

    /// <summary>
    /// 初期化ロード
    /// </summary>
    public override void LoadExecution()
    {
        // This method is polled each load frame. It returns early until materials and voices are
        // both ready, so the reel is created and LoadCompleted is signalled only once both
        // conditions hold.
        base.LoadExecution();

        if (!AppCardMaterialManager.GetInstance().IsCreateEnd())
            return;

        if (!AppCardVoiceManager.GetInstance().IsLoadEnd())
            return;

        //材質生成終了
        // ルーレット表示作成
        m_reel = new AppUISkillSelectRouletteLight();
        // The reel exists only from this point, so RouletteStart, RouletteStop and DecideAllEffect
        // need loading to have completed.
        m_reel.Create(m_roulette_appry);

        //ここで終了通知を流す
        LoadCompleted();
    }

    /// <summary>
    /// スキル行動開始通知デリゲート設定
    /// </summary>
    /// <param name="on_skill_action"></param>
    public void SetOnSkillActionDelegate(AppGameScene.OnSkillActionDelegate on_skill_action)
    {
        m_on_skill_action = on_skill_action;
    }

    /// <summary>
    /// カットイン開始通知デリゲート設定
    /// </summary>
    /// <param name="on_skill_cutin_action"></param>
    public void SetOnSkillCutInDelegate(AppGameScene.OnSkillCutInDelegate on_skill_cutin_action)
    {
        m_on_skill_cutin_action = on_skill_cutin_action;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Execution()
    {
        // 演出処理
        switch (m_status)
        {
            // SkillNonActive (and its alias Hold) does nothing, which freezes the skill flow.
            // SkillWait is left only through the start animation callback in OnSkillWaitEnd, and
            // SkillCutInWait only through the cut-in callback.
            case eSkillStatus.SkillNonActive:
                break;
            case eSkillStatus.SkillInputWait:
                SkillInputWait();
                break;
            case eSkillStatus.SkillCutInAction:
                SkillCutInAction();
                break;
            case eSkillStatus.SkillCutInWait:
                SkillCutInWait();
                break;
            // Entering this case runs the start step for the current m_skill_index, which moves
            // the state on to SkillCutInAction.
            case eSkillStatus.SkillStartAction:
                SkillStartAction();
                break;
            case eSkillStatus.SkillAction:
                SkillAction();
                break;
            case eSkillStatus.SkillWait:
                break;
            default:
                break;
        }

        // Finished tasks are removed both from the global task manager and from m_active_task, so
        // the multiplier getters stop counting them in the same frame.
        if (m_active_task.Count > 0)
        {
            // 逆順で回すことで、スキップすると同時に終了しても正常に動く
            for (int count = (m_active_task.Count - 1); count >= 0; count--)
            {
                if (m_active_task[count].IsSkillEnded() == true)
                {
                    // リストから消す
                    aeObjectTaskManager.GetInstance().UnRegist(m_active_task[count].GetTaskId());
                    m_active_task.RemoveAt(count);
                }
            }
        }

        // The cut-in ticks every frame whatever the state is, so a cut-in already running still
        // finishes after the state is set to SkillNonActive.
        m_cutin.Execution();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="camera">UIカメラ</param>
    public void InitializeSettings(Camera camera)
    {
        // Needs SetSkillButton first. The grid's objects by index are the buttons, and slot count
        // equals the number of card skills, which requires the deck to have at least that many
        // cards.
        GameObject button_grid = m_skill_button.GetGameObject();
        AppItemTableComponent grid_comp = aeGameObject.GetComponent<AppItemTableComponent>(button_grid);

        m_skill = new AppSkillObject[m_card_skill.Length];

        //ボタンの位置情報
        Vector3[] button_position = new Vector3[m_skill.Length];

        m_effect_parents = new GameObject[m_skill.Length];

        for (int count = 0; count < m_skill.Length; count++)
        {
            //ボタンのクローンを作成
            GameObject button = grid_comp.GetObjectFromIndex(count);

            //スキルのオブジェクトを作成
            m_skill[count] = new AppSkillObject(this);
            // The card for slot count comes from m_deck at the same index, matching the slot order
            // of m_card_skill.
            AppUserCard card = AppUserCardManager.GetInstance().GetCardData(m_deck[count]);
            m_skill[count].SetButtonGameObject(button, card, m_card_skill[count].GetTitle(), camera);

            // A fresh status effect parent is attached to each button at local origin and unit
            // scale.
            m_effect_parents[count] = aeGameObject.Create(AppSkillManager.STATUS_OBJECT_NAME);
            //ボタンに追加
            aeGameObject.AddChild(button, m_effect_parents[count]);
            m_effect_parents[count].transform.localPosition = Vector3.zero;
            m_effect_parents[count].transform.localScale = Vector3.one;

            //初期化
            button_position[count] = button.transform.localPosition;
        }

        // スキル発動演出関連
        m_skill_active = aeGameObject.GetComponent<AppSkillActiveAnimationComponent>(button_grid);
    }

    /// <summary>
    /// スキル入力受付
    /// </summary>
    private void SkillInputWait()
    {
        // Scans the buttons in index order and takes only the first pressed one. If slots 1 and 3
        // are both ready, slot 1 fires and slot 3 waits for a later frame.
        for (int i = 0; i < m_skill.Length; i++)
        {
            // The use count rises and the enable flag is cleared at once, so the same press is not
            // read again on the next frame.
            if (m_skill[i].IsSkillActionEnable())
            {
                m_skill_use_count[m_deck_master_id[i]]++;

                m_skill[i].SetSkillEnableOff();
                m_skill_index = i;

                // Called directly instead of through the state, so the start step runs in the same
                // frame as the press.
                SkillStartAction();
                break;
            }
        }
    }

    /// <summary>
    /// Sets the state first, so the next Execution starts the cut-in for m_skill_index.
    /// </summary>
    private void SkillStartAction()
    {

        m_status = eSkillStatus.SkillCutInAction;

        // タイマーのリセット
        m_skill[m_skill_index].ResetTimer();

        m_skill_active.StartSkillActive(m_skill_index);

        aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill);

        // Turns off the pause window's UI camera for the whole sequence. OnSkillWaitEnd turns it
        // back on.
        aeLayerManager.SetUICameraActive(AppUIPauseWindow.GetHandleID(), false);
    }

    /// <summary>
    /// カットイン開始
    /// </summary>
    private void SkillCutInAction()
    {
        // The slot's deck card supplies the art resource ID and the rarity. The rarity is cast to
        // eReality and passed as its enum name.
        int index = m_deck[m_skill_index];
        AppUserCard user_card = AppUserCardManager.GetInstance().GetCardData(index);

        m_cutin.StartCutIn(user_card.GetResourceID(), m_card_skill[m_skill_index].GetTitle(), m_card_skill[m_skill_index].GetDesc(),
                            (cut) =>
                            {
                                // The finish callback does nothing if the state was set to
                                // SkillNonActive meanwhile, for example by Reset, so a cancelled
                                // sequence is not revived. Otherwise it clears the playing flag,
                                // moves to SkillAction and hides all children of the cut-in.
                                if (m_status != eSkillStatus.SkillNonActive)
                                {
                                    m_flag.Off((int)eFlag.CutInPlaying);

                                    m_status = eSkillStatus.SkillAction;

                                    Transform tr_cutin = m_cutin.transform;
                                    for (int i = 0; i < tr_cutin.childCount; i++)
                                    {
                                        tr_cutin.GetChild(i).gameObject.SetActive(false);
                                    }
                                }
                            },
                            ((AppSkillDataHelper.eReality)(user_card.GetRarity())).ToString());
        
        // 開始通知
        m_on_skill_cutin_action(); 
        
        // Set after StartCutIn returns. IsCutinEnd reports false until the finish callback clears
        // the flag.
        m_flag.On((int)eFlag.CutInPlaying);
        m_status = eSkillStatus.SkillCutInWait;

        // 艦隊　スキル発動時のアクションボイス
        if (m_card_skill[m_skill_index].GetVoiceID() != 0)
        {
            // A voice ID of 0 means the skill has no activation voice.
            AppAssetSoundManager.GetVoice().Play(AppCardVoiceManager.GetGameVoiceAssetName(m_card_skill[m_skill_index].GetVoiceID()));
        }
    }

    /// <summary>
    /// カットイン待ち
    /// </summary>
    private void SkillCutInWait()
    {
    }

    /// <summary>
    /// スキルインスタンスを取得を取得する
    /// </summary>
    /// <param name="index">取得するスキル番号</param>
    /// <returns></returns>
    private AppBaseSkillTask GetActiveSkill(int index)
    {
        // A task matches only when both its type and its slot index match, so two slots with the
        // same skill type keep separate tasks. Returns null when none matches.
        if (m_active_task.Count == 0) return null;

        return m_active_task.Find(task => task.GetSkillType() == m_card_skill[index].GetTypeID() && task.GetID() == index);
    }

    /// <summary>
    /// スキル処理開始
    /// </summary>
    private void SkillAction()
    {
        // Moves to SkillWait before anything else. The flow stays there until the start
        // animation's end callback sets SkillInputWait.
        m_status = eSkillStatus.SkillWait;

        // ボタンのスキルアクティブをOFF
        m_skill[m_skill_index].SetSkillActive(false);

        /* ここから実際のスキル処理 */
        // スキルの追加処理
        AppBaseSkillTask skill = GetActiveSkill(m_skill_index);
        // A slot that still has a running task restarts that task instead of creating a new one.
        // The setup inside the switch, such as the critical area or ammo use, is not repeated.
        if (skill != null)
        {
            // リストにある情報を再利用する
            skill.ResetStatus();
        }
        else
        {
            // KnockBack, ReloadAmmo, Comfort and SkillResuscitation create no task. Their effect
            // is immediate, skill stays null and nothing is added to m_active_task.
            switch (m_card_skill[m_skill_index].GetTypeID())
            {
                case AppSkillDataHelper.eSkillType.Attack:  // 攻撃力UP
                    // GetStatus is passed as a delegate, so tasks read the manager's current state
                    // instead of a copy.
                    skill = new AppAttackSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    skill.SetID(m_skill_index);

                    break;
                case AppSkillDataHelper.eSkillType.Poison:  // 毒
                    // Poison has no button icon. As with the other timed types, the gauge replaces
                    // the skill name label until OnTimeSkillEnd restores it.
                    skill = new AppPoisonSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);
                    break;
                case AppSkillDataHelper.eSkillType.ExpandingScope:  // 拡散UP
                    skill = new AppExpandingScopeSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    // Reads the icon prefab cached for this type, which exists only because the
                    // type has a path in BUTTON_EFFECT_PREFAB_PATH.
                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);
                    break;
                case AppSkillDataHelper.eSkillType.StrengtheningWeapons:    // 武器強化
                    skill = new AppStrengtheningWeaponsSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);
                    break;
                case AppSkillDataHelper.eSkillType.Sniper:      // スナイパー
                    skill = new AppSniperSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);

                    // クリティカル範囲の設定
                    m_critical_area_margin = m_card_skill[m_skill_index].GetValue() / 100.0f;

                    break;
                case AppSkillDataHelper.eSkillType.Infinite:  // 無限
                    skill = new AppInfiniteSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);

                    // While an Infinite task applies, GetAmmoConsumption returns 0 anyway. The
                    // field matters again after OnTimeSkillEnd resets it.
                    m_ammo_consumption = 0;

                    break;
                case AppSkillDataHelper.eSkillType.CondensationBullets: // 消費弾数
                    skill = new AppInfiniteSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);

                    // GetAmmoConsumption returns this 2 only while a CondensationBullets task
                    // applies and no Infinite task applies.
                    m_ammo_consumption = 2;

                    break;
                case AppSkillDataHelper.eSkillType.EntireAttack:// 全体攻撃
                    skill = new AppEntireAttackSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    skill.SetID(m_skill_index);

                    break;
                case AppSkillDataHelper.eSkillType.KnockBack:   // ノックバック
                    // KnockBack does nothing here and produces no task.
                    break;
                case AppSkillDataHelper.eSkillType.ReloadAmmo:    // リロード
                    // With the all-slot setting, the recovery effect plays on every button.
                    // m_effect_parents has one entry per slot, so its length is the slot count.
                    if (m_card_skill[m_skill_index].GetIsAll())
                    {
                        for (int i = 0; i < m_effect_parents.Length; i++)
                        {
                            m_skill[i].PlayEffectRecovery(m_button_icon_effect_cache[AppSkillDataHelper.eSkillType.ReloadAmmo]);
                        }
                    }
                    else
                    {
                        m_skill[m_skill_index].PlayEffectRecovery(m_button_icon_effect_cache[AppSkillDataHelper.eSkillType.ReloadAmmo]);
                    }
                    break;
                case AppSkillDataHelper.eSkillType.RapidWeapon:  // リロード速度UP
                    skill = new AppRapidWeaponSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);

                    break;
                case AppSkillDataHelper.eSkillType.Comfort:    // 艦の慰め
                    // The Comfort effect goes on the status object, so SetStatusObject must have
                    // been called.
                    aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill_namirecovery);
                    m_status_effect_handle_id = aeEffectManager.Regist(aeEffectFileName.eList.SkillHpUp, m_status_object.GetGameObject(), () => {
                        m_status_effect_handle_id = -1;
                    });
                    break;
                case AppSkillDataHelper.eSkillType.SkillResuscitation:    // 蘇生
                    // With the all-slot setting, every other slot is made active again and gets a
                    // recovery effect. The slot that fired is skipped.
                    if (m_card_skill[m_skill_index].GetIsAll())
                    {
                        for (int i = 0; i < m_card_skill.Length; i++)
                        {
                            if (i == m_skill_index)
                            {
                                continue;
                            }
                            m_skill[i].SetSkillActive(true);
                            aeEffectManager.Regist(aeEffectFileName.eList.SkillSkillRecovery, m_effect_parents[i]);
                        }
                    }
                    else
                    {
                        // 対象スキルを検索
                        AppSkillObject[] disabled_skill = Array.FindAll(m_skill, target => { return target.Equals(m_skill[m_skill_index]) == false; });
                        // The candidates are all other slots, whether active or not. With one
                        // candidate, index 0 is used without a draw. With only one slot there are
                        // no candidates and nothing happens.
                        int randam = 0;
                        if (disabled_skill != null && disabled_skill.Length > 0)
                        {
                            if (disabled_skill.Length > 1)
                            {
                                randam = aeUnityEngine.aeRandom.Range(0, disabled_skill.Length);
                            }
                            disabled_skill[randam].SetSkillActive(true);
                            // The index is found by identity, so the effect plays on the chosen
                            // button's own parent.
                            int target_index = Array.IndexOf(m_skill, disabled_skill[randam]);
                            aeEffectManager.Regist(aeEffectFileName.eList.SkillSkillRecovery, m_effect_parents[target_index]);
                        }
                    }
                    break;
                case AppSkillDataHelper.eSkillType.StrengtheningBack:   // ノックバック強化
                    skill = new AppStrengtheningBackSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    skill.AddButtonIcon(m_button_icon_effect_cache[m_card_skill[m_skill_index].GetTypeID()]);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);

                    break;
                case AppSkillDataHelper.eSkillType.EffectStop:
                    skill = new AppEffectStopSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);
                    break;
                case AppSkillDataHelper.eSkillType.Slow:
                    skill = new AppSlowSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);
                    break;
                case AppSkillDataHelper.eSkillType.Stop:
                    skill = new AppStopSkillTask(m_card_skill[m_skill_index], GetStatus, m_effect_parents);
                    // ゲージ追加
                    skill.SetGauge(m_skill[m_skill_index].GetGauge());
                    skill.SetID(m_skill_index);

                    // 時間をゲージ表示に変更
                    m_skill[m_skill_index].GetGauge().gameObject.SetActive(true);
                    m_skill[m_skill_index].GetSkillNameLabel().gameObject.SetActive(false);
                    break;
                default:
                    break;
            }

            // 共通設定
            if (skill != null)
            {
                // Only newly created tasks get the manager interface and the timeout callback.
                // Reused tasks kept theirs from creation.
                skill.SetSkillManagerInterface(this);
                skill.SetOnSkillResetDelegate(OnTimeSkillEnd);
            }
        }

        // Adds only new tasks, since reused ones are already in the list. Attack and EntireAttack
        // get their gauge only here.
        if (skill != null && !m_active_task.Contains(skill))
        {
            m_active_task.Add(skill);
            skill.SetGauge(m_skill[m_skill_index].GetGauge());

            skill.SetID(m_skill_index);
        }

        // スキル行動通知
        m_on_skill_action(m_card_skill[m_skill_index], skill);

        // Starts waiting for the start animation to end. This is what eventually reopens input.
        OnSkillWaitEnd();
    }

    /// <summary>
    /// Called when a timed task runs out. It undoes ammo changes and gives the button back its name
    /// label.
    /// </summary>
    void OnTimeSkillEnd(AppBaseSkillTask skill_task)
    {
        // The task's ID is its slot index, set in SkillAction.
        int index = skill_task.GetID();

        switch (m_card_skill[skill_task.GetID()].GetTypeID())
        {
            case AppSkillDataHelper.eSkillType.Attack:  // 攻撃力UP
                break;
            case AppSkillDataHelper.eSkillType.Poison:  // 毒
                break;
            case AppSkillDataHelper.eSkillType.ExpandingScope:  // 拡散UP
                break;
            case AppSkillDataHelper.eSkillType.StrengtheningWeapons:    // 武器強化
                break;
            case AppSkillDataHelper.eSkillType.Sniper:      // スナイパー
                break;
            case AppSkillDataHelper.eSkillType.Infinite:  // 無限
                // If CondensationBullets is still in the active list when Infinite ends,
                // consumption goes back to 2, otherwise to 1. Example: Infinite and
                // CondensationBullets both running, then Infinite expires, leaves 2.
                m_ammo_consumption = IsSkillActiveType(AppSkillDataHelper.eSkillType.CondensationBullets) ? 2 : 1;
                break;
            case AppSkillDataHelper.eSkillType.CondensationBullets: // 消費弾数
                m_ammo_consumption = 1;
                break;
            case AppSkillDataHelper.eSkillType.EntireAttack:// 全体攻撃
                break;
            case AppSkillDataHelper.eSkillType.KnockBack:   // ノックバック
                break;
            case AppSkillDataHelper.eSkillType.ReloadAmmo:    // リロード
                break;
            case AppSkillDataHelper.eSkillType.RapidWeapon:  // リロード速度UP
                break;
            case AppSkillDataHelper.eSkillType.Comfort:    // 艦の慰め
                break;
            case AppSkillDataHelper.eSkillType.SkillResuscitation:    // 蘇生
                break;
            case AppSkillDataHelper.eSkillType.StrengtheningBack:   // ノックバック強化
                break;
            case AppSkillDataHelper.eSkillType.EffectStop:
                break;
            case AppSkillDataHelper.eSkillType.Slow:
                break;
            case AppSkillDataHelper.eSkillType.Stop:
                break;
            default:
                break;
        }

        // ボタンの表示を復元
        m_skill[index].GetGauge().gameObject.SetActive(false);
        // Undoes the gauge-for-label swap made when the task was created.
        m_skill[index].GetSkillNameLabel().gameObject.SetActive(true);
    }

    /// <summary>
    /// スキルスタートエフェクト終了待ち
    /// </summary>
    private void OnSkillWaitEnd()
    {
        // アニメーション終了通知デリゲート
        m_skill_active.StartSkillActiveEnd(() => {
            // Runs when the start animation ends. It re-enables the pause window camera turned off
            // in SkillStartAction and accepts presses again.
            aeLayerManager.SetUICameraActive(AppUIPauseWindow.GetHandleID(), true);
            m_status = eSkillStatus.SkillInputWait;
        });
    }

    /// <summary>
    /// Locks all buttons and starts the reel with each slot's active flag. The reel reports the
    /// chosen slot through RouletteStop.
    /// </summary>
    public void RouletteStart()
    {
        // 入力受け付けないように設定
        for (int i = 0; i < m_skill.Length; i++)
        {
            m_skill[i].SetButtonEnabled(false);
        }

        m_reel.StartReel(RouletteStop, Array.ConvertAll(m_skill, skill => { return skill.IsActive(); }));
        m_flag.Off((int)eFlag.RouletteStopEnd);

    }

    /// <summary>
    /// Picks every slot at once. Buttons stay locked until the decide-all animation calls back,
    /// then every slot is enabled and made active.
    /// </summary>
    public void DecideAllEffect()
    {
        // 入力受け付けないように設定
        for (int i = 0; i < m_skill.Length; i++)
        {
            m_skill[i].SetButtonEnabled(false);
        }

        // ルーレットストップ完了フラグ
        m_flag.On((int)eFlag.RouletteStopEnd);
        // ストップアニメーション完了フラグ
        m_flag.On((int)eFlag.RouletteStopAnimationEnd);

        m_reel.StartDecideAllAnimation((obje) => {
            m_flag.Off((int)eFlag.RouletteStopAnimationEnd);

            // 入力受け付け再開
            for (int i = 0; i < m_skill.Length; i++)
            {
                m_skill[i].SetButtonEnabled(true);
                m_skill[i].SetSkillActive(true);
            }
        });
    }

    /// <summary>
    /// num is the slot chosen by the reel and must be a valid index into m_skill. Only that slot
    /// becomes active, while every button is unlocked.
    /// </summary>
    private void RouletteStop(int num)
    {
        // 入力受け付け再開
        for (int i = 0; i < m_skill.Length; i++)
        {
            m_skill[i].SetButtonEnabled(true);
        }

        // アクティブにしておく
        m_skill[num].SetSkillActive(true);

        // ルーレットストップ完了フラグ
        m_flag.On((int)eFlag.RouletteStopEnd);
        // ストップアニメーション完了フラグ
        m_flag.On((int)eFlag.RouletteStopAnimationEnd);

        m_reel.StartDecideAnimation(num, OnRouletteStop);
    }

    /// <summary>
    /// Resumes the status-up sounds that OnWaveChange paused on the running tasks.
    /// </summary>
    private void OnRouletteStop(GameObject obje)
    {
        m_flag.Off((int)eFlag.RouletteStopAnimationEnd);

        for(int i = 0; i < m_active_task.Count; i++)
        {
            m_active_task[i].ResumeStatusUpSE();
        }
    }

    /// <summary>
    /// 状態を取得
    /// </summary>
    /// <returns></returns>
    public eSkillStatus GetStatus()
    {
        return m_status;
    }

    /// <summary>
    /// 状態を設定
    /// </summary>
    public void SetStatus(eSkillStatus status)
    {
        // Setting SkillNonActive or Hold freezes input and sequencing, since Execution does
        // nothing in that state.
        m_status = status;
    }

    /// <summary>
    /// スキルボタンUIObject設定
    /// </summary>
    /// <param name="skill_button"></param>
    public void SetSkillButton(aeUIObject skill_button)
    {
        m_skill_button = skill_button;
    }

    /// <summary>
    /// StatusEffectのがUIObject設定
    /// </summary>
    public void SetStatusObject(aeUIObject status_object)
    {
        m_status_object = status_object;
    }

    /// <summary>
    /// 波が切り替わったときの処理
    /// </summary>
    public void OnWaveChange()
    {
        // Between waves, all button timers restart and the Comfort effect is removed. Active tasks
        // are kept, but their status-up sounds are paused until OnRouletteStop.
        for (int i = 0; i < m_skill.Length; i++)
        {
            m_skill[i].ResetTimer();
        }
        if (m_status_effect_handle_id != -1)
        {
            aeEffectManager.Delete(m_status_effect_handle_id);
            m_status_effect_handle_id = -1;
        }
        for (int i = 0; i < m_active_task.Count; i++)
        {
            m_active_task[i].PauseStatusUpSE();
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Button and status object references are dropped, so SetSkillButton and SetStatusObject
        // are needed again before reuse. All running tasks are unregistered and forgotten.
        for (int i = 0; i < m_skill.Length; i++)
        {
            m_skill[i].ResetSkill();
        }

        m_skill_button = null;
        m_status_object = null;

        m_status = eSkillStatus.SkillNonActive;

        for (int i = 0; i < m_skill.Length; i++)
        {
            // ボタンの情報をリセット
            m_skill[i].ResetTimer();
            m_skill[i].SetSkillActive(false);
        }

        // スキルを解放する
        var task_manager = aeObjectTaskManager.GetInstance();
        for (int i = 0; i < m_active_task.Count; i++)
        {
            task_manager.UnRegist(m_active_task[i].GetTaskId());
        }
        m_active_task.Clear();

        // With index -1 only SkillNonActive and SkillInputWait are usable states. A press sets a
        // real index before any later state reads it.
        m_skill_index = -1;

        // フラッグ
        m_flag.Clear();

        // スキル発動演出関連
        m_skill_active.SetStartState();

        // カットインを消す
        m_cutin.Stop();
    }

    /// <summary>
    /// 攻撃力倍率を取得
    /// </summary>
    /// <returns>倍率を取得</returns>
    public float GetAttackMargin()
    {
        // スキル倍率 * カートリッジ生成力低下倍率
        return GetSkillMargine(AppSkillDataHelper.eSkillType.StrengtheningWeapons) * GetSkillMargine(AppSkillDataHelper.eSkillType.CondensationBullets);
    }

    /// <summary>
    /// An applying Infinite task wins with 0. Otherwise an applying CondensationBullets task gives
    /// m_ammo_consumption, and with neither the cost is 1.
    /// </summary>
    public int GetAmmoConsumption()
    {
        // 無限射撃があったら
        if(IsAllOrActiveSingle(AppSkillDataHelper.eSkillType.Infinite))
        {
            return 0;
        }

        // 単一対象の消費弾を減らすスキルがあったら
        if (IsAllOrActiveSingle(AppSkillDataHelper.eSkillType.CondensationBullets))
        {
            return m_ammo_consumption;
        }

        return 1;
    }

    /// <summary>
    /// スロー倍率を取得
    /// </summary>
    /// <returns>倍率を取得</returns>
    public float GetSpeedDownMargin()
    {
        // Every active Slow task counts, whichever weapon is selected. Two Slow tasks of value 50
        // give 0.5 × 0.5 = 0.25, and none gives 1.
        float margin = 1;

        for (int i = 0; i < m_active_task.Count; i++)
        {
            if (m_active_task[i].GetSkillType() == AppSkillDataHelper.eSkillType.Slow)
            {
                margin *= m_card_skill[m_active_task[i].GetID()].GetValue() / 100.0f;
            }
        }

        return margin;
    }

    /// <summary>
    /// クリティカル範囲倍率を取得
    /// </summary>
    /// <returns>倍率を取得</returns>
    public float GetCriticalAreaMargin()
    {
        // Falls back to DEFAULT_CRITICAL_AREA (0.25) unless a Sniper task applies to all weapons
        // or to the selected one.
        return IsAllOrActiveSingle(AppSkillDataHelper.eSkillType.Sniper)
                ? m_critical_area_margin
                : DEFAULT_CRITICAL_AREA;
    }

    /// <summary>
    /// リロードスピード倍率を取得
    /// </summary>
    /// <returns>倍率を取得</returns>
    public float GetReloadSpeedMargin()
    {
        return GetSkillMargine(AppSkillDataHelper.eSkillType.RapidWeapon);
    }

    /// <summary>
    /// ノックバック倍率を取得
    /// </summary>
    /// <returns>倍率を取得</returns>
    public float GetNockBackMargin()
    {
        return GetSkillMargine(AppSkillDataHelper.eSkillType.StrengtheningBack);
    }

    /// <summary>
    /// 弾の大きさ倍率を取得
    /// </summary>
    /// <returns>倍率を取得</returns>
    public float GetAmmoSizeMargin()
    {
        return GetSkillMargine(AppSkillDataHelper.eSkillType.ExpandingScope);
    }

    /// <summary>
    /// True if any active task of this type either covers all weapons or sits in the slot equal to
    /// the weapon manager's selected index.
    /// </summary>
    private bool IsAllOrActiveSingle(AppSkillDataHelper.eSkillType type)
    {
        for (int i = 0; i < m_active_task.Count; i++)
        {
            if (m_active_task[i].GetSkillType() == type)
            {
                if (m_card_skill[m_active_task[i].GetID()].GetIsAll() || m_weapon_manager_interface.GetSelectIndex() == m_active_task[i].GetID())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Multiplies the percent values of every active task of this type that covers all weapons or
    /// matches the selected slot. Values 120 and 110 give 1.2 × 1.1 = 1.32, and no match gives 1.
    /// The weapon manager interface must already be set.
    /// </summary>
    private float GetSkillMargine(AppSkillDataHelper.eSkillType type)
    {
        float margin = 1;

        int select_index = m_weapon_manager_interface.GetSelectIndex();

        for (int i = 0; i < m_active_task.Count; i++)
        {
            if (m_active_task[i].GetSkillType() == type)
            {
                if (m_card_skill[m_active_task[i].GetID()].GetIsAll() || select_index == m_active_task[i].GetID())
                {
                    margin *= m_card_skill[m_active_task[i].GetID()].GetValue() / 100.0f;
                }
            }
        }

        return margin;
    }

    /// <summary>
    /// 武器マネージャーのインターフェースを取得
    /// </summary>
    /// <returns>weapon_mabager_interface</returns>
    public AppWeaponManagerInterface GetWeaponManagerInterface()
    {
        return m_weapon_manager_interface;
    }

    /// <summary>
    /// 武器マネージャーのインターフェースを設定
    /// </summary>
    /// <param name="weapon_manager_interface">武器マネージャーのインターフェース</param>
    public void SetWeaponManagerInterface(AppWeaponManagerInterface weapon_manager_interface)
    {
        m_weapon_manager_interface = weapon_manager_interface;
    }

    /// <summary>
    /// 解放
    /// </summary>
    public override void Release()
    {
        // After Release, every method that reads these fields would hit null, so the manager must
        // not be used again.
        m_on_skill_action = null;
        m_on_skill_cutin_action = null;

        m_status_object = null;
        m_skill_button = null;
        m_skill = null;
        m_flag = null;
        m_card_skill = null;
        m_deck = null;
        m_active_task = null;
        m_cutin = null;
        
        // The reel is disposed only if loading got far enough to create it.
        if(m_reel != null)
        {
            m_reel.Dispose();
            m_reel = null;
        }

        m_effect_parents = null;
        m_button_icon_effect_cache = null;

        m_skill_active = null;
    }

    /// <summary>
    /// カットイン終わったかを返す
    /// </summary>
    /// <returns>bool</returns>
    public bool IsCutinEnd()
    {
        // True unless a cut-in has started and its finish callback has not yet run.
        return !m_flag.IsOn((int)eFlag.CutInPlaying);
    }

    /// <summary>
    /// ルーレット停止を返す
    /// </summary>
    /// <returns>bool</returns>
    public bool IsRouletteStoped()
    {
        return m_flag.IsOn((int)eFlag.RouletteStopEnd);
    }

    public bool IsRouletteAnimationStoped()
    {
        // On while a decide animation plays, from the reel stop until the animation callback.
        return m_flag.IsOn((int)eFlag.RouletteStopAnimationEnd);
    }

    public void SetOnRouletteAppry(Action roulette_appry)
    {
        m_roulette_appry = roulette_appry;
    }

    /// <summary>
    /// Builds a JSON object keyed by master ID in text form, with each value the number of presses.
    /// Master ID 1001 used twice gives key "1001" with value 2.
    /// </summary>
    public aeJson.aeJsonData GetSkillUseCountString()
    {
        // skill回数取得用
        aeJson.aeJsonData data = new aeJson.aeJsonData();
        foreach (int index in m_skill_use_count.Keys)
        {
            data[index.ToString()] = new aeJson.aeJsonData(m_skill_use_count[index]);
        }

        data.Serialize();

        return data;
    }

    /// <summary>
    /// Ignores slot and selected weapon, and returns false once Release has nulled the list.
    /// </summary>
    public bool IsSkillActiveType(AppSkillDataHelper.eSkillType type)
    {
        if(m_active_task != null)
        {
            for(int i = 0; i < m_active_task.Count; i++)
            {
                if(m_active_task[i].GetSkillType() == type)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Clears pending presses on every button, so the next SkillInputWait sees none.
    /// </summary>
    public void InputCancel()
    {
        for(int i = 0; i < m_skill.Length; i++)
        {
            m_skill[i].SetSkillEnableOff();
        }
    }

    public bool HasNoActiveSkills()
    {
        // Returns false outside SkillInputWait, even when no button is pressed.
        if(m_status != eSkillStatus.SkillInputWait) { return false; }
        for(int i = 0; i < m_skill.Length; i++) 
        {
            if(m_skill[i].IsSkillActionEnable())
            {
                return false;
            }
        }
        return true;
    }
}

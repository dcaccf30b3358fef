using UnityEngine;
using aeUnityEngine;
using aeUI;
using aeState;
using aeAnimationSprite;
using System;
using aeSound;
using System.Collections;
using System.Collections.Generic;
using aeTask;
using aeEffect;
using TutorialHelper = AppTutorialHelper;
using TutorialDataHelper = AppTutorialDataHelper;

/// <summary>
/// ゲームシーン管理クラス
/// </summary>
public class AppGameScene : aeSceneBase,
	AppStageRequestInterface
{
	/// <summary>
	/// Lower end of the HP percentage range used in ResultShow. A clear HP of exactly 10 earns no
	/// HP-based coins, and an HP of 100 earns the full clear coin amount.
	/// </summary>
	private const float MIN_HP_VALUE = 10f;
	/// <summary>
	/// In the tutorial stage, wave index 3 (the fourth wave) shows the skill tutorial before its
	/// roulette. From this index on, the active bullet button is set to -1 instead of to the wave
	/// index.
	/// </summary>
	private const int TUTORIAL_SKILL_DISABLE_WAVE = 3;
	/// <summary>
	/// In the tutorial stage, wave index 4 shows the boss tutorial before its roulette and skips
	/// the per-wave play tutorials.
	/// </summary>
	private const int TUTORIAL_BOSS_WAVE = 4;

	/// <summary>
	/// Seconds counted down in ResultProductionWait after the win motion finishes. It is never
	/// assigned in this class, so unless a derived class sets it, the result screen appears on the
	/// first frame the timer runs.
	/// </summary>
	protected float RESULT_INTERVAL;
	/// <summary>
	/// Number of Execution calls LastWaveClearProductionWait counts before moving on; the counter
	/// advances once per call.
	/// </summary>
	protected int LAST_WAVE_PRODUCTION_FRAME = 30; //現状仕様がないのでアニメーションの再生長さ
	protected int NORMAL_WAVE_PRODUCTION_FRAME = 30; //現状仕様がないのでアニメーションの再生長さ
	/// <summary>
	/// Seconds passed to FadeOut for the stage BGM handles when the last wave is cleared.
	/// </summary>
	protected float BGM_FADE_OUT_TIME = 3;

	/// <summary>
	/// Offset that is rotated by the camera rotation and added to the camera position, so
	/// screen-wide skill effects appear 15 units ahead along the camera's forward axis.
	/// </summary>
	protected static readonly Vector3 BOM_POSITION = new Vector3(0.0f, 0.0f, 15.0f);

	/// <summary>
	/// Delegate shapes handed to the enemy and skill managers; the matching methods further down
	/// are the handlers this scene passes in.
	/// </summary>
	public delegate void OnCharacterDamageFromEnemyDelegate(AppBaseEnemyController enemy, int damage);
	public delegate void OnDropItemDelegate(AppBaseEnemyController drop_enemy, AppMasterDropItem drop_item);
	public delegate void OnEnemyNockDownDelegate(AppBaseEnemyController enemy);
	public delegate void OnAllEnemyDamageDelegate(int damage, AppSkillDataHelper.eBubleAttackType type);
	public delegate void DamageListEnemyDelegate(AppBaseEnemyController[] enemyes, int base_damage, AppSkillDataHelper.eBubleAttackType type);
	public delegate void DamageSingleEnemyDelegate(AppBaseEnemyController enemyes, int base_damage, AppSkillDataHelper.eBubleAttackType type, bool critical);
	public delegate void OnBubleHitEnemyDelegate(AppEnemyCollider collier, AppBaseEnemyController controller, AppBaseBuble buble);
	public delegate void OnSkillCutInDelegate();
	public delegate void OnSkillActionDelegate(AppMasterCardSkill master_skill, AppBaseSkillTask skill_task);

	/// <summary>
	/// Bit indices into m_flag, switched on and off as the session moves through the tutorial,
	/// result, continue and give-up paths.
	/// </summary>
	protected enum eFlag
	{
		TutorialStage,
		/// <summary>
		/// Set by the win-motion callback; ResultProductionWait counts down only while it is on.
		/// </summary>
		ResultProductionTimerStart,
		/// <summary>
		/// Carries the ticket choice from OnGameOverContinue to ContinueRequestAction, which clears
		/// it after sending the request.
		/// </summary>
		UseContinueTicket,
		/// <summary>
		/// Turned on by RetryAction and cleared at the restarted wave's roulette step or in the
		/// tutorial's default branch. While it is on, the wave start shows the retry production,
		/// and the roulette decides its effects instead of spinning.
		/// </summary>
		Continue,
		/// <summary>
		/// Set by a give-up. It selects the full enemy reset and the retire-only game-over window
		/// instead of the continue window.
		/// </summary>
		Retire
	}

	/// <summary>
	/// Each ...Action value does one-time work and switches to its ...Wait partner in the same
	/// call. Execution polls the Wait values every frame until a manager, a timer or a callback
	/// moves them on.
	/// </summary>
	public enum eGameStatus
	{
		LoadAction,
		LoadWait,
		StageCreateAction,
		StageCreate,
		StartProductionAction,
		StartProductionWait,
		WaveChangeAction,
		WaveChange,
		WaveStartProductionAction,
		WaveStartProductionWait,
		WaveStartProductionEndWait,
		RouletteStartAction,
		RouletteStopWait,
		WaitPlayAction,
		WaitPlayWait,
		WaveClearProductionAction,
		WaveClearProductionWait,
		LastWaveClearProductionWait,
		ResultProductionAction,
		ResultProductionWait,
		GameoverAction,
		GameoverCameraWait,
		Gameover,
		RetryAction,
		RetryWait,
		RetryWaitToCloseWait,
		ResumeSelectAction,
		ResumeSelect,
		ResumeAction,
		Resume,
		GameEndAction,
		GameEnd,
		Pause,
		ClearRequestAction,
		ClearRequestWait,
		GiveUpRequestAction,
		GiveUpRequestWait,
		ContinueRequestAction,
		ContinueRequestWait,
		CutInWait,
		//チュートリアル
		GameTutorialAction,
		GameTutorialWait,
		EnemyTutorialWait,
		CardLevelUpTutorialEnd,
		RankUpTutorialEnd,
		DropItemsTutorialEnd,
	}

	/// <summary>
	/// アプリの状態
	/// </summary>
	protected eGameStatus m_status;
	/// <summary>
	/// Statuses saved when a pause or a skill cut-in interrupts the flow. Each push is matched by a
	/// pop in CutInWait or in the pause window's back callback, so nested interruptions unwind in
	/// reverse order.
	/// </summary>
	protected Stack<eGameStatus> m_pause_previous_status;
	/// <summary>
	/// Zero-based index of the current wave, starting at 0. WaitPlay increments it when a wave is
	/// cleared, so a value equal to GetAllWaveCount means every wave is done.
	/// </summary>
	protected int m_wave_num;
	protected float m_hit_stop_time;

	protected AppStageManager m_stage_manager;
	protected AppBubleManager m_buble_manager;
	protected AppWeaponManager m_weapon_manager;
	protected AppSkillManager m_skill_manager;
	protected AppEnemyManager m_enemy_manager;
	private AppDropItemManager m_drop_item_manager;
	protected AppUIManagerController m_ui_manager_controller;

	protected GameObject m_camera_object;

	protected AppGameStatus m_game_status;

	protected float m_result_interval_timer;
	/// <summary>
	/// Frame counter shared by both wave-clear wait states; it is reset to 0 when either one
	/// finishes.
	/// </summary>
	protected int m_wave_clear_frame_timer;
	protected aeFlag m_flag = new aeFlag();
	protected long m_stage_bgm_handle_id;
	/// <summary>
	/// -1 means no boss BGM is playing; otherwise it holds the handle of the boss track started for
	/// a boss wave.
	/// </summary>
	protected long m_stage_boss_bgm_handle_id = -1;

	protected AppUIPauseWindow m_pause_window;
	protected AppWaveStartProduction m_wave_start_production;
	protected AppUIGameOverWindow m_game_over_window;
	protected AppContinueEffect m_continue_effect;
    private AppResultProductionHelper m_result_helper;
    protected AppUserStageClear m_stage_clear_data;
	/// <summary>
	/// Queue of tutorial types shown in order. GameTutorialAction shows the head and
	/// OnGameTutorialEnd removes it; once the list is empty, the status moves to
	/// m_tutorial_next_status.
	/// </summary>
	protected List<TutorialDataHelper.eTutorialType> m_tutorial_list;
	protected eGameStatus m_tutorial_next_status;

	/// <summary>
	/// Handle of the fanfare started in ResultProductionAction. ResultShow stops it before the
	/// clear BGM plays.
	/// </summary>
	private long m_fanfare_handle_id;

	/// <summary>
	/// Hit and critical effects that DamageEnemy queues instead of playing at once. WaitPlay runs
	/// and removes only the oldest one per frame, and the queue is cleared at wave end and on a
	/// loss.
	/// </summary>
	private List<Action> m_actions;

    /// <summary>
    /// Holds effect handles only while CreateStageAction registers and deletes every listed effect;
    /// it is set back to null afterwards.
    /// </summary>
    private long[] m_played_effects;

	/// <summary>
	/// Skill manager status saved when pause is pressed and restored when the pause is released.
	/// </summary>
	private AppSkillManager.eSkillStatus m_skill_manager_pause_previous_status;

	public AppGameScene() : base()
	{
	}

    private static aeEffectObject.CallBack vt;

	/// <summary>
	/// Runs once when the scene starts. It decides the tutorial flag, creates every manager,
	/// registers them as tasks and links them to each other before the first Execution call, which
	/// begins at LoadAction.
	/// </summary>
	public override void StartExecution()
	{
		base.StartExecution();

        m_status = eGameStatus.LoadAction;

		// 始めてのシーン開始の場合、チュートリアルフラグを立てる
		if (false == AppStageProgressHelper.IsTutorialEnded())
		{
			m_flag.On((int)eFlag.TutorialStage);
			m_wave_start_production = new AppWaveStartProduction(true);
		}
		else
		{
			m_wave_start_production = new AppWaveStartProduction(false);
		}

		m_ui_manager_controller = new AppUIManagerController();
		m_stage_manager = new AppStageManager();
		m_buble_manager = new AppBubleManager();
		m_enemy_manager = new AppEnemyManager();
		m_weapon_manager = new AppWeaponManager();
		m_skill_manager = new AppSkillManager();
        m_drop_item_manager = new AppDropItemManager();

		// Each manager is registered with the task manager under a distinct number. The scene
		// itself only polls the managers, so their per-frame work runs through the task manager.
		aeObjectTaskManager.GetInstance().RegistTask(m_stage_manager,
			1000, true);

		aeObjectTaskManager.GetInstance().RegistTask(m_weapon_manager,
			4000);

		aeObjectTaskManager.GetInstance().RegistTask(m_buble_manager,
			6000);

		aeObjectTaskManager.GetInstance().RegistTask(m_skill_manager,
			5000, true);

		aeObjectTaskManager.GetInstance().RegistTask(m_enemy_manager,
			2000, true);

		aeObjectTaskManager.GetInstance().RegistTask(m_ui_manager_controller,
			3000, true);

        aeObjectTaskManager.GetInstance().RegistTask(m_drop_item_manager,
            7000, true);

        m_wave_start_production.Create();

		// Cross-links between managers through their interfaces. These are set before any stage
		// work, which begins only after LoadWait passes.
		m_buble_manager.SetWeaponManagerInterface(m_weapon_manager);
		m_weapon_manager.SetSkillManagerInterface(m_skill_manager);
		m_enemy_manager.SetSkillManagerInterface(m_skill_manager);
		m_skill_manager.SetWeaponManagerInterface(m_weapon_manager);

		// Weapon selection changes are forwarded straight to the bubble manager.
		m_weapon_manager.SetOnSelectChange(
			new AppWeaponManager.OnSelectChangeDelegate(m_buble_manager.OnSelectChange));

		// When the skill roulette result is applied, OnRouletteAppry turns the bubble button back
		// on.
		m_skill_manager.SetOnRouletteAppry(new Action(OnRouletteAppry));

		m_pause_previous_status = new Stack<eGameStatus>();

		m_game_over_window = new AppUIGameOverWindow();
		m_continue_effect = new AppContinueEffect();

		m_continue_effect.Create();

		m_actions = new List<Action>();

		m_tutorial_list = new List<TutorialDataHelper.eTutorialType>();
	}

	/// <summary>
	/// Called every frame; it calls the single step method for the current status. Statuses with no
	/// step here, such as RetryWait, GameEnd and Pause, do nothing and are moved on only by
	/// callbacks.
	/// </summary>
	public override void Execution()
	{
		switch(m_status)
		{
			case eGameStatus.LoadAction:
				LoadAction();
				break;
			case eGameStatus.LoadWait:
				LoadWait();
				break;
			case eGameStatus.StageCreateAction:
				CreateStageAction();
				break;
			case eGameStatus.StageCreate:
				CreateStageWait();
				break;
			case eGameStatus.StartProductionAction:
				StartProductionAction();
				break;
			case eGameStatus.StartProductionWait:
				StartProductionWait();
				break;
			case eGameStatus.WaveChangeAction:
				ChangeWaveAction();
				break;
			case eGameStatus.WaveChange:
				WaveChangeWait();
				break;
			case eGameStatus.WaveStartProductionAction:
				WaveStartProductionAction();
				break;
			case eGameStatus.WaveStartProductionWait:
				WaveStartProductionWait();
				break;
			case eGameStatus.WaveStartProductionEndWait:
				WaveStartProductionEndWait();
				break;
			case eGameStatus.RouletteStartAction:
				RouletteStartAction();
				break;
			case eGameStatus.RouletteStopWait:
				RouletteStopWait();
				break;
			case eGameStatus.WaitPlayAction:
				WaitPlayAction();
				break;
			case eGameStatus.WaitPlayWait:
				WaitPlay();
				break;
			case eGameStatus.WaveClearProductionAction:
				WaveClearProductionAction();
				break;
			case eGameStatus.WaveClearProductionWait:
				WaveClearProductionWait();
				break;
			case eGameStatus.LastWaveClearProductionWait:
				LastWaveClearProductionWait();
				break;
			case eGameStatus.ResultProductionAction:
				ResultProductionAction();
				break;
			case eGameStatus.ResultProductionWait:
				ResultProductionWait();
				break;
			case eGameStatus.GameoverAction:
				GameoverAction();
				break;
			case eGameStatus.GameoverCameraWait:
				GameoverCameraWait();
				break;
			case eGameStatus.Gameover:
				Gameover();
				break;
			case eGameStatus.RetryAction:
				RetryAction();
				break;
			case eGameStatus.RetryWaitToCloseWait:
				RetryWaitToCloseWait();
				break;
			case eGameStatus.ResumeSelectAction:
				break;
			case eGameStatus.ResumeSelect:
				break;
			case eGameStatus.ResumeAction:
				break;
			case eGameStatus.Resume:
				break;
			case eGameStatus.ClearRequestAction:
				ClearRequestAction();
				break;
			case eGameStatus.ClearRequestWait:
				ClearRequestWait();
				break;
			case eGameStatus.GiveUpRequestAction:
				GiveUpRequestAction();
				break;
			case eGameStatus.GiveUpRequestWait:
				GiveUpRequestWait();
				break;
			case eGameStatus.ContinueRequestAction:
				ContinueRequestAction();
				break;
			case eGameStatus.CutInWait:
				CutInWait();
				break;
			// チュートリアル
			case eGameStatus.GameTutorialAction:
				GameTutorialAction();
				break;
			case eGameStatus.GameTutorialWait:
				// チュートリアル完了時にコールバックで次ステータスへ移行
				break;
			case eGameStatus.EnemyTutorialWait:
				EnemyTutorialWait();
				break;
			case eGameStatus.CardLevelUpTutorialEnd:
				CardLevelUpTutorialEnd();
				break;
			case eGameStatus.RankUpTutorialEnd:
				RankUpTutorialEnd();
				break;
			case eGameStatus.DropItemsTutorialEnd:
				DropItemsTutorialEnd();
				break;
		}
	}

	protected void LoadAction()
	{
		m_status = eGameStatus.LoadWait;
		return;
	}

	/// <summary>
	/// Waits until the UI, enemy, skill, stage and drop-item managers all report HasLoaded; the
	/// weapon and bubble managers are not checked.
	/// </summary>
	protected void LoadWait()
	{
		if(m_ui_manager_controller.HasLoaded() &&
		m_enemy_manager.HasLoaded() &&
		m_skill_manager.HasLoaded() &&
		m_stage_manager.HasLoaded() &&
        m_drop_item_manager.HasLoaded())
		{
			m_status = eGameStatus.StageCreateAction;
		}
		return;
	}

	/// <summary>
	/// Builds the stage, creates the battle UI, and hooks the enemy manager's damage, list-damage,
	/// drop and bubble-hit callbacks into this scene. The method is virtual, so a derived scene can
	/// change the stage setup.
	/// </summary>
	protected virtual void CreateStageAction()
	{
		m_stage_manager.CreateStage();

		CreateUIObjects();

		m_enemy_manager.SetCharacterDamageFromEnemyDelegate(
			new OnCharacterDamageFromEnemyDelegate(OnSetCharacterDamageFromEnemy));

		m_enemy_manager.SetDamageListEnemyDelegate(
			new DamageListEnemyDelegate(DamageListEnemy));

		m_enemy_manager.SetOnDropItemDelegate(
			new OnDropItemDelegate(OnDropItem));

		m_enemy_manager.SetBubleHitDelegate(
			new OnBubleHitEnemyDelegate(OnBubleHitEnemy)
		);

        // エフェクト実行
        string[] names = Enum.GetNames(typeof(aeEffectFileName.eList));
        // One handle for each name in aeEffectFileName.eList. Each effect is registered at y =
        // -1000, far below the stage origin, and the next loop deletes every handle, so none of
        // these effects remains after this method.
        m_played_effects = new long[names.Length];

        Vector3 pos = new Vector3(0.0f, -1000.0f, 0.0f);
        for (int i = 0; i < names.Length; i++)
        {
            m_played_effects[i] = aeEffectManager.Regist(names[i], pos, Vector3.zero, Vector3.zero);
        }

        // 再生し始めたエフェクトを削除
        for (int i = 0; i < m_played_effects.Length; i++)
        {
            aeEffectManager.Delete(m_played_effects[i]);
        }
        m_played_effects = null;

		m_status = eGameStatus.StageCreate;
		return;
	}

	/// <summary>
	/// Once the stage reports that creation has finished, the stage camera is handed to the weapon,
	/// bubble and enemy managers, and the character is set up. The character must exist before the
	/// bubble manager, the skill callbacks and the enemy head tracking are set, so these steps stay
	/// behind IsStageCreateEnd.
	/// </summary>
	protected void CreateStageWait()
	{
		if(m_stage_manager.IsStageCreateEnd())
		{
			m_camera_object = m_stage_manager.GetCameraObject();

			m_weapon_manager.SetCamera(m_camera_object.camera);
			m_buble_manager.SetCameraTransform(m_camera_object.transform);
			m_enemy_manager.SetCameraObjectOnMasterObject(m_camera_object);

			m_stage_manager.InitializeCharacterSetting();
			m_stage_manager.SetTimeZone();

			m_buble_manager.SetCharacter(m_stage_manager.GetCharacter());
			m_skill_manager.SetOnSkillActionDelegate(
				new OnSkillActionDelegate(OnSkillAction));
			m_skill_manager.SetOnSkillCutInDelegate(
				new OnSkillCutInDelegate(OnSkillCutinAction));
			m_enemy_manager.SetCharacterHeadTransform(
				m_stage_manager.GetCharacter().GetHeadBone());

			m_weapon_manager.ResetStatus();
			aeSceneManager.GetInstance().OpenSceneCahngeEffect();
			m_status = eGameStatus.StartProductionAction;
		}
		return;
	}

	/// <summary>
	/// Stops any BGM left from the previous scene before starting the stage track. The handle is
	/// kept so that boss waves and the last-wave fade can address this track.
	/// </summary>
	protected void StartProductionAction()
	{
		//ステージBGMを再生
		aeSoundManager.GetBGM().Stop();
        m_stage_bgm_handle_id = aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmStage);

		m_stage_manager.GetCharacter().PlayStartMotion();

		m_stage_manager.PlayStartCameraAnimation();
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeWaveStart);

		m_ui_manager_controller.StartProduction(
			aeAnimationSpriteFileName.eList.StartProduction);
		m_status = eGameStatus.StartProductionWait;
		return;
	}

	/// <summary>
	/// Waits for the opening camera animation to stop. In the tutorial stage, if the Game tutorial
	/// has not been shown yet, it is queued and WaveChangeAction follows once it closes; otherwise
	/// play goes straight to WaveChangeAction.
	/// </summary>
	protected void StartProductionWait()
	{
		if(false == m_stage_manager.IsCameraMoving())
		{
			//ゲーム中チュートリアルを見たかどうか
			if (m_flag.IsOn((int)eFlag.TutorialStage))
			{
				bool flag = TutorialDataHelper.IsShow(TutorialDataHelper.eTutorialType.Game, 0);

				// まだ見ていなかったら、チュートリアル開始へ
				if (!flag)
				{
					m_tutorial_list = new List<TutorialDataHelper.eTutorialType>() 
										{ TutorialDataHelper.eTutorialType.Game };
					m_tutorial_next_status = eGameStatus.WaveChangeAction;
					m_status = eGameStatus.GameTutorialAction;
					return;
				}
			}
			//wave変更からやり直し
			m_status = eGameStatus.WaveChangeAction;
		}
		return;
	}

	/// <summary>
	/// Hides the battle UI, clears the bubbles and tells the skill manager about the wave change.
	/// Wave 0 skips the camera move; an index at or past the wave count plays the result camera;
	/// any other index plays that wave's camera and the character's wave motion. Example with 3
	/// waves: indices 1 and 2 move the camera to their wave, and index 3 plays the result camera.
	/// </summary>
	protected void ChangeWaveAction()
	{
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.BubleButton, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.DeadLine, false);
 		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.PauseWindow, false);
        m_ui_manager_controller.SetActiveUIObject(
            AppGameSceneSetting.eGameUI.DropItem, false);

		m_buble_manager.DeleteALLBuble();
		m_buble_manager.SetManagerState(
			AppBubleManager.eBubleManagerStatus.StandByWait);

		m_skill_manager.OnWaveChange();

        if (m_wave_num == 0)
        {
            m_status = eGameStatus.WaveChange;
            return;
        }

		if(m_wave_num >= m_stage_manager.GetAllWaveCount())
		{
			m_stage_manager.PlayCameraAnimationResult();
		}
		else
		{
			m_stage_manager.PlayCameraAnimation(m_wave_num);

            if (m_wave_num > 0)
            {
                m_stage_manager.GetCharacter().PlayWaveMotion(null);
            }
		}
		m_status = eGameStatus.WaveChange;
		return;
	}

	/// <summary>
	/// After the camera stops, an index at or past the wave count means every wave is cleared, so
	/// the clear request starts; otherwise the next wave's start production begins.
	/// </summary>
	protected void WaveChangeWait()
	{
		if(false == m_stage_manager.IsCameraMoving())
		{
			//クリア条件を満たしたらステージをクリアに
			if(m_wave_num >= m_stage_manager.GetAllWaveCount())
			{
				m_status = eGameStatus.ClearRequestAction;
			}
			else
			{
				m_status = eGameStatus.WaveStartProductionAction;
			}
		}

		return;
	}

	/// <summary>
	/// Starts the fanfare and the win motion together with the first result camera move. The
	/// motion's completion callback starts the second camera move, loads the interval timer and
	/// sets the flag that lets ResultProductionWait count down.
	/// </summary>
	protected void ResultProductionAction()
	{
		m_fanfare_handle_id = aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmFanfare);

		// ファンファーレ
		m_stage_manager.GetCharacter().PlayWinMotion(
			(AppMotionController id) => 
			{
				m_stage_manager.StartResultCameraAnimationSecond();
				m_result_interval_timer = RESULT_INTERVAL;
				m_flag.On((int)eFlag.ResultProductionTimerStart);
			}
		);
		m_status = eGameStatus.ResultProductionWait;
		m_stage_manager.StartResultCameraAnimation();
	}

	/// <summary>
	/// Once the flag is on, counts RESULT_INTERVAL down by the frame delta time. When it reaches
	/// zero or below, the result screen is built and the status becomes GameEnd, which has no step
	/// in Execution, so the result UI callbacks take over from there.
	/// </summary>
	protected void ResultProductionWait()
	{
		if (m_flag.IsOn((int)eFlag.ResultProductionTimerStart))
		{
			m_result_interval_timer -= aeTime.GetDeltaTime();
			if (m_result_interval_timer <= 0)
			{
				ResultShow();

				m_flag.Off((int)eFlag.ResultProductionTimerStart);
				m_status = eGameStatus.GameEnd;
			}
		}
	}

	/// <summary>
	/// Builds the result screen from the stage master data and the character's remaining HP.
	/// </summary>
	protected void ResultShow()
	{
		// 幻クリアファンファーレを止める
		aeSoundManager.GetBGM().Stop(m_fanfare_handle_id);
		// BGM : 幻クリア
		aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmClear);

		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.BubleButton, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.DeadLine, false);
        m_ui_manager_controller.SetActiveUIObject(
            AppGameSceneSetting.eGameUI.DropItem, false);

		AppMasterStage stage = AppStageSelectHelper.GetInstance().GetActiveData();

		// HP value scaled by 100 and truncated, so 0.55 gives 55; MIN_HP_VALUE is measured on this
		// scale.
		int clear_hp = (int)(m_stage_manager.GetCharacter().GetHpValue() * 100);
		// Each active CoinUp bonus adds its rate as a percentage to a base of 1.0. For example,
		// bonuses of 20 and 30 give 1.5, and a stage paying 200 then gives a clear coin of 300.
		float coin_up_rate = 1.0f;

		AppMasterAreaBonusInfo[] coin_up_itemes = AppAreaBonusHelper.GetActiveBonuses(
			stage.GetAreaId(), AppMasterAreaBonusInfo.eAreaBonusType.CoinUp);
		for (int i = 0; i < coin_up_itemes.Length; i++)
		{
			coin_up_rate += coin_up_itemes[i].GetBonusRate() / 100.0f;
		}

		int clear_coin = (int)(stage.GetMoney() * coin_up_rate);

		AppMasterAreaBonusInfo[] ammo_up_item = AppAreaBonusHelper.GetActiveBonuses(stage.GetAreaId());
		
		// HP bonus coins scale linearly from MIN_HP_VALUE up to 100. With clear_coin 1000 and
		// clear_hp 55: (1000 × 45) / 90 = 500. An HP below 10 gives a negative amount, and the
		// result is truncated to int.
		int ohp_coin = (int)((float)clear_coin * (clear_hp - MIN_HP_VALUE) / (100.0f - MIN_HP_VALUE));

		m_result_helper.SetPrizeValue(m_stage_clear_data, clear_coin, ohp_coin);
		m_result_helper.SetDropItem(m_drop_item_manager.GetDropedItem());

		// The result screen's button callback saves the character's temporary wet data, stops BGM,
		// unregisters the helper's task and moves to the next scene named by the stage select
		// helper. It then sets the scene after that back to the stage select scene.
		m_result_helper.Create((aeUIButtonComponent button_c) =>
		{
			m_stage_manager.GetCharacter().SaveTemporaryWetData();

			aeSoundManager.GetBGM().Stop();

			aeObjectTaskManager.GetInstance().UnRegist(m_result_helper.GetTaskId());
			aeSceneManager.GetInstance().ChangeScene(AppStageSelectHelper.GetInstance().GetGameNextSceneName());
			AppStageSelectHelper.GetInstance().SetNextSceneName("UI_StageSelectScene");
		});

		// チュートリアルが見れるように、一時的に設定
		if (m_flag.IsOn((int)eFlag.TutorialStage))
		{
			// Each of the three delegates queues one tutorial and routes its end to a matching
			// ...TutorialEnd status, which advances the result helper.
			m_result_helper.SetTutorialDelegate(
				OnCardLevelUpTutorialShow,
				OnRankUpTutorialShow,
				OnDropItemsTutorialShow
			);
		}
	}

	/// <summary>
	///	要求完了しているので、カードのレベルアップを案内
	///	</summary>
	private void OnCardLevelUpTutorialShow()
	{
		m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
										{ TutorialDataHelper.eTutorialType.CardLevelUp };
		m_tutorial_next_status = eGameStatus.CardLevelUpTutorialEnd;
		m_status = eGameStatus.GameTutorialAction;
	}

	/// <summary>
	///	カードレベルアップを案内
	///	</summary>
	private void CardLevelUpTutorialEnd()
	{
		m_result_helper.CardLevelUpToNext();

		m_status = eGameStatus.GameEnd;
	}

	/// <summary>
	///	ランクアップを案内
	///	</summary>
	private void OnRankUpTutorialShow()
	{
		m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
										{ TutorialDataHelper.eTutorialType.RankUp };
		m_tutorial_next_status = eGameStatus.RankUpTutorialEnd;
		m_status = eGameStatus.GameTutorialAction;
	}

	/// <summary>
	///	ランクアップを案内
	///	</summary>
	private void RankUpTutorialEnd()
	{
		m_result_helper.RankUpToNext();

		m_status = eGameStatus.GameEnd;
	}

	/// <summary>
	///	宝箱を案内
	///	</summary>
	private void OnDropItemsTutorialShow()
	{
		m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
										{ TutorialDataHelper.eTutorialType.Chest };
		m_tutorial_next_status = eGameStatus.DropItemsTutorialEnd;
		m_status = eGameStatus.GameTutorialAction;
	}

	/// <summary>
	///	宝箱を案内
	///	</summary>
	private void DropItemsTutorialEnd()
	{
		m_result_helper.OkButtonShow();

		m_status = eGameStatus.GameEnd;
	}

	/// <summary>
	/// Picks the retry, last-wave or numbered production for the current wave and swaps BGM between
	/// the stage and boss tracks. The displayed wave number is the index plus one, and the
	/// last-wave check is index &gt;= count - 1, so with 5 waves, index 4 gets the last-wave
	/// production.
	/// </summary>
	protected void WaveStartProductionAction()
	{
		// 強化ウェーブ判定
		bool is_boss_wave = m_stage_manager.IsContainsBoss(m_wave_num);

		// 必死チェックならば、Retry演出を指示
		if (m_flag.IsOn((int)eFlag.Continue))
		{
			m_wave_start_production.StartRetryWave(is_boss_wave);
		}
		else
		{
			if (m_wave_num >= m_stage_manager.GetAllWaveCount() - 1)
			{
				m_wave_start_production.StartLastWave(is_boss_wave);
			}
			else
			{
				m_wave_start_production.StartNormalWave(m_wave_num + 1, is_boss_wave);
			}
		}

		// 強化ウェーブ用のBGMを再生
		if (m_stage_boss_bgm_handle_id == -1)
		{
			if (is_boss_wave)
			{
				aeSoundManager.GetBGM().Stop(m_stage_bgm_handle_id);
				m_stage_boss_bgm_handle_id = aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmStageBoss);
			}
		}
		else
		{
			if (!is_boss_wave)
			{
				m_stage_bgm_handle_id = aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmStage);
				aeSoundManager.GetBGM().Stop(m_stage_boss_bgm_handle_id);
				m_stage_boss_bgm_handle_id = -1;
			}
		}

		m_status = eGameStatus.WaveStartProductionWait;

		// Tutorial waves 0 to 2 start with the bullet button matching their index active; from
		// wave 3 on, the index is -1.
		if (m_flag.IsOn((int)eFlag.TutorialStage))
		{
			if (m_wave_num < TUTORIAL_SKILL_DISABLE_WAVE)
			{
				// 最後に到達したウェーブの弾を最初から表示させておく
				// チュートリアル専用処理：本来、前ウェーブの最後に到達した弾をキープ
				m_weapon_manager.SetActiveButtonIndex(m_wave_num);
			}
			else
			{
				m_weapon_manager.SetActiveButtonIndex(-1);
			}
		}
	}

	/// <summary>
	/// Runs once the production has stopped playing. Outside the tutorial, every wave goes to the
	/// roulette. In the tutorial, waves 3 and 4 first show their tutorial and then go to the
	/// roulette; other waves skip the roulette, clear Continue, show the bubble button and start
	/// the production fade-out directly.
	/// </summary>
	protected void WaveStartProductionWait()
	{
		if(false == m_wave_start_production.IsPlaying())
		{
			if (m_flag.IsOn((int)eFlag.TutorialStage))
			{
				switch (m_wave_num)
				{
					case TUTORIAL_SKILL_DISABLE_WAVE:
						// ローテ前に再装填を行う
						// チュートリアル専用処理：残弾がない場合、初期値に戻す
						m_weapon_manager.AllReload();

						// ローテに入る前にチュートリアルを開始する
						m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
								{
									TutorialDataHelper.eTutorialType.Skill
								};
						m_tutorial_next_status = eGameStatus.RouletteStartAction;
						m_status = eGameStatus.GameTutorialAction;

						// チュートリアル専用処理：ローテ突入時に、安定した属性に戻す
						m_weapon_manager.ChangeSetting(0);
						break;

					case TUTORIAL_BOSS_WAVE:
						m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
								{
									TutorialDataHelper.eTutorialType.Boss
								};
						m_tutorial_next_status = eGameStatus.RouletteStartAction;
						m_status = eGameStatus.GameTutorialAction;
						break;

					default:
						// チュートリアル専用処理：ローテ中、OFFになるのは強制的に再装填の案内を中断する為
						if (m_flag.IsOn((int)eFlag.Continue))
						{
							m_flag.Off((int)eFlag.Continue);
						}
						m_ui_manager_controller.SetActiveUIObject(
							AppGameSceneSetting.eGameUI.BubleButton, true);

						m_status = eGameStatus.WaveStartProductionEndWait;
						m_wave_start_production.StartAlphaOut();
						break;
				}
			}
			else
			{
				m_status = eGameStatus.RouletteStartAction;
			}
		}
	}

	/// <summary>
	/// On a retry, the Continue flag is cleared and the skill manager decides all effects instead
	/// of starting a new spin. Either way, RouletteStopWait then waits for the roulette to stop.
	/// </summary>
	private void RouletteStartAction()
	{
		// チュートリアル専用処理
		// 再開処理の時は、効果の再抽選を行わず、フラグのみOFFにする
		if (m_flag.IsOn((int)eFlag.Continue))
		{
			m_flag.Off((int)eFlag.Continue);

			// チュートリアル専用処理：再開する際は新しいローテ結果で開始する必要があるため、確定させる
			m_skill_manager.DecideAllEffect();
		}
		else
		{
			m_skill_manager.RouletteStart();
		}

		m_status = eGameStatus.RouletteStopWait;
  	}

	private void OnRouletteAppry()
	{
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.BubleButton, true);
	}

	/// <summary>
	/// Each frame, once IsRouletteAnimationStoped returns false, creates the current wave's enemies
	/// from the stage's wave ID. If one of them has a first-appearance tutorial, that tutorial runs
	/// and EnemyTutorialWait waits for it; otherwise ChangeToWaitPlayAction decides whether play
	/// tutorials come first.
	/// </summary>
	private void WaveStartProductionEndWait()
	{
        if (!m_skill_manager.IsRouletteAnimationStoped())
        {
            m_enemy_manager.CreateWaveEnemy(m_stage_manager.GetWaveID(m_wave_num));
            if (m_enemy_manager.HasFirstShowEnemy())
            {
                m_enemy_manager.StartTutorial();
                m_status = eGameStatus.EnemyTutorialWait;
            }
            else
            {
                ChangeToWaitPlayAction();
            }
        }
	}

	/// <summary>
	/// When the roulette stops, the production fades out and WaveStartProductionEndWait takes over.
	/// </summary>
	protected void RouletteStopWait()
	{
		if(m_skill_manager.IsRouletteStoped())
		{
			m_status = eGameStatus.WaveStartProductionEndWait;
			m_wave_start_production.StartAlphaOut();
		}
	}

	/// <summary>
	/// Places and activates the wave's enemies, shows the battle UI, moves the dead line to the
	/// enemy manager's position, and enables weapons and bubble input. It also updates the status
	/// display with the one-based wave number and the current combo.
	/// </summary>
	protected void WaitPlayAction()
	{
		m_enemy_manager.PutEnemyes();
		m_enemy_manager.SetActive(true);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus, true);

		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.DeadLine, true);
		aeUIObject dead_line = m_ui_manager_controller.GetUIObject(
			AppGameSceneSetting.eGameUI.DeadLine);

		GameObject dead = dead_line.GetGameObject();
		// Positions the dead line only when its UI object has a GameObject.
		if(dead != null)
		{
			dead.transform.localPosition = m_enemy_manager.GetDeadLinePosition();
		}

		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.PauseWindow, true);

        m_ui_manager_controller.SetActiveUIObject(
            AppGameSceneSetting.eGameUI.DropItem, true);

		m_weapon_manager.SetActive(true);

		m_game_status.SetWaveNum(m_wave_num + 1);
		m_game_status.SetComboCount(m_enemy_manager.GetComboCount());

		m_status = eGameStatus.WaitPlayWait;

		m_buble_manager.SetManagerState(AppBubleManager.eBubleManagerStatus.InputWait);

		// Skill input is opened only from SkillNonActive, so any other skill status carried over
		// from before is left as it is.
		if(AppSkillManager.eSkillStatus.SkillNonActive == m_skill_manager.GetStatus())
		{
			m_skill_manager.SetStatus(AppSkillManager.eSkillStatus.SkillInputWait);
		}
	}

	/// <summary>
	/// Main play step, run every frame. A wave ends only when the enemy manager reports it over,
	/// the drop effects have finished and no skill is active; the index then advances, bubbles and
	/// skills shut down, and pending effects are dropped. The combo display is kept in sync, and
	/// one queued effect runs per frame, so five queued hits play over five frames.
	/// </summary>
	protected virtual void WaitPlay()
	{
		m_enemy_manager.ReleaseLastAttackEnemyes();
		if(m_enemy_manager.IsWaveEnd() == true &&
            m_drop_item_manager.IsDropEffectEnd() == true &&
			m_skill_manager.HasNoActiveSkills())
		{
			m_wave_num ++;

			m_enemy_manager.WaveEndOff();
			m_buble_manager.SetManagerState(AppBubleManager.eBubleManagerStatus.DeleteAll);
			m_status = eGameStatus.WaveClearProductionAction;
			m_skill_manager.SetStatus(AppSkillManager.eSkillStatus.SkillNonActive);
            m_actions.Clear();
        }

        if (m_enemy_manager.GetComboCount() != m_game_status.GetComboCount())
        {
			m_game_status.SetComboCount(m_enemy_manager.GetComboCount());
		        
        }

        if (m_actions.Count > 0)
        {
            m_actions[0]();
            m_actions.RemoveAt(0);
        }
	}

	/// <summary>
	/// Disables weapon input and resets the combo. WaitPlay has already incremented m_wave_num, so
	/// an index at or past the wave count selects the last-wave clear production, with a skill
	/// reset and a BGM fade-out; other waves get the normal clear production.
	/// </summary>
	protected void WaveClearProductionAction()
	{
		// WaveClear演出に移行時に、バレットボタンを操作出来ないように入力を制限する
		m_weapon_manager.SetActive(false);

		//comboはリセット
		m_enemy_manager.ComboReset();
		m_game_status.SetComboCount(0);

		//WaveClear演出開始
		if(m_wave_num >= m_stage_manager.GetAllWaveCount())
		{
			//LastWaveのほうが演出時間が少し長い
			m_ui_manager_controller.StartProduction(
				aeAnimationSpriteFileName.eList.LastWaveClear);
			m_status = eGameStatus.LastWaveClearProductionWait;

			//weaponも出しっぱなしなので一旦消す。
			m_skill_manager.Reset();

			(aeSoundManager.GetBGM() as aeSoundGroupBase).FadeOut(m_stage_bgm_handle_id, BGM_FADE_OUT_TIME);
			if (m_stage_boss_bgm_handle_id != -1)
			{
				(aeSoundManager.GetBGM() as aeSoundGroupBase).FadeOut(m_stage_boss_bgm_handle_id, BGM_FADE_OUT_TIME);
			}
			else
			{
				(aeSoundManager.GetBGM() as aeSoundGroupBase).FadeOut(m_stage_boss_bgm_handle_id, BGM_FADE_OUT_TIME);
			}
			// 幻魔を倒すモーションに移行するのでBGMを止める

		}
		else
		{
			m_ui_manager_controller.StartProduction(
			aeAnimationSpriteFileName.eList.WaveClear);
			m_status = eGameStatus.WaveClearProductionWait;
		}
		return;
	}

	/// <summary>
	/// Counts Execution calls. With NORMAL_WAVE_PRODUCTION_FRAME at 30, the status returns to
	/// WaveChangeAction on the 30th call.
	/// </summary>
	protected void WaveClearProductionWait()
	{
		if (++m_wave_clear_frame_timer >= NORMAL_WAVE_PRODUCTION_FRAME)
		{
			m_wave_clear_frame_timer = 0;
			m_status = eGameStatus.WaveChangeAction;
		}
		
		return;
	}

	/// <summary>
	/// Uses the same frame count as the normal wave clear, then goes to WaveChangeAction, which
	/// finds the index at the wave count and plays the result camera.
	/// </summary>
	protected void LastWaveClearProductionWait()
	{
		if(++m_wave_clear_frame_timer >= LAST_WAVE_PRODUCTION_FRAME)
		{
			m_wave_clear_frame_timer = 0;
			m_status = eGameStatus.WaveChangeAction;
		}
		return;
	}

	/// <summary>
	/// Stops the boss and stage BGM, resets the managers, and plays the game-over BGM with its
	/// camera move. A give-up uses the enemy manager's full Reset; a loss uses ContinueReset so the
	/// wave can be retried.
	/// </summary>
	protected void GameoverAction()
	{
		//ゲームオーバーBGM
		if (m_stage_boss_bgm_handle_id != -1)
		{
			aeSoundManager.GetBGM().Stop(m_stage_boss_bgm_handle_id);
			m_stage_boss_bgm_handle_id = -1;
		}
		aeSoundManager.GetBGM().Stop();

        if (m_flag.IsOn((int)eFlag.Retire))
		{
	        m_enemy_manager.Reset();
		}
		else
		{
	        m_enemy_manager.ContinueReset();		
		}
		
        m_buble_manager.Reset();
        m_weapon_manager.Reset();
        m_skill_manager.Reset();
		m_buble_manager.SetManagerState(AppBubleManager.eBubleManagerStatus.StandByWait);

		aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmGameOver);
		
		m_status = eGameStatus.GameoverCameraWait;
		m_stage_manager.PlayCameraAnimationGameOver();
	}

	/// <summary>
	/// Entered from a loss or a give-up. SetPauseLevelState runs before the status changes, so it
	/// applies the level for the status that was current, for example HigherThanUI when giving up
	/// from Pause. The give-up path then calls it again once the status is GameoverAction, which
	/// resolves to Non.
	/// </summary>
	protected void ChangeGameOver(AppCharacter.eGameOverType type)
	{
		switch(type)
		{
			case AppCharacter.eGameOverType.Lose:
				break;
			case AppCharacter.eGameOverType.GiveUp:
				m_flag.On((int)eFlag.Retire);
				break;
			default:
				break;
		}

		m_stage_manager.GetCharacter().PlayGameoverMotion(type);

		SetPauseLevelState();

		m_status = eGameStatus.GameoverAction;
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.BubleButton, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.DeadLine, false);
        m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.PauseWindow, false);
        m_ui_manager_controller.SetActiveUIObject(
            AppGameSceneSetting.eGameUI.DropItem, false);
	}

	/// <summary>
	/// After the game-over camera stops, the window is shown and a second camera animation starts.
	/// Gameover then idles until a window button callback changes the status.
	/// </summary>
	protected void GameoverCameraWait()
	{
		if(m_stage_manager.IsCameraMoving() == false)
		{
			ShowGameOver();
            m_stage_manager.StartGameOverCameraAnimation();
			m_status = eGameStatus.Gameover;
		}
	}

	protected void Gameover()
	{
	}

	/// <summary>
	/// Retire shows a window with only the give-up callback. The tutorial stage shows a window
	/// whose single choice goes straight to retry without sending a request. Every other loss shows
	/// the continue and give-up window.
	/// </summary>
	protected void ShowGameOver()
	{
		if (m_flag.IsOn((int)eFlag.Retire))
		{
			m_game_over_window.CreateRetire(OnGameOverGiveUp);
		}
		else if (m_flag.IsOn((int)eFlag.TutorialStage))
		{
			aeUIObject tutorial_gameover_ui = m_ui_manager_controller.CreateUIObject(AppGameSceneSetting.eGameUI.ResultGameOver);
			m_game_over_window.CreateTutorial(tutorial_gameover_ui, OnTutorialGameOverToContinue);
		}			
		else
		{
			aeUIObject result_ui = m_ui_manager_controller.CreateUIObject(AppGameSceneSetting.eGameUI.ResultGameOver);
			m_game_over_window.Create(result_ui, OnGameOverContinue, OnGameOverGiveUp);
		}
	}

	/// <summary>
	/// ゲームオーバーボタンコールバック：チュートリアルゲームオーバー最初のコンティニュー
	/// </summary>
	private void OnTutorialGameOverToContinue()
	{
		// チュートリアルゲームオーバーから生存
		m_status = eGameStatus.RetryAction;
		m_ui_manager_controller.DeleteUIObject(
			AppGameSceneSetting.eGameUI.ResultGameOver);
	}

	/// <summary>
	/// ゲームオーバーボタンコールバック：コンティニュー 
	/// </summary>
	protected void OnGameOverContinue(bool use_ticket)
	{
		aeSoundManager.GetBGM().Stop();

		m_ui_manager_controller.DeleteUIObject(
			AppGameSceneSetting.eGameUI.ResultGameOver);

		if (use_ticket)
		{
			m_flag.On((int)eFlag.UseContinueTicket);
		}

		m_status = eGameStatus.ContinueRequestAction;
	}

	/// <summary>
	/// ゲームオーバーボタンコールバック：リタイア　
	/// </summary>
	protected void OnGameOverGiveUp(aeUIButtonComponent button_c)
	{
		aeSoundManager.GetBGM().Stop();

		m_status = eGameStatus.GiveUpRequestAction;
		aeUIManager.GetInstance().DeleteUIObject(
			m_ui_manager_controller.GetUIObject(
				AppGameSceneSetting.eGameUI.ResultGameOver)
		);
	}

	/// <summary>
	/// CharacterがEnemyから受けたdamageを計算する
	/// damageは、EnemyのpowerとCharacterの防御力に依存する
	/// </summary>
	protected void OnSetCharacterDamageFromEnemy(AppBaseEnemyController controll, int damage)
	{
		AppCharacter character = m_stage_manager.GetCharacter();

        // プレイヤーへのダメージ演出
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_namidamage);
		character.SetDamage(damage);
		m_stage_manager.GetCharacter().PlayDamageMotion(damage);

		m_game_status.SetHpValue(m_stage_manager.GetCharacter().GetHpValue());
		m_game_status.SetDamageAction();

		// プレイヤーへのダメージエフェクト
		aeAnimationSpriteManager.Regist(
			aeAnimationSpriteFileName.eList.PlayerDamage.ToString(), 
			m_ui_manager_controller.GetLayerID(),
			null
		);

		m_enemy_manager.ComboReset();

		//game overの判定
		if(m_stage_manager.GetCharacter().GetHpValue() <= 0)
		{
			ChangeGameOver(AppCharacter.eGameOverType.Lose);
            m_actions.Clear();
        }
	}

	/// <summary>
	/// Bubble hit handler. The damage is computed from the bubble, skills, collider, enemy scale
	/// and camera, with critical set through ref. The float result is truncated to int and applied
	/// with the weapon's current attribute.
	/// </summary>
	public void OnBubleHitEnemy(AppEnemyCollider collider, AppBaseEnemyController controller, AppBaseBuble buble)
	{
		bool critical = false;

		float damage = AppDamageHelper.CalcPerfectHitDamage(
			buble,
			m_skill_manager,
			collider,
			controller.GetScale(),
			m_camera_object.transform,
			ref critical
		);

		AppSkillDataHelper.eBubleAttackType type = m_weapon_manager.GetNowAttribute();
		DamageEnemy(controller, (int)damage, type, critical);
	}

	/// <summary>
	/// Start of a skill cut-in: saves the running status, switches to CutInWait and applies the
	/// HigherThanBackGround pause level.
	/// </summary>
	private void OnSkillCutinAction()
	{
		m_pause_previous_status.Push(m_status);
		m_status = eGameStatus.CutInWait;

		SetPauseLevelState();
	}

	/// <summary>
	/// When the cut-in ends, restores the saved status and recomputes the pause level from it, for
	/// example Non when the saved status is WaitPlayWait.
	/// </summary>
	private void CutInWait()
	{
		if(m_skill_manager.IsCutinEnd())
		{
			m_status = m_pause_previous_status.Pop();
			SetPauseLevelState();
		}
	}

	/// <summary>
	/// Shows the first queued tutorial. Execution does nothing in GameTutorialWait, so
	/// OnGameTutorialEnd is the only way out. The list must not be empty when this runs.
	/// </summary>
	private void GameTutorialAction()
	{
		m_status = eGameStatus.GameTutorialWait;

		TutorialHelper.Show(
			m_tutorial_list[0], 
			0, 
			null,
			OnGameTutorialEnd
		);
	}

	/// <summary>
	/// Removes the tutorial just shown, then either shows the next one or, once the list is empty,
	/// moves to the status chosen by whoever queued it. Example: wave 0 queues SingleShoot and
	/// AmmoRecover, so this runs twice and the second call moves to WaitPlayAction.
	/// </summary>
	private void OnGameTutorialEnd()
	{
		m_tutorial_list.RemoveAt(0);

		if (m_tutorial_list.Count > 0)
		{
			m_status = eGameStatus.GameTutorialAction;
		}
		else
		{
			m_tutorial_list.Clear();
			m_status = m_tutorial_next_status;
		}
	}

	/// <summary>
	/// Polls the enemy manager until its first-appearance tutorial ends.
	/// </summary>
	private void EnemyTutorialWait()
	{
		if (m_enemy_manager.HasTutorialEnd())
		{
			ChangeToWaitPlayAction();
		}
	}

	/// <summary>
	/// Outside the tutorial, play starts at once. In the tutorial, waves 0 to 3 queue their play
	/// tutorials before WaitPlayAction, and wave 4 goes straight to WaitPlayAction.
	/// </summary>
	private void ChangeToWaitPlayAction()
	{
		if (m_flag.IsOn((int)eFlag.TutorialStage))
		{
			switch (m_wave_num)
			{
				case 0:
					m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
									{
										TutorialDataHelper.eTutorialType.SingleShoot,
										TutorialDataHelper.eTutorialType.AmmoRecover
									};
					break;

				case 1:
					m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
										{
											TutorialDataHelper.eTutorialType.ContinuouslyShoot
										};
					break;

				case 2:
					m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
										{
											TutorialDataHelper.eTutorialType.ChargeShoot
										};
					break;

				case 3:
					m_tutorial_list = new List<TutorialDataHelper.eTutorialType>()
									{
										TutorialDataHelper.eTutorialType.WeaponChange,
										TutorialDataHelper.eTutorialType.Combo,
										TutorialDataHelper.eTutorialType.AmmoCarryOver
									};
					break;

				case 4:
					//Bossはチュートリアルなし
					m_status = eGameStatus.WaitPlayAction;
					return;
			}

			m_tutorial_next_status = eGameStatus.WaitPlayAction;
			m_status = eGameStatus.GameTutorialAction;
		}
		else
		{
			m_status = eGameStatus.WaitPlayAction;
		}
	}

	/// <summary>
	/// Skill activation handler from the skill manager. For skills that act on enemies, the task
	/// gets the enemy manager, is registered with OnSkillStart, and is given DamageEnemy or
	/// DamageListEnemy, so its hits take the same damage path as bubbles. Attack tasks get their
	/// power as the weapon's status attack power for the skill ID times the skill manager's attack
	/// margin. Empty cases need nothing from the scene.
	/// </summary>
	protected void OnSkillAction(AppMasterCardSkill master_skill, AppBaseSkillTask skill_task)
	{
		// The as-cast yields null when the task is not an AppBaseEnemySkillTask, so only cases
		// whose task is one of those may use it.
		AppBaseEnemySkillTask enemy_skill_task = skill_task as AppBaseEnemySkillTask;

		switch(master_skill.GetTypeID())
		{
			case AppSkillDataHelper.eSkillType.Attack:
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				enemy_skill_task.SetSingleEnemyDamageDelegate(
					new DamageSingleEnemyDelegate(DamageEnemy));
				(skill_task as AppAttackSkillTask).SetWeaponManagerInterface(m_weapon_manager);
				(skill_task as AppAttackSkillTask).SetSkillManagerInterface(m_skill_manager);

				(skill_task as AppAttackSkillTask).SetAttackPower(
					m_weapon_manager.GetStatusAttackPower(skill_task.GetID()) *
					m_skill_manager.GetAttackMargin());
				break;

			case AppSkillDataHelper.eSkillType.Poison:
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				enemy_skill_task.SetSingleEnemyDamageDelegate(
					new DamageSingleEnemyDelegate(DamageEnemy));
				(skill_task as AppPoisonSkillTask).SetCameraTransform(
					m_stage_manager.GetCameraObject().transform);
				break;

			case AppSkillDataHelper.eSkillType.ExpandingScope:
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				enemy_skill_task.SetSingleEnemyDamageDelegate(
					new DamageSingleEnemyDelegate(DamageEnemy));
				break;

			case AppSkillDataHelper.eSkillType.StrengtheningWeapons:
				break;

			case AppSkillDataHelper.eSkillType.Sniper:
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				enemy_skill_task.SetSingleEnemyDamageDelegate(
					new DamageSingleEnemyDelegate(DamageEnemy));
				break;

			case AppSkillDataHelper.eSkillType.Infinite:
				break;

			case AppSkillDataHelper.eSkillType.CondensationBullets:
				break;

			case AppSkillDataHelper.eSkillType.EntireAttack:
				{
					// The effect is placed at the camera position plus BOM_POSITION rotated by the
					// camera. With the camera at the origin looking along +Z, it lands at (0, 0,
					// 15).
					Vector3 hit_camera_center = m_camera_object.transform.position;
					Vector3 hit_camera_direction = m_camera_object.transform.rotation * BOM_POSITION;

					aeEffectManager.Regist(
						aeEffectFileName.eList.AttackAllBom,
						hit_camera_center + hit_camera_direction,
						Vector3.zero,
						Vector3.one,
						() =>
						{
							return;
						}
					);
				}

					enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
					m_enemy_manager.OnSkillStart(enemy_skill_task);
					enemy_skill_task.SetListEnemyDamageDelegate(
						new DamageListEnemyDelegate(DamageListEnemy));
					(skill_task as AppEntireAttackSkillTask).SetWeaponManagerInterface(m_weapon_manager);
					(skill_task as AppEntireAttackSkillTask).SetSkillManagerInterface(m_skill_manager);

					(skill_task as AppEntireAttackSkillTask).SetAttackPower(
						m_weapon_manager.GetStatusAttackPower(skill_task.GetID()) *
						m_skill_manager.GetAttackMargin());
					
					(skill_task as AppEntireAttackSkillTask).PlayAttackSE();
				break;

			case AppSkillDataHelper.eSkillType.KnockBack:
				{
					Vector3 hit_camera_center = m_camera_object.transform.position;
					Vector3 hit_camera_direction = m_camera_object.transform.rotation * BOM_POSITION;

					aeEffectManager.Regist(
						aeEffectFileName.eList.SkillKnockBackScreen,
						hit_camera_center + hit_camera_direction,
						Vector3.zero,
						Vector3.one,
						null
					);
				}

				aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill_knockbackd);
				// Knock-back needs no task wiring; the skill's value is passed to the enemy
				// manager's SetAllKnockBack.
				m_enemy_manager.SetAllKnockBack(master_skill.GetValue());
				break;

			case AppSkillDataHelper.eSkillType.ReloadAmmo:
				aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill_weaponrecovery);
				// The skill value is a percentage, so 50 becomes 0.5. When GetIsAll is true, -1 is
				// passed as the second argument.
				if(master_skill.GetIsAll())
				{
					m_weapon_manager.ReloadMargin(master_skill.GetValue()/100f, -1);
				}
				else
				{
					m_weapon_manager.ReloadMargin(master_skill.GetValue()/100f);
				}
				break;

			case AppSkillDataHelper.eSkillType.RapidWeapon:
				break;

			case AppSkillDataHelper.eSkillType.Comfort:
				{
					AppCharacter character = m_stage_manager.GetCharacter();
					// Heal adds the skill value to HP and refreshes the status display with a heal
					// action.
					character.AddHp(master_skill.GetValue());
					m_game_status.SetHpValue(m_stage_manager.GetCharacter().GetHpValue());
					m_game_status.SetHealAction();
					break;
				}
			case AppSkillDataHelper.eSkillType.SkillResuscitation:
				break;

			case AppSkillDataHelper.eSkillType.StrengtheningBack:
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				enemy_skill_task.SetSingleEnemyDamageDelegate(
					new DamageSingleEnemyDelegate(DamageEnemy));
				break;

			case AppSkillDataHelper.eSkillType.EffectStop:
				aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill_enemyskillstop);
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				(enemy_skill_task as AppEffectStopSkillTask).SetStopedEnemy(
					m_enemy_manager.EffectStopEnemy());
				break;

			case AppSkillDataHelper.eSkillType.Slow:
				aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill_enemyslow);
				enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
				m_enemy_manager.OnSkillStart(enemy_skill_task);
				enemy_skill_task.SetSingleEnemyDamageDelegate(
					new DamageSingleEnemyDelegate(DamageEnemy));
				break;

			case AppSkillDataHelper.eSkillType.Stop:
				{
					Vector3 hit_camera_center = m_camera_object.transform.position;
					Vector3 hit_camera_direction = m_camera_object.transform.rotation * BOM_POSITION;

					// The screen effect handle is kept on the task through
					// SetScreenEffectHandleID.
					long id = aeEffectManager.Regist(
						aeEffectFileName.eList.SkilStopScreen,
						hit_camera_center + hit_camera_direction,
						Vector3.zero,
						Vector3.one,
						null
					);

					enemy_skill_task.SetEnemyManagerInterface(m_enemy_manager);
					aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skill_enemystop);
					m_enemy_manager.OnSkillStart(enemy_skill_task);
					(enemy_skill_task as AppStopSkillTask).SetStopedEnemy(
						m_enemy_manager.StopEnemy());
					enemy_skill_task.SetScreenEffectHandleID(id);
				}
				break;
		}
	}

	/// <summary>
	/// Drop handler: copies the enemy's drop index onto the item and starts the drop effect from
	/// the enemy model's position and rotation in the scene camera. WaitPlay does not end the wave
	/// until this effect finishes.
	/// </summary>
	private void OnDropItem(AppBaseEnemyController drop_enemy, AppMasterDropItem drop_item)
	{
		drop_item.SetDropIndex(drop_enemy.GetDropIndex());
		m_drop_item_manager.StartItemDropEffect(m_camera_object.camera, 
													drop_enemy.GetModelPosition(),
													drop_enemy.GetModelRotation(),
													drop_item);
	}

	/// <summary>
	/// Gets active enemies from the enemy manager, passing an array that holds the Poison type, and
	/// damages them as a list without criticals. A null result does nothing.
	/// </summary>
	protected void OnAllEnemyDamage(int damage, AppSkillDataHelper.eBubleAttackType type)
	{
		AppBaseEnemyController[] controllers=
			m_enemy_manager.GetActiveEnemyes(
				new AppEnemyData.eEnemyType[]
				{
					AppEnemyData.eEnemyType.Poison
				});

		if(controllers != null)
		{
			DamageListEnemy(controllers, damage, type);
		}
	}

	/// <summary>
	/// Applies the same base damage to each enemy in turn through DamageEnemy, never as a critical.
	/// </summary>
	protected void DamageListEnemy(AppBaseEnemyController[] enemyes, int base_damage, AppSkillDataHelper.eBubleAttackType type)
	{
		for(int i=0 ; i < enemyes.Length ; i++)
		{
			DamageEnemy(enemyes[i], base_damage, type, false);
		}
	}

	/// <summary>
	/// Weaponから受けるdamageを計算する
	/// dmaageは、WeaponのpowerとEnemyのType係数に依存する
	/// </summary>
	protected void DamageEnemy(AppBaseEnemyController enemy, int base_damage, AppSkillDataHelper.eBubleAttackType type, bool critical)
	{
		int damage = AppDamageHelper.CalcDamageSingleEnemy(m_skill_manager, enemy, type, base_damage, m_enemy_manager.GetComboCount());
		Vector3 enemy_pos = enemy.GetMovePosition();

		Vector2 screen_pos = (Vector2)aeScreenHelper.GetPositionToScreen(
			m_camera_object.camera , enemy_pos);

		m_game_status.PlayDamageNumberEffect(m_enemy_manager.GetComboCount(), damage, screen_pos, critical);

		// A critical hit queues the critical effect, and weapon shots also queue a hit effect, so
		// one critical bubble hit adds two actions.
		if(critical)
		{
			Action cri_action = new Action(() => 
			{
				aeEffectManager.Regist(aeEffectFileName.eList.CriticalHit, enemy_pos, Vector3.zero, Vector3.one);
			});
			m_actions.Add(cri_action);

			aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_enemycritical);
		}
		else
		{
			aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeEnemyDamage);
		}

		// Knock-back margin per attack type: weapon shots use the weapon's knock-back power,
		// other-weapon damage uses 1, and poison, total attack and unlisted types use 0.
		Action action = null;
		float nock = 0f;
		switch(type)
		{
			case AppSkillDataHelper.eBubleAttackType.OtherWeaponDamage:
				action = new Action(()=>m_weapon_manager.PlayHitEffect(enemy_pos));
				nock = 1f;
				break;
			case AppSkillDataHelper.eBubleAttackType.SingleShoot:
			case AppSkillDataHelper.eBubleAttackType.ContinuouslyShoot:
			case AppSkillDataHelper.eBubleAttackType.ChargeShoot:
			case AppSkillDataHelper.eBubleAttackType.BomShoot:
				action = new Action(()=>m_weapon_manager.PlayHitEffect(enemy_pos));
				nock = m_weapon_manager.GetNockBackPower();
				break;
			case AppSkillDataHelper.eBubleAttackType.PoisonDamage:
				break;
			case AppSkillDataHelper.eBubleAttackType.TotalAttack:
				action = new Action(()=>aeEffectManager.Regist(aeEffectFileName.eList.EnemyHit2, enemy_pos, Vector3.zero, Vector3.one));
				nock = 0;
				break;
			case AppSkillDataHelper.eBubleAttackType.ALL:
			case AppSkillDataHelper.eBubleAttackType.All:
				break;
			default:
				break;
		}

		enemy.SetNockBackMargin(nock);

		enemy.SetDamage(damage);

		if(action != null)
		{
			m_actions.Add(action);
		}
	}

	/// <summary>
	/// Starts the continue effect's open animation. RetryWait has no step in Execution, so
	/// OnRetryEffectOpened moves things on. Continue stays on until the restarted wave's roulette
	/// step or the tutorial's default branch.
	/// </summary>
	protected void RetryAction()
	{
		m_continue_effect.StartOpenAnimation(OnRetryEffectOpened);

		m_status = eGameStatus.RetryWait;
		m_flag.On((int)eFlag.Continue);
	}


	/// <summary>
	/// Runs once the continue effect has covered the screen. It resets the stage, snaps the camera
	/// to the current wave, and drops the sprite animations, the pause window and the status
	/// display so that CreateUIObjects rebuilds them. The pause window must be nulled first,
	/// because CreateUIObjects builds one only when it is null.
	/// </summary>
	private void OnRetryEffectOpened(GameObject obj)
	{
		// 現在BGMを停止する　
		aeSoundManager.GetBGM().Stop();

		// ステージを元に戻す
		m_stage_manager.StopCameraAnimation();
		m_stage_manager.ResetStage();
		m_stage_manager.SetWaveCameraPositionImmidate(m_wave_num);

		aeAnimationSpriteManager.Delete();

		// Pause押していたら、Pauseを解除する
		m_pause_window.ResetEvents();
		aeObjectTaskManager.GetInstance().UnRegist(m_pause_window.GetTaskId());
		m_pause_window = null;

		m_game_status.Dispose();
		m_game_status = null;

		CreateUIObjects();

		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.BubleButton, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.DeadLine, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.PauseWindow, false);
        m_ui_manager_controller.SetActiveUIObject(
            AppGameSceneSetting.eGameUI.DropItem, false);

		m_status = eGameStatus.RetryWaitToCloseWait;
	}

	/// <summary>
	/// Runs for one frame: idles the character, reinitializes its settings and starts the close
	/// animation, then waits in RetryWait for OnRetryEffectClosed.
	/// </summary>
	private void RetryWaitToCloseWait()
	{
		m_stage_manager.GetCharacter().PlayRandomIdling();
		m_stage_manager.InitializeCharacterSetting();

		// ゲームの再開演出を見せる
		m_continue_effect.StartCloseAnimation(OnRetryEffectClosed);

		m_status = eGameStatus.RetryWait;
	}

	/// <summary>
	/// After the close animation, the effect object is hidden and the combo count is set to 10. The
	/// wave then restarts from its start production with Continue still on, the stage BGM restarts,
	/// and the drop manager restores its state from before the game over.
	/// </summary>
	private void OnRetryEffectClosed(GameObject obj)
	{
		obj.SetActive(false);

		m_enemy_manager.SetComboCount(10);

		m_status = eGameStatus.WaveStartProductionAction;

		// ステージBGMを再生
		aeSoundManager.GetBGM().Stop();
        m_stage_bgm_handle_id = aeSoundManager.GetBGM().Play(aeSoundFileName.eList.BgmStage);

		m_drop_item_manager.AppryGameOverPreviousState();
	}

	/// <summary>
	/// Creates the result helper before the request so ResultShow can use it, then sends the clear
	/// request with the defeated enemy ID list, HP scaled by 100 and the skill use counts. The
	/// scene waits in ClearRequestWait until OnSuccess arrives with the stage data.
	/// </summary>
	protected void ClearRequestAction()
	{
		// コインなどの結果画面の作成に使用するヘルパを作る
		m_result_helper = new AppResultProductionHelper();

		AppStagePlayHelper.GetInstance().ClearRequest(
			this, m_enemy_manager.GetGenocideIDList(), (int)(m_stage_manager.GetCharacter().GetHpValue() * 100), m_skill_manager.GetSkillUseCountString());
		m_enemy_manager.ResetGenocides();
		m_status = eGameStatus.ClearRequestWait;
	}

	protected void ClearRequestWait()
	{
	}

	/// <summary>
	/// Sends the give-up request with the skill use counts. OnSuccess in GiveUpRequestWait then
	/// changes to the stage select scene.
	/// </summary>
	protected void GiveUpRequestAction()
	{
		AppStagePlayHelper.GetInstance().GiveUpRequest(
			this, m_skill_manager.GetSkillUseCountString());
		m_status = eGameStatus.GiveUpRequestWait;
	}

	protected void GiveUpRequestWait()
	{
	}

	/// <summary>
	/// Sends the continue request and clears the ticket flag right away, so a later continue uses
	/// no ticket unless one is chosen again.
	/// </summary>
	protected void ContinueRequestAction()
	{
		AppStagePlayHelper.GetInstance().ContinueRequest(
			this, m_flag.IsOn((int)eFlag.UseContinueTicket));
		m_flag.Off((int)eFlag.UseContinueTicket);
		m_status = eGameStatus.ContinueRequestWait;
	}

	protected void ContinueRequestWait()
	{
	}

	/// <summary>
	/// AppStageRequestInterface
	/// </summary>
	public void OnSuccess()
	{
		switch(m_status)
		{
			case eGameStatus.GiveUpRequestWait:
				aeSceneManager.GetInstance().ChangeScene("UI_StageSelectScene");
				break;

			case eGameStatus.ContinueRequestWait:
				m_status = eGameStatus.RetryAction;
				break;
		}
	}

	/// <summary>
	/// AppStageRequestInterface
	/// </summary>
	public void OnSuccess(AppUserStageClear stage_data)
	{
		m_status = eGameStatus.ResultProductionAction;
		m_stage_clear_data = stage_data;

		// クリアが成功したならば、現在の集計結果に応じて次の要求するTutorialを作成する（最大3つ想定）
		// チュートリアルが必要な条件を満たしている場合、TutorialHelper経由でチュートリアルを出す
		if (m_flag.IsOn((int)eFlag.TutorialStage))
		{
			TutorialDataHelper.SetShowFlag(
				TutorialDataHelper.eTutorialType.CardLevelUp,
				TutorialDataHelper.eTutorialType.RankUp,
				TutorialDataHelper.eTutorialType.Chest,
				TutorialDataHelper.eTutorialType.Complete
			);
		}

		return;
	}

	/// <summary>
	/// AppStageRequestInterface
	/// </summary>
	public void OnError(string error)
	{
	}

	/// <summary>
	/// Creates the battle UI objects, hands the buttons to the weapon and skill managers, builds a
	/// new status display, and hides everything until the wave flow shows it. It is called at stage
	/// creation and again on retry; the pause window and its callbacks are built only when
	/// m_pause_window is null.
	/// </summary>
	protected virtual void CreateUIObjects()
	{
		aeUIObject bubleButton = m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.BubleButton);
		aeUIObject remindOutButton = m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.RemineOut);
		aeUIObject reloadButton = m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.ReLoad);
		aeUIObject weaponButton = m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.WeaponChange);
		m_game_status = new AppGameStatus(m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus));
		m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.DeadLine);

        aeUIObject aeUIObjectDropItem = m_ui_manager_controller.CreateUIObject(
            AppGameSceneSetting.eGameUI.DropItem);
        
        aeUIObject pauseButton = m_ui_manager_controller.CreateUIObject(
			AppGameSceneSetting.eGameUI.PauseWindow);

		m_weapon_manager.SetSkillButton(bubleButton);
		m_weapon_manager.SetRemineOut(remindOutButton);
		m_weapon_manager.SetReloading(reloadButton);
		m_weapon_manager.SetWeaponChange(weaponButton);

		// Presses on the pause buttons are not taken as bubble input.
		m_buble_manager.SetDontInputOnPressButtons(pauseButton.GetUIComponents<aeUIButtonComponent>());

		m_skill_manager.SetSkillButton(bubleButton);
		m_skill_manager.SetStatusObject(m_game_status.GetUIObject());
		m_weapon_manager.InitializeSettings();
		m_skill_manager.InitializeSettings(m_stage_manager.GetCameraObject().camera);
		m_drop_item_manager.InitializeSettings(aeUIObjectDropItem);

		if (m_pause_window == null)
		{
			m_pause_window = new AppUIPauseWindow();
			m_pause_window.SetPauseLv(AppGameSceneSetting.PAUSE_LEVEL_LIST[7]);
			m_pause_window.InitializeWindow(pauseButton,
				//ポーズ押した時の動作
				(aeUIButtonComponent button_c) =>
				{
					// Pause: saves the status, freezes the weapons, stores the skill status and
					// cancels skill input, then sets the HigherThanUI pause level.
					m_pause_previous_status.Push(m_status);
					m_status = eGameStatus.Pause;
					m_weapon_manager.SetPauseStatus();
					m_skill_manager_pause_previous_status = m_skill_manager.GetStatus();
					m_skill_manager.SetStatus(AppSkillManager.eSkillStatus.SkillNonActive);
					m_skill_manager.InputCancel();

					SetPauseLevelState();
				},
				//ポーズ解除する時の動作
				(aeUIButtonComponent button_c) =>
				{
					// Release restores the saved skill status and the weapon state; the scene
					// status itself comes back in the back callback, which pops the saved status.
					m_skill_manager.SetStatus(m_skill_manager_pause_previous_status);
					m_weapon_manager.SetResumeStatus();
				},
				//戻る時の動作
				(aeUIButtonComponent button_c) =>
				{
					m_status = m_pause_previous_status.Pop();
					SetPauseLevelState();
				},
				//スキップ＆ギブアップ
				()=>
				{
					// Give-up from the pause menu goes through ChangeGameOver with the GiveUp
					// type, then recomputes the pause level for GameoverAction, which is Non.
					ChangeGameOver(AppCharacter.eGameOverType.GiveUp);

					SetPauseLevelState();
				},
				//チュートリアルか
				m_flag.IsOn((int)eFlag.TutorialStage)
			);
			m_pause_window.SetWeaponManagerInterface(m_weapon_manager);
		}

		//生成と同時に消すもの
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.BubleButton, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.CharacterStatus, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.DeadLine, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.RemineOut, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.ReLoad, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.WeaponChange, false);
		m_ui_manager_controller.SetActiveUIObject(
			AppGameSceneSetting.eGameUI.PauseWindow, false);
        m_ui_manager_controller.SetActiveUIObject(
            AppGameSceneSetting.eGameUI.DropItem, false);
	}

	/// <summary>
	/// When the app resumes during play with skill input open, the pause window is opened; every
	/// other status is left as it was.
	/// </summary>
	public override void OnResumed()
	{
		base.OnResumed();

		switch (m_status)
		{
			// 通常
			case eGameStatus.LoadAction:
			case eGameStatus.LoadWait:
			case eGameStatus.StageCreateAction:
			case eGameStatus.StageCreate:
			case eGameStatus.StartProductionAction:
			case eGameStatus.StartProductionWait:
			case eGameStatus.WaveChangeAction:
			case eGameStatus.WaveChange:
			case eGameStatus.WaveStartProductionAction:
			case eGameStatus.WaveStartProductionWait:
			case eGameStatus.WaveStartProductionEndWait:
			case eGameStatus.RouletteStartAction:
			case eGameStatus.RouletteStopWait:
			case eGameStatus.WaitPlayAction:
			case eGameStatus.WaveClearProductionAction:
			case eGameStatus.WaveClearProductionWait:
			case eGameStatus.LastWaveClearProductionWait:
			case eGameStatus.ResultProductionAction:
			case eGameStatus.ResultProductionWait:
			case eGameStatus.GameoverAction:
			case eGameStatus.GameoverCameraWait:
			case eGameStatus.Gameover:
			case eGameStatus.RetryAction:
			case eGameStatus.RetryWait:
			case eGameStatus.RetryWaitToCloseWait:
			case eGameStatus.ResumeSelectAction:
			case eGameStatus.ResumeSelect:
			case eGameStatus.ResumeAction:
			case eGameStatus.Resume:
			case eGameStatus.GameEndAction:
			case eGameStatus.GameEnd:
			case eGameStatus.Pause:
			case eGameStatus.ClearRequestAction:
			case eGameStatus.ClearRequestWait:
			case eGameStatus.GiveUpRequestAction:
			case eGameStatus.GiveUpRequestWait:
			case eGameStatus.ContinueRequestAction:
			case eGameStatus.ContinueRequestWait:
			case eGameStatus.CutInWait:
			case eGameStatus.GameTutorialAction:
			case eGameStatus.GameTutorialWait:
			case eGameStatus.EnemyTutorialWait:
			case eGameStatus.CardLevelUpTutorialEnd:
			case eGameStatus.RankUpTutorialEnd:
			case eGameStatus.DropItemsTutorialEnd:
				break;

			case eGameStatus.WaitPlayWait:
				if (m_skill_manager.GetStatus() == AppSkillManager.eSkillStatus.SkillInputWait)
				{
					m_pause_window.SetPause();
				}
				break;
		}
	}

	/// <summary>
	/// Tears down in this order: the sprites, the production effects, the pause window's task and
	/// the seven manager tasks, then the windows, flags and status display. m_pause_window and
	/// m_game_status must be non-null when this runs.
	/// </summary>
	public override void EndExecution()
	{
		aeAnimationSpriteManager.Delete();
		m_stage_clear_data = null;

		m_continue_effect.Dispose();
		m_continue_effect = null;
		m_wave_start_production.Dispose();
		m_wave_start_production = null;

        aeObjectTaskManager.GetInstance().UnRegist(m_pause_window.GetTaskId());
		aeObjectTaskManager.GetInstance().UnRegist(m_stage_manager.GetTaskId());
		aeObjectTaskManager.GetInstance().UnRegist(m_weapon_manager.GetTaskId());
		aeObjectTaskManager.GetInstance().UnRegist(m_buble_manager.GetTaskId());
		aeObjectTaskManager.GetInstance().UnRegist(m_skill_manager.GetTaskId());
		aeObjectTaskManager.GetInstance().UnRegist(m_enemy_manager.GetTaskId());
		aeObjectTaskManager.GetInstance().UnRegist(m_ui_manager_controller.GetTaskId());
        aeObjectTaskManager.GetInstance().UnRegist(m_drop_item_manager.GetTaskId());

		m_actions = null;

		m_result_helper = null;

		m_tutorial_list = null;
		m_stage_clear_data = null;
		m_game_over_window.Dispose();
		m_game_over_window = null;

		m_pause_window = null;
		m_flag = null;

		m_game_status.Dispose();
		m_game_status = null;

		m_pause_previous_status = null;
	}

	/// <summary>
	/// Maps the current status to the task manager's pause level: Pause sets HigherThanUI,
	/// CutInWait sets HigherThanBackGround, and the listed flow statuses clear it to Non. Statuses
	/// that are not listed, such as the tutorial states or WaveStartProductionEndWait, leave the
	/// level unchanged.
	/// </summary>
	private void SetPauseLevelState()
	{
		switch (m_status)
		{
			case eGameStatus.LoadAction:
			case eGameStatus.LoadWait:
			case eGameStatus.StageCreateAction:
			case eGameStatus.StageCreate:
			case eGameStatus.StartProductionAction:
			case eGameStatus.StartProductionWait:
			case eGameStatus.WaveChangeAction:
			case eGameStatus.WaveChange:
			case eGameStatus.WaveStartProductionAction:
			case eGameStatus.WaveStartProductionWait:
			case eGameStatus.RouletteStopWait:
			case eGameStatus.WaitPlayAction:
			case eGameStatus.WaitPlayWait:
			case eGameStatus.WaveClearProductionAction:
			case eGameStatus.WaveClearProductionWait:
			case eGameStatus.LastWaveClearProductionWait:
			case eGameStatus.ResultProductionAction:
			case eGameStatus.ResultProductionWait:
			case eGameStatus.GameoverAction:
			case eGameStatus.GameoverCameraWait:
			case eGameStatus.Gameover:
			case eGameStatus.RetryAction:
			case eGameStatus.RetryWait:
			case eGameStatus.ResumeSelectAction:
			case eGameStatus.ResumeSelect:
			case eGameStatus.ResumeAction:
			case eGameStatus.Resume:
			case eGameStatus.GameEndAction:
			case eGameStatus.GameEnd:
			case eGameStatus.ClearRequestAction:
			case eGameStatus.ClearRequestWait:
			case eGameStatus.GiveUpRequestAction:
			case eGameStatus.GiveUpRequestWait:
			case eGameStatus.ContinueRequestAction:
			case eGameStatus.ContinueRequestWait:

				aeObjectTaskManager.GetInstance().SetPause(aeObjectTaskManager.ePauseLevel.Non);

				break;

			case eGameStatus.Pause:

				aeObjectTaskManager.GetInstance().SetPause(aeObjectTaskManager.ePauseLevel.HigherThanUI);
				break;

			case eGameStatus.CutInWait:

				aeObjectTaskManager.GetInstance().SetPause(aeObjectTaskManager.ePauseLevel.HigherThanBackGround);

				break;
		}

	}
}

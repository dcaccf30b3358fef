/*
 * Builds and drives the stage scene: a background model, a character model and a camera rig.
 * Initialize registers the background and character as their own tasks and picks the start camera
 * clip. LoadInitializeProcess reads the active stage and the user stage waves and decides whether
 * weekly costume data replaces the stage defaults, then starts creating the background and
 * character. LoadExecution waits each frame for the background, then the character, then any open
 * costume error popup, before it calls LoadCompleted. CreateStage then builds the camera, and the
 * camera methods set the CameraMoving bit, which their callbacks or Execution clear again.
 */
using UnityEngine;
using aeUnityEngine;
using System;
using Balaso;
using aeJson;

public class AppStageManager : aeObjectTask {

	protected const string BG_ASSET_BUNDLE_PATH = "Model/BG/";

	protected const string CAMERA_ANIMATION_FIRST = "CAM_MOT_200";
	protected const string CAMERA_ANIMATION_SECOND = "CAM_MOT_201";
	protected const string CAMERA_ANIMATION_GAME_OVER = "CAM_MOT_300";
	protected const string CAMERA_PREFAB_PATH = "Camera/Prefab/Cam_Prefab";
	protected const string CAMERA_OBJECT_NAME = "Locator_Camera";
	/// <summary>
	/// Start clips; Initialize picks one by index into this array.
	/// </summary>
	protected static readonly string[] CAMERA_ANIMATION_START_NAMES = {
		"Cam_MOT_0",
		"Cam_MOT_1",
		"Cam_MOT_2"
	};

	protected GameObject m_game_object;
	protected AppBackGroundModel m_bg_model;
	protected AppCharacter m_character;
	
	protected GameObject m_character_body_prefab;
	protected GameObject m_character_hair_prefab;
	protected GameObject m_character_shadow_prefab;
	protected GameObject m_back_ground_prefab;
	protected GameObject m_camera_prefab;
	protected GameObject m_camera_object;
	protected GameObject m_locator_camera;
	/// <summary>
	/// Waves from the user stage, indexed by zero-based wave number in the wave and camera methods
	/// below.
	/// </summary>
	protected AppMasterStageWave[] m_wave_data;
	protected AppCameraAnimation m_camera_animation;
	protected AppMasterStage m_stage_data;
	/// <summary>
	/// Time zone chosen in LoadInitializeProcess; it drives the camera tone curve and the
	/// SetTimeZone overload without arguments.
	/// </summary>
	eTimeZone m_stage_bg_color;
	public static readonly Vector3 WAVE_PLAY_CAMERA_POSITION = new Vector3(0.0f, 23.0f, 38.0f);
	/// <summary>
	/// Static, so it outlives each manager; -1 means no clip has been picked yet.
	/// </summary>
	private static int m_start_camera_animation = -1;
	protected readonly Vector3 START_CAMERA_POSITION = new Vector3(0, 18, 50);	// スタート時のカメラの初期位置(及び初期戦闘エリアに遷移する際のカメラ位置)
	protected readonly Vector3 START_CAMERA_ANGLE = new Vector3(0, 180, 0);		// スタート時のカメラの初期角度(及び初期戦闘エリアに遷移する際のカメラ角度)
	protected readonly Vector3 RESULT_CAMERA_POSITION = new Vector3(0, 27, 41);	// リザルト時のカメラ位置
	protected readonly Vector3 RESULT_CAMERA_ANGLE = new Vector3(6, 180, 0);		// リザルト時のカメラ角度
	protected readonly Vector3 GAME_OVER_CAMERA_POSITION = new Vector3(0.0f, 19, 51);	// ゲームオーバー時にシーン遷移してくる時のカメラの初期位置
	protected readonly Vector3 GAME_OVER_CAMERA_ANGLE = new Vector3(0, 180, 0);		// ゲームオーバー時にシーン遷移してくる時のカメラの初期角度

	protected aeFlag m_flag = new aeFlag();
	/// <summary>
	/// Values are bit indices into m_flag.
	/// </summary>
	protected enum eFlag
	{
		StageLoadEnd = 0,
		CharacterDownloadEnd = 1,
		CreateEnd = 2,
		CameraMoving = 3,
		StartCameraMoved = 4,
		/// <summary>
		/// On while the costume error popup is open; LoadExecution holds the load until its close
		/// callback clears it.
		/// </summary>
		WeekSlotErrot = 5,
	}

	//システム
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Initialize() {

		base.Initialize();
		
		//ゲームオブジェクト作成
		m_game_object = aeGameObject.Create("__AppStageObject");
		
		//モデル初期化
		m_bg_model = new AppBackGroundModel();
		// The background and character run as separate tasks, registered at the current task
		// count.
		aeObjectTaskManager.GetInstance().RegistTask(m_bg_model, aeObjectTaskManager.GetInstance().GetNowTaskCount());
		
		//キャラモデル
		m_character = new AppCharacter();
		aeObjectTaskManager.GetInstance().RegistTask(m_character, aeObjectTaskManager.GetInstance().GetNowTaskCount());
		
		m_camera_object = null;

		// Redraws until the index differs from the one used last time, so consecutive stages never
		// start with the same clip; on first use -1 matches no index, so the first draw is kept.
		int current = m_start_camera_animation;
		do {
			current = aeRandom.Range(0, CAMERA_ANIMATION_START_NAMES.Length);
		} while(current == m_start_camera_animation);
		m_start_camera_animation = current;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Execution() {
		// CameraMoving is cleared here only after the start clip has finished and set
		// StartCameraMoved, and then only once the MoveTarget motion has ended; the && order means
		// IsMoving is not called before that.
		if(m_flag.IsOn((int)eFlag.CameraMoving)
			&& m_flag.IsOn((int)eFlag.StartCameraMoved)
			&& !m_camera_animation.IsMoving()) {
			m_flag.Off((int)eFlag.CameraMoving);
		}
	}
	
	//ロード時だけ使う処理
	////////////////////////////////////////////////////////////////////////////////////////
	public override void LoadInitializeProcess() {
		base.LoadInitializeProcess();
		m_camera_prefab = aeResource.Load<GameObject>(CAMERA_PREFAB_PATH);
		// On failure this returns before stage data is read, so no background or character is
		// requested.
		if(!m_camera_prefab) {
			aeDebug.Log("カメラの読込に失敗しました。");
			return;
		}

		m_stage_data = AppStageSelectHelper.GetInstance().GetActiveData();
		AppUserStage stage = AppStagePlayHelper.GetInstance().GetStageData();
		// Without stage data from a start response, nothing is created either.
		if(stage != null) {
			m_wave_data = stage.GetWaves();
			AppMasterArea master = AppAreaDataHelper.GetInstance().GetAreaDataFromID(AppAreaDataHelper.GetInstance().GetActiveChapterID());
			string[] attachments = null;
			{
				string gcv_body, gcv_hair, gcv_locate;
				string gcv_bg_asset;
				Vector3 locate;
				Vector3 angle;
				DateTime now = AppMasterConfig.GetServerTime();
				DayOfWeek day = now.DayOfWeek;
				AppWeeklyCostumeHelper helper = AppWeeklyCostumeHelper.GetInstance();
				bool gcv_use = false;
				// Costume data applies only to a weekly event area that the helper marks active
				// for the current server weekday; if that day is locked, the error bit is set and
				// the popup's close callback clears it, releasing the load.
				if(master.GetEventType() == AppEventType.eEventType.WeeklyEvent && helper.IsActive(day)) {
					if(helper.CheckUnlockStatus(day)) {
						gcv_use = true;
					}else{
						m_flag.On((int)eFlag.WeekSlotErrot);
						helper.ShowLoadErrorPopup(
							"きせかえデータに\nエラーが発生しました。 \nデフォルト状態でプレイします。",
							() => {
							m_flag.Off((int)eFlag.WeekSlotErrot);
							});
					}
				}

				if(gcv_use) {
					AppGCVMasterItem[] items = AppGCVMasterData.GetInstance().GetItemList();
					AppGCVMasterItem model;
					// Each slot falls back to the stage default when its id is not found in the
					// costume item list.
					model  = GetModelNameFromGCVData(items, helper.GetHairStyleID(day));
					gcv_hair = (model != null)? model.GetDataID() : m_stage_data.GetCharaHairModelId();

					model  = GetModelNameFromGCVData(items, helper.GetCostumeID(day));
					gcv_body = (model != null)? model.GetDataID() : m_stage_data.GetCharaModelId();

					model  = GetModelNameFromGCVData(items, helper.GetCharaTypeID(day));
					gcv_locate = (model != null)? model.GetDataID() : m_stage_data.GetCharaType();
					
					int gcv_bg_id = helper.GetBGID(day);
					AppGCVMasterItem item_bg = Array.Find(items, (serch) => {
						return serch.GetItemID() == gcv_bg_id;
					});
					AppGCVMasterBG param_bg = AppGCVMasterData.GetInstance().GetBGData(gcv_bg_id);
					
					// The costume background needs both its item and its parameters; if either is
					// missing, asset, time zone, position and angle all come from the stage.
					if(item_bg != null && param_bg != null) {
						gcv_bg_asset = item_bg.GetDataID();
						m_stage_bg_color = helper.GetTimeZone(day);
						locate	= param_bg.GetPosition();
						angle	= param_bg.GetAngle();
					}else{
						gcv_bg_asset = m_stage_data.GetBGModelId();
						m_stage_bg_color = (eTimeZone)m_stage_data.GetBGColor();
						locate = m_stage_data.GetPosition();
						angle = new Vector3(0.0f, m_stage_data.GetAngleY(), 0.0f);
					}
					int[] attachments_ids = helper.GetAttachmentList(day);
					if(attachments_ids != null) {
						// Unknown attachment ids map to empty strings, so the result has one entry
						// per id.
						attachments = Array.ConvertAll(attachments_ids, (input) => {
							AppGCVMasterItem gcv_item = GetModelNameFromGCVData(items, input);
							return gcv_item != null? gcv_item.GetDataID() : string.Empty;
						});
					}
				}else{
					gcv_hair = m_stage_data.GetCharaHairModelId();
					gcv_body = m_stage_data.GetCharaModelId();
					gcv_locate = m_stage_data.GetCharaType();

					gcv_bg_asset = m_stage_data.GetBGModelId();
					m_stage_bg_color = (eTimeZone)m_stage_data.GetBGColor();
					locate = m_stage_data.GetPosition();
					angle = new Vector3(0, m_stage_data.GetAngleY(), 0);

					// The non-costume path marks today's weekday active in the helper and saves
					// the setting.
					helper.SetActive(day, true);
					helper.SaveSetting();
				}
				m_bg_model.CreateBG(gcv_bg_asset, m_stage_bg_color, locate, angle);
				// Attachments are applied in the creation callback, once the character model
				// exists.
				m_character.CreateCharacter(gcv_body, gcv_hair, gcv_locate, m_stage_bg_color, (model) => {
					if(attachments != null) {
						for(int i = 0; i < attachments.Length; ++i) {
							m_character.SetAttachment(m_stage_bg_color, attachments[i]);
						}
					}
				});
			}
		}
	}

	private AppGCVMasterItem GetModelNameFromGCVData(AppGCVMasterItem[] items, int id) {
		// Returns null when no item has the id, as Array.Find does for reference types.
		return Array.Find(items, (serch) => {
			return serch.GetItemID() == id;
		});
	}
	
	//ロード実行
	////////////////////////////////////////////////////////////////////////////////////////
	public override void LoadExecution() {
		
		base.LoadExecution();
		//ベースの描画
		if(!m_flag.IsOn((int)eFlag.StageLoadEnd)
		&&m_bg_model.IsCreate()) {
			m_flag.On((int)eFlag.StageLoadEnd);
		}else if(!m_flag.IsOn((int)eFlag.StageLoadEnd)) return;
		
		//背景で使用したカメラ位置を使用するため、登場キャラクター情報はベースのロード後から
		if(!m_flag.IsOn((int)eFlag.CharacterDownloadEnd)
		&&m_character.IsCreate()) {
			m_flag.On((int)eFlag.CharacterDownloadEnd);
		}else if(!m_flag.IsOn((int)eFlag.CharacterDownloadEnd)) return;

		// An open costume error popup holds the load here until it is closed.
		if(m_flag.IsOn((int)eFlag.WeekSlotErrot)){
			return;
		}

		LoadCompleted();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void CreateStage() {
		// Run after loading; places the camera at the start pose and sets CreateEnd for
		// IsStageCreateEnd.
		CreateCamera(m_camera_prefab, START_CAMERA_POSITION, START_CAMERA_ANGLE);
		//ロード完了
		m_flag.On((int)eFlag.CreateEnd);
	}

	public GameObject CreateDefaultCamera() {
		// Loads the prefab itself when LoadInitializeProcess has not done so.
		if(m_camera_prefab == null) {
			m_camera_prefab = aeResource.Load<GameObject>(CAMERA_PREFAB_PATH);
		}
		CreateCamera(m_camera_prefab, START_CAMERA_POSITION, START_CAMERA_ANGLE);
		return m_locator_camera;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public bool IsStageCreateEnd() {
		// Returns false after Dispose, which nulls m_flag.
		return m_flag != null ? m_flag.IsOn((int)eFlag.CreateEnd) : false;
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void ChangeBG(int id) {
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void DeleteBG() {
		m_bg_model.Delete();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void DeleteCharacter() {
		m_character.Delete();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void DeleteStage() {
		DeleteBG();
		DeleteCharacter();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public AppBackGroundModel GetBG() {
		return m_bg_model;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public AppCharacter GetCharacter() {
		return m_character;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void InitializeCharacterSetting() {
		m_character.SetLookTarget(m_locator_camera.transform);
		m_character.SetHeadLookEnable(true);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public GameObject GetParentCameraObject() {
		return m_camera_object;
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public GameObject GetCameraObject() {
		return m_locator_camera;
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public bool IsContainsBoss(int wave_num) {
		// wave_num is a zero-based array index; a value outside the waves throws.
		return m_wave_data[wave_num].GetWaveType() == AppMasterStageWave.eWaveType.BossWave;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public int GetAllWaveCount() {
		return m_wave_data.Length;
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public int GetWaveID(int wave_num) {
		return m_wave_data[wave_num].GetWaveId();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public bool IsCameraMoving() {
		return m_flag.IsOn((int)eFlag.CameraMoving);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Release() {
		base.Release();
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public override void Dispose() {
		base.Dispose();
		
		if(m_bg_model != null) {
			// Each model is removed from the task manager it was registered with in Initialize.
			m_bg_model.UnRegistFromManager();
			m_bg_model = null;
		}
		
		if(m_character != null) {
			m_character.UnRegistFromManager();
			m_character = null;
		}
		
		if(m_camera_object != null) {
			aeGameObject.Delete(m_camera_object);
			m_camera_object = null;
		}
		m_locator_camera = null;
		
		m_camera_animation = null;
		
		m_stage_data = null;
		m_flag = null;
		m_wave_data = null;
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void PlayCameraAnimation(int wave_id) {
		// Wave ids past the last wave are ignored and CameraMoving stays as it was.
		if(wave_id < m_wave_data.Length) {
			m_camera_animation.MoveTarget(
				m_wave_data[wave_id].GetPosition(),
				m_wave_data[wave_id].GetAngle(),
				m_character.GetCenterPosition());
			m_flag.On((int)eFlag.CameraMoving);
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void PlayStartCameraAnimation() {
		// The clip plays on the parent camera object; when it ends, the callback sets
		// StartCameraMoved and snaps the locator to the wave play pose, after which Execution
		// handles later moves.
		AppCameraAnimationHelper.PlayMayaAnimation(
			m_camera_object,
			CAMERA_ANIMATION_START_NAMES[m_start_camera_animation],
			delegate(GameObject obj) {
				if(obj != null) {
					m_flag.Off((int)eFlag.CameraMoving);
					m_flag.On((int)eFlag.StartCameraMoved);
					m_locator_camera.transform.eulerAngles = START_CAMERA_ANGLE;
					m_locator_camera.transform.position = WAVE_PLAY_CAMERA_POSITION;
				}
			}
		);
		// Set right after starting, so it stays on until the end callback runs.
		m_flag.On((int)eFlag.CameraMoving);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////
	public void PlayCameraAnimationResult() {
		m_camera_animation.MoveTarget(
			RESULT_CAMERA_POSITION,
			RESULT_CAMERA_ANGLE,
			m_character.GetCenterPosition());
		m_flag.On((int)eFlag.CameraMoving);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void PlayCameraAnimationGameOver() {
		m_camera_animation.MoveTarget(
			GAME_OVER_CAMERA_POSITION,
			GAME_OVER_CAMERA_ANGLE,
			m_character.GetCenterPosition());
		m_flag.On((int)eFlag.CameraMoving);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public virtual void SetTimeZone() {
		SetTimeZone(m_stage_bg_color);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void SetTimeZone(eTimeZone time_zone) {
		m_character.SetTimeZone(time_zone);
		m_bg_model.SetTimeZone(time_zone);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////////////

	////////////////////////////////////////////////////////////////////////////////////////
	protected void CreateCamera(GameObject prefab, Vector3 pos, Vector3 angle) {
		//ゲームオブジェクトの作成
		if(!m_camera_object) {
			// The camera object is made once and reused; later calls only reset the locator pose
			// and add missing components.
			m_camera_object = aeGameObject.Copy<GameObject>(prefab);
		}

		m_locator_camera = aeGameObject.GetObjectChild(m_camera_object, CAMERA_OBJECT_NAME);
		// Uses the time zone chosen in LoadInitializeProcess, so that must have run for the stage
		// colour to apply.
		AppTimeZoneHelper.SetToneCurve(m_stage_bg_color, m_locator_camera);
		aeGameObject.AddChild(m_game_object, m_camera_object);
		m_locator_camera.transform.position = pos;
		m_locator_camera.transform.eulerAngles = angle;
		if(m_locator_camera.GetComponent<AppCameraHide>()) {
			m_locator_camera.GetComponent<AppCameraHide>().SetHideObjects();
		}

		//UIカメラと連動するカメラコンポーネントを追加
		if(!m_locator_camera.GetComponent<aeCamera3DComponent>()) {
			m_locator_camera.AddComponent<aeCamera3DComponent>();
		}

		if(m_camera_animation == null) {
			m_camera_animation = aeGameObject.GetComponent<AppCameraAnimation>(m_locator_camera);
			if(m_camera_animation == null) {
				m_camera_animation = aeGameObject.AddComponent<AppCameraAnimation>(m_locator_camera);
			}
		}
		if(m_locator_camera.GetComponent<AppMayaCameraAnimation>() == null) {
			m_locator_camera.AddComponent<AppMayaCameraAnimation>();
		}

		if(m_camera_object.animation == null) {
			aeGameObject.AddComponent<Animation>(m_camera_object);
		}

		// Clears the Enemy and Buble layer bits so this camera does not draw them; & 31 keeps the
		// shift in 0 to 31, and a missing layer (NameToLayer gives -1) becomes 31, clearing bit
		// 31.
		m_locator_camera.camera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Enemy") & 31));
		m_locator_camera.camera.cullingMask &= ~(1 << (LayerMask.NameToLayer("Buble") & 31));
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void ResetStage() {
		// A running animation is stopped first, so it cannot move the camera after the reset.
		if(m_flag.IsOn((int)eFlag.CameraMoving)) {
			StopCameraAnimation();
		}
		ResetCameraPosition();
		m_character.ResetWithOutWet();
		m_character.SetLookTarget(m_locator_camera.transform);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void SetWaveCameraPositionImmidate(int wave_num) {
		// Wave 0 uses the fixed pose that the start clip ends on; later waves use their own camera
		// data.
		if(wave_num == 0) {
			m_locator_camera.transform.position = WAVE_PLAY_CAMERA_POSITION;
			m_locator_camera.transform.eulerAngles = START_CAMERA_ANGLE;
		}else{
			m_locator_camera.transform.position = m_wave_data[wave_num].GetPosition();
			m_locator_camera.transform.eulerAngles = m_wave_data[wave_num].GetAngle();
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void ResetCameraPosition() {
		// Does nothing before CreateCamera has made the locator.
		if(m_locator_camera == null) {
			return;
		}
		m_locator_camera.transform.position = START_CAMERA_POSITION;
		m_locator_camera.transform.eulerAngles = START_CAMERA_ANGLE;
		AppMayaCameraAnimation param = aeGameObject.GetComponent<AppMayaCameraAnimation>(m_locator_camera);
		// Puts the Maya camera component back into its Wait state.
		param.SetCameraStatus(AppMayaCameraAnimation.eCameraStatus.Wait);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void StartGameOverCameraAnimation() {
		AppCameraAnimationHelper.PlayMayaAnimation(
			m_camera_object,
			CAMERA_ANIMATION_GAME_OVER,
			delegate(GameObject obj) {
				// The m_flag null check lets the callback arrive after Dispose without touching
				// flags.
				if(obj != null && m_flag != null) {
					m_flag.Off((int)eFlag.CameraMoving);
				}
			}
		);
		m_flag.On((int)eFlag.CameraMoving);
	}

	public void StartResultCameraAnimation() {
		AppCameraAnimationHelper.PlayMayaAnimation(
			m_camera_object,
			CAMERA_ANIMATION_FIRST,
			delegate(GameObject obj) {
				if(obj != null && m_flag != null) {
					m_flag.Off((int)eFlag.CameraMoving);
				}
			}
		);
		m_flag.On((int)eFlag.CameraMoving);
	}

	public void StartResultCameraAnimationSecond() {
		AppCameraAnimationHelper.PlayMayaAnimation(
			m_camera_object,
			CAMERA_ANIMATION_SECOND,
			delegate(GameObject obj) {
				if(obj != null && m_flag != null) {
					m_flag.Off((int)eFlag.CameraMoving);
				}
			}
		);
		m_flag.On((int)eFlag.CameraMoving);
	}

	////////////////////////////////////////////////////////////////////////////////////////
	public void StopCameraAnimation() {
		// Stops both the Maya clip on the parent object and any MoveTarget motion, then clears the
		// moving bit.
		if(m_camera_object.animation != null
			&& m_camera_object.animation.isPlaying) {
			m_camera_object.animation.Stop();
		}

		if(m_camera_animation != null
			&& m_camera_animation.IsMoving()) {
			m_camera_animation.StopAnimation();
		}
		m_flag.Off((int)eFlag.CameraMoving);
	}
}

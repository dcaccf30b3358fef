/*
 * Runs a model viewer scene as an object task. All setup waits for the voice bundle download, then
 * clones the camera, builds the background and a character task, and moves the 2D UI layer.
 * LoadExecution moves through three stages using m_is_download_voicebundle, m_download_check and
 * m_loaded before it calls LoadCompleted. Execution handles touches and debug keys only while
 * m_loaded is true. Each time ChangeCharacter runs, it clears m_loaded until the new character
 * reports it is built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppViewer : aeObjectTask
{
	public delegate void Callback();

	/// <summary>
	/// These folders are used only when asset bundles are off. Each one is prefixed with the
	/// platform name and "/", so the background folder becomes "&lt;platform&gt;/Model/BG/".
	/// </summary>
	private const string BG_PATH				= "Model/BG/";
	private const string CHARACTER_BODY_PATH	= "Model/Character/Body/";
	private const string CHARACTER_HAIR_PATH	= "Model/Character/Hair/";

	AppViewerSceneSetting	m_setting	= null;			//設定クラス

	GameObject				m_camera_object		= null;
	AppBackGroundModel		m_background		= null;
	AppCharacter			m_character			= null;
	int						m_character_task_id = 0;
	GameObject				m_ui_camera_object	= null;

	/// <summary>
	/// These three flags stage the load in order: the voice bundle has arrived, both models have
	/// been seen as created, and input and commands may run.
	/// </summary>
	bool					m_is_download_voicebundle	= false;
	bool					m_download_check	= false;
	bool					m_loaded			= false;

	//----------------------------------------------------
	// 初期化
	//----------------------------------------------------
	public override void	Initialize()
	{
		base.Initialize();

		// 設定ファイル読み込み
		m_setting	= aeGameObject.GetObject( "ViewerSetting" ).GetComponent< AppViewerSceneSetting >();
		// Forcing this to true makes ChangeBG and ChangeCharacter take the key-name asset bundle
		// branch rather than loading prefabs from folders.
		m_setting.m_UseAssetBundle	= true;

		// ボイスリソースを前回ロードできるのは一回だけなので、専用のロード処理を作る
		AppSoundAsset.DownloadVoiceBundle( () =>
		{
			// All scene setup below runs only inside this completion callback. Until then
			// LoadExecution returns at its first check and the camera, models and UI camera stay
			// null.
			m_is_download_voicebundle	= true;
			// Cleared so that LoadExecution waits again for both models to report creation.
			m_download_check			= false;

			// カメラ設定
			if ( m_setting.m_Camera )
			{
				// The copy stays inactive until LoadExecution finishes. It sits at (0, 18, 50)
				// with a 180° yaw, so it looks along -Z back toward the origin.
				m_camera_object	= aeGameObject.Copy< GameObject >( m_setting.m_Camera.gameObject );
				m_camera_object.SetActive( false );
				m_camera_object.name	= "Locator_Camera";
				m_camera_object.transform.position		= new Vector3(0.0f, 18.0f, 50.0f);
				m_camera_object.transform.eulerAngles	= new Vector3(0.0f, 180.0f, 0.0f);
			}
			else
			{
				aeDebug.Error( "カメラが設定されていません" );
			}

			// 背景の設定
			if( m_setting.m_BackGroundData != null )
			{
				// The background object exists only when background data is set. It loads entry 0
				// in daytime.
				m_background	= new AppBackGroundModel();

				if ( m_setting.m_BackGroundData[0] != null )
				{
					ChangeBG( eTimeZone.DayTime, 0 );
				}
				else
				{
					aeDebug.Error( "背景モデルが設定されていません" );
				}
			}
			else
			{
				aeDebug.Error( "背景データが設定されていません" );
			}

			// キャラクターの設定
			m_character				= new AppCharacter();
			// Registering the character makes the task manager drive it. The id is kept so Release
			// can unregister it.
			m_character_task_id		= aeObjectTaskManager.GetInstance().RegistTask( m_character );

			if( m_setting.m_CharacterBody != null && m_setting.m_CharacterHair != null )
			{
				// Builds the default body and hair by index. This clears m_loaded until the
				// character callback sets it again.
				ChangeCharacter( eTimeZone.DayTime, m_setting.m_DefaultBody, m_setting.m_DefaultHair );
			}
			else
			{
				aeDebug.Error( "キャラクターが設定されていません" );
			}

			// 2Dカメラを移動させる
			long	layer_id	= aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
			// Moves the registered UI root 1000 units down the y axis.
			aeLayerManager.SetRootPosition( layer_id, -Vector3.up * 1000.0f );

			// Looked up by name. Key P parents test effects to this object.
			m_ui_camera_object	= GameObject.Find( "__aeCamera2D" );
		} );
	}

	//----------------------------------------------------
	// ロード実行
	//----------------------------------------------------
	public override void	LoadExecution()
	{
		// Stage 1: nothing happens until the voice bundle callback has built the scene.
		if ( !m_is_download_voicebundle )
			return;

		// Stage 3 runs on the call after both models were seen as created. It shows the camera,
		// allows input and calls LoadCompleted.
		if ( m_download_check )
		{
			m_camera_object.SetActive( true );
			m_loaded	= true;

			LoadCompleted();
		}
		else
		{
			// Stage 2: polls every call until both the character and the background report
			// creation.
			if ( m_character.IsCreate() && m_background.IsCreate() )
			{
				m_download_check	= true;
			}
		}
	}

	//----------------------------------------------------
	// 実行
	//----------------------------------------------------
	public override void		Execution()
	{
		// Also stops input while ChangeCharacter is rebuilding the character.
		if ( !m_loaded )
			return;

		// タッチ判定
		if( Input.GetMouseButtonDown(0) )
		{
			Ray			ray	= m_camera_object.camera.ScreenPointToRay( Input.mousePosition );
			RaycastHit	hit;

			// Casts up to 100 units against the HitBox layer only. The collider's tag tells the
			// character which body area was touched.
			if( Physics.Raycast(ray, out hit, 100.0f, 1 << LayerMask.NameToLayer("HitBox")) )
			{
				m_character.PlayCharacterReactionWithPlace( hit.collider.tag, hit.point );
				m_character.WetCharacter( hit.collider.tag, hit.point );

				// エフェクト再生
				aeEffectManager.Regist( aeEffectFileName.eList.SplashA, hit.point, Vector3.zero, Vector3.one );
				aeSoundManager.GetSE().Play( aeSoundFileName.eList.SeSplash );
			}
		}

		// モデルの透過テスト
		if( Input.GetKeyDown( KeyCode.A ) )
		{
			// Key A applies the alpha from the settings. Key P plays an effect, and key N
			// downloads a model and builds it with face animation.
			m_character.SetCharacterModelAlpha( m_setting.m_character_alpha );
		}

		// エフェクトの再生テスト
		if( Input.GetKeyDown( KeyCode.P ) )
		{
			AppAssetEffectManager.Regist( "ADV_MOD_EF0", m_ui_camera_object );
		}

		// モデルの再生テスト
		if( Input.GetKeyDown( KeyCode.N ) )
		{
			AppModelAsset.DownloadAndCacheModel( eModelAssetType.Etc, "M0_MOD_0", ( AssetBundle bundle ) => {
				AppFaceAnimationModel	model		= new AppFaceAnimationModel();
				AppModelAssetData		asset_data	= AppModelAsset.GetModel( eModelAssetType.Etc, "M0_MOD_0" );

				model.CreateFaceAnimationModel( asset_data.PREFAB, "Etc", asset_data.DEFAULT_IDLING );
			} );
		}
	}

	/**
	* @brief	背景切替
	* @param	time_zone	時間帯
	*/
	public void		ChangeBG( eTimeZone time_zone, int select_id )
	{
		// select_id must be a valid index into the background data.
		AppViewerSceneSetting.BGData	background_data	= m_setting.m_BackGroundData[ select_id ];

		if( m_setting.m_UseAssetBundle )
		{
			// The bundle load finishes later, so the camera's hide objects are updated in the
			// callback. The prefab branch below builds right away, so it sets the time zone and
			// updates the camera inline.
			m_background.CreateBG(
				background_data.prefab.KeyName,
				time_zone,
				background_data.position,
				background_data.angle,
				() =>
				{
					// 背景モデルのデータをカメラに送る
					m_camera_object.GetComponent< AppCameraHide >().SetHideObjects();
				}
			);
		}
		else
		{
			m_background.CreateBG(
				CreateModelData( background_data.prefab.GetPrefab(m_setting.m_Platform.ToString() + "/" + BG_PATH), null, true ),
				background_data.position,
				background_data.angle
				);

			// 時間帯を設定する
			m_background.SetTimeZone( time_zone );

			// 背景モデルのデータをカメラに送る
			m_camera_object.GetComponent< AppCameraHide >().SetHideObjects();
		}
	}

	/**
	* @brief	キャラクター切り替え
	* @param	time_zone	変更時間帯
	* @param	body_id		変更ボディ
	* @param	hair_id		変更髪型
	*/
	public void		ChangeCharacter( eTimeZone time_zone, int body_id, int hair_id )
	{
		// Blocks Execution until the creation callback runs. That callback also points the
		// character's gaze at the camera.
		m_loaded	= false;

		// キャラクターを作る
		if( m_setting.m_UseAssetBundle )
		{
			m_character.CreateCharacter(
				m_setting.m_CharacterBody[body_id].KeyName,
				m_setting.m_CharacterHair[hair_id].KeyName,
				string.Empty,
				time_zone,
				( AppAnimationModel instance ) =>
				{
					SetLookTargetEnable( true );
					m_loaded	= true;
				}
			);
		}
		else
		{
			// Only the body gets an idling motion and time zone colour data. The hair gets
			// neither.
			AppModelAssetData	body_data	= CreateModelData( m_setting.m_CharacterBody[body_id].GetPrefab(m_setting.m_Platform.ToString() + "/" + CHARACTER_BODY_PATH), "C0_MOT_0", true );
			AppModelAssetData	hair_data	= CreateModelData( m_setting.m_CharacterHair[hair_id].GetPrefab(m_setting.m_Platform.ToString() + "/" + CHARACTER_HAIR_PATH), null, false );

			m_character.CreateCharacter(
				body_data,
				hair_data,
				string.Empty,
				time_zone,
				( AppAnimationModel instance ) =>
				{
					SetLookTargetEnable( true );
					m_loaded	= true;
				}
			);
		}
	}

	/*
	* @brief	キャラクター濡れ度を更新する
	* @param	wet_scale	濡れ度の位置(0.0f〜1.0f)	
	*/
	public void		WetUpdate( float wet_scale )
	{
		m_character.SetWetValue( wet_scale );
	}

	/*
	* @brief	勝利を判定（再生）する
	* @param	hp	HP量
	*/
	public void 	PlayWaveMotion( int hp )
	{
		m_character.PlayWaveMotion( hp, null );
	}

	/*
	* @brief	勝利を確定（再生）する
	* @param	hp		HP量
	* @param	wet		濡れ度
	*/
	public void 	PlayWinMotion( int hp, int wet )
	{
		m_character.PlayWinMotion( hp, wet, null	);
	}

	/*
	* @brief	敗北モーションを再生する
	*/
	public void 	PlayGameOverMotion()
	{
		m_character.PlayGameoverMotion( AppCharacter.eGameOverType.Lose );
	}

	/*
	* @brief	ダメージモーションを再生する
	* @param	damage	ダメージ量
	*/
	public void 	PlayDamageMotion( int damage )
	{
		m_character.PlayDamageMotion( damage );
	}

	/*
	* @brief	仮の濡れ度を保存する
	*/
	public void 	SaveWetData()
	{
		m_character.SaveTemporaryWetData();
	}

	/*
	 * @brief	仮の濡れ度を戻す
	 */
	public void 	LoadWetData()
	{
		m_character.LoadTemporaryWetData();
	}

	/**
	 * @brief	視点制御フラグ操作
	 */
	public void 	SetViewewControllFlag( bool flag )
	{
		// Turns the camera's AppViewerCamera component on or off.
		m_camera_object.GetComponent< AppViewerCamera >().enabled	= flag;
	}

	/**
	 * @brief	濡れ度をリセット
	 */
	public void		ResetCharacter()
	{
		// Reset runs before the start motion, so the motion plays on the reset character.
		m_character.Reset();
		m_character.PlayStartMotion();
	}

	/**
	 * @brief	キャラクターの注視点を操作
	 */
	public void		SetLookTargetEnable( bool enable )
	{
		if ( enable )
			m_character.SetLookTarget( m_camera_object.transform );
		else
			m_character.SetLookTarget( null );
	}

	/**
	 * @brief	時間帯変更
	 */
	public void		SetTimeZone( eTimeZone time_zone )
	{
		m_character.SetTimeZone( time_zone );
		m_background.SetTimeZone( time_zone );
		// The camera gets the tone curve so that lighting matches the models' time zone.
		AppTimeZoneHelper.SetToneCurve( time_zone, m_camera_object );
	}

	/**
	 * @brief	待機画面演出再生
	 */
	public void		PlayIdling( string body, string face )
	{
		// The downloads run as a coroutine. The body and face motions play only after asset bundle
		// work stops.
		aeCoroutine.Execution( DownloadAction( body, face, () => {
			m_character.PlayIdling( body );
			m_character.PlayFaceAnimation( face );
		} ) );
	}

	/**
	 * @brief	反応演出再生
	 */
	public void 	PlayReaction( string body, string face )
	{
		aeCoroutine.Execution( DownloadAction( body, face, () => {
			m_character.PlayReaction( body );
			m_character.PlayFaceAnimation( face );
		} ) );
	}

	/**
	 * @brief	待機演出をリセット
	 */
	public void 	ResetWaitMotion()
	{
		// Empty names and a null callback clear the wait motion.
		m_character.SetWaitMotion( string.Empty, string.Empty, null );
	}

	/**
	 * @brief	設置物のオンオフ
	 */
	public void		SetPossession( eTimeZone time_zone, string name )
	{
		m_character.SetPossession( time_zone, name );
	}

	/**
	 * @brief	設置物を全てオフ
	 */
	public void 	ResetPossession()
	{
		m_character.ResetPossession();
	}

	/**
	 * @brief	アクセサリーのオンオフ
	 */
	public void 	SetAttachment( eTimeZone time_zone, string name )
	{
		m_character.SetAttachment( time_zone, name );
	}

	/**
	 * @brief	アクセサリーを非表示
	 */
	public void		DeleteAttachment()
	{
		m_character.DeleteAttachment();
	}

	/**
	 * @brief	モデルデータを作成
	 */
	private AppModelAssetData	CreateModelData( GameObject prefab, string idling, bool create_time_zone )
	{
		// These stay null when create_time_zone is false. The three slots receive DayTime,
		// Twilight and Night colour data for the prefab in that order.
		AppMaterialColorsSO	day_twilight	= null;
		AppMaterialColorsSO	twilight_night	= null;
		AppMaterialColorsSO	night_day		= null;

		if ( create_time_zone )
		{
			day_twilight	= AppTimeZoneHelper.GetMaterialColorData( m_setting.m_Platform.ToString(), eTimeZone.DayTime, prefab.name );
			twilight_night	= AppTimeZoneHelper.GetMaterialColorData( m_setting.m_Platform.ToString(), eTimeZone.Twilight, prefab.name );
			night_day		= AppTimeZoneHelper.GetMaterialColorData( m_setting.m_Platform.ToString(), eTimeZone.Night, prefab.name );
		}

		return( new AppModelAssetData( prefab, idling, day_twilight, twilight_night, night_day ) );
	}

	/**
	 * @brief	モデル取得
	 */
	private IEnumerator		DownloadAction( string body, string face, Callback callback )
	{
		// Both downloads start with no callback. The loop below waits on the manager's global
		// IsRun state, so it also waits for any other bundle work in progress.
		AppAnimationAsset.DownloadAndCacheAnimation( eAnimationAssetType.Body, "Character", body, null );
		AppAnimationAsset.DownloadAndCacheAnimation( eAnimationAssetType.Face, "Character", face, null );

		// ロード中なら終わるまで待つ
		while( AppAssetBundleManager.IsRun() )
		{
			yield return null;
		}

		// A null callback just ends the coroutine after the wait.
		if ( callback != null )
			callback();
	}

	/**
	 * @brief	ロード済み確認
	 */
	public bool		IsLoaded()
	{
		// This is true only after load completion or a finished character rebuild, and false while
		// ChangeCharacter is rebuilding.
		return( m_loaded );
	}

	//----------------------------------------------------
	// 解放
	//----------------------------------------------------
	public override void		Release()
	{
		base.Release();

		// The models are released first, and then the character task registered in Initialize is
		// removed by its stored id.
		m_background.Release();
		m_character.Release();

		aeObjectTaskManager.GetInstance().UnRegist( m_character_task_id );
	}
};

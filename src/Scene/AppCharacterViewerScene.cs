/*
 * Runs a dress-up viewer scene: a posable 3D character in front of a selectable background, seen
 * through a camera the player drags, with bubbles thrown by tapping. StartExecution checks the
 * saved dress setting and then starts LoadCoroutine. LoadCoroutine builds the camera, UI,
 * background, character, possession and attachments in sequence, waiting on load flags between
 * steps. Menu callbacks route selections through ChangeBG, ChangeCharacter, ChangePossession and
 * SetAttachment. These check unlock state, update the selection fields and list highlights, and
 * persist through SaveDressSetting. The load, menu and pause flags are shared by all these paths,
 * and Execution does nothing while the scene isn't ready or IsLoading is true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene object driven through StartExecution, Execution and EndExecution; Pause, Resume and the
/// public camera, look-target and shooting setters are exposed for outside callers.
/// </summary>
public class AppCharacterViewerScene : aeSceneBase
{
	#region メンバ
	// ビューアーコンテンツ

	private AppViewerCamera m_viewer_camera;		// ビューカメラコンポーネント
	/// <summary>
	/// Taken from the same prefab as m_viewer_camera; SetHideObjects is called on it after each
	/// background rebuild.
	/// </summary>
	private AppCameraHide m_camera_hide;			// 当たった時に消す用のカメラ
	/// <summary>
	/// Created once in LoadCoroutine and reused; CreateBG rebuilds its contents when the background
	/// asset changes.
	/// </summary>
	private AppBackGroundModel m_background;		// 背景
	private AppCharacter m_character;				// キャラ
	/// <summary>
	/// Current time zone, read when the character and attachments are created, so it should be set
	/// before they load.
	/// </summary>
	private eTimeZone m_time_zone;					// 時間帯
	/// <summary>
	/// Initial look target, built from the camera's target height at load; ResetCamera restores it.
	/// </summary>
	private Vector3 m_def_viewer_target;			// カメラターゲットポジション初期値
	/// <summary>
	/// Screen position where the last press began, compared on release to tell a tap from a drag.
	/// </summary>
	private Vector2 m_touch_start_pos;				// タッチ開始位置
	/// <summary>
	/// Time.time of the last frame with a touch; the menu icon hides once SHOW_ICON_TIME passes
	/// without one.
	/// </summary>
	private float m_last_touch_time;				// 最後に入力があった時刻
	private bool m_is_show_icon;					// アイコンが表示されているか
	private AppGalleryBuble m_buble;				// バブル管理

	// データ

	private AppGCVUserData m_user_data;						// ユーザデータ
	/// <summary>
	/// Current selections, compared by item ID so reselecting the same item does nothing.
	/// </summary>
	private AppGCVMasterItem m_select_bg;					// バックグラウンデータ
	private AppGCVMasterItem m_select_cloth;				// 服データ
	private AppGCVMasterItem m_select_hair;					// ヘアデータ
	/// <summary>
	/// At most one item per attachment type; SetAttachment adds, replaces or removes the entry for
	/// the item's type.
	/// </summary>
	private Dictionary<AppGCV.eAttachmentType, AppGCVMasterItem> m_select_attachment;	// 装着アイテム群
	private AppGCVMasterItem m_select_possession;           // こだわりデータ

	// UI

	private long m_menu_layer_id;							// メニューレイヤーID
	private aeUIAnimationComponent m_icon;					// メニューを開くアイコン
	private AppItemTableComponent m_menu_table;				// 表示戦セットするためのテーブル
	/// <summary>
	/// Button objects by table key, filled by SetMenuButtonAction; only keys whose object and
	/// button component exist are stored.
	/// </summary>
	private Dictionary<string, GameObject> m_menu_button;	// ボタン
	/// <summary>
	/// List components by item type; a type is absent when its menu object lacks the expected
	/// children, and ApplySelectMenu then skips it.
	/// </summary>
	private Dictionary<AppGCV.eItemType, AppGCVListBase> m_menu_list_data;	// メニューリスト
	/// <summary>
	/// Assigned in SetMenuListAction, before the unlock popup is built from them.
	/// </summary>
	private AppGCVSetListComponent m_set_list_menu;					// セットリストメニュー
	private AppGCVAttachmentMenuComponent m_attachment_menu;		// アタッチメントメニュー

	// 週間コスチューム
	private AppWeeklyCostumeSelectWindow m_weekly_costume_window;	// ウィンドウ

	// ポップアップ
	private AppGCVUnlockPopup m_unlock_popup;

	// スクリーンショット
	private AppScreenShootHelper m_screen_shot;						// スクリーンショット作成機
	/// <summary>
	/// True from the capture button until the screenshot succeeds or fails; Execution skips icon
	/// and bubble input meanwhile.
	/// </summary>
	private bool m_is_screen_shot;									// スクリーンショットモードか

	// 状態
	private bool m_is_loaded_scene;				// シーンが作成されたか
	/// <summary>
	/// True once the background has finished loading; ChangeBG sets it false while a new one is
	/// built.
	/// </summary>
	private bool m_is_loaded_bg;				// 背景がロード中か
	/// <summary>
	/// True once the character model has loaded; ChangeCharacter sets it false during each rebuild.
	/// </summary>
	private bool m_is_loaded_character;			// キャラクターがロードされているか
	/// <summary>
	/// True while CallSetItems expands a set from the set list, which keeps IsLoading true.
	/// </summary>
	private bool m_is_loading_set;				// セットがロード中か

	// 現状態
	private bool m_is_show_dress_menu;			// 着せ替えメニュー状態
	private bool m_is_show_weekly_menu;			// 週間コスチュームメニュー状態

	// フラグ
	private bool m_is_set_possession_attachment;// こだわりの装着アイテムをセットするか
	/// <summary>
	/// Gate for SaveDressSetting; false while a saved or weekly setting is reapplied so
	/// half-applied states aren't written.
	/// </summary>
	private bool m_is_apply_dress;				// きせかえセーブするか
	/// <summary>
	/// Set by Pause; Execution returns at once while it is true.
	/// </summary>
	private bool m_is_pause;

	// 発射間隔タイプ
	private eShootIntervalType m_shoot_interval_type = eShootIntervalType.Short;
	#endregion

	#region 定数
	/// <summary>
	/// Initial camera position and Euler angles, used at load and by ResetCamera.
	/// </summary>
	private static Vector3 CAMERA_POS = new Vector3( 0.0f, 34.0f, 50.0f );
	private static Vector3 CAMERA_ANGLE = new Vector3( 15.0f, 180.0f, 0.0f );

	/// <summary>
	/// Bubble shot interval presets: None is 0 s, Short is SHOOT_INTERVAL (0.5 s), Long is 1 s.
	/// </summary>
	public enum eShootIntervalType {
		None,
		Short,
		Long,
	}
	/// <summary>
	/// Pause level passed when creating the icon and menu UI objects.
	/// </summary>
	private const int DEFAULT_PAUSE_LEVEL = 15000;	// デフォルトポーズレベル

	/// <summary>
	/// Possession data ID used when no possession is selected or the selected one has an empty data
	/// ID.
	/// </summary>
	public const string DEFAULT_POSSESSION = "gallery";							// デフォルトのこだわり

	private const string ICON_UI_PATH = "2D/UI/Prefab/UIP_CharacterViewerIcon";	// アイコンUIのパス
	private const string MENU_UI_PATH = "2D/UI/Prefab/UIP_CharaViewerMenu";		// メニューUIのパス
	private const string VIEWER_CAMERA_PATH = "Camera/ViewerCamera";			// カメラのバス

	/// <summary>
	/// Shown when the saved dress setting fails its validity check and defaults are used instead.
	/// </summary>
	private const string DRESS_ERROR_TEXT = "きせかえデータに\nエラーが発生しました。\nデフォルト状態で開始します。";	// ダイアログ表示メッセージ文

	/// <summary>
	/// Seconds the viewport takes to rise when a menu opens.
	/// </summary>
	private const float SHOW_MENU_TIME = 0.25f;				// メニュー表示時間
	/// <summary>
	/// Seconds the viewport takes to lower when a menu closes.
	/// </summary>
	private const float CLOSE_MENU_TIME = 0.167f;			// メニュー閉じる時間

	/// <summary>
	/// Viewport bottom edge, as a fraction of screen height, while the dress menu is open.
	/// </summary>
	private const float DRESS_MENU_CAMERA_RECT_Y = 0.415f;	// 着せ替え時カメラの高さ
	private const float WEEKLY_MENU_CAMERA_RECT_Y = 0.415f;	// 週間コスチュームメニュー時カメラの高さ

	/// <summary>
	/// Limits copied onto the viewer camera in LoadCoroutine.
	/// </summary>
	private const float MAX_CAMERA_ANGLE = 60.0f;
	private const float MIN_CAMERA_ANGLE = 15.0f;
	private const float MIN_CAMERA_DISTANCE = 17.0f;
	private const float MAX_CAMERA_HEIGHT = 35.0f;
	private const float MIN_CAMERA_HEIGHT = 5.0f;

	/// <summary>
	/// A release counts as a bubble tap only if it is less than this many screen units from the
	/// press.
	/// </summary>
	private const float WET_CANCEL_DISTANCE = 10.0f;
	private const float SHOOT_INTERVAL = 0.5f;
	/// <summary>
	/// Seconds without touch before the menu icon hides.
	/// </summary>
	private const float SHOW_ICON_TIME = 3.0f;
	#endregion

	#region 開始

	// 開始時
	public override void StartExecution()
	{
		base.StartExecution();

		// サウンド再生
		aeSoundManager.GetBGM().Stop();
		// The current BGM is stopped before the gallery track starts so the two don't overlap.
		aeSoundManager.GetBGM().Play( aeSoundFileName.eList.bgm_gallery );

		// ローカルデータを取得
		AppGCVLocalSelectData setting = AppGCVDressSetting.GetDressSetting();

		// An invalid setting has every field overwritten with defaults and is saved, and loading
		// then waits until the player confirms the popup; a valid setting starts loading straight
		// away.
		if( !setting.IsSafeData() )
		{
			setting.SetBGID( AppMasterConfig.GetDefaultGalleryBG() );
			setting.SetClothID( AppMasterConfig.GetDefaultGalleryCloth() );
			setting.SetHairID( AppMasterConfig.GetDefaultGalleryHair() );
			setting.SetPossessionID( AppMasterConfig.GetDefaultGalleryPossession() );
			// A null attachment list means none; LoadCoroutine skips attachment restoration on
			// null.
			setting.SetAttachmentID( null );

			// The time zone comes from the default background's master data; if that lookup is
			// null the setting keeps its previous time zone.
			AppGCVMasterBG bg = AppGCVMasterData.GetInstance().GetBGData( AppMasterConfig.GetDefaultGalleryBG() );

			if( bg != null ) {
				setting.SetTimeZone( bg.GetTimeZone() );
			}

			AppGCVDressSetting.SetDressSetting( setting );

			// ポップアップ
			AppPopUpWindow popup = new AppPopUpWindow();
			popup.SetWindowSize( AppPopUpWindow.eWindowSize.M );
			popup.SetButtonCount( 1 );
			popup.SetButtonCollor( new AppPopUpWindow.eButtonCollor[] {
				AppPopUpWindow.eButtonCollor.Red
			} );
			popup.SetButtonType( new AppPopUpWindow.eButtonType[] {
				AppPopUpWindow.eButtonType.Confirmation
			} );

			popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[] {
				(AppPopUpWindow a, aeUIButtonComponent b) => {
					popup.Hidden();
					// The closure captures the already-reset setting, so loading starts from the
					// defaults.
					aeCoroutine.Execution( LoadCoroutine( setting ) );
				}
			} );

			popup.SetTitleText( "きせかえデータロード" );
			popup.SetMainText( DRESS_ERROR_TEXT );

			popup.Create( true );
		}
		else {
			aeCoroutine.Execution( LoadCoroutine( setting ) );
		}
	}

	// ロードコルーチン
	private IEnumerator LoadCoroutine( AppGCVLocalSelectData dress_setting )
	{
		// Clearing the load flags makes IsLoading true, so Execution and the load-checked menu
		// callbacks do nothing until each piece reports it has loaded.
		m_is_loaded_scene = false;
		m_is_loaded_bg = false;
		m_is_loaded_character = false;
		m_is_loading_set = false;

		// [初期化
		m_user_data = AppGCVUserData.GetInstance();
		m_select_attachment = new Dictionary<AppGCV.eAttachmentType, AppGCVMasterItem>();
		m_screen_shot = new AppScreenShootHelper();
		m_screen_shot.SetOnScreenShotCreated( OnScreenShotCreated );
		m_screen_shot.SetOnScreenShotFailed( OnScreenShotFailed );
		m_is_screen_shot = false;

		// [カメラ作成
		GameObject camera_object = aeResource.Load<GameObject>( VIEWER_CAMERA_PATH, true );
		camera_object.name = "Locator_Camera";
		m_camera_hide = camera_object.GetComponent<AppCameraHide>();
		m_viewer_camera = camera_object.GetComponent<AppViewerCamera>();

		// アプリ用コードセット
		m_viewer_camera.SINGLE_WIDTH = AppViewerCamera.eControlType.RotateY;
		m_viewer_camera.SINGLE_HEIGHT = AppViewerCamera.eControlType.MoveY;
		m_viewer_camera.DOUBLE_WIDTH = AppViewerCamera.eControlType.None;
		m_viewer_camera.DOUBLE_HEIGHT = AppViewerCamera.eControlType.RotateX;
		m_viewer_camera.MIN_VIEW_DISTANCE = MIN_CAMERA_DISTANCE;
		m_viewer_camera.MAX_ANGLE = MAX_CAMERA_ANGLE;
		m_viewer_camera.MIN_ANGLE = MIN_CAMERA_ANGLE;
		m_viewer_camera.MAX_HEIGHT = MAX_CAMERA_HEIGHT;
		m_viewer_camera.MIN_HEIGHT = MIN_CAMERA_HEIGHT;

		// 初期ポジションセット
		m_viewer_camera.transform.position = CAMERA_POS;
		m_viewer_camera.transform.eulerAngles = CAMERA_ANGLE;
		// Look target at the camera's target height above the origin, kept for ResetCamera.
		m_def_viewer_target = new Vector3( 0.0f, m_viewer_camera.GetTargetHeight(), 0.0f );
		m_viewer_camera.VIEW_TARGET = m_def_viewer_target;

		// Camera input stays off through loading; each rebuild callback turns it back on, so it is
		// switched off again after every wait below.
		SetCameraControlFlg( false );

		// バブル作成
		m_buble = new AppGalleryBuble();
		m_buble.SetCamera( camera_object.camera );
		m_buble.SetOnHit( HitBuble );
		// Needs m_buble, created just above.
		SetShootIntervalType( eShootIntervalType.Short );

		// UIを開く
		UISetting();

		// ボイスバンドル読み込み
		AppSoundAsset.DownloadVoiceBundle( null );

		// ロード待ち
		while( AppAssetBundleManager.IsRun() )
		{
			// Waits for all asset bundle work, including the voice bundle request, to finish.
			yield return null;
		}

		// [背景&キャラ作成
		m_is_apply_dress = false;
		m_is_set_possession_attachment = false;

		// 自動作成

		AppGCVMasterItem bg_data = AppGCVMasterData.GetInstance().GetItem( dress_setting.GetBGID() );

		// Built once here; later background changes reuse this instance.
		m_background = new AppBackGroundModel();
		m_background.SetAutoDeleteAsset( true );

		// The first call always rebuilds because no background is selected yet; its load callback
		// sets m_time_zone through SetTimeZone, which character creation below reads.
		ChangeBG( bg_data );

		while( !m_is_loaded_bg )
		{
			yield return null;
		}

		SetCameraControlFlg( false );

		AppGCVMasterItem cloth_data = AppGCVMasterData.GetInstance().GetItem( dress_setting.GetClothID() );
		AppGCVMasterItem hair_data = AppGCVMasterData.GetInstance().GetItem( dress_setting.GetHairID() );

		m_character = new AppCharacter();

		// set_attachment is false because no attachments are selected yet; they are added after
		// the character exists. The possession is still unset, so the character is built with
		// DEFAULT_POSSESSION.
		ChangeCharacter( cloth_data, hair_data, false );

		while( !m_is_loaded_character )
		{
			yield return null;
		}

		SetCameraControlFlg( false );

		// Applied only after the character exists, since ChangePossession calls into m_character.
		AppGCVMasterItem possession_data = AppGCVMasterData.GetInstance().GetItem( dress_setting.GetPossessionID() );
		ChangePossession( possession_data );

		int[] attachment_id = dress_setting.GetAttachmentID();

		// A saved attachment ID is skipped if it no longer resolves to master data or the user
		// doesn't own it; the rest go in with is_same_remove false, so a repeated type replaces
		// rather than toggles.
		if( attachment_id != null )
		{
			foreach( int id in attachment_id )
			{
				AppGCVMasterItem attachment_data = AppGCVMasterData.GetInstance().GetItem( id );

				if( attachment_data == null ) {
					continue;
				}

				// 保持チェック
				if( !AppGCVUserData.GetInstance().IsUserItem( attachment_data ) )
				{
					continue;
				}

				SetAttachment( attachment_data, false );
			}
		}

		while( AppAssetBundleManager.IsRun() )
		{
			yield return null;
		}

		// Restore finished: later user changes are saved, and choosing a possession equips its
		// attachments.
		m_is_apply_dress = true;
		m_is_set_possession_attachment = true;

		// 時間帯を設定
		SetTimeZone( dress_setting.GetTimeZone() );

		// The saved time zone, applied just above, overrides the one the background set during its
		// load; this waits for any bundles that change triggers.
		while( AppAssetBundleManager.IsRun() )
		{
			yield return null;
		}

		// シーン入場エフェクト
		aeSceneManager.GetInstance().OpenSceneCahngeEffect( delegate() {

			// Scene-ready state is set only in the callback FirstShow receives, so input stays
			// blocked until it runs.
			AppTutorialHelper.FirstShow(
				AppTutorialDataHelper.eTutorialType.DressUpMode,
				null,
				delegate() {
					// フラグON

					m_is_show_dress_menu = false;
					m_is_show_weekly_menu = false;

					m_is_show_icon = true;
					m_last_touch_time = Time.time;

					m_is_pause = false;

					m_is_loaded_scene = true;
					// The weekly costume window is activated only now, after every piece has
					// loaded.
					m_weekly_costume_window.SetActive( true );
					SetCameraControlFlg( true );
				}
			);

		} );
	}

	#endregion

	#region 更新
	// 更新
	public override void Execution()
	{
		base.Execution();

		// Paused, scene not ready, or any load in progress: the character isn't updated in any of
		// these.
		if( m_is_pause ) {
			return;
		}

		if( !m_is_loaded_scene ) {
			return;
		}

		if( IsLoading() ) {
			return;
		}

		if( m_character != null ) {
			m_character.Execution();
		}

		// Screenshot mode suppresses the icon and bubble input so neither changes during capture.
		if( !m_is_screen_shot )
		{
			// アイコン
			if( Input.touchCount > 0 )
			{
				// Any touch resets the idle timer and shows the icon if it is hidden.
				m_last_touch_time = Time.time;

				if( !m_is_show_icon )
				{
					m_icon.SetActiveAnimation( true, null );
					m_is_show_icon = true;
				}
			}
			else
			{
				// Example: last touch at t=10 s, so once t passes 13 s the icon plays its hide
				// animation once; m_is_show_icon keeps it from repeating.
				if( Time.time - m_last_touch_time > SHOW_ICON_TIME && m_is_show_icon )
				{
					m_icon.SetActiveAnimation( false, null );
					m_is_show_icon = false;
				}
			}

			if( !IsShowMenu() )
			{
				// バブル処理
				Vector3 pos = Input.mousePosition;

				// Throwing reads mouse button 0, which Unity also drives from the first touch by
				// default.
				if( Input.GetMouseButtonDown( 0 ) ) {
					m_touch_start_pos = pos;
				}

				// Press at (100,200) and release at (106,208) are exactly 10 apart, so no shot;
				// the bubble's own interval must also allow shooting.
				if( Input.GetMouseButtonUp( 0 ) && Vector2.Distance( m_touch_start_pos, pos ) < WET_CANCEL_DISTANCE && m_buble.IsShootEnable() )
				{
					// 発射
					m_buble.Throw( pos );
				}
			}
		}
	}

	// 終了時
	public override void EndExecution()
	{
		base.EndExecution();

		// 破棄
		if( m_background != null )
        {
			// Background and character are released and their references cleared.
			m_background.Release();
			m_background = null;
		}

		if( m_character != null )
        {
			m_character.Release();
			m_character = null;
		}

        // BGMを止めないと修了時にゲームBGMが重複して流れてしまう
		aeSoundManager.GetBGM().Stop();

        // 絵設定画面のボイスに戻す
        AppMyPageSound.Play();
	}
	#endregion

	#region UI

	// UI作成
	private void UISetting()
	{
		// [レイヤーセット
		// UIカメラをシーンカメラの位置に合わせる必要なし
		m_menu_layer_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		// The menu layer root is moved to this position; its UI camera is toggled elsewhere to
		// block menu input during loads and animations.
		aeLayerManager.SetRootPosition( m_menu_layer_id, new Vector3( 0.0f, 40000.0f, 0.0f ) );

		// [メニュー開くアイコン
		GameObject icon_ui = aeResource.Load<GameObject>( ICON_UI_PATH );
		// Icon and menu are parented into the menu layer's panel, then reset to unit scale at the
		// panel origin.
		GameObject icon_obj = aeUIManager.GetInstance().CreateUIObject<aeUIObject>( icon_ui, DEFAULT_PAUSE_LEVEL ).GetGameObject();
		aeLayerManager.SetGameObjectToPanel( m_menu_layer_id, icon_obj );

		icon_obj.transform.localScale = Vector3.one;
		icon_obj.transform.localPosition = Vector3.zero;
		m_icon = icon_obj.GetComponent<aeUIAnimationComponent>();

		// [メニュー
		GameObject menu_ui = aeResource.Load<GameObject>( MENU_UI_PATH );
		GameObject menu_obj = aeUIManager.GetInstance().CreateUIObject<aeUIObject>( menu_ui, DEFAULT_PAUSE_LEVEL ).GetGameObject();
		aeLayerManager.SetGameObjectToPanel( m_menu_layer_id, menu_obj );

		menu_obj.transform.localScale = Vector3.one;
		menu_obj.transform.localPosition = Vector3.zero;
		m_menu_table = menu_obj.GetComponent<AppItemTableComponent>();

		// 開く
		m_menu_list_data = new Dictionary<AppGCV.eItemType, AppGCVListBase>();
		// Each key names a child of the menu table; a missing key leaves that type without a list.
		SetMenuListAction( m_menu_table.GetObjectFromKey( "BG" ), AppGCV.eItemType.BG );
		SetMenuListAction( m_menu_table.GetObjectFromKey( "Clothes" ), AppGCV.eItemType.Cloth );
		SetMenuListAction( m_menu_table.GetObjectFromKey( "Hair" ), AppGCV.eItemType.Hair );
		SetMenuListAction( m_menu_table.GetObjectFromKey( "Possession" ), AppGCV.eItemType.Possession );
		SetMenuListAction( m_menu_table.GetObjectFromKey( "Attachment" ), AppGCV.eItemType.Attachment );
		// The Attachment and Set entries assign m_attachment_menu and m_set_list_menu, which the
		// unlock popup built at the end of this method receives.
		SetMenuListAction( m_menu_table.GetObjectFromKey( "Set" ), AppGCV.eItemType.Set );

		// Must exist before the SetMenuButtonAction calls, which add to it.
		m_menu_button = new Dictionary<string, GameObject>();

		SetMenuButtonAction( "Dry", () => {
			// Dry clears the wetness left by bubble hits.
			m_character.ResetWet();
		} );

		SetMenuButtonAction( "End", () => {
			aeSceneManager.GetInstance().ChangeScene( "UI_GalleryTopScene" );
		} );

		SetMenuButtonAction( "Reset", () => {
			ResetCamera();
		} );

		// Hides the icon, weekly window and menu, then starts capture; OnScreenShotCreated or
		// OnScreenShotFailed brings the weekly window and menu back.
		SetMenuButtonAction( "Camera", () => {
			m_is_screen_shot = true;
			m_icon.SetActive( false );
			m_weekly_costume_window.SetActive( false );
			m_menu_table.SetActive( false );
			m_screen_shot.CaptureScreenShotStart();
		} );

		// Opening dims and disables the camera button; closing re-enables it only after the close
		// animation ends.
		SetMenuButtonAction( "Open", () => {
			SetCameraButtonActive( false );
			SetMenuActive( true, null );
		} );

		SetMenuButtonAction( "Close", () => {
			SetMenuActive( false, () => {
				SetCameraButtonActive( true );
			} );
		} );

		// Time steps to the next time zone the current background allows.
		SetMenuButtonAction( "Time", () => {
			SetNextTimeZone();
		} );

		// 解除ポップアップ
		m_unlock_popup = new AppGCVUnlockPopup( m_menu_list_data, m_set_list_menu, m_attachment_menu );

		// 週間コスチュームメニュー
		m_weekly_costume_window = new AppWeeklyCostumeSelectWindow(
			GetWeeklyData,
			SetWeeklyData,
			ShowWeeklyMenu,
			CloseWeeklyMenu
		);
	}

	// メニューリストアクションセット
	private void SetMenuListAction( GameObject obj, AppGCV.eItemType type )
	{
		// ゲームオブジェクトチェック
		if( !obj ) {
			// A missing object, table or Target child leaves the type unregistered without error.
			return;
		}

		AppItemTableComponent table = obj.GetComponent<AppItemTableComponent>();

		if( !table ) {
			return;
		}

		GameObject target = table.GetObjectFromKey( "Target" );

		if( !target ) {
			return;
		}

		// タイプ別にセットする
		switch( type )
		{
		case AppGCV.eItemType.BG:
			// Background picks go through LoadCheckChangeBG, which ignores them while anything is
			// loading.
			AppGCVListComponent bg_list = target.AddComponent<AppGCVListComponent>();
			bg_list.Initialize( AppGCV.eItemType.BG, LoadCheckChangeBG );
			m_menu_list_data.Add( type, bg_list );
			break;

		case AppGCV.eItemType.Cloth:
			AppGCVListComponent cloth_list = target.AddComponent<AppGCVListComponent>();
			// Cloth and hair picks are ignored during loading and pass true, so current
			// attachments are put back after the character rebuild.
			cloth_list.Initialize( AppGCV.eItemType.Cloth, ( AppGCVMasterItem item ) => {
				if( !IsLoading() )
				{
					ChangeCloth( item, true );
				}
			} );

			m_menu_list_data.Add( type, cloth_list );
			break;

		case AppGCV.eItemType.Hair:
			AppGCVListComponent hair_list = target.AddComponent<AppGCVListComponent>();
			hair_list.Initialize( AppGCV.eItemType.Hair, ( AppGCVMasterItem item ) => {
				if( !IsLoading() )
				{
					ChangeHair( item, true );
				}
			} );

			m_menu_list_data.Add( type, hair_list );
			break;

		case AppGCV.eItemType.Possession:
			AppGCVListComponent possession_list = target.AddComponent<AppGCVListComponent>();
			possession_list.Initialize( AppGCV.eItemType.Possession, ChangePossession );
			m_menu_list_data.Add( type, possession_list );
			break;

		case AppGCV.eItemType.Attachment:
			AppGCVAttachmentMenuComponent attachment_menu = target.AddComponent<AppGCVAttachmentMenuComponent>();
			// The attachment menu's first two callbacks turn the menu layer's UI camera off and
			// on.
			attachment_menu.Initialize( () => {
				aeLayerManager.SetUICameraActive( m_menu_layer_id, false );
			}, () => {
				aeLayerManager.SetUICameraActive( m_menu_layer_id, true );
			}, SetAttachment );
			m_attachment_menu = attachment_menu;

			// 開くボタンアクセス
			aeUIButtonComponent button = obj.GetComponent<aeUIButtonComponent>();
			// The attachment menu opens from a button on the entry object itself, not from its
			// Target child.
			button.RegistrButtonActionEvent( ( aeUIButtonComponent a ) => {
				attachment_menu.Show();
			} );
			break;

		case AppGCV.eItemType.Set:
			AppGCVSetListComponent set_list = target.AddComponent<AppGCVSetListComponent>();
			set_list.Initialize( SetItemSet );
			m_set_list_menu = set_list;
			break;
		}
	}

	// メニューボタンアクションセット
	private void SetMenuButtonAction( string key, System.Action action )
	{
		if( !m_menu_table ) {
			return;
		}

		GameObject target = m_menu_table.GetObjectFromKey( key );

		if( !target ) {
			return;
		}

		aeUIButtonComponent button = target.GetComponent<aeUIButtonComponent>();

		if( !button ) {
			return;
		}

		// 保存
		if( !m_menu_button.ContainsKey( key ) ) {
			// Only the first object per key is stored; the action is registered on every call.
			m_menu_button.Add( key, target );
		}

		button.RegistrButtonActionEvent( ( aeUIButtonComponent a ) => {
			if( action != null )
			{
				action();
			}
		} );
	}
	#endregion

	#region 着せ替えメニュー
	
	// メニュー開閉
	private void SetMenuActive( bool active, System.Action callback )
	{
		// 変更チェック
		if( m_is_show_dress_menu == active ) {
			return;
		}

		// SubRoot
		GameObject target = m_menu_table.GetObjectFromKey( "SubRoot" );

		if( !target ) {
			return;
		}

		// SubRootアニメーションコンポーネント
		aeUIAnimationComponent ui_anim = target.GetComponent<aeUIAnimationComponent>();

		if( !ui_anim ) {
			return;
		}

		// The flag changes only after the SubRoot animation component is found.
		m_is_show_dress_menu = active;

		// カメラ
		if( active ) {
			SetCameraViewHeight( DRESS_MENU_CAMERA_RECT_Y );
		}
		else
		{
			// Closing lowers the viewport fully, unless the weekly menu is still open, in which
			// case it goes to that menu's height.
			float height = 0.0f;

			if( m_is_show_weekly_menu ) {
				height = WEEKLY_MENU_CAMERA_RECT_Y;
			}

			SetCameraViewHeight( height );
		}

		// UI閉じる
		aeLayerManager.SetUICameraActive( m_menu_layer_id, false );

		// アニメしてから表示させる
		PlayActiveAnimation( ui_anim, active, delegate() {

			// UI開く
			aeLayerManager.SetUICameraActive( m_menu_layer_id, true );

			// Menu input, turned off before the animation, is back on before callback runs; the
			// Close button relies on this to re-enable the camera button.
			if( callback != null )
			{
				callback();
			}
		} );
	}

	// 背景だけ変更
	private void ChangeBG( AppGCVMasterItem item )
	{
		// 開放チェック
		if( !item.IsUnLock() )
		{
			// 開放できない
			m_unlock_popup.Show( item );
			// Locked backgrounds show the unlock popup and change nothing.
			return;
		}

		// 自分のものだったらやらない
		bool is_same_create = true;

		if( m_select_bg != null )
		{
			// The same item ID needs nothing. A different item with the same data ID shares the
			// loaded model, so only time zone, position and angle are updated, without a reload.
			if( m_select_bg.GetItemID() == item.GetItemID() ) {
				return;
			}

			if( m_select_bg.GetDataID() == item.GetDataID() ) {
				is_same_create = false;
			}
		}

		// データ
		m_select_bg = item;
		// Moves the background list highlight to the new item.
		ApplySelectMenu( AppGCV.eItemType.BG, m_select_bg.GetItemID() );

		AppGCVMasterBG bg_data = AppGCVMasterData.GetInstance().GetBGData( m_select_bg.GetItemID() );

		// 作成
		if( is_same_create )
		{
			// A rebuild blocks menu input and camera control; the load callback restores both,
			// applies the background's own time zone and refreshes the camera hide list.
			m_is_loaded_bg = false;
			aeLayerManager.SetUICameraActive( m_menu_layer_id, false );
			SetCameraControlFlg( false );

			m_background.CreateBG( item.GetDataID(), bg_data.GetTimeZone(), bg_data.GetPosition(), bg_data.GetAngle(), () => {
				m_is_loaded_bg = true;
				aeLayerManager.SetUICameraActive( m_menu_layer_id, true );
				SetTimeZone( bg_data.GetTimeZone() );
				SetCameraControlFlg( true );
				m_camera_hide.SetHideObjects();
			} );
		}
		else
		{
			// No load here, so the load flags stay set and IsLoading is unaffected.
			SetTimeZone( bg_data.GetTimeZone() );
			m_background.SetPos( bg_data.GetPosition() );
			m_background.SetAngle( bg_data.GetAngle() );
		}

		// 保存
		SaveDressSetting();
	}

	// ロードチェックして背景を変更する
	private void LoadCheckChangeBG( AppGCVMasterItem item )
	{
		if( IsLoading() ) {
			return;
		}

		ChangeBG( item );
	}

	// キャラだけ変更
	private void ChangeCloth( AppGCVMasterItem item, bool set_attachment )
	{
		// 開放チェック
		if( !item.IsUnLock() )
		{
			// 開放できない
			m_unlock_popup.Show( item );
			return;
		}

		// Keeps the current hair; ChangeCharacter returns early when both IDs already match.
		ChangeCharacter( item, m_select_hair, set_attachment );
	}

	// キャラだけ変更
	private void ChangeHair( AppGCVMasterItem item, bool set_attachment )
	{
		// 開放チェック
		if( !item.IsUnLock() )
		{
			// 開放できない
			m_unlock_popup.Show( item );
			return;
		}

		ChangeCharacter( m_select_cloth, item, set_attachment );
	}
	
	// 服と髪のキャラ変更
	private void ChangeCharacter( AppGCVMasterItem cloth, AppGCVMasterItem hair, bool set_attachment )
	{
		// Skips only when both previous selections exist and both IDs match, so the first call
		// always builds.
		if( ( m_select_cloth != null && m_select_hair != null ) &&
			m_select_cloth.GetItemID() == cloth.GetItemID() && m_select_hair.GetItemID() == hair.GetItemID() ) {
			return;
		}

		// データ
		m_select_cloth = cloth;
		m_select_hair = hair;
		ApplySelectMenu( AppGCV.eItemType.Cloth, m_select_cloth.GetItemID() );
		ApplySelectMenu( AppGCV.eItemType.Hair, m_select_hair.GetItemID() );

		// Falls back to DEFAULT_POSSESSION when no possession is selected or its data ID is empty.
		string possession_id = string.Empty;

		if( m_select_possession != null ) {
			possession_id = m_select_possession.GetDataID();
		}

		if( possession_id == string.Empty ) {
			possession_id = DEFAULT_POSSESSION;
		}

		// 作成
		m_is_loaded_character = false;
		aeLayerManager.SetUICameraActive( m_menu_layer_id, false );
		SetCameraControlFlg( false );

		// Built with the current m_time_zone; the callback points the character's gaze at the
		// camera and, with set_attachment true, puts every selected attachment back on the new
		// model.
		m_character.CreateCharacter( cloth.GetDataID(), hair.GetDataID(), possession_id, m_time_zone, false, delegate( AppAnimationModel instance ) {
			m_is_loaded_character = true;
			aeLayerManager.SetUICameraActive( m_menu_layer_id, true );
			SetCameraControlFlg( true );
			SetLookTargetEnable( true );

			if( set_attachment )
			{
	            foreach( var attachment in m_select_attachment )
				{
					m_character.SetAttachment( m_time_zone, attachment.Value.GetDataID() );
				}
			}
		}
		 );

		// 保存
		SaveDressSetting();
	}

	// こだわり変更
	private void ChangePossession( AppGCVMasterItem item )
	{
		// 開放チェック
		if( !item.IsUnLock() )
		{
			// 開放できない
			m_unlock_popup.Show( item );
			return;
		}

		// Reselecting the same possession makes no change and saves nothing.
		if( m_select_possession != null && m_select_possession.GetItemID() == item.GetItemID() )
			return;

		m_select_possession = item;
		ApplySelectMenu( AppGCV.eItemType.Possession, m_select_possession.GetItemID() );

		string possession_id = m_select_possession.GetDataID();

		if( possession_id == string.Empty ) {
			possession_id = DEFAULT_POSSESSION;
		}

		// 装着アイテムセット
		m_character.SetPossession( m_time_zone, possession_id, false );

		// 装着アイテムのアタッチメント装着
		if( m_is_set_possession_attachment )
		{
			// 装着アイテムを全て装着
			List<AppGCVMasterItem> equip_items = AppGCVMasterData.GetInstance().GetPossessionData( m_select_possession.GetItemID() );

			if( equip_items == null ) {
				return;
			}

			for( int i = 0; i < equip_items.Count; i++ ) {
				SetAttachment( equip_items[i], false );
			}
		}

		// 保存
		SaveDressSetting();
	}

	// ロードチェックしてこだわりを変更する
	private void LoadCheckChangePossession( AppGCVMasterItem item )
	{
		if( IsLoading() ) {
			return;
		}

		ChangePossession( item );
	}

	// アタッチメントセット
	private void SetAttachment( AppGCVMasterItem item )
	{
		// Menu entry point: ignored during loading, and passes is_same_remove true so tapping a
		// worn item takes it off.
		if( IsLoading() ) {
			return;
		}

		SetAttachment( item, true );
	}

	// アタッチメントセット
	private void SetAttachment( AppGCVMasterItem item, bool is_same_remove )
	{
		// 開放チェック
		if( !item.IsUnLock() )
		{
			// 開放できない
			m_unlock_popup.Show( item );
			return;
		}

		// アタッチメント種別チェック
		AppGCV.eAttachmentType attachment_type = AppGCVMasterData.GetInstance().GetAttachmentType( item.GetItemID() );

		// Items with no attachment type are ignored.
		if( attachment_type == AppGCV.eAttachmentType.None ) {
			return;
		}

		bool equip_attachment = false;

		// 装着チェック
		if( !m_select_attachment.ContainsKey( attachment_type ) )
		{
			m_select_attachment.Add( attachment_type, item );
			m_character.SetAttachment( m_time_zone, item.GetDataID() );
			equip_attachment = true;
		}
		else
		{
			m_character.DeleteAttachment( m_select_attachment[ attachment_type ].GetDataID() );

			if( m_select_attachment[ attachment_type ].GetItemID() == item.GetItemID() && is_same_remove )
			{
				m_select_attachment.Remove( attachment_type );
				equip_attachment = false;
			}
			else
			{
				m_select_attachment[ attachment_type ] = item;
				m_character.SetAttachment( m_time_zone, item.GetDataID() );
				equip_attachment = true;
			}
		}

		// リスト選択
		m_attachment_menu.SetEquipID( item.GetItemID(), equip_attachment );

		// 保存
		SaveDressSetting();
	}

	// アタッチメントを全て装着外す
	private void RemoveAttachment()
	{
		// Each worn attachment is deleted and unmarked in the attachment menu before the
		// dictionary is emptied.
		foreach( var it in m_select_attachment )
		{
			AppGCVMasterItem item = it.Value;
			
			m_character.DeleteAttachment( item.GetDataID() );
			m_attachment_menu.SetEquipID( item.GetItemID(), false );
		}

		m_select_attachment.Clear();

		// 保存
		SaveDressSetting();
	}

	// セットアイテム展開
	private void SetItemSet( AppGCVMasterItem item )
	{
		if( IsLoading() ) {
			return;
		}

		// 開放チェック
		if( !item.IsUnLock() )
		{
			// 開放できない
			m_unlock_popup.Show( item );
			return;
		}

		// セットID取得
		int set_id = -1;

		// The set item's data ID holds a numeric set ID; a non-numeric ID does nothing.
		if( int.TryParse( item.GetDataID(), out set_id ) )
		{
			List<AppGCVMasterItem> items = AppGCVMasterData.GetInstance().GetSetList( set_id );

			// Keeps IsLoading true and menu input blocked for the whole expansion; the completion
			// callback releases both.
			m_is_loading_set = true;
			aeLayerManager.SetUICameraActive( m_menu_layer_id, false );

			aeCoroutine.Execution( CallSetItems( items, () => {
				m_is_loading_set = false;
				aeLayerManager.SetUICameraActive( m_menu_layer_id, true );
			} ) );
		}
	}

	// アイテム展開
	private IEnumerator CallSetItems( List<AppGCVMasterItem> items, System.Action callback )
	{
		// アタッチメント全て外す
		RemoveAttachment();

		// 一つづつ着せ替えする
		for( int i = 0; i < items.Count; i++ )
		{
			// Items apply in list order, and types other than the five handled are skipped.
			// Attachments were all removed first, so the set defines the full attachment state,
			// and cloth and hair pass false because there is nothing to reapply.
			switch( items[ i ].GetItemType() )
			{
			case AppGCV.eItemType.BG:
				ChangeBG( items[ i ] );
				break;

			case AppGCV.eItemType.Cloth:
				ChangeCloth( items[ i ], false );
				break;

			case AppGCV.eItemType.Hair:
				ChangeHair( items[ i ], false );
				break;

			case AppGCV.eItemType.Possession:
				ChangePossession( items[ i ] );
				break;

			case AppGCV.eItemType.Attachment:
				SetAttachment( items[ i ], false );
				break;
			}

			// 全部ロードされるまで待つ
			while( !m_is_loaded_bg || !m_is_loaded_character || !AppAttachmentHelper.IsAllLoaded() )
			{
				// Waits after each item until background, character and attachments report loaded,
				// so the next change never starts mid-load.
				yield return null;
			}
		}

		if( callback != null ) {
			callback();
		}
	}

	// 選択アイテム適応
	private void ApplySelectMenu( AppGCV.eItemType type, int item_id )
	{
		// Types with no registered list are skipped.
		if( m_menu_list_data.ContainsKey( type ) ) {
			m_menu_list_data[ type ].SetEquipID( item_id );
		}
	}
	#endregion

	#region きせかえセーブ
	// きせかえセッティング保存
	private void SaveDressSetting()
	{
		// 保存チェック
		if( !m_is_apply_dress ) {
			// Skipped while restoring, so only user-driven changes are written.
			return;
		}

		// アタッチメントIDリストを作成
		List<int> attachment_id = new List<int>();

		// Attachments are saved as item IDs in dictionary order; null entries are left out.
		foreach( KeyValuePair<AppGCV.eAttachmentType, AppGCVMasterItem> a in m_select_attachment )
		{
			AppGCVMasterItem item = a.Value;

			if( item != null ) {
				attachment_id.Add( item.GetItemID() );
			}
		}

		// Writes the whole current state at once, including the time zone.
		AppGCVDressSetting.SetDressSetting( m_select_bg.GetItemID(), m_select_cloth.GetItemID(), m_select_hair.GetItemID(), m_select_possession.GetItemID(), attachment_id.ToArray(), m_time_zone );
	}
	#endregion

	#region 週間コスチューム
	// ローカルデータ取得
	private AppGCVLocalSelectData GetWeeklyData()
	{
		return AppGCVDressSetting.GetDressSetting();
	}

	// ローカルデータセット
	private void SetWeeklyData( AppGCVLocalSelectData data )
	{
		// Applied in this order: background, possession, cloth, hair, then attachments; the
		// possession goes first because the character rebuild reads it for the possession ID.
		List<AppGCVMasterItem> items = new List<AppGCVMasterItem>();

		items.Add( AppGCVMasterData.GetInstance().GetItem( data.GetBGID() ) );
		items.Add( AppGCVMasterData.GetInstance().GetItem( data.GetPossessionID() ) );
		items.Add( AppGCVMasterData.GetInstance().GetItem( data.GetClothID() ) );
		items.Add( AppGCVMasterData.GetInstance().GetItem( data.GetHairID() ) );

		int[] attachment_ids = data.GetAttachmentID();

		if( attachment_ids != null )
		{
			foreach( int id in attachment_ids )
			{
				items.Add( AppGCVMasterData.GetInstance().GetItem( id ) );
			}
		}

		// ロード開始

		m_is_apply_dress = false;
		// Both off during expansion so intermediate changes aren't saved and possession bundles
		// add no attachments; the callback turns them on, saves the data as given and applies its
		// time zone.
		m_is_set_possession_attachment = false;

		aeCoroutine.Execution( CallSetItems( items, () => {
			m_is_apply_dress = true;
			m_is_set_possession_attachment = true;

			AppGCVDressSetting.SetDressSetting( data );
			SetTimeZone( data.GetTimeZone() );
		} ) );
	}

	// 週間コスチュームメニューを開く
	private void ShowWeeklyMenu()
	{
		m_is_show_weekly_menu = true;

		// カメラ
		float height = WEEKLY_MENU_CAMERA_RECT_Y;

		// The dress menu height applies while both menus are open; both constants are 0.415.
		if( m_is_show_dress_menu ) {
			height = DRESS_MENU_CAMERA_RECT_Y;
		}

		SetCameraViewHeight( height );

		// Menu input is blocked and the Camera, Time and Close buttons are hidden while the weekly
		// menu is open; CloseWeeklyMenu reverses each.
		aeLayerManager.SetUICameraActive( m_menu_layer_id, false );

		if( m_menu_button.ContainsKey( "Camera" ) ) {
			m_menu_button[ "Camera" ].SetActive( false );
		}

		if( m_menu_button.ContainsKey( "Time" ) ) {
			m_menu_button[ "Time" ].SetActive( false );
		}

		if( m_menu_button.ContainsKey( "Close" ) ) {
			m_menu_button[ "Close" ].SetActive( false );
		}
	}

	// 週間コスチュームメニューを閉じる
	private void CloseWeeklyMenu()
	{
		m_is_show_weekly_menu = false;

		// カメラ
		float height = 0.0f;

		// The viewport drops to zero unless the dress menu is still open.
		if( m_is_show_dress_menu ) {
			height = WEEKLY_MENU_CAMERA_RECT_Y;
		}

		SetCameraViewHeight( height );

		aeLayerManager.SetUICameraActive( m_menu_layer_id, true );

		if( m_menu_button.ContainsKey( "Camera" ) ) {
			m_menu_button[ "Camera" ].SetActive( true );
		}

		if( m_menu_button.ContainsKey( "Time" ) ) {
			m_menu_button[ "Time" ].SetActive( true );
		}

		if( m_menu_button.ContainsKey( "Close" ) ) {
			m_menu_button[ "Close" ].SetActive( true );
		}
	}
	#endregion

	#region ポーズ
	// ポーズ
	public void Pause()
	{
		// Stops camera input and the character's running processes; Resume reverses both and
		// clears the flag.
		m_is_pause = true;
		SetCameraControlFlg( false );
		m_character.PauseInitializeProcess();
	}

	// ポーズ解除
	public void Resume()
	{
		m_is_pause = false;
		SetCameraControlFlg( true );
		m_character.PauseTerminateProcess();
	}
	#endregion

	#region カメラ
	// スクリーンショット作成
	private void OnScreenShotCreated( string path, Texture2D texture )
	{
		aeDebug.Log ("スクリーンショット保存");
		// Capture finished: icon and bubble input resume, and the weekly window and menu reappear.
		m_is_screen_shot = false;
		m_weekly_costume_window.SetActive( true );
		m_menu_table.SetActive( true );
	}
	
	// スクリーンショット作成失敗
	private void OnScreenShotFailed()
	{
		aeDebug.Log ("スクリーンショット保存失敗");
		// Same restoration as on success.
		m_is_screen_shot = false;
		m_weekly_costume_window.SetActive( true );
		m_menu_table.SetActive( true );
	}

	// カメラのRectをセット
	private void SetCameraViewHeight( float height )
	{
		// The current viewport bottom picks the direction: up when below the target, otherwise
		// down, including when already equal.
		float start_height = m_viewer_camera.camera.rect.y;

		if( start_height < height ) {
			aeCoroutine.Execution( UpCameraViewHeightAnimation( height ) );
		}
		else {
			aeCoroutine.Execution( DownCameraViewHeightAnimation( height ) );
		}
	}

	// カメラ持ち上げる
	private IEnumerator UpCameraViewHeightAnimation( float height )
	{
		// The start height is read one frame after the request.
		yield return null;

		float start_height = m_viewer_camera.camera.rect.y;
		float now_time = 0.0f;

		// Runs for SHOW_MENU_TIME seconds; afterwards the control rect begins at the new viewport
		// bottom, so drags below it don't move the camera.
		while( now_time < SHOW_MENU_TIME )
		{
			now_time += Time.deltaTime;

			float scale = now_time / SHOW_MENU_TIME;
			Rect camera_rect = m_viewer_camera.camera.rect;
			// Example from 0 to 0.415: halfway through, scale 0.5 gives 0.2075; the value is
			// clamped so it never passes the target.
			camera_rect.y = height * scale - start_height * ( 1.0f - scale );

			if( camera_rect.y > height ) {
				camera_rect.y = height;
			}

			m_viewer_camera.camera.rect = camera_rect;

			yield return null;
		}

		// カメラコントロールの矩形領域セット
		m_viewer_camera.SetControlRect( new Rect( 0.0f, height, 1.0f, 1.0f ) );
	}

	// カメラ降ろす
	private IEnumerator DownCameraViewHeightAnimation( float height )
	{
		yield return null;

		float start_height = m_viewer_camera.camera.rect.y;
		// Counts down from CLOSE_MENU_TIME; example from 0.415 to 0: scale 0.5 gives 0.2075,
		// clamped so it never goes below the target. The control rect is reset afterwards the same
		// way.
		float now_time = CLOSE_MENU_TIME;

		while( now_time > 0.0f )
		{
			now_time -= Time.deltaTime;

			float scale = now_time / CLOSE_MENU_TIME;
			Rect camera_rect = m_viewer_camera.camera.rect;
			camera_rect.y = start_height * scale - height * ( 1.0f - scale );

			if( camera_rect.y < height ) {
				camera_rect.y = height;
			}

			m_viewer_camera.camera.rect = camera_rect;

			yield return null;
		}

		// カメラコントロールの矩形領域セット
		m_viewer_camera.SetControlRect( new Rect( 0.0f, height, 1.0f, 1.0f ) );
	}
	#endregion

	#region 汎用
	// アクティブアニメーション
	private void PlayActiveAnimation( aeUIAnimationComponent ui_anim, bool active, System.Action callback )
	{
		// アクティブ・非アクティブアニメーション取得
		string anim_name = ui_anim.ACTIVE_ANIMATION_NAME;

		if( !active ) {
			anim_name = ui_anim.NON_ACTIVE_ANIMATION_NAME;
		}

		// アニメーションを開始
		ui_anim.gameObject.SetActive( true );

		// The object is activated so even the hide animation can play, and is set to its final
		// state when the clip ends, before the callback.
		aeCoroutine.Execution( CallPlayAnimation( ui_anim.animation, anim_name, () => {

			// 正常状態に戻す
			ui_anim.gameObject.SetActive( active );

			// コールバック
			if( callback != null ) {
				callback();
			}
		} ) );
	}

	// アニメーションコルーチン
	private IEnumerator CallPlayAnimation( Animation anim, string name, System.Action callback )
	{
		// Starts the clip now, stopping all others.
		AnimationState state = anim.PlayQueued( name, QueueMode.PlayNow, PlayMode.StopAll );

		// ClampForever holds the last frame and lets normalizedTime pass 1, which ends the wait
		// loop below.
		state.wrapMode = WrapMode.ClampForever;

		while( state.normalizedTime <= 1.0f ) {
			yield return null;
		}

		// コールバック
		if( callback != null ) {
			callback();
		}
	}
	#endregion

	#region 時間帯
	// 時間帯セット
	private void SetNextTimeZone()
	{
		// Walks forward from the current zone, wrapping, and takes the first zone whose bit is set
		// in the background's allowed mask. Example with three zones and current index 1: indexes
		// 2, 0, then 1 are tried; if only bit 0 is set, zone 0 is chosen.
		int tz_index = (int)m_time_zone;
		int max_zone = System.Enum.GetNames( typeof(eTimeZone) ).Length;
		AppGCVMasterBG bg_data = AppGCVMasterData.GetInstance().GetBGData( m_select_bg.GetItemID() );

		// ループして時間帯を設定する
		for( int i = 0; i < max_zone; i++ )
		{
			tz_index ++;
			tz_index %= max_zone;

			// 時間帯を設定できるかチェック
			if( ( bg_data.GetSetTime() & ( 1 << tz_index ) ) != 0 )
			{
				SetTimeZone( (eTimeZone)tz_index );
				break;
			}
		}

		// 保存
		SaveDressSetting();
	}

	// 時間帯セット
	public void SetTimeZone( eTimeZone time_zone )
	{
		// Stored first, so loads started afterwards use the new zone.
		m_time_zone = time_zone;

		// With the background loaded, the character and camera tone follow in the background's
		// completion callback; during a background rebuild they apply at once, and the rebuild's
		// callback calls this again.
		if( m_is_loaded_bg )
		{
			m_background.SetTimeZone( time_zone, delegate() {

				if( m_is_loaded_character ) {
					m_character.SetTimeZone( time_zone );
				}

				AppTimeZoneHelper.SetToneCurve( time_zone, m_viewer_camera.gameObject );
			} );
		}
		else
		{
			if( m_is_loaded_character ) {
				m_character.SetTimeZone( time_zone );
			}

			AppTimeZoneHelper.SetToneCurve( time_zone, m_viewer_camera.gameObject );
		}
	}
	#endregion

	#region 汎用
	// ロード中かどうか
	private bool IsLoading()
	{
		// True while the background or character is loading, a set is being expanded, or any
		// attachment is still loading.
		return ( !m_is_loaded_bg || !m_is_loaded_character || m_is_loading_set || AppAttachmentHelper.IsAllLoaded() == false );
	}

	// メニュー画面中かどうか
	private bool IsShowMenu()
	{
		return ( m_is_show_dress_menu || m_is_show_weekly_menu );
	}

	// はじめの更新処理を実行するかどうか
	public bool Is3DUpdate()
	{
		// Whether 3D input should run: nothing loading and no menu open.
		return ( !IsLoading() && !IsShowMenu() );
	}

	// バブルが当たった時
	private void HitBuble( Vector3 shoot_pos, Vector3 hit_pos )
	{
		// レイキャストで当たったか取得
		Ray ray = new Ray( shoot_pos, Vector3.Normalize( hit_pos - shoot_pos ) );
		// The ray runs from the shot origin toward the hit point and reaches 20% past it; only the
		// HitBox layer is tested.
		float distance = Vector3.Distance( hit_pos, shoot_pos ) * 1.2f;
		RaycastHit ray_hit;

		// ヒットボックスのレイヤーだけあたり判定をとるように変更。
		if( Physics.Raycast( ray, out ray_hit, distance, 1 << LayerMask.NameToLayer("HitBox") ) )
		{
			// ヒットレイヤーめんどくさいのでタグにしました。
			m_character.WetCharacter( ray_hit.collider.tag, ray_hit.point );
			// The collider's tag and hit point go to both the wet and reaction calls, then a
			// splash effect and sound play at that point.
			m_character.PlayCharacterReactionWithPlace( ray_hit.collider.tag, ray_hit.point );

			// エフェクト生成
			aeEffectManager.Regist( aeEffectFileName.eList.SplashA, ray_hit.point, Vector3.zero, Vector3.one );

			// SE再生
			aeSoundManager.GetSE().Play( aeSoundFileName.eList.SeSplash );
		}
	}

	// キャラクターの目線のenable指定
	public void SetLookTargetEnable( bool enable )
	{
		if( enable ) {
			// Enabled, the character looks at the viewer camera; disabled clears the target.
			m_character.SetLookTarget( m_viewer_camera.transform );
		}
		else {
			m_character.SetLookTarget( null );
		}
	}

	// 発射間隔タイプ指定
	public void SetShootIntervalType( eShootIntervalType type )
	{
		switch( type )
		{
		case eShootIntervalType.None:
			m_buble.SetShootInterval( 0.0f );
			break;

		case eShootIntervalType.Short:
			m_buble.SetShootInterval( SHOOT_INTERVAL );
			break;

		case eShootIntervalType.Long:
			m_buble.SetShootInterval( 1.0f );
			break;
		}
		m_shoot_interval_type = type;
	}

	// カメラのControlENABLEを指定
	public void SetCameraControlFlg( bool flg )
	{
		m_viewer_camera.SetUpdateFlg( flg );
	}

	// カメラの位置をリセット
	public void ResetCamera()
	{
		// Restores the position, angle and look target set at load.
		m_viewer_camera.transform.position = CAMERA_POS;
		m_viewer_camera.transform.eulerAngles = CAMERA_ANGLE;
		m_viewer_camera.VIEW_TARGET = m_def_viewer_target;
	}

	// カメラボタンのEnable設定
	private void SetCameraButtonActive( bool active )
	{
		// Without a Camera button nothing happens.
		if( !m_menu_button.ContainsKey( "Camera" ) ) {
			return;
		}

		GameObject target = m_menu_button[ "Camera" ];

		// ボタンだけ非アクティブ
		target.collider.enabled = active;

		// 親を取得して、そのトランスフォーム以下を薄くする
		AppTweenAlpha twalpha = target.transform.parent.GetComponent<AppTweenAlpha>();

		// With the collider disabled the button can't be tapped, and the parent's alpha tween dims
		// it to half.
		if( active ) {
			twalpha.ALPTHA = 1.0f;
		}
		else {
			twalpha.ALPTHA = 0.5f;
		}
	}
	
	#endregion
}

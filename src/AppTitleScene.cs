/*
 * Runs the title screen: it loads the title prefab into a UI layer, wires the tap and transfer
 * buttons and opens the scene-change effect. A tap first requests the asset bundle version. When
 * that returns, login starts with this scene as the response handler. A successful login builds
 * the player status, starts the voice bundle download and moves to the my-page scene.
 * m_is_requesting and m_transfer_window together gate both buttons, so login and the transfer
 * window never run at the same time.
 */
using UnityEngine;

/// <summary>
/// タイトルシーン.タップでアセットバンドルのバージョンを取得してからログインし、マイページへ進む.
/// 引き継ぎボタンで引き継ぎIDの入力ウィンドウを開く.
/// </summary>
public class AppTitleScene : aeSceneBase, AppRequestLogin.ResponseLogin
{
	private const string TITLE_PREFAB_PATH = "2D/UI/Prefab/UIP_Title";
	private const string NEXT_SCENE_NAME = "UI_MyPageScene";

	/// <summary>
	/// The enum names double as lookup keys: eObjectID.Tap.ToString() gives "Tap", the key used to
	/// find the button in the prefab's item table.
	/// </summary>
	private enum eObjectID
	{
		Tap,
		Transfer,
	}

	private GameObject m_title_object;

	private aeUIButtonComponent m_tap_button;

	private aeUIButtonComponent m_transfer_button;

	private AppTransferInputWindow m_transfer_window;

	/// <summary>
	/// Set only once the version has arrived and login begins, and cleared when login fails.
	/// </summary>
	private bool m_is_requesting;

	public override void StartExecution()
	{
		base.StartExecution();
		AppOptionHelper.Load(); //保存したオプション(音量)を反映
		long handle_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		m_title_object = aeResource.Load<GameObject>( TITLE_PREFAB_PATH, true );
		aeLayerManager.SetGameObjectToPanel( handle_id, m_title_object );

		AppItemTableComponent items = aeGameObject.GetComponent<AppItemTableComponent>( m_title_object );
		m_tap_button = aeGameObject.GetComponent<aeUIButtonComponent>( items.GetObjectFromKey( eObjectID.Tap.ToString() ) );
		m_tap_button.RegistrButtonActionEvent( OnTapButton );
		m_transfer_button = aeGameObject.GetComponent<aeUIButtonComponent>( items.GetObjectFromKey( eObjectID.Transfer.ToString() ) );
		m_transfer_button.RegistrButtonActionEvent( OnTransferButton );

		aeSceneManager.GetInstance().OpenSceneCahngeEffect();
	}

	public override void EndExecution()
	{
		base.EndExecution();
		// Closes any open transfer window before the references are dropped. CloseTransferWindow
		// does nothing when no window is open.
		CloseTransferWindow();
		m_tap_button = null;
		m_transfer_button = null;
		m_title_object = null;
	}

	/// <summary>
	/// タップ.バージョン取得からログインを始める.
	/// バージョン取得のエラーは知らされないので、ログインを始めるまではもう一度タップできる.
	/// </summary>
	private void OnTapButton( aeUIButtonComponent button )
	{
		if( m_is_requesting || m_transfer_window != null ) return;
		AppRequestAssetBundleVersion.Request( OnVersionReceived );
	}

	private void OnVersionReceived()
	{
		// Several taps can queue several version requests. This guard lets only the first response
		// to arrive start a login.
		if( m_is_requesting ) return;
		m_is_requesting = true;
		AppRequestLogin request = new AppRequestLogin( this );
		request.Request();
	}

	/// <summary>
	/// ログイン成功.
	/// </summary>
	public void OnSuccess()
	{
		AppPlayerStatusHelper.GetInstance().CreateUserStatus();
		AppSoundAsset.DownloadVoiceBundle( null );
		aeSceneManager.GetInstance().ChangeScene( NEXT_SCENE_NAME );
	}

	/// <summary>
	/// ログイン失敗.エラーウィンドウが閉じたらもう一度タップできる.
	/// </summary>
	public void OnError( string error )
	{
		m_is_requesting = false;
	}

	/// <summary>
	/// 引き継ぎIDの入力ウィンドウを開く.
	/// </summary>
	private void OnTransferButton( aeUIButtonComponent button )
	{
		if( m_is_requesting || m_transfer_window != null ) return;
		m_transfer_window = new AppTransferInputWindow();
		// The same close handler is passed for both callbacks, so either outcome disposes the
		// window and frees both buttons again.
		m_transfer_window.Create( CloseTransferWindow, CloseTransferWindow );
		m_transfer_window.Show();
	}

	private void CloseTransferWindow()
	{
		if( m_transfer_window == null ) return;
		m_transfer_window.Dispose();
		m_transfer_window = null;
	}
}

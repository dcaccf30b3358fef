/*
 * Controls a download progress UI that is loaded lazily from the UIP_Download prefab. The first
 * call to Show, ShowProgress or ShowAnimation loads it and registers it with a layer-manager layer
 * that is not auto-deleted. It then fetches the progress bar, the count display and the Animation
 * and Main sub-objects by key. Show and Hidden switch the whole root on and off, while the
 * Progress and Animation pairs switch their own sub-objects separately. The Hidden calls and
 * SetProgress do nothing until the UI exists.
 */
using UnityEngine;

/// <summary>
/// 進行状況を操作します
/// </summary>
public class AppAssetBundleProgress
{
	/// <summary>
	/// Null until Create runs; whether it is set is the only record that creation has happened.
	/// </summary>
	private GameObject m_root_object = null;

	private UISlider m_progress_bar = null;

	private AppNumberComponent m_download_count = null;

	private GameObject m_anime_object = null;

	private GameObject m_main_object = null;

	private const string UI_PATH = "2D/UI/Prefab/UIP_Download";

	/// <summary>
	/// 表示します
	/// </summary>
	public void Show()
	{
		// Create must run first because the root is null before the first call.
		Create();

		// 非表示中なら表示します
		if( !m_root_object.activeSelf )
			m_root_object.SetActive( true );
	}

	/// <summary>
	/// 非表示にします
	/// </summary>
	public void Hidden()
	{
		// 作成されていなければ処理はいらない
		if( !m_root_object )
			return;

		// 表示中なら非表示にします
		if( m_root_object.activeSelf )
			m_root_object.SetActive( false );
	}

	/// <summary>
	/// 進行ゲージの表示
	/// </summary>
	public void ShowProgress()
	{
		// Creating here also makes the root exist, but this only switches Main; the root's own
		// active state is left to Show and Hidden.
		Create();

		// 表示中なら処理はいらない
		if ( m_main_object.activeSelf )
			return;

		m_main_object.SetActive( true );
	}

	/// <summary>
	/// 進行ゲージの非表示
	/// </summary>
	public void HiddenProgress()
	{
		// Nothing was created yet, so there is nothing to hide.
		if( !m_main_object )
			return;

		// 非表示中なら処理はいらない
		if ( !m_main_object.activeSelf )
			return;

		m_main_object.SetActive( false );
	}

	/// <summary>
	/// アニメーションを表示します
	/// </summary>
	public void ShowAnimation()
	{
		// As with ShowProgress, this switches only the Animation sub-object and leaves the root's
		// state alone.
		Create();

		// 表示中なら処理はいらない
		if ( m_anime_object.activeSelf )
			return;

		m_anime_object.SetActive( true );
	}

	/// <summary>
	/// アニメーションを非表示にします
	/// </summary>
	public void HiddenAnimation()
	{
		if( !m_anime_object )
			return;

		// 非表示中なら処理はいらない
		if ( !m_anime_object.activeSelf )
			return;

		m_anime_object.SetActive( false );
	}

	/// <summary>
	/// 進捗状況を設定します
	/// </summary>
	/// <param name="state">リクエストクラス</param>
	public void SetProgress( AppAssetBundleManager.RequestStatus state )
	{
		// Before the UI is created the bar and count are null, so the update is skipped. The bar
		// value works out to (WAIT_COUNT + LOADING_PROGRESS − 1) / MAX_COUNT. For example, with
		// MAX_COUNT 4, WAIT_COUNT 2 and a LOADING_PROGRESS of 0.5, the value is 0.5 + 0.125 − 0.25
		// = 0.375.
		if( !m_root_object ) return;

		// 現在のロード進行度を割合に
		float current_sent_size = state.LOADING_PROGRESS / state.MAX_COUNT;

		//待機中のリクエスト数を加算
		float wait_req_size = (float)state.WAIT_COUNT / (float)state.MAX_COUNT;

		//待機中と実際に読み込めるファイル数の差を調整(読み込み終了するまで0になってるので)
		float adjust_req_size = 1.0f / (float)state.MAX_COUNT;

		// セット
		m_progress_bar.value = wait_req_size + current_sent_size - adjust_req_size ;

		// The count display gets MAX_COUNT as its common number and WAIT_COUNT as its current
		// number.
		m_download_count.SetCommonNumber( state.MAX_COUNT );
		m_download_count.SetNumber( state.WAIT_COUNT );
	}

	/// <summary>
	/// アセットバンドルダウンロード用のオブジェトを作成します
	/// </summary>
	private void Create()
	{
		// Checking the root makes the prefab load and layer registration happen only once per
		// instance.
		if( m_root_object ) 
			return;
			
		// UIのロード
		m_root_object = aeResource.Load<GameObject>( UI_PATH, true );
	
		// レイヤーマネージャーにゲームオブジェクトを登録
		long layer_handle = aeLayerManager.Regist( "_AppConnectionRoot",
												   "_AppConnectionCamera",
			                                       "_AppConnectionPanel" );
		
		// カメラの深度を設定
		aeLayerManager.SetCameraDepth( layer_handle, 85f );

		// シーン遷移で消さない
		aeLayerManager.DontAutoDelete( layer_handle );

		//Zのポジションをずらす
		aeLayerManager.SetRootPosition( layer_handle, AppLayerSetting.CONNECTION_ROOT_POSITION );

		// UIのPanelにオブジェクトを登録する
		aeLayerManager.SetGameObjectToPanel( layer_handle, m_root_object );

		// 親の設定でpositionとかscaleとかが変わったら戻す
		m_root_object.transform.localPosition = Vector3.zero;
		m_root_object.transform.localScale	  = Vector3.one;

		// The prefab must carry an AppItemTableComponent that holds the keys "ProgressBar",
		// "Count", "Animation" and "Main".
		AppItemTableComponent items	 = m_root_object.GetComponent<AppItemTableComponent>();

		m_progress_bar  = items.GetObjectFromKey("ProgressBar").GetComponent<UISlider>();
		m_download_count= items.GetObjectFromKey("Count").GetComponent<AppNumberComponent>();
	
		m_anime_object  = items.GetObjectFromKey("Animation");

		m_main_object	= items.GetObjectFromKey("Main");
	}
}

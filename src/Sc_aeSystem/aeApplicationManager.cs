/*
 * Keeps one manager object that persists across scene loads and drives the app's per-frame
 * systems. Instance builds it on first use, together with a display-clear camera, a 30 fps target
 * and an audio listener. Each Update first handles a pending scene-change request, then runs the
 * touch, scene, task, sound, HTTP, material, asset bundle and asset sound managers in a fixed
 * order. Scene loads, pause and resume are passed on to the scene manager and the others, and the
 * asset bundle version is saved on pause and on quit.
 */
using UnityEngine;

/// <summary>
/// アプリケーションマネージャー.
/// </summary>
public class aeApplicationManager : aeMonoBehaviourBase
{
	/// <summary>
	/// デフォルトのFPS.
	/// </summary>
	public static int DEFAULT_FRAME_RATE = 30 ;

	/// <summary>
	/// インスタンスを得る.
	/// </summary>
	public static aeApplicationManager Instance()
	{
		// Every setup step runs only on the first call. Later calls return the same component, so
		// changes to DEFAULT_FRAME_RATE after that do not reach this setup.
		if( m_instance == null )
		{
			// シングルトンでGameObjectごとに作成して保持する
			GameObject	obj = new GameObject( "__aeApplicationManager" ) ;

			// シーンをまたいでも破棄しない.
			aeGameObject.DontDeleteOnLoad( obj ) ;

			// インスタンスを取得.
			m_instance = aeGameObject.AddComponent<aeApplicationManager>( obj ) ;

			// 画面をクリアするカメラを作成.
			AppDisplayClearCamera.Create() ;
			
			// フレームレートの設定.
			aeUnityEngine.aeApplication.SetTargetFrameRate( DEFAULT_FRAME_RATE ) ;

			// AudioListener生成.
			AppAudioListener.Create() ;
		}
		
		return m_instance ;
	}
	
	/// <summary>
	/// インスタンス.
	/// </summary>
	private static aeApplicationManager m_instance	= null ;

	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		// シーン切り替え要求があるか調べる.
		if( aeUIEventManager.GetInstance().IsSceneChangeActive() == true )
		{
			ChangeScene() ;
		}

		// タッチマネージャ実行.
		aeTouchManager.GetInstance().Execution() ;

		// シーンマネージャ実行.
		aeSceneManager.GetInstance().Execution() ;

		// 擬似非同期処理を実行する.
		aeObjectTaskManager.GetInstance().Execution() ;

		// サウンド制御.
		aeSoundManager.Execution() ;

		// Httpリクエスト制御.
		aeHttpRequestManager.GetInstance().Execution() ;

		// マテリアル遅延ロード.
		AppCardMaterialManager.GetInstance().Execution() ;

		// アセットバンドルの非同期制御.
		AppAssetBundleManager.Execution() ;

		// アセット音源の遅延ロード.
		AppAssetSoundManager.Execution() ;
	}

	/// <summary>
	/// シーン切り替え.
	/// </summary>
	private bool ChangeScene()
	{
		aeUIEventData		scene_data	= aeUIEventManager.GetInstance().GetSceneChangeData() ;
		// With no pending data nothing changes and false is returned.
		if( scene_data != null )
		{
			// A request named "Back" returns to the previous scene instead of loading a scene by
			// that name.
			if( scene_data.SCENE_NAME == "Back" )
			{
				// 戻る.
				aeSceneManager.GetInstance().BackScene() ;
			}
			else
			{
				// 切り替え.
				aeSceneManager.GetInstance().ChangeScene( scene_data.SCENE_NAME, false, scene_data.SCENE_CHANGE_PREFAB_NAME ) ;
			}
			// The handled request is removed from the event manager after the scene call.
			aeUIEventManager.GetInstance().DeleteUiEvent( scene_data ) ;
			return true ;
		}
		return false ;
	}

	/// <summary>
	/// シーンロード時の処理.
	/// </summary>
	void OnLevelWasLoaded()
	{
		// レイヤーマネージャ解放.
		aeLayerManager.OnSenseChange() ;

		// エフェクトマネージャの解放.
		aeEffectManager.OnChangeScene() ;

		aeSceneManager.GetInstance().OnSceneLoadCompleted() ;

		// マテリアルの解放.
		AppCardMaterialManager.GetInstance().ReleaseOnSceneStart( aeUnityEngine.aeApplication.GetLoadedLevelName() ) ;
		
		// PopUpWindow解放.
		AppPopUpWindow.SetHandleID( -1 ) ;
	}

	/// <summary>
	/// アプリケーションの一時停止と再開.
	/// </summary>
	void OnApplicationPause( bool pauseStatus )
	{
		// pauseStatus=true 一時停止する直前.
		// pauseStatus=false 一時停止から開始する直前.
		if( pauseStatus == true )
		{
			// 一時停止.
			aeSceneManager.GetInstance().OnPaused() ;

			// アセットバンドルのバージョンを更新.
			AppAssetBundleVersion.Save() ;
		}
		else
		{
			// 再開.
			aeSceneManager.GetInstance().OnResumed() ;
		}
	}

	/// <summary>
	/// アプリケーションの終了.
	/// </summary>
	void OnApplicationQuit()
	{
		// アセットバンドルのバージョンを更新.
		AppAssetBundleVersion.Save() ;
	}
}

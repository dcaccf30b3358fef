/*
 * Runs scene transitions as a lazily created singleton. ChangeScene logs the scene being left, and
 * BackScene pops that log. Both then go through ChangeSceneMain, which disables input, activates a
 * dedicated transition layer and plays a close animation. When that animation ends,
 * OnCloseAnimationEnded tears down tasks and caches and starts a sync or async level load. A
 * caller must then invoke OpenSceneCahngeEffect, whose open animation re-enables input and hides
 * the layer. m_status moves ChangeClose → Close → ChangeOpen → Normal, and a flag set by
 * MoveToTitleScene makes the next close also reset several singleton managers.
 */
using UnityEngine;

/// <summary>
/// シーン管理
/// </summary>
public class aeSceneManager : aeBase
{

	/// <summary>
	/// Bit indices into m_flag, cast to int at each use.
	/// </summary>
	private enum eFlag:int
	{
		ResetOnSceneChange = 0,
	}

	/// <summary>
	/// Transition phase reported by GetStatus; it is None before the first transition and after
	/// Release.
	/// </summary>
	public enum eSceneStatus
	{
		None = 0,
		ChangeOpen,
		ChangeClose,
		Close,
		Normal,
	}

	/// <summary>
	/// Names passed to aeLayerManager.Regist for the layer that hosts the transition effect.
	/// </summary>
	private const string SCENE_CHANGE_ROOT		  = "__aeSceneChangeRoot";
	private const string SCENE_CHANGE_CAMERA	  = "__aeSceneChangeCamera";
	private const string SCENE_CHANGE_PANEL		  = "__aeSceneChangePanel";
	private const string DEFAULT_SCENE_CHANGE_EFFECT_NAME = "UIP_SceneChange_Wh";

	private static aeSceneManager m_instance = null;
	private aeSceneBase m_now_scene = null;
	/// <summary>
	/// The next two fields carry ChangeSceneMain's arguments until OnCloseAnimationEnded starts the
	/// load.
	/// </summary>
	private string m_next_scene_name = null;
	private bool m_sync = false;
	/// <summary>
	/// Null after a synchronous load, which GetAsyncLoadCompleted and GetAsyncLoadProgress report
	/// as -1.
	/// </summary>
	private AsyncOperation m_async_operation = null;
	/// <summary>
	/// Cleared when a load starts and set only by OnSceneLoadCompleted.
	/// </summary>
	private bool m_load_completed = false;
	private eSceneStatus m_status = eSceneStatus.None;
	private AppSceneChangeEffectCompornent.OnSceneOpenEnded m_open_end_callback = null;
	private AppSceneList.eUiStatus m_next_header_footer_status = AppSceneList.eUiStatus.None;
	private AppSceneList.eUiStatus m_now_header_footer_status = AppSceneList.eUiStatus.None;
	/// <summary>
	/// Id of the transition layer; Release sets it to -1 and CreateSceneChangeRoot assigns a new
	/// one.
	/// </summary>
	private	long m_layer_id = -1;
	private aeFlag m_flag = null;
	private SceneLog.AppSceneLog m_scene_log = new SceneLog.AppSceneLog();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	private aeSceneManager()
	{
		m_now_scene = null;
		m_async_operation = null;
		m_flag = new aeFlag();

		CreateSceneChangeRoot();
	}

	private void CreateSceneChangeRoot()
	{
		// Starts with header and footer hidden at depths 60 and 41, the root moved to (10000,
		// -10000, 0) and camera depth 50; SortDepthOrder adjusts these per transition.
		m_layer_id = aeLayerManager.Regist( SCENE_CHANGE_ROOT, SCENE_CHANGE_CAMERA, SCENE_CHANGE_PANEL );
		AppHeaderUI.GetInstance().Hidden();
		AppHeaderUI.GetInstance().SetDepth(60);
		AppFooterUI.GetInstance().Hidden();
		AppFooterUI.GetInstance().SetDepth(41);
		aeLayerManager.SetRootPosition( m_layer_id, new Vector3( 10000, -10000, 0 ) );
		aeLayerManager.DontAutoDelete( m_layer_id );
		aeLayerManager.SetCameraDepth( m_layer_id, 50.0f );
	}
	
	private long GetUIRootLayerID()
	{
		// Calls Regist with fixed names on every use to obtain the main UI root layer id.
		return aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
	}
	
	private void SetUIRootActive( bool flag )
	{
		aeLayerManager.SetUICameraActive( GetUIRootLayerID(), flag );
	}
	
	public static aeSceneManager GetInstance()
	{
		if( m_instance == null )
		{
			m_instance = new aeSceneManager();
		}
		return m_instance;
	}
	
	public void RegistSceneClass( aeSceneBase scene )
	{
		Regist( scene );
	}

	private void Regist( aeSceneBase scene )
	{
		// Replaces the current scene without calling EndExecution on the old one; StartChangeScene
		// does that before a load.
		m_now_scene = scene;
		m_now_scene.StartExecution();
	}

	public void Execution()
	{
		if( m_now_scene != null )
		{
			m_now_scene.Execution();
		}
	}
	
	public eSceneStatus GetStatus()
	{
		return m_status;
	}
	
	public string GetPreviousSceneName()
	{
		return m_scene_log.GetPreviousScene();
	}
	
	public void ChangeScene( string name )
	{
		ChangeScene( name, false, string.Empty );
	}
	
	public void ChangeScene( string name, bool sync )
	{
		ChangeScene( name, sync, string.Empty );
	}
	
	public void ChangeScene( string name, string scene_change_effect_name )
	{
		ChangeScene( name, false, scene_change_effect_name );
	}

	public void ChangeScene( string name, bool sync, string scene_change_effect_name )
	{
		// The scene being left is logged before any checks, so it is recorded even if
		// ChangeSceneMain returns early.
		string now_scene_name = aeUnityEngine.aeApplication.GetLoadedLevelName();
		m_scene_log.AddScene( now_scene_name );
		ChangeSceneMain( name, sync, scene_change_effect_name );
	}

	private void ChangeSceneMain( string name, bool sync, string scene_change_effect_name )
	{
		string now_scene_name = aeUnityEngine.aeApplication.GetLoadedLevelName();
		// Changing to the already loaded level only warns; status and layers stay untouched.
		if( name == now_scene_name ) 
		{
			aeDebug.Warning( "ChangeScene Warning!! -> Now Scene == Next Scene" );
			return;
		}

		// Input and the UI root camera are switched off and the transition layer shown before the
		// date check, so the forced-title popup path also leaves them this way.
		AppHeaderUI.GetInstance().SetButtonActive(false);
		AppFooterUI.GetInstance().SetButtonActive(false);
		
		SetUIRootActive(false);
		aeLayerManager.SetRootActive( m_layer_id, true );

		// After a date change, unless the pair is exempt, a popup replaces the transition and the
		// change flag is cleared.
		if( AppDateChangeCheck.IsDateChanged()
		&& false == AppSceneList.IsForceTransitionScenePair( name, now_scene_name ) )
		{
			ForceTransitionTitleScene();
			AppDateChangeCheck.SetDateChangedOff();
			return;
		}

		m_next_scene_name = name;
		m_sync = sync;
		// Both statuses feed SortDepthOrder now and ShowHeaderFooter when the open animation
		// starts.
		m_next_header_footer_status = AppSceneList.GetHeaderFooterStatus( m_next_scene_name );
		m_now_header_footer_status = AppSceneList.GetHeaderFooterStatus( now_scene_name );

		// The overloads pass string.Empty, so null or empty selects the default effect.
		if( scene_change_effect_name == null || scene_change_effect_name.Length == 0 )
		{
			AppSceneChangeEffect.GetInstance().SetEffectName( DEFAULT_SCENE_CHANGE_EFFECT_NAME,
															  m_layer_id );
		}
		else
		{
			AppSceneChangeEffect.GetInstance().SetEffectName( scene_change_effect_name,
															  m_layer_id );
		}
		
		// SortDepthOrder reads m_now_scene without a null check, so a scene must be registered
		// before a transition gets this far.
		SortDepthOrder();
		AppSceneChangeEffect.GetInstance().PlayCloseAnimation( OnCloseAnimationEnded );
		m_status = eSceneStatus.ChangeClose;
	}

	public void BackScene()
	{
		BackScene( false );
	}
	
	public void BackScene( bool sync )
	{
		BackScene( sync, string.Empty );
	}
	
	public void BackScene( string scene_change_effect_name )
	{
		BackScene( false, scene_change_effect_name );
	}

	/// <summary>
	/// Removes log entries until the reported previous scene differs from the loaded level. It then
	/// changes scene through ChangeSceneMain, so going back does not log the scene being left. A
	/// null result changes nothing.
	/// </summary>
	public void BackScene( bool sync, string scene_change_effect_name )
	{
		string pre_scene = string.Empty;
		
		while( true )
		{
			pre_scene = m_scene_log.GetPreviousScene();
			m_scene_log.RemoveLastScene();
			if( pre_scene != aeUnityEngine.aeApplication.GetLoadedLevelName() ) break;
		}
		
		if( pre_scene != null )
		{
			ChangeSceneMain( pre_scene, sync, scene_change_effect_name );
		}
	}
			
	private void OnCloseAnimationEnded()
	{
		// Runs with the screen covered: tasks and the object cache are cleared before the next
		// level loads.
		aeObjectTaskManager.GetInstance().UnRegistAll();
		aeGameObjectCache.Delete();
		
		// Set only by MoveToTitleScene. Release has already set m_layer_id to -1, so
		// CreateSceneChangeRoot registers the layer again after the managers are reset.
		if( m_flag.IsOn((int)eFlag.ResetOnSceneChange) )
		{
			ResetSingleToneManager();
			aeObjectTaskManager.GetInstance().UnRegist( AppFooterUI.GetInstance().GetTaskId() );
			aeObjectTaskManager.GetInstance().UnRegist( AppHeaderUI.GetInstance().GetTaskId() );
			CreateSceneChangeRoot();
			m_flag.Off((int)eFlag.ResetOnSceneChange);
		}
		
		aeUIManager.GetInstance().OnSceneChange();
		// Uses m_next_scene_name and m_sync stored by ChangeSceneMain; Release leaves the name
		// intact, so a title transition still loads TitleScene.
		StartChangeScene( m_next_scene_name, m_sync );
		m_status = eSceneStatus.Close;
	}

	public void OpenSceneCahngeEffect()
	{
		OpenSceneCahngeEffect( (AppSceneChangeEffectCompornent.OnSceneOpenEnded)null );
	}

	public void OpenSceneCahngeEffect( AppSceneChangeEffectCompornent.OnSceneOpenEnded callback )
	{
		// The callback is kept until the open animation ends; overwriting it before then drops the
		// earlier one.
		m_open_end_callback = callback;
		ShowHeaderFooter();
		AppSceneChangeEffect.GetInstance().PlayOpenAnimation( OnOpenAnimationEnded );
		m_status = eSceneStatus.ChangeOpen;
	}
	
	private void OnOpenAnimationEnded()
	{
		// Input and the UI root come back before the caller's callback runs. The transition layer
		// is hidden last.
		AppHeaderUI.GetInstance().SetButtonActive(true);
		AppFooterUI.GetInstance().SetButtonActive(true);
		SetUIRootActive(true);
		
		if( m_open_end_callback != null )
		{
			m_open_end_callback();
		}
		
		AppHeaderUI.GetInstance().OnSceneChangeEnd();
		AppFooterUI.GetInstance().OnSceneChangeEnd();
		
		aeLayerManager.SetRootActive( m_layer_id, false );
		m_status = eSceneStatus.Normal;
	}

	/// <summary>
	/// Ends the current scene and nulls it; RegistSceneClass installs the next one.
	/// </summary>
	private void StartChangeScene( string name, bool sync )
	{
		string current_name = aeUnityEngine.aeApplication.GetLoadedLevelName();
		if( name != current_name ) 
		{
			if( m_now_scene != null )
			{
				m_now_scene.EndExecution();
				m_now_scene = null;
			}
			
			m_load_completed = false;
			if( sync == true )
			{
				// A synchronous load keeps no operation, so the async queries return -1.
				m_async_operation = null;
				aeUnityEngine.aeApplication.LoadLevel( name );
			}
			else
			{
				m_async_operation = aeUnityEngine.aeApplication.LoadLevelAsync( name );
			}
		}
	}
	
	/// <summary>
	/// Additive loads leave m_now_scene and m_load_completed alone but overwrite the stored async
	/// operation.
	/// </summary>
	public void AddScene( string name, bool sync )
	{
		string current_name = aeUnityEngine.aeApplication.GetLoadedLevelName();
		if( name != current_name ) 
		{
			if( sync == true )
			{
				m_async_operation = null;
				aeUnityEngine.aeApplication.LoadLevelAdditive( name );
			}
			else
			{
				m_async_operation = aeUnityEngine.aeApplication.LoadLevelAdditiveAsync( name );
			}
		}
	}
	
	public void OnSceneLoadCompleted()
	{
		m_load_completed = true;
		// The UI root camera is switched off again on load completion; only OnOpenAnimationEnded
		// turns it back on.
		SetUIRootActive( false );
	}
	
	public void OnPaused()
	{
		if( m_now_scene == null ) return;
		m_now_scene.OnPaused();
	}
	
	public void OnResumed()
	{
		if( m_now_scene == null ) return;
		m_now_scene.OnResumed();
	}
	
	public bool HasSceneLoadCompleted()
	{
		return m_load_completed;
	}
	
	/// <summary>
	/// Returns -1 with no operation (synchronous or none), 1 when done, and 0 while loading.
	/// </summary>
	public int GetAsyncLoadCompleted()
	{
		if( m_async_operation == null ) return -1; 
		if( m_async_operation.isDone == true ) return 1;
		return 0;
	}
	
	public float GetAsyncLoadProgress()
	{
		if( m_async_operation == null ) return -1.0f; 
		return m_async_operation.progress;
	}
	
	private void SortDepthOrder()
	{
		// The transition camera goes to depth 80 when the current scene reports its second object
		// active, otherwise 50.
		aeLayerManager.SetCameraDepth( m_layer_id, (m_now_scene.IsSecondObjectActive()) ? 80.0f : 50.0f );

		AppHeaderUI header4 = AppHeaderUI.GetInstance();
		// Header depth is 61 if both scenes show a header. Otherwise it is 41 when the next shows
		// Footer or None, and 61 if not. For example, Header to Footer gives 41, and None to
		// Header gives 61.
		header4.SetDepth( (m_now_header_footer_status == AppSceneList.eUiStatus.Header || m_now_header_footer_status == AppSceneList.eUiStatus.HeaderAndFooter)
						 && (m_next_header_footer_status == AppSceneList.eUiStatus.Header || m_next_header_footer_status == AppSceneList.eUiStatus.HeaderAndFooter) ? 
						 61 : 
						 	 (
						 	  m_next_header_footer_status == AppSceneList.eUiStatus.Footer ||
						 	  m_next_header_footer_status == AppSceneList.eUiStatus.None 
						 	  ) ?
						 	  41 : 61
						 	);

		AppFooterUI footer4 = AppFooterUI.GetInstance();
		// Footer uses the same rule with 60 and 41. For example, HeaderAndFooter to Header gives
		// 41, and Footer to HeaderAndFooter gives 60.
		footer4.SetDepth( (m_now_header_footer_status == AppSceneList.eUiStatus.Footer || m_now_header_footer_status == AppSceneList.eUiStatus.HeaderAndFooter)
						 && (m_next_header_footer_status == AppSceneList.eUiStatus.Footer || m_next_header_footer_status == AppSceneList.eUiStatus.HeaderAndFooter) ? 
						 60 : 
						 	 (
						 	  m_next_header_footer_status == AppSceneList.eUiStatus.Header ||
						 	  m_next_header_footer_status == AppSceneList.eUiStatus.None 
						 	  ) ?
						 	  41 : 60
						 	);
	}
	
	private void ShowHeaderFooter()
	{
		AppHeaderUI header3 = AppHeaderUI.GetInstance();
		AppFooterUI footer3 = AppFooterUI.GetInstance();
		
		// A value outside these four cases leaves header and footer visibility unchanged.
		switch( m_next_header_footer_status )
		{
		case AppSceneList.eUiStatus.None:
			header3.Hidden();
			footer3.Hidden();
			break;
			
		case AppSceneList.eUiStatus.Header:
			header3.Show();
			footer3.Hidden();
			break;
			
		case AppSceneList.eUiStatus.Footer:
			header3.Hidden();
			footer3.Show();
			break;
			
		case AppSceneList.eUiStatus.HeaderAndFooter:
			header3.Show();
			footer3.Show();
			break;
		}
	}
	
	public void ForceTransitionTitleScene()
	{
		// The popup has one red Title button, wired to OnForceTransitionButton.
		AppPopUpWindow window = new AppPopUpWindow();
		window.SetButtonCount( 1 );
		window.SetButtonType( new AppPopUpWindow.eButtonType[]
								{
									AppPopUpWindow.eButtonType.Title,
								}	
							);
		window.SetButtonCollor( new AppPopUpWindow.eButtonCollor[]
									{
										AppPopUpWindow.eButtonCollor.Red,
									} 
							  );
		window.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]
										{ 
											OnForceTransitionButton,
										}
								 );
		// The title reads "The date has changed" and the body "Moving to the title screen."
		window.SetTitleText( "日付が切り替わりました" );
		window.SetMainText( "タイトルへ移動します。" );
		window.Create( true );
	}
	
	private void OnForceTransitionButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		// Disposal waits for the hide callback, but MoveToTitleScene runs right away without
		// waiting for it.
		window.Hidden( delegate(AppPopUpWindow hidden) {
			hidden.Dispose();
		} );
		
		MoveToTitleScene();
	}
	
	public bool MoveToTitleScene()
	{
		// Returns false and does nothing when already on TitleScene.
		if( aeUnityEngine.aeApplication.GetLoadedLevelName() == "TitleScene" ) 
		{
			return false;
		}
		
		if( m_now_scene != null ) m_now_scene.EndExecution();
		AppDateChangeCheck.DateChangeReset();
		
		ChangeScene( "TitleScene" );
		
		// Release runs after ChangeScene has begun the close animation, and clears m_now_scene so
		// StartChangeScene does not end it twice. The reset flag is set after Release because
		// Release clears all flags.
		Release();
		m_flag.On( (int)eFlag.ResetOnSceneChange );
		
		return true;
	}
	
	/// <summary>
	/// Clears the manager singletons for a fresh start at the title; OnCloseAnimationEnded calls it
	/// only while the reset flag is on.
	/// </summary>
	private void ResetSingleToneManager()
	{
		aeObjectTaskManager.GetInstance().UnRegistAll();
		aeUIManager.GetInstance().Release();
		aeUIEventManager.GetInstance().Dispose();
		AppAssetBundleManager.ResetRequest();
		aeResource.Clear();
		aeTouchManager.GetInstance().Dispose();
		AppUserCardManager.GetInstance().ReleaseCard();
	}
	
	public void Release()
	{
		// Resets transition state, but m_next_scene_name, both header and footer statuses and the
		// scene log are kept.
		m_now_scene = null;
		m_async_operation = null;
		m_sync = false;
		m_load_completed = false;
		m_status = eSceneStatus.None;
		m_layer_id = -1;
		m_open_end_callback = null;
		
		m_flag.Clear();
	}

}

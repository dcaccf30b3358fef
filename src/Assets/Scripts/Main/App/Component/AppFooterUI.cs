/*
 * Singleton footer holding six scene tabs. Initialize registers the footer layer, creates the tab
 * prefab instance, and binds each item-table index to the scene name at the same index, giving its
 * button an ID and a press handler. After each scene change, the tab for the loaded scene has its
 * event button disabled and all other tabs are enabled. Pressing the current scene's tab instead
 * runs the optional action set through SetSameSceneEvent. Release clears the singleton, so the
 * next GetInstance builds a new one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フッタUIのカメラ、リソース管理、生成をするクラス
/// </summary>
public class AppFooterUI : AppBaseHederFooter
{
	private	const string	SIX_TAB_BUTTON_OBJECT_PATH	= "2D/UI/Prefab/UIP_Co_Tab";

	/// <summary>
	/// These values match the indices of SCENENAMES and of the footer's item table.
	/// </summary>
	public enum	eTabButtonID
	{
		MyPage		= 0,
		Card		= 1,
		Gallery		= 2,
		Gacha		= 3,
		Shop		= 4,
		Etc			= 5
	}

	/// <summary> インスタンス </summary>
	private	static	AppFooterUI	m_instance;

	private	aeUIButtonComponent[]		m_buttons;
	private	aeUIEventButtonComponent[]	m_button_events;

	private	Dictionary<string, System.Action>	m_same_scene_event;

	/// <summary> シーン名の定義 </summary>
	private readonly string[] SCENENAMES = {
		"UI_MyPageScene",		// マイページ
		"UI_CardTopScene",		// カードトップ
		"UI_GalleryTopScene",	// ギャラリートップ
		"UI_GachaScene",		// ガチャトップ
		"UI_ShopScene",			// ショップトップ
		"UI_EtcScene",			// その他
	};

	/// <summary> コンストラクタ </summary>
	public	AppFooterUI()
	{
		// Every scene name is pre-seeded with null, so SetSameSceneEvent and DeleteSameSceneEvent
		// can use ContainsKey to ignore names outside SCENENAMES.
		m_same_scene_event	= new Dictionary<string, System.Action>();
		for( int i = 0; i < SCENENAMES.Length; i++ )
		{
			m_same_scene_event.Add( SCENENAMES[ i ], null );
		}
	}

	/// <summary> 初期化処理 </summary>
	public	override	void	Initialize()
	{
		this.Regist( "_AppFooterRoot", "_AppFooterCamera", "_AppFooterPanel" );
		aeLayerManager.SetRootPosition( m_handle_id, AppLayerSetting.FOOTER_ROOT_POSITION );

		// UIの生成
		CreateInstance();

		// ボタンの登録
		m_buttons	= new aeUIButtonComponent[ SCENENAMES.Length ];

		m_button_events = new aeUIEventButtonComponent[ SCENENAMES.Length ];

		AppItemTableComponent	items	= aeGameObject.GetComponent<AppItemTableComponent>( this.m_game_object );
		for( int i = 0; i < SCENENAMES.Length; i++ )
		{
			// GetObjectFromIndex returns null for an index outside the table, and the loop skips
			// that slot.
			GameObject	gameObject	= items.GetObjectFromIndex( i );

			if( gameObject == null )
			{
				continue;
			}

			m_buttons[ i ]	= aeGameObject.GetComponent<aeUIButtonComponent>( gameObject );

			if( m_buttons[ i ] == null )
			{
				continue;
			}

			m_buttons[ i ].SetID( i );

			m_buttons[ i ].RegistrButtonActionEvent( this.OnTabButton );
			
			// Any object that has a button is expected to also carry an aeUIEventButtonComponent,
			// whose scene name is set to the tab's scene.
			m_button_events[ i ]				= aeGameObject.GetComponent<aeUIEventButtonComponent>( m_buttons[ i ].gameObject );
			m_button_events[ i ].EVENT_DATA.SCENE_NAME	= SCENENAMES[ i ];
		}

		base.Initialize();
	}

	protected override void CreateInstance()
	{
		// プレハブ未読み込みの場合
		if( m_prefab_cache == null )
		{
			// プレハブの読み込み
			m_prefab_cache	= aeResource.Load<GameObject>( SIX_TAB_BUTTON_OBJECT_PATH );
		}

		base.CreateInstance();
	}

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public	static	AppFooterUI		GetInstance()
	{
		if( m_instance == null )
		{
			m_instance	= new AppFooterUI();
		}

		return	m_instance;
	}

	/// <summary> シーン遷移終了時の処理 </summary>
	public override	void	OnSceneChangeEnd()
	{
		base.OnSceneChangeEnd();

		// 各タブのタブの状態を初期化
		InitializeTabButtons();
	}

	/// <summary>
	/// タブの状態初期化処理
	/// </summary>
	private	void	InitializeTabButtons()
	{
		//	インスタンスがまだ生成されていなかったら処理しない
		if( this.m_game_object == null )
		{
			// If the instance does not exist yet, the INIT flag is cleared and the tabs are left
			// as they are.
			m_flag.Off( AppBaseHederFooter.HUI_FLG.INIT );

			return;
		}

		// 各状態の初期化
		for( int i = 0; i < this.m_buttons.Length; i++ )
		{
			// For example, while UI_GachaScene is loaded, tab 3 has its event button disabled and
			// the other five are enabled.
			if( this.SCENENAMES[ i ] == aeUnityEngine.aeApplication.GetLoadedLevelName() )
			{
				this.m_button_events[ i ].enabled	= false;
			}
			else
			{
				this.m_button_events[ i ].enabled	= true;
			}
		}
	}

	/// <summary>
	/// タブボタンが押された時の処理
	/// </summary>
	/// <param name="button">Button.</param>
	private	void	OnTabButton( aeUIButtonComponent button )
	{
		// Acts only when the pressed tab's scene is already loaded, and only if a non-null action
		// was set for it.
		if( this.SCENENAMES[ button.GetID() ] == aeUnityEngine.aeApplication.GetLoadedLevelName() )
		{
			if( m_same_scene_event.ContainsKey( SCENENAMES[ button.GetID() ] ) &&
				m_same_scene_event[ SCENENAMES[ button.GetID() ] ] != null )
				{
					m_same_scene_event[ SCENENAMES[ button.GetID() ] ]();
				}
		}
	}

	/*
	 * Set
	 */

	public	void	SetSameSceneEvent( string scene, System.Action same_scene_event )
	{
		if( m_same_scene_event.ContainsKey( scene ) )
		{
			m_same_scene_event[ scene ]	= same_scene_event;
		}
	}

	public	void	DeleteSameSceneEvent( string scene )
	{
		if( m_same_scene_event.ContainsKey( scene ) )
		{
			m_same_scene_event[ scene ]	= null;
		}
	}

	/// <summary> 解放処理 </summary>
	public override void Release()
	{
		base.Release();
		m_instance	    = null;
		m_buttons	    = null;
		m_button_events	= null;

		if( m_same_scene_event != null )
		{
			m_same_scene_event.Clear();
			m_same_scene_event = null;
		}
	}

	public override void SetButtonActive( bool active )
	{
		base.SetButtonActive( active );

		if( m_buttons != null )
		{
			for( int i = 0; i < m_buttons.Length; i++ )
			{
				// Every slot is dereferenced here, so all six tabs must have been bound in
				// Initialize.
				m_buttons[ i ].SetButtonEnabled( active );
			}
		}
	}
}

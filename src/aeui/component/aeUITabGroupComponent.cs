/*
 * Switches which of several UI groups is shown when its tab button is clicked, animating the
 * change through each group's SetGroupActive. A click only records the button and sets
 * TabChangeAction, and the next Update starts the switch in one of two ways. Sequential mode hides
 * every group, waits in TabChangeNonActive until all are inactive, then shows the chosen one;
 * simultaneous mode hides and shows at the same time. Both modes finish by setting the status to
 * None, updating the active data and calling the delegate given to SetOnTabChangeEndDelegate.
 * Start shows the first tab without animation and can add a collider the size of the screen.
 */
using UnityEngine;
using aeUnityEngine;
using System;
using System.Linq;

/**
 * タブに対応したグループを管理するコンポーネント
 */
public class aeUITabGroupComponent : aeMonoBehaviourBase, aeUIComponent {
	// グループデータ
	[Serializable]
	public class aeUITabGroupComponentData {
		public aeUIButtonComponent	UI_BUTTON;		//!< タブボタン
		public aeUIGroupComponent	GROUP_OBJECT;	//!< 対応するグループオブジェクト
	}

	public aeUITabGroupComponentData[] TAB_GROUP_DATA_LIST;		//!< タブとグループデータのリスト(タブ１個に対してグループ１個)
	/// <summary>
	/// -1, or any index not in the list, leaves every group hidden at start.
	/// </summary>
	public int FIRST_SELECT_INDEX = -1;							//!< 最初のインデックス(-1の場合は全て非表示のまま始まる)
	public bool SWITCH_ACTIVE_STATE_SAME_TIMES = false;			//!< エフェクトの重複有り無しの切り替えフラグ(ON:一括移動 OFF:ずらす)
	/// <summary>
	/// When false, clicks are ignored until the status is back to None; when true, a click during a
	/// switch restarts it from TabChangeAction.
	/// </summary>
	public bool PARMISSION_TAB_CHANGE = false;					//!< 次のタブ切り替えを受け入れるかどうかのフラグ

	public bool IS_DESELECT_ON_OTHER_CLICK = false;				//!< 表示中にUITabGroupObject以外の箇所をクリックすると非選択状態にするならTRUE

	/// <summary>
	/// Set when a switch finishes or by SetTabActive; null after a switch to no tab.
	/// </summary>
	protected aeUITabGroupComponentData m_active_data; //!< 選択されているデータ
	/// <summary>
	/// Data of the button chosen for the switch in progress; null when that switch hides every
	/// group.
	/// </summary>
	protected aeUITabGroupComponentData m_active_target; //!< エフェクトを行うデータ
	public enum eTabStatus
	{
		None,
		TabChangeAction, //!< タブ切り替え開始
		TabChangeNonActive, //!< 非アクティブ化
		TabChangeActive, //!< アクティブ化
		TabChangeSameTime,	//!< 重複するエフェクトタブ切り替え
		Pause,		//!< ポーズ中
	};
	protected eTabStatus m_tab_status;

	protected aeUIButtonComponent m_selected_button; //!< 選択されているボタン

	protected Vector3 m_screen_ratio;

	protected aeFlag m_flag = new aeFlag(); //!< フラグ


	/**
	 * タブ切り替え終了時のデリゲートソース
	 */
	private OnTAbChangeEndDelegate m_on_tab_cange_end;
	public delegate void OnTAbChangeEndDelegate( aeUITabGroupComponent tab_group );

	/**
	 * 初期化
	 */
	protected void Start()
	{
		if(aeUnityEngine.aeApplication.IsPlaying())
		{
			// 開始操作
			SetTabActive( FIRST_SELECT_INDEX );

			if( IS_DESELECT_ON_OTHER_CLICK ) //クリック判定で表示を維持しないのなら
			{
				// The collider is sized to the screen, so clicks anywhere hit this object, not
				// only clicks on the groups.
				BoxCollider box = gameObject.collider as BoxCollider;
				if( box == null )
				{
					box = aeGameObject.AddComponent<BoxCollider>( gameObject ); //コライダーの登録
				}
				box.enabled = true;
				box.size = new Vector3( aeViewPort.GetScreenWidth(), aeViewPort.GetScreenHeight() );
				
				// UIWidgetの取得
				UIWidget myWidget = aeGameObject.GetComponent<UIWidget>( gameObject );
				if( myWidget == null )
				{
					myWidget = aeGameObject.AddComponent<UIWidget>( gameObject );
				}

				// オブジェクト以下からUIWidgetの取得
				var ChildsObj = aeGameObject.GetAllObjects( gameObject ).ToArray();
				var ChildsWidgetObj = Array.FindAll( ChildsObj, (GameObject obj) => aeGameObject.GetComponent<UIWidget>( obj ) != null );
				var ChildsWidget = Array.ConvertAll( ChildsWidgetObj, ( GameObject obj ) => aeGameObject.GetComponent<UIWidget>( obj ) );
				// Widgetの深度設定
				for( int i = 0; i < ChildsWidget.Length; ++i )
				{					
					// Lowers this widget, if needed, to one less than the smallest child depth;
					// for example, depth 4 with child depths 5 and 3 becomes 2.
					if( myWidget.depth > ChildsWidget[ i ].depth - 1 )
					{
						myWidget.depth = ChildsWidget[ i ].depth - 1;
					}
				}
			}
		}
	}


	/**
	 * 開始
	 */
	protected void OnEnable()
	{
		if(aeUnityEngine.aeApplication.IsPlaying())
		{
			// クリックコールバックイベント登録
			for( int i = 0; i < TAB_GROUP_DATA_LIST.Length; i++ )
			{
				if( TAB_GROUP_DATA_LIST[ i ].UI_BUTTON != null )
				{
					TAB_GROUP_DATA_LIST[ i ].UI_BUTTON.RegistrButtonActionEvent( OnTabSelectChange );
				}
			}
		}
	}

	/**
	 * 停止
	 */
	protected void OnDisable()
	{
		// クリックコールバックイベント削除
		for( int i = 0; i < TAB_GROUP_DATA_LIST.Length; i++ )
		{
			if( TAB_GROUP_DATA_LIST[ i ].UI_BUTTON != null )
			{
				TAB_GROUP_DATA_LIST[ i ].UI_BUTTON.DeleteButtonActionEvent( OnTabSelectChange );
			}
		}
	}


	/**
	 * 更新
	 */
	protected void Update()
	{
		switch ( m_tab_status )
		{
		case eTabStatus.Pause:
			break;
		case eTabStatus.None:
			break;
		// Runs one frame after the click that set this status.
		case eTabStatus.TabChangeAction:
			{
				// エフェクトの重複許可、不可で処理分岐
				if( SWITCH_ACTIVE_STATE_SAME_TIMES )
				{
					StartTabChangeSameTime();
				}
				else
				{
					// エフェクト切り替えを開始させる
					StartTabChange();
				}
			}
			break;
		case eTabStatus.TabChangeNonActive:
			{
				// Polled every frame until no group is still hiding.
				CheckTabChangeProgress(); // タブ切り替えの進捗確認
			}
			break;
		// Nothing is polled here: TabChangeActive ends in OnTabChangeEnd and TabChangeSameTime in
		// OnTabChangeEndSametime, both called when group animations end.
		case eTabStatus.TabChangeActive:
			break;
		case eTabStatus.TabChangeSameTime:
			break;
		}
	}

	/**
	 * グループをアクティブ化する
	 */
	public void SetTabActive( int active_num )
	{
		for( int i  = 0; i < TAB_GROUP_DATA_LIST.Length; i++ )
		{
			// Uses SetActive directly, with no animation and no end delegate; with active_num -1
			// no index matches, so every group is hidden.
			if( i == active_num )
			{
				if( TAB_GROUP_DATA_LIST[ i ].GROUP_OBJECT != null )
				{
					TAB_GROUP_DATA_LIST[ i ].GROUP_OBJECT.gameObject.SetActive( true ); // アクティブにする
				}
				m_active_data = TAB_GROUP_DATA_LIST[ i ];
				m_selected_button = TAB_GROUP_DATA_LIST[ i ].UI_BUTTON;
				TAB_GROUP_DATA_LIST[ i ].UI_BUTTON.SetButtonSelect( true );
			}
			else
			{
				if( TAB_GROUP_DATA_LIST[ i ].GROUP_OBJECT != null )
				{
					TAB_GROUP_DATA_LIST[ i ].GROUP_OBJECT.gameObject.SetActive( false ); // 非アクティブにする
					TAB_GROUP_DATA_LIST[ i ].UI_BUTTON.SetButtonSelect( false );
				}
			}
		}
	}

	/**
	 * タブグループの変更
	 */
	protected void OnTabSelectChange( aeUIButtonComponent button )
	{
		// グループ切り替えを許可しないなら
		if( !PARMISSION_TAB_CHANGE )
		{
			// 変化途中は返る
			if( m_tab_status != eTabStatus.None ) return;
		}

		// 同じボタンかどうかを確認
		if( button == m_selected_button ) return;

		// Recorded here but acted on in Update; the null button passed by OnClick matches no tab,
		// so that switch hides every group.
		m_selected_button = button; // 選択ボタンの登録

		// １回目はこっちで待って
		m_tab_status = eTabStatus.TabChangeAction; // タブ変更の開始
	}

	/**
	 * 表示切り替えの同時許可無効
	 */
	protected void StartTabChange()
	{
		// 各グループの変更
		aeUITabGroupComponentData ActiveData = null;
		foreach( var data in TAB_GROUP_DATA_LIST )
		{
			// データのボタンが今選択されているかどうか
			if( m_selected_button == data.UI_BUTTON )
			{
				ActiveData = data;
				// 選択中に
				data.UI_BUTTON.SetButtonSelect( true );
			}
			else
			{
				// 非選択中に
				data.UI_BUTTON.SetButtonSelect( false );
			}

			if( data.GROUP_OBJECT != null)
			{
				// Every group is told to hide, the selected one included; a group already hidden
				// returns at once, and the selected group is shown later by
				// CheckTabChangeProgress.
				data.GROUP_OBJECT.SetGroupActive( false, null ); // 非表示化
			}
		}



		m_active_target = ActiveData;
		m_tab_status = eTabStatus.TabChangeNonActive;
	}

	/**
	 * 表示切り替えの同時許可有効
	 */
	protected void StartTabChangeSameTime()
	{
		// 各グループの変更
		aeUITabGroupComponentData ActiveData = null;
		foreach( var data in TAB_GROUP_DATA_LIST )
		{
			// データのボタンが今選択されているかどうか
			if( m_selected_button == data.UI_BUTTON )
			{
				ActiveData = data;
				data.UI_BUTTON.SetButtonSelect( true );
				if( data.GROUP_OBJECT != null)
				{
					// Each group that really changes calls OnTabChangeEndSametime when its
					// animation ends.
					data.GROUP_OBJECT.SetGroupActive( true, OnTabChangeEndSametime ); // 表示化
				}
			}
			else
			{
				data.UI_BUTTON.SetButtonSelect( false );
				if( data.GROUP_OBJECT != null)
				{
					data.GROUP_OBJECT.SetGroupActive( false, OnTabChangeEndSametime ); // 非表示化
				}
			}
		}

		m_active_target = ActiveData;
		m_tab_status = eTabStatus.TabChangeSameTime;
	}

	/**
	 * タブ切替の進捗確認
	 */
	protected void CheckTabChangeProgress()
	{
		// 非アクティブ化中のグループがあるかどうかの確認・あれば処理を待つ
		foreach( var data in TAB_GROUP_DATA_LIST )
		{
			// A hiding group counts as busy for as long as its GameObject stays active.
			if( data.GROUP_OBJECT != null && data.GROUP_OBJECT.gameObject.activeSelf )
			{
				return; // 処理を待つ
			}
		}

		// 全てのアクティブ状態のアニメーションが終わっていたら

		if( m_active_target == null ) // アクティブなグループが無かったら
		{
			// A switch to no tab ends here with no show animation and clears the active data.
			m_tab_status = eTabStatus.None; // 切り替え中終了
			if( m_on_tab_cange_end != null ){ m_on_tab_cange_end( this ); } // コールバック発行
			m_active_data = null; //!< グループをnull化
		}
		else // アクティブ化対象のグループがあったら
		{
			//タブ切替の変更
			m_tab_status = eTabStatus.TabChangeActive; // 各アニメーションが終わっていたら
			if( m_active_target.GROUP_OBJECT != null ) // グループオブジェクトが登録されていたら
			{
				// 次のタブ要素のアクティブ化
				m_active_target.GROUP_OBJECT.SetGroupActive( true, OnTabChangeEnd ); // アクティブ化して、終了を受け取る
			}
			else // オブジェクトが登録されていなかったら
			{
				// A tab with no group finishes at once.
				OnTabChangeEnd( null ); // そのままタブ切り替え終了
			}
		}
	}
		
	/// <summary>
	/// Called by each group as it finishes, and returns until every group matches its target:
	/// active for the selected button, inactive for the rest. Only the last group to finish
	/// completes the switch.
	/// </summary>
	protected void OnTabChangeEndSametime( aeUIGroupComponent group )
	{
		// 各グループの変更終了を確認する
		foreach( var data in TAB_GROUP_DATA_LIST )
		{
			if( data.GROUP_OBJECT == null ) continue; // グループオブジェクトが登録されていなければ確認しない

			// データと選択ボタンの対応
			if( m_selected_button == data.UI_BUTTON )
			{			
				// 選択中のアクティブ状態化終了を確認する
				if( !data.GROUP_OBJECT.gameObject.activeSelf ) return; // アクティブ状態化が進行中ならNGで返る
			}
			else
			{
				// 非選択中の非アクティブ状態化終了を確認する
				if( data.GROUP_OBJECT.gameObject.activeSelf ) return; // 非アクティブ状態化が進行中ならNGで返る
			}
		}

		// ここまで来たら全てのエフェクトが終わっているので、終了設定を行う
		m_active_data = m_active_target; // 現在有効なグループデータの更新

		m_tab_status = eTabStatus.None; // 切り替え中終了
		if( m_on_tab_cange_end != null ){ m_on_tab_cange_end( this ); } // コールバック発行
	}

	/**
	 * タブ切替終了
	 */
	protected void OnTabChangeEnd( aeUIGroupComponent group )
	{
		m_tab_status = eTabStatus.None; // 切り替え中終了
		m_active_data = m_active_target; // 現在有効なグループデータの更新
		if( m_on_tab_cange_end != null ){ m_on_tab_cange_end( this ); } // コールバック発行
	}

	/**
	 * アクティブ状態のタブグループを返す
	 */
	public aeUITabGroupComponent.aeUITabGroupComponentData GetActiveTabData()
	{
		return m_active_data;
	}

	/**
	 * 現在のタブグループ切替状態の確認
	 */
	public eTabStatus GetTabStatus()
	{
		return m_tab_status;
	}

	/**
	 * クリック操作
	 */
	public void OnClick()
	{
		// 表示中にグループ外をクリックしたら閉じる前提の時は
		if( IS_DESELECT_ON_OTHER_CLICK && m_active_data != null && m_active_data.GROUP_OBJECT != null )
		{
			// 非表示処理へ進む
			OnTabSelectChange( null );
		}
	}

	/**
	 * 破棄時呼び出し
	 */
	public override void OnDestroy()
	{
		// 　デレゲートリソースは注入側が破棄するので何もしない
		
		base.OnDestroy();

		m_active_data = null;
		m_active_target = null;
		m_selected_button = null;
		if( TAB_GROUP_DATA_LIST != null )
		{
			for( int i = 0; i < TAB_GROUP_DATA_LIST.Length; i++ )
			{
				TAB_GROUP_DATA_LIST[ i ] = null;
			}
			TAB_GROUP_DATA_LIST = null;
		}
	}

	/**
	 * ポーズの指示
	 */
	public virtual void SetPauseStatus( bool pause )
	{
		if( pause )	{ m_flag.On( ( int )eTabStatus.Pause ); }
		else		{ m_flag.Off( ( int )eTabStatus.Pause ); }
	}

	/**
	 * カテゴリチェンジエンドリソースの設定
	 */
	public void SetOnTabChangeEndDelegate( OnTAbChangeEndDelegate on_tab_change_end )
	{
		// Only one end delegate is kept; setting another replaces it, and null stops the notice.
		m_on_tab_cange_end = on_tab_change_end;
	}
}

/*
 * Keeps every UI object in a fixed-size array and runs them as one task, in the order they were
 * added, through a list of previous and next ids stored in the objects themselves. GetInstance
 * creates the single manager on first use; it sizes the array and registers the manager with
 * aeObjectTaskManager and aeLayerManager. Slots 0 and 1 are the head and tail sentinels. The
 * CreateUIObject methods put each new object in the first free slot after them and link it just
 * before the tail, and the delete paths dispose an entry and unlink it. Execution, pause start and
 * pause end each walk the list from the head.
 */
using System;
using UnityEngine;

/**
 * UIマネージャ
 */
public class aeUIManager : aeObjectTask
{
	public const int DEFAULT_MAX_UI_OBJECT_COUNT = 50;			//!< UIオブジェクト最大数デフォルト値
	public const int DEFAULT_MAX_SETTING_UI_OBJECT_COUNT = 256;	//!< UIオブジェクト最大数設定値上限

	private const int FIRST_UI_OBJECT_ID	= 0;	//!< リストの先頭ID
	private const int LAST_UI_OBJECT_ID		= 1;	//!< リストの最後尾ID
	private const int SYSTEM_RESERVE		= 2;	//!< システム予約枠数

	private const int PREVIOUS_UI_OBJECT_NONE	= -1;	//!< ソートIDの存在しない状態値
	private const int NEXT_UI_OBJECT_NONE		= -1;	//!< ソートIDの存在しない状態値

	public const string CREATE_CAMERA_NAME	= "__aeCamera2D";	//!< 生成するレイヤー用カメラの名前
	public const string CREATE_UIROOT_NAME	= "__aeUIRoot";		//!< 生成する本体のUIRootの名前
	public const string CREATE_PANEL_NAME	= "__aeUIPanel";	//!< 生成するUIPanelの名前

	private const int TASK_PRIORITY 		= 60000;			//!< 実行優先度
	private const int DEFAULT_UI_PAUSE_LEVEL = 1;				//!< UIのポーズレベルデフォルト値

	/// <summary>
	/// Slots from 2 hold user objects; a disposed entry stays in its slot until AddUIObject reuses
	/// that slot.
	/// </summary>
	private aeUIObject[] m_ui_object_list; //!< UiObjectの実体リスト



	private aeUIManager(){;} // 生成させないためにprivateにする
	private static aeUIManager m_instance = null; // インスタンス実体

	/**
	 * 作成
	 */
	private void Create( int max_ui_num ) // Createで作成してGetInstanceで取得
	{
		// UIオブジェクト数の範囲を制限する (1未満なら1、上限より大きいなら上限値にしてしまう)
		if( max_ui_num < 1 ) // UIオブジェクト最大値が0以下なら
		{
			max_ui_num = 1;
		}
		else if( max_ui_num > DEFAULT_MAX_SETTING_UI_OBJECT_COUNT ) // オブジェクト数上限値より大きかったら
		{
			max_ui_num = DEFAULT_MAX_SETTING_UI_OBJECT_COUNT;
		}

		// The request is clamped to 1..256 before the two sentinel slots are added: the default 50
		// gives 52 slots, 0 gives 3 and 300 gives 258.
		max_ui_num += SYSTEM_RESERVE; // システム予約枠数を追加

		// 門番の番兵を作る
		m_ui_object_list = new aeUIObject[ max_ui_num ]; // リストを設定された個数分確保
		// Every slot gets a placeholder, so the scans can call IsActive and Dispose on any slot
		// without a null check.
		for( int i = 0; i < m_ui_object_list.Length; i++ ) // 確保個数だけ
		{
			m_ui_object_list[ i ] = new aeUIObject(); // 実体作成
		}

		m_ui_object_list[ FIRST_UI_OBJECT_ID ].SetNextID( NEXT_UI_OBJECT_NONE ); // 先頭IDの次を存在しない値
		m_ui_object_list[ FIRST_UI_OBJECT_ID ].SetPreviousID( LAST_UI_OBJECT_ID ); // 先頭IDの手前を最後尾にする
		m_ui_object_list[ LAST_UI_OBJECT_ID ].SetNextID( NEXT_UI_OBJECT_NONE ); // 最後尾IDの次を存在しない値
		m_ui_object_list[ LAST_UI_OBJECT_ID ].SetPreviousID( FIRST_UI_OBJECT_ID ); // 最後尾IDの手前を先頭にする

		aeObjectTaskManager.GetInstance().RegistTask( this, TASK_PRIORITY ); // タスクに自分を登録する

		SetAutoDeleteFlg(false);
	}

	/**
	 * インスタンスの生成
	 */
	private static void CreateInstance()
	{
		// 生成されていなかったら
		if( m_instance == null )
		{
			// Storage and task registration come first, then the base Initialize, then the root,
			// camera and panel names are registered with aeLayerManager.
			m_instance = new aeUIManager();
			m_instance.Create( DEFAULT_MAX_UI_OBJECT_COUNT );
			m_instance.Initialize();
			
			aeLayerManager.Regist( CREATE_UIROOT_NAME, CREATE_CAMERA_NAME, CREATE_PANEL_NAME ); // レイヤー制御に自分を登録
		}
	}

	// GetInstanceすれば本体を取得できる(自動生成)
	/**
	 * インスタンスの取得
	 */
	public static aeUIManager GetInstance()
	{
		// 生成されていなかったら
		if( m_instance == null )
		{
			// Whichever caller comes first builds the manager; once Release clears m_instance, the
			// next call builds a new one.
			CreateInstance();
		}

		return m_instance;
	}

	//**********************************************************************
	// 外部へ提供する処理
	//**********************************************************************
	
	/**
	 * ポーズレベルが指定されていないUIObject生成
	 */
	public T CreateUIObject<T>( GameObject prefab )
		where T : aeUIObject, new()
	{
		return CreateUIObject<T>( prefab, DEFAULT_UI_PAUSE_LEVEL );
	}

	/**
	 * ポーズレベルが指定されているUIObject生成
	 */
	public T CreateUIObject<T>( GameObject prefab, int pause_level )
		where T : aeUIObject, new()
	{
		T work_object = new T();

		// 設定されたプレハブから生成する
		work_object.Create( prefab );
		work_object.SetPauseLevel( pause_level ); // ポーズレベルの設定

		// 実体リストへ登録
		if( !AddUIObject( work_object ) )
		{
			// 実体リストへの登録失敗
			work_object.Dispose();
			// The list was full, so the new object is disposed here and null is returned; callers
			// must check the result.
			return null;
		}

		return work_object;
	}
	
	/**
	 * ポーズレベルが指定されていないUIObject生成(シーンにインスタンス済みのものから生成)
	 */
	public T CreateUIObjectFromInstanceObject<T>( GameObject game_object )
		where T : aeUIObject, new()
	{
		return CreateUIObjectFromInstanceObject<T>( game_object, DEFAULT_UI_PAUSE_LEVEL );
	}
	
	/**
	 * ポーズレベルが指定されているUIObject生成(シーンにインスタンス済みのものから生成)
	 */
	public T CreateUIObjectFromInstanceObject<T>( GameObject game_object, int pause_level )
		where T : aeUIObject, new()
	{
		T work_object = new T();

		// 設定されたプレハブから生成する
		work_object.CreateFromInstanceObject( game_object );
		work_object.SetPauseLevel( pause_level ); // ポーズレベルの設定

		// 実体リストへ登録
		if( !AddUIObject( work_object ) )
		{
			// 実体リストへの登録失敗
			work_object.Dispose();
			return null;
		}

		return work_object;
	}

	/**
	 * 実体リストへUIObjectを追加
	 */
	private bool AddUIObject( aeUIObject ui_object )
	{
		// First fit: the object goes into the lowest slot from 2 whose occupant reports not
		// active, and that occupant is disposed first. Run order comes from SortForAdd, not from
		// the slot number.
		for( int i = SYSTEM_RESERVE; i < m_ui_object_list.Length; i++ ) // システム予約分はスキップ
		{
			if( !m_ui_object_list[ i ].IsActive() ) // 使用されていなかったら
			{
				m_ui_object_list[ i ].Dispose(); // 使用中でないオブジェクトを削除
				m_ui_object_list[ i ] = ui_object; // 引数で渡されたオブジェクトを設定
				SortForAdd( i );
				return true; // 設定成功
			}
		}

		// Reached when every user slot is active, for example at the 51st live object with the
		// default capacity.
		aeDebug.Error( ui_object.GetGameObject().name, "を追加できませんでした" );
		return false; // 設定失敗
	}

	/**
	 * UIObjectの削除
	 */
	public void DeleteUIObject( aeUIObject delete_ui_object )
	{
		// リストの中から削除
		var index = Array.FindIndex( m_ui_object_list, ( aeUIObject ui ) => { return ui == delete_ui_object; } );
		// The sentinels and a miss (-1) are skipped; the removal itself goes through the
		// GameObject overload.
		if( LAST_UI_OBJECT_ID < index && index <= m_ui_object_list.Length )
		{
			DeleteUIObject( m_ui_object_list[ index ].GetGameObject() );
		}
	}

	/**
	 * UIObjectの削除(ゲームオブジェクト指定版＝こっち使わない方がいい前提)
	 */
	public void DeleteUIObject( GameObject delete_object )
	{
		// 先頭から順番を探索
		int search_id = m_ui_object_list[ FIRST_UI_OBJECT_ID ].GetNextID();
		// Follows next ids from the head and stops at -1, which is the tail's next id, or at any
		// id outside 1..Length-1. Only the first entry whose GameObject matches is removed.
		while( search_id > FIRST_UI_OBJECT_ID && search_id < m_ui_object_list.Length )
		{
			int next_id = m_ui_object_list[ search_id ].GetNextID();
			if( delete_object == m_ui_object_list[ search_id ].GetGameObject() )
			{
				m_ui_object_list[ search_id ].Dispose(); // 引数のオブジェクトに一致するオブジェクトを削除
				SortForDelete( search_id );
				return;
			}
			search_id = next_id;
		}
	}

	//**********************************************************************
	// 登録に関する処理
	//**********************************************************************

	/**
	 * 追加時のソート
	 */
	private void SortForAdd( int index )
	{
		if( index < 0 ) return;
		if( m_ui_object_list.Length <= index ) return;

		// Appends at the end: the entry goes between the current last element (the head when the
		// list is empty) and the tail. Example: adding slot 2 to an empty list gives head.next 2,
		// 2.previous 0, 2.next 1 and tail.previous 2. Adding slot 3 after that sets 2.next 3 and
		// tail.previous 3.
		int safety			= m_ui_object_list[ LAST_UI_OBJECT_ID ].GetPreviousID();
		int next_id			= LAST_UI_OBJECT_ID;

		m_ui_object_list[ index ].SetPreviousID( safety ); // 安全に登録するオブジェクトの手前に最終値を登録
		m_ui_object_list[ index ].SetNextID( next_id ); // 安全に登録するオブジェクトの次を最後尾に

		// 自分以外のを登録
		if( safety >= FIRST_UI_OBJECT_ID && safety < m_ui_object_list.Length ) // 不正値にならないよう
		{
			m_ui_object_list[ safety ].SetNextID( index ); // 自分の手前の次を登録
		}
		if( next_id >= FIRST_UI_OBJECT_ID && next_id < m_ui_object_list.Length ) // 不正値にならないよう
		{
			m_ui_object_list[ next_id ].SetPreviousID( index ); // 自分の次の手前を登録
		}
	}

	/**
	 * 削除する時にソート
	 */
	private void SortForDelete( int index )
	{
		// Unlinks the entry by joining its two neighbours; the removed entry keeps its own ids.
		int previous	= m_ui_object_list[ index ].GetPreviousID();
		int next		= m_ui_object_list[ index ].GetNextID();

		if( previous >= FIRST_UI_OBJECT_ID && previous < m_ui_object_list.Length ) // 不正値にならないように
		{
			m_ui_object_list[ previous ].SetNextID( next ); // 自分の手前の次に自分の次を登録
		}
		if( next >= FIRST_UI_OBJECT_ID && next < m_ui_object_list.Length ) // 不正値にならないように
		{
			m_ui_object_list[ next ].SetPreviousID( previous ); // 自分の次の手前に自分の手前を登録
		}
	}


	//**********************************************************************
	// 実行に関する処理
	//**********************************************************************

	
	/**
	 * 実行
	 */
	public override void Execution () {
		base.Execution ();

		// リストの先頭が準備されていなかったら
		if( m_ui_object_list [ FIRST_UI_OBJECT_ID ] == null ) return; // 返る

		// 順番に処理を呼び出す
		int search_id = m_ui_object_list[ FIRST_UI_OBJECT_ID ].GetNextID();
		while( search_id > FIRST_UI_OBJECT_ID && search_id < m_ui_object_list.Length )
		{
			// The next id is read before the entry runs, so an entry that unlinks itself during
			// its Execution does not break the walk.
			int next_id = m_ui_object_list[ search_id ].GetNextID();

			m_ui_object_list [ search_id ].Execution ();

			search_id = next_id; // 次の番号へ進める
		}
	}

	/**
	 * シーンチェンジ時
	 * UIオブジェクトを全部捨てている
	 */
	public void OnSceneChange()
	{
		DeleteAllUIObject();
	}

	/**
	 * 全てのUIオブジェクトを削除
	 */
	private void DeleteAllUIObject()
	{
		// システム予約枠以降を見てクラス破棄を呼び出す
		for( int i = SYSTEM_RESERVE; i < m_ui_object_list.Length; i++ )
		{
			// Goes by slot index, not by list order; each active entry is disposed and unlinked
			// from its neighbours.
			if( m_ui_object_list[ i ].IsActive() == true ) // 利用されていたら
			{
				//破棄
				m_ui_object_list[ i ].Dispose();
				SortForDelete( i );
			}
		}
	}

	/**
	 * ポーズ開始時の処理
	 */
	public override void PauseInitializeProcess()
	{
		base.PauseInitializeProcess();

		// Pause reaches the entries in run order; PauseTerminateProcess does the same with Resume.
		int search_id = m_ui_object_list[ FIRST_UI_OBJECT_ID ].GetNextID();
		while( search_id > FIRST_UI_OBJECT_ID && search_id < m_ui_object_list.Length )
		{
			int next_id = m_ui_object_list[ search_id ].GetNextID();

			m_ui_object_list[ search_id ].Pause();

			search_id = next_id; // 次の番号へ進める
		}
	}

	/**
	 * ポーズ中の処理
	 */
	public override void PauseExecution()
	{
		base.PauseExecution();
	}

	/**
	 * ポーズ終了時の処理
	 */
	public override void PauseTerminateProcess()
	{
		base.PauseTerminateProcess();
		
		int search_id = m_ui_object_list[ FIRST_UI_OBJECT_ID ].GetNextID();
		while( search_id > FIRST_UI_OBJECT_ID && search_id < m_ui_object_list.Length )
		{
			int next_id = m_ui_object_list[ search_id ].GetNextID();

			m_ui_object_list[ search_id ].Resume();

			search_id = next_id; // 次の番号へ進める
		}
	}

	/**
	 * 自分を破棄
	 */
	public override void Release()
	{
		base.Release ();

		// Disposes and nulls every slot, the sentinels included, so this instance cannot be used
		// again.
		for( int i = 0; i < m_ui_object_list.Length; ++i )
		{
			if( m_ui_object_list[ i ] != null )
			{
				m_ui_object_list[ i ].Dispose();
				m_ui_object_list[ i ] = null;
			}
		}

		// With m_instance cleared, the next GetInstance builds and registers a fresh manager.
		aeObjectTaskManager.GetInstance().UnRegist( m_instance.GetTaskId()); // タスクから登録解除
		m_instance = null;
	}
}

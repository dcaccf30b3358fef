/*
 * Base for header and footer UI that stays across scene changes. The constructor registers it as a
 * task that is kept between scenes. A subclass calls Regist to get a persistent layer at the
 * stored camera depth, then fills m_prefab_cache and calls CreateInstance to build the UI on that
 * layer's panel. The SHOW flag records the wanted visibility, so Show or Hidden called before the
 * UI exists still takes effect when CreateInstance runs. Release destroys the UI and drops the
 * prefab.
 */
using UnityEngine;

/// <summary>
/// ヘッダ、フッタUIの基底クラス
/// シーンをまたいで残るタスクとして自分を登録し、初期化(Initialize)で
/// サブクラスが Regist でレイヤーを作り、CreateInstance でプレハブを生成する
/// </summary>
public abstract class AppBaseHederFooter : aeObjectTask
{
	/// <summary> フラグ </summary>
	public static class HUI_FLG
	{
		public const int INIT	= 0;	// 表示オブジェクトの参照を取得済み
		public const int SHOW	= 1;	// 表示中
	}

	private const int TASK_PRIORITY		= 10;		// タスクの優先度
	private const float DEFAULT_DEPTH	= 41.0f;	// カメラの深度

	protected long			m_handle_id		= -1;		// レイヤーのハンドル
	protected GameObject	m_game_object;				// 生成したUI
	protected GameObject	m_prefab_cache;				// UIのプレハブ
	protected aeFlag		m_flag			= new aeFlag();

	/// <summary>
	/// Kept so that a depth set through SetDepth before Regist is applied when the layer is
	/// registered.
	/// </summary>
	private float			m_depth			= DEFAULT_DEPTH;

	/// <summary> コンストラクタ </summary>
	public AppBaseHederFooter()
	{
		aeObjectTaskManager.GetInstance().RegistTask( this, TASK_PRIORITY );
		SetAutoDeleteFlg( false );
	}

	/// <summary> レイヤーの登録(シーン切り替えで消えない) </summary>
	public void Regist( string root_name, string camera_name, string panel_name )
	{
		m_handle_id = aeLayerManager.Regist( root_name, camera_name, panel_name );
		aeLayerManager.DontAutoDelete( m_handle_id );
		aeLayerManager.SetCameraDepth( m_handle_id, m_depth );
	}

	/// <summary> プレハブ(m_prefab_cache)からUIを生成してパネルに置く </summary>
	protected virtual void CreateInstance()
	{
		// Builds the UI only once. Repeat calls only re-apply visibility.
		if( m_game_object == null && m_prefab_cache != null )
		{
			m_game_object		= aeGameObject.Copy<GameObject>( m_prefab_cache );
			m_game_object.name	= m_prefab_cache.name;
			aeLayerManager.SetGameObjectToPanel( m_handle_id, m_game_object );
			m_game_object.transform.localPosition	= Vector3.zero;
			m_game_object.transform.localScale		= Vector3.one;
		}

		if( m_game_object != null )
		{
			// Applies the visibility requested earlier through Show or Hidden.
			m_game_object.SetActive( m_flag.IsOn( HUI_FLG.SHOW ) );
		}
	}

	/// <summary> シーン遷移(オープン演出)終了時の処理 </summary>
	public virtual void OnSceneChangeEnd()
	{
	}

	/// <summary> ボタンの有効無効 </summary>
	public virtual void SetButtonActive( bool active )
	{
		if( m_game_object == null )
		{
			return;
		}

		// Includes inactive children, so hidden buttons are switched too.
		aeUIButtonComponent[] buttons = m_game_object.GetComponentsInChildren<aeUIButtonComponent>( true );
		for( int i = 0; i < buttons.Length; i++ )
		{
			buttons[ i ].SetButtonEnabled( active );
		}
	}

	/// <summary> 表示 </summary>
	public void Show()
	{
		m_flag.On( HUI_FLG.SHOW );
		if( m_game_object != null )
		{
			m_game_object.SetActive( true );
		}
	}

	/// <summary> 非表示 </summary>
	public void Hidden()
	{
		m_flag.Off( HUI_FLG.SHOW );
		if( m_game_object != null )
		{
			m_game_object.SetActive( false );
		}
	}

	/// <summary> カメラの深度の設定 </summary>
	public void SetDepth( int depth )
	{
		m_depth = depth;
		aeLayerManager.SetCameraDepth( m_handle_id, m_depth );
	}

	/// <summary> 表示中か </summary>
	public bool IsActive()
	{
		// False before CreateInstance and after Release, because no object exists then.
		return m_game_object != null && m_game_object.activeSelf;
	}

	public long GetHandleID()
	{
		return m_handle_id;
	}

	/// <summary> 解放処理 </summary>
	public override void Release()
	{
		base.Release();

		if( m_game_object != null )
		{
			aeGameObject.Delete( m_game_object );
			m_game_object = null;
		}
		// With the prefab cleared, a later CreateInstance builds nothing until a subclass sets the
		// prefab again.
		m_prefab_cache = null;
		m_flag.Clear();
	}
}

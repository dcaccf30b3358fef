/*
 * Loads the game-scene UI prefabs during the load phase, then creates, shows and deletes one UI
 * object per AppGameSceneSetting.eGameUI value. Both arrays are indexed by the enum's integer
 * value, so GAME_UI_PATH must be in the same order as that enum. Objects are created on first
 * request and placed in either the game UI layer or the pause-window layer. It also starts
 * sprite-animation productions and keeps a per-type flag that is on from the start of a production
 * until its callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using aeUnityEngine;
using aeAnimationSprite;

public class AppUIManagerController : aeObjectTask
{
	protected static AppUIManagerController m_instance;
	protected GameObject[] m_game_ui_prefab;
	protected aeUIObject[] m_game_ui_object;
	protected aeCoroutine m_coroutine;
	protected aeFlag[] m_flag;
	protected GameObject m_panel_object;
	protected long m_layer_id;
	protected long m_pause_window_layer_id;
	
	/// <summary>
	/// LoadInitializeProcess moves the game UI layer root to this position.
	/// </summary>
	private readonly Vector3 UI_ROOT_POSITION = new Vector3(0f, -1000.0f, 0.0f);
	
		// ゲームUIプレハブパス
	private readonly string[] GAME_UI_PATH = new string[]
	{
		"2D/UI/Prefab/UIP_game_AttackBtn",
		"2D/UI/Prefab/UIP_game_deadline",
		"2D/UI/Prefab/UIP_game_Status",
		"2D/UI/Prefab/UIP_Ga_Result",
		"2D/UI/Prefab/UIP_game_GameOver",
		"2D/UI/Prefab/UIP_game_Attack_out",
		"2D/UI/Prefab/UIP_ga_Reload",
		"2D/UI/Prefab/UIP_Window_Pause",
		"2D/UI/Prefab/UIP_DropItem_Status",
		"2D/UI/Prefab/UIP_WeaponChange",
	};
	//UIアニメーションイベントフラグ
	public enum eFlag
	{
		ProductionPlaying = 0,			// 演出再生中
	};
		
	// コンストラクタ
	public AppUIManagerController()
	{
		// One flag per production type, indexed by (int)production_type in StartProduction and
		// IsProductionPlaying.
		m_flag = new aeFlag[System.Enum.GetNames( typeof( aeAnimationSpriteFileName.eList ) ).Length];
		for ( int i = 0; i < m_flag.Length; i++ ) {
			m_flag[i] = new aeFlag();
		}
	}
	
	// 読み込み時初期化処理
	public override void LoadInitializeProcess()
	{
		// The prefab array is allocated before the coroutine that fills it is started.
		base.LoadInitializeProcess();

		// UIのプレハブを作成
		m_game_ui_prefab = new GameObject[GAME_UI_PATH.Length];

		// 読み込みと生成処理を開始
		m_coroutine = aeCoroutine.Execution( LoadExecutionCoroutine(), true );
		
		//UIのレイヤーを作る
		m_layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D","__aeUIPanel");
		//生成するUIのポジションを移動させる
		aeLayerManager.SetRootPosition(m_layer_id,UI_ROOT_POSITION );
		//BubleButtonのレイヤーを拾う
		m_pause_window_layer_id = AppUIPauseWindow.GetHandleID();
	}

	// 初期化処理
	public override void Initialize()
	{
		base.Initialize();

	}

	// 読み込み時の実行処理
	protected IEnumerator LoadExecutionCoroutine()
	{
		// The outer loop runs once: it loads every prefab in a single pass, yields once, and then
		// breaks.
		while( true ) {
			int i = 0; //下記のパスをロードしてプレハブに渡す
			while( i < GAME_UI_PATH.Length )
			{				
				m_game_ui_prefab[i] = aeResource.Load<GameObject>( aeResource.eTag.None,GAME_UI_PATH[i]);
				i++;
			}
			yield return null; //yield returnで中断した処理を次のフレームで再開
			break;
		}
	}

	// 読み込み時の実行処理
	public override void LoadExecution()
	{
		// Completion is reported only while m_coroutine is null.
		if( m_coroutine == null ) {
			LoadCompleted();
		}
	}

	// 解放
	public override void Release()
	{
		for(int i= 0; i < GAME_UI_PATH.Length; i++)
		{
			m_game_ui_prefab[i] = null;
		}
		m_game_ui_prefab = null;
	}

	/**
	 * 演出の開始
	 */	
	public void StartProduction( aeAnimationSpriteFileName.eList production_type )
	{
		// The callback clears the flag when the production ends; the flag is switched on right
		// after registering, so IsProductionPlaying is true until that callback runs.
		aeAnimationSpriteManager.Regist( production_type.ToString(), m_layer_id, 
			//コールバック
			delegate() { m_flag[(int)production_type].Off( (int)eFlag.ProductionPlaying ); } );

		m_flag[(int)production_type].On ( (int)eFlag.ProductionPlaying );
	}
	
	/**
	 * 演出の開始
	 */	
	public void StartProduction( aeAnimationSpriteFileName.eList production_type, int num )
	{
		// 演出ファイルの情報取得
		aeAnimationSpriteData data = aeAnimationSpriteFile.GetFileData( production_type.ToString() );
		// キャッシュに必要なオブジェクトを探す
		GameObject animation_object = aeGameObjectCache.GetGameObject( aeGameObjectCache.eTag.UIAnimation, data.GetPath() );
		// A cached object is registered again under the same tag and path before use.
		if( animation_object != null ) {
			// キャッシュに登録
			aeGameObjectCache.Regist( aeGameObjectCache.eTag.UIAnimation, data.GetPath(), animation_object );
		}
		// キャッシュに見つからなかった場合は読み込む
		if( animation_object == null ) {
			// 生成する
			animation_object = aeResource.Load<GameObject>( data.GetCacheType(), data.GetPath() );
		}
		
		// The number is set only when the object has the indicative component; otherwise the
		// production plays with no number.
		APP2DIndicativeComponent ind_c = aeGameObject.GetComponent< APP2DIndicativeComponent >( animation_object );
		if( ind_c != null ) {
			ind_c.SetNum(num);
		}
		
		// 演出開始
		StartProduction( production_type );
	}

	/**
	 * 演出の再生中か調べる
	 */
	public bool IsProductionPlaying( aeAnimationSpriteFileName.eList production_type )
	{
		return m_flag[(int)production_type].IsOn ( (int)eFlag.ProductionPlaying );
	}
	

	/**
	 * 指定したコンポーネントを作成する
	 */	
	public aeUIObject CreateUIObject( AppGameSceneSetting.eGameUI ui_type )
	{
		// The array is sized to the prefab count, so LoadInitializeProcess must have run first.
		if ( m_game_ui_object == null ) {
			m_game_ui_object = new aeUIObject[m_game_ui_prefab.Length];
		}
		// Each type is built only once; later calls return the same object until DeleteUIObject
		// clears its slot.
		if ( m_game_ui_object[(int)ui_type] == null ) {
			//AppGameSceneSettingでポーズレベルを設定
			m_game_ui_object[(int)ui_type] = aeUIManager.GetInstance().CreateUIObject<aeUIObject>( m_game_ui_prefab[(int)ui_type] ,AppGameSceneSetting.PAUSE_LEVEL_LIST[(int)ui_type]);
			// The object is placed in its layer panel and then reset to zero position and unit
			// scale, so it sits at the panel origin.
			GameObject ui_object = m_game_ui_object[(int)ui_type].GetGameObject();
			// Types not listed in the switch keep layer 0.
			long layer = 0;
			switch(ui_type)
			{
			case AppGameSceneSetting.eGameUI.DeadLine:
			case AppGameSceneSetting.eGameUI.CharacterStatus:
			case AppGameSceneSetting.eGameUI.ResultClear:
			case AppGameSceneSetting.eGameUI.ResultGameOver:
			case AppGameSceneSetting.eGameUI.RemineOut:
			case AppGameSceneSetting.eGameUI.ReLoad:
			case AppGameSceneSetting.eGameUI.DropItem:
			case AppGameSceneSetting.eGameUI.WeaponChange:
				layer = m_layer_id;
				break;

			case AppGameSceneSetting.eGameUI.BubleButton:
			case AppGameSceneSetting.eGameUI.PauseWindow:
				layer = m_pause_window_layer_id;
				break;
			
			default:
				break;
			}
			//コンポーネントをレイヤーに通す
			aeLayerManager.SetGameObjectToPanel( layer, ui_object );
			//ゲームオブジェクトの変形初期化、子に伝わる前に親を初期化しときました
			ui_object.transform.localPosition = Vector3.zero;
			ui_object.transform.localScale    = Vector3.one;
		}
		
		return m_game_ui_object[(int)ui_type];
	}
	
	/**
	 * 指定したゲームオブジェクトを返す
	 */	
	public aeUIObject GetUIObject(  AppGameSceneSetting.eGameUI ui_type )
	{
		
		// Never creates an object: it returns null for a type that was never created or was
		// deleted, and throws if the array has not been allocated yet.
		return m_game_ui_object[(int)ui_type];
	}

	/**
	 * 指定したコンポーネントのオブジェクト表示フラグを切り替える
	 */	
	public void SetActiveUIObject( AppGameSceneSetting.eGameUI ui_type, bool active )
	{
		// Creates the object first if needed, so this can be called before CreateUIObject.
		if ( m_game_ui_object == null || m_game_ui_object[(int)ui_type] == null ) {
			CreateUIObject( ui_type );
		}
		
		// ゲームオブジェクトのアクティブフラグを設定
		aeGameObject.SetActive( m_game_ui_object[(int)ui_type].GetGameObject(), active );
	}

	/**
	 * 指定したコンポーネントを削除する
	 */
	public void DeleteUIObject( AppGameSceneSetting.eGameUI ui_type )
	{
		// Removes the object from the UI manager, deletes the GameObject if it still exists, and
		// clears the slot so that the next CreateUIObject builds a new one.
		if ( m_game_ui_object[(int)ui_type] != null ) {
			aeUIManager.GetInstance().DeleteUIObject( m_game_ui_object[(int)ui_type].GetGameObject() );

			if ( m_game_ui_object[(int)ui_type].GetGameObject() != null ) {
				aeGameObject.Delete( m_game_ui_object[(int)ui_type].GetGameObject() );
			}

			m_game_ui_object[(int)ui_type] = null;
		}
	}
	
	//ゲームのUIレイヤーID取得
	public long GetLayerID(){
		return  m_layer_id;
	}
	
	/**
	 * 全てのUIオブジェクトを削除する
	 */
	public void DeleteUIObjects()
	{
		// The array itself is set to null afterwards, so the next CreateUIObject allocates a fresh
		// one.
		if ( m_game_ui_object != null ) {
			for ( int i = 0; i < m_game_ui_object.Length; i++ ) {
				if ( m_game_ui_object != null ) {
					aeUIManager.GetInstance().DeleteUIObject( m_game_ui_object[i] );
					m_game_ui_object[i]=null;
				}
			}

			m_game_ui_object = null;
		}
	}
}

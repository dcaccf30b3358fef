/*
 * Shows the card experience result panel. It loads a prefab under a parent and builds one
 * AppCardGrowResultObject for each entry in the prefab's item table, then drives those rows each
 * frame through Execution. SetCardStatus must come before Create, because Create indexes the
 * stored grow data by table entry; the data array needs at least as many elements as the table
 * has. All rows share one experience SE. A row calls ResumeExpSe when its gauge starts moving, and
 * StopExpSe or ExitExpSe stop the sound only once every row has reached the matching state.
 * SetLastState jumps every row to its final display and sets the skip flag.
 */
using aeUnityEngine;
using UnityEngine;

/// <summary>
/// カード経験値ゲージ GrowUp結果画面
/// </summary>
public class AppCardGrowResult : aeBase
{
	private const string PREFAB_PATH = "2D/UI/Prefab/UIP_ResultCard";

	private GameObject                      m_game_object;
	private AppCardGrowResultObject[] m_grow_objects;
	private AppUserStageClear.CardGrowData[] m_card_grow_data;
	
	private enum eFlag
	{
		Skiped = 0 ,//スキップされられた場合は基本事項を行わない
	}
	private aeFlag m_flag;

	//経験値上昇の際のSEのハンドル
	private long m_exp_handle_id = -1L;
	
	public AppCardGrowResult()
	{

	}
	
	public void Create( GameObject parent_obj)
	{
		m_flag = new aeFlag();
		
		m_game_object = aeResource.Load<UnityEngine.GameObject>( PREFAB_PATH , true );
		aeGameObject.AddChild( parent_obj , m_game_object );
		
		Transform tf = m_game_object.transform;
		tf.localPosition = Vector3.zero;
		tf.localScale = Vector3.one;
		
		AppItemTableComponent table = aeGameObject.GetComponent<AppItemTableComponent>( m_game_object );
		m_grow_objects = new AppCardGrowResultObject[ table.OBJECT_LIST.Length ];
		for( int i = 0 ; i < m_grow_objects.Length ; ++i )
		{
			// Row i is bound to grow data i. A null data array or a shorter one fails here.
			m_grow_objects[i] = new AppCardGrowResultObject( m_card_grow_data[i] , table.OBJECT_LIST[i].OBJECT , this );
		}
		m_game_object.SetActive( false );
	}
	
	public void SetCardStatus( AppUserStageClear.CardGrowData[] card_grow_data)
	{
		m_card_grow_data = card_grow_data;
	}
	
	public void StartCardGrowResutAnimation ()
	{
		m_game_object.SetActive( true );
		
		// Rows start counting only when the panel's own entry animation ends. If SetLastState has
		// already set the skip flag, they never start.
		AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd( m_game_object , delegate( GameObject obj) 
		{	
			//スキップされていたら。ゲームスタートアニメーション中はスキップ関連を無視
			if( !m_flag.IsOn( (int)eFlag.Skiped ) )
			{
				for( int i = 0 ;i < m_grow_objects.Length ; ++i )
				{
					m_grow_objects[i].StartAnimation();
				}
			}
		} );
	}

	/// <summary>
	/// 終了状態へ設定
	/// </summary>
	public void SetLastState()
	{
		m_game_object.animation.Stop();
		m_game_object.transform.localPosition = Vector3.zero;
		AppTweenAlpha tween = aeGameObject.GetComponent<AppTweenAlpha>( m_game_object );
		tween.ALPTHA = 1.0f;

		for( int i = 0 ;i < m_grow_objects.Length ; ++i )
		{
			m_grow_objects[i].SetLastState();
		}
		aeSoundManager.GetSE().Stop( m_exp_handle_id );
		m_exp_handle_id = -1L;

		m_flag.On( (int)eFlag.Skiped );
	}
	
	public void Delete()
	{
		m_game_object.SetActive( false );
	}
	
	public void Execution ()
	{
		for( int i = 0 ;i < m_grow_objects.Length ; ++i )
		{
			m_grow_objects[i].Execution();
		}
	}

	/// <summary>
	/// リザルトカード演出を終了する。
	/// </summary>
	public void StartHidden( aeUIAnimationComponent.OnAnimationEnd anim_end )
	{
		aeUIAnimationComponent table = aeGameObject.GetComponent<aeUIAnimationComponent>( m_game_object );
		table.SetActiveAnimation( false , anim_end );
	}

	/// <summary>
	///	終了 
	/// </summary>
	public bool IsEnded ()
	{	
		for( int i = 0 ; i < m_grow_objects.Length ; ++i )
		{
			if( !m_grow_objects[ i ].IsEnded() )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 経験値のログが終わったらSEを止める。
	/// </summary>
	public void StopExpSe()
	{
		if( m_exp_handle_id != -1L )
		{
			// Stops the SE only when no row is still counting. Each row must be either in its
			// level-up animation or finished. One row still counting returns early and leaves the
			// sound playing.
			for( int i = 0 ; i < m_grow_objects.Length ; ++i )
			{
				if( !m_grow_objects[i].IsLevelUping() && !m_grow_objects[i].IsEnded())
				{
					return;
				}
			}
			
			aeSoundManager.GetSE().Stop( m_exp_handle_id );
			m_exp_handle_id = -1;
		}
	}

	public void ExitExpSe()
	{
		if ( m_exp_handle_id != -1L )
		{
			for( int i = 0 ; i < m_grow_objects.Length ; ++i )
			{
				// Unlike StopExpSe, this waits until every row's count has finished (CountEnded),
				// whatever its level-up state.
				if( !m_grow_objects[ i ].GaugeUpEnd() )
				{
					return;
				}
			}

			aeSoundManager.GetSE().Stop( m_exp_handle_id );
			m_exp_handle_id = -1;
		}
	}

	public void ResumeExpSe()
	{
		// Several rows can resume in the same frame. The guard lets only the first start a sound
		// while a handle is held.
		if( m_exp_handle_id == -1 )
		{
			m_exp_handle_id = aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_result_exp );
		}
	}
}

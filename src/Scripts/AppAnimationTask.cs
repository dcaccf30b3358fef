/*
 * Holds one playback entry for AppAnimationHelper: its slot links, handle, target Animation
 * components, optional start delay, state and end callback. One Create overload plays a single
 * clip on one component, either now or after a delay counted down in Execution. The other only
 * tracks Animation components gathered from a GameObject whose playback was started elsewhere. The
 * helper polls IsPlaying each frame; once it is false, the helper calls CallBack and then Release.
 */
using System.Collections.Generic;
using UnityEngine;
using aeUnityEngine;

// アニメーションシーケンスの格納クラス use AnimationHelper
public class AppAnimationTask : aeBase
{
	// ステートフラグ
	private enum eFlag
	{
		Active = 0,	// 活動
	}

	// コンポーネントたち
	private int m_next_id; // 次の要素番地
	private int m_previous_id; // 前の要素番地
	/// <summary>
	/// Set only on the head and tail slots.
	/// </summary>
	private int m_task_id;
	private Animation[] m_animation;	// 再生するためのすべての要素
	private GameObject m_game_object;	// 再生するためのオブジェクト
	private AppAnimationHelper.OnCameraAnimationEndDelegate m_call_back;  // 再生修了時に呼ばれるアクション
	private aeFlag m_flag;	// ステートフラグ
	private AppAnimationHelper.eAnimationState m_state;	// ステート

	private float			m_wait_time;		// 待ち時間
	private string			m_play_clip_name;	// 呼び出すクリップ名

	// エントリーナンバ
	private long m_handle_id = -1;	// 自身のエントリーナンバ

	// コンストラクタ 設定ないから終了
	public AppAnimationTask() : base()
	{
	}

	// ここに来た時が書き込み時です。
	public void Create( long handle_id, float wait_time, string play_clip_name, Animation animation, AppAnimationHelper.OnCameraAnimationEndDelegate call_back )
	{
		m_play_clip_name					= play_clip_name;
		m_wait_time							= wait_time;
		m_handle_id							= handle_id;
		// Wrapped in a one-element array so that IsPlaying and Execution handle both Create
		// overloads the same way.
		m_animation							= new Animation[] { animation };
		m_game_object						= m_animation[0].gameObject;
		m_call_back							= call_back;
		
		// ステート系
		m_flag								= new aeFlag();
		m_flag.On( (int)eFlag.Active );
		m_state								= AppAnimationHelper.eAnimationState.Playing;
		
		// 待ち時間が0ならアニメーションをまわしてあげますよ
		if( m_wait_time == 0 )
		{
			for( int i = 0; i < m_animation.Length; i++ )
			{
				m_animation[i].PlayQueued( m_play_clip_name, QueueMode.PlayNow );
			}
		}
	}

	// ここに来た時が書き込み時です。
	public void Create( long handle_id, GameObject game_object, AppAnimationHelper.OnCameraAnimationEndDelegate call_back )
	{
		m_wait_time							= 0.0f;
		m_handle_id							= handle_id;
		
		// Collects the Animation component of every object that aeGameObject.GetAllObjects
		// returns. Nothing is played here, and no clip name is stored.
		List<GameObject> game_objects		= aeGameObject.GetAllObjects( game_object );
		List<Animation> animation_list		= new List<Animation>();
		for( int i = 0; i < game_objects.Count; i++ )
		{
			Animation animation				= game_objects[i].animation;
			if( animation != null )
			{
				animation_list.Add( animation );
			}
		}

		m_animation							= animation_list.ToArray();
		m_game_object						= game_object;
		m_call_back							= call_back;
		
		// ステート系
		m_flag								= new aeFlag();
		m_flag.On( (int)eFlag.Active );
		m_state								= AppAnimationHelper.eAnimationState.Playing;
	}

	// 生存云々 そこに存在するかどうかを問う
	public bool IsActive()
	{
		return m_flag != null && m_flag.IsOn( (int)eFlag.Active );
	}

	// 次の要素番地を返す
	public int GetNextID()
	{
		return m_next_id;
	}

	// 次の要素番地をセット
	public void SetNextID( int next_id )
	{
		m_next_id							= next_id;
	}

	// 前の要素番地を返す
	public int GetPreviousID()
	{
		return m_previous_id;
	}

	// 前の要素番地をセット
	public void SetPreviousID( int previous_id )
	{
		m_previous_id						= previous_id;
	}

	// 割り振られたIDを返す
	public int GetTaskID()
	{
		return m_task_id;
	}

	// 割り振られたIDをセット
	public void SetTaskID( int task_id )
	{
		m_task_id							= task_id;
	}

	// アニメーションが再生中ならtrue
	public bool IsPlaying()
	{
		// A pending delay counts as playing, so the helper does not end the entry before its clip
		// starts.
		if( m_wait_time > 0 )
		{
			return true;
		}

		// アニメーションするオブジェクトがあるかつ、再生中のものがあるか
		if( m_animation != null && m_game_object != null )
		{
			for( int i = 0; i < m_animation.Length; i++ )
			{
				if( m_animation[i] != null && m_animation[i].isPlaying )
				{
					return true;
				}
			}
		}
		
		// 再生していない
		return false;
	}

	// 毎フレームの処理
	public void Execution()
	{
		// 待ち時間を引いてあげます
		if( m_wait_time > 0 )
		{
			// Example: with 0.5 left and a frame delta of 0.6, the value drops to -0.1, is clamped
			// to 0, and the clip starts on that frame.
			m_wait_time						-= aeTime.GetDeltaTime();
			
			if( m_wait_time <= 0 )
			{
				// 0で止める
				m_wait_time					= 0;

				// 待ち時間が切れたら実行してあげます
				if( m_animation != null )
				{
					for( int i = 0; i < m_animation.Length; i++ )
					{
						if( m_animation[i] != null )
						{
							m_animation[i].PlayQueued( m_play_clip_name, QueueMode.PlayNow );
						}
					}
				}
			}
		}
	}

	public void CallBack()
	{
		if( m_call_back != null )
		{
			m_call_back( m_game_object );
		}
	}
	
	// データ削除の必要性
	public void Release()
	{
		// 代入だけで削除してくれるはず
		m_animation							= null;
		m_game_object						= null;
		m_call_back							= null;

		// オートデリートは存在しない
		
		m_next_id							= m_previous_id = m_task_id = -1;

		// ステート系
		m_flag.Clear();
		m_state								= AppAnimationHelper.eAnimationState.PlayEnd;
	}

	// 破棄
	public override void Dispose()
	{
		// 削除
		Release();

		// ベースクラスに戻る
		base.Dispose();
	}

	// ハンドルIDを返す
	public long GetHandleID()
	{
		return m_handle_id;
	}
	
	// 現在のステートを返す
	public AppAnimationHelper.eAnimationState GetStatus()
	{
		return m_state;
	}

	// ステートをセットしてあげます
	public void SetStatus( AppAnimationHelper.eAnimationState state )
	{
		m_state = state;
	}

	// 格納済みGameObjectを返してくれるよ
	public GameObject GetGameObject()
	{
		return m_game_object;
	}
}

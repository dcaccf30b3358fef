/*
 * Keeps up to 398 playback tasks in a fixed array of AppAnimationTask slots, linked into a doubly
 * linked list whose slot 0 is a fixed head and slot 1 a fixed tail. PlayAnimation loads and caches
 * clips by path, then either reuses the slot already playing on the same GameObject or takes a
 * free slot and appends it before the tail. The task manager calls Execution each frame, which
 * walks the list from the head and advances each task. Once a task's animations stop, Execution
 * marks it PlayEnd, fires its callback and unlinks it. Callers track playback through the returned
 * handle with GetAnimationState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// コールバック付きのアニメーションを管理（ゲーム内で使用するAnimationはここを通して再生）
public class AppAnimationHelper : aeObjectTask
{

	// アニメーションが終了したらこのコールバックを呼びますよ
	public delegate void OnCameraAnimationEndDelegate( GameObject game_object );

	private const int TASK_PRIORITY = 100;
	// 格納上限数(先頭と最終番地は移動用に使用)
	private const int MAX_COUNT = 400;
	// 先頭番地 番地の移動用に使用
	private const int FIRST_OBJECT_ID = 0;
	// 最終番地 番地の移動用に使用
	private const int LAST_OBJECT_ID = 1;
	// システム使用番地
	private const int SYSTEM_RESERVE = 2; 
	private const int ERROR = -1; // エラー時戻り値

	// 外部公開タイプ定義
	public enum eAnimationState
	{
		StandBy = 0,
		PlayError,
		Playing,
		PlayEnd,
		PlayOverWrite // 既存データにかぶせて登録を上書き
	}
	
	private static AppAnimationHelper		m_instance; // 自身のインスタンス
	
	private Dictionary<string,AnimationClip>	m_clip_cache;		// アニメーションキャッシュ
	private AppAnimationTask[]			m_animation_list;	// アニメーションリスト
	
	private long						m_handle_id;		// 受け番
	
	public AppAnimationHelper()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, TASK_PRIORITY);
		
		// データ初期化
		m_clip_cache						= new Dictionary<string, AnimationClip>();
		// All MAX_COUNT slots are created up front; slots 0 and 1 are never handed out, so at most
		// 398 animations are tracked at once.
		m_animation_list					= new AppAnimationTask[MAX_COUNT];

		// リストの初期化
		for( int i = 0; i < m_animation_list.Length; i++ )
		{
			m_animation_list[i]	= new AppAnimationTask();
		}
		
		// 自動削除しない
		SetAutoDeleteFlg( false );
		
		// 先頭尻尾生成
		CreateHeadOrTail( FIRST_OBJECT_ID, ERROR, LAST_OBJECT_ID );
		CreateHeadOrTail( LAST_OBJECT_ID, FIRST_OBJECT_ID, ERROR );
		
		// 受け番初期化
		m_handle_id							= 0;

		Initialize();
	}
	
	// 継承元で呼びだされる処理 ポリモーフィズム
	public override void Execution()
	{
		base.Execution();

		// 有効な最初の要素を取ります
		int index							= m_animation_list[FIRST_OBJECT_ID].GetNextID();

		// 実行する場所がnullになるまで
		while( true )
		{
			// 無効な要素の時終了
			if( index <= 0 || index >= m_animation_list.Length )
			{
				break;
			}
			
			// 次がnullの可能性があるため先回りで取っとく
			int next_index					= m_animation_list[index].GetNextID();
			
			// システム予約は実行しません
			if( index >= SYSTEM_RESERVE )
			{
				// 処理を実行
				m_animation_list[index].Execution();

				// アニメーションが終了していれば
				if( !m_animation_list[index].IsPlaying() )
				{
					m_animation_list[index].SetStatus( eAnimationState.PlayEnd );
					// The callback runs before unlinking, so it still receives the GameObject;
					// SortForDelete then clears the slot.
					m_animation_list[index].CallBack();
					SortForDelete( index );
				}
			}
			
			index							= next_index;
		}
	}
	
	// 先頭尻尾を作る
	private void CreateHeadOrTail( int index, int prev_id, int next_id )
	{
		m_animation_list[index].SetPreviousID( prev_id );
		m_animation_list[index].SetTaskID( index );
		m_animation_list[index].SetNextID( next_id );
	}
	
	// ソーティング
	private void SortForAdd( int index )
	{
		// システム予約は実行しません
		if( index < SYSTEM_RESERVE || index >= m_animation_list.Length ) 
		{
			return;
		}
		
		// 自身を最終に移動してあげます
		int prev_index						= m_animation_list[LAST_OBJECT_ID].GetPreviousID();
		int next_index						= LAST_OBJECT_ID;

		m_animation_list[index].SetPreviousID( prev_index );
		m_animation_list[index].SetNextID( next_index );

		// 前の接続
		if( prev_index >= 0 && prev_index < m_animation_list.Length )
		{
			m_animation_list[prev_index].SetNextID( index );
		}
		
		// 後ろに接続
		if( next_index >= 0 && next_index < m_animation_list.Length )
		{
			m_animation_list[next_index].SetPreviousID( index );
		}
	}
	
	// ソーティング
	private void SortForDelete( int index )
	{
		// 無効な値の時return
		if( index < 0 || index >= m_animation_list.Length ) 
		{
			return;
		}
		
		// 削除
		int	prev_index						= m_animation_list[index].GetPreviousID();
		int next_index						= m_animation_list[index].GetNextID();

		// Release keeps the handle ID, so GetAnimationState still finds this slot and reports
		// PlayEnd until the slot is reused.
		m_animation_list[index].Release();

		// 前の接続
		if( prev_index >= 0 && prev_index < m_animation_list.Length )
		{
			m_animation_list[prev_index].SetNextID( next_index );
		}
		
		// 後ろに接続
		if( next_index >= 0 && next_index < m_animation_list.Length )
		{
			m_animation_list[next_index].SetPreviousID( prev_index );
		}
	}
	
	// シングルトンの実態 インスタンスの取得
	public static AppAnimationHelper GetInstance()
	{
		// インスタンスが無ければ、生成
		if( m_instance == null )
		{
			m_instance = new AppAnimationHelper();
		}

		return m_instance;
	}
	
	// アニメーションを再生するメソッド
	public long PlayAnimation( GameObject game_object, string clip_path, OnCameraAnimationEndDelegate call_back = null )
	{
		// A wait time of 0 starts the clip at once.
		var handle_id						= PlayAnimation( game_object, clip_path, 0.0f, call_back );
		return handle_id;
	}

	public long SetCallBackOnAnimationEnd( GameObject game_object, OnCameraAnimationEndDelegate call_back = null )
	{
		// If the GameObject already has a Playing or PlayOverWrite task, that slot is rewritten in
		// place, keeps its old handle and is marked PlayOverWrite, so no new handle is used.
		int handle_index					= GetPlayingIndex( game_object );
		if( handle_index != ERROR )
		{
			m_animation_list[handle_index].Create( m_animation_list[handle_index].GetHandleID(), game_object, call_back );
			m_animation_list[handle_index].SetStatus(eAnimationState.PlayOverWrite);
			return m_animation_list[handle_index].GetHandleID();
		}

		// 格納場所を取得
		int index							= GetNonActiveIndex();
		if( index != ERROR )
		{
			m_animation_list[index].Create( m_handle_id, game_object, call_back );
			SortForAdd( index );
			// Handles start at 0 and rise by one for each newly used slot; the post-increment
			// returns the value stored in the task.
			return m_handle_id++;
		}

		return ERROR;
	}
	
	// アニメーションを再生するメソッド
	public long PlayAnimation( GameObject game_object, string clip_path, float wait_time, OnCameraAnimationEndDelegate call_back = null )
	{
		// 指定GameObjectがAnimationコンポーネント付きか判定する
		Animation animation					= game_object.animation;
		if( animation == null )
		{
			animation						= aeGameObject.AddComponent<Animation>( game_object );
		}
		
		// 再生用のハンドル
		int handle_index					= ERROR;

		// キャッシュにアニメーションデータがなければロードしてキャッシュに格納
		if( !m_clip_cache.ContainsKey( clip_path ) )
		{
			// Clips are cached by path, so each path is loaded once. The clip is added to the
			// component under the clip's own name, which is the name later played.
			AnimationClip animation_clip	= aeResource.Load<AnimationClip>( clip_path );
			m_clip_cache.Add( clip_path, animation_clip );
		}

		// アニメーションクリップが登録されているか
		if( animation.GetClip( m_clip_cache[clip_path].name ) == null )
		{
			animation.AddClip( m_clip_cache[clip_path], m_clip_cache[clip_path].name );
		}

		// 指定GameObjectに対象のアニメーションが存在するか判定、アニメーションの再生を行っているか
		handle_index						= GetPlayingIndex( game_object );
		if( handle_index != ERROR )
		{
			m_animation_list[handle_index].Create( m_animation_list[handle_index].GetHandleID(), wait_time, m_clip_cache[clip_path].name, animation, call_back );
			m_animation_list[handle_index].SetStatus(eAnimationState.PlayOverWrite);
			return m_animation_list[handle_index].GetHandleID();
		}

		// 格納場所を取得
		int index							= GetNonActiveIndex();
		if( index != ERROR )
		{
			m_animation_list[index].Create( m_handle_id, wait_time, m_clip_cache[clip_path].name, animation, call_back );
			SortForAdd( index );
			return m_handle_id++;
		}

		return ERROR;
	}


	
	// 格納先がnull(もしくは管理していないオブジェクト)を一つ返す
	private int GetNonActiveIndex()
	{
		// The scan starts at SYSTEM_RESERVE, so the head and tail are never returned as free.
		for( int i = SYSTEM_RESERVE; i < m_animation_list.Length; i++ )
		{
			if( !m_animation_list[i].IsActive() )
			{
				return i;
			}
		}

		aeDebug.Warning( "アニメーション格納上限に達しました" );
		return ERROR;
	}

	// ハンドルプライオリティ管理から引きたい時用
	private int GetIndex( long handle_id )
	{
		// Array.FindIndex returns -1 when nothing matches, the same value as ERROR.
		return Array.FindIndex( m_animation_list, tas => tas.GetHandleID() == handle_id );
	}
	
	// 指定GameObjectのAnimationを再生中の番地を返す
	private int GetPlayingIndex( GameObject game_object )
	{
		return Array.FindIndex( m_animation_list, tas => ( tas.GetStatus() == eAnimationState.Playing ||
														   tas.GetStatus() == eAnimationState.PlayOverWrite ) &&
														 tas.GetGameObject() == game_object );
	}

	// キャッシュデータの首切り処理 使用時の注意：置いてある実体はデストローイしてあげてくだされ
	public void ClearCache()
	{
		// This only empties the dictionary; clips already added to Animation components stay on
		// them.
		m_clip_cache.Clear();
	}

	// ハンドル値からステータス取得
	public eAnimationState GetAnimationState( long handle_id )
	{
		if( handle_id == ERROR )
		{
			return eAnimationState.PlayError;
		}

		int index						 	= GetIndex( handle_id );

		if( index == ERROR )
		{
			// A handle that no slot holds, such as one whose slot a later animation reused, reads
			// as StandBy.
			return eAnimationState.StandBy;
		}

		return m_animation_list[index].GetStatus();
	}
}

/*
 * Plays named groups of 2D animations, each group a list of entries that start their own animation
 * component at a set time. m_keys and m_animations are parallel: the position of a name in m_keys
 * selects the entry list in m_animations. Play picks a group, looks up and caches each entry's
 * component by GameObject, and resets the entries. Execution then advances the shared clock once
 * per frame, starts entries as their times arrive and drives each started component until all of
 * them report they have finished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コンポーネント.アニメーター.
/// </summary>
[System.Serializable]
public class ae2DAnimatorComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// アニメーション情報.
	/// </summary>
	[System.Serializable]
	public class AnimationInfo
	{
		/// <summary>
		/// オブジェクト.
		/// </summary>
		public GameObject			obj;
		/// <summary>
		/// 再生開始時間.
		/// </summary>
		public float				time;
		/// <summary>
		/// 再生名.
		/// </summary>
		public string				select;
		/// <summary>
		/// 再生完了.
		/// </summary>
		public bool					play;

		/// <summary>
		/// クローンを生成.
		/// </summary>
		/// <param name="src">コピー元.</param>
		/// <returns>生成したインスタンス.</returns>
		public static AnimationInfo Clone( AnimationInfo src )
		{
			// Each field is copied, and obj refers to the same GameObject as in src.
			return new AnimationInfo()
			{
				obj		= src.obj		,
				time	= src.time		,
				select	= src.select	,
				play	= src.play		,
			} ;
		}
	}

	/// <summary>
	/// アニメーション情報配列.
	/// </summary>
	[System.Serializable]
	public class AnimationInfos
	{
		public AnimationInfo[]		info	= null;
	}

	/// <summary>
	/// アニメーション情報配列.
	/// </summary>
	public List<AnimationInfos>				m_animations		= null;
	/// <summary>
	/// アニメーションキー配列.
	/// </summary>
	[SerializeField]
	protected string[]						m_keys				= null;
	/// <summary>
	/// アニメーションコンポーネント配列.
	/// </summary>
	protected Dictionary<GameObject, ae2DAnimationComponent>	m_component		= null;
	/// <summary>
	/// アニメーションインデックス.
	/// </summary>
	protected int							m_animator_index	= 0;
	/// <summary>
	/// 再生中か？.
	/// </summary>
	protected bool							m_play				= false;
	/// <summary>
	/// 再生カウンタ.
	/// </summary>
	protected float							m_time				= 0.0f;

	/// <summary>
	/// 解放.
	/// </summary>
	public override void OnDestroy()
	{
		if( m_animations != null )
		{
			m_animations.Clear() ;
			m_animations	= null ;
		}

		if( m_keys != null )
		{
			m_keys      = null ;
		}

		if( m_component != null )
		{
			m_component.Clear() ;
			m_component		= null ;
		}
		
		base.OnDestroy() ;
	}

	/// <summary>
	/// アニメーションインデックスの取得.
	/// </summary>
	/// <param name="animator_name">アニメーターの名前.</param>
	/// <returns>アニメーションインデックス.</returns>
	public int GetAnimatorIndex( string animator_name )
	{
		if( m_keys == null )
		{
			// キーが設定されていない.
			return -1 ;
		}

		// Returns the first matching position, which is also the index into m_animations. A
		// missing name gives -1.
		for( int i = 0; i < m_keys.Length; i ++ )
		{
			if( m_keys[ i ] == animator_name )
			{
				return i ;
			}
		}
		return -1 ;
	}

	/// <summary>
	/// アニメーションコンポーネントの取得.
	/// </summary>
	/// <param name="animator_index">アニメーションインデックス.</param>
	/// <param name="index">インデックス.</param>
	protected ae2DAnimationComponent GetAnimationComponent( int animator_index, int index )
	{
		// 非選択のゲームオブジェクトでも探索できるようにGetComponentの前にSetActiveを行う.
		bool				active	= aeGameObject.IsActive( m_animations[ animator_index ].info[ index ].obj ) ;
		aeGameObject.SetActive( m_animations[ animator_index ].info[ index ].obj, true ) ;
		ae2DAnimationComponent			com		= aeGameObject.GetComponent<ae2DAnimationComponent>( m_animations[ animator_index ].info[ index ].obj ) ;
		// 前に操作したのオブジェクトの状態に戻しておく.
		aeGameObject.SetActive( m_animations[ animator_index ].info[ index ].obj, active ) ;
		if( com == null )
		{
			return null ;
		}
		return com ;
	}

	/// <summary>
	/// 実行.
	/// </summary>
	public void Execution()
	{
		if( m_play == false )
		{
			// 再生対象アニメーターが無いので再生しない.
			return ;
		}

		bool			work_end	= true ;

		m_time	+= aeSpeedRate.GetDeltaTime( aeSpeedRate.eType.Anything ) ;

		// An entry that has not started begins when m_time reaches its time. The second check then
		// runs its component in the same frame, so an entry at time 0 starts and steps on the
		// first Execution.
		for( int i = 0; i < m_animations[ m_animator_index ].info.Length; i ++ )
		{
			// まだ再生されていないか！.
			if( m_animations[ m_animator_index ].info[ i ].play == false )
			{
				if( m_time >= m_animations[ m_animator_index ].info[ i ].time )
				{
					// 再生時間を超えたので開始状態に.
					m_animations[ m_animator_index ].info[ i ].play	= true ;
					m_component[ m_animations[ m_animator_index ].info[ i ].obj ].Play( m_animations[ m_animator_index ].info[ i ].select ) ;
				}
				else
				{
					// まだ開始前なので再生継続.
					work_end	= false ;
				}
			}
			
			if( m_animations[ m_animator_index ].info[ i ].play == true )
			{
				// 再生中.
				m_component[ m_animations[ m_animator_index ].info[ i ].obj ].Execution() ;
				
				if( m_component[ m_animations[ m_animator_index ].info[ i ].obj ].IsPlayEnd() == false )
				{
					work_end	= false ;
				}
			}
		}

		// m_play goes false only when every entry has started and every started component reports
		// IsPlayEnd. Execution then does nothing until the next Play.
		m_play	= !work_end ;
	}

	/// <summary>
	/// 再生.
	/// </summary>
	/// <param name="animator_name">アニメーター名.</param>
	public void Play( string animator_name )
	{
		m_animator_index	= GetAnimatorIndex( animator_name ) ;

		if( m_animator_index < 0 )
		{
			// 対象のアニメーターが無い.
			m_play	= false ;
			return ;
		}

		m_play	= true ;
		m_time	= 0.0f ;

		if( m_component == null )
		{
			// 初回の初回.
			m_component		= new Dictionary<GameObject, ae2DAnimationComponent>() ;
		}

		// Components are looked up once per GameObject and cached across Play calls, so entries
		// that share an object share one component. Each entry's play flag is reset, so it waits
		// for its start time again.
		for( int i = 0; i < m_animations[ m_animator_index ].info.Length; i ++ )
		{
			if( m_component.ContainsKey( m_animations[ m_animator_index ].info[ i ].obj ) == false )
			{
				m_component.Add( m_animations[ m_animator_index ].info[ i ].obj, GetAnimationComponent( m_animator_index, i ) ) ;
			}
			m_animations[ m_animator_index ].info[ i ].play	= false ;
		}
	}
	
	/// <summary>
	/// 再生完了しているか？.
	/// </summary>
	/// <returns>再生完了しているか。</returns>
	public bool IsPlayEnd()
	{
		return !m_play ;
	}
}

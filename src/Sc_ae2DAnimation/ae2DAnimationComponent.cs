/*
 * Plays a named animation as two parts at once. One part is a command sequence built from the
 * animation list. The other is a legacy Animation clip, when the list has one for that name. The
 * sequence advances only when Execution is called, and IsPlayEnd waits for both parts to finish.
 */
using UnityEngine;
using aeAnimationSystem;

/// <summary>
/// コンポーネント.アニメーション.
/// キーのアニメーションクリップとシーケンス命令を一緒に再生する.
/// </summary>
public class ae2DAnimationComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// アニメーションリスト.
	/// </summary>
	public ae2DAnimationListScriptable		ANIMATION_LIST		= null;

	/// <summary>
	/// シーケンスの実行.
	/// </summary>
	protected ae2DAnimationSequence			m_sequence			= null;
	/// <summary>
	/// 再生中のアニメーション名.
	/// </summary>
	protected string						m_animation_name	= "";

	/// <summary>
	/// 解放.
	/// </summary>
	public override void OnDestroy()
	{
		if( m_sequence != null )
		{
			m_sequence.Dispose() ;
			m_sequence	= null ;
		}

		base.OnDestroy() ;
	}

	/// <summary>
	/// 再生.
	/// </summary>
	/// <param name="animation_name">アニメーション名.</param>
	public void Play( string animation_name )
	{
		m_animation_name	= animation_name ;

		// The sequence and its commands are built from ANIMATION_LIST once, on the first Play.
		// Later changes to the list are not picked up.
		if( m_sequence == null )
		{
			// 初回にシーケンス命令を登録.
			m_sequence		= new ae2DAnimationSequence() ;
			m_sequence.SetObject( gameObject ) ;
			for( int i = 0; ANIMATION_LIST != null && i < ANIMATION_LIST.KEYS.Length; i ++ )
			{
				if( ANIMATION_LIST.SEQUENCES[ i ] != null )
				{
					m_sequence.AddSequence( ANIMATION_LIST.KEYS[ i ], ANIMATION_LIST.SEQUENCES[ i ].SEQUENCES ) ;
				}
			}
		}
		m_sequence.Play( animation_name ) ;

		// The index is -1 when there is no list or the name is unknown, and then only the sequence
		// plays.
		int					index	= ( ANIMATION_LIST != null ) ? ANIMATION_LIST.GetIndex( animation_name ) : -1 ;
		if( index < 0 || ANIMATION_LIST.ANIMATIONS[ index ] == null )
		{
			// クリップが無いのでシーケンスだけ.
			return ;
		}

		Animation			anim	= GetComponent<Animation>() ;
		if( anim == null )
		{
			// Adds an Animation component when needed, so the object does not have to carry one.
			anim	= gameObject.AddComponent<Animation>() ;
		}
		// Each clip is added once under the animation name and reused on later plays.
		if( anim.GetClip( animation_name ) == null )
		{
			anim.AddClip( ANIMATION_LIST.ANIMATIONS[ index ], animation_name ) ;
		}
		anim.Play( animation_name ) ;
	}

	/// <summary>
	/// 実行.
	/// </summary>
	public void Execution()
	{
		if( m_sequence != null )
		{
			m_sequence.Execution() ;
		}
	}

	/// <summary>
	/// 再生完了しているか？.
	/// </summary>
	/// <returns>クリップとシーケンスの両方が終わっているか.</returns>
	public bool IsPlayEnd()
	{
		Animation			anim	= GetComponent<Animation>() ;
		// The clip check uses the last played name. A missing Animation component counts as
		// finished.
		if( anim != null && anim.IsPlaying( m_animation_name ) == true )
		{
			return false ;
		}
		return ( m_sequence == null || m_sequence.IsPlayEnd() == true ) ;
	}
}

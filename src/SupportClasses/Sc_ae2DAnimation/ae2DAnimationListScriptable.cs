/*
 * Holds a list of named 2D animations as three parallel arrays, where index i of KEYS, ANIMATIONS
 * and SEQUENCES describes one entry. Create appends a blank key with a new clip and a new
 * sequence. Up, Down and Delete apply the same base-class helper to all three arrays so they stay
 * aligned. Lookups go by key, and an entry's length is the longer of its clip and its sequence.
 */
using UnityEngine;

namespace aeAnimationSystem
{
	/// <summary>
	/// スクリプタブル.アニメーションリストデータ.
	/// </summary>
	[System.Serializable]
	public class ae2DAnimationListScriptable : aeScriptableBase
	{
		/// <summary>
		/// キー一覧.
		/// </summary>
		public string[]							KEYS;
		/// <summary>
		/// アニメーション一覧.
		/// </summary>
		public AnimationClip[]					ANIMATIONS;
		/// <summary>
		/// シーケンス一覧.
		/// </summary>
		public ae2DAnimationSequenceScriptable[]	SEQUENCES;

		/// <summary>
		/// 新規作成.
		/// </summary>
		public void Create()
		{
			if( KEYS == null )
			{
				KEYS			= new string[]{ "" } ;
			}
			else
			{
				KEYS			= aeUtillity.ArrayMerge<string>( KEYS, new string[]{ "" } ) ;
			}

			AnimationClip							work_clip		= new AnimationClip() ;
			ae2DAnimationSequenceScriptable			seq_clip		= new ae2DAnimationSequenceScriptable() ;

			// Only ANIMATIONS is checked: when it is null both arrays start fresh, otherwise both
			// are extended by one.
			if( ANIMATIONS == null )
			{
				ANIMATIONS		= new AnimationClip[]{ work_clip } ;
				SEQUENCES		= new ae2DAnimationSequenceScriptable[]{ seq_clip } ;
			}
			else
			{
				ANIMATIONS		= aeUtillity.ArrayMerge<AnimationClip>( ANIMATIONS, new AnimationClip[]{ work_clip } ) ;
				SEQUENCES		= aeUtillity.ArrayMerge<ae2DAnimationSequenceScriptable>( SEQUENCES, new ae2DAnimationSequenceScriptable[]{ seq_clip } ) ;
			}
		}

		/// <summary>
		/// 上に移動.
		/// </summary>
		/// <param name="index">対象となるインデックス.</param>
		public void Up( int index )
		{
			ANIMATIONS		= Up<AnimationClip>( index, ANIMATIONS ) ;
			SEQUENCES		= Up<ae2DAnimationSequenceScriptable>( index, SEQUENCES ) ;
			KEYS			= Up<string>( index, KEYS ) ;
		}

		/// <summary>
		/// 下に移動.
		/// </summary>
		/// <param name="index">対象となるインデックス.</param>
		public void Down( int index )
		{
			ANIMATIONS		= Down<AnimationClip>( index, ANIMATIONS ) ;
			SEQUENCES		= Down<ae2DAnimationSequenceScriptable>( index, SEQUENCES ) ;
			KEYS			= Down<string>( index, KEYS ) ;
		}

		/// <summary>
		/// 削除.
		/// </summary>
		/// <param name="index">対象となるインデックス.</param>
		public void Delete( int index )
		{
			ANIMATIONS		= Delete<AnimationClip>( index, ANIMATIONS ) ;
			SEQUENCES		= Delete<ae2DAnimationSequenceScriptable>( index, SEQUENCES ) ;
			KEYS			= Delete<string>( index, KEYS ) ;
		}

		/// <summary>
		/// 名称からインデックスの取得.
		/// </summary>
		/// <returns>The index.</returns>
		/// <param name="name">Name.</param>
		public int GetIndex( string name )
		{
			// Returns the first match, so when keys repeat, as blank keys from several Create
			// calls do, later entries cannot be found by name. A missing name gives -1.
			for( int i = 0; i < KEYS.Length; i ++ )
			{
				if( KEYS[ i ] == name )
				{
					return i ;
				}
			}
			return -1 ;
		}

		/// <summary>
		/// アニメーション時間の取得.
		/// </summary>
		/// <param name="name">Name.</param>
		public float GetLength( string name )
		{
			int			index	= GetIndex( name ) ;
			// A name that is not found gives a length of 0.
			return ( index != -1 ) ? GetLength( index ) : 0.0f ;
		}

		/// <summary>
		/// アニメーション時間の取得.
		/// </summary>
		/// <param name="index">Index.</param>
		public float GetLength( int index )
		{
			if( ANIMATIONS[ index ] == null && SEQUENCES[ index ] == null )
			{
				return 0.0f ;
			}
			if( ANIMATIONS[ index ] == null )
			{
				return SEQUENCES[ index ].GetLength() ;
			}
			if( SEQUENCES[ index ] == null )
			{
				return ANIMATIONS[ index ].length ;
			}
			// With both present the longer one wins: a 1.2 s clip with a 1.5 s sequence gives 1.5.
			return ( SEQUENCES[ index ].GetLength() > ANIMATIONS[ index ].length ) ? SEQUENCES[ index ].GetLength() : ANIMATIONS[ index ].length ;
		}
	}
}

/*
 * Stores an editable, ordered array of 2D sequence commands and reports how long they run. Create
 * appends a blank command, and Up, Down and Delete reorder or remove commands through base-class
 * helpers. Copy returns a separate command filled from a stored one, and Insert adds a clone of a
 * given command at a position. GetLength works out the play time from the begin times of the
 * commands and from shake durations.
 */
using UnityEngine;

/// <summary>
/// アニメーションシーケンス用スクリプタブル.
/// </summary>
public class ae2DAnimationSequenceScriptable : aeScriptableBase
{
	/// <summary>
	/// シーケンス情報.
	/// </summary>
	public ae2DAnimationSequenceCommand[]		SEQUENCES ;

	/// <summary>
	/// 新規作成.
	/// </summary>
	public void Create()
	{
		ae2DAnimationSequenceCommand		work_clip = new ae2DAnimationSequenceCommand() ;
		
		if( SEQUENCES == null )
		{
			SEQUENCES		= new ae2DAnimationSequenceCommand[]{ work_clip } ;
		}
		else
		{
			SEQUENCES		= aeUtillity.ArrayMerge<ae2DAnimationSequenceCommand>( SEQUENCES, new ae2DAnimationSequenceCommand[]{ work_clip } ) ;
		}
	}

	/// <summary>
	/// 上に移動.
	/// 
	/// データが配置された後で並び替えで使用する.
	/// </summary>
	/// <param name="index">対象となるインデックス.</param>
	public void Up( int index )
	{
		SEQUENCES	= Up<ae2DAnimationSequenceCommand>( index, SEQUENCES ) ;
	}

	/// <summary>
	/// 下に移動.
	/// 
	/// データが配置された後で並び替えで使用する.
	/// </summary>
	/// <param name="index">対象となるインデックス.</param>
	public void Down( int index )
	{
		SEQUENCES	= Down<ae2DAnimationSequenceCommand>( index, SEQUENCES ) ;
	}

	/// <summary>
	/// 削除.
	/// </summary>
	/// <param name="index">対象となるインデックス.</param>
	public void Delete( int index )
	{
		SEQUENCES	= Delete<ae2DAnimationSequenceCommand>( index, SEQUENCES ) ;
	}

	/// <summary>
	/// コピー作成.
	/// </summary>
	/// <returns>インスタンス.</returns>
	/// <param name="index">インデックス.</param>
	public ae2DAnimationSequenceCommand Copy( int index )
	{
		if( SEQUENCES == null ||
			SEQUENCES.Length <= index )
		{
			return null ;
		}

		ae2DAnimationSequenceCommand		dest		= new ae2DAnimationSequenceCommand() ;
		// The element's Copy writes its own fields into its argument, so dest receives the stored
		// values along with a newly created BORN.
		SEQUENCES[ index ].Copy( dest ) ;

		return dest ;
	}

	/// <summary>
	/// データを挿入.
	/// </summary>
	/// <param name="index">挿入位置.</param>
	/// <param name="src">挿入する実体.</param>
	public void Insert( int index, ae2DAnimationSequenceCommand src )
	{
		if( SEQUENCES == null ||
			SEQUENCES.Length <= index )
		{
			return ;
		}
		
		// Both -1 and 0 put the clone first.
		if( index == -1 )
		{
			// Each insert stores a clone, so later edits to src do not reach the stored command.
			SEQUENCES			= aeUtillity.ArrayMerge<ae2DAnimationSequenceCommand>( new ae2DAnimationSequenceCommand[]{ ae2DAnimationSequenceCommand.Clone( src ) }, SEQUENCES ) ;
		}
		else if( index == 0 )
		{
			SEQUENCES			= aeUtillity.ArrayMerge<ae2DAnimationSequenceCommand>( new ae2DAnimationSequenceCommand[]{ ae2DAnimationSequenceCommand.Clone( src ) }, SEQUENCES ) ;
		}
		else if( index == SEQUENCES.Length )
		{
			SEQUENCES			= aeUtillity.ArrayMerge<ae2DAnimationSequenceCommand>( SEQUENCES, new ae2DAnimationSequenceCommand[]{ ae2DAnimationSequenceCommand.Clone( src ) } ) ;
		}
		else
		{
			// Splits the array at index and rebuilds it as front, clone, back: inserting into 4
			// items at index 2 gives [0, 1, clone, 2, 3].
			int											work_index		= 0 ;
			int											work_index2		= 0 ;
			ae2DAnimationSequenceCommand[]				work_sequence	= new ae2DAnimationSequenceCommand[ index ] ;
			ae2DAnimationSequenceCommand[]				work_sequence2	= new ae2DAnimationSequenceCommand[ SEQUENCES.Length - index ] ;

			for( int i = 0; i < SEQUENCES.Length; i ++ )
			{
				if( i < index )
				{
					// 挿入位置より前.
					work_sequence[ work_index ++ ]	= SEQUENCES[ i ] ;
				}
				else
				{
					// 挿入位置より後.
					work_sequence2[ work_index2 ++ ]	= SEQUENCES[ i ] ;
				}
			}

			SEQUENCES = aeUtillity.ArrayMerge<ae2DAnimationSequenceCommand>( work_sequence, new ae2DAnimationSequenceCommand[]{ ae2DAnimationSequenceCommand.Clone( src ) } ) ;
			SEQUENCES = aeUtillity.ArrayMerge<ae2DAnimationSequenceCommand>( SEQUENCES, work_sequence2 ) ;
		}
	}

	/// <summary>
	///	アニメーションの時間.
	/// </summary>
	public float GetLength()
	{
		float	length		= 0.0f ;
		if( SEQUENCES == null ||
			SEQUENCES.Length == 0 )
		{
			// An empty or missing array has length 0.
			return length ;
		}
		
		// ０秒にくる命令があるので長さを 0.01f 足す.
		length	= 0.01f ;
		// The result is the latest end time over all commands, where a shake ends at its begin
		// time plus its duration, with a floor of 0.01. For example, Se at 0.5 and a shake at 1.0
		// lasting 0.3 give 1.3, and commands all at 0 give 0.01.
		for( int i = 0; i < SEQUENCES.Length; i ++ )
		{
			float	time	= SEQUENCES[ i ].BEGIN_TIME ;
			if( SEQUENCES[ i ].COMMAND == ae2DAnimationSequenceCommand.eCommand.AnchorShake )
			{
				time += SEQUENCES[ i ].SHAKE_TIME ;
			}
			if( time > length )
			{
				length = time ;
			}
		}

		return length ;
	}
}

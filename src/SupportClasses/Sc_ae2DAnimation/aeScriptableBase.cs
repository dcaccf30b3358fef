/*
 * Provides a base ScriptableObject with array helpers that swap an element with its neighbour or
 * remove it. A null array or an out-of-range index comes back unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ScriptableObjectの基底.配列の並び替えと削除.
/// </summary>
public class aeScriptableBase : ScriptableObject
{
	/// <summary>
	/// index番目をひとつ前へ.
	/// </summary>
	protected T[] Up<T>( int index, T[] array )
	{
		if ( array == null ) return array;
		// Index 0 has no predecessor, so the valid range is 1 to Length-1.
		if ( index <= 0 || index >= array.Length ) return array;

		T a = array[ index - 1 ];
		array[ index - 1 ] = array[ index ];
		array[ index ] = a;
		return array;
	}

	/// <summary>
	/// index番目をひとつ後ろへ.
	/// </summary>
	protected T[] Down<T>( int index, T[] array )
	{
		if ( array == null ) return array;
		// The last element cannot move down, so the valid range is 0 to Length-2.
		if ( index < 0 || index >= array.Length - 1 ) return array;

		T a = array[ index + 1 ];
		array[ index + 1 ] = array[ index ];
		array[ index ] = a;
		return array;
	}

	/// <summary>
	/// index番目を削除.
	/// </summary>
	protected T[] Delete<T>( int index, T[] array )
	{
		if ( array == null ) return array;
		if ( index < 0 || index >= array.Length ) return array;

		// Up and Down swap in place and return the same array, but Delete returns a new, shorter
		// array, so callers must keep the result.
		List<T> list = new List<T>( array );
		list.RemoveAt( index );
		return list.ToArray();
	}
}

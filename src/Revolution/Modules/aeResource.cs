/*
 * Wraps Resources.Load in one shared lock so loads may be requested from other threads, and can
 * keep loaded assets in per-category caches. The untagged two-argument Load goes straight to
 * Resources. The tagged Loads look up and fill a dictionary picked by eTag, and the instantiate
 * overloads return an Object.Instantiate copy of a cached load. Clear drops every cache at once
 * and asks Unity to unload assets that are no longer referenced.
 */
using System;
using UnityEngine;

/*****************************************************************************************
	TITLE	: aeResource
	PATH	: resource/script/aeResource.cs
	DATE	: 2012/05/28
	NOTE	: Resource.Load<T>()を別スレッドからでも呼んでいいようにだけしました。
			  リソース名のtoLowerはしませんでした。
*****************************************************************************************/
public class aeResource
{
	/// <summary>
	/// Guards the direct Resources.Load call and every read or write of m_cache, so Clear cannot
	/// drop the array while a tagged load is filling it.
	/// </summary>
	protected static System.Object m_lock = new System.Object();
	
	/*****************************************************************************************
		TITLE	: Load
		NOTE	: Resource.Load<T>()を別スレッドからでも呼んでいいようにだけしました。
				  リソース名のtoLowerはしませんでした。
	*****************************************************************************************/
	public static T Load<T>( string i_path ) where T : UnityEngine.Object
	{
		lock( m_lock )
		{
			return Resources.Load<T>( i_path );
		}
	}

	/*****************************************************************************************
		TITLE	: eTag
		NOTE	: リソースの種類.種類ごとにロードしたものを保持し、Clear()でまとめて手放す.
	*****************************************************************************************/
	public enum eTag
	{
		/// <summary>
		/// Each value's integer is an index into m_cache; None is the slot used by the untagged
		/// instantiate overload.
		/// </summary>
		None,
		Se,
		Bgm,
		Voice,
		Effect,
		AnimSprite,
		UIAtlas,
		UIFont,
	}

	/// <summary>
	/// Created on the first tagged load with one slot per eTag value, and set back to null by
	/// Clear.
	/// </summary>
	protected static System.Collections.Generic.Dictionary<string, UnityEngine.Object>[] m_cache = null;

	/*****************************************************************************************
		TITLE	: Load
		NOTE	: i_instantiateがtrueならロードしたものを複製して返す.
	*****************************************************************************************/
	public static T Load<T>( string i_path, bool i_instantiate ) where T : UnityEngine.Object
	{
		return Load<T>( eTag.None, i_path, i_instantiate );
	}

	/*****************************************************************************************
		TITLE	: Load
		NOTE	: 種類ごとにキャッシュしてロードする.
	*****************************************************************************************/
	public static T Load<T>( eTag i_tag, string i_path ) where T : UnityEngine.Object
	{
		lock( m_lock )
		{
			if( m_cache == null )
			{
				// The length comes from the enum itself, so adding an eTag value enlarges the
				// array without other edits.
				m_cache = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>[ System.Enum.GetValues( typeof( eTag ) ).Length ];
			}
			if( m_cache[ (int)i_tag ] == null )
			{
				m_cache[ (int)i_tag ] = new System.Collections.Generic.Dictionary<string, UnityEngine.Object>();
			}

			// The type name is part of the key, so loading the same path as GameObject and as
			// Texture2D keeps two separate entries.
			string key = typeof( T ).Name + ":" + i_path;
			UnityEngine.Object cached;
			// Unity's overloaded != treats a destroyed asset as null, so a destroyed entry is
			// reloaded rather than returned.
			if( m_cache[ (int)i_tag ].TryGetValue( key, out cached ) && cached != null )
			{
				return cached as T;
			}

			T resource = Resources.Load<T>( i_path );
			// Failed loads are not cached, so a missing path goes to Resources.Load again on every
			// call.
			if( resource != null )
			{
				m_cache[ (int)i_tag ][ key ] = resource;
			}
			return resource;
		}
	}

	/*****************************************************************************************
		TITLE	: Load
		NOTE	: 種類ごとにキャッシュしてロードし、i_instantiateがtrueなら複製して返す.
	*****************************************************************************************/
	public static T Load<T>( eTag i_tag, string i_path, bool i_instantiate ) where T : UnityEngine.Object
	{
		T resource = Load<T>( i_tag, i_path );
		if( resource == null || !i_instantiate )
		{
			return resource;
		}
		// The clone is not cached; the caller owns it while the cached original stays shared.
		return UnityEngine.Object.Instantiate( resource ) as T;
	}

	/*****************************************************************************************
		TITLE	: Clear
		NOTE	: キャッシュしたリソースをすべて手放す.
	*****************************************************************************************/
	public static void Clear()
	{
		lock( m_lock )
		{
			m_cache = null;
		}
		Resources.UnloadUnusedAssets();
	}
}

/*
 * Serializable asset holding per-platform lists of aspect sizes. aeViewPort takes the list for the
 * build platform, picks the entry nearest the screen height and reads the DEFAULT entry's size.
 * The editing methods change the arrays in place: they append, swap with a neighbour or remove.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class aeViewPortScriptable : ScriptableObject
{
	public PlatForm[] PLATFORMS = null;

	/// <summary>
	/// Appends one new platform and creates the array when it is null. A platform type may appear
	/// twice, but GetAspects only returns the first match.
	/// </summary>
	public void Create()
	{
		PlatForm platform_data = new PlatForm();
		if ( PLATFORMS == null ) 
		{
			PLATFORMS = new PlatForm[ 1 ] { platform_data };
		}
		else
		{
			PLATFORMS = aeUtillity.ArrayMerge( PLATFORMS, new PlatForm[ 1 ] { platform_data } );
		}
	}

	/// <summary>
	/// Swaps the entry with the one before it; index 0 is ignored.
	/// </summary>
	public void Up( int index )
	{
		if ( PLATFORMS == null ) return;
		if ( index <= 0 ) return;

		PlatForm a = PLATFORMS[ index - 1 ];
		PlatForm b = PLATFORMS[ index ];
		PLATFORMS[ index - 1 ] = b;
		PLATFORMS[ index ] = a;
	}

	/// <summary>
	/// Swaps the entry with the next one; the last index is ignored.
	/// </summary>
	public void Down( int index )
	{
		if ( PLATFORMS == null ) return;
		if ( index >= PLATFORMS.Length - 1 ) return;

		PlatForm a = PLATFORMS[ index + 1 ];
		PlatForm b = PLATFORMS[ index ];
		PLATFORMS[ index + 1 ] = b;
		PLATFORMS[ index ] = a;
	}

	/// <summary>
	/// Removes the entry by copying the array to a list and back; an index at or past the end is
	/// ignored.
	/// </summary>
	public void Delete( int index )
	{
		if ( PLATFORMS == null ) return;
		if ( PLATFORMS.Length <= index ) return;
		
		List<PlatForm> data_list = new List<PlatForm>( PLATFORMS );
		data_list.RemoveAt( index );
		
		PLATFORMS = data_list.ToArray();
	}

	/// <summary>
	/// Returns the aspect list of the first platform of that type, or null when there is no match
	/// or the array is null.
	/// </summary>
	public AspectData[] GetAspects( PlatForm.eType type )
	{
		if ( PLATFORMS == null ) return null;
		for ( int i = 0; i < PLATFORMS.Length; i++ )
		{
			if ( PLATFORMS[ i ].PLATFORM_TYPE == type )
			{
				return PLATFORMS[ i ].ASPECTS;
			}
		}

		return null;
	}

	[System.Serializable]
	public class PlatForm
	{
		public enum eType : int
		{
			eAndroid = 0,
			eIOs = 1,
		};

		public eType PLATFORM_TYPE;
		public AspectData[] ASPECTS;

		/// <summary>
		/// The first aspect added is marked DEFAULT and later ones are not.
		/// </summary>
		public void Create()
		{
			AspectData aspect_data = new AspectData();
			if ( ASPECTS == null )
			{
				aspect_data.DEFAULT = true;
				ASPECTS = new AspectData[ 1 ] { aspect_data };
			}
			else
			{
				aspect_data.DEFAULT = false;
				ASPECTS = aeUtillity.ArrayMerge( ASPECTS, new AspectData[ 1 ] { aspect_data } );
			}
		}

		/// <summary>
		/// Clears DEFAULT on every entry except index and leaves that entry's flag as it was.
		/// </summary>
		public void ChangeDefaultFlag( int index )
		{
			if ( ASPECTS == null ) return;

			for ( int i = 0; i < ASPECTS.Length; i++ )
			{
				if ( i == index ) continue;
				ASPECTS[ i ].DEFAULT = false;
			}
		}

		/// <summary>
		/// Works like the outer class's Up, Down and Delete, applied to ASPECTS.
		/// </summary>
		public void Up( int index )
		{
			if ( ASPECTS == null ) return;
			if ( index <= 0 ) return;
			
			AspectData a = ASPECTS[ index - 1 ];
			AspectData b = ASPECTS[ index ];
			ASPECTS[ index - 1 ] = b;
			ASPECTS[ index ] = a;
		}

		public void Down( int index )
		{
			if ( ASPECTS == null ) return;
			if ( index >= ASPECTS.Length - 1 ) return;

			AspectData a = ASPECTS[ index + 1 ];
			AspectData b = ASPECTS[ index ];
			ASPECTS[ index + 1 ] = b;
			ASPECTS[ index ] = a;
		}

		public void Delete( int index )
		{
			if ( ASPECTS == null ) return;
			if ( ASPECTS.Length <= index ) return;

			List<AspectData> data_list = new List<AspectData>( ASPECTS );
			data_list.RemoveAt( index );
			
			ASPECTS = data_list.ToArray();
		}
	}

	[System.Serializable]
	public class AspectData
	{
		public bool DEFAULT;
		public Vector2 ASPECT;
	}
}

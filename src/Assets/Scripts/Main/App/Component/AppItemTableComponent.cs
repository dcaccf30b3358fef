using UnityEngine;

/// <summary>
/// 一つのスクリプトにゲームオブジェクトの紐付けを行うコンポーネント
/// </summary>
public class AppItemTableComponent : aeMonoBehaviourBase
{
	[System.Serializable]
	public class	TableObjectData
	{
		public	string		KEY;
		public	GameObject	OBJECT;
	}

	public	TableObjectData[]	OBJECT_LIST;

	/// <summary>
	/// オブジェクト取得
	/// </summary>
	/// <param name="key">TableObjectDataのKeyで検索</param>
	public	GameObject	GetObjectFromKey( string key )
	{
		if( OBJECT_LIST != null )
		{
			for( int i = 0; i < OBJECT_LIST.Length; i++ )
			{
				// The comparison is exact and case-sensitive, and the first match wins when keys
				// are duplicated.
				if( OBJECT_LIST[ i ].KEY == key )
				{
					return	OBJECT_LIST[ i ].OBJECT;
				}
			}
		}

		return	null;
	}
	
	/// <summary>
	/// オブジェクト取得
	/// </summary>
	/// <returns> TableObjectData OBJECT </returns>
	/// <param name="index"> TableObjectData Index </param>
	public	GameObject	GetObjectFromIndex( int index )
	{
		// A null list or an out-of-range index returns null instead of throwing.
		if( OBJECT_LIST != null && index >= 0 && index < OBJECT_LIST.Length )
		{
			return	OBJECT_LIST[ index ].OBJECT;
		}

		return	null;
	}

	/// <summary> 解放処理 </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		OBJECT_LIST	= null;
	}
}

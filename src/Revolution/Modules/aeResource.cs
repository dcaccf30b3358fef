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
}

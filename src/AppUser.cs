using UnityEngine;

/// <summary>
/// ユーザー周りを管理するクラス.
/// </summary>
public class AppUser : aeBase
{
	private static AppUserData m_user_data;		///< ユーザーデータ
	
	/// <summary>
	/// ユーザーデータを作る.
	/// </summary>
	/// <param name="data">Data.</param>
	public static void CreateUserData( aeJson.aeJsonData data )
	{
		// Drops any previous instance first, so only the latest data is held; GetUser returns null
		// until this has run.
		ReleaseUserData();
		m_user_data = new AppUserData( data );
	}
	
	/// <summary>
	/// ユーザーデータを削除する.
	/// </summary>
	private static void ReleaseUserData()
	{
		if( m_user_data != null )
		{
			m_user_data = null;
		}
	}
	
	/// <summary>
	/// ユーザーデータを取得する.
	/// </summary>
	/// <returns>The user.</returns>
	public static AppUserData GetUser()
	{
		return m_user_data;
	}
}

/*
 * Keeps the IDs of notices that have already been shown, as a lazily created singleton. On first
 * use it loads them from one file under the local user data path, and it writes them back whenever
 * the list is replaced. The file's first line holds the IDs, each followed by ':'.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using aeFile;

public class AppInfomationHelper : aeBase
{
	private const string SHOW_INFOMATION_FILE = "ShowInfomation";

	private static AppInfomationHelper m_instance;

	private ArrayList m_show_end_list;

	/// <summary>
	/// Constructor
	/// </summary>
	public AppInfomationHelper()
	{
		Initialize();
	}

	public static AppInfomationHelper GetInstance()
	{
		if( m_instance == null )
		{
			m_instance = new AppInfomationHelper();
		}
		
		return m_instance;
	}

	private void Initialize()
	{
		m_show_end_list = new ArrayList();

		string file_path = AppLocalUserData.GetLocalPath() + SHOW_INFOMATION_FILE;

		if( File.Exists( file_path ) )
		{
			string[] texts = brireZoFile.Load( file_path );
			if( texts != null && texts.Length > 0 )
			{
				string id_list = texts[ 0 ];

				// For example, "12:34:" splits into "12", "34" and "", and the filter drops the
				// empty piece left by the trailing separator.
				string[] ids = id_list.Split( new char[]{ ':' } );

				m_show_end_list.AddRange( Array.FindAll<string>( ids, ( string serch ) =>
				{
					return ( serch.Length > 0 );
				} ) );
			}
		}
	}

	public ArrayList GetShowEndList()
	{
		return m_show_end_list;
	}

	public void SetShowEndList( ArrayList show_end_list )
	{
		m_show_end_list = show_end_list;

		Save();
	}

	private void Save()
	{
		// An empty list is never written, so the file keeps its previous contents.
		if( m_show_end_list.Count > 0 )
		{
			string save_text = string.Empty;

			string file_path = AppLocalUserData.GetLocalPath() + SHOW_INFOMATION_FILE;

			for( int i = 0; i < m_show_end_list.Count; i++ )
			{
				save_text += ( m_show_end_list[ i ] as string ) + ':';
			}

			brireZoFile.Save( file_path, save_text );
		}
	}
}

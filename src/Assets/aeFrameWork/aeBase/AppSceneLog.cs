/*
 * Keeps the visited scene names in order, newest last, and uses the list as a stack.
 */
using System.Collections.Generic;

namespace SceneLog
{
	/// <summary>
	/// 通ってきたシーンの履歴.BackSceneで戻る先に使う.
	/// </summary>
	public class AppSceneLog
	{
		private List<string> m_scene_list = new List<string>();

		/// <summary>
		/// シーンを履歴に追加.
		/// </summary>
		public void AddScene( string name )
		{
			m_scene_list.Add( name );
		}

		/// <summary>
		/// 最後のシーンを履歴から外す.
		/// </summary>
		public void RemoveLastScene()
		{
			// An empty history is left unchanged.
			if( m_scene_list.Count > 0 )
			{
				m_scene_list.RemoveAt( m_scene_list.Count - 1 );
			}
		}

		/// <summary>
		/// ひとつ前のシーン.履歴が無ければnull.
		/// </summary>
		public string GetPreviousScene()
		{
			// Reads the newest entry without removing it. RemoveLastScene is what pops it.
			if( m_scene_list.Count == 0 ) return null;
			return m_scene_list[ m_scene_list.Count - 1 ];
		}
	}
}

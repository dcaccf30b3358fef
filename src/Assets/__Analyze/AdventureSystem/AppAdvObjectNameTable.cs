using System.Collections.Generic;

namespace nortaRel {
	/// <summary>
	/// 鼻、口、黒目、白目、髪、服、アクセサリ
	/// cropHeadはパーツIDであって、一意ではないので実装しない
	/// </summary>
	public class AppAdvObjectNameTable : aeBase {

		/// <summary>
		/// Shared name-to-command-type table. Release clears it and drops the instance, so
		/// GetInstance then returns a fresh one.
		/// </summary>
		private static AppAdvObjectNameTable m_instance = null;

		private Dictionary<string, string> m_data_table = new Dictionary<string, string>();

		public AppAdvObjectNameTable() {
		}

		public static AppAdvObjectNameTable GetInstance() {
			if (m_instance == null) {
				m_instance = new AppAdvObjectNameTable();
			}
			return m_instance;
		}

		/// <summary>
		/// テーブルに追加
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="command_type">Command type.</param>
		public void AddName(string name, string command_type) {
			//コマンド名は名前が一意であることが保証されているため、重複チェックは行わない。
			m_data_table.Add(name, command_type);
		}

		/// <summary>
		/// テーブルから取得
		/// </summary>
		/// <returns>The command type.</returns>
		/// <param name="name">Name.</param>
		public string GetCommandType(string name) {
			// Throws KeyNotFoundException for a name never added. AddName throws on a duplicate
			// name.
			return m_data_table[name];
		}

		/// <summary>
		/// テーブルから削除
		/// </summary>
		/// <param name="name">Name.</param>
		public void DeleteName(string name) {
			// Removing a name that is not present does nothing.
			m_data_table.Remove(name);
		}

		/// <summary>
		/// テーブルをすべて削除
		/// </summary>
		public void Release() {
			m_data_table.Clear();
			m_instance = null;
			base.Dispose();
		}
	}
}

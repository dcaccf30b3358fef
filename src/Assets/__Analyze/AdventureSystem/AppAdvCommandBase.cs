/*
 * Gives every adventure command module a shared base: a virtual CommandExecution that each module
 * overrides, and helpers that read typed values out of the command's string dictionary. Each
 * helper looks its key up first and falls back to a fixed default when the key is missing or its
 * text does not parse, so modules can read optional fields without their own checks. CallBack
 * invokes the end callback only when one was passed, and Release disposes the aeBase state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace nortaRel {
	/// <summary>
	/// すべてのモジュールのキーになる文字を持つ
	/// </summary>
	public class AppAdvCommandBase : aeBase {

		/// <summary>
		/// Set only by StartAdventure, and stays false until then.
		/// </summary>
		protected bool m_adventure_start_flag = false;
		
		public AppAdvCommandBase() {
		
		}

		/// <summary>
		/// アドベンチャーがスタートしているか
		/// </summary>
		public void StartAdventure()
		{
			m_adventure_start_flag = true;
		}

		public delegate void OnCommandExecutionEnded();
		/// <summary>
		/// Does nothing here, so a module that does not override it never calls end_delegate.
		/// </summary>
		public virtual void CommandExecution(Dictionary<string, string> data, string command_type, OnCommandExecutionEnded end_delegate) {
		}

		/// <summary>
		/// ファイル名を作る
		/// 必要最低限の処理を追加しているだけなので、サブクラスで追加の処理を行う時が多い
		/// </summary>
		/// <returns>The path.</returns>
		/// <param name="file_name">File name.</param>
		protected virtual string MakePath(string file_name) {
			return file_name;
		}

		protected virtual GameObject LoadObject(string file_name) {
			return aeResource.Load<GameObject>(file_name);
		}

		/// <summary>
		/// Missing or unparsable axes become 0; for example, posx "2.5" with no posy or posz gives
		/// (2.5, 0, 0).
		/// </summary>
		protected Vector3 GetPosition(Dictionary<string, string> data) {

			float pos_x = GetFloatValue(data, "posx");
			float pos_y = GetFloatValue(data, "posy");
			float pos_z = GetFloatValue(data, "posz");
			return new Vector3(pos_x, pos_y, pos_z);
		}

		protected Vector3 GetRotation(Dictionary<string, string> data) {

			float rot_x = GetFloatValue(data, "rotx");
			float rot_y = GetFloatValue(data, "roty");
			float rot_z = GetFloatValue(data, "rotz");
			return new Vector3(rot_x, rot_y, rot_z);
		}

		protected string GetFileName(Dictionary<string, string> data) {
			if (!data.ContainsKey("filename")) {
				return null;
			}
			return data["filename"];
		}

		/// <summary>
		/// Get name from data
		/// </summary>
		/// <returns>The name.</returns>
		/// <param name="data">Data.</param>
		protected string GetName(Dictionary<string, string> data) {
			if (!data.ContainsKey("name")) {
				return null;
			}
			return data["name"];
		}

		/// <summary>
		/// Only the exact text "Enemy" selects Enemy; a missing key or any other text, including
		/// other casing, falls back to Etc.
		/// </summary>
		protected eModelAssetType GetModelType(Dictionary<string, string> data) {
			if (!data.ContainsKey("modeltype")) {
				return eModelAssetType.Etc;
			}
			string str_type = data["modeltype"];
			switch (str_type) {
				case "Etc":
					return eModelAssetType.Etc;
				case "Enemy":
					return eModelAssetType.Enemy;
				default:
					return eModelAssetType.Etc;
			}
		}

		protected string GetAction(Dictionary<string, string> data) {
			if (!data.ContainsKey("action")) {
				return null;
			}
			return data["action"];
		}

		protected string GetIdling(Dictionary<string, string> data) {
			if (!data.ContainsKey("idling")) {
				return null;
			}
			return data["idling"];
		}

		/// <summary>
		/// GetAction and GetIdling return null for a missing key, but the face variants return an
		/// empty string.
		/// </summary>
		protected string GetFaceAction(Dictionary<string, string> data) {
			if (!data.ContainsKey("faceaction")) {
				return string.Empty;
			}
			return data["faceaction"];
		}

		protected string GetFaceIdling(Dictionary<string, string> data) {
			if (!data.ContainsKey("faceidring")) {
				return string.Empty;
			}
			return data["faceidring"];
		}


		/// <summary>
		/// Get wait time
		/// </summary>
		/// <returns>The wait time.</returns>
		/// <param name="data">Data.</param>
		protected float GetWaitTime(Dictionary<string, string> data) {
			return GetWaitTime(data, -1.0f);
		}
		/// <summary>
		/// Returns default_time when the key is missing, its value is null or it fails to parse;
		/// GetWaitTime(data) passes -1, so "abc" yields -1.
		/// </summary>
		protected float GetWaitTime(Dictionary<string, string> data, float default_time) {
			float wait_time = default_time;
			if (data.ContainsKey("waittime")) {
				string wait_str = data["waittime"];
				if (wait_str != null) {
					bool s = float.TryParse(wait_str, out wait_time);
					if (s) {
						return wait_time;
					} 
					return default_time;
				}
			}
			return wait_time;
		}

		protected float GetFloatValue(Dictionary<string, string> data, string key) {
			return GetFloatValue(data, key, 0);
		}

		protected float GetFloatValue(Dictionary<string, string> data, string key, float default_value) {
			float value = default_value;
			if (!data.ContainsKey(key)) {
				return value;
			}
			string value_str = data[key];
			// TryParse writes 0 into value when it fails, so the default is returned explicitly
			// below rather than value.
			bool s = float.TryParse(value_str, out value);
			if (s) {
				return value;
			}
			return default_value;
		}

		/// <summary>
		/// Parses as int, so "1.5" fails and gives default_value; the int result is widened to the
		/// float return type.
		/// </summary>
		protected float GetIntValue(Dictionary<string, string> data, string key, int default_value) {
			int value = default_value;
			if (!data.ContainsKey(key)) {
				return value;
			}
			string value_str = data[key];
			bool s = int.TryParse(value_str, out value);
			if (s) {
				return value;
			}
			return default_value;
		}

		/// <summary>
		/// 命令実行終了時のコールバック関数
		/// </summary>
		/// <param name="call_back">Call back.</param>
		protected void CallBack(OnCommandExecutionEnded call_back) {
			if (call_back != null) {
				call_back();
			}
		}

		/// <summary>
		/// Reads the time key, and GetTime(data) defaults to 0; GetCount below uses -1 both for a
		/// missing count and for an unparsable one.
		/// </summary>
		protected float GetTime(Dictionary<string, string> data, float default_time) {
			if (!data.ContainsKey("time")) {
				return default_time;
			}
			string time_str = data["time"];
			float s_time;
			bool s = float.TryParse(time_str, out s_time);
			if (s) {
				return s_time;
			} 
			return default_time;
		}

		protected float GetTime(Dictionary<string, string> data) {
			return GetTime(data, 0F);
		}

		protected int GetCount(Dictionary<string, string> data) {
			if (!data.ContainsKey("count")) {
				return -1;
			}
			string count_str = data["count"];
			int count;
			bool s = int.TryParse(count_str, out count);
			if (s) {
				return count;
			}
			return -1;
		}

		protected string GetText(Dictionary<string, string> data) {
			if(data.ContainsKey("text")) {
				return data["text"];
			}
			return string.Empty;
		}

		/// <summary>
		/// A missing view key logs a warning and counts as shown. A present value is true only for
		/// the exact lowercase text "true", so "True" hides.
		/// </summary>
		protected bool GetShow(Dictionary<string, string> data) {
			if(data.ContainsKey("view")) {
				string show_str = data["view"];
				if(show_str == "true") {
					return true;
				}
				return false;
			}
			aeDebug.Warning("Key Not found ->view");
			return true;
		}		

		/// <summary>
		/// 主に、モジュールごとに監視していたコマンドの終了コールバックを
		/// 解除するために使用する。リソース解放のため使用するかはリソース次第。
		/// </summary>
		public virtual void Release() {
			//Soundのようにもらっているcallbackをここでnullにすると再生が止まってしまうような場合はOverrideしてUseCallbackを入れるなど
			//全データを参照を持つ場合はキャストして同じ処理を書けばよい
			base.Dispose();
		}
	}
}

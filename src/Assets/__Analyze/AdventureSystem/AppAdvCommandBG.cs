/*
 * Loads one background model at a time for adventure commands through a shared singleton.
 * CommandExecution aborts any load coroutine still running and starts LoadBG. LoadBG releases the
 * previous model and builds a new one from the command's filename, position, rotation and the
 * current time zone. It then polls each frame until the model reports creation, and only then
 * invokes the end callback. OnTimeZoneCalled re-applies the time zone to the live model, and
 * Release aborts the running load and drops the model reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace nortaRel {
	
	/// <summary>
	/// 背景に関する処理
	/// 読み込み、解放など
	/// </summary>
	public class AppAdvCommandBG : AppAdvCommandBase {

		/// <summary>
		/// Created lazily by GetInstance and cleared by DeleteInstance, which releases it first.
		/// </summary>
		private static AppAdvCommandBG m_instance = null;

		private AppBackGroundModel m_bg_model = null;
		/// <summary>
		/// Handle of the LoadBG coroutine in flight, kept so that a newer command or Release can
		/// abort it.
		/// </summary>
		private aeCoroutine m_load_coroutine = null;


		public AppAdvCommandBG() {
		}

		public static AppAdvCommandBG GetInstance() {
			if (m_instance == null) {
				m_instance = new AppAdvCommandBG();
			}
			return m_instance;
		}

		public static void DeleteInstance() {
			if (m_instance != null) {
				m_instance.Release();
				m_instance = null;
			}
		}

		public override void Release() {
			base.Release();
			if (m_load_coroutine != null && m_load_coroutine.IsRunning()) {
				m_load_coroutine.Abort();
			}
			m_load_coroutine = null;
			m_bg_model = null;
		}

		//delegate
		public override void CommandExecution(Dictionary<string, string> data, string command_type, OnCommandExecutionEnded call_back) {
			//実行中のローディング処理が存在する場合は停止して新規処理に置き換え
			if (m_load_coroutine != null && m_load_coroutine.IsRunning()) {
				m_load_coroutine.Abort();
			}
			m_load_coroutine = aeCoroutine.Execution(LoadBG(data, call_back));
		}


		private IEnumerator LoadBG(Dictionary<string, string> data, OnCommandExecutionEnded call_back) {
			if (m_bg_model != null) {
				m_bg_model.Release();
			}
			string file_name = data["filename"];
			if (file_name == null) {
				CallBack(call_back);
				yield break;
			}
			Vector3 pos = GetPosition(data);
			Vector3 rot = GetRotation(data);

			m_bg_model = new AppBackGroundModel();
			m_bg_model.CreateBG(MakePath(file_name), AppAdvCommandTimeZone.GetInstance().GetTimeZone(), pos, rot);
			while (!m_bg_model.IsCreate()) {
				yield return null;
			}
			CallBack(call_back);
		}

		protected override string MakePath(string key) {
			string file_path = base.MakePath(key);
			return file_path;
		}

		/// <summary>
		/// オブジェクトを取得する
		/// </summary>
		/// <param name="file_path">File path.</param>
		protected override GameObject LoadObject(string file_path) {
			return base.LoadObject(file_path);
		}

		public void OnTimeZoneCalled() {
			if (m_bg_model != null) {
				m_bg_model.SetTimeZone(AppAdvCommandTimeZone.GetInstance().GetTimeZone());
			}
		}
	}
}

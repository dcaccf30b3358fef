/*
 * Runs a scenario block's commands one at a time and routes each to the singleton module that
 * handles its type. CommandExecution(list) appends to a queue, and Command pops the head. When a
 * module finishes it calls OnCommandEnded, which pops the next command, and an empty queue fires
 * the end delegate set through SetCommandEndDelegate. Commands with a positive start index are
 * parked in a second list and replayed by CommandExecution(int) when the text reaches that index.
 * Story and selection modules receive jump, end and start delegates that forward to handlers the
 * owner registers, and Release deletes every module singleton.
 */
using System.Collections.Generic;
using UnityEngine;

namespace nortaRel {
	public class AppAdvCommandExecutor : aeBase {

		//定数
		public const int DEFAULT_FADE_TIME = 1;
		public const float DEFAULT_IDLING_BLEND_TIME = 0.05f;

		//デリゲート

		//全てのコマンドの実行が終了した時に呼ばれる
		public delegate void OnCommandExecutionEnded();
		/// <summary>
		/// Invoked without a null check whenever the queue empties, so SetCommandEndDelegate must
		/// be called before any command list is run.
		/// </summary>
		private OnCommandExecutionEnded m_end_delegate = null;

		public delegate void OnEndCommand();
		private OnEndCommand m_end_command_delegate = null;

		public delegate void OnJumpCommand(string label);
		private OnJumpCommand m_jump_command_delegate = null;

		public delegate void OnStartCommand();
		private OnStartCommand m_start_command_delegate = null;

		//コマンドデータ実行リスト
		private List<Dictionary<string, string>> m_command_list = new List<Dictionary<string, string>>();

		/// <summary>
		/// 文章のブロックコマンド表示時に、同時に再生されるコマンドのリスト
		/// </summary>
		private List<Dictionary<string, string>> m_text_sync_command_list = new List<Dictionary<string,string>>();

		public AppAdvCommandExecutor() {
		}

		/// <summary>
		/// コマンドを実行する。実行が終了するとm_end_delegateが呼ばれる
		/// </summary>
		/// <param name="command_list">Command list.</param>
		public void CommandExecution(List<Dictionary<string, string>> command_list) {
			// An empty list ends at once without touching the queue.
			if (command_list.Count == 0) {
				m_end_delegate();
				return;
			} 
			// Appended, not replaced, so commands still queued from an earlier call run first.
			m_command_list.AddRange(command_list);

			Command();
		}

		public void OnAdventureStart()
		{
			AppAdvCommandCharacter.GetInstance().StartAdventure();
			AppAdvCommandModel.GetInstance().StartAdventure();
		}

		/// <summary>
		/// 一つずつ再生していく実装
		/// また、取得したコマンドを格納するリストが終わるとm_end_delegateが呼ばれる
		/// </summary>
		private void Command() {
			// The queue is first in, first out, and the head is removed before it runs, so a
			// callback that fires synchronously already sees the rest of the queue.
			if (m_command_list.Count != 0) {
				var command_data = m_command_list[0];
				m_command_list.RemoveAt(0);
				CommandExecution(command_data);
			} else {
				m_end_delegate();
			}
		}

		/// <summary>
		/// コマンドを実行する
		/// </summary>
		/// <param name="command_data">Command data.</param>
		private bool CommandExecution(Dictionary<string, string> command_data)
		{
			// A start value above 0 parks the command for text sync and advances the queue right
			// away. A start of 0, a negative or unparsable value, or no start key runs the command
			// now.
			if (command_data.ContainsKey("start"))
			{
				int index = 0;
				bool s = int.TryParse(command_data["start"], out index);
				if (s && index > 0)
				{
					m_text_sync_command_list.Add(command_data);
					OnCommandEnded();
					return true;
				}
			}
			CommandExecutionType(command_data);
			return true;
		}

		/// <summary>
		/// 再生している文章が、コマンドで指定されているIndexだったら、コマンドを再生する
		/// </summary>
		/// <param name="text_index">Text index.</param>
		public void CommandExecution(int text_index)
		{
			if (m_text_sync_command_list.Count == 0)
			{
				return;
			}
			// Every parked command whose start equals text_index runs with a null callback, so it
			// never advances the queue, and entries stay in the list until
			// ClearTextSyncCommandList. For example, start "3" fires when text_index is 3.
			int length = m_text_sync_command_list.Count;
			for (int i = 0; i < length; i++)
			{
				int index = 0;
				string value = m_text_sync_command_list[i]["start"];
				var s = int.TryParse(value, out index);
				if (s && text_index == index)
				{
					Dictionary<string, string> data = m_text_sync_command_list[i];
					CommandExecutionType(data, null);
				}
			}
		}

		/// <summary>
		/// 文章と同時に再生されるコマンドリストを削除する
		/// </summary>
		public void ClearTextSyncCommandList()
		{
			m_text_sync_command_list.Clear();
		}

		/// <summary>
		/// コマンドをパースして実行する
		/// </summary>
		private void CommandExecutionType(Dictionary<string, string> command_data)
		{
			CommandExecutionType(command_data, OnCommandEnded);
		}

		/// <summary>
		/// コマンドをパースして実行する
		/// パースして、各モジュールでコマンドを実行する
		/// </summary>
		/// <param name="command_data">Command data.</param>
		/// <param name="call_back">Call back.</param>
		private void CommandExecutionType(Dictionary<string, string> command_data, AppAdvCommandBase.OnCommandExecutionEnded call_back)
		{
			// The type value picks the module; a type matching no case does nothing and call_back
			// is never invoked.
			string style = command_data["type"];

			//Editorから送られる文字を比較して登録したデリゲートを実行する
			switch (style)
			{
				case "TITLE":
					AppAdvCommandTitle.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "BG":
					AppAdvCommandBG.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "CHARA":
				case "CHARA_POS":
				case "CHARA_NURE":
				case "CHARA_ETC":
					AppAdvCommandCharacter.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "MODEL":
				case "MODEL_POS":
				case "MODEL_ETC":
					AppAdvCommandModel.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "CAMERA":
				case "CAMERA_ACT":
					AppAdvCommandCamera.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "SE":
				case "SE_LOOP":
				case "SE_TIME":
				case "SE_STOP":
				case "BGM":
				case "BGM_STOP":
				case "VOICE":
					AppAdvCommandSound.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "START":
					// The delegate is set before each execution so the story module calls back
					// into this executor's handlers.
					AppAdvCommandStory.GetInstance().SetStartDelegate(new AppAdvCommandStory.OnStartDelegate(OnStartCommandDelegate));
					AppAdvCommandStory.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "END":
					AppAdvCommandStory.GetInstance().SetEndDelegate(new AppAdvCommandStory.OnEndDelegate(OnEndCommandDelegate));
					AppAdvCommandStory.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "GO_TO":
					AppAdvCommandStory.GetInstance().SetGotoDelegate(new AppAdvCommandStory.OnGotoDelegate(OnJumpCommandDelegate));
					AppAdvCommandStory.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "FADE_IN":
				case "FADE_OUT":
					AppAdvCommandFade.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "WINDOW":
					AppAdvCommandWindow.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "SELECT_ADD":
				case "SELECT_START":
					AppAdvcommandSelect.GetInstance().SetGotoDelegate(new AppAdvcommandSelect.OnGotoDelegate(OnJumpCommandDelegate));
					AppAdvcommandSelect.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "TIME_ZONE":
					// The time zone module gets a second callback, which pushes the new zone to
					// the background, characters, models and camera.
					AppAdvCommandTimeZone.GetInstance().CommandExecution(command_data, style, call_back, new AppAdvCommandBase.OnCommandExecutionEnded(OnTimeZoneCommandDelegate));
					break;
				case "DELETE":
				case "HIDDEN":
				case "ACTIVE":
					// Object-level commands carry no module in their type, so they are rerouted by
					// the target's name through CommandConvert.
					CommandConvert(command_data, call_back);
					break;
				case "MOTION":
				case "ACTION":
				case "IDLING":
				case "MOTION_F":
				case "ACTION_F":
				case "IDLING_F":
					CommandConvert(command_data, call_back);
					break;
				case "PARTS":
				case "PARTS_DELETE":
					CommandConvert(command_data, call_back);
					break;
				case "EFFECT":
				case "EFFECT_COUNT":
				case "EFFECT_POS":
				case "EFFECT_STOP":
					AppAdvCommandEffect.GetInstance().CommandExecution(command_data, style, call_back);
					break;
				case "SCREEN_EFFECT":
				case "SCREEN_EFFECT_TIME":
				case "SCREEN_EFFECT_COUNT":
				case "SCREEN_EFFECT_STOP":
					AppAdvCommandScreenEffect.GetInstance().CommandExecution(command_data, style, call_back);
					break;
			}
		}

		/// <summary>
		/// モデルから取得できるキャラクター名をデータベースから引き直してコマンドを作り直し、コマンドを再実行する
		/// </summary>
		/// <param name="command_data">Command data.</param>
		/// <param name="call_back">Call back.</param>
		private void CommandConvert(Dictionary<string, string> command_data, AppAdvCommandBase.OnCommandExecutionEnded call_back)
		{
			string name = command_data["name"];
			if (name == null)
			{
				return;
			}
			// The original type is kept under subcommand before type is overwritten, so the
			// receiving module still knows the action. For example, type ACTION on a name mapped
			// to CHARA is re-dispatched as CHARA with subcommand ACTION.
			string subcmd_type = command_data["type"];
			command_data.Add("subcommand", subcmd_type);
			//名前は一意なので、getがうまくいけば命令内で一致するケースはない。
			string type = AppAdvObjectNameTable.GetInstance().GetCommandType(name);
			command_data["type"] = type;
			// Re-enters the dispatcher with the same callback, so the converted command completes
			// its queue step as usual.
			CommandExecutionType(command_data, call_back);
		}

		/// <summary>
		/// 一つのコマンドの実行の終了時に呼ばれるデリゲート
		/// </summary>
		public void OnCommandEnded()
		{
			// Passed as the end callback for queued commands, so each finished module command
			// triggers the next pop.
			Command();
		}	

		/// <summary>
		/// ストーリー上で、行き先が指定された時に呼ばれるデリゲート
		/// </summary>
		/// <param name="label">Label.</param>
		public void OnJumpCommandDelegate(string label)
		{
			// Forwards the label to the owner's handler, so SetJumpCommandDelegate must have been
			// called first.
			m_jump_command_delegate(label);
		}

		/// <summary>
		/// ストーリーが終了するときに呼ばれるデリゲート
		/// </summary>
		public void OnEndCommandDelegate()
		{
			m_end_command_delegate();
		}

		/// <summary>
		/// シナリオの実行が始まる時に呼ばれるデリゲート
		/// AdvStoryBlockの実行に使われる
		/// </summary>
		public void OnStartCommandDelegate()
		{
			m_start_command_delegate();
		}

		/// <summary>
		/// 時間帯が変更されたときに背景キャラクタのトーンカーブを変更するために呼ばれる
		/// </summary>
		public void OnTimeZoneCommandDelegate()
		{
			AppAdvCommandBG.GetInstance().OnTimeZoneCalled();
			AppAdvCommandCharacter.GetInstance().OnTimeZoneCalled();
			AppAdvCommandModel.GetInstance().OnTimeZoneCalled();
			// The tone curve is applied to the object found by the name Locator_Camera, using the
			// zone just read from the time zone module.
			GameObject obj = aeGameObject.GetObject("Locator_Camera");
			AppTimeZoneHelper.SetToneCurve(AppAdvCommandTimeZone.GetInstance().GetTimeZone(), obj);
		}

		public void SetCommandEndDelegate(AppAdvCommandExecutor.OnCommandExecutionEnded end_delegate) {
			m_end_delegate = end_delegate;
		}

		public void SetEndCommandDelegate(AppAdvCommandExecutor.OnEndCommand end_command_delegate) {
			m_end_command_delegate = end_command_delegate;
		}

		public void SetJumpCommandDelegate(AppAdvCommandExecutor.OnJumpCommand jump_command_delegate) {
			m_jump_command_delegate = jump_command_delegate;
		}

		public void SetStartCommandDelegate(AppAdvCommandExecutor.OnStartCommand start_command_delegate) {
			m_start_command_delegate = start_command_delegate;
		}

		/// <summary>
		/// Each module singleton is released and cleared, so the next GetInstance builds a fresh
		/// one; the queues and delegates held here are left as they are.
		/// </summary>
		public void Release() {
			//Command
			AppAdvCommandBG.DeleteInstance();
			AppAdvCommandScreenEffect.DeleteInstance();
			AppAdvCommandCamera.DeleteInstance();
			AppAdvCommandStory.DeleteInstance();
			AppAdvCommandEffect.DeleteInstance();
			AppAdvCommandTimeZone.DeleteInstance();
			AppAdvCommandSound.DeleteInstance();
			AppAdvCommandCharacter.DeleteInstance();
			AppAdvCommandWindow.DeleteInstance();
			AppAdvCommandFade.DeleteInstance();
			AppAdvcommandSelect.DeleteInstance();
			AppAdvCommandModel.DeleteInstance();
			AppAdvCommandTitle.DeleteInstance();
		}
	}
}

/*
 * Loads the current adventure's scenario text and a parallel per-line resource text, then hands
 * the scenario out block by block. LoadScenerioFile starts a coroutine that fetches both assets,
 * waits for the voice bundle download, splits the assets into lines and indexes the label lines.
 * The coroutine finally sets the flag that HasLoadScenarioFile reports, so callers must poll it
 * before reading blocks. GetBlockData reads from a shared anchor index and advances it past each
 * block, and SetScenarioAnchor moves that anchor to a line number or a label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace nortaRel
{
	/// <summary>
	/// シナリオを管理するクラス
	/// </summary>
	public class AppAdvScenario : aeBase
	{
		//定数
		public const string LABEL_STR = "$:";
		public const string COMMAND_STR = "*:";
		public const string COMMENT_STR = "//";

		public const string CHARACTER_NAME_STR = "【";
		public const string CHARACTER_NAME_END_STR = "】";

		public const string CHARACTER_NAME_MOUSE_MOVE_STR = ":";

		public const string COMMAND_START_STR = "(";
		public const string COMMAND_END_STR = ")";

		public const char COMMAND_SEPARATOR_STR = ',';

		public const char TAG_START_STR = '<';
		public const char TAG_END_STR = '>';

		
		//各行のシナリオ文章
		private string[] m_scenario_string_array;

		//pdfなどの対応されているアセットを表す文字列。特定行数に応じて変更される
		private string[] m_scenario_resource_array;

		//読む行の行数
		private int m_now_anchor_index;

		private string m_scenario_text = string.Empty;

		//文字列からラベル(シナリオを分岐するのに使用)を文字列で引けるようになっている
		private Dictionary<string, int> m_label_dictionary = new Dictionary<string, int>();

		/// <summary>
		/// Set only at the end of the load coroutine, after both arrays and the label table exist.
		/// </summary>
		private bool m_load_end;



		public AppAdvScenario()
		{
		}

		//Coroutineを使用するようにした
		public bool LoadScenerioFile()
		{
			aeCoroutine.Execution(LoadScenerioFileCoroutine());
			return true;
		}

		public bool HasLoadScenarioFile()
		{
			return m_load_end;
		}

		private System.Collections.IEnumerator LoadScenerioFileCoroutine()
		{
			// Flipped by the voice download callback, and the coroutine spins on it each frame.
			bool load_end = false;

			int scenario_index = AppStageSelectHelper.GetInstance().GetADVID();
			TextAsset text_asset = null;
			TextAsset text_resource_asset = null;

			//indexが０の場合はテスト用ファイルロード
			if (scenario_index == 0)
			{
				text_resource_asset = aeResource.Load<TextAsset>("scenario_test_data");
				text_asset = aeResource.Load<TextAsset>("scenario_test");

				AppSoundAsset.DownloadVoiceBundle(() =>
				{
					load_end = true;

				});
			}
			else
			{
				//バンドルファイルは1ファイルに１００行ずつ置かれている。そのため、扱う行数はバンドルファイルの切れ目の数字にする。
				//例) scenario_12.txtならば、scenario_1.txtになる。
				int bundle_index = scenario_index;
				// Integer division rounds down to a multiple of 100. For example, ADV ID 1234
				// opens bundle Scenario/scenario_1200 and loads assets "1234" and "1234_data" from
				// it.
				bundle_index /= 100;
				bundle_index *= 100;

				AppAssetBundleManager.StartDownloadAndCache("Scenario/scenario_" + bundle_index, (bundle) =>
				{
					if (bundle != null)
					{
						text_asset = (TextAsset)bundle.Load("" + scenario_index);
						text_resource_asset = (TextAsset)bundle.Load("" + scenario_index + "_data");
					}
					else
					{
						aeDebug.Warning("Scenario File not found index ->" + scenario_index);
					}

					// The voice bundle is fetched even when the scenario bundle failed, so
					// load_end is still reached.
					AppSoundAsset.DownloadVoiceBundle(() => { load_end = true; });
				});
			}

			while (!load_end)
			{
				yield return 0;
			}

			//ダウンロード失敗の場合はエラーファイルを読み込む
			if (text_asset == null)
			{
				aeDebug.Log("text_asset not found!!");
				text_asset = aeResource.Load<TextAsset>("Dummy_Resources/Scenario/error");
				text_resource_asset = aeResource.Load<TextAsset>("Dummy_Resources/Scenario/error_data");
			}

			//pdfファイル用データをロードする
			string resource_text = text_resource_asset.text;
			// Splitting on LF alone leaves a CR at the end of CRLF lines; GetBlockData strips it
			// from each line.
			m_scenario_resource_array = resource_text.Split('\n');

			//シナリオデータをロード
			m_scenario_text = text_asset.text;
			m_scenario_string_array = m_scenario_text.Split('\n');

			CreateLabelData();
			
			m_load_end = true;
		}

		public AppAdvBlockData GetBlockData(int index)
		{
			m_now_anchor_index = index;
			return GetBlockData();
		}

		/// <summary>
		/// m_scenario_string_array(シナリオ文章)の中で、今m_now_anchor_indexにいる場所から、
		/// 以下に続くm_scenario_string_arrayも空文字だった場合、空ではない文字があるところまで歩き、パースする。
		/// パース時は、空文字、CR(0x0D)やLR(0x0A)を削除して、コマンド自体に変更がないようにする
		/// パースした文字データをAdventureBlockDataクラスにパースしていく、
		/// AdventureBlockDataクラスへのパースは、空文字に出会うまで続く
		/// </summary>
		/// <returns>The block data.</returns>
		public AppAdvBlockData GetBlockData()
		{
			AppAdvBlockData block_data = new AppAdvBlockData();
			//1行目に空白以外の文字が入っていたら1を入れる。
			//一行目から空白以外の文字が入っていて、空白ではない場合でも、
			//m_now_anchor_indexを更新させたくないため、
			//1回は通常文にアクセスすることを許容し、2回目以降の通常文記入は更新の合図とする。
			//2行目に空白があった場合は正常に更新できると判断しm_now_anchor_indexを更新する。
			//続くm_scenario_string_arrayの値でブロックデータがすべてできなかった場合は正常に処理が行えていない可能性がある。
			bool is_strings_written = false;
			// Leading empty lines are skipped without starting the block. Non-empty lines are
			// added until the first empty line after them, and the anchor steps past that empty
			// line. For example, lines "", "A", "B", "", "C" read from anchor 0 add A and B and
			// leave the anchor at 4.
			while (true)
			{
				// Reaching the end of the array returns null and discards any lines already added
				// to this block.
				if (m_now_anchor_index >= m_scenario_string_array.Length)
				{
					return null;
				}

				//シナリオデータ一行を取得する
				string data = m_scenario_string_array[m_now_anchor_index];

				//空行とCR(0x0D)、LF(0x0A)を調べ削除する
				//奇数行が存在する時にコマンド自体が反応しなくなるため、行内でのCRとLFを削除する
				data = data.Replace("\n", string.Empty).Replace("\r", string.Empty);

				//シナリオデータ一行の長さが0でなかった場合
				if (data.Length != 0)
				{
					//空白以外の文字を１行目に入れる。
					//一行目から空白以外の文字(通常文など)を入れた場合でも
					//m_now_anchor_indexが更新されないようにするため
					is_strings_written = true;
					//anchorの位置にある文章を行ごとにパースする
					if (block_data.AddData(data) == false)
					{
						// A line that AppAdvBlockData rejects aborts the whole block with null,
						// and the anchor stays on that line.
						block_data = null;
						return block_data;
					}
				}
				else if (is_strings_written)
				{
					//一行が0の場合は、break処理を入れる。現在パースしている行から下の行に
					//シナリオ文章が続いている場合は、シナリオが存在しなくなるまでパースを続ける
					m_now_anchor_index++;
					break;
				}

				

				m_now_anchor_index++;
			}

			return block_data;
		}

		/// <summary>
		/// シナリオアンカーをセットする
		/// </summary>
		/// <param name="anchor">アンカー</param>
		public void SetScenarioAnchor(int anchor)
		{
			m_now_anchor_index = anchor;
		}

		/// <summary>
		/// グローバルなラベルを使用して、シナリオアンカーをセットする
		/// </summary>
		/// <param name="label">Label.</param>
		public void SetScenarioAnchor(string label)
		{
			if(m_label_dictionary.ContainsKey(label))
			{
				SetScenarioAnchor(m_label_dictionary[label]);
			}
			else
			{
				// An unknown label only logs an error and leaves the anchor unchanged.
				aeDebug.Error("label not found :" + label);
			}
		}

		/// <summary>
		/// ラベルデータを作成する
		/// </summary>
		private void CreateLabelData()
		{
			int length = m_scenario_string_array.Length;
			for (int i = 0; i < length; i++)
			{
				string data = m_scenario_string_array[i];
				if (data.IndexOf(LABEL_STR) == 0)
				{
					// Takes the text after the marker minus the final character, so "$:intro\r"
					// gives "intro"; a repeated label makes Dictionary.Add throw.
					string label = data.Substring(LABEL_STR.Length, data.Length - (LABEL_STR.Length + 1));
					m_label_dictionary.Add(label, i);
				}
			}
		}

		public string[] GetScenarioStringArray()
		{
			return m_scenario_string_array;
		}

		public string[] GetScenarioResourceArray()
		{
			return m_scenario_resource_array;
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}

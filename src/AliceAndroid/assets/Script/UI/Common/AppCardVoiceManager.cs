/*
 * Downloads card voice asset bundles and tracks when they are all done. Constructing the singleton
 * registers it as an object task at priority 100. StartDownLoadList and StartDownLoadGameVoiceList
 * add paths and restart downloads. Each Execution call polls the pending paths, drops the
 * successes and clears the Loading flag once none is still waiting; IsLoadEnd reports that flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppCardVoiceManager : aeObjectTask
{
	/// <summary>
	/// StartDownLoadList skips this id.
	/// </summary>
	public const int NO_VOICE_ID = 0;    // このダウンロードボイスの番号を無視する

	private aeFlag m_flag;
	private List<string> m_download_list;

	private enum eFlag
	{
		Loading = 0,
	}

	private const string VOICE_NAME_FRONT = "voice_card_"; 
	private const string GAME_VOICE_NAME  = "voice_game_skill";

	private static AppCardVoiceManager m_instance;

	public AppCardVoiceManager()
	{
		m_flag = new aeFlag();
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		m_download_list = new List<string>();
		SetAutoDeleteFlg(false);
	}

	/// <summary>
	/// IDから再生するアセットバンドル名の作成
	/// </summary>
	/// <returns>The asset name.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetAssetName(int id)
	{
		// e.g. id 12 gives "voice_card_12", which GetAssetPath turns into
		// "Sound/Voice/voice_card_12".
		return VOICE_NAME_FRONT + id.ToString();
	}

	/// <summary>
	/// IDから再生するアセットバンドルパスの作成
	/// </summary>
	/// <returns>The asset path.</returns>
	/// <param name="id">Identifier.</param>
	public static string GetAssetPath(int id)
	{
		return "Sound/Voice/" + GetAssetName(id);
	}

	/// <summary>
	/// ゲームボイス用のアセット名
	/// </summary>
	/// <returns>The game voice asset name.</returns>
	public static string GetGameVoiceAssetName(int id)
	{
		// All game voices share one bundle path; only the asset name carries the id, e.g.
		// "voice_game_skill_3".
		return GAME_VOICE_NAME + '_' + id.ToString();
	}
	public static string GetGameVoiceAssetPath()
	{
		return "Sound/Voice/" + GAME_VOICE_NAME;
	}
	
	/// <summary>
	/// シングルトンのゲットメソッド
	/// </summary>
	public static AppCardVoiceManager GetInstance ()
	{
		if (m_instance == null) {
			m_instance = new AppCardVoiceManager ();
		}
		return m_instance;
	}
	
	/// <summary>
	/// ポーズ状態じゃない場合の更新
	/// </summary>
	public override void Execution()
	{
		base.Execution();

		if(m_flag.IsOn((int)eFlag.Loading))
		{
			// Walks backward so removing a success does not skip the next entry. Any entry still
			// None or Loading returns at once and keeps the flag on, so the check repeats on the
			// next call.
			for(int i = m_download_list.Count - 1 ; i >= 0 ; --i)
			{
				var status = AppAssetBundleManager.GetDownloadStatus(m_download_list[i]);
				switch(status)
				{
				// 一つでもダウンロードしていなかったらループから抜ける
				case AppAssetBundleLoader.eDownloadState.None:		return;
				case AppAssetBundleLoader.eDownloadState.Loading:	return;
					
					// ロード終わったら削除
				case AppAssetBundleLoader.eDownloadState.Success:	m_download_list.Remove(m_download_list[i]);	break;
				// 失敗時は何もしない
				case AppAssetBundleLoader.eDownloadState.Failure:	break; 
				}
			}

			// Reached when nothing is waiting, which includes an empty list.
			m_flag.Off((int)eFlag.Loading);
		}
	}

	/// <summary>
	/// 取得終わったかどうか
	/// </summary>
	/// <returns><c>true</c>, if loading has ended, <c>false</c> otherwise.</returns>
	public bool IsLoadEnd()
	{
		return !m_flag.IsOn((int)eFlag.Loading);
	}

	/// <summary>
	/// 音声リストをダウンロードする
	/// </summary>
	/// <param name="id_list">Identifier list.</param>
	public void StartDownLoadList(int[] id_list)
	{
		for(int i = 0 ; i < id_list.Length ; ++i)
		{
			// 読み込むべきではないワード
			if (id_list[i] == NO_VOICE_ID)
			{
				continue;
			}


			string path = GetAssetPath(id_list[i]);
			AppAssetBundleLoader.eDownloadState status = AppAssetBundleManager.GetDownloadStatus(path);
			//それぞれの状態をチェックする
			if(status == AppAssetBundleLoader.eDownloadState.Success
			   || status == AppAssetBundleLoader.eDownloadState.Loading)
			{
				continue;
			}

			// リスト追加前に既に登録済みのIDかを確認する
			if (m_download_list.Contains(path))
			{
				continue;
			}
			// ダウンロードリストに登録
			m_download_list.Add(path);
		}
		// AssetBundleの読込開始
		StartDownload();
	}

	/// <summary>
	/// ゲームボイスをダウンロードする
	/// </summary>
	public void StartDownLoadGameVoiceList()
	{
		// Unlike the card voice list, no download status is checked before queuing.
		string path = GetGameVoiceAssetPath();
		
		// リスト追加前に既に登録済みのIDかを確認する
		if (!m_download_list.Contains(path))
		{
			// ダウンロードリストに登録
			m_download_list.Add(path);
		}
		// AssetBundleの読込開始
		StartDownload();
	}
	
	private void StartDownload()
	{
		// Every listed path is requested again, including those left over from earlier calls.
		for(int i = 0 ; i < m_download_list.Count ; ++i)
		{
			AppAssetBundleManager.StartDownloadAndCache(m_download_list[i], false, null);
		}
		m_flag.On((int)eFlag.Loading);
	}
}

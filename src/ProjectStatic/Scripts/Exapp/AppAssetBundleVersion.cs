/*
 * Keeps a path-to-revision table and a latest revision number, loaded lazily from a text file in
 * the local user folder on first access and written back only by Save. The file's first line holds
 * the latest revision, and each later line holds "key:revision". Server JSON fills the table
 * through ApplyVersion or ReacquireVersion, and the manager calls SetVersion after each finished
 * request. GetVersion answers 0 for unknown paths, and Release empties the table so it is read
 * again on the next access.
 */
using System.Collections.Generic;

using UnityEngine;

using aeFile;
using aeJson;

public class AppAssetBundleVersion {
	//バージョン管理ファイル
	private const string VERSION_DATA_PATH = "AssetBundleVersion";

	//最大バージョン
	private static int m_latest_version = 0;

	//端末に保存されているバージョンリスト
	private static Dictionary<string, int> m_version_list = new Dictionary<string, int>();

	//ファイルを読み込んだかどうか
	private static bool m_is_loaded = false;

	//*****************************************
	//バージョンの再取得
	//*****************************************
	public static void ReacquireVersion(aeJsonData json) {
		aeJsonData version_list = json["asset_revision"];

		for(int i = 0; i < version_list.GetCount(); i++) {
			string url = (string)version_list[i]["url"];
			int revision = (int)version_list[i]["revision"];

			//バージョンの上書き
			SetVersion(url, revision);

			//最新バージョンの判定
			if(revision > m_latest_version) {
				// Here the latest revision is only ever raised, whereas ApplyVersion replaces it
				// outright.
				m_latest_version = revision;
			}
		}
	}

	//*****************************************
	//バージョンの反映
	//Jsonを解析してバージョンを設定
	//*****************************************
	public static void ApplyVersion(aeJsonData json) {
		//まだ読み込んでなかったら読み込む
		Load();

		aeJsonData data = json["asset_ver"]["data"];
		// main_revision replaces the latest revision directly, even if it is lower than before.
		m_latest_version = (int)json["asset_ver"]["main_revision"];

		for(int i = 0; i < data.GetCount(); i++) {
			string url = (string)data[i]["url"];
			int revision = (int)data[i]["revision"];

			SetVersion(url, revision);
		}
	}

	//*****************************************
	//バージョンの設定
	//*****************************************
	public static void SetVersion(string path, int version) {
		// The key is cut at the first dot, so "chara/chara01.ab" is stored as "chara/chara01".
		// GetVersion does no such cut, so lookups must use the dotless path.
		path = path.Split(new char[]{'.'})[0];

		//まだ読み込んでなかったら読み込む
		Load();

		//設定されていたら
		if(m_version_list.ContainsKey(path) == true) {
			if(m_version_list[path] == version) {
				// An unchanged value returns early.
				return;
			}
			m_version_list[path] = version;
		}
		//設定されていなかったら
		else {
			m_version_list.Add(path, version);
		}
	}

	//*****************************************
	//バージョンの取得
	//*****************************************
	public static int GetVersion(string path) {
		//まだ読み込んでなかったら読み込む
		Load();

		//バージョンの登録があるか
		if(m_version_list.ContainsKey(path) == true) {
			return m_version_list[path];
		}
		//登録がない場合は0を返す
		else {
			// The manager then builds a URL with version 0 for an unknown path.
			return 0;
		}
	}

	//*****************************************
	//最新バージョンの取得
	//*****************************************
	public static int GetLatestVersion() {
		//まだ読み込んでなかったら読み込む
		Load();

		return m_latest_version;
	}

	//*****************************************
	//バージョンファイルの保存
	//*****************************************
	public static void Save() {
		// The file is overwritten in UTF-8: the latest revision first, then one "key:revision"
		// line per entry.
		System.IO.StreamWriter stream_writer = new System.IO.StreamWriter(GetVersionPath(), false, System.Text.Encoding.UTF8);

		stream_writer.WriteLine(m_latest_version);

		foreach(KeyValuePair<string, int> pair in m_version_list) {
			stream_writer.WriteLine(pair.Key + ":" + pair.Value);
		}

		stream_writer.Close();
	}

	//*****************************************
	//バージョンファイルの読み込み
	//*****************************************
	private static void Load() {
		//すでに読み込んでいる場合は終了
		if(m_is_loaded == true) {
			return;
		}

		//ロードする前に登録されているVERSIONをクリア
		m_version_list.Clear();

		string[] lines = brireZoFile.Load(GetVersionPath());

		if(lines != null) {
			//一行目の最新バージョンが整数か調べて
			if(int.TryParse(lines[0], out m_latest_version) == true) {
				//一行目以外の部分をパースしていく
				for(int i = 1; i < lines.Length; i++) {
					string line = lines[i];

					line.Trim();

					//何も書かれてない行は飛ばす
					if(line == string.Empty) {
						continue;
					}

					//行を :で分割する
					string[] data = line.Split (new char[] {':'});

					//データが二つでなければデータ行ではないので飛ばす
					if(data.Length != 2) {
						// Only lines with exactly one colon are used. A non-numeric revision makes
						// int.Parse throw.
						continue;
					}

					//keyの取得
					string key = data[0];

					//バージョンの取得
					int value = int.Parse(data[1]);

					//まだ登録されていなければ新規登録
					if(m_version_list.ContainsKey(key) == false) {
						// When a key appears twice, the first occurrence wins.
						m_version_list.Add(key, value);
					}
				}
			}
		}

		//読み込み済みフラグ
		m_is_loaded = true;
	}

	//*****************************************
	//バージョンファイルのパスを返す
	//*****************************************
	private static string GetVersionPath() {
		return AppLocalUserData.GetLocalPath() + VERSION_DATA_PATH;
	}

	//*****************************************
	//キャッシュを削除する
	//*****************************************
	public static void ClearAssetBundleCache() {
		//アセットバンドルのキャッシュを削除
		Caching.CleanCache();

		//バージョンを削除
		m_latest_version = 0;
		m_version_list.Clear();
		// m_is_loaded is left unchanged, so the emptied in-memory table stays in use instead of
		// being read again from the file.
		brireZoFile.Save(GetVersionPath(), string.Empty);

		aeDebug.Log("キャッシュを削除しました。");
	}

	//*****************************************
	//読み込み領域の開放
	//*****************************************
	public static void Release() {
		m_version_list.Clear();
		// The next call to Load reads the file again, replacing any values that were set but never
		// saved.
		m_is_loaded = false;
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using aeUnityEngine;

public class AppAssetBundleLoader {
	//*****************************************
	//アセットバンドルダウンロードのデータ
	//*****************************************
	public class AssetBundleData {
		/// <summary>
		/// Holds the full URL until a download succeeds, when the coroutine replaces it with only
		/// the file name. GetDataID compares against that shortened form, so an entry is found by
		/// URL only after success.
		/// </summary>
		private string m_url;			//アセットバンドルの名前
		private int m_version;			//アセットバンドルのバージョン
		/// <summary>
		/// Changed only through StartDownload, SuccessDownload and FailureDownload;
		/// GetDownloadState and the static counters read it.
		/// </summary>
		private AppAssetBundleLoader.eDownloadState m_download_state;	//アセットバンドルの状態
		private float m_progress;		//ダウンロードの進行状況
		/// <summary>
		/// Kept, together with m_www, so that CancelDownload can stop the running coroutine and
		/// dispose the request it owns.
		/// </summary>
		private aeCoroutine m_coroutine;
		private WWW m_www;

		//*****************************************
		//コンストラクタ
		//*****************************************
		public AssetBundleData(string url, int version) {
			m_url = url;
			m_version = version;
			m_download_state = AppAssetBundleLoader.eDownloadState.None;
			m_progress = 0;
		}

		//*****************************************
		//URLの取得
		//*****************************************
		public string GetURL(){
			return m_url;
		}

		//*****************************************
		//URLの設定
		//*****************************************
		public void SetURL(string url){
			m_url = url;
		}

		//*****************************************
		//バージョンの取得
		//*****************************************
		public int GetVersion(){
			return m_version;
		}

		//*****************************************
		//ダウンロード状態の取得
		//*****************************************
		public AppAssetBundleLoader.eDownloadState GetDownloadState() {
			return m_download_state;
		}

		//*****************************************
		//進行状況の更新
		//*****************************************
		public void SetProgress(float progress) {
			m_progress = progress;
		}

		//*****************************************
		//進行状況の取得
		//*****************************************
		public float GetProgress() {
			return m_progress;
		}

		//*****************************************
		//ダウンロードの開始時の設定
		//*****************************************
		public void StartDownload() {
			// Progress is reset so that GetProgress reports the new download and not a value left
			// from an earlier one.
			m_download_state = eDownloadState.Loading;
			m_progress = 0.0f;
		}

		//*****************************************
		//ダウンロードの成功時の設定
		//*****************************************
		public void SuccessDownload() {
			m_download_state = eDownloadState.Success;
		}

		//*****************************************
		//ダウンロードの失敗時の設定
		//*****************************************
		public void FailureDownload() {
			m_download_state = eDownloadState.Failure;
		}

		//*****************************************
		//ダウンロードの開始の設定
		//*****************************************
		public void SetWWW(WWW www) {
			m_www = www;
		}

		//*****************************************
		//ダウンロードの開放
		//*****************************************
		public void DisposeWWW() {
			// The field is cleared after Dispose, so both the coroutine and CancelDownload can
			// call this without disposing the same WWW twice.
			if(m_www != null){
				m_www.Dispose();
				m_www = null;
			}
		}
		//*****************************************
		//コルーチンの設定
		//*****************************************
		public void SetCoroutine(aeCoroutine coroutine){
			m_coroutine = coroutine;
		}
		//*****************************************
		//ダウンロードの中断
		//*****************************************
		public void CancelDownload() {
			//Wwwが実行中であればダウンロードの開放
			if(m_www != null){
				//既にダウンロードが完了していた場合は自動解放されず
				//解放されない状態で残っていることがあるので解放
				if(true == m_www.isDone && m_www.assetBundle) {
					// Unload(true) also destroys objects already loaded from the bundle, so
					// nothing taken from a cancelled download stays usable.
					m_www.assetBundle.Unload(true);
				}

				DisposeWWW();
			}
			//リトライ中（１フレームでリトライしているため）の場合があるので
			//コルーチンが存在するにも関わらず
			//ダウンロードが終わっている場合あり
			//Warning:Cancel Downloadメッセージをコンソールに表示させないために
			//コルーチン中断の前にコルーチンを消す
			if(m_coroutine != null){
				m_coroutine.Abort();
				m_coroutine = null;
			}
		}
	}

	//*****************************************
	//アセットバンドルダウンロードエラー時のデータ
	//*****************************************
	public class AssetBundleErrorData {
		//エラーの内容
		public AppAssetBundleLoader.eDownloadErrorType TYPE;
		//アセットバンドルのID
		public long ID;
		//アセットバンドルのURL
		public string URL;
		//アセットバンドルのバージョン
		public int VERSION;
		//PREFAB_SETTING時に必要なフラグ
		public bool PREFAB_SETTING;
		//ファイル名
		public string FILE_NAME;
		//エラーコード
		public string ERROR_CODE;
		//コールバック
		public AppAssetBundleLoader.EndDownloadDelegate CALLBACK;

		//*****************************************
		//コンストラクタ
		//*****************************************
		public AssetBundleErrorData(long id, string url, int version, bool prefab_setting, AppAssetBundleLoader.EndDownloadDelegate callback) {
			// Other is only a starting value; CallErrorCallback overwrites TYPE with the detected
			// error type before any listener sees it.
			TYPE = eDownloadErrorType.Other;
			ID = id;
			URL = url;
			// Takes the text after the last slash and then cuts at the first dot, so
			// "dir/chara01.ab" gives "chara01" and "dir/x.v2.ab" gives "x". The file name must
			// contain a dot, or Remove throws.
			FILE_NAME = URL.Remove(0, URL.LastIndexOf("/") + 1);
			FILE_NAME = FILE_NAME.Remove(FILE_NAME.IndexOf("."));
			VERSION = version;
			PREFAB_SETTING = prefab_setting;
			CALLBACK = callback;
		}
	}

	//アセットバンドルのデータ
	protected static Dictionary<long, AssetBundleData> m_asset_data = new Dictionary<long, AssetBundleData>();

	//*****************************************
	//ダウンローダーのエラー
	//*****************************************
	public enum eDownloadErrorType {
		//端末が回線に繋がっていないエラー
		NotReachable,
		//タイムアウトのエラー
		TimeOut,
		//Fileの見つからないエラー
		NotFound,
		//その他のエラー
		Other
	}

	//*****************************************
	//アセットバンドルダウンロードの状態
	//*****************************************
	public enum eDownloadState {
		None,			//ダウンロードしていない
		Loading,		//ダウンロード中
		Success,		//ダウンロード成功
		Failure			//ダウンロード失敗
	}

	//*****************************************
	//アセットバンドルのダウンロード終了の通知
	//*****************************************
	public delegate void EndDownloadDelegate(AssetBundle bundle);
	//*****************************************
	//アセットバンドルのダウンロードエラーの通知
	//*****************************************
	public delegate void ErrorDownloadDelegate(eDownloadErrorType error, string url, float version);

	//アセットバンドルのダウンロードエラー処理を持つのでここで宣言して使いまわす
	private static List<Action<AssetBundleErrorData>> m_error_callback = new List<Action<AssetBundleErrorData>>();

	//*****************************************
	//アセットバンドルダウンロードの状態の取得
	//*****************************************
	public static float GetProgress(long id) {
		// An unknown ID reports 1.0, so an entry that was deleted after finishing looks complete.
		// The manager relies on this for released Normal requests in its cache queue.
		if(m_asset_data.ContainsKey(id) == false) {
			return 1.0f;
		}

		return m_asset_data[id].GetProgress();
	}

	//*****************************************
	//アセットバンドルダウンロード状態の取得
	//*****************************************
	public static eDownloadState GetDownloadState(long id) {
		//指定されたIDが存在している場合
		if(m_asset_data.ContainsKey(id) == true) {
			return m_asset_data[id].GetDownloadState();
		}
		else {
			//存在していない場合はNone
			return eDownloadState.None;
		}
	}

	//*****************************************
	//アセットバンドルダウンロード状態のダウンロード数取得
	//*****************************************
	public static int GetDownloadCount(eDownloadState download_state) {
		// Counts every entry in the given state, whoever started it; the manager compares the
		// Loading count against its limits to throttle new requests.
		int count = 0;
		foreach(KeyValuePair<long, AssetBundleData> pair in m_asset_data) {
			if(pair.Value.GetDownloadState() != download_state) {
				continue;
			}

			count++;
		}

		return count;
	}

	//*****************************************
	//アセットバンドルデータのIDの取得
	//*****************************************
	public static long GetDataID(string url, int version){
		// Only the file name is compared, so "base/12/chara01.ab" with version 12 matches an entry
		// storing "chara01.ab" and version 12. The first match is returned, and -1 means none.
		string name = url.Remove(0,url.LastIndexOf('/') + 1);
		foreach(KeyValuePair<long, AssetBundleData> pair in m_asset_data) {
			if(pair.Value.GetURL() != name) {
				continue;
			}

			if(pair.Value.GetVersion() != version) {
				continue;
			}

			return pair.Key;
		}

		return -1;
	}

	//*****************************************
	//アセットバンドルダウンロード状態のデータの削除
	//*****************************************
	protected static void DeleteData(long id) {
		//指定されたデータが存在している場合
		if(m_asset_data.ContainsKey(id) == true) {
			//ダウンロード中の可能性があるのでダウンロードを中断
			m_asset_data[id].CancelDownload();
			//指定されたデータを削除
			m_asset_data.Remove(id);
		}
	}
	//*****************************************
	//アセットバンドルダウンロード状態のデータの削除
	//*****************************************
	protected static void DeleteData(eDownloadState state) {
		// IDs are collected first because removing from a Dictionary while enumerating it throws
		// InvalidOperationException.
		List<long> list = new List<long>();
		foreach(KeyValuePair<long, AssetBundleData> pair in m_asset_data) {
			if(pair.Value.GetDownloadState() != state) {
				continue;
			}

			list.Add(pair.Key);
		}

		for(int i = 0; i < list.Count; i++) {
			long id = list[i];
			//ダウンロード中の可能性があるのでダウンロードを中断
			m_asset_data[id].CancelDownload();
			//指定されたデータを削除
			m_asset_data.Remove(id);
		}
	}

	//*****************************************
	//ダウンロード系のエラー時に呼ばれるコールバックの登録
	//両バンドル対応
	//*****************************************
	public static void AddErrorCallback(Action<AssetBundleErrorData> callback) {
		// Null is ignored and an instance already in the list is not added again. Two anonymous
		// delegates created separately are different instances, so both would be kept.
		if(callback == null) {
			return;
		}

		if(m_error_callback.Contains(callback) == false) {
			m_error_callback.Add(callback);
		}
	}

	//*****************************************
	//ダウンロード系のエラー時に呼ばれるコールバックの削除
	//*****************************************
	public static void RemoveErrorCallback(Action<AssetBundleErrorData> callback) {
		// Removing a callback that was never added, or passing null, does nothing.
		if(callback == null) {
			return;
		}

		if(m_error_callback.Contains(callback) == true) {
			m_error_callback.Remove(callback);
		}
	}

	//*****************************************
	//ダウンロード系のエラー時に呼ばれるコールバックのコール
	//*****************************************
	private static void CallErrorCallback(AssetBundleErrorData data, eDownloadErrorType type, string error_code) {
		// The same error data object is updated in place and handed to every listener, so all of
		// them see the final type and error code.
		data.TYPE = type;
		data.ERROR_CODE = error_code;

		//アセットバンドルのエラーコールバックをコール
		for(int i = 0; i < m_error_callback.Count; i++) {
			// Listeners run in the order they were registered; null entries are skipped.
			if(m_error_callback[i] == null) {
				continue;
			}

			m_error_callback[i](data);
		}
	}
	//*****************************************
	//アセットバンドルのダウンロードと解放
	//解放して即時使用不可
	//IDはどこかのタイミングで解放する必要があります
	//*****************************************
	public static void DownloadAssetBundleAndRelease(long id, string url, int version, bool prefab_setting, EndDownloadDelegate callback) {
		//ダウンロードしてアセットバンドルを解放
		DownloadAssetBundle(id, url, version, prefab_setting, delegate(AssetBundle bundle) {
			// The caller's callback is the only point where the bundle can be used. Right after it
			// returns, the bundle is unloaded with its objects and the entry is deleted.
			if(callback != null) {
				callback(bundle);
				callback = null;
			}

			//アセットバンドルが生成されていれば解放
			if(bundle) {
				//アセットバンドルの解放
				bundle.Unload(true);
			}

			// After deletion, GetDownloadState reports None and GetProgress reports 1.0 for this
			// ID.
			DeleteData(id);
		});
	}

	//*****************************************
	//アセットバンドルのダウンロード
	//ダウンロードの開始時の設定
	//*****************************************
	public static void DownloadAssetBundle(long id, string url, int version, bool prefab_setting, EndDownloadDelegate callback) {
		// A fresh entry is made on every call. An existing entry with the same ID is replaced
		// without CancelDownload being called on it.
		AssetBundleData data = new AssetBundleData(url, version);

		//既に同じキーが存在していたら上書き
		if(m_asset_data.ContainsKey(id) == true) {
			m_asset_data[id] = data;
		}
		else {
			m_asset_data.Add(id, data);
		}

		// The state becomes Loading before the coroutine starts, so a GetDownloadCount(Loading)
		// check made in the same frame already counts this download.
		data.StartDownload();

		// The coroutine handle is stored on the entry so that CancelDownload can abort it later.
		data.SetCoroutine(aeCoroutine.Execution(CallDownloadAssetBundle(id, data, url, version, prefab_setting, callback)));
	}

	//*****************************************
	//アセットバンドルのダウンロード
	//コルーチンの処理
	//*****************************************
	private static IEnumerator CallDownloadAssetBundle(long id, AssetBundleData data, string url, int version, bool prefab_setting, EndDownloadDelegate callback) {
		//キャッシュが使用できるようになるまで待機
		while(Caching.ready == false) {
			// Cache calls are made only after Caching reports ready and enabled; until then the
			// coroutine yields one frame at a time.
			yield return null;
		}

		//キャッシング有効か
		while(Caching.enabled == false) {
			yield return null;
		}

		//キャッシュ済みかをチェック
		bool is_downloaded = Caching.IsVersionCached(url, version);

		//URLのデータを取得
		WWW www = WWW.LoadFromCacheOrDownload(url, version);

		//ダウンロードの開始の設定
		data.SetWWW(www);

		//エラー発生時に渡すデータを作成
		AssetBundleErrorData error_data = new AssetBundleErrorData(id, url, version, prefab_setting, callback);

		// The using block disposes www when the iterator runs to its end or leaves through yield
		// break.
		using(www) {
			//ダウンロードの進行状況を更新
			float old_progress = 0.0f;
			//ダウンロードの開始時刻を取得
			float old_progress_time = Time.time;

			//進行状況を取得しながらダウンロードの完了を待機
			while(www.isDone == false) {
				//ダウンロードの進行状況の設定
				data.SetProgress(www.progress);

				//ダウンロードの進行状況が変化している
				if(www.progress != old_progress) {
					//ダウンロードの進行状況を更新
					old_progress = www.progress;
					//ダウンロードの開始時刻を現在の時刻に上書き
					old_progress_time = Time.time;
				}
				//ダウンロードの進行状況が変化していない場合
				else {
					//進捗が止まった時間を計算
					//タイムアウトの判定を行う
					if(Time.time - old_progress_time > 20.0f) {
						//WWWダウンロードがタイムアウトした
						aeDebug.Warning("WWWダウンロードがタイムアウトしました：" + url);

						//WWWダウンロードの失敗時のコールバック
						CallErrorCallback(error_data, eDownloadErrorType.TimeOut, www.error);

						//ダウンロードの開放
						data.DisposeWWW();

						// Timeout example: progress stays at 0.4 from Time.time 10.0, and at 30.1
						// the 20.1 seconds without change exceed 20, so the TimeOut error is sent.
						// Time.time is scaled game time, so a timeScale of zero stops this clock.
						yield break; //Coroutineの終了
					}
				}

				// Each pass records progress for GetProgress. Any change in progress restarts the
				// 20-second stall window.
				yield return null;
			}

			//ダウンロードの完了を設定
			data.SetProgress(1.0f);

			//ダウンロードに失敗している場合
			//www.isDoneに入りエラーがある
			if(www.error != null) {
				//WWWダウンロードがエラーが返ってきた
				aeDebug.Warning("WWWダウンロードにエラーがありました：" + url);
				// Errors are classified in priority order: no network first, whatever the message
				// says; then a message containing "FileNotFoundException" after its first
				// character; everything else becomes Other.
				aeDebug.Warning("Error:" + www.error);

				//エラーコードの取得
				//回線に繋がっていない
				if(aeApplication.GetInternetReachability() == NetworkReachability.NotReachable) {
					//WWWダウンロードの失敗時のコールバック
					CallErrorCallback(error_data, eDownloadErrorType.NotReachable, www.error);
				}
				//ファイルが見つからない
				else if(www.error.IndexOf("FileNotFoundException") > 0) {
					//WWWダウンロードの失敗時のコールバック
					CallErrorCallback(error_data, eDownloadErrorType.NotFound, www.error);
				}
				else {
					CallErrorCallback(error_data, eDownloadErrorType.Other, www.error);
				}

				//ダウンロードの開放
				data.DisposeWWW();
			}
			else {
				// is_downloaded was read before LoadFromCacheOrDownload, so the log can tell a
				// cache hit from a fresh download.
				if(is_downloaded == true) {
					aeDebug.Log("アセットバンドルをキャッシュから取得しました：" + url);
				}
				else {
					aeDebug.Log("アセットバンドルのダウンロードに成功しました：" + url);
				}

				//ダウンロードしたアセットバンドルを取得
				AssetBundle bundle = www.assetBundle;

				// "dir/chara01.ab" becomes "chara01.ab", which is stored as the entry URL for
				// GetDataID. The last dot is then cut to give "chara01" as the bundle name.
				string bundle_name = url.Remove(0, url.LastIndexOf('/')+1);
				data.SetURL(bundle_name);
				//アセットバンドルとファイル名不一致のためアセットバンドルの名前をURLから取得して作成する
				bundle_name = bundle_name.Remove(bundle_name.LastIndexOf('.'));
				// The UnityEngine.Object bool conversion is false for a null or destroyed bundle,
				// so the rename is skipped when no bundle was produced.
				if(bundle) {
					bundle.name = bundle_name;
				}

				//アセットバンドルのダウンロードが完了したらコールバックする
				if(callback != null) {
					// The callback runs before SuccessDownload, so during the callback
					// GetDownloadState for this ID still reports Loading.
					callback(bundle);
					callback = null;
				}

				//ダウンロードの成功の設定
				data.SuccessDownload();

				//ダウンロードの開放
				data.DisposeWWW();
			}
		}
	}
}

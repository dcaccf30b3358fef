/*
 * Queues asset bundle requests and hands them to AppAssetBundleLoader or AppAssetBundleCache a
 * little at a time from Execution, which has to be called every frame. Bundles not yet in Unity's
 * cache and requested with progress go to a download queue that waits until no loader entry is
 * Loading. Everything else goes to a cache queue that issues while fewer than five entries are
 * Loading. Each queue is walked with its own index and emptied once all its requests are issued
 * and finished, and Execution also drives the shared progress display and its delayed hide. Paths
 * become URLs through the versions in AppAssetBundleVersion, and the IDs returned by the Start
 * methods are the keys of the loader's state table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aeFile;
using aeJson;

public class AppAssetBundleManager {
	//*****************************************
	//ダウンロードデータ
	//*****************************************
	public class DownloadData {
		public eDownloadType TYPE;						//ダウンロードのタイプ
		public long ID;									//ダウンロードID
		public string URL;								//URL
		public int VERSION;								//バージョン
		public AppAssetBundleLoader.EndDownloadDelegate CALLBACK;	//ダウンロード終了ハンドル
		/// <summary>
		/// In the download queue this becomes true only when the download completes. The cache
		/// queue sets it as soon as it issues the request.
		/// </summary>
		public bool REQUESTED;							//リクエスト済みか

		public DownloadData(eDownloadType type, long id, string url, int version,
		                    AppAssetBundleLoader.EndDownloadDelegate callback) {
			TYPE = type;
			ID = id;
			URL = url;
			VERSION = version;
			CALLBACK = callback;
			REQUESTED = false;
		}
	}

	//*****************************************
	//ダウンロード時のステータス
	//*****************************************
	public struct RequestStatus {
		/// <summary>
		/// Filled by GetRequestStatus from the download queue only; all fields stay zero while no
		/// queued download is Loading.
		/// </summary>
		public int MAX_COUNT;			//リクエスト最大数
		public int WAIT_COUNT;			//次ダウンロード待ち数
		public float LOADING_PROGRESS;	//ダウンロード中のプログレス
	}

	//*****************************************
	//ダウンロードのタイプ
	//*****************************************
	public enum eDownloadType {
		Normal,		//通常
		Cache,		//キャッシュ
		/// <summary>
		/// Normal and Only both download and release the bundle. Only differs in
		/// AddAssetBundleRequest, which skips it when the version is already cached and always asks
		/// for progress.
		/// </summary>
		Only		//ダウンロードだけ
	}

	//最大リクエスト数
	private const int MAX_DOWNLOAD_REQUEST_COUNT = 1;
	//最大キャッシュ取得リクエスト数
	private const int MAX_GET_CACHE_REQUEST_COUNT = 5;
	//ダウンロードプログレス終了までの待ちフレーム数
	private const int DEFAULT_PROGRESS_END_WAIT_FRAME = 10;

	//アセットID
	private static long m_max_data_id = -1;

	//エラー時のコールバックを登録済みか
	private static bool m_is_error_callback = false;

	//キャッシュ取得リクエストキュー
	private static List<DownloadData> m_request_cache_list = new List<DownloadData>();
	//ダウンロードリクエストキュー
	private static List<DownloadData> m_request_download_list = new List<DownloadData>();

	//キャッシュ取得リクエストキューのインデックス
	private static int m_request_cache_index = 0;
	//ダウンロードリクエストキューのインデックス
	private static int m_request_download_index = 0;

	//ダウンロードプログレス
	private static AppAssetBundleProgress m_progress = new AppAssetBundleProgress();
	//ダウンロードプログレス終了までの待ちフレーム数
	private static int m_progress_end_wait_frame = DEFAULT_PROGRESS_END_WAIT_FRAME;
	//ダウンロードプログレスの終了フレーム数
	//-1以上の時は終了中を表す
	private static int m_progress_end_flame = -1;

	//プログレスを表示するかどうか
	private static bool m_is_show_progress = false;

	//動作中
	private static bool m_is_run = false;

	//リセットフラグ
	private static bool m_is_reset = false;

	//*****************************************
	//アセットバンドルの更新
	//*****************************************
	public static void Execution() {
		//エラー時のコールバックを登録
		if(m_is_error_callback == false) {
			// The flag keeps this from being added more than once. Each pass would create a new
			// delegate instance, which AddErrorCallback's Contains check would not catch.
			AppAssetBundleLoader.AddErrorCallback(delegate(AppAssetBundleLoader.AssetBundleErrorData data) {
				AppAssetBundleErrorCheck.ShowPopup(data);
			});
			m_is_error_callback = true;
		}

		//リクエスト処理
		UpdateDownloadRequest();
		// The download queue is served first. A download it starts is already Loading, so it
		// counts against the cache queue's limit in the same frame.
		UpdateGetCacheRequest();

		//プログレス表示
		//すべてのリクエストが終了していない
		if(IsAllRequestEnd() == false) {
			//プログレスを表示するか
			if(m_is_show_progress == true) {
				//プログレスの表示
				m_progress.Show();

				//アニメーション開始
				m_progress.ShowAnimation();
			}

			//ダウンロードリクエストが終了しているか
			if(IsDownloadResuestEnd() == false) {
				//プログレスを表示するか
				if(m_is_show_progress == true) {
					// MAX_COUNT is zero when no queued download is Loading, so the bar is shown
					// and updated only while one of them is actually in progress.
					RequestStatus status = GetRequestStatus();

					if(status.MAX_COUNT > 0) {
						//プログレスバーの開始
						m_progress.ShowProgress();

						//プログレスバーの設定
						m_progress.SetProgress(status);
					}
				}
			}
			//終了している
			else {
				//プログレスバーの終了
				m_progress.HiddenProgress();
			}

			//プログレスの終了フレームをもとに戻す
			m_progress_end_flame = 0;
		}
		//-1以上の時はフレームのカウント中
		else if(m_progress_end_flame != -1) {
			//Endのフレームをインクリメント
			m_progress_end_flame++;
			//Endのフレームが上回ったか
			if(m_progress_end_flame > m_progress_end_wait_frame) {
				//プログレスの終了
				m_progress.Hidden();

				//フレームカウントを-1に
				m_progress_end_flame = -1;

				// With the default wait of 10, the counter goes from 1 to 11 over eleven frames
				// after the last request ends, and the progress hides on the eleventh. Any new
				// request before then resets the counter to 0. IsRun stays true until this point.
				m_is_run = false;
				m_is_show_progress = false;

				//スリープタイムアウトをOSに依存するように設定
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
		}
	}

	//*****************************************
	//ダウンロードリクエストの更新
	//*****************************************
	private static void UpdateDownloadRequest() {
		//キューにデータが無い
		if(m_request_download_list.Count == 0) {
			// Nothing is queued, so there is nothing to issue or clear.
			return;
		}

		//ダウンロード中のリクエストが存在する場合は抜ける
		if(AppAssetBundleLoader.GetDownloadCount(AppAssetBundleLoader.eDownloadState.Loading) >= MAX_DOWNLOAD_REQUEST_COUNT) {
			// The limit is one and counts every Loading entry in the loader, including ones
			// started by the cache queue, so a download waits for all of them.
			return;
		}

		//キューのデータを指定した数以上リクエストしたら
		if(m_request_download_index >= m_request_download_list.Count) {
			// The index passes the end only after the last completion callback, so the queue is
			// emptied on the next frame. Setting Capacity to 0 also drops the backing array.
			m_request_download_index = 0;
			m_request_download_list.Clear();
			m_request_download_list.Capacity = 0;
			return;
		}

		//キューのデータを取得
		DownloadData request = m_request_download_list[m_request_download_index];

		//すでにリクエスト済みのデータだったら処理しない
		if(request.REQUESTED == true) {
			// Guards against reissuing an element that has already completed.
			return;
		}

		//ダウンロードのタイプによって分岐
		switch(request.TYPE) {
		//通常
		case eDownloadType.Normal:
			// The index advances only in DownloadEndAction, so the queue stays on this element
			// until its completion callback runs. Because the release variant is used, the bundle
			// is unloaded as soon as that callback returns.
			AppAssetBundleLoader.DownloadAssetBundleAndRelease(request.ID, request.URL, request.VERSION, false, delegate(AssetBundle bundle) {
				DownloadEndAction(bundle, request);
			});
			break;
		//キャッシュ
		case eDownloadType.Cache:
			AppAssetBundleCache.DownloadAssetBundleAndCache(request.ID, request.URL, request.VERSION, delegate(AssetBundle bundle) {
				DownloadEndAction(bundle, request);
			});
			break;
		//ダウンロードだけ
		case eDownloadType.Only:
			AppAssetBundleLoader.DownloadAssetBundleAndRelease(request.ID, request.URL, request.VERSION, false, delegate(AssetBundle bundle) {
				DownloadEndAction(bundle, request);
			});
			break;
		}
	}

	//*****************************************
	//それぞれのリクエスト終了後の処理
	//*****************************************
	private static void DownloadEndAction(AssetBundle bundle, DownloadData request) {
		//リクエスト済みなのでリクエスト追加数を増加
		m_request_download_index++;

		//コールバックが登録されていたら実行
		if(request.CALLBACK != null) {
			// CALLBACK is the wrapper built in AddRequestData, followed by any callbacks merged
			// into it later. The index has already moved on before it runs.
			request.CALLBACK(bundle);
		}

		//同じリクエストが複数にならないようにリクエスト済みに設定
		request.REQUESTED = true;
	}		

	//*****************************************
	//リクエストの更新
	//キャッシュ上のアセットバンドルの情報を取得するリクエスト
	//*****************************************
	private static void UpdateGetCacheRequest() {
		//キューにデータが無い
		if(m_request_cache_list.Count == 0) {
			// Nothing is queued, so there is nothing to issue or clear.
			return;
		}

		//キャッシュ取得中のリクエストが存在する場合は抜ける
		if(AppAssetBundleLoader.GetDownloadCount(AppAssetBundleLoader.eDownloadState.Loading) >= MAX_GET_CACHE_REQUEST_COUNT) {
			// Up to five Loading entries are allowed. Only one request is issued per Execution
			// call, so a burst of requests starts over several frames.
			return;
		}

		//登録されたデータをすべてリクエストし終わったら
		if(m_request_cache_index >= m_request_cache_list.Count) {
			//全データが完了するまで待ち
			bool is_end = true;

			// Finished means progress 1 for Normal, which includes entries already deleted after
			// release, and Success or Failure for Cache. Other types are not checked, so they
			// never hold the queue open.
			foreach(DownloadData request in m_request_cache_list) {
				switch(request.TYPE) {
				case eDownloadType.Normal:
					if(AppAssetBundleLoader.GetProgress(request.ID) != 1) {
						is_end = false;
					}
					break;
				case eDownloadType.Cache:
					if( AppAssetBundleLoader.GetDownloadState( request.ID ) != AppAssetBundleLoader.eDownloadState.Success &&
						AppAssetBundleLoader.GetDownloadState( request.ID ) != AppAssetBundleLoader.eDownloadState.Failure) {
						is_end = false;
					}
					break;
				}
			}

			// The list is kept until every issued request has finished, so IsGetCacheResuestEnd
			// still sees them while they run.
			if(is_end == true) {
				m_request_cache_index = 0;
				m_request_cache_list.Clear();
				m_request_cache_list.Capacity = 0;
			}
			// No new request is issued on this frame, whether or not the list was cleared.
			return;
		}

		//キューのデータを取得
		DownloadData data = m_request_cache_list[m_request_cache_index];

		//すでにリクエスト済みのデータだったら処理しない
		if(data.REQUESTED == true) {
			// Guards against reissuing an element that was already handled.
			return;
		}

		if(data.TYPE == eDownloadType.Cache) {
			// A Cache request whose ID already finished, for example one merged with an earlier
			// request under the same ID, is marked done without being issued again.
			if(AppAssetBundleLoader.GetDownloadState(data.ID) == AppAssetBundleLoader.eDownloadState.Success
			 ||	AppAssetBundleLoader.GetDownloadState(data.ID) == AppAssetBundleLoader.eDownloadState.Failure
			) {
				m_request_cache_index++;
				data.REQUESTED = true;
				return;
			}
		}

		//ダウンロードのタイプによって分岐
		switch(data.TYPE) {
		//通常
		case eDownloadType.Normal:
			// Unlike the download queue, the index advances right after issuing, so several cache
			// requests can be running at once.
			AppAssetBundleLoader.DownloadAssetBundleAndRelease(data.ID, data.URL, data.VERSION, false, delegate(AssetBundle bundle) {
				if(data.CALLBACK != null) { data.CALLBACK(bundle); }
			});
			break;
		case eDownloadType.Cache:
			AppAssetBundleCache.DownloadAssetBundleAndCache(data.ID, data.URL, data.VERSION, delegate(AssetBundle bundle) {
				if(data.CALLBACK != null) { data.CALLBACK(bundle); }
			});
			break;
		}

		//リクエスト済みなのでリクエスト追加数を増加
		m_request_cache_index++;

		//同じリクエストが複数にならないようにリクエスト済みに設定
		data.REQUESTED = true;
	}

	//*****************************************
	//アセットバンドルのダウンロードの開始
	//プログレスバーを表示してダウンロードを開始
	//*****************************************
	public static long StartDownload(string path, AppAssetBundleLoader.EndDownloadDelegate callback) {
		// The shorter overloads of all three Start methods pass true for show_progress.
		return StartDownload(path, true, callback);
	}

	//*****************************************
	//アセットバンドルのダウンロードの開始
	//*****************************************
	public static long StartDownload(string path, bool show_progress, AppAssetBundleLoader.EndDownloadDelegate callback) {
		//ダウンロードのキューに追加
		return AddAssetBundleRequest(eDownloadType.Normal, path, show_progress, callback);
	}

	//*****************************************
	//アセットバンドルのキャッシュの取得
	//プログレスバーを表示してキャッシュを取得
	//*****************************************
	public static long StartDownloadAndCache(string path, AppAssetBundleLoader.EndDownloadDelegate callback) {
		return StartDownloadAndCache(path, true, callback);
	}

	//*****************************************
	//アセットバンドルのキャッシュの取得
	//*****************************************
	public static long StartDownloadAndCache(string path, bool show_progress, AppAssetBundleLoader.EndDownloadDelegate callback) {
		//ダウンロードのキューに追加
		return AddAssetBundleRequest(eDownloadType.Cache, path, show_progress, callback);
	}


	//*****************************************
	//アセットバンドルのダウンロードの開始
	//プログレスバーを表示してダウンロードを開始
	//*****************************************
	public static long StartDownloadOnly(string path, AppAssetBundleLoader.EndDownloadDelegate callback) {
		return StartDownloadOnly(path, true, callback);
	}

	//*****************************************
	//アセットバンドルのダウンロードの開始
	//*****************************************
	public static long StartDownloadOnly(string path, bool show_progress, AppAssetBundleLoader.EndDownloadDelegate callback) {
		//ダウンロードのキューに追加
		return AddAssetBundleRequest(eDownloadType.Only, path, show_progress, callback);
	}

	//*****************************************
	//アセットバンドルの取得
	//ダウンロードが完了してるか存在するか検索して
	//存在してた場合はAssetBundleを返す
	//存在して無い場合はnullを返す
	//*****************************************
	public static AssetBundle GetAssetBundle(string path){
		//バージョンを取得
		int version = AppAssetBundleVersion.GetVersion(path);

		//URLを取得
		string url = GetURL(path, version);

		//同じURLのキャッシュがあるか
		long id = AppAssetBundleLoader.GetDataID(url, version);
		//ダウンロードが完了してるか
		if( (id >= 0) && AppAssetBundleLoader.GetDownloadState(id) == AppAssetBundleLoader.eDownloadState.Success) {
			//キャッシュの取得
			AssetBundle bundle = AppAssetBundleCache.GetAssetBundle(id);
			// Only a Success entry is returned. The ID is found through the shortened URL stored
			// after success, so a bundle still loading gives null.
			return bundle;
		}

		// Null is also the answer when the path has no entry or its download did not succeed.
		return null;
	}

	//*****************************************
	//ダウンロードの状態を取得
	//失敗した場合はNoneを返す
	//*****************************************
	public static AppAssetBundleLoader.eDownloadState GetDownloadStatus(string path){
		//バージョンを取得
		int version = AppAssetBundleVersion.GetVersion(path);

		//URLを取得
		string url = GetURL(path, version);

		//インスタンスのIDを取得
		long id = AppAssetBundleLoader.GetDataID(url, version);
		// GetDataID gives -1 when no entry matches, and then None is reported below.
		if(id >= 0) {
			return AppAssetBundleLoader.GetDownloadState(id);
		}

		//失敗したらNoneを返す
		return AppAssetBundleLoader.eDownloadState.None;
	}


	//*****************************************
	//アセットバンドルダウンロード開始メソッド達の
	//共通処理
	//*****************************************
	private static long AddAssetBundleRequest(eDownloadType type, string path, bool show_progress, AppAssetBundleLoader.EndDownloadDelegate callback) {
		//バージョンを取得
		int version = AppAssetBundleVersion.GetVersion(path);

		//URLを取得
		string url = GetURL(path, version);

		//URLが有効なものか
		if(URLCheck(url) == false) {
			aeDebug.Log(url + "は有効なURLではありません");
			// -1 is returned and nothing is queued, so callers must check for it before using the
			// ID.
			return -1;
		}

		// Clearing the reset flag lets IsLoadComplete report true again once this request
		// finishes.
		m_is_reset = false;
		//同じURLのキャッシュがあるか
		long id = AppAssetBundleLoader.GetDataID(GetURL(path, version), version);
		//既に同じURLのアセットバンドルに対する処理登録していたら
		//ダウンロード元のダウンローダーが生きてるのでこのリクエストを統合
		if(id >= 0) {
			//キャッシュが有効でそのキャッシュがすでにダウンロード済みの場合は
			if(type == AppAssetBundleManager.eDownloadType.Cache) {
				// For a Cache request whose bundle is already loaded, the callback runs at once,
				// before StartDownloadAndCache returns.
				if(AppAssetBundleLoader.GetDownloadState(id) == AppAssetBundleLoader.eDownloadState.Success && callback != null){
					callback( GetAssetBundle(path) );
				}
				else if(AppAssetBundleLoader.GetDownloadState(id) != AppAssetBundleLoader.eDownloadState.Success) {
					// Requests that are not yet successful are queued again under the existing ID.
					// AddRequestData merges them into any queued entry with the same URL and
					// version.
					AddRequestData(id, type, path, version, show_progress, callback);
				}
			}
		}
		//同じURLのデータが無かったら
		else {
			//あらたなIDを生成
			id = CreateNextID();

			//キャッシュを取得する場合
			if(type == eDownloadType.Cache) {
				//キャッシュ取得の設定
				AddRequestData(id, type, path, version, show_progress, callback);
			}
		}

		//通常のダウンロードの場合
		if(type == eDownloadType.Normal) {
			//ダウンロードの設定
			AddRequestData(id, type, path, version, show_progress, callback);
		}

		//渡されたリクエストがダウンロードだけの場合
		if(type == eDownloadType.Only) {
			// An Only request is dropped when the version is cached. The returned ID then has no
			// loader entry and reports None. Forcing show_progress to true sends an uncached Only
			// request to the download queue.
			if(!Caching.IsVersionCached(GetURL(path, version), version)) {
				//ダウンロードの設定
				AddRequestData(id, type, path, version, true, callback);
			}
		}

		//IDを返して処理を追加できるように
		return id;
	}

	//*****************************************
	//アセットバンドルダウンロードリクエストの
	//登録
	//*****************************************
	private static void AddRequestData(
		long id, eDownloadType type, string path, int version, bool show_progress, AppAssetBundleLoader.EndDownloadDelegate callback
	) {
		//プログレス表示するように
		if(show_progress == true) {
			// The flag only turns on here. It goes off again in Execution after the progress has
			// been hidden.
			m_is_show_progress = true;
		}

		// Queue choice example: an uncached bundle requested with progress goes to the download
		// queue, while a cached bundle with progress, or any bundle without progress, goes to the
		// cache queue.
		string url = GetURL(path, version);
		//キャッシュでなくプログレスを表示する場合
		if(!Caching.IsVersionCached(url, version) && show_progress == true) {
			//ダウンロードリクエスト済みかどうか
			DownloadData data = GetDownloadRequestData(url, version);
			//リクエスト追加
			if(data == null) {
				// The wrapper captures path and version, and stores that version only after the
				// loader calls back.
				m_request_download_list.Add(new DownloadData(
					type,
					id,
					url,
					version,
					delegate(AssetBundle bundle) {
						//ダウンロードが成功した後にバージョンを上書きする
						AppAssetBundleVersion.SetVersion(path, version);
						//次のコールバック
						if(callback != null) {
							callback( bundle );
						}
					})
				);

				// The screen is kept awake from the first queued request until Execution hides the
				// progress and restores the system setting.
				m_is_run = true;

				//プログレスが表示されてスリープに入らないように
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
			else {
				// A duplicate URL and version adds the caller's callback to the existing entry
				// through delegate combination. The existing entry keeps its own ID and type.
				data.CALLBACK += callback;
			}
		}
		//キャッシュ済みかプログレスを表示しない場合
		else {
			//キャッシュ取得がリクエスト済みかどうか
			DownloadData data = GetCacheRequestData(url, version);
			//リクエスト追加
			if(data == null) {
				m_request_cache_list.Add( new DownloadData(type, id, url, version,
					delegate(AssetBundle bundle) {
						//ダウンロードが成功した後にバージョンを上書きする
						AppAssetBundleVersion.SetVersion(path, version);
						//次のコールバック
						if(callback != null) {
							callback( bundle );
						}
				}));

				m_is_run = true;

				//プログレスが表示されてスリープに入らないように
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			}
			else {
				// As for the download queue, a second request for the same URL and version shares
				// the first entry, and its callback runs after the version wrapper.
				data.CALLBACK += callback;
			}
		}
	}

	//*****************************************
	//キャッシュ取得リクエスト中のデータの取得
	//*****************************************
	private static DownloadData GetCacheRequestData(string url, int version) {
		// Matching uses the full URL and version; the first match in queue order is returned.
		if(m_request_cache_list.Count == 0) {
			return null;
		}

		for(int i = 0; i < m_request_cache_list.Count; i++) {
			DownloadData data = m_request_cache_list[i];
			if(data.URL != url) {
				continue;
			}

			if(data.VERSION != version) {
				continue;
			}

			return data;
		}

		return null;
	}

	//*****************************************
	//ダウンロードリクエスト中のデータの取得
	//*****************************************
	private static DownloadData GetDownloadRequestData(string url, int version) {
		// Matching uses the full URL and version; the first match in queue order is returned.
		if(m_request_download_list.Count == 0) {
			return null;
		}

		for(int i = 0; i < m_request_download_list.Count; i++) {
			DownloadData data = m_request_download_list[i];
			if(data.URL != url) {
				continue;
			}

			if(data.VERSION != version) {
				continue;
			}

			return data;
		}

		return null;
	}

	//*****************************************
	//アセットバンドルダウンロードマネージャーが
	//作業中かどうかを返します
	//*****************************************
	public static bool IsRun() {
		// True from the first queued request until the delayed progress hide in Execution or until
		// ResetRequest.
		return m_is_run;
	}

	//*****************************************
	//アセットバンドルダウンロードマネージャーの
	//全ての処理が終了しているかを返します
	//*****************************************
	public static bool IsLoadComplete() {
		// After ResetRequest this stays false until the next AddAssetBundleRequest clears the
		// flag, even though both queues are then empty.
		return IsAllRequestEnd() && m_is_reset == false;
	}

	//*****************************************
	//リクエストしたすべてのデータの読み込みが
	//完了しているかを返します
	//*****************************************
	private static bool IsAllRequestEnd() {
		// Both queues must be empty or finished; Execution uses this to choose between showing the
		// progress and counting down to hide it.
		return IsDownloadResuestEnd() && IsGetCacheResuestEnd();
	}

	//*****************************************
	//ダウンロードリクエストしたすべてのデータの
	//読み込みが完了しているかを返します
	//*****************************************
	private static bool IsDownloadResuestEnd() {
		// An empty queue counts as finished.
		if(m_request_download_list.Count == 0) {
			return true;
		}

		foreach(DownloadData request in m_request_download_list) {
			AppAssetBundleLoader.eDownloadState state = AppAssetBundleLoader.GetDownloadState(request.ID);
			// A released Normal download is deleted and reports None, which counts as unfinished
			// here. The download queue only reads as finished once UpdateDownloadRequest empties
			// it.
			if(state != AppAssetBundleLoader.eDownloadState.Success && state != AppAssetBundleLoader.eDownloadState.Failure) {
				return false;
			}
		}

		return true;
	}
	//*****************************************
	//キャッシュ取得リクエストしたすべてのデータの
	//読み込みが完了しているかを返します
	//*****************************************
	private static bool IsGetCacheResuestEnd() {
		if(m_request_cache_list.Count == 0) {
			return true;
		}

		foreach(DownloadData request in m_request_cache_list) {
			AppAssetBundleLoader.eDownloadState state = AppAssetBundleLoader.GetDownloadState(request.ID);
			// Same rule as the download queue: an entry is finished only in Success or Failure.
			if(state != AppAssetBundleLoader.eDownloadState.Success && state != AppAssetBundleLoader.eDownloadState.Failure) {
				return false;
			}
		}

		return true;
	}

	//*****************************************
	//指定されたアセットバンドルがキャッシュ済みか
	//*****************************************
	public static bool IsCached(string path){
		int version = AppAssetBundleVersion.GetVersion(path);
		string url = GetURL(path, version);

		// The URL is built from the stored version for this path, so the answer is for that
		// version only.
		return Caching.IsVersionCached(url, version);
	}

	//*****************************************
	//プログレスが終了する時にまだコールバック中で
	//終わって欲しく無い状態の場合は
	//コルーチンが終了するまでWaitする
	//*****************************************
	public static void SetProgressEndWaitFrame(int frame) {
		// Sets how many frames Execution waits after the last request before hiding the progress.
		// Only ResetRequest restores the default of 10.
		m_progress_end_wait_frame = frame;
	}

	//*****************************************
	//現在のリクエストの状態を取得
	//*****************************************
	public static RequestStatus GetRequestStatus() {
		RequestStatus status = new RequestStatus();

		int loading_index = GetLoadingRequestIndex();

		//ローディング中のリクエストが存在する場合
		if(loading_index >= 0) {
			status.MAX_COUNT = m_request_download_list.Count;
			// WAIT_COUNT is the 1-based position of the loading request. With three queued and the
			// second loading, MAX_COUNT is 3 and WAIT_COUNT is 2.
			status.WAIT_COUNT = (loading_index + 1);
			status.LOADING_PROGRESS = AppAssetBundleLoader.GetProgress(m_request_download_list[loading_index].ID);
		}

		return status;
	}
	//*****************************************
	//ダウンロード中のリクエストのインデックス
	//を取得
	//*****************************************
	private static int GetLoadingRequestIndex() {
		if(m_request_download_list.Count == 0) {
			return -1;
		}

		for(int i = 0; i < m_request_download_list.Count; i++) {
			DownloadData request = m_request_download_list[i];

			if(AppAssetBundleLoader.GetDownloadState(request.ID) == AppAssetBundleLoader.eDownloadState.Loading) {
				// The first Loading entry in queue order is taken, and -1 means none.
				return i;
			}
		}

		return -1;
	}

	//*****************************************
	//次のIDを取得
	//*****************************************
	private static long CreateNextID() {
		// IDs start at 0 because the counter starts at -1. Each call adds one, and ResetRequest
		// does not reset it.
		m_max_data_id++;
		return m_max_data_id;
	}

	//*****************************************
	//URLの取得
	//*****************************************
	private static string GetURL(string path, int version) {
		//アセットバンドルURLを取得
		string url = GetAssetBundleURL(version);
		//拡張子.abを附属
		url = url + path + ".ab";

		// Example: path "chara/chara01" with version 12 gives "<connect
		// URL>/Android/12/chara/chara01.ab" remotely. For a local connection the version is not
		// part of the path.
		return url;
	}

	//*****************************************
	//アセットバンドルのURLの取得
	//*****************************************
	private static string GetAssetBundleURL(int version) {
		//接続先のURLを取得
		string connectURL = GetConnectURL();

		//Application.streamingAssetsPathを取得
		string streamingAssetsPath = Application.streamingAssetsPath.Replace(@"\","/");

		//パスを繋ぐ
		connectURL += "/Android/";
		// Backslashes were already turned into forward slashes so the streaming path joins the
		// same way on every platform.
		streamingAssetsPath += "/Android/";

		//ローカルなら
		if(aeHttpRequestManager.GetConnectionType() == aeHttpRequestManager.eConnectionType.Local) {
			//ローカルのパスを返す
			return streamingAssetsPath;
		}

		// Each version has its own folder on the server, so a version change produces a new URL
		// and a new cache entry.
		return connectURL + version + "/";
	}

	//*****************************************
	//接続先のURLの取得
	//*****************************************
	public static string GetConnectURL() {
		string env_url = System.Environment.GetEnvironmentVariable( "WATERGIRL_SERVER_URL" );
		// A non-empty environment variable overrides the connection type. "AssetBundle" is
		// appended directly, so the value must already end with a separator.
		if( !string.IsNullOrEmpty( env_url ) ) return env_url + "AssetBundle";
		// Naka and any unlisted connection type share the default branch.
		switch(aeHttpRequestManager.GetConnectionType()) {
		case aeHttpRequestManager.eConnectionType.Soto:
			return "http://assets-soto.example/AssetBundle";
		case aeHttpRequestManager.eConnectionType.Stage:
			return "http://assets-stage.example/AssetBundle";
		case aeHttpRequestManager.eConnectionType.Release:
			return "http://assets-release.example/AssetBundle";
		case aeHttpRequestManager.eConnectionType.Naka:
		default:
			return "http://203.0.113.48/AssetTool/ASSET_PATH_PLACEHOLDER";
		}
	}

	//*****************************************
	//URLのあやしい物をふるい落とす
	//*****************************************
	private static bool URLCheck(string url){
		//空白なら間違い
		if(url.Trim() == string.Empty){
			// A string of only whitespace is rejected.
			return false;
		}

		System.Text.RegularExpressions.Regex re = 
			new System.Text.RegularExpressions.Regex(@"([-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+$)");

		// The pattern is anchored only at the end, so Match succeeds when the URL ends in at least
		// one allowed character. For example "a b.ab" passes because of its tail "b.ab".
		return re.Match(url).Success;
	}

	//*****************************************
	//すべての処理を中断して削除・リセット
	//*****************************************
	public static void ResetRequest(){
		// Only the queues and the progress are reset here; entries already in the loader's table
		// stay as they are.
		AppAssetBundleCache.CancelDownload();
		m_request_cache_list.Clear();
		m_request_download_list.Clear();

		m_request_cache_index = 0;
		m_request_download_index = 0;

		//処理中じゃない
		m_is_run = false;

		//プログレスの終了
		m_progress.Hidden();
		//プログレスまだ予約していた際のフレーム数及びフレームのカウントの初期化
		m_progress_end_wait_frame = DEFAULT_PROGRESS_END_WAIT_FRAME;
		// -1 stops any hide countdown that was running in Execution.
		m_progress_end_flame = -1;

		//リセット
		m_is_reset = true;
	}
}

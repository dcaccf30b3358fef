/*
 * Loads gacha and my-page banner textures from asset bundles and keeps them in two caches, one per
 * banner type, keyed by id. StartDownLoadList queues ids, moves any bundle that is already loaded
 * straight into the cache, starts downloads for the rest and raises the Loading flag. Execution
 * runs each frame through the task manager. It polls the queued downloads, moves finished textures
 * into the caches and clears the flag once nothing is pending, which IsLoadEnd reports. Callers
 * read textures through the Get methods and empty the caches with the Release methods.
 */
using System.Collections.Generic;

using UnityEngine;

public class AppBannerImageAssetManager : aeObjectTask {
	public enum eBannerType {
		Gacha,
		Mypage,
	}
	private enum eFlag {
		Loading
	}

	private const string BANNER_DIR = "Banner/";
	private const string MYPAGE_IMAGE_FRONT_NAME = "banner_mypage_";
	private const string GACHA_IMAGE_FRONT_NAME = "banner_gacha_";
	/// <summary>
	/// Created on the first GetInstance call; the constructor registers it with the task manager so
	/// Execution runs.
	/// </summary>
	private static AppBannerImageAssetManager m_instance;

	private aeFlag m_flag;
	private Dictionary<string, Texture> m_gacha_image_cache;
	private Dictionary<string, Texture> m_mypage_image_cache;
	/// <summary>
	/// Downloads still awaited; an entry leaves the list only once its bundle is found loaded.
	/// </summary>
	private List<stDownload> m_download_list;

	public AppBannerImageAssetManager() {
		m_flag = new aeFlag();
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);

		m_gacha_image_cache = new Dictionary<string, Texture>();
		m_mypage_image_cache = new Dictionary<string, Texture>();
		m_download_list = new List<stDownload>();
		SetAutoDeleteFlg(false);
	}

	public static string GetMyPageAssetName(string id_name) {
		return MYPAGE_IMAGE_FRONT_NAME + id_name;
	}
	public static string GetMyPageAssetPath(string id_name) {
		return BANNER_DIR + eBannerType.Mypage.ToString() + '/' + GetMyPageAssetName(id_name);
	}
	public static string GetGachaAssetName(string id_name) {
		return GACHA_IMAGE_FRONT_NAME + id_name;
	}
	/// <summary>
	/// For example id "001" gives "Banner/Gacha/banner_gacha_001", since the enum name is used as
	/// the folder.
	/// </summary>
	public static string GetGachaAssetPath(string id_name) {
		return BANNER_DIR + eBannerType.Gacha.ToString() + '/' + GetGachaAssetName(id_name);
	}
	public static AppBannerImageAssetManager GetInstance() {
		if (m_instance == null) {
			m_instance = new AppBannerImageAssetManager();
		}
		return m_instance;
	}

	public override void Execution() {
		base.Execution();

		if (m_flag.IsOn((int)eFlag.Loading)) {
			// Walks backwards so removing the current entry does not shift entries still to be
			// visited. Example: with [A, B] where B succeeded and A is still loading, B is cached
			// and removed, then A returns early.
			for (int i = m_download_list.Count - 1; i >= 0; i--) {
				switch (AppAssetBundleManager.GetDownloadStatus(m_download_list[i].PATH)) {
				case AppAssetBundleLoader.eDownloadState.None:
				case AppAssetBundleLoader.eDownloadState.Loading:
					// Any pending entry ends this pass with the Loading flag still on, so the
					// remaining entries are checked again next frame.
					return;
				case AppAssetBundleLoader.eDownloadState.Success:
					AssetBundle ab = AppAssetBundleManager.GetAssetBundle(m_download_list[i].PATH);
					switch (m_download_list[i].TYPE) {
					case eBannerType.Gacha:
						m_gacha_image_cache[m_download_list[i].ID_STRING] = ab.mainAsset as Texture;
						break;
					case eBannerType.Mypage:
						m_mypage_image_cache[m_download_list[i].ID_STRING] = ab.mainAsset as Texture;
						break;
					}
					// Remove matches by struct value, so with duplicate entries the first equal
					// copy goes, leaving the same contents.
					m_download_list.Remove(m_download_list[i]);
					break;
				// A failed entry stays in the list and does not keep the flag on.
				case AppAssetBundleLoader.eDownloadState.Failure:
					break;
				}
			}
			// Reached only when no entry was None or Loading.
			m_flag.Off((int)eFlag.Loading);
		}
	}
	public bool IsLoadEnd() {
		return !m_flag.IsOn((int)eFlag.Loading);
	}

	/// <summary>
	/// Each id becomes an entry whose path comes from the matching asset path method; an empty
	/// id_list still raises the Loading flag, which the next Execution clears.
	/// </summary>
	public void StartDownLoadList(eBannerType type, string[] id_list) {
		switch (type) {
		case eBannerType.Gacha:
			for (int i = 0; i < id_list.Length; i++) {
				stDownload temp_download = new stDownload();
				temp_download.ID_STRING = id_list[i];
				temp_download.PATH = GetGachaAssetPath(temp_download.ID_STRING);
				temp_download.TYPE = eBannerType.Gacha;
				m_download_list.Add(temp_download);
			}
			// Every entry in the list whose bundle the bundle manager already holds is dropped
			// here; its texture is added to the gacha cache unless that id is already cached, in
			// which case the cached texture is kept.
			m_download_list.RemoveAll(dl => {
					AssetBundle ab = AppAssetBundleManager.GetAssetBundle(dl.PATH);
					if (ab != null) {
						if (!m_gacha_image_cache.ContainsKey(dl.ID_STRING)) {
							m_gacha_image_cache.Add(dl.ID_STRING, ab.mainAsset as Texture);
						}
						return true;
					}
					return false;
				}
			);
			// Only entries whose bundle is not yet loaded reach StartDownloadAndCache.
			for (int i = 0; i < m_download_list.Count; i++) {
				AppAssetBundleManager.StartDownloadAndCache(m_download_list[i].PATH, null);
			}
			break;
		case eBannerType.Mypage:
			for (int i = 0; i < id_list.Length; i++) {
				stDownload temp_download = new stDownload();
				temp_download.ID_STRING = id_list[i];
				temp_download.PATH = GetMyPageAssetPath(temp_download.ID_STRING);
				temp_download.TYPE = eBannerType.Mypage;
				m_download_list.Add(temp_download);
			}
			// Same handling as the gacha branch, feeding the my-page cache.
			m_download_list.RemoveAll(dl => {
				AssetBundle ab = AppAssetBundleManager.GetAssetBundle(dl.PATH);
				if (ab != null) {
					if (!m_mypage_image_cache.ContainsKey(dl.ID_STRING)) {
						m_mypage_image_cache.Add(dl.ID_STRING, ab.mainAsset as Texture);
					}
					return true;
				}
				return false;
			}
			);
			for (int i = 0; i < m_download_list.Count; i++) {
				AppAssetBundleManager.StartDownloadAndCache(m_download_list[i].PATH, null);
			}
			break;
		}

		// Set after queuing, so IsLoadEnd reads false until an Execution pass finds nothing
		// pending.
		m_flag.On((int)eFlag.Loading);
	}
	public Texture GetGachaImage(string id_name) {
		// Returns null for an id never cached or after the cache was cleared.
		return m_gacha_image_cache.ContainsKey(id_name) ? m_gacha_image_cache[id_name] : null;
	}
	/// <summary>
	/// Returns the cache dictionary itself, so changes the caller makes affect this manager.
	/// </summary>
	public Dictionary<string, Texture> GetGachaImage() {
		return m_gacha_image_cache;
	}
	public void ReleaseGachaImage() {
		m_gacha_image_cache.Clear();
	}
	public Texture GetMyPageImage(string id_name) {
		return m_mypage_image_cache.ContainsKey(id_name) ? m_mypage_image_cache[id_name] : null;
	}
	public Dictionary<string, Texture> GetMyPageImage() {
		return m_mypage_image_cache;
	}
	public void ReleaseMyPageImage() {
		m_mypage_image_cache.Clear();
	}

	/// <summary>
	/// Clears and then drops the caches, the flag and the download list; the Get and Start methods
	/// use these fields and throw NullReferenceException if called afterwards.
	/// </summary>
	public override void Release() {
		base.Release();

		ReleaseGachaImage();
		ReleaseMyPageImage();
		m_gacha_image_cache = null;
		m_mypage_image_cache = null;
		m_flag = null;
		m_download_list = null;
	}

	/// <summary>
	/// One queued download: bundle path, the id used as the cache key, and which cache receives the
	/// texture.
	/// </summary>
	private struct stDownload {
		public string PATH;
		public string ID_STRING;
		public eBannerType TYPE;
	}
}

/*
 * Adds a static map from data ID to loaded AssetBundle on top of the loader. Each entry carries a
 * flag that lets it survive a bulk delete. DownloadAssetBundleAndCache stores each successful
 * download under GetDataID(url, version), replacing any earlier entry for that key. The delete and
 * cancel paths unload bundles, remove them from the map and call DeleteData so the loader's
 * records go too.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppAssetBundleCache : AppAssetBundleLoader
{
	private static Dictionary<long, AssetBundleCacheData> m_cache_list = new Dictionary<long, AssetBundleCacheData>();

	/// <summary>
	/// Pairs a bundle with an "invalid" flag. While the flag is true, DeleteAllAssetBundle(false)
	/// keeps this entry.
	/// </summary>
	public class AssetBundleCacheData
	{
		private bool m_delete_invalid;
		private AssetBundle m_asset_bundle;

		public AssetBundleCacheData(bool delete_invalid, AssetBundle asset_bundle)
		{
			m_delete_invalid = delete_invalid;
			m_asset_bundle = asset_bundle;
		}

		public AssetBundle GetAssetBundle()
		{
			return m_asset_bundle;
		}

		public void Release()
		{
			if(m_asset_bundle != null)
			{
				// Unload(true) also destroys objects loaded from the bundle. Nulling the field
				// makes a second Release do nothing.
				m_asset_bundle.Unload(true);
			}
			m_asset_bundle = null;
		}

		public bool GetInvalid()
		{
			return m_delete_invalid;
		}

		public void SetInvalid(bool invalid)
		{
			m_delete_invalid = invalid;
		}
	}

	public static AssetBundle GetAssetBundle(long id)
	{
		if(!m_cache_list.ContainsKey(id))
		{
			return null;
		}

		return m_cache_list[id].GetAssetBundle();
	}

	/// <summary>
	/// An unknown id is ignored. A known one is protected from DeleteAllAssetBundle(false).
	/// </summary>
	public static void SetDeleteInvalid(long id)
	{
		if(!m_cache_list.ContainsKey(id))
		{
			return;
		}

		m_cache_list[id].SetInvalid(true);
	}

	public static void DeleteAllAssetBundle(bool delete_invalid_flag)
	{
		// With an empty cache map this returns before touching the loader's m_asset_data, so
		// loader records are not removed in that case.
		if(m_cache_list.Count <= 0)
		{
			return;
		}

		List<long> not_delete_ids = new List<long>();
		foreach( KeyValuePair<long,AssetBundleCacheData> item in m_cache_list )
		{
			if(!delete_invalid_flag && item.Value.GetInvalid())
			{
				not_delete_ids.Add(item.Key);
			}
		}

		List<long> temp_delete_ids = new List<long>();
		// The loop walks the loader's records, not the cache map. Every record not protected is
		// deleted, and a cache entry is released only if one exists for that id. With the flag
		// true, nothing is protected.
		foreach( KeyValuePair<long,AssetBundleData> item in m_asset_data )
		{
			if(!not_delete_ids.Contains(item.Key))
			{
				temp_delete_ids.Add(item.Key);
			}
		}
		
		// Deletion runs as a separate pass so the dictionaries are not changed while being
		// enumerated.
		for(int i = 0; i < temp_delete_ids.Count; ++i)
		{
			long delete_id = temp_delete_ids[i];
			if(m_cache_list.ContainsKey(delete_id))
			{
				m_cache_list[delete_id].Release();
				m_cache_list.Remove(delete_id);
			}
			DeleteData(delete_id);
		}
	}

	public static void DeleteAssetBundle(long id)
	{
		if(!m_cache_list.ContainsKey(id))
		{
			return;
		}

		m_cache_list[id].Release();
		m_cache_list.Remove(id);
		DeleteData(id);
	}

	public static void CancelDownload()
	{
		if(m_cache_list.Count > 0)
		{
			List<long> delete_ids = new List<long>();
			foreach( KeyValuePair<long,AssetBundleCacheData> item in m_cache_list )
			{
				// Only entries whose loader state is Loading are collected. DeleteData by state
				// then drops those loader records, and the matching cache entries are released
				// afterwards.
				if(GetDownloadState(item.Key) != eDownloadState.Loading)
				{
					continue;
				}
				delete_ids.Add(item.Key);
			}

			DeleteData(eDownloadState.Loading);

			for(int i = 0; i < delete_ids.Count; ++i)
			{
				m_cache_list[delete_ids[i]].Release();
				m_cache_list.Remove(delete_ids[i]);
			}
		}
		else
		{
			DeleteData(eDownloadState.Loading);
		}
	}

	public static void DownloadAssetBundleAndCache(long id, string url, int version, EndDownloadDelegate callback)
	{
		DownloadAssetBundle(id, url, version, true, (AssetBundle bundle) => {
			if(bundle)
			{
				// The key comes from the URL and version, not from the id passed in. The callback
				// is nulled after its first call so the lambda never reports twice.
				long data_id = GetDataID(url,version);
				if(!m_cache_list.ContainsKey(data_id))
				{
					m_cache_list.Add(data_id, new AssetBundleCacheData(false, bundle));
				}
				else
				{
					m_cache_list[data_id] = new AssetBundleCacheData(false, bundle);
				}
			}

			if(callback != null)
			{
				callback(bundle);
				callback = null;
			}
		});
	}
}

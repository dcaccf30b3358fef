/*
 * Keeps a static list of extra asset bundle names read from the "AssetBundleList" bundle, reports
 * whether any of them is not cached yet, and starts downloading them. LoadList fetches the list
 * once. Callers that arrive while it is loading are chained into a pending delegate and run after
 * the first caller. AgainDownload deletes the cached bundles, waits for Unity's Caching to be
 * ready, requests bundle versions, reloads the list and downloads every entry. A flag file under
 * the local user path records that the full download was used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Security.Cryptography;

public class AppAssetBundleAdd
{
	private const string USE_FLAG_FILE_PATH = "UseAllDownload";

	private static List<string> m_asset_bundle_list = new List<string>();
	private static bool m_is_loaded = false;
	private static bool m_is_loading = false;
	private static Action m_pending_action = null;

	public static bool IsAddAsset()
	{
		bool is_new_add = false;
		// The loop does not stop at the first uncached name, but the result is the same: true if
		// any entry is uncached, and false for an empty or unloaded list.
		for(int i = 0; i < m_asset_bundle_list.Count; ++i)
		{
			if(!AppAssetBundleManager.IsCached(m_asset_bundle_list[i]))
			{
				is_new_add = true;
			}
		}

		return is_new_add;
	}
	public static void AddDownload()
	{
		for(int i = 0; i < m_asset_bundle_list.Count; ++i)
		{
			string url = m_asset_bundle_list[i];
			AppAssetBundleManager.StartDownloadOnly(url, null);
		}
	}

	public static void AgainDownload()
	{
		AppAssetBundleCache.DeleteAllAssetBundle(true);
		// The flag is cleared so that the LoadList call below downloads the list again instead of
		// running its action at once.
		m_is_loaded = false;
		aeCoroutine.Execution(CachingWait(
			() => {
				AppRequestAssetBundleVersion.Request(
					() => 
					{
						LoadList(
							() => {
								AddDownload();
							});
					});
			}
		));
	}

	public static void LoadList(Action action)
	{
		if(m_is_loaded)
		{
			if(action != null) { action(); }
			return;
		}

		if(m_is_loading)
		{
			// A null action combines to nothing, so waiting callers with no action add nothing to
			// the chain.
			m_pending_action += action;
			return;
		}
		else
		{
			m_is_loading = true;
		}

		AppAssetBundleManager.StartDownloadAndCache("AssetBundleList",
			(AssetBundle bundle) => {
				SetList(bundle);
				m_is_loaded = true;
				m_is_loading = false;

				// The chain is taken and cleared before anything is invoked, so a later reload
				// after AgainDownload does not run these callers a second time.
				Action pending = m_pending_action;
				m_pending_action = null;

				if(action != null)
				{ action(); }
				if(pending != null)
				{ pending(); }
			}
		);
	}

	private static void SetList(AssetBundle bundle)
	{
		if(bundle != null && bundle.mainAsset as TextAsset != null)
		{
			m_asset_bundle_list.Clear();

			TextAsset texts = bundle.mainAsset as TextAsset;
			// Trim strips any leftover line-end characters: a "\r\n" file split on "\n" leaves
			// "name\r", which becomes "name". Blank lines are skipped. A null or non-text bundle
			// leaves the old list unchanged.
			var lines = texts.text.Split(new string[]{Environment.NewLine},StringSplitOptions.None);
			foreach(var text in lines)
			{
				string replace_text = text.Trim();
				if(replace_text == string.Empty)
				{ continue; }

				m_asset_bundle_list.Add(replace_text);
			}
		}
	}

	public static bool IsLoadList()
	{
		return m_is_loaded;
	}

	public static int GetUseCount()
	{
		// The count is 1 or 0 depending only on whether the flag file exists.
		if(File.Exists(GetUseDataPath()))
		{
			return 1;
		}

		return 0;
	}

	public static void SaveUseAllDownload()
	{
		if(!File.Exists(GetUseDataPath()))
		{
			// The file's content is never read back. Only its existence matters.
			aeFile.brireZoFile.Save(GetUseDataPath(), "TRUE");
		}
	}

	private static string GetUseDataPath()
	{
		return AppLocalUserData.GetLocalPath() + USE_FLAG_FILE_PATH;
	}

	static IEnumerator CachingWait(Action action)
	{
		// The version cache is cleared, then one frame is skipped. After that it waits until
		// Caching is both ready and enabled before running the action.
		AppAssetBundleVersion.ClearAssetBundleCache();
		yield return null;

		while(!Caching.ready)
		{ yield return null; }

		while(!Caching.enabled)
		{ yield return null; }

		if(action != null)
		{ action(); }
	}
}

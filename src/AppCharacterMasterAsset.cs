/*
 * Downloads one master data bundle per character at "Master/Character/<type>" and loads
 * ScriptableObject entries from it once it is cached. A missing bundle, or an entry that is
 * missing or of another type, gives null.
 */
using UnityEngine;

public class AppCharacterMasterAsset
{
    private const string DATA_PATH = "Master/Character/";

	public static long DownloadAndCacheMasterData(string character_type, AppAssetBundleLoader.EndDownloadDelegate callback = null)
	{
		return AppAssetBundleManager.StartDownloadAndCache(DATA_PATH + character_type, callback);
	}

	public static ScriptableObject GetBaseData(string character_type)
	{
		AssetBundle bundle = AppAssetBundleManager.GetAssetBundle(DATA_PATH + character_type);
		if (bundle) {
			Object tmp = bundle.Load("BaseData");
			if (tmp && tmp is ScriptableObject) {
				return tmp as ScriptableObject;
			}
		}
		return null;
	}

	public static ScriptableObject GetPossessionData(string character_type, string possession_type)
	{
		AssetBundle bundle = AppAssetBundleManager.GetAssetBundle(DATA_PATH + character_type);
		if (bundle) {
			// Only an empty possession type falls back to "normal", loading "Possession_normal".
			if (possession_type == string.Empty) {
				possession_type = "normal";
			}
			Object tmp = bundle.Load("Possession_" + possession_type);
			if (tmp && tmp is ScriptableObject) {
				return tmp as ScriptableObject;
			}
		}
		return null;
	}
}

/*
 * Character model bundles sit under one folder per eCharacterModelType. The download goes through
 * AppModelAsset with "type/name", and the lookup builds the matching "Model/Character/type/name"
 * address directly. A separate wet scriptable-data bundle is downloaded and read the same way.
 */
using UnityEngine;

public class AppCharacterAsset
{
    public AppCharacterAsset() { }

    // キャラクターモデルダウンロード
    public static long DownloadAndCacheModel(eCharacterModelType type, string name, AppAssetBundleLoader.EndDownloadDelegate callback = null)
    {
        return AppModelAsset.DownloadAndCacheModel(eModelAssetType.Character, type.ToString() + "/" + name, callback);
    }

    // キャラクターモデル情報取得
    public static AppModelAssetData GetModel(eCharacterModelType type, string name)
    {
        // Only the bare name becomes the prefab name, so the prefab inside the bundle has to be
        // named like the bundle file.
        AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("Model/Character/" + type.ToString() + "/" + name);

        if (bundle)
        {
            return new AppModelAssetData(bundle, name);
        }

        return null;
    }

    // キャラクターデータ「WET」ダウンロード
    public static long DownloadWetData(string name)
    {
        return AppAssetBundleManager.StartDownloadAndCache("ScriptableData/Character/Wet/" + name, false, null);
    }

    // キャラクターデータ「WET」取得
    public static AppCharacterWetSO GetWetData(string name)
    {
        AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("ScriptableData/Character/Wet/" + name);
        if (bundle)
        {
            // Returns null when the main asset is of another type, as well as when the bundle is
            // not loaded.
            return bundle.mainAsset as AppCharacterWetSO;

        }

        return null;
    }
}

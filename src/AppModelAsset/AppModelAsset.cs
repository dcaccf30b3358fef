/*
 * Builds every model bundle address as "Model/" + asset type name + "/" + path, for download,
 * lookup and status alike. Calls with the same type and path therefore reach the same bundle.
 * GetModel wraps a loaded bundle in AppModelAssetData and takes the prefab name from the last path
 * segment. The two download overloads differ only in whether a show_progress flag is forwarded.
 */
using UnityEngine;

public class AppModelAsset
{
    public AppModelAsset() { }

    // モデルダウンロード
    // asset_type   : モデルの分類(Character、Background等)
    // path         : モデルのパス
    // callback     : ダウンロード完了時のコールバック
    public static long DownloadAndCacheModel(eModelAssetType asset_type, string path, AppAssetBundleLoader.EndDownloadDelegate callback = null)
    {
        string url = "Model/" + asset_type.ToString() + "/" + path;
        // The wrapper nulls the captured callback after the first call, so a repeated completion
        // will not invoke the caller again.
        return AppAssetBundleManager.StartDownloadAndCache(url, delegate(AssetBundle bundle)
        {
            if (callback != null)
            {
                callback(bundle);
                callback = null;
            }
        });
    }

    // モデルダウンロード
    // asset_type   : モデルの分類(Character、Background等)
    // path         : モデルのパス
    // show_progress: 通信進捗を表示するかどうか
    // callback     : ダウンロード完了時のコールバック
    public static long DownloadAndCacheModel(eModelAssetType asset_type, string path, bool show_progress, AppAssetBundleLoader.EndDownloadDelegate callback)
    {
        string url = "Model/" + asset_type.ToString() + "/" + path;
        // Same single-shot callback wrapper, but show_progress is forwarded to the manager.
        return AppAssetBundleManager.StartDownloadAndCache(url, show_progress, delegate(AssetBundle bundle)
        {
            if (callback != null)
            {
                callback(bundle);
                callback = null;
            }
        });
    }

    // モデル情報取得
    // asset_type  : モデルの分類(Character、Background等)
    // path        : モデルのパス
    public static AppModelAssetData GetModel(eModelAssetType asset_type, string path)
    {
        // For example, "Field/stage_a" gives the prefab name "stage_a".
        string name = GetFileName(path);
        AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("Model/" + asset_type.ToString() + "/" + path);

        if (bundle)
        {
            return new AppModelAssetData(bundle, name);
        }

        return null;
    }

    // モデル情報取得
    // name        : プレハブ名
    // bundle      : アセットバンドル
    public static AppModelAssetData GetModel(string name, AssetBundle bundle)
    {
        // Meant for a bundle obtained elsewhere; a null or destroyed bundle gives null.
        if (bundle)
        {
            return new AppModelAssetData(bundle, name);
        }

        return null;
    }

    // モデルのダウンロード状態を取得
    public static AppAssetBundleLoader.eDownloadState GetDownloadState(eModelAssetType asset_type, string path)
    {
        // Uses the same address as the download, so the state belongs to the bundle that
        // DownloadAndCacheModel started.
        return AppAssetBundleManager.GetDownloadStatus("Model/" + asset_type.ToString() + "/" + path);
    }

    // ファイル名取得
    private static string GetFileName(string path)
    {
        // A path without '/' is returned whole, and a path ending in '/' gives an empty name.
        string[] split_text = path.Split('/');

        return split_text[split_text.Length - 1];
    }
}

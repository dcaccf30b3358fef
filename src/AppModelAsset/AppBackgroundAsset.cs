/*
 * Wraps model download and lookup for the BG asset type, and separately downloads the sky dome
 * bundle that matches a time zone. DayTime, Twilight and Night map to sky_00, sky_01 and sky_02,
 * in both the download path and the name lookup.
 */
using UnityEngine;

public class AppBackgroundAsset
{
    public AppBackgroundAsset() { }

    // 背景ダウンロード
    public static long DownloadAndCacheBG(string name, AppAssetBundleLoader.EndDownloadDelegate callback)
    {
        // Uses the overload without show_progress, so the progress setting is whatever that
        // overload passes on.
        return AppModelAsset.DownloadAndCacheModel(eModelAssetType.BG, name, callback);
    }

    // 背景取得
    public static AppModelAssetData GetBG(string name)
    {
        return AppModelAsset.GetModel(eModelAssetType.BG, name);
    }

    // 空ドームダウンロード
    public static long DownloadSkyDome(eTimeZone time_zone, AppAssetBundleLoader.EndDownloadDelegate callback)
    {
        // Progress display is off. The wrapper clears the captured callback after its first call,
        // so the caller's delegate runs at most once.
        return AppAssetBundleManager.StartDownloadAndCache("Model/BG/" + GetSkyDomePath(time_zone), false, delegate(AssetBundle bundle)
        {
            if (callback != null)
            {
                callback(bundle);
                callback = null;
            }
        });
    }

    // 空ドームのパス取得
    private static string GetSkyDomePath(eTimeZone time_zone)
    {
        string path = "SkyDome/";

        // Any other time zone value leaves the path as just "SkyDome/" with no file name appended.
        switch (time_zone)
        {
            case eTimeZone.DayTime:
                path += "sky_00";
                break;

            case eTimeZone.Twilight:
                path += "sky_01";
                break;

            case eTimeZone.Night:
                path += "sky_02";
                break;
        }

        return path;
    }

    // 時間帯から空ドームの名を取得
    public static string GetSkyDomename(eTimeZone time_zone)
    {
        switch (time_zone)
        {
            case eTimeZone.DayTime:
                return "sky_00";

            case eTimeZone.Twilight:
                return "sky_01";

            case eTimeZone.Night:
                return "sky_02";

            default: break;

        }

        // Time zones outside the three cases give an empty name.
        return string.Empty;
    }
}

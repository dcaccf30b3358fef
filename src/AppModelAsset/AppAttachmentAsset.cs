/*
 * Downloads attachment model bundles through AppModelAsset and wraps an already loaded bundle in
 * AttachmentData. AttachmentData reads the bundle's main asset as the setting, loads each prefab
 * it lists once, and loads three time-of-day material color assets. GetAttachment returns null
 * until the bundle is loaded, so DownloadAttachment has to finish first. Both methods resolve to
 * the same "Model/Attachment/" + name address, because the download path is built from the enum
 * name Attachment.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppAttachmentAsset
{
    private const string BASE_PATH = "Attachment/";

    public AppAttachmentAsset() { }

    // アタッチメントダウンロード
    public static long DownloadAttachment(string name)
    {
        // Progress display is off and no completion callback is passed; the long from
        // StartDownloadAndCache is passed through unchanged.
        return AppModelAsset.DownloadAndCacheModel(eModelAssetType.Attachment, name, false, null);
    }

    // アタッチメント取得
    public static AttachmentData GetAttachment(string name)
    {
	    AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("Model/" + BASE_PATH + name);

        // Unity's object truth test is false for a null or destroyed bundle, which gives the null
        // result below.
        if (bundle)
        {
            return new AttachmentData(bundle);
        }

        return null;
    }

    public class AttachmentData
    {
        public AppAttachmentSO SETTING; // アタッチメント管理情報
        public GameObject[] PREFAB; // アタッチメントアセット
        public Dictionary<eTimeZone, AppMaterialColorsSO> TIMEZONE; // 時間帯別マテリアル色情報

        public AttachmentData(AssetBundle asset_bundle)
        {
            // When the main asset is not an AppAttachmentSO, the cast yields null, and PREFAB and
            // TIMEZONE are left null.
            SETTING = asset_bundle.mainAsset as AppAttachmentSO;

            if (SETTING)
            {
                // アタッチメント取得
                List<GameObject> prefabs = new List<GameObject>();
                foreach (AppAttachmentSO.Param param in SETTING.param)
                {
                    GameObject work = asset_bundle.Load(param.Name) as GameObject;
                    // Several params may name the same asset; the reference check keeps one copy,
                    // and a failed load adds a single null.
                    if (!prefabs.Contains(work))
                    {
                        prefabs.Add(work);
                    }
                }
                PREFAB = prefabs.ToArray();

                // 時間帯別マテリアル色情報取得
                TIMEZONE = new Dictionary<eTimeZone, AppMaterialColorsSO>();
                // Each key is always added, even when that asset is missing and the value is null.
                TIMEZONE.Add(eTimeZone.DayTime, asset_bundle.Load("DayTime") as AppMaterialColorsSO);
                TIMEZONE.Add(eTimeZone.Twilight, asset_bundle.Load("Twilight") as AppMaterialColorsSO);
                TIMEZONE.Add(eTimeZone.Night, asset_bundle.Load("Night") as AppMaterialColorsSO);
            }
        }
    }
}

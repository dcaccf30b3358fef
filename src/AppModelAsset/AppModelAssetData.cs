/*
 * Collects what a model bundle provides. That is a text setting and face textures only when the
 * main asset is a TextAsset, the prefab found by name, three time-of-day color assets, and a
 * default idling animation name read from a text asset. The second constructor builds the same
 * shape from objects that are already loaded, leaving SETTING_TEXT and FACE_TEXTURES null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppModelAssetData
{
    public TextAsset SETTING_TEXT;								// 管理情報
    public GameObject PREFAB;										// アセット
    public Dictionary<eTimeZone, AppMaterialColorsSO> TIMEZONE;	// マテリアルカラー情報
    public string DEFAULT_IDLING;									// デフォルトアニメーション名
    public Texture2D[] FACE_TEXTURES; //フェイス切り替え用テクスチャー

    public AppModelAssetData(AssetBundle asset_bundle, string prefab_name)
    {
        // 管理情報クラス取得
        if (asset_bundle.mainAsset is TextAsset)
        {
            SETTING_TEXT = asset_bundle.mainAsset as TextAsset;
            // Face textures are looked up only when setting text exists; otherwise both fields are
            // null.
            FACE_TEXTURES = AppAssetPrefabSetting.GetFaceTexture(asset_bundle, SETTING_TEXT);
        }
        else
        {
            SETTING_TEXT = null;
            FACE_TEXTURES = null;
        }

        // プレハブ取得
        PREFAB = asset_bundle.Load(prefab_name) as GameObject;

        // マテリアル色情報クラス取得
        TIMEZONE = new Dictionary<eTimeZone, AppMaterialColorsSO>();
        // All three keys are always present, with null values for missing assets, so lookups by
        // time zone never miss a key.
        TIMEZONE.Add(eTimeZone.DayTime, asset_bundle.Load("DayTime") as AppMaterialColorsSO);
        TIMEZONE.Add(eTimeZone.Twilight, asset_bundle.Load("Twilight") as AppMaterialColorsSO);
        TIMEZONE.Add(eTimeZone.Night, asset_bundle.Load("Night") as AppMaterialColorsSO);

        // デフォルトアニメーション取得
        TextAsset idling_asset = asset_bundle.Load("IdlingName") as TextAsset;
        // Without an "IdlingName" asset, DEFAULT_IDLING stays null. Trim strips surrounding
        // whitespace and line breaks from the text.
        if (idling_asset)
        {
            DEFAULT_IDLING = idling_asset.text.Trim();
        }
    }

    // コンストラクタ
    public AppModelAssetData(GameObject prefab, string idling, AppMaterialColorsSO daytime, AppMaterialColorsSO twilight, AppMaterialColorsSO night)
    {
        // This path never sets SETTING_TEXT or FACE_TEXTURES, so they keep their default null.
        PREFAB = prefab;
        DEFAULT_IDLING = idling;
        TIMEZONE = new Dictionary<eTimeZone, AppMaterialColorsSO>();
        TIMEZONE.Add(eTimeZone.DayTime, daytime);
        TIMEZONE.Add(eTimeZone.Twilight, twilight);
        TIMEZONE.Add(eTimeZone.Night, night);
    }
}

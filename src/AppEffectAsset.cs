/*
 * Effect bundles are cached at "Effect/<name>". GetEffect reads an AppEntityEffectData named after
 * the bundle plus "Setting", loads the prefab and the clip that setting names, and packs them into
 * an EffectAssetData. Life, attach target and billboard target come from the setting; the other
 * fields get fixed defaults.
 */
using UnityEngine;

public class AppEffectAsset
{
    /// <summary>
    /// Public data holder filled by GetEffect: the prefab, the optional clip, and playback,
    /// transform and lifetime settings.
    /// </summary>
    public class EffectAssetData
    {
        public eEffectAssetType Type;
        public GameObject Prefab;
        public AnimationClip Clip;
        public int Priority;
        public int PauseLevel;
        public aeSpeedRate.eType SpeedRate;
        public float PlaySpeed;
        public Vector3 Position;
        public Vector3 Angle;
        public Vector3 Scale;
        public float Life;
        public string AttachTarget;
        public bool IsAttach;
        public string BillboardTarget;
        public bool AutoDelete;
    }
	public static long DownloadEffect(string name)
	{
		return AppAssetBundleManager.StartDownloadAndCache("Effect/" + name, null);
	}
    public static EffectAssetData GetEffect(AssetBundle bundle)
    {
        if (bundle)
        {
            string setting_name = bundle.name + "Setting";
            // The setting asset's name is derived from the bundle's own name, so each effect
            // bundle carries one setting.
            Object tmp = bundle.Load(setting_name);
            if (tmp is AppEntityEffectData)
            {
                AppEntityEffectData entity = tmp as AppEntityEffectData;
                AppEntityEffectData.EffectData setting1 = entity.Data;
                if (setting1 != null)
                {
                    Object prefab = bundle.Load(setting1.PrefabName);
                    // A missing prefab yields null; a missing clip only leaves Clip null.
                    if (prefab)
                    {
                        EffectAssetData setting2 = new EffectAssetData();
                        setting2.Type = setting1.Type;
                        setting2.Prefab = prefab as GameObject;
                        Object clip = bundle.Load(setting1.AnimationName);
                        if (clip) setting2.Clip = clip as AnimationClip;
                        // Defaults: priority and pause level 0, speed type Anything at speed 1,
                        // zero position and angle, unit scale, attached and auto-deleted.
                        setting2.Priority = 0;
                        setting2.PauseLevel = 0;
                        setting2.SpeedRate = aeSpeedRate.eType.Anything;
                        setting2.PlaySpeed = 1f;
                        setting2.Position = Vector3.zero;
                        setting2.Angle = Vector3.zero;
                        setting2.Scale = Vector3.one;
                        setting2.Life = setting1.Life;
                        setting2.AttachTarget = setting1.AttachTarget;
                        setting2.IsAttach = true;
                        setting2.BillboardTarget = setting1.BillboardTarget;
                        setting2.AutoDelete = true;
                        return setting2;
                    }
                }
            }
        }
        return null;
    }

    // エフェクト取得
    public static EffectAssetData GetEffect(string name)
    {
        // A bundle that is not loaded gives null here, which the overload turns into a null
        // result.
        AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("Effect/" + name);
        return GetEffect(bundle);
    }
}

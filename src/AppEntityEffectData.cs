/*
 * Unity asset wrapping one EffectData record: prefab and animation clip names, asset type, life,
 * and attach and billboard target names.
 */
using UnityEngine;

// エフェクトの設定（Effect/<名前> の "<名前>Setting"）
public class AppEntityEffectData : ScriptableObject
{
    [System.Serializable]
    public class EffectData
    {
        public string PrefabName;       // プレハブ名
        public eEffectAssetType Type;
        public string AnimationName;    // アニメーションクリップ名
        public float Life;
        public string AttachTarget;
        public string BillboardTarget;
    }

    public EffectData Data = new EffectData();
}

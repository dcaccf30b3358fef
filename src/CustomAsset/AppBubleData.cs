using UnityEngine;
//*****************************************************
/// <summary>
/// 弾のバブルの設定データ
/// </summary>
//*****************************************************
public class AppBubleData : ScriptableObject
{
    public static string RESOURCE_PATH = "Assets/Resources/";
    public static string SAVE_PATH = "Data/Buble/Setting";
    public static string BUBLE_NAME = "3D/Water/WaterBall";
    public Param m_Param;

    #region Enumunate
    /// <summary>
    /// バブルの投げ方
    /// </summary>
    public enum eTHROU_MODE
    {
        DIRECT_TO_TAP_POINT = 0, //タップした場所に投げる
        DIRECT_FROM_TAP_POINT = 1, // カメラからタップした場所に向けて
        /// <summary>
        /// AppBaseBuble.Initialize attaches no model or joint in this mode.
        /// </summary>
        MACHINE_GUN = 2, // 機関銃のように投げる
        TOTALY_ATTACK = 3,
    }

    public enum eBUBLE_TYPE
    {
        DYNAMIC_BUBLE = 0,
        DIRECT_BUBLE,
        ALL,
    }

    #endregion

    /// <summary>
    /// BOUND_SCALE sets the collider radius (0.5 × BOUND_SCALE). BASE_SCALE is where throw growth
    /// starts. m_FirstPositionDistance is both the stand-by distance from the camera and the drag
    /// depth. m_JointPowerMax caps joint speed, and m_PullValue multiplies each drag step.
    /// </summary>
    [System.Serializable]
    public class Param
    {
        /// <summary>
        /// データの名前
        /// </summary>
        public string m_SettingName = "BubleManagerData";
        /// <summary>
        /// バブルの最大数
        /// </summary>
        public int m_MaxBubleNum = 1;
        /// <summary>
        /// 最初におくポジション
        /// </summary>
        public float m_FirstPositionDistance;
        /// <summary>
        /// AppBubleの投げ方
        /// </summary>
        public eTHROU_MODE m_ThrowMode;
        /// <summary>
        /// 投げる角度
        /// </summary>
        public float m_ThrowAngle;
        /// <summary>
        /// 曲線の調整
        /// </summary>
        public float ADJUST_CURVE_POWER = 0.5f;
        /// <summary>
        /// コンボパワー増加用
        /// </summary>
        public int COMBO_POWER = 10;
        /// <summary>
        /// 投げる力
        /// </summary>
        public float m_ThrowPower = 100.0f;
        /// <summary>
        /// バイトの持ち方をずらす
        /// </summary>
        public Vector3 m_PutPositionDifference;
        /// <summary>
        /// バブルのmのジョイント 
        /// </summary>
        public float m_JointPowerMax = 1f;
        /// <summary>
        /// ドラッグキャッチの力
        /// </summary>
        public float m_DragPower = 100f;
        /// <summary>
        /// プルの強さ
        /// </summary>
        public float m_PullValue = 30f;
        /// <summary>
        /// 打った際にバブルが膨張する場合
        /// </summary>
        public bool m_IsBigger = true;

        public bool m_use_gravity = true;
        /// <summary>
        /// 打つ時のバブルの大きさ
        /// </summary>
        public float BASE_SCALE = 1f;
        /// <summary>
        /// 必殺技を打つ時の大きさ
        /// </summary>
        public float CRITICAL_SCALE = 1f;
        /// <summary>
        /// 出現する場所の制限
        /// </summary>
        public float BOUND_SCALE = 0.5f;

        public string SHOOT_SE_NAME;
        public aeEffectFileName.eList EFFECT_NAME;
    }
}

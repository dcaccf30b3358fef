/*
 * Serialized base data for one character type: a status block, plus lists of possession
 * attachments, body and hair models, head-look settings and swing colliders. The nested classes
 * hold only names and numbers; HeadLookData and BendingData carry the same values that
 * AppHeadLookController takes, but name each bone as a string instead of a Transform.
 */
using UnityEngine;
using System.Collections.Generic;

// キャラクターの基本データ（マスターのアセットバンドル Master/Character/<タイプ> の "BaseData"）
public class AppEntityCharacterBaseData : ScriptableObject
{
    // モデルの種類
    public enum eModelType
    {
        Body,   // ボディ
        Hair,   // 髪
    }

    [System.Serializable]
    public class StatusData
    {
        public int MaxHp;
        public float MinIdleTime;
        public float MaxIdleTime;
        public float MinBlinkTime;
        public float MaxBlinkTime;
    }

    [System.Serializable]
    public class PossessionData
    {
        public string PossessionType;
        public string AttachmentName;
    }

    [System.Serializable]
    public class ModelData
    {
        public eModelType ModelType;
        public string ModelName;
    }

    [System.Serializable]
    public class BendingData
    {
        /// <summary>
        /// AppHeadLookController walks a chain from the last bone up through its parents to the
        /// first, so the first bone is expected to be an ancestor of the last.
        /// </summary>
        public string FirstTransform;
        public string LastTransform;
        public float MaxAngleDifference;
        public float MaxBendingAngle;
    }

    [System.Serializable]
    public class HeadLookData
    {
        public string HeadJoint;
        public List<BendingData> BendingData = new List<BendingData>();
        /// <summary>
        /// Names of bones that keep their world rotation while the chains bend.
        /// </summary>
        public List<string> FreezeJoints = new List<string>();
    }

    [System.Serializable]
    public class SwingColliderData
    {
        public string TargetObject;
        public Vector3 Point;
        public float Size;
    }

    // ステータス
    public StatusData Status = new StatusData();
    // 憑依リスト
    public List<PossessionData> PossessionList = new List<PossessionData>();
    // ボディ、髪のモデルリスト
    public List<ModelData> ModelList = new List<ModelData>();
    // 顔の挙動
    public HeadLookData HeadLook = new HeadLookData();
    // 胸の挙動
    public List<SwingColliderData> SwingCollider = new List<SwingColliderData>();
}

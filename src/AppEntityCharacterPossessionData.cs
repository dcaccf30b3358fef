/*
 * Holds, as a Unity ScriptableObject asset, a character's motion, hit-place, condition, voice,
 * lip-sync and game-over settings as serializable lists. Entries are keyed mainly by motion name,
 * and voice entries hold several voice names. Every list is created empty when the object is
 * constructed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppEntityCharacterPossessionData : ScriptableObject
{
    [System.Serializable]
    public class MotionData
    {
        public string MotionName;
        public float ExitTime;
        public float BlendValue;
        public string FaceName;
        /// <summary>
        /// One entry per motion: its exit time, blend value, facial expression name and motion
        /// type.
        /// </summary>
        public AppCharacterModel.eMotionType MotionType;
    }

    [System.Serializable]
    public class HitPlaceData
    {
        public string MotionName;
        public AppCharacterModel.eHitPlace HitPlace;
    }

    [System.Serializable]
    public class ConditionMotionData
    {
        public string MotionName;
        /// <summary>
        /// Pairs a motion name with a condition range bounded by ConditionMin and ConditionMax.
        /// </summary>
        public float ConditionMax;
        public float ConditionMin;
    }

    [System.Serializable]
    public class VoiceData
    {
        public string MotionName;
        public List<string> VoiceNames = new List<string>();
    }

    [System.Serializable]
    public class ConditionVoiceData
    {
        /// <summary>
        /// Combines a conditional motion with voice names; WaveMotionList and DamageDataList both
        /// use this type.
        /// </summary>
        public ConditionMotionData MotionData = new ConditionMotionData();
        public List<string> VoiceNames = new List<string>();
    }

    [System.Serializable]
    public class LipSyncData
    {
        public string VoiceName;
        public float LipSyncSpeed;
    }
    
    [System.Serializable]
    public class GameOverData 
    {
        /// <summary>
        /// Ties a game-over type to a motion and the voices played with it.
        /// </summary>
        public AppCharacter.eGameOverType Type;
        public string MotionName;
        public List<string> VoiceNames = new List<string>();
    }

    // 各動作データリスト
    public List<MotionData> MotionList = new List<MotionData>();
    public List<HitPlaceData> HitPlaceList = new List<HitPlaceData>();
    public List<ConditionVoiceData> WaveMotionList = new List<ConditionVoiceData>();
    public List<ConditionMotionData> WinMotionList = new List<ConditionMotionData>();
    public List<VoiceData> VoiceList = new List<VoiceData>();
    public List<ConditionVoiceData> DamageDataList = new List<ConditionVoiceData>();
    public List<LipSyncData> LipSyncList = new List<LipSyncData>();
    public List<GameOverData> GameOverDataList = new List<GameOverData>();
}

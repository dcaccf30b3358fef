/*
 * Timeline asset: each SequenceData entry fires at its Time on the object named by its Key/Name
 * pair, and its Type tells which of Active, Clip, LocalSEType or AssetSEName the entry uses.
 * ObjectNameList and SequenceTimeList are stored beside the entries.
 */
using UnityEngine;
using System.Collections.Generic;

// タイムラインアニメーションのシーケンスデータ
public class AppEntityAnimationSequence : ScriptableObject
{
	// データの種類
	public enum eDataType
	{
		Active,		// アクティブの切り替え
		Clip,		// アニメーションの再生
		LocalSE,	// SE の再生
		AssetSE,	// アセットの SE の再生
	}

	// キーとオブジェクト名
	[System.Serializable]
	public class ObjectName
	{
		public string Key;
		public string Name;
	}

	[System.Serializable]
	public class SequenceData
	{
		public ObjectName Name = new ObjectName();
		public float Time;
		public eDataType Type;
		public bool Active;
		public AnimationClip Clip;
		public aeSoundFileName.eList LocalSEType;
		public string AssetSEName;
	}

	public List<SequenceData> SequenceDataList = new List<SequenceData>();
	public List<ObjectName> ObjectNameList = new List<ObjectName>();
	public List<float> SequenceTimeList = new List<float>();
}

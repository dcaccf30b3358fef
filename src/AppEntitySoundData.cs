/*
 * Unity asset wrapping one SoundData record: clip name, asset type, integer volume, loop flag,
 * pitch range, pan and pose start and end times.
 */
using UnityEngine;

// サウンドの設定（Sound/<種類>/<バンドル名> の "<名前>Setting"）
public class AppEntitySoundData : ScriptableObject
{
	[System.Serializable]
	public class SoundData
	{
		public string Name;		// オーディオクリップ名
		public eSoundAssetType Type;
		public int Volume;
		public bool Loop;
		public float MinPitch;
		public float MaxPitch;
		public float Pan;
		public float PoseStartTime;
		public float PoseEndTime;
	}

	public SoundData Data = new SoundData();
}

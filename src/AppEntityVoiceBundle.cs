/*
 * Unity asset listing VoiceBundle rules, each pairing a name fragment found in voice names with a
 * bundle type.
 */
using UnityEngine;
using System.Collections.Generic;

// ボイスのバンドルのまとめ方（Sound/Voice/VoiceBundle のメインアセット）
public class AppEntityVoiceBundle : ScriptableObject
{
	[System.Serializable]
	public class VoiceBundle
	{
		public string Naming;	// ボイス名に含まれる名前
		public AppSoundAsset.eVoiceBundleType BundleType;
	}

	public List<VoiceBundle> Data = new List<VoiceBundle>();
}

/*
 * Sound bundles are cached at "Sound/<type>/<bundle name>", where the bundle name comes from the
 * voice bundle table. DownloadVoiceBundle must complete before DownloadAndCacheSound, GetSound or
 * GetBundleName run, since GetBundleName reads that table without a null check. GetSoundData reads
 * a "<name>Setting" entry and copies its fields, plus the clip it names, into SoundAssetData.
 */
using UnityEngine;

public class AppSoundAsset
{
	/// <summary>
	/// How a matched table entry forms a bundle name: All uses the entry's Naming alone; NextWord
	/// appends the next underscore word of the sound name.
	/// </summary>
	public enum eVoiceBundleType : int
	{
		All = 0,
		NextWord
	}

	public class SoundAssetData
	{
		public AudioClip Clip;
		public eSoundAssetType Type;
		public int Volume;
		public bool Loop;
		public float MinPitch;
		public float MaxPitch;
		public float Pan;
		public float PoseStartTime;
		public float PoseEndTime;
	}

	private static AppEntityVoiceBundle m_voice_bundle_data = null;
	public static void DownloadVoiceBundle(System.Action callback)
	{
		if (m_voice_bundle_data == null) {
			// The table is stored only when the download callback runs, so calls made while it is
			// still downloading start another download.
			AppAssetBundleManager.StartDownload("Sound/Voice/VoiceBundle", false, delegate(AssetBundle bundle) {
				AppEntityVoiceBundle data = bundle.mainAsset as AppEntityVoiceBundle;
				// A copy is kept in the static field and reused by later calls, which only invoke
				// the callback.
				m_voice_bundle_data = aeGameObject.Copy (data);

				if (callback != null) {
					callback();
				}
			});
		} else {
			if (callback != null) {
				callback();
			}
		}
	}

	public static void DownloadAndCacheSound(
		eSoundAssetType type,
		string name,
		AppAssetBundleLoader.EndDownloadDelegate callback = null
	){
		AppAssetBundleManager.StartDownloadAndCache("Sound/" + type.ToString() + "/" + GetBundleName(name), callback);
	}

	public static SoundAssetData GetSound(
		eSoundAssetType type,
		string name
	) {
		AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("Sound/" + type.ToString() + "/" + GetBundleName(name));
		if (bundle) {
			return GetSoundData(bundle, name);
		}
		return null;
	}

	public static SoundAssetData GetSoundData(AssetBundle bundle, string name)
	{
		string setting_name = name + "Setting";
		Object tmp = bundle.Load(setting_name);
		if (tmp && tmp is AppEntitySoundData)
		{
			AppEntitySoundData entity = tmp as AppEntitySoundData;
			AppEntitySoundData.SoundData data = entity.Data;

			// Null when the setting is missing, has no data, or its clip asset does not load.
			if (data != null && bundle.Load(data.Name))
			{
				SoundAssetData result = new SoundAssetData ();
				result.Clip = bundle.Load (data.Name) as AudioClip;
				result.Type = data.Type;
				result.Volume = data.Volume;
				result.Loop = data.Loop;
				result.MinPitch = data.MinPitch;
				result.MaxPitch = data.MaxPitch;
				result.Pan = data.Pan;
				result.PoseStartTime = data.PoseStartTime;
				result.PoseEndTime = data.PoseEndTime;
				return result;
			}
		}
		return null;
	}

	public static string GetBundleName(string name)
	{
		for (int i = 0; i < m_voice_bundle_data.Data.Count; i++) {
			AppEntityVoiceBundle.VoiceBundle setting = m_voice_bundle_data.Data[i];
			// The first table entry whose Naming occurs anywhere in the name wins, so table order
			// matters.
			if (name.IndexOf(setting.Naming) >= 0) {
				switch (setting.BundleType) {
				case eVoiceBundleType.All:
					return setting.Naming;
				case eVoiceBundleType.NextWord:
					// E.g. Naming "vo_chara" has 2 parts, so name "vo_chara_01_hi" takes part 2,
					// "01", giving "vo_chara_01".
					string last_str = (name.Split('_'))[(setting.Naming.Split('_')).Length];
					return setting.Naming +"_"+ last_str;
				}
			}
		}
		// A name that matches no entry is used as its own bundle name.
		return name;
	}
}

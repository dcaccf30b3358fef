using UnityEngine;

public class AppAnimationAsset
{
	public static long DownloadAndCacheAnimation(
		eAnimationAssetType asset_type,
		string file_type,
		string file_name,
		AppAssetBundleLoader.EndDownloadDelegate callback = null
	) {
		// Progress display defaults to on for this overload.
		return DownloadAndCacheAnimation(asset_type, file_type, file_name, true, callback);
	}
	public static long DownloadAndCacheAnimation(
		eAnimationAssetType asset_type,
		string file_type,
		string file_name,
		bool show_progress,
		AppAssetBundleLoader.EndDownloadDelegate callback
	) {
		if (file_type == "Character") {
			file_name = GetBundleName(asset_type.ToString(), file_name);
		}
		return AppAssetBundleManager.StartDownloadAndCache("AnimationClip/" + asset_type.ToString() + "/" + file_type + "/" + file_name, show_progress, callback);
	}
	public static AnimationClip GetAnimation(
		eAnimationAssetType asset_type,
		string file_type,
		string file_name
	) {
		if (file_type == "Character") {
			AssetBundle bundle = AppAssetBundleManager.GetAssetBundle("AnimationClip/" + asset_type.ToString() + "/" + file_type + "/" + GetBundleName(asset_type.ToString(), file_name));
			// A character bundle may hold several clips, so the clip is loaded by name; a missing
			// bundle or a non-clip asset gives null.
			if (bundle && bundle.Load (file_name) is AnimationClip) {
				return bundle.Load (file_name) as AnimationClip;
			}
			return null;
		}
		AssetBundle bundle01 = AppAssetBundleManager.GetAssetBundle("AnimationClip/" + asset_type.ToString() + "/" + file_type + "/" + file_name);
		if (bundle01 && bundle01.mainAsset is AnimationClip) {
			return bundle01.mainAsset as AnimationClip;
		}
		return null;
	}

	public static string GetBundleName(string motion_type, string name)
	{
		string[] strTmp = name.Split('_');
		int tmp_id = 0;
		// Expects the first underscore part to be one letter followed by an id, and a third part
		// holding a level; e.g. "C12_x_250" gives id 12 and level 250.
		if (int.TryParse (strTmp [0].Remove (0, 1), out tmp_id)) {
			int tmp_level = 0;
			if (int.TryParse (strTmp [2], out tmp_level)) {
				// Integer division rounds the level down to a multiple of 100: 250 becomes 200, so
				// "C12_x_250" with "Body" yields "C12_MOT_200".
				tmp_level /= 100;
				tmp_level *= 100;
			} else {
				// A non-numeric level drops the level suffix; motion types other than Body and
				// Face add no "_MOT" part.
				tmp_level = -1;
			}

			string new_name = "C" + tmp_id.ToString();
			switch (motion_type) {
			case "Body": new_name += "_MOT"; break;
			case "Face": new_name += "_MOT_Face"; break;
			}
			if (tmp_level != -1) {
				new_name = new_name + "_" + tmp_level.ToString();
			}

			return new_name;
		}
		// An id that is not an integer yields an empty bundle name.
		return string.Empty;
	}
}

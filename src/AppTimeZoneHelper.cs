/*
 * Applies time-zone appearance. SetToneCurve configures a ToneCurve on the camera from the tone
 * asset entry for the given zone, or turns the effect off. GetMaterialColorData loads the material
 * colour asset for a platform, zone and prefab, which AppTimeZoneModel then applies.
 */
using UnityEngine;

public class AppTimeZoneHelper
{
	// ディレクトリパス	
	private const string TONE_CURVE_DATA_PATH = "Dummy_resources/Camera/ToneData";

	// 時間帯材質色格納ファイル
	private const string TIME_ZONE_PATH = "Model/TimeZone/";

	//=========================================================================
	///@brief    トーンカーブ設定
	///@param	camera_object	カメラのゲームオブジェクト
	//=========================================================================
	public static void SetToneCurve(eTimeZone time_zone, GameObject camera_object)
	{
		// If the tone asset is missing, any ToneCurve already on the camera is disabled instead of
		// configured.
		AppToneSO tone_data = aeResource.Load<AppToneSO>(TONE_CURVE_DATA_PATH);
		if(tone_data)
		{
			ToneCurve tone = camera_object.GetComponent<ToneCurve>();

			// トーンカーブ設定がない場合はこぽしてつける
			if(!tone)
			{
				// The component is added on first use, so later calls reuse it.
				tone = camera_object.AddComponent<ToneCurve>();
			}

			bool isToneActived = false;

			// 時間帯の設定
			for(int i = 0; i < tone_data.param.Count; i++)
			{
				AppToneSO.Param param = tone_data.param[i];

				// Every entry for the zone is copied, so if several match, the last one wins.
				if(param.TimeZone == time_zone)
				{
					tone.saturation = param.Saturation;

					tone.m_ColorCurve.red = param.ColorCurveRed;
					tone.m_ColorCurve.green = param.ColorCurveGreen;
					tone.m_ColorCurve.blue = param.ColorCurveBlue;

					tone.m_UseDepth = param.UseDepth;

					tone.m_DepthCurve.z = param.DepthCurveZ;

					tone.m_DepthCurve.red = param.DepthCurveRed;
					tone.m_DepthCurve.green = param.DepthCurveGreen;
					tone.m_DepthCurve.blue = param.DepthCurveBlue;

					tone.m_UseSelectiveCollection = param.UseSelectiveCollection;

					tone.m_SelectiveKeyColor = param.SelectiveKeyColor;
					tone.m_SelectiveTargetColor = param.SelectiveTargetColor;

					isToneActived = true;
				}
			}

			// Parameters are applied and the effect enabled only when an entry matched; otherwise
			// it is disabled.
			if(isToneActived)
			{
				// 設定の反映
				tone.UpdateParameters();
				tone.enabled = true;
			}
			else
			{
				tone.enabled = false;
			}
		}
		else
		{
			ToneCurve tone = camera_object.GetComponent<ToneCurve>();

			// トーンカーブ設定がある場合は無効にする
			if(tone)
			{
				tone.enabled = false;
			}
		}
	}

	//=========================================================================
	///@brief	パスを取得
	///@param[in] 	prefab_name	プレハブの名前
	///@retval		パス
	//=========================================================================
	private static string GetLocalTimeZonePath(eTimeZone time_zone, string prefab_name)
	{
		// With a platform folder P, zone Z and prefab N, the loaded path is P/Model/TimeZone/Z/N.
		return TIME_ZONE_PATH + time_zone.ToString() + '/' + prefab_name;
	}

	//=========================================================================
	///@brief	マテリアル色データの取得
	//=========================================================================

	public static AppMaterialColorsSO GetMaterialColorData(string plat_form, eTimeZone time_zone, string prefab_name)
	{
		var path = GetLocalTimeZonePath(time_zone, prefab_name);
		return aeResource.Load<AppMaterialColorsSO>(plat_form + "/" + path);
	}
}

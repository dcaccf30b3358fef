/*
 * Equipment model that is parented to a given bone with local position, angle and scale, and that
 * keeps the model data's per-time-zone material colors so SetTimeZone can apply one entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 装備品
/// </summary>
public class AppAttachmentModel : AppWetModel
{	
	public Dictionary<eTimeZone, AppMaterialColorsSO> m_time_zone;
	
	public AppAttachmentModel()
	{
	}

	/// <summary>
	/// アタッチメントの生成
	/// </summary>
	/// <param name="model_data">モデルデータ</param>
	/// <param name="bone">指定骨</param>
	/// <param name="local_pos">ローカル位置</param>
	/// <param name="local_angle">ローカル角度</param>
	/// <param name="local_scale">ローカルスケール</param>
	public void SetAttachmentData( AppModelAssetData model_data, Transform bone, Vector3 local_pos, Vector3 local_angle, Vector3 local_scale )
	{
		// トランスフォーム
		m_game_object.transform.parent = bone;
		// Set after parenting, so these values are relative to the bone.
		m_game_object.transform.localPosition = local_pos;
		m_game_object.transform.localEulerAngles = local_angle;
		m_game_object.transform.localScale = local_scale;
		
		m_time_zone = model_data.TIMEZONE;
	}
	
	public void SetTimeZone(eTimeZone time_zone)
	{
		// The Dictionary indexer throws KeyNotFoundException for a time zone missing from the
		// data.
		this.SetTimeZoneData(m_time_zone[time_zone]);
	}
}

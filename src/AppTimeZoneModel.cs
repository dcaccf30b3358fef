/*
 * Tints the model's materials for a time of day by matching material names against a colour asset
 * and setting _MainColor.
 */
using UnityEngine;

public class AppTimeZoneModel : AppFaceAnimationModel
{
	//=========================================================================
	///@brief	時間帯によって変化するデータを設定
	//=========================================================================
	
	public void SetTimeZoneData(AppMaterialColorsSO color_data)
	{
		if(!color_data)
			return;

		for(int r_id = 0; r_id < m_render_objects.Length; r_id++)
		{
			for(int m_id = 0; m_id < color_data.param.Count; m_id++)
			{
				var materials = m_render_objects[r_id].renderer.materials;
				for(int i = 0; i < materials.Length; i++)
				{
					string material_name = materials[i].name;
					// Instanced materials carry a " (Instance)" suffix. It is cut at its last
					// occurrence and the material is renamed, so later comparisons match the asset
					// names.
					if(material_name.IndexOf(" (Instance)") >= 0)
						materials[i].name = material_name.Remove(material_name.LastIndexOf(" (Instance)"));

					if(materials[i].name == color_data.param[m_id].Name)
					{
						// Only RGB comes from the asset; alpha keeps the material's current value,
						// so fades set by SetMaterialAlpha survive.
						Color color = new Color(color_data.param[m_id].Red, color_data.param[m_id].Green, color_data.param[m_id].Blue, 
							materials[i].GetColor("_MainColor").a);

						// 色の設定
						m_render_objects[r_id].renderer.materials[i].SetColor("_MainColor", color);
					}
				}
			}
		}
	}
}

using UnityEngine;

public class AppShadowModel : AppTimeZoneModel 
{
	// 影の高さ 地面ギリギリに置くと以下のエラーが出るので少しだけ浮かす
	//MaterialPropertyBlock::SetPropertyList must have same number of components for colors! (variable length 3, block length 4)
	const float SHADOW_HEIGHT = 0.1f;

	//=========================================================================
	///@brief	マージ
	//=========================================================================
	
	public void Marge(Transform character)
	{
		// The offset is local, 0.1 units above the character's origin.
		SetParent(character);

		// 影だけが地面ギリギリだと描画が気持ち悪くなるので少しだけ浮かす
		m_game_object.transform.localPosition = Vector3.up * SHADOW_HEIGHT;
	}
}

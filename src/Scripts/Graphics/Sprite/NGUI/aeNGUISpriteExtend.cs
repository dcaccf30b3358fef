using UnityEngine;
/// @class aeNGUISpriteExtend
/// @brief NGUIコード拡張：aeNGUISprite用
/// 
/// NGUIでスプライトを使うためだけのクラス
///
public class aeNGUISpriteExtend : UISprite
{

	/// <summary>
	/// Adds no members. It is a separate component type derived from UISprite.
	/// </summary>
	public aeNGUISpriteExtend()
	{
	}


}

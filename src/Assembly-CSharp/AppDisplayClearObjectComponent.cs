/*
 * Draws black bars over the screen areas left and right of the viewport rect during OnGUI,
 * stretching a 1x1 black texture over each bar.
 */
using UnityEngine;
using aeUnityEngine;

public class AppDisplayClearObjectComponent : aeMonoBehaviourBase
{
	Texture2D m_texture = null;

	Rect m_right_rect;
	Rect m_left_rect;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		Rect res_rect = aeViewPort.GetViewPortRect();

		// A viewport covering the whole screen needs no bars, so the component disables itself and
		// OnGUI is not called.
		if (res_rect.width == 1.0f && res_rect.height == 1.0f) {
			enabled = false;
			return;
		}

		m_left_rect = new Rect(0, 0, res_rect.x * aeScreen.GetWidth(), res_rect.height * aeScreen.GetHeight());
		// The right bar starts at the viewport's right edge and reuses the left margin's width.
		// For example, x 0.1 and width 0.8 on a 1000 pixel wide screen give bars over 0 to 100 and
		// 900 to 1000.
		m_right_rect = new Rect((res_rect.x + res_rect.width) * aeScreen.GetWidth(), 0, res_rect.x * aeScreen.GetWidth(), res_rect.height * aeScreen.GetHeight());

		m_texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		m_texture.SetPixel(0, 0, Color.black);
		m_texture.Compress(true);
		m_texture.Apply();
	}

	/// <summary>
	/// GUIの描画
	/// </summary>
	protected void OnGUI()
	{
		GUI.depth = 0;
		GUI.DrawTexture(m_left_rect, m_texture);
		GUI.DrawTexture(m_right_rect, m_texture);
	}
}

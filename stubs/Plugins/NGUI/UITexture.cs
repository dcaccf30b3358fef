// Replacement for NGUI: UITexture, a widget that keeps its texture, material and UV rectangle;
// nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Texture m_texture;
	[SerializeField] private Material m_material;
	[SerializeField] private Rect m_uv_rect = new Rect(0f, 0f, 1f, 1f);

	// Without a texture of its own it shows its material's.
	public Texture mainTexture
	{
		get { return m_texture != null || m_material == null ? m_texture : m_material.mainTexture; }
		set { m_texture = value; }
	}

	public Material material
	{
		get { return m_material; }
		set { m_material = value; }
	}

	public Rect uvRect
	{
		get { return m_uv_rect; }
		set { m_uv_rect = value; }
	}
}

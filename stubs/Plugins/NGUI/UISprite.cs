// Replacement for NGUI: UISprite, a widget that keeps its atlas, sprite name and fill
// settings; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

	[SerializeField] private UIAtlas m_atlas;
	[SerializeField] private string m_sprite_name = "";
	[SerializeField] private Type m_type = Type.Simple;
	[SerializeField] private FillDirection m_fill_direction = FillDirection.Radial360;
	[SerializeField] private float m_fill_amount = 1f;
	[SerializeField] private bool m_invert;

	public UIAtlas atlas
	{
		get { return m_atlas; }
		set { m_atlas = value; }
	}

	public string spriteName
	{
		get { return m_sprite_name; }
		set { m_sprite_name = value ?? ""; }
	}

	public Type type
	{
		get { return m_type; }
		set { m_type = value; }
	}

	public FillDirection fillDirection
	{
		get { return m_fill_direction; }
		set { m_fill_direction = value; }
	}

	public float fillAmount
	{
		get { return m_fill_amount; }
		set { m_fill_amount = Mathf.Clamp(value, 0f, 1f); }
	}

	public bool invert
	{
		get { return m_invert; }
		set { m_invert = value; }
	}

	// Simple and filled sprites take the size of their sprite when the atlas has one.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (m_atlas == null || m_type == Type.Sliced || m_type == Type.Tiled) return;
		UISpriteData data = m_atlas.GetSprite(m_sprite_name);
		if (data == null || data.width <= 0 || data.height <= 0) return;
		width = data.width;
		height = data.height;
	}
}

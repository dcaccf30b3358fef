// Replacement for NGUI: UIPanel, the rectangle that holds and clips widgets. It keeps its
// alpha, depth, clip region and clip offset; nothing is drawn. Scroll views and SpringPanel
// move the panel's transform and shift the clip offset back, so the clip region stays put.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] private float m_alpha = 1f;
	[SerializeField] private int m_depth;
	[SerializeField] private Vector4 m_clip_range = Vector4.zero;
	[SerializeField] private Vector2 m_clip_offset = Vector2.zero;

	public int startingRenderQueue = 3000;
	public bool widgetsAreStatic;
	public bool alwaysOnScreen;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp(value, 0f, 1f); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	// Center x, y and size z, w of the clip region in the panel's space.
	public Vector4 baseClipRegion
	{
		get { return m_clip_range; }
		set { m_clip_range = value; }
	}

	public Vector2 clipOffset
	{
		get { return m_clip_offset; }
		set { m_clip_offset = value; }
	}

	// The size of the clip region, or of the screen for a panel that does not clip.
	public float width { get { return m_clip_range.z > 0f ? m_clip_range.z : Screen.width; } }
	public float height { get { return m_clip_range.w > 0f ? m_clip_range.w : Screen.height; } }

	// Whether a world point lies inside the clip region (always, for a panel that does not clip).
	public bool IsVisible(Vector3 worldPos)
	{
		// Alpha is not checked here, while NGUI's UIPanel answers false for a panel at near-zero
		// alpha.
		if (m_clip_range.z <= 0f || m_clip_range.w <= 0f) return true;
		Vector3 local = transform.InverseTransformPoint(worldPos);
		float center_x = m_clip_range.x + m_clip_offset.x;
		float center_y = m_clip_range.y + m_clip_offset.y;
		return Mathf.Abs(local.x - center_x) <= m_clip_range.z * 0.5f && Mathf.Abs(local.y - center_y) <= m_clip_range.w * 0.5f;
	}

	// Widgets are not drawn, so the panel has nothing to collect or rebuild.
	public void AddWidget(UIWidget w) { }
	public void Refresh() { }
}

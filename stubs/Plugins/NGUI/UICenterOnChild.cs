// Replacement for NGUI: UICenterOnChild and UICenterOnClick. CenterOn springs the panel above
// so that the given child comes to the middle of the panel's view, and hands onFinished to the
// SpringPanel; a click on an object with UICenterOnClick centers on that object.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	/// <summary>
	/// NGUI also recenters on the nearest child after a drag; here only CenterOn moves the panel.
	/// </summary>
	public void CenterOn(Transform target)
	{
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (target == null || panel == null) return;
		Transform panel_transform = panel.cachedTransform;
		Vector4 clip = panel.baseClipRegion;
		Vector3 view_center = new Vector3(clip.x + panel.clipOffset.x, clip.y + panel.clipOffset.y, 0f);
		Vector3 offset = panel_transform.InverseTransformPoint(target.position) - view_center;
		offset.z = 0f;
		UIScrollView scroll_view = panel.GetComponent<UIScrollView>();
		if (scroll_view != null && scroll_view.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		if (scroll_view != null && scroll_view.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		Vector3 position = panel_transform.localPosition - Vector3.Scale(offset, panel_transform.localScale);
		SpringPanel.Begin(panel.gameObject, position, springStrength).onFinished = onFinished;
	}
}

public class UICenterOnClick : MonoBehaviour
{
	private void OnClick()
	{
		UICenterOnChild center = GetComponentInParent<UICenterOnChild>();
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}

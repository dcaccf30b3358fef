// Replacement for NGUI: NGUIMath, the spring step and the bounds of a hierarchy's widgets.
using UnityEngine;

public static class NGUIMath
{
	// The point a spring of the given strength reaches from `from` towards `to` in deltaTime:
	// the closed form of NGUI's step of one millisecond at a time.
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringFactor(strength, deltaTime));
	}

	private static float SpringFactor(float strength, float delta_time)
	{
		if (delta_time > 1f) delta_time = 1f;
		int steps = Mathf.RoundToInt(delta_time * 1000f);
		float step = Mathf.Clamp(strength * 0.001f, 0f, 1f);
		return 1f - Mathf.Pow(1f - step, steps);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo, content, false);
	}

	// The bounds, in relativeTo's local space, of the rectangles of every widget under content
	// (inactive objects and disabled widgets too when considerInactive). Zero when there is none.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (relativeTo == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
		Matrix4x4 to_local = relativeTo.worldToLocalMatrix;
		bool found = false;
		Bounds result = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget widget in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !widget.enabled) continue;
			Transform widget_transform = widget.cachedTransform;
			foreach (Vector3 corner in widget.localCorners)
			{
				Vector3 point = to_local.MultiplyPoint3x4(widget_transform.TransformPoint(corner));
				if (!found) { result = new Bounds(point, Vector3.zero); found = true; }
				else result.Encapsulate(point);
			}
		}
		return result;
	}
}

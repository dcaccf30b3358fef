// Replacement for NGUI: UIScrollView and UIDragScrollView. A scroll view moves its panel's
// transform over the content (the widgets below it) and shifts the clip offset back, so the
// clip region stays put while the content moves; SetDragAmount and ResetPosition place the view
// inside the content's bounds, and the scroll bars follow the position. The Player does not
// drag, so there is no dragging or momentum.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	public UIPanel panel
	{
		get
		{
			UIPanel found = GetComponent<UIPanel>();
			return found != null ? found : gameObject.AddComponent<UIPanel>();
		}
	}

	// The bounds of the content in the panel's space.
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	private bool CanMoveHorizontally { get { return movement != Movement.Vertical; } }
	private bool CanMoveVertically { get { return movement != Movement.Horizontal; } }

	public virtual void MoveRelative(Vector3 relative)
	{
		Move(relative);
		UpdateScrollbars(false);
	}

	private void Move(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel view_panel = panel;
		view_panel.clipOffset = new Vector2(view_panel.clipOffset.x - relative.x, view_panel.clipOffset.y - relative.y);
	}

	// The view's center (x, y) and size (z, w) in the panel's space.
	private Vector4 ViewRegion()
	{
		UIPanel view_panel = panel;
		Vector4 clip = view_panel.baseClipRegion;
		return new Vector4(clip.x + view_panel.clipOffset.x, clip.y + view_panel.clipOffset.y, view_panel.width, view_panel.height);
	}

	// Shows the part of the content at x (0 left .. 1 right) and y (0 top .. 1 bottom).
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds content = bounds;
		if (content.size.x <= 0f || content.size.y <= 0f) return;
		Vector4 view = ViewRegion();
		float center_x = Mathf.Lerp(content.min.x + view.z * 0.5f, content.max.x - view.z * 0.5f, x);
		float center_y = Mathf.Lerp(content.max.y - view.w * 0.5f, content.min.y + view.w * 0.5f, y);
		Vector3 shift = Vector3.zero;
		if (CanMoveHorizontally) shift.x = view.x - center_x;
		if (CanMoveVertically) shift.y = view.y - center_y;
		Move(shift);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	// Back to the top left of the content.
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	// Sets the scroll bars' values from where the view lies in the content.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Bounds content = bounds;
		Vector4 view = ViewRegion();
		if (horizontalScrollBar != null)
		{
			float range = content.size.x - view.z;
			horizontalScrollBar.value = range > 0f ? (view.x - view.z * 0.5f - content.min.x) / range : 0f;
		}
		if (verticalScrollBar != null)
		{
			float range = content.size.y - view.w;
			verticalScrollBar.value = range > 0f ? (content.max.y - view.y - view.w * 0.5f) / range : 0f;
		}
	}
}

// Forwards drags on an object to its scroll view; it only keeps the scroll view here.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

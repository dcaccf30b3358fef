// Replacement for NGUI: SpringPanel, which springs a panel's transform towards a target
// position on the frame clock, shifting the panel's clip offset back so the clip region stays
// put, and fires onFinished (then disables itself) when it arrives.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null) spring = go.AddComponent<SpringPanel>();
		spring.target = pos;
		spring.strength = strength;
		spring.onFinished = null;
		spring.enabled = true;
		return spring;
	}

	private void Update() { AdvanceTowardsPosition(); }

	protected virtual void AdvanceTowardsPosition()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
		bool arrived = (after - target).sqrMagnitude < 0.01f;
		if (arrived) after = target;
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 moved = after - before;
			panel.clipOffset = new Vector2(panel.clipOffset.x - moved.x, panel.clipOffset.y - moved.y);
		}
		UIScrollView scroll_view = GetComponent<UIScrollView>();
		if (scroll_view != null) scroll_view.UpdateScrollbars(false);
		if (!arrived) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}
}

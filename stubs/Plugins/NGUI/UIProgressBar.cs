// Replacement for NGUI: UIProgressBar, UISlider and UIScrollBar. A bar holds a value from 0 to 1
// (in numberOfSteps steps when set), fires onChange when it changes, and shows it on its
// foreground widget (fill amount of a filled sprite, else the draw region) and its thumb.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public Transform thumb;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] private float m_value = 1f;
	[SerializeField] private FillDirection m_fill = FillDirection.LeftToRight;

	protected bool mIsDirty;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(m_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return m_value;
		}
		set
		{
			float clamped = Mathf.Clamp(value, 0f, 1f);
			if (m_value == clamped) return;
			float before = this.value;
			m_value = clamped;
			if (before == this.value) return;
			ForceUpdate();
			EventDelegate.Execute(onChange);
		}
	}

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { if (mFG != value) { mFG = value; mIsDirty = true; } }
	}

	public FillDirection fillDirection
	{
		get { return m_fill; }
		set { if (m_fill != value) { m_fill = value; ForceUpdate(); } }
	}

	public bool isHorizontal { get { return m_fill == FillDirection.LeftToRight || m_fill == FillDirection.RightToLeft; } }
	public bool isInverted { get { return m_fill == FillDirection.RightToLeft || m_fill == FillDirection.TopToBottom; } }

	protected void Start()
	{
		Upgrade();
		OnStart();
		ForceUpdate();
	}

	protected virtual void Upgrade() { }
	protected virtual void OnStart() { }

	private void Update()
	{
		if (mIsDirty) ForceUpdate();
	}

	// The value of a point in the bar's space (the background's, else the foreground's).
	protected virtual float LocalToValue(Vector2 localPos)
	{
		UIWidget widget = mBG != null ? mBG : mFG;
		if (widget == null) return value;
		Vector3[] corners = widget.localCorners;
		float from = isHorizontal ? corners[0].x : corners[0].y;
		float to = isHorizontal ? corners[2].x : corners[1].y;
		float along = isHorizontal ? localPos.x : localPos.y;
		float result = to == from ? 0f : Mathf.Clamp((along - from) / (to - from), 0f, 1f);
		return isInverted ? 1f - result : result;
	}

	// Shows the value on the foreground widget and the thumb.
	public virtual void ForceUpdate()
	{
		mIsDirty = false;
		float shown = value;
		if (mFG != null)
		{
			UISprite sprite = mFG as UISprite;
			if (sprite != null && sprite.type == UISprite.Type.Filled)
			{
				sprite.fillAmount = shown;
				sprite.invert = isInverted;
			}
			else if (isHorizontal)
			{
				mFG.drawRegion = isInverted ? new Vector4(1f - shown, 0f, 1f, 1f) : new Vector4(0f, 0f, shown, 1f);
			}
			else
			{
				mFG.drawRegion = isInverted ? new Vector4(0f, 1f - shown, 1f, 1f) : new Vector4(0f, 0f, 1f, shown);
			}
		}
		UIWidget bar = mFG != null ? mFG : mBG;
		if (thumb != null && bar != null)
		{
			Vector3[] corners = bar.localCorners;
			Vector3 start = isHorizontal ? Vector3.Lerp(corners[0], corners[1], 0.5f) : Vector3.Lerp(corners[0], corners[3], 0.5f);
			Vector3 end = isHorizontal ? Vector3.Lerp(corners[2], corners[3], 0.5f) : Vector3.Lerp(corners[1], corners[2], 0.5f);
			Vector3 local = Vector3.Lerp(start, end, isInverted ? 1f - shown : shown);
			SetThumbPosition(bar.cachedTransform.TransformPoint(local));
		}
	}

	protected void SetThumbPosition(Vector3 worldPos)
	{
		if (thumb != null) thumb.position = worldPos;
	}
}

public class UISlider : UIProgressBar
{
}

// A scroll bar's foreground covers `size` of the bar, placed by the value.
public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	public override void ForceUpdate()
	{
		mIsDirty = false;
		mSize = Mathf.Clamp(mSize, 0f, 1f);
		if (mFG == null) return;
		float start = value * (1f - mSize);
		float end = start + mSize;
		if (isInverted)
		{
			float flipped_start = 1f - end;
			end = 1f - start;
			start = flipped_start;
		}
		mFG.drawRegion = isHorizontal ? new Vector4(start, 0f, end, 1f) : new Vector4(0f, start, 1f, end);
	}
}

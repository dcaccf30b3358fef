/*
 * Extends the NGUI slider with a sub-range [DOWNER_RANGE, UPPER_RANGE], conversions between that
 * range and a 0–1 fraction, a pause bit held in an aeFlag, and its own ForceUpdate that redraws
 * the foreground and thumb. SetValue and ForceUpdate clamp the value to the range, while
 * SetValueZeroToOne maps a fraction into it without clamping. The OnStart, Upgrade and
 * LocalToValue overrides only defer to the base.
 */
using UnityEngine;
using System;

public class aeUISliderComponent : UISlider, aeUIComponent 
{
    /// <summary>
    /// Bit indices used with m_flag; Pause is bit 0, switched by SetPauseStatus.
    /// </summary>
    protected enum eFlag
    {
        Pause = 0,
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void Upgrade()
    {
        base.Upgrade();
    }

    protected override float LocalToValue(Vector2 localPos)
    {
        return base.LocalToValue(localPos);
    }

    public float DOWNER_RANGE = 0f;
    public float UPPER_RANGE = 1f;

    protected aeFlag m_flag = new aeFlag();

    /// <summary>
    /// Clamps into [DOWNER_RANGE, UPPER_RANGE] before storing. With bounds 0.2–0.6, SetValue(0.9)
    /// stores 0.6.
    /// </summary>
    public void SetValue(float value)
    {
        if (value > UPPER_RANGE)
            value = UPPER_RANGE;
        else if (value < DOWNER_RANGE)
            value = DOWNER_RANGE;

        this.value = value;
    }

    public float GetValue()
    {
        return this.value;
    }

    public float GetValueZeroToOne()
    {
        // Normalizes into the range: with bounds 0.2 and 0.6, a value of 0.4 gives 0.2 / 0.4 =
        // 0.5. Equal bounds make the range zero, so the float division yields infinity or NaN.
        float inclination = this.value - DOWNER_RANGE;
        float range = UPPER_RANGE - DOWNER_RANGE;

        float returned_value = inclination / range;

        return returned_value;
    }

    public void SetValueZeroToOne(float value)
    {
        float range = UPPER_RANGE - DOWNER_RANGE;
        // Inverse of GetValueZeroToOne: with bounds 0.2 and 0.6, an input of 0.5 sets 0.4. Inputs
        // outside 0–1 land outside the range, because SetValue's clamp is not applied here.
        this.value = DOWNER_RANGE + (value * range);
    }

    protected void OnDestroy()
    {
        m_flag.Clear();
        m_flag = null;
    }

    /// <summary>
    /// The foreground and thumb below are driven by the raw clamped value, not by
    /// GetValueZeroToOne.
    /// </summary>
    public override void ForceUpdate()
    {
        if (value > UPPER_RANGE)
            value = UPPER_RANGE;
        else if (value < DOWNER_RANGE)
            value = DOWNER_RANGE;

		mIsDirty = false;

        // A Filled sprite shows the value through fillAmount. Any other foreground widget is
        // cropped with drawRegion, whose x0, y0, x1, y1 fractions keep the filled part at the near
        // side, or at the far side when inverted. For example, an inverted horizontal bar at value
        // 0.3 draws from 0.7 to 1.
        if (mFG != null)
		{
			UISprite sp = mFG as UISprite;

			if (isHorizontal)
			{
				if (sp != null && sp.type == UISprite.Type.Filled)
				{
					sp.fillAmount = value;
				}
				else
				{
					mFG.drawRegion = isInverted ? new Vector4(1f - value, 0f, 1f, 1f) : new Vector4(0f, 0f, value, 1f);
				}
			}
			else
			{
                if (sp != null && sp.type == UISprite.Type.Filled)
                {
                    sp.fillDirection = UISprite.FillDirection.Vertical;
                    sp.invert = isInverted;
                    sp.fillAmount = value;
                }
                else
                {
				    mFG.drawRegion = isInverted ? new Vector4(0f, 1f - value, 1f, 1f) : new Vector4(0f, 0f, 1f, value);
                }
			}
		}

		if (thumb != null) if (mFG != null || mBG != null)
		{
            Vector3[] corners = (mFG != null) ? mFG.localCorners : mBG.localCorners;
            Vector4 br = (mFG != null) ? mFG.border : mBG.border;

			// Insets the corners of the foreground, or of the background if there is no
			// foreground, by its border. Corners 0 and 1 move right by the left border, corners 2
			// and 3 move left by the right border, and y is adjusted by the y and w borders.
			corners[0].x += br.x;
            corners[1].x += br.x;
            corners[2].x -= br.z;
            corners[3].x -= br.z;

            corners[0].y += br.y;
            corners[1].y -= br.w;
            corners[2].y -= br.w;
            corners[3].y += br.y;

			Transform fillTrans = (mFG != null) ? mFG.cachedTransform : mBG.cachedTransform;

			// Converts the inset corners to world space; the lerped results of these world points
			// are what SetThumbPosition receives.
			for (int i = 0; i < 4; ++i)
			{
                corners[i] = fillTrans.TransformPoint(corners[i]);
			}

			// The thumb sits on the line between the midpoints of two opposite inset edges, at the
			// value's fraction along it, or at 1 − value when inverted.
			if (isHorizontal)
			{
				Vector3 bottom = Vector3.Lerp(corners[0], corners[1], 0.5f);
				Vector3 top    = Vector3.Lerp(corners[2], corners[3], 0.5f);
				SetThumbPosition(Vector3.Lerp(bottom, top, isInverted ? 1f - value : value));
			}
			else
			{
				Vector3 left  = Vector3.Lerp(corners[0], corners[3], 0.5f);
				Vector3 right = Vector3.Lerp(corners[1], corners[2], 0.5f);
				SetThumbPosition(Vector3.Lerp(left, right, isInverted ? 1f - value : value));
			}
		}
    }

    public virtual void SetPauseStatus(bool pause)
    {
        if (pause)
            m_flag.On((Int32)eFlag.Pause);
        else
            m_flag.Off((Int32)eFlag.Pause);
    }
}

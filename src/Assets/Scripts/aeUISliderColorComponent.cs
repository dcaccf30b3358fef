/*
 * Tints a sprite along a gradient of COLORS by the slider value. The tint is recomputed whenever
 * the slider's onChange fires and once when the component is enabled. A single EventDelegate
 * instance is kept so it can be removed on disable and destroy. If TARGET_SLIDER is unset, it
 * falls back to the slider on this object.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(aeUISliderComponent))]
public class aeUISliderColorComponent : aeMonoBehaviourBase
{
    public Color[] COLORS;
    public UISprite COLOR_CHANGE_SPRITE;
    public aeUISliderComponent TARGET_SLIDER;

    protected EventDelegate m_event_delegate;

    public aeUISliderComponent GetSliderComponent()
    {
        return TARGET_SLIDER;
    }

    protected void OnEnable()
    {
        if (m_event_delegate == null)
            m_event_delegate = new EventDelegate(OnValueChange);

        if (TARGET_SLIDER == null)
            TARGET_SLIDER = GetComponent<aeUISliderComponent>();

        TARGET_SLIDER.onChange.Add(m_event_delegate);

        OnValueChange();
    }

    protected void OnDisable()
    {
        if (m_event_delegate != null)
            TARGET_SLIDER.onChange.Remove(m_event_delegate);
    }

    public void OnValueChange()
    {
        if (COLOR_CHANGE_SPRITE == null || COLORS == null || COLORS.Length == 0)
            return;

        float value = TARGET_SLIDER.value;
        // Scales the value to a position among the color stops. With three colors, 0.75 becomes
        // 1.5, so floor is 1 and the color is halfway between COLORS[1] and COLORS[2].
        value *= (float)(COLORS.Length - 1);

        Int32 floor = Mathf.FloorToInt(value);

        Color color = COLORS[0];
        // At value 1 the floor equals the last index, so the last color is used directly. A
        // negative floor keeps COLORS[0], and a single-entry array always gives COLORS[0].
        if (floor >= 0)
        {
            if (floor + 1 < COLORS.Length)
            {
                float dt = value - (float)(floor);

                color = Color.Lerp(COLORS[floor], COLORS[floor+1], dt);
            }
            else if (floor < COLORS.Length)
                color = COLORS[floor];
            else
                color = COLORS[COLORS.Length-1];
        }

        COLOR_CHANGE_SPRITE.color = color;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (m_event_delegate != null && TARGET_SLIDER != null)
            TARGET_SLIDER.onChange.Remove(m_event_delegate);

        m_event_delegate = null;
    }
}

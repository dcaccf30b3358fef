/*
 * Drives an Animation from a slider. While enabled, OnValueChange is registered on the slider's
 * onChange list, and each call seeks the Animation's default clip to the slider's fraction of its
 * length and holds it there. OnEnable applies the current value at once. OnDisable and OnDestroy
 * remove the same delegate instance that was added.
 */
using UnityEngine;

[RequireComponent(typeof(aeUISliderComponent))]
public class aeUISliderAnimationComponent : aeMonoBehaviourBase
{
    public Animation TARGET_ANIMATION_COMPONENT;

    protected aeUISliderComponent m_slider;
    protected EventDelegate m_event_delegate;

    public aeUISliderComponent GetSliderComponent()
    {
        return m_slider;
    }

    protected void OnEnable()
    {
        if (m_slider == null)
            m_slider = GetComponent<aeUISliderComponent>();

        if (m_event_delegate == null)
            m_event_delegate = new EventDelegate(OnValueChange);

        m_slider.onChange.Add(m_event_delegate);

        OnValueChange();
    }

    protected void OnDisable()
    {
        if (m_event_delegate != null)
            m_slider.onChange.Remove(m_event_delegate);
    }

    public void OnValueChange()
    {
        if (TARGET_ANIMATION_COMPONENT == null || GetSliderComponent() == null)
            return;

        string animation_name = TARGET_ANIMATION_COMPONENT.clip.name;

        AnimationState anim_state = TARGET_ANIMATION_COMPONENT[animation_name];
        if (anim_state == null)
            return;

        // Seeks proportionally: a 2-second clip with slider value 0.25 is held at 0.5 seconds.
        // Speed 0 keeps the animation from moving past that frame.
        anim_state.time = anim_state.length * m_slider.value;
        anim_state.speed = 0f;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (m_event_delegate != null && m_slider != null)
            m_slider.onChange.Remove(m_event_delegate);

        m_event_delegate = null;
        m_slider = null;
    }
}

/*
 * Moves this object's local position toward target each frame with a spring step, then snaps to
 * target, disables itself and calls onFinished. Begin re-enables it to start a new run, and the
 * stopping distance is worked out again at the first step of each run.
 */
using UnityEngine;
using aeUnityEngine;

[RequireComponent(typeof(AppTweenAlpha))]
public class AppUIAlphaBannerLabelComponent : aeMonoBehaviourBase {
	
	Transform			m_trans;
	
	public Vector3 		target              = Vector3.zero;
	public float 		strength            = 10f;
	public SpringPanel.OnFinished onFinished 	= null;
	
	private float mThreshold = 0f;
	
	void Awake ()
	{
        m_trans 	= transform;
	}
	
	void Update ()
	{
		AdvanceTowardsPosition();
	}
	
	protected virtual void AdvanceTowardsPosition ()
	{
		float delta = aeTime.GetDeltaTime();

        // Zero means no run is measured yet. Resetting it when a run finishes lets the next Begin
        // measure 0.5% of the new starting distance, with a floor of 0.00001.
        if (mThreshold == 0f)
		{
            mThreshold = (target - m_trans.localPosition).magnitude * 0.005f;
            mThreshold = Mathf.Max(mThreshold, 0.00001f);
		}

		bool	finished = false;

        Vector3	pos      = NGUIMath.SpringLerp(m_trans.localPosition, target, strength, delta);

        // Example: a start 200 units from target gives a threshold of 1. The position snaps once
        // the spring step brings it within 1 unit.
        if (mThreshold >= Vector3.Magnitude(pos - target))
		{
            pos         = target;
			
            enabled     = false;
            finished    = true;
			
            mThreshold = 0f;
		}
		
		m_trans.localPosition = pos;
		if (finished && onFinished != null)
		{
			onFinished();
		}
	}
	
	public void Begin ()
	{
		enabled = true;
	}
	
}

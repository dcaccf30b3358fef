/*
 * A SpringPanel whose strength grows on every step by an amount read from POWER_CURVE at the
 * current progress. Progress is the distance from the start position divided by the
 * start-to-target distance. Once a single step moves less than MIN_SPEED, the panel snaps to the
 * target, disables itself and fires onFinished.
 */
using UnityEngine;

public class AppSpringPanel : SpringPanel
{
	private   const float  MIN_SPEED  = 0.5f;   // 最低速度
	
	public	  AnimationCurve	POWER_CURVE;	// ベクトルの加算カーブ

	private	UnityEngine.Vector3	m_start_position;
	private	float				m_original_power;
	private	float				m_start_to_taregt;

	void	OnEnable()
	{
		m_start_position	= base.transform.localPosition;
		m_original_power	= base.strength;

		this.m_start_to_taregt	= UnityEngine.Vector3.Magnitude( this.m_start_position - base.target );
		// A zero distance is replaced by a tiny value so the ratio below never divides by zero.
		this.m_start_to_taregt	= this.m_start_to_taregt == 0f ? 0.00001f : this.m_start_to_taregt;
	}

	protected override void AdvanceTowardsPosition()
	{
		UnityEngine.Vector3	original_position	= base.transform.localPosition;

		base.AdvanceTowardsPosition();

		UnityEngine.Vector3	result_position	= base.transform.localPosition;

		float	distance	= UnityEngine.Vector3.Magnitude( original_position - result_position );

		// For example, with a start 100 units from the target and 40 units travelled, the ratio is
		// 0.4.
		float	ratio		= UnityEngine.Vector3.Magnitude( m_start_position - base.transform.localPosition ) / this.m_start_to_taregt;

		float	power_rate	= POWER_CURVE.Evaluate( ratio );

		// The added amount builds up on every step rather than replacing the strength, so the pull
		// keeps growing.
		base.strength	= base.strength + ( this.m_original_power * power_rate );

		// 最低速度を下回っている
		if ( distance < MIN_SPEED  )
		{
			// 目標位置の代入
			base.transform.localPosition	= target;

			base.enabled	= false;

			if( onFinished != null )
			{
				onFinished();
			}
		}
	}
}

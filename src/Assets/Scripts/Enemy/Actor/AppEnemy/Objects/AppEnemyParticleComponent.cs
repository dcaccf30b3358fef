/*
 * Runs a two-phase "gather into the hand" particle effect aimed at a target transform. StartEffect
 * caps the particle count, clears the system and sets the phase to ExternalForcesWait. Update then
 * lets the particles fly freely until EXTERNAL_FORCES_TIME. At that point it snapshots them, stops
 * them and pauses the system. Up to EXIT_TIME it moves every particle by hand, first toward a
 * center point and then onto a point offset from the target. After that it deactivates itself and
 * invokes the end delegate. Pause and Resume freeze and restore this timeline by toggling enabled.
 */
using UnityEngine;

/// <summary>
/// 敵のパーティクル
/// </summary>
public class AppEnemyParticleComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// エフェクト終了デリゲート
	/// </summary>
	public delegate void OnEffectEndDelegate(AppEnemyParticleComponent component);


	public float	EXTERNAL_FORCES_TIME	= 0.5f;					// 手に集まり終わるまでの時間
	public float	EXIT_TIME				= 1.0f;					// 終わるまでの時間
	public Vector3	GATHER_OFFSET			= new Vector3(0.0f, -20.0f, 8.0f);	// 集めるオフセット
	public float	CONVERGENCE_RATE		= 0.7f;					// 収束する割合

	private float							m_external_forces_timer;	// 手に集まり終わるまでのカウント
	private ParticleSystem					m_particle;					// パーティクルシステム
	private	eStatus							m_status;					// 現状
	private ParticleSystem.Particle[]		m_particles;				// パーティクルの状態

	private const int MAX_PARTICLE_COUNT = 50;		// パーティクルが大きすぎて見栄えがよくないので、減らした時の対応

	private Vector3[]						m_start_positions;			// 開始位置
	private Transform						m_end_target;				// 終了ターゲット
	private Vector3							m_center_pos;				// 中心地の位置
	private Vector3							m_end_pos;					// 終了地点
	private Vector3							m_start_pos;				// 開始地点


	private OnEffectEndDelegate				m_effect_end;				// 終了デリゲート

	/// <summary>
	/// 行動終了コールバックを登録
	/// </summary>
	/// <param name="effect_end"></param>
	public void SetEndDelegate(OnEffectEndDelegate effect_end)
	{
		m_effect_end = effect_end;
	}

	/// <summary>
	/// エフェクト開始
	/// </summary>
	/// <param name="target"></param>
	public void StartEffect(Transform target, float rate)
	{
		if(m_particle == null)
		{
			m_particle = aeGameObject.GetComponent<ParticleSystem>(this.gameObject);
		}

		// Caps the particle count as a fraction of MAX_PARTICLE_COUNT; a rate of 0.5 gives
		// (int)(50 * 0.5) = 25, and a rate of 0 allows no particles.
		m_particle.maxParticles = (int)((float)MAX_PARTICLE_COUNT * rate);

		m_particle.Clear();			// もし違う位置で要求されたらクリアする
		m_external_forces_timer = 0.0f;
		this.enabled	= true;
		this.gameObject.SetActive(true);
		m_status		= eStatus.ExternalForcesWait;
		// Status and target are set on every call, so calling again mid-effect restarts the
		// timeline from zero.
		m_end_target	= target;
	}


	private void Update()
	{
		// One timer spans both phases; ExitWait measures its progress from EXTERNAL_FORCES_TIME
		// onward rather than from zero.
		m_external_forces_timer += aeUnityEngine.aeTime.GetDeltaTime();

		switch(m_status)
		{
		case eStatus.ExternalForcesWait:
			if(m_external_forces_timer > EXTERNAL_FORCES_TIME)
			{
				m_status	= eStatus.ExitWait;
				m_particles	= new ParticleSystem.Particle[ m_particle.particleCount + 1 ];
				particleSystem.GetParticles(m_particles);
				m_start_positions	= new Vector3[ m_particles.Length ];
				// The gather point is GATHER_OFFSET rotated by the target's rotation, so it
				// follows the direction the target faces.
				m_end_pos			= m_end_target.position + m_end_target.rotation * GATHER_OFFSET;

				// 一旦止めて
				for(int i = 0; i < m_particles.Length; i++)
				{
					m_particles[i].velocity	= Vector3.zero;
					m_start_positions[i]	= m_particles[i].position;
				}

				// Records where the target stood at the switch; ExitWait compares against it to
				// detect that the target has moved.
				m_start_pos		= m_end_target.position;
				// The center point lies CONVERGENCE_RATE of the way from this object to the gather
				// point; with 0.7 that is 70% of the distance.
				m_center_pos	= Vector3.Lerp( GetTransform().position, m_end_pos, CONVERGENCE_RATE );

				// パーティクルを止める
				m_particle.Pause();
			}
			break;

		case eStatus.ExitWait:
		{
			// Squaring the progress makes the motion start slow and speed up. With the defaults, a
			// timer of 0.75 gives (0.25 / 0.5)² = 0.25. Since 0.25 < 0.7, it is rescaled to about
			// 0.357 and alpha = 255 - 91 = 164.
			float data_rate = ( m_external_forces_timer - EXTERNAL_FORCES_TIME ) / ( EXIT_TIME - EXTERNAL_FORCES_TIME );

			data_rate = data_rate * data_rate;

			// もし腕を振っていたら、中心地を補正
			if(m_start_pos != m_end_target.position)
			{
				// m_start_pos is never updated, so once the target has moved, both points are
				// recomputed on every frame that follows.
				m_end_pos		= m_end_target.position + m_end_target.rotation * GATHER_OFFSET;
				m_center_pos	= Vector3.Lerp( GetTransform().position, m_end_pos, CONVERGENCE_RATE );
			}

			if(data_rate < CONVERGENCE_RATE)
			{
				data_rate		= data_rate / CONVERGENCE_RATE;

				byte alpha	= (byte)( 255 - (int)( 255.0f * data_rate ) );

				for(int i = 0; i < m_particles.Length; i++)
				{
					Vector3 pos	= Vector3.Lerp( m_start_positions[ i ], m_center_pos, data_rate );

					m_particles[ i ].position	= pos;

					Color32 color = m_particles[i].color;
					color.a       = alpha;

					m_particles[i].color = color;
				}
			}
			else
			{
				data_rate		= ( data_rate - CONVERGENCE_RATE ) / ( 1.0f - CONVERGENCE_RATE );

				byte alpha = (byte)( 255 - (int)( 255.0f * data_rate) );

				for(int i = 0; i < m_particles.Length; i++)
				{
					// In this phase every particle lerps from the same center point, so they all
					// share one position and collapse onto the gather point.
					Vector3 pos	= Vector3.Lerp( m_center_pos, m_end_pos, data_rate );

					m_particles[ i ].position	= pos;

					Color32 color = m_particles[i].color;
					color.a       = alpha;

					m_particles[i].color = color;
				}
			}

			// 最終座標を反映
			m_particle.SetParticles( m_particles, m_particles.Length);

			// エンド
			if(m_external_forces_timer > EXIT_TIME)
			{
				// The end delegate runs only after the object is inactive, so the callback can
				// safely reuse it through StartEffect.
				this.enabled	= false;
				this.gameObject.SetActive(false);

				if(m_effect_end != null)
				{
					m_effect_end(this);
				}
			}

		}
			break;
		}
	}

	/// <summary>
	/// 状態
	/// </summary>
	private enum eStatus
	{
		ExternalForcesWait,		// 集まっていくのを待つ
		ExitWait				// デストロイ待ち
	}

	/// <summary>
	/// ポーズ
	/// </summary>
	public void Pause()
	{
		// In ExitWait the system is already paused and moved by hand, so only disabling Update is
		// needed; that also stops the timer.
		if(m_status == eStatus.ExternalForcesWait)
		{
			m_particle.Pause();
		}

		this.enabled	= false;
	}

	/// <summary>
	/// 再開
	/// </summary>
	public void Resume()
	{
		// Mirrors Pause: only the free-flight phase needs the system playing again.
		if(m_status == eStatus.ExternalForcesWait)
		{
			m_particle.Play();
		}

		this.enabled	= true;
	}
}

/*
 * Animates one dropped item: it waits STOP_TIME seconds in place, then lerps from its start to its
 * end over MOVE_TIME, then reports it is done. Create must be called first, and Execution is
 * polled every frame until it returns true. Pause turns off the running Animation states and
 * pauses the particles under the target. Resume turns those same states back on and plays the
 * particles.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ドロップ演出をする本体。
/// </summary>
public class AppDropItemObject : aeBase
{
	/// <summary>ドロップ後、止まっている時間。 </summary>
	private const float STOP_TIME = 2f;

	/// <summary>移動に使う時間。 </summary>
	private const float MOVE_TIME = 0.5f;
	

	/// <summary>状態。 </summary>
	private enum eStatus
	{
		/// <summary>
		/// Create does not set the status, so it begins at StopWait, the default value.
		/// </summary>
		StopWait,
		Move,
		Delete
	};

	/// <summary>ドロップインデックス。 </summary>
	private int m_drop_index;

	/// <summary>対象のアイテム。 </summary>
	private AppMasterDropItem m_drop_item;

	/// <summary>移動目標オブジェクト。 </summary>
	private      Transform m_target;	
	
	/// <summary>開始地点。 </summary>
	private      Vector3 m_start_pos;
	
	/// <summary>終了地点。 </summary>
	private      Vector3 m_end_pos;
	
	/// <summary>ステータス。 </summary>
	private      eStatus m_status;
	
	/// <summary>タイマー。 </summary>
	private	     float m_timer;

	/// <summary>状態保存用のアニメーション。 </summary>
	private AnimationState[] m_animationstats;

	/// <summary>一瞬止めるためのParticle。 </summary>
	private ParticleSystem[] m_particles;

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public AppDropItemObject()
	{

	}

	/// <summary>
	/// Createメソッド。
	/// </summary>
	/// <param name="drop_index"></param>
	/// <param name="drop_item"></param>
	/// <param name="game_object"></param>
	/// <param name="end_pos"></param>
	public void Create(int drop_index, AppMasterDropItem drop_item, GameObject game_object, Vector3 end_pos)
	{
		m_drop_item = drop_item;

		m_drop_index = drop_index;
		
		m_target = game_object.transform;
		// The start is read here, so the object must be placed before Create.
		m_start_pos = m_target.position;
		m_end_pos = end_pos;
		
		m_timer = 0;
	}

	/// <summary>
	/// ドロップアイテムの演出を実行する。
	/// </summary>
	public bool Execution()
	{
		switch (m_status)
		{
		case eStatus.StopWait:
			m_timer += aeUnityEngine.aeTime.GetDeltaTime();
			// Strictly greater than, so the wait ends on the first frame past 2 s, and the timer
			// restarts for the move.
			if (STOP_TIME < m_timer)
			{
				m_status = eStatus.Move;
				m_timer = 0f;
			}
			return false;
		
		case eStatus.Move:
			m_timer += aeUnityEngine.aeTime.GetDeltaTime();
			// Lerp clamps t to 1, so a frame that overshoots lands exactly on the end.
			Vector3 new_pos = Vector3.Lerp(m_start_pos, m_end_pos, m_timer / MOVE_TIME);
			m_target.position = new_pos;
			if (MOVE_TIME < m_timer)
			{
				// Completion is reported on the next call, one frame after the move ends.
				m_status = eStatus.Delete;
			}
			return false;
		
		case eStatus.Delete:
			return true;
		}
		
		return true;
	}

	/// <summary>
	/// 削除。
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		
		// Only hides the target; the manager destroys the copy.
		m_target.gameObject.SetActive(false);
		m_drop_item = null;
	}

	/// <summary>
	/// 何番目か？   1始まり。
	/// </summary>
	/// <returns></returns>
	public int GetDropIndex()
	{
		return m_drop_index;
	}

	/// <summary>
	/// ドロップアイテムの取得。
	/// </summary>
	/// <returns></returns>
	public AppMasterDropItem GetDropItem()
	{
		return m_drop_item;
	}

	/// <summary>
	/// 一時停止。  （※Maya以外のアニメ）
	/// </summary>
	public void Pause()
	{
		Animation[] animations = m_target.GetComponentsInChildren<Animation>();
		List<AnimationState> states = new List<AnimationState>();

		for (int i = 0; i < animations.Length; i++)
		{
			foreach (AnimationState state in animations[i])
			{
				// Only states that were playing are saved, so Resume does not start states that
				// were off.
				if (state.enabled)
				{
					states.Add(state);
				}
			}
		}

		if (states.Count > 0)
		{
			m_animationstats = states.ToArray();

			for (int i = 0; i < m_animationstats.Length; i++)
			{
				m_animationstats[i].enabled = false;
			}
		}
		else
		{
			// Null tells Resume there is nothing to turn back on.
			m_animationstats = null;
		}

		// Particles are read again on each Pause; Resume reads this array, so it must follow a
		// Pause.
		m_particles = m_target.GetComponentsInChildren<ParticleSystem>();

		for (int i = 0; i < m_particles.Length; i++)
		{
			m_particles[i].Pause ();
		}
	}

	/// <summary>
	/// 再開。
	/// </summary>
	public void Resume()
	{
		if (m_animationstats != null)
		{
			for (int i = 0; i < m_animationstats.Length; i++)
			{
				m_animationstats[i].enabled = true;
			}
		}

		for (int i = 0; i < m_particles.Length; i++)
		{
			// Play is called on every saved particle system, including any that had stopped before
			// the pause.
			m_particles[i].Play ();
		}

	}
}

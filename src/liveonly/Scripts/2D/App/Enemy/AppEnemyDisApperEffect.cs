/*
 * Queues enemy-removal effects and plays at most one per Execution call: a queued burst effect
 * first, and a particle effect only once no bursts are waiting. Particle components are pooled.
 * They are copied from a prefab loaded once, parented under the container that Create makes, and
 * kept in an active list while playing. Their end callback then returns them to the stopped list.
 * Pause and Resume are forwarded to the active particles. Create must run before any particle
 * action executes, because new copies are parented to its container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 エネミーが消失したときのエフェクト
 */
public class AppEnemyDisApperEffect : aeBase
{
	//Enemy削除时的粒子
	private const string ENEMY_PARTICLE = "2D/Effect/Prefab/EF_EnemyDieEffect";
	//粒子数的最大值
	private const int MAX_EXP = 50;

	/**敵削除時のエフェクトが再生されるデフォルトオブジェクト*/
	protected const string DIE_EFFECT_OBJECT_NAME = "__AppEnemyDieEffects";

	/**パーティクルのプレハブ*/
	private AppEnemyParticleComponent m_enemy_particle_prefab;
	/**再生待機中のパーティクルコンポーネント*/
	private List<AppEnemyParticleComponent> m_stop_enemy_particles;
	/**再生中のパーティクルコンポーネント*/
	private List<AppEnemyParticleComponent> m_active_enemy_particles;
	/**エネミーが劣漏れる瞬間に再生するエフェクトのデフォルトオブジェクト*/
	private GameObject m_die_effect_object;
	/**再生予約したエフェクトリスト*/
	private List<System.Action> m_disapper_effect_actions;
	/**再生予約したエフェクトリスト*/
	private List<System.Action> m_die_particle_effect_actions;

	public AppEnemyDisApperEffect()
	{
		//再生待機中のパーティクルリストを生成
		m_stop_enemy_particles = new List<AppEnemyParticleComponent>();
		this.m_active_enemy_particles = new List<AppEnemyParticleComponent>();
		//パーティクルのプレハブを生成
		m_enemy_particle_prefab = aeResource.Load<AppEnemyParticleComponent>(ENEMY_PARTICLE);


		//リストを生成
		m_disapper_effect_actions = new List<System.Action>();
		m_die_particle_effect_actions = new List<System.Action>();
	}

	/**
	 生成
	 @param parent_object 親オブジェクト
	 */
	public void Create(GameObject parent_object)
	{
		m_die_effect_object = aeGameObject.Create(DIE_EFFECT_OBJECT_NAME);
		aeGameObject.AddChild(parent_object, m_die_effect_object);
	}


	/**
	  実行
	  */
	public void Execution()
	{
		// Returning here means no particle action runs in the same call. With three enemies
		// registered, the bursts play on calls 1 to 3 and the particles on calls 4 to 6.
		if (m_disapper_effect_actions.Count > 0)
		{
			m_disapper_effect_actions[0]();
			m_disapper_effect_actions.RemoveAt(0);
			return;
		}
		if (m_die_particle_effect_actions.Count > 0)
		{
			m_die_particle_effect_actions[0]();
			m_die_particle_effect_actions.RemoveAt(0);
		}
	}

	/**
	 崩壊エフェクト再生リストに登録

	  @param die_effect　爆発エフェクト
	  @param position 爆発位置
	 */
	public void Regist(aeEffectFileName.eList die_effect, Vector3 position, int particle_count)
	{
		//爆発エフェクトの再生予約
		m_disapper_effect_actions.Add(() =>
		{
			aeEffectManager.Regist(die_effect, position, Vector3.zero, Vector3.one);

		});

		// A count of zero or less queues no particle action, so only the burst plays.
		if (particle_count > 0)
		{
			//パーティクル再生予約
			m_die_particle_effect_actions.Add(() =>
			{
				AppEnemyParticleComponent effect = this.GetEnemyParticle();
				effect.GetTransform().position = position;
				// The float cast avoids integer division, which would give 0 for any count below
				// 50. A count of 25 gives 0.5, and 50 gives 1.0.
				effect.StartEffect(m_die_effect_object.transform, (float)particle_count / MAX_EXP);
				this.m_active_enemy_particles.Add(effect);
			});
		}
	}


	// -----------------------------------------------Particle-----------------------------------------------对应的敌人销毁时发出的粒子定义

	/**
	 再生していないEnemyParticleコンポーネントを取得

	 @return 再生していないEnemyParticleコンポーネント
	 */
	private AppEnemyParticleComponent GetEnemyParticle()
	{
		AppEnemyParticleComponent ret;
		// A stopped component is reused first, oldest first. A new copy is made only when the pool
		// is empty.
		if (m_stop_enemy_particles.Count > 0)
		{
			ret = m_stop_enemy_particles[0];
			m_stop_enemy_particles.RemoveAt(0);
		}
		else
		{
			ret = aeGameObject.Copy<AppEnemyParticleComponent>(m_enemy_particle_prefab);
			aeGameObject.AddChild(m_die_effect_object, ret.gameObject);
			// The callback is attached once per copy, and reused components keep it, so each
			// pooled component comes back through OnEffectEnd when it finishes.
			ret.SetEndDelegate(OnEffectEnd);
		}
		return ret;
	}

	/**
	 エフェクト終了

	 @param effect 終了エフェクト
	 */
	private void OnEffectEnd(AppEnemyParticleComponent effect)
	{
		// Puts the finished component back in the pool for GetEnemyParticle to hand out again.
		this.m_active_enemy_particles.Remove(effect);
		m_stop_enemy_particles.Add(effect);
	}
	//-----------------------------------------------Particle-----------------------------------------------


	/// <summary>
	/// 破棄
	/// </summary>
	public override void Dispose()
	{
		// The lists are null after this, so Execution, Pause, Resume and Regist must not be called
		// afterwards.
		base.Dispose();
		m_enemy_particle_prefab = null;
		m_stop_enemy_particles = null;
		m_die_effect_object = null;
		m_disapper_effect_actions = null;
		m_die_particle_effect_actions = null;
		this.m_active_enemy_particles = null;
	}

	/**
	 再開
	 */
	public void Resume()
	{
		// Only particles still in the active list resume; burst effects handed to aeEffectManager
		// are not touched here.
		for (int i = 0; i < m_active_enemy_particles.Count; i++)
		{
			m_active_enemy_particles[i].Resume();
		}
	}

	/**
	 一時停止
	 */
	public void Pause()
	{
		for (int i = 0; i < m_active_enemy_particles.Count; i++)
		{
			m_active_enemy_particles[i].Pause();
		}
	}



}

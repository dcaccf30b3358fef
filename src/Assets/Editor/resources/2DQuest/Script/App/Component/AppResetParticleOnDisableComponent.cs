/*
 * Collects the ParticleSystem components on the objects aeGameObject.GetAllObjects returns for
 * this object. Whenever the object is disabled, it clears their particles so effects start empty
 * when it is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppResetParticleOnDisableComponent : aeMonoBehaviourBase {
	
	private ParticleSystem[] m_particle;
	
	void Awake()
	{
		// The null check means the scan runs only once per instance.
		if (m_particle == null) {
			var objs = aeGameObject.GetAllObjects(this.gameObject);
			List<ParticleSystem> particles = new List<ParticleSystem>();
			int e_max = objs.Count;
			for (int i=0; i<e_max; i++) {
				var particle = aeGameObject.GetComponent<ParticleSystem>(objs[i]);
				if (particle != null) {
					particles.Add(particle);
				}
			}
			m_particle = particles.ToArray();
		}
	}
	
	void OnDisable()
	{
		int m_max = m_particle.Length;
		for(int m=0; m<m_max; m++) {
			m_particle[m].Clear();
		}
	}
}

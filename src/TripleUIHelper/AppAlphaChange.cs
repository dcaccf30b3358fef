/*
 * Fades every renderer under this object by writing ALPHA into the alpha of each material's
 * _MainColor, and only on frames where the value has changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppAlphaChange : MonoBehaviour {
	[Range(0, 1)]
	public float ALPHA = 1;
	private float m_old_alpha;

	private List<Material> m_material_list = new List<Material>();
	// Use this for initialization
	void Awake() {
		m_old_alpha = ALPHA;
		// Materials are collected once, so renderers added later are not faded; renderer.materials
		// returns per-renderer material instances, so shared materials elsewhere are untouched.
		GameObject[] list = aeGameObject.GetAllObjects(gameObject).ToArray();
		foreach(GameObject fuCurrent in list)
		{
			if(fuCurrent.renderer)
			{
				m_material_list.AddRange(fuCurrent.renderer.materials);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Comparing against the last applied value skips the per-material work on frames where
		// ALPHA has not changed.
		if(m_old_alpha != ALPHA)
		{
			m_old_alpha = ALPHA;
			foreach(Material fuCurrent in m_material_list)
			{
				Color color = fuCurrent.GetColor("_MainColor");
				color.a = ALPHA;
				fuCurrent.SetColor("_MainColor", color);
			}
		}
	}
}

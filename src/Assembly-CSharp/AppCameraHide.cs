/*
 * Hides tagged obstacles near this object. Each frame, every collider gathered by SetHideObjects
 * is tested with IsHit against this position offset by Point, using Size. On a hit its GameObject
 * is deactivated; otherwise it is reactivated, and active state is only changed when it differs.
 */
using System.Collections.Generic;

using UnityEngine;

public class AppCameraHide : MonoBehaviour {
	public Vector3 Point = Vector3.zero;
	public float Size = 1.0f;

	private List<AppBoxCollider> m_hide_colliders;

	private void Awake()
	{
		m_hide_colliders = new List<AppBoxCollider>();
	}

	private void Update()
	{
		for (int i = 0; i < m_hide_colliders.Count; i++)
		{
			// Destroyed colliders, and tagged objects lacking an AppBoxCollider, test false here
			// and are skipped.
			if (m_hide_colliders[i])
			{
				if (m_hide_colliders[i].IsHit(transform.position + Point, Size))
				{
					if (m_hide_colliders[i].gameObject.activeSelf)
					{
						m_hide_colliders[i].gameObject.SetActive(false);
					}
				}
				else
				{
					if (!m_hide_colliders[i].gameObject.activeSelf)
					{
						m_hide_colliders[i].gameObject.SetActive(true);
					}
				}
			}
		}
	}

	public void SetHideObjects()
	{
		// Drops earlier entries and shrinks capacity to zero; nothing is hidden until this has
		// been called.
		m_hide_colliders.Clear();
		m_hide_colliders.Capacity = 0;
		GameObject[] temp_ary = aeGameObject.GetGameObjectsWithTag("Camera_Hide");
		for (int i = 0; i < temp_ary.Length; i++)
		{
			m_hide_colliders.Add(temp_ary[i].GetComponent<AppBoxCollider>());
		}
	}
}

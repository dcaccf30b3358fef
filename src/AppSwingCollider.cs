/*
 * A spherical obstacle for swing joints: its centre is the object position plus m_point, and its
 * radius is twice m_size.
 */
using UnityEngine;

public class AppSwingCollider : aeMonoBehaviourBase
{
    public Vector3  m_point = Vector3.zero;
    public float    m_size  = 1.0f;

	//ポイント取得
	public Vector3 GetPosition()
	{
		return transform.position + m_point;
	}

	//半径（幅）取得
	public float GetRadius()
	{
		return m_size * 2f;
	}
}

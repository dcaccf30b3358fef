/*
 * Sphere data for a GameObject: the center is the world position plus m_point in world axes, and
 * the radius is twice m_size, so m_size 1 gives 2.
 */
using UnityEngine;

public class AppSphereCollider : MonoBehaviour
{
	public Vector3 m_point = Vector3.zero;
	public float m_size = 1.0f;
	
	//----------------------------------------------------------------------------------------_GetPosition
	public Vector3 GetPosition()
	{
		return this.transform.position + m_point;
	}
	//----------------------------------------------------------------------------------------_GetRadius
	public float GetRadius()
	{
		return m_size * 2.0f;
	}
}

/*
 * Keeps an object tumbling: each frame its local rotation is multiplied by a quaternion built from
 * m_Vector, and every m_Time seconds m_Vector is turned by random angles of 0 to m_Rotate degrees
 * per axis.
 */
using UnityEngine;

public class AppBubleRotate : MonoBehaviour
{
	public	Vector3	m_Vector;
	public	float	m_Rotate = 2.0f;
	public	float	m_Time;
	
	protected	float	m_NowTime;
	
	// Update is called once per frame
	protected void Update()
	{
		transform.localRotation *= new Quaternion( m_Vector.x, m_Vector.y, m_Vector.z, 1.0f );
		
		m_NowTime += Time.deltaTime;
		if( m_NowTime > m_Time )
		{
			m_Vector = Quaternion.Euler(
				Random.Range( 0.0f, m_Rotate ),
					Random.Range( 0.0f, m_Rotate ),
					Random.Range( 0.0f, m_Rotate )
			) * m_Vector;
			m_NowTime = 0;
		}
		
	}
}

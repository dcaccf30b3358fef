/*
 * Awake finds or adds a Camera and sets its viewport rect from aeViewPort; subclasses must call
 * base.Awake to keep this.
 */
using UnityEngine;

public class aeCameraComponentBase : aeMonoBehaviourBase
{
	protected Camera m_camera = null;
	
	protected virtual void Awake()
	{
		m_camera = aeGameObject.GetComponent<Camera>( this.gameObject );
		if( m_camera == null )
		{
			m_camera = aeGameObject.AddComponent<Camera>( this.gameObject );
		}
		m_camera.rect = aeViewPort.GetViewPortRect();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_camera = null;
	}
}

/*
 * On Awake, after the base camera setup, adds a UICamera with multi-touch off if the object has
 * none.
 */
using UnityEngine;

public class aeCamera2DComponent : aeCameraComponentBase
{
	protected override void Awake()
	{
		base.Awake();
		UICamera ui_camera = aeGameObject.GetComponent<UICamera>( this.gameObject );
		if( ui_camera == null )
		{
			ui_camera = aeGameObject.AddComponent<UICamera>( this.gameObject );
			ui_camera.allowMultiTouch = false;
		}
	}
}

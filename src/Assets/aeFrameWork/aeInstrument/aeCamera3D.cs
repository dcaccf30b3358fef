/*
 * Perspective camera wrapper. Creating by name builds the object through aeCameraBase, turns
 * orthographic off and adds an aeCamera3DComponent. Create(GameObject) is inherited unchanged and
 * skips this setup.
 */
using UnityEngine;

public class aeCamera3D : aeCameraBase
{
	public const string DEFAULT_CAMERA_NAME = "Camera3D"; 

	protected aeCamera3DComponent m_camera_3d = null;

	public override void Dispose()
	{
		m_camera_3d = null;
		base.Dispose();
	}

	/// <summary>
	/// 生成
	/// </summary>
	public void Create()
	{
		Create( DEFAULT_CAMERA_NAME );
	}
	
	public override void Create( string object_name )
	{
		base.Create( object_name );
		Initialize();
	}

	private void Initialize()
	{
		m_camera.isOrthoGraphic = false;
		
		m_camera_3d = aeGameObject.AddComponent<aeCamera3DComponent>( m_game_object );
	}
}

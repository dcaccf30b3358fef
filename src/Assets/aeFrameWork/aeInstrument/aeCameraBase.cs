/*
 * Base wrapper that owns one GameObject with a Camera. Create by name makes the object, and
 * Create(GameObject) adopts an existing one, caches its transform and finds or adds the Camera.
 * The accessors read and write that Camera directly, so they need Create first. Dispose deletes
 * the owned object.
 */
using UnityEngine;

public class aeCameraBase : aeBase
{
	protected Camera m_camera = null;
	protected GameObject m_game_object = null;
	protected Transform m_transform = null;

	/// <summary>
	/// 生成
	/// </summary>
	public virtual void Create( string object_name )
	{
		// Goes through the virtual overload, so a subclass that overrides both gets its setup from
		// each. Creating an aeCamera2D by name therefore runs its Initialize twice.
		Create( aeGameObject.Create( object_name ) );
	}
	
	/// <summary>
	/// 生成
	/// </summary>
	public virtual void Create( GameObject obj )
	{
		m_game_object = obj;
		m_transform = m_game_object.transform;
		m_camera = m_game_object.GetComponent<Camera>();
		if( m_camera == null )
		{
			m_camera = m_game_object.AddComponent<Camera>();
		}
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	public override void Dispose()
	{
		// Deletes the wrapped object even when it was adopted through Create(GameObject) rather
		// than made here.
		base.Dispose();
		m_camera = null;
		m_transform = null;
		if( m_game_object != null )
		{
			aeGameObject.Delete( m_game_object );
			m_game_object = null;
		}
	}

	/// <summary>
	/// ゲームオブジェクトの取得
	/// </summary>
	public GameObject GetGameObject()
	{
		return m_game_object;
	}

	/// <summary>
	/// カメラの取得
	/// </summary>
	public Camera GetCamera()
	{
		return m_camera;
	}
	
	/// <summary>
	/// カメラ座標のセット
	/// </summary>
	public void SetPosition( Vector3 position )
	{
		if( m_transform != null )
		{
			m_transform.position = position;
		}
	}

	/// <summary>
	/// カメラの方向のセット
	/// </summary>
	public void SetAngle( Vector3 angles )
	{
		if( m_transform != null )
		{
			m_transform.eulerAngles = angles;
		}
	}

	/// <summary>
	/// WorldToScreenPoint returns a Vector3; converting it to Vector2 keeps x and y and drops the
	/// depth.
	/// </summary>
	public Vector2 GetScreenPoint( Vector3 world_pos )
	{
		return m_camera.WorldToScreenPoint( world_pos );
	}
	
	public float GetFarClip()
	{
		return m_camera.farClipPlane;
	}
	
	public void SetFarClip( float far )
	{
		m_camera.farClipPlane = far;
	}
	
	public float GetNearClip()
	{
		return m_camera.nearClipPlane;
	}
	
	public void SetNearClip( float near )
	{
		m_camera.nearClipPlane = near;
	}
	
	public float GetDepth()
	{
		return m_camera.depth;
	}
	
	public void SetDepth( float depth )
	{
		// Clamps the value to [-100, 100]; for example, 150 becomes 100.
		if( depth < -100.0f ) depth = -100.0f;
		if( depth > 100.0f ) depth = 100.0f;
		m_camera.depth = depth;
	}
	
	public float GetFieldOfView()
	{
		return m_camera.fieldOfView;
	}
	
	public void SetFieldOfView( float field_of_view )
	{
		// Clamps the value to [1, 179] degrees; for example, 0 becomes 1.
		if( field_of_view < 1.0f ) field_of_view = 1.0f;
		if( field_of_view > 179.0f ) field_of_view = 179.0f;
		m_camera.fieldOfView = field_of_view;
	}
	
	public Rect GetCameraRect()
	{
		return m_camera.rect;
	}
	
	public void SetCameraRect( Rect rect )
	{
		m_camera.rect = rect;
	}
	
	public CameraClearFlags GetCameraClearFlags()
	{
		return m_camera.clearFlags;
	}
	
	public void SetCameraClearFlags( CameraClearFlags camera_clear_flags )
	{
		m_camera.clearFlags = camera_clear_flags;
	}
}

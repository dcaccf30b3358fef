/*
 * Orthographic UI camera wrapper. Each Create overload builds the camera object through
 * aeCameraBase and then runs Initialize, which sets size 1 and makes sure the object carries a
 * UICamera with multi-touch off and an aeCamera2DComponent. The parameterless Create uses the
 * default name.
 */
using UnityEngine;

public class aeCamera2D : aeCameraBase
{
	/// <summary>
	/// デフォルトのカメラ名
	/// </summary>
	private const string DEFAULT_CAMERA_NAME_2D = "Camera2D";
	
	protected UICamera m_ui_camera = null;
	
	protected aeCamera2DComponent m_camera_2d = null;

	/// <summary>
	/// デストラクタ
	/// </summary>
	public override void Dispose()
	{
		m_ui_camera = null;
		m_camera_2d = null;
		base.Dispose();
	}

	/// <summary>
	/// Needs a prior Create; m_ui_camera is null before Create and after Dispose.
	/// </summary>
	public void SetCameraActive( bool active )
	{
		m_ui_camera.enabled = active;
	}
	
	public void SetCameraMultiTouch( bool active )
	{
		m_ui_camera.allowMultiTouch = active;
	}


	/// <summary>
	/// 生成
	/// </summary>
	public override void Create( string object_name )
	{
		base.Create( object_name );
		Initialize();
	}
	
	/// <summary>
	/// 生成
	/// </summary>
	public override void Create( GameObject obj )
	{
		base.Create( obj );
		Initialize();
	}
	
	/// <summary>
	/// 生成
	/// </summary>
	public void Create()
	{
		Create( DEFAULT_CAMERA_NAME_2D );
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		float size = 1.0f;
		m_camera.orthographicSize = size;
		m_camera.isOrthoGraphic = true;

		// An existing UICamera is reused, so the aeCamera2DComponent added below finds it and does
		// not add a second one.
		m_ui_camera = aeGameObject.GetComponent<UICamera>( m_game_object );
		if( m_ui_camera == null )
		{
			m_ui_camera = aeGameObject.AddComponent<UICamera>( m_game_object );
		}
		m_ui_camera.allowMultiTouch = false;

		m_camera_2d = aeGameObject.GetComponent<aeCamera2DComponent>( m_game_object );
		if( m_camera_2d == null )
		{
			m_camera_2d = aeGameObject.AddComponent<aeCamera2DComponent>( m_game_object );
		}
	}

	/// <summary>
	/// カメラへの参照を取得
	/// </summary>
	public UICamera GetUICamera()
	{
		return m_ui_camera;
	}
}

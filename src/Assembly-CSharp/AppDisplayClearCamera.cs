/*
 * Creates a persistent camera and attaches AppDisplayClearObjectComponent to it. The camera has
 * depth -100, so it renders before cameras with higher depth, a black background, and a clip range
 * of only 0.01 to 0.02, so it draws almost no geometry.
 */
using UnityEngine;

public class AppDisplayClearCamera : aeBase
{

	/// <summary>
	/// 生成
	/// </summary>
	public static void Create()
	{
		GameObject temp_obj			= aeGameObject.Create("_AppDisplayClearCamera");
		Camera temp_camera			= temp_obj.AddComponent<Camera>();

		aeGameObject.AddComponent<AppDisplayClearObjectComponent>(temp_obj);

		temp_obj.transform.position	= AppLayerSetting.DISPLAY_CLEAR_CAMERA_POSITION;
		temp_obj.transform.rotation	= Quaternion.Euler(0.0f, 90.0f, 0.0f);
		temp_camera.depth					= -100.0f;
		temp_camera.backgroundColor			= Color.black;
		temp_camera.renderingPath			= RenderingPath.UsePlayerSettings;
		temp_camera.nearClipPlane			= 0.01f;
		temp_camera.farClipPlane			= 0.02f;

		aeGameObject.DontDeleteOnLoad(temp_obj);
	}
}

/*
 * Keeps one static camera object for screen effects. Create builds it as a depth-only-clearing
 * camera with a 45 degree field of view and a 0.3 to 6 clip range, and places it under the parent
 * of "Locator_Camera" when that object exists. GetCameraObject creates the camera on first use,
 * and Dispose deletes it.
 */
using UnityEngine;

public class AppAdvScreenEffectCamera : aeBase
{
    static readonly Vector3 CAMERA_POSITION = new Vector3(0.0f, -1000.0f, 0.0f);
	//名前
	const string MASTER_OBJECT_NAME = "__AppAdvScreenEffectCamera";
	//カメラオブジェクト
	static GameObject m_master_object = null;

	//生成
	public static void Create()
	{
		m_master_object = aeGameObject.Create( MASTER_OBJECT_NAME );
		aeGameObject.AddComponent<aeCamera3DComponent>( m_master_object );

        Camera camera = aeGameObject.GetComponent<Camera>(m_master_object);
        camera.depth = -1.0f;
        camera.fieldOfView = 45.0f;
        camera.nearClipPlane = 0.3f;
        camera.farClipPlane = 6.0f;
        camera.clearFlags = CameraClearFlags.Depth;

        GameObject position_locator = aeGameObject.GetObject("Locator_Camera");
        if (position_locator != null)
        {
            aeGameObject.AddChild(position_locator.transform.parent.gameObject, m_master_object);
        }

        // The position is assigned after parenting, so the offset is local to the locator's parent
        // whenever one was found.
        UnityEngine.Transform trans = m_master_object.transform;
        trans.localPosition = CAMERA_POSITION;
    }

	//画面エフェクトカメラオブジェクト取得
	public static GameObject GetCameraObject()
	{
		if( m_master_object == null ) {
			Create();
		}
		return m_master_object;
	}

	//破棄処理
	public static void Dispose()
	{
		if( m_master_object != null ) {
			aeGameObject.Delete( m_master_object );
		}
	}
}

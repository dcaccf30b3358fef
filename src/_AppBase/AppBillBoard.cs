/*---------------------------------------------------
///////////////////////////////////////////
名称　：ビルボード
処理概要：オブジェクトをカメラの方向に向かせる
----------------------------------------------------*/
public class AppBillBoard : aeMonoBehaviourBase
{
////変数定義
	private UnityEngine.Transform m_camera_transform;
    
////関数定義
//設定
    private void LateUpdate(){
        // Aims at the camera position flattened to this object's own height, so LookAt turns the
        // object only about the vertical axis and it never tilts.
        if(m_camera_transform!=null){
            var pos = m_camera_transform.position;
            pos.y = GetTransform().position.y;
            GetTransform().LookAt( pos, UnityEngine.Vector3.up );
        } else if( UnityEngine.Camera.main ){
            // The camera is cached lazily; on the frame it is found it is only stored, and turning
            // starts on the next frame.
            m_camera_transform = UnityEngine.Camera.main.transform;
        }
    }
}

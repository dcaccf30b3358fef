/*---------------------------------------------------
///////////////////////////////////////////
名称　：ビルボード回転
処理概要：オブジェクトをカメラの方向に向かせる
----------------------------------------------------*/
public class AppBillBordRotate : aeMonoBehaviourBase
{
////変数定義
	private UnityEngine.Transform m_camera_transform;
    
////関数定義
//設定
    private void Awake(){
        // The main camera is read only here; if none exists at Awake, the component disables
        // itself and never looks again.
        if(UnityEngine.Camera.main!=null){
            m_camera_transform = UnityEngine.Camera.main.transform;
        } else {
            this.enabled = false;
        }
    }
    private void LateUpdate(){
        if(m_camera_transform!=null){
            // Copies the camera rotation and adds a half turn about its up axis, so the object's
            // front faces back toward the camera, tilt included.
            GetTransform().rotation = m_camera_transform.rotation * UnityEngine.Quaternion.Euler( 0, 180, 0 );
        }
    }
}

using UnityEngine;

/// <summary>
/// バブルのコンポーネント
/// </summary>
public class AppGalleryBubleComponent : aeMonoBehaviourBase {

	/// <summary>
	/// 消滅距離
	/// </summary>
	private float m_exit_distance;
	
	/// <summary>
	/// 当たった時のデリゲート
	/// </summary>
	private OnHitDelegate m_on_hit;
	
	/// <summary>
	/// 消滅時のデリゲート
	/// </summary>
	private OnExitDelegate m_on_exit;
	
	/// <summary>
	/// 投げられた瞬間の座標
	/// </summary>
	private Vector3 m_throw_start_pos;
	
	/// <summary>
	/// カメラの位置
	/// </summary>
	private Vector3 m_camera_pos;

	/// <summary>
	/// 構築処理
	/// </summary>
	/// <param name="on_hit">当たった時のデリゲート</param>
	/// <param name="on_exit">消滅時のデリゲート</param>
	/// <param name="exit_distance">消滅距離</param>
	/// <param name="camera_pos">カメラ位置</param>
	public void Create(OnHitDelegate on_hit, OnExitDelegate on_exit, float exit_distance, Vector3 camera_pos) {
		this.m_on_hit 					= on_hit;
		this.m_on_exit 					= on_exit;
		this.m_exit_distance 			= exit_distance;
		this.m_throw_start_pos 			= GetTransform().position;
		this.m_camera_pos 				= camera_pos;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		// Distance is measured from the spawn point, not from the camera.
		float distance = Vector3.Distance( m_throw_start_pos, GetTransform().position);
		
		// 消滅距離を超えた際の処理
		if( m_exit_distance < distance) {
			
			// バブルを消すデリゲートを呼び出す
			if( m_on_exit != null) {
				// The callback destroys this component through AddCache; disabling it stops
				// further Update calls until that takes effect.
				m_on_exit( this);	
				// Disabling also makes OnTriggerEnter ignore later contacts, so an exited bubble
				// cannot also report a hit.
				enabled = false;
			}
		}
	}
	
	/// <summary>
	/// 当たった際の処理
	/// </summary>
	/// <param name="other">判定先の情報</param>
	private void OnTriggerEnter( Collider other) {
		// Unity delivers trigger events to disabled scripts too, so the enabled check is what
		// limits each bubble to one hit.
		if( m_on_hit != null && enabled == true) {
			m_on_hit( this, m_camera_pos);
			// 当たった後は飛翔停止
			enabled = false;
		}
	}
	
	/// <summary>
	/// 当たった時のデリゲート
	/// </summary>
	/// <param name="buble">当たったバブルの情報</param>
	/// <param name="camera_pos">判定したカメラの位置情報</param>
	public delegate void OnHitDelegate( AppGalleryBubleComponent buble, Vector3 camera_pos);
	
	/// <summary>
	/// 消滅時のデリゲート
	/// </summary>
	/// <param name="buble">弾かれたバブルの情報</param>
	public delegate void OnExitDelegate( AppGalleryBubleComponent buble);
}

/*
 * A bubble thrown straight from the camera. It follows the drag point at a fixed depth, gets one
 * force toward the released screen point, and flags a hit and then deletion by how far it has
 * travelled.
 */
using UnityEngine;

public class AppDirectBuble : AppBaseBuble{

	protected Vector3 FRONT_VECTOR = new Vector3( 0f, 0f, 10f );
	
	public AppDirectBuble(){
	}

	protected override void PosUpdateCatch (){
		base.PosUpdateCatch ();
	}
	
	/// <summary>
	/// Places the bubble m_FirstPositionDistance in front of the camera under the screen point,
	/// then offsets it by m_PutPositionDifference turned with the camera.
	/// </summary>
	public override void MoveToDragPos( Vector2 _MovePos ) {
		Vector3 pos = new Vector3( _MovePos.x, _MovePos.y, GetBubleSetting().m_FirstPositionDistance );
		
		pos = m_camera.ScreenToWorldPoint( pos );
		
		PullSurface( pos );
		transform.position = pos;
		
		transform.position += m_camera.transform.localRotation * m_buble_setting.m_PutPositionDifference;
	}
	
	/// <summary>
	/// Before a hit, reaching m_TargetFar flags a hit; after that, passing DELETE_POINT flags
	/// deletion. With start depth 2 and target 10, the hit comes after 8 units of travel and
	/// deletion after 38.
	/// </summary>
	protected override void PosUpdateFly (){
		float distance = Vector3.Distance( transform.position, m_fly_start_pos );
		
		m_flying_time += Time.deltaTime;
		if( m_ischaracter_hit ){
			// 当たったらDELETE_POINTまで進んで消える
			if( AppBubleManager.DELETE_POINT < distance + GetBubleSetting().m_FirstPositionDistance ){
				m_isdelete = true;
			}
		} else if( m_TargetFar < distance + GetBubleSetting().m_FirstPositionDistance ){
			// 終端着弾点に着いたら当たる処理へ
			m_ischaracter_hit = true;
		}
		m_flying_pos = transform.position;
	}

	/// <summary>
	/// The release point becomes yaw and pitch, which rotate FRONT_VECTOR scaled by m_ThrowPower;
	/// the camera rotation maps the result to world space, and it is applied as one force.
	/// </summary>
	public override void CalcFlyPath (){
		// 力を加えるのでGravityを使う場合は飛んでいる故の重力で落ちていく
		rigidbody.useGravity = GetBubleSetting().m_use_gravity;
		
		Vector2 fly_vec = GetFieldOfViewParse( GetReleasePos() );
		Quaternion	release = Quaternion.Euler( -fly_vec.y, fly_vec.x, 0 );
		Vector3	force_dir = release * FRONT_VECTOR * GetBubleSetting().m_ThrowPower;
		// この後世界座標に対応する
		force_dir = m_camera_transform.rotation * force_dir;
		GetTransform().rotation = Quaternion.LookRotation( force_dir.normalized, Vector3.up );
		
		// 移動の力をかける
		rigidbody.AddForce( force_dir );
		
		m_fly_start_pos = transform.position;
	}

	/// <summary>
	/// Maps a screen point to degrees from the view centre. With field of view 60 and a full-size
	/// viewport rect, a tap at the top edge gives y = 60 * (H/2) / H = 30.
	/// </summary>
	public Vector2 GetFieldOfViewParse( Vector2 _screenpos ){
		Rect rect = aeViewPort.GetViewPortRect();
		
		float x = m_camera.fieldOfView * (aeViewPort.GetScreenWidth() / aeViewPort.GetScreenHeight()) / 2;
		x = x * ( _screenpos.x - Screen.width / 2 ) / ((float)Screen.width / 2);	// 画面の座標を -1 〜 +1 にしてからZoom適応
		x /= rect.width;
		float y = m_camera.fieldOfView * 2;
		y = y * ( _screenpos.y - Screen.height / 2 ) / Screen.height / 2;
		y /= rect.height;
		
		return new Vector2( x, y );
	}
}

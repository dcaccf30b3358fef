using UnityEngine;

/// <summary>
/// GCV用施設データ
/// </summary>
public class AppGCVMasterBG{
	/// <summary>
	/// 座標
	/// </summary>
	private Vector3 m_pos;
	/// <summary>
	/// 角度
	/// </summary>
	private Vector3 m_angle;
	/// <summary>
	/// 時間帯
	/// </summary>
	private eTimeZone m_time;
	/// <summary>
	/// 見える時間
	/// </summary>
	private int m_set_time;
	

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="pos_x">座標X</param>
	/// <param name="pos_y">座標Y</param>
	/// <param name="pos_z">座標Z</param>
	/// <param name="angle_y">角度Y</param>
	/// <param name="time">時間帯</param>
	/// <param name="set_time">見え方の時間</param>
	public AppGCVMasterBG( float pos_x, float pos_y, float pos_z, float angle_y, int time, int set_time){
		m_pos = new Vector3( pos_x, pos_y, pos_z);
		// Only the Y rotation comes from the data; X and Z are always zero.
		m_angle = new Vector3( 0, angle_y, 0);
		// The int is cast without a range check, so an unknown value gives an eTimeZone outside
		// the declared members.
		m_time = (eTimeZone)time;
		m_set_time = set_time;
	}
	/// <summary>
	/// 座標を取得
	/// </summary>
	public Vector3 GetPosition(){
		return m_pos;
	}
	/// <summary>
	/// 回転を取得
	/// </summary>
	public Vector3 GetAngle(){
		return m_angle;
	}
	/// <summary>
	/// 時間割を取得
	/// </summary>
	public eTimeZone GetTimeZone(){
		return m_time;
	}
	/// <summary>
	/// 見え方の時間割を取得
	/// </summary>
	public int GetSetTime(){
		return m_set_time;
	}
}

/*
 * Moves a camera along an arc around a pivot over a set number of frames while blending its Euler
 * angles toward a target. MoveTarget sets the moving flag and starts a coroutine. Each frame the
 * coroutine interpolates the yaw around the pivot, the XZ distance to the pivot and the height in
 * straight lines. At the end it snaps to the exact target position and angles and clears the flag.
 * IsMoving reports the flag, and StopAnimation stops every coroutine on this behaviour and clears
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カメラを動かす。
/// </summary>
public class AppCameraAnimation : aeMonoBehaviourBase {

	public float MAX_DISTANCE;

	/// <summary>移動しているフラグ。 </summary>
	private bool m_Moving = false;

	/// <summary>デフォルトフレーム </summary>
	private const int FRAME = 42;
	
	/// <summary>デフォルト移動フレーム </summary>
	private const int CORECTION_FRAME = 3;

	/// <summary>
	/// カメラの移動。
	/// </summary>
	/// <param name="move_target_pos"></param>
	/// <param name="move_target_angle"></param>
	/// <param name="rotate_target_pos"></param>
	public void MoveTarget(Vector3 move_target_pos, Vector3 move_target_angle, Vector3 rotate_target_pos)
	{
		// Uses 42 frames by default.
		MoveTarget(FRAME, CORECTION_FRAME, move_target_pos, move_target_angle, rotate_target_pos);
	}

	/// <summary>
	/// カメラの移動。
	/// </summary>
	/// <param name="move_frame"></param>
	/// <param name="corection_frame"></param>
	/// <param name="move_target_pos"></param>
	/// <param name="move_target_angle"></param>
	/// <param name="rotate_target_pos"></param>
	public void MoveTarget(int move_frame, int corection_frame, Vector3 move_target_pos, Vector3 move_target_angle, Vector3 rotate_target_pos)
	{
		m_Moving = true;
		StartCoroutine(MoveTargetCoroutine(move_frame, corection_frame, move_target_pos, move_target_angle, rotate_target_pos));
	}
	
	/// <summary>
	/// -180～180の範囲に直す。
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	private float ConvertRotateAngle(float input)
	{
		// Wraps once, so inputs up to 540 in size land in range, e.g. 270 → −90, −200 → 160 and
		// 540 → 180.
		if (Mathf.Abs(input) > 180f)
		{
			input += 360f * (input > 0f ? -1f : 1f);

			return input % 360f;
		}

		return input;
	}

	/// <summary>
	/// ターゲット。
	/// </summary>
	/// <param name="move_frame"></param>
	/// <param name="corection_frame"></param>
	/// <param name="move_target_pos"></param>
	/// <param name="move_target_angle"></param>
	/// <param name="rotate_target_pos"></param>
	/// <returns></returns>
	private IEnumerator MoveTargetCoroutine(int move_frame, int corection_frame, Vector3 move_target_pos, Vector3 move_target_angle, Vector3 rotate_target_pos)
	{
		Transform trans = GetTransform();
		
		// コンバートしとく。
		move_target_angle = new Vector3(ConvertRotateAngle(move_target_angle.x), 
		                                ConvertRotateAngle(move_target_angle.y),
		                                ConvertRotateAngle(move_target_angle.z));
		// スタート地点。
		Vector3 start_angle = trans.eulerAngles;
		// The start angles are brought into the same range as the target, so their difference is
		// measured consistently.
		start_angle = new Vector3(ConvertRotateAngle(start_angle.x), 
		                          ConvertRotateAngle(start_angle.y),
		                          ConvertRotateAngle(start_angle.z));
		
		// 回す位置。
		Vector3 start_position = trans.position;
		
		// 同じXZの平面で見る。(高さの違いは補正で)
		float start_distance = Vector2.Distance(new Vector2(start_position.x, start_position.z), new Vector2(rotate_target_pos.x, rotate_target_pos.z));
		// Distances are measured in the XZ plane only; the height is interpolated on its own.
		float end_distance = Vector2.Distance(new Vector2(move_target_pos.x, move_target_pos.z), new Vector2(rotate_target_pos.x, rotate_target_pos.z));
		float start_to_end = end_distance - start_distance;
		
		// 高さの違い。
		float height_diff = move_target_pos.y - start_position.y;
		
		// 角度の違い。
		float start_rot_angle = (Mathf.Atan2(start_position.x - rotate_target_pos.x, start_position.z - rotate_target_pos.z) * 180) / Mathf.PI;
		// Atan2(dx, dz) gives yaw from +Z in degrees, which matches the Quaternion.Euler(0, yaw,
		// 0) × forward used in the loop.
		float end_rot_angle = (Mathf.Atan2(move_target_pos.x - rotate_target_pos.x, move_target_pos.z - rotate_target_pos.z) * 180) / Mathf.PI;
		// Normalising makes the orbit take the shorter way, e.g. from 170 to −170 gives 20, not
		// −340.
		float angle_diff = ConvertRotateAngle(end_rot_angle - start_rot_angle);
		
		// 角度の補間のマージン。
		Vector3 margin_look = move_target_angle - start_angle;
		
		// 方向制御。
		if (margin_look.y * angle_diff < 0)
		{
			// When the look yaw and the orbit turn in opposite directions, the look change is
			// shifted by a full turn, e.g. −200 with orbit 30 becomes 160.
			margin_look.y = ConvertRotateAngle(margin_look.y + (360f * (margin_look.y < 0f ? 1f : -1f)));
		}
		
		margin_look.x %= 360f;
		margin_look.y %= 360f;
		margin_look.z %= 360f;
		
		int sum = 0;
		
		for (int i = 0; i < move_frame; i++)
		{
			// The fraction runs from 1/move_frame up to 1, so the first frame already moves, e.g.
			// 1/42 to 42/42.
			float delta = (float)(++sum) / (float)move_frame;
			
			// 座標指定。
			Vector3 pos = rotate_target_pos + Quaternion.Euler(0f, start_rot_angle + (delta * angle_diff), 0f) * Vector3.forward * (start_distance + (start_to_end * delta));
			pos.y = start_position.y + (height_diff * delta);
			trans.position = pos;
			
			// 角度指定。
			trans.eulerAngles = start_angle + (margin_look * delta);
			
			// One step per rendered frame.
			yield return null;
		}
		
		// ここで正確な位置に補正。
		trans.position = move_target_pos;
		// Snaps to the exact target to remove any interpolation error.
		trans.eulerAngles = move_target_angle;
		
		m_Moving = false;
		
		yield break;
	}

	/// <summary>
	/// 移動中か。
	/// </summary>
	/// <returns></returns>
	public bool IsMoving()
	{
		return m_Moving;
	}

	/// <summary>
	/// 全てのアニメーションを停止する。
	/// </summary>
	public void StopAnimation()
	{
		// Stops every coroutine on this behaviour, not only the move.
		StopAllCoroutines();
		m_Moving = false;
	}
}

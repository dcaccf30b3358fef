/*
 * Drives an orbit camera from touches read from aeTouchManager. One-finger drags are mapped
 * through SINGLE_WIDTH and SINGLE_HEIGHT, two-finger drags through DOUBLE_WIDTH and DOUBLE_HEIGHT,
 * and a two-finger pinch zooms. Touch positions are scaled to the default screen size by
 * FixScreenScale. A gesture is locked to a horizontal, vertical or zoom mode once it travels past
 * DRAG_CANCEL_DISTANCE from where it started. Rotations swing the camera around VIEW_TARGET, pans
 * move camera and target together, and height and view distance limits clamp both. SetUpdateFlg
 * pauses all handling and SetControlRect limits where touches act.
 */
using UnityEngine;

public class AppViewerCamera : MonoBehaviour
{

	public enum eControlType
	{
		None,
		MoveX,
		MoveY,
		RotateX,
		RotateY,
	}

	private enum eMoveType
	{
		None,
		Width,
		Height,
		Zoom,
	}

	/// <summary>
	/// Pivot for rotations and reference point for the zoom distance limits; pans move it together
	/// with the camera.
	/// </summary>
	public Vector3 VIEW_TARGET;

	/// <summary>
	/// Drag distance divided by these gives degrees: x for yaw, y for pitch.
	/// </summary>
	public Vector2 ROTATE_SPEED = new Vector2(5, 20);
	public float MAX_ANGLE = 30;
	public float MIN_ANGLE = -20;

	public float MAX_VIEW_DISTANCE = 50;
	public float MIN_VIEW_DISTANCE = 10;
	public float SPEED = 0.025f;

	public float MAX_HEIGHT = 40;
	public float MIN_HEIGHT = 5;

	public eControlType SINGLE_WIDTH = eControlType.RotateY;
	public eControlType SINGLE_HEIGHT = eControlType.RotateX;
	public eControlType DOUBLE_WIDTH = eControlType.MoveX;
	public eControlType DOUBLE_HEIGHT = eControlType.MoveY;

	public bool ZOOM_FLAG = true;

	/// <summary>
	/// When true, only the locked axis is applied and the lock is released when a frame's movement
	/// drops under MOVE_CANCEL_DISTANCE; when false, both axes apply once any lock is taken.
	/// </summary>
	public bool MOVE_WIDTH_HEIGHT_CHECK;
	private const int MAX_TOUCH_COUNT = 2;
	private const float DRAG_CANCEL_DISTANCE = 10;
	private const float MOVE_CANCEL_DISTANCE = 3;
	private static Rect DEFAULT_CONTORL_RECT = new Rect(0, 0, 1, 1);

	private Transform		m_transform		= null;
	/// <summary>
	/// Touch count from the previous frame; deltas are applied only when it matches the current
	/// count, so the first frame of a gesture only records points.
	/// </summary>
	private int				m_old_count		= 0;
	private Vector2[]		m_old_point		= null;
	private Vector2[]		m_start_point		= null;
	private eMoveType		m_single_move_type			= eMoveType.None;
	private eMoveType		m_double_move_type			= eMoveType.None;
	private bool			m_is_update				= true;
	/// <summary>
	/// Normalised area where touches act; its width and height are used as right and top edges, see
	/// IsControlRect.
	/// </summary>
	private Rect			m_control_rect			= DEFAULT_CONTORL_RECT;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		m_transform = transform;
		m_old_point = new Vector2[MAX_TOUCH_COUNT];
		m_old_point[0] = m_old_point[1] = Vector2.zero;
		m_start_point = new Vector2[MAX_TOUCH_COUNT];
		m_start_point[0] = m_start_point[1] = Vector2.zero;
		m_single_move_type = eMoveType.None;
		m_double_move_type = eMoveType.None;
		m_is_update = true;
		m_control_rect = DEFAULT_CONTORL_RECT;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		if (!m_is_update)
		{
			return;
		}

		TouchUpdate();
	}

	private void TouchUpdate()
	{
		aeTouchManager temp_manager = aeTouchManager.GetInstance();
		int temp_count = temp_manager.GetTouchCount();
		

		//開始ポイント保存
		for (int i = 0; i < temp_count; i++)
		{
			// Start points are kept per touch index and decide which axis or mode a gesture locks
			// to.
			if (temp_manager.GetTouchData()[i].status == aeTouchManager.eTouchState.Start)
			{
				m_start_point[i] = temp_manager.GetTouchData()[i].position;
			}
		}

		//行動の初期化
		if (temp_count == 0)
		{
			m_single_move_type	= eMoveType.None;
			m_double_move_type	= eMoveType.None;
		}

		//シングルタッチ
		if (temp_count == 1)
		{
			// Switching between one and two fingers drops the other mode's lock.
			m_double_move_type = eMoveType.None;
			Vector2 temp_point = temp_manager.GetTouchData()[0].position;
			if (m_old_count == 1)
			{
				SingleTouchControl(m_start_point[0], temp_point, m_old_point[0]);
			}
			m_old_point[0] = temp_point;
		}

		//マルチタッチ
		if (temp_count == 2)
		{
			m_single_move_type = eMoveType.None;
			Vector2 temp_point_1 = temp_manager.GetTouchData()[0].position;
			Vector2 temp_point_2 = temp_manager.GetTouchData()[1].position;
			if (m_old_count == 2)
			{
				// Distances use scaled points, while the midpoints stay in pixels and are scaled
				// inside DoubleTouchControl.
				float temp_now_dist		= Vector2.Distance(FixScreenScale(temp_point_1), FixScreenScale(temp_point_2));
				float temp_old_dist		= Vector2.Distance(FixScreenScale(m_old_point[0]), FixScreenScale(m_old_point[1]));
				float temp_start_dist	= Vector2.Distance(FixScreenScale(m_start_point[0]), FixScreenScale(m_start_point[1]));
				Vector2 temp_now_point	= (temp_point_1 + temp_point_2) / 2.0f;
				Vector2 temp_old_point	= (m_old_point[0] + m_old_point[1]) / 2.0f;
				Vector2 temp_start_point = (m_start_point[0] + m_start_point[1]) / 2.0f;
				DoubleTouchControl(temp_start_point, temp_now_point, temp_old_point, temp_start_dist, temp_now_dist, temp_old_dist);
			}
			m_old_point[0] = temp_point_1;
			m_old_point[1] = temp_point_2;
		}

		m_old_count = temp_count;
	}

	/// <summary>
	/// シングルタッチ時の挙動制御
	/// </summary>
	private void SingleTouchControl(Vector2 start_point, Vector2 now_point, Vector2 old_point)
	{
		start_point = FixScreenScale(start_point);
		now_point = FixScreenScale(now_point);
		old_point = FixScreenScale(old_point);

		//動き始めは横か縦の動きに絞る
		if (m_single_move_type == eMoveType.None &&
			Vector2.Distance(start_point, now_point) > DRAG_CANCEL_DISTANCE)
		{
			float temp_x_dist = Mathf.Abs(start_point.x - now_point.x);
			float temp_y_dist = Mathf.Abs(start_point.y - now_point.y);

			// Example: start (100,100), now (104,112): the distance is about 12.6, which exceeds
			// 10, and x 4 is less than y 12, so Height is chosen; equal offsets choose Width.
			m_single_move_type = temp_x_dist < temp_y_dist ? eMoveType.Height : eMoveType.Width;
		}

		switch (m_single_move_type)
		{
			case eMoveType.Width:
				if (MOVE_WIDTH_HEIGHT_CHECK)
				{
					ControlFromType(SINGLE_WIDTH, now_point, old_point);

					// Releasing the lock lets the next frame choose the axis again from the whole
					// offset since the touch started.
					if (Vector2.Distance(now_point, old_point) < MOVE_CANCEL_DISTANCE)
					{
						m_single_move_type = eMoveType.None;
					}
				}
				else
				{
					ControlFromType(SINGLE_WIDTH, now_point, old_point);
					ControlFromType(SINGLE_HEIGHT, now_point, old_point);
				}
				break;
			case eMoveType.Height:
				if (MOVE_WIDTH_HEIGHT_CHECK)
				{
					ControlFromType(SINGLE_HEIGHT, now_point, old_point);

					if (Vector2.Distance(now_point, old_point) < MOVE_CANCEL_DISTANCE)
					{
						m_single_move_type = eMoveType.None;
					}
				}
				else
				{
					ControlFromType(SINGLE_WIDTH, now_point, old_point);
					ControlFromType(SINGLE_HEIGHT, now_point, old_point);
				}
				break;
		}
	}

	/// <summary>
	/// ダブルタッチ時の挙動制御
	/// </summary>
	void DoubleTouchControl(Vector2 start_point, Vector2 now_point, Vector2 old_point, float start_dist, float now_dist, float old_dist)
	{
		

		start_point = FixScreenScale(start_point);
		now_point = FixScreenScale(now_point);
		old_point = FixScreenScale(old_point);

		//動き始めは横か縦の動きに絞る
		if (m_double_move_type == eMoveType.None)
		{
			// If the midpoint has travelled further than the finger spread has changed, the
			// gesture is a pan, otherwise a pinch; either must exceed DRAG_CANCEL_DISTANCE before
			// a mode is taken.
			if (Vector2.Distance(start_point, now_point) > Mathf.Abs(now_dist - start_dist))
			{
				if (Vector2.Distance(start_point, now_point) > DRAG_CANCEL_DISTANCE)
				{
					float temp_x_dist = Mathf.Abs(start_point.x - now_point.x);
					float temp_y_dist = Mathf.Abs(start_point.y - now_point.y);

					m_double_move_type = temp_x_dist < temp_y_dist ? eMoveType.Height : eMoveType.Width;
				}
			}
			else
			{
				if (Mathf.Abs(now_dist - start_dist) > DRAG_CANCEL_DISTANCE)
				{
					m_double_move_type = eMoveType.Zoom;
				}
			}
		}

		switch (m_double_move_type)
		{
			case eMoveType.Width:
				if (MOVE_WIDTH_HEIGHT_CHECK)
				{
					ControlFromType(DOUBLE_WIDTH, now_point, old_point);

					if (Vector2.Distance(now_point, old_point) < MOVE_CANCEL_DISTANCE)
					{
						m_double_move_type = eMoveType.None;
					}
				}
				else
				{
					ControlFromType(DOUBLE_WIDTH, now_point, old_point);
					ControlFromType(DOUBLE_HEIGHT, now_point, old_point);
				}
				break;
			case eMoveType.Height:
				if (MOVE_WIDTH_HEIGHT_CHECK)
				{
					ControlFromType(DOUBLE_HEIGHT, now_point, old_point);

					if (Vector2.Distance(now_point, old_point) < MOVE_CANCEL_DISTANCE)
					{
						m_double_move_type = eMoveType.None;
					}
				}
				else
				{
					ControlFromType(DOUBLE_WIDTH, now_point, old_point);
					ControlFromType(DOUBLE_HEIGHT, now_point, old_point);
				}
				break;
			case eMoveType.Zoom:
				// Change in spread since the last frame, positive when the fingers move apart.
				Zoom(now_dist - old_dist, now_point);
				if (Mathf.Abs(now_dist - old_dist) < MOVE_CANCEL_DISTANCE)
				{
					m_double_move_type = eMoveType.None;
				}
				break;
		}
	}

	private void ControlFromType(eControlType type, Vector2 now_point, Vector2 old_point)
	{
		switch (type)
		{
			case eControlType.MoveX:
				MoveX(now_point, old_point);
				break;
			case eControlType.MoveY:
				MoveY(now_point, old_point);
				break;
			case eControlType.RotateX:
				RotateX(now_point, old_point);
				break;
			case eControlType.RotateY:
				RotateY(now_point, old_point);
				break;
		}
	}

	private void MoveX(Vector2 now_point, Vector2 old_point)
	{
		if (!IsControlRect(now_point)) { return; }

		float temp_dist		= now_point.x - old_point.x;
		// With SPEED 0.025 a 40 unit drag moves 1 world unit; subtracting moves the camera
		// opposite to the drag.
		Vector3 temp_dist_v	= m_transform.right * temp_dist * SPEED;

		m_transform.position	-= temp_dist_v;
		VIEW_TARGET				-= temp_dist_v;
	}

	private void MoveY(Vector2 now_point, Vector2 old_point)
	{
		if (!IsControlRect(now_point)) { return; }

		float temp_dist		= now_point.y - old_point.y;
		Vector3 temp_dist_v = Vector3.up * temp_dist * SPEED;

		Vector3 temp_min = m_transform.position;
		temp_min.y = MIN_HEIGHT;
		Vector3 temp_target_min = VIEW_TARGET;
		temp_target_min.y = MIN_HEIGHT;

		// Only the first limit hit applies, and any hit skips the move: the camera is set to
		// MIN_HEIGHT, or the target to MIN_HEIGHT or MAX_HEIGHT. The camera itself has no upper
		// limit here.
		if ((m_transform.position - temp_dist_v).y < MIN_HEIGHT)
		{
			m_transform.position = temp_min;
			return;
		}
		if ((VIEW_TARGET - temp_dist_v).y < MIN_HEIGHT)
		{
			VIEW_TARGET = temp_target_min;
			return;
		}
		if ((VIEW_TARGET - temp_dist_v).y > MAX_HEIGHT)
		{
			VIEW_TARGET.y = MAX_HEIGHT;
			return;
		}

		m_transform.position	-= temp_dist_v;
		VIEW_TARGET				-= temp_dist_v;
	}

	private void RotateX(Vector2 now_point, Vector2 old_point)
	{
		if (!IsControlRect(now_point)) { return; }

		float temp_dist = now_point.y - old_point.y;
		// Example: a 20 unit vertical drag with ROTATE_SPEED.y 20 gives 1 degree about the
		// camera's negated right axis.
		temp_dist /= ROTATE_SPEED.y;
		Vector3 temp_axis = -m_transform.right;

		Vector3 temp_position = m_transform.position;
		Vector3 temp_angle = m_transform.eulerAngles;
		m_transform.RotateAround(VIEW_TARGET, temp_axis, temp_dist);

		// eulerAngles.x lies in 0 to 360, so with MAX_ANGLE 30 and MIN_ANGLE -20 only 0 to 30 and
		// 340 to 360 are kept. A positive MIN_ANGLE instead keeps only MIN_ANGLE to MAX_ANGLE;
		// anything else restores the saved pose.
		bool half_angle = (base.transform.eulerAngles.x > MAX_ANGLE && base.transform.eulerAngles.x < (360.0f + MIN_ANGLE));
		if (MIN_ANGLE > 0.0f) { half_angle = base.transform.eulerAngles.x > MAX_ANGLE || base.transform.eulerAngles.x < MIN_ANGLE; }
		if (half_angle)
		{
			m_transform.position = temp_position;
			m_transform.eulerAngles = temp_angle;
		}

		if (m_transform.position.y < MIN_HEIGHT)
		{
			m_transform.position = temp_position;
			m_transform.eulerAngles = temp_angle;
		}
	}

	private void RotateY(Vector2 now_point, Vector2 old_point)
	{
		if (!IsControlRect(now_point)) { return; }

		float temp_dist = now_point.x - old_point.x;
		// Yaw around world up through VIEW_TARGET; for example 10 units with ROTATE_SPEED.x 5
		// gives 2 degrees.
		temp_dist /= ROTATE_SPEED.x;
		m_transform.RotateAround(VIEW_TARGET, Vector3.up, temp_dist);
	}

	private void Zoom(float scale, Vector3 point)
	{
		if (!IsControlRect(point)) { return; }
		if (!ZOOM_FLAG) { return; }

		// The scaled pinch midpoint is turned back into pixels for the ray.
		Ray temp_ray = camera.ScreenPointToRay(new Vector3(point.x * Screen.width / aeViewPort.GetDefaultScreenWidth(), point.y * Screen.height / aeViewPort.GetDefaultScreenHeight(), 0));
		Vector3 temp_distance_vector = m_transform.forward;
		// Moves along the camera's forward direction but takes the vertical part from the ray
		// through the pinch point, so the vector is no longer unit length.
		temp_distance_vector.y = temp_ray.direction.y;

		if (temp_distance_vector.y > 0)
		{
			// The vertical part is capped by the direction from the camera to the world points (0,
			// MAX_HEIGHT, 0) and (0, MIN_HEIGHT, 0).
			Vector3 temp_max_vector = (new Vector3(0, MAX_HEIGHT, 0) - m_transform.position).normalized;
			if (temp_distance_vector.y > temp_max_vector.y)
			{
				temp_distance_vector.y = temp_max_vector.y;
			}
		}
		else
		{
			Vector3 temp_min_vector = (new Vector3(0, MIN_HEIGHT, 0) - m_transform.position).normalized;
			if (temp_distance_vector.y < temp_min_vector.y)
			{
				temp_distance_vector.y = temp_min_vector.y;
			}
		}

		Vector3 temp_position = m_transform.position + temp_distance_vector * scale * SPEED;
		if (temp_position.y < MIN_HEIGHT) { temp_position.y = MIN_HEIGHT; }

		//到達点が逆行しない
		if (scale > 0)
		{
			Vector3 temp_target = VIEW_TARGET;
			temp_target.y = GetTargetHeight();
			float temp_distance = Vector3.Distance(temp_target, temp_position);
			// If moving would bring the camera closer than MIN_VIEW_DISTANCE to the target,
			// measured at GetTargetHeight, the step is replaced by the current distance minus
			// MIN_VIEW_DISTANCE along the same vector.
			if (temp_distance < MIN_VIEW_DISTANCE)
			{
				float temp_target_dist = Vector3.Distance(temp_target, m_transform.position) - MIN_VIEW_DISTANCE;
				temp_position = m_transform.position + temp_distance_vector * temp_target_dist;
			}
		}
		else
		{
			float temp_distance = Vector3.Distance(VIEW_TARGET, temp_position);
			// Pinching in past MAX_VIEW_DISTANCE likewise uses the current distance minus
			// MAX_VIEW_DISTANCE, which is negative while inside the limit, so the camera backs off
			// along the vector.
			if (temp_distance > MAX_VIEW_DISTANCE)
			{
				float temp_dist = Vector3.Distance(VIEW_TARGET, m_transform.position) - MAX_VIEW_DISTANCE;
				temp_position = m_transform.position + temp_distance_vector * temp_dist;
			}
		}

		m_transform.position = temp_position;

		// The target height is derived again from the new camera pose and clamped to the height
		// range.
		VIEW_TARGET.y = GetTargetHeight();
		if (VIEW_TARGET.y < MIN_HEIGHT) { VIEW_TARGET.y = MIN_HEIGHT; }
		if (VIEW_TARGET.y > MAX_HEIGHT) { VIEW_TARGET.y = MAX_HEIGHT; }
	}

	private Vector2 FixScreenScale(Vector2 point)
	{
		// Converts pixels to default-screen units; for example, a default width of 640 on a 1280
		// pixel screen halves x.
		float temp_default_width = aeViewPort.GetDefaultScreenWidth();
		float temp_default_height = aeViewPort.GetDefaultScreenHeight();
		float temp_scale_width = temp_default_width / Screen.width;
		float temp_scale_height = temp_default_height / Screen.height;
		point.x *= temp_scale_width;
		point.y *= temp_scale_height;
		return point;
	}

	private Vector3 GetMinPosition()
	{
		// Temporarily swings the camera around VIEW_TARGET by its own pitch angle about the
		// negated right axis, records where it lands, then restores position and angles.
		Vector3 temp_axis = -m_transform.right;

		Vector3 temp_position = m_transform.position;
		Vector3 temp_angle = m_transform.eulerAngles;
		m_transform.RotateAround(VIEW_TARGET, temp_axis, temp_angle.x);
		Vector3 temp_res =  m_transform.position;

		m_transform.position = temp_position;
		m_transform.eulerAngles = temp_angle;

		return temp_res;
	}

	private bool IsControlRect(Vector2 pos)
	{
		// The full-screen default rect accepts every point without checking.
		if (m_control_rect == DEFAULT_CONTORL_RECT) { return true; }
		float x = pos.x / aeViewPort.GetDefaultScreenWidth();
		float y = pos.y / aeViewPort.GetDefaultScreenHeight();
		// A point is inside when x runs from rect.x to rect.width and y from rect.y to
		// rect.height, both normalised, so (0.5,0,1,1) is the right half.
		if (x >= m_control_rect.x && x <= m_control_rect.width && y >= m_control_rect.y && y <= m_control_rect.height)
		{
			return true;
		}
		return false;
	}

	public float GetTargetHeight()
	{
		// Same temporary swing as GetMinPosition, returning only the height; Zoom uses it as the
		// target's height.
		Vector3 temp_axis = -m_transform.right;

		Vector3 temp_position = m_transform.position;
		Vector3 temp_angle = m_transform.eulerAngles;
		m_transform.RotateAround(VIEW_TARGET, temp_axis, temp_angle.x);
		float temp_res = m_transform.position.y;

		m_transform.position = temp_position;
		m_transform.eulerAngles = temp_angle;
		return temp_res;
	}

	public void SetUpdateFlg(bool flg)
	{
		m_is_update = flg;
	}

	public void SetControlRect(Rect rect)
	{
		m_control_rect = rect;
	}

	public void ResetControlRect()
	{
		m_control_rect = DEFAULT_CONTORL_RECT;
	}

}

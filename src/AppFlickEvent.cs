/*
 * Recognises a single-finger flick and reports it as one of four directions. Each Execution call
 * looks at the first touch: the first call that sees a touch stores its start position, every call
 * with a touch stores the latest position as the end, and the first call with no touches ends the
 * gesture and runs OnFlick once. OnFlick drops the gesture if the optional area check fails or the
 * movement is too short. Otherwise it turns the movement angle into a direction and passes it to
 * the registered callback. Execution has to be called repeatedly, for example once per frame, for
 * start and end to be tracked.
 */
using UnityEngine;
using aeInput;
using aeUnityEngine;

public class AppFlickEvent : aeObjectTask
{
	public enum eDirection
	{
		Up,
		Right,
		Left,
		Down
	}

	public AppFlickEvent()
	{
		Initialize();
	}

	public override void Execution()
	{
		if(m_touch_stay == false && aeTouch.GetCount() > 0)
		{
			// On the call that first sees a touch, the next block also sets the end position, so a
			// tap without movement gives a distance of zero.
			m_start_pos = aeTouch.GetTouches()[0].position;
			m_touch_stay = true;
		}

		if(m_touch_stay == true && aeTouch.GetCount() > 0)
		{
			m_end_pos = aeTouch.GetTouches()[0].position;
		}

		// A release is noticed only on a call where the touch count is already zero. Only then is
		// the gesture evaluated.
		if(m_touch_stay == true && aeTouch.GetCount() == 0)
		{
			m_touch_stay = false;
			OnFlick();
		}
	}
	
	bool IsInArea()
	{
		if(m_flick_area == null)
		{
			return true;
		}

		//実際の画面サイズを取る
		float screen_width  = aeScreen.GetWidth();
		float screen_height = aeScreen.GetHeight();

		//画面の想定サイズを取る
		float width  = aeViewPort.GetScreenWidth();
		float height = aeViewPort.GetScreenHeight();
		Rect viewport_rect = aeViewPort.GetViewPortRect();

		//開始地点と終了地点の座標を（左下 0,0, 右上 1,1）として取る
		Vector2 start = new Vector2((m_start_pos.x - (screen_width / 2)) / screen_width * width / viewport_rect.width, (m_start_pos.y - (screen_height / 2)) / screen_height * height / viewport_rect.height);
		Vector2 end = new Vector2((m_end_pos.x - (screen_width / 2)) / screen_width * width / viewport_rect.width, (m_end_pos.y - (screen_height / 2)) / screen_height * height / viewport_rect.height);
		
		//フリック開始地点の座標がフリックエリア内か調べる
		Bounds area = m_flick_area.Value;
		// Both start and end must lie strictly inside the area's x and y range, so a point exactly
		// on an edge fails. The bounds' z is ignored.
		if(start.x < (area.center.x + area.extents.x) &&
		   start.x > (area.center.x - area.extents.x) &&
		   start.y < (area.center.y + area.extents.y) &&
		   start.y > (area.center.y - area.extents.y) &&
		   end.x < (area.center.x + area.extents.x) &&
		   end.x > (area.center.x - area.extents.x) &&
		   end.y < (area.center.y + area.extents.y) &&
		   end.y > (area.center.y - area.extents.y))
		{
			return true;
		}

		return false;
	}

	void OnFlick()
	{
		if(IsInArea() == false)
		{
			return;
		}

		// The distance uses raw touch positions in screen pixels, not the converted coordinates.
		// With the default length of 0, any release that passes the area check counts.
		if(Vector2.Distance(m_start_pos, m_end_pos) < m_flick_length)
		{
			return;
		}

		//フリック開始座標からフリックした方向がどっちなのかを調べる
		float x = m_end_pos.x - m_start_pos.x;
		float y = m_end_pos.y - m_start_pos.y;
		// Atan2 gives −180..180 degrees. Adding 360 to negative values gives 0..360, so a straight
		// downward drag (x = 0, y = −50) gives −90, becomes 270 and is reported as Down.
		float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
		
		if (angle < 0)
		{
			angle += 360;
		}

		if (m_on_flick != null)
		{
			// Boundaries go to the lower sector: exactly 45 is Right, 135 is Up, 225 is Left and
			// 315 is Down.
			if (angle <= 45 || angle > 315)
			{
				m_on_flick(eDirection.Right);
			}
			else if (angle <= 135 && angle > 45)
			{
				m_on_flick(eDirection.Up);
			}
			else if (angle <= 225 && angle > 135)
			{
				m_on_flick(eDirection.Left);
			}
			else if (angle <= 315 && angle > 225)
			{
				m_on_flick(eDirection.Down);
			}
		}

	}

	public delegate void OnFlickDelegate(eDirection direction);
	public void SetOnFlickDelegate(OnFlickDelegate on_flick)
	{
		m_on_flick = on_flick;
	}

	public Bounds GetFlickArea()
	{
		// Reading Value on an empty nullable throws InvalidOperationException, so SetFlickArea
		// must have been called first.
		return m_flick_area.Value;
	}
	public void SetFlickArea(Bounds flick_area)
	{
		m_flick_area = flick_area;
	}

	public float GetFlickLength()
	{
		return m_flick_length;
	}
	public void SetFlickLength(float flick_length)
	{
		m_flick_length = flick_length;
	}

	Vector3 m_start_pos = Vector3.zero;
	Vector3 m_end_pos = Vector3.zero;
	bool m_touch_stay = false;
	float m_flick_length = 0;
	/// <summary>
	/// Null means no area limit, and IsInArea then accepts every gesture.
	/// </summary>
	Bounds? m_flick_area = null;
	OnFlickDelegate m_on_flick = null;

}

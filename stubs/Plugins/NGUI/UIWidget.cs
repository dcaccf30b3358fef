// Replacement for NGUI: UIWidget, a rectangle of the UI (size, pivot, depth, color and alpha)
// that keeps what is set on it in serialized fields; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] private Color m_color = Color.white;
	[SerializeField] private Pivot m_pivot = Pivot.Center;
	[SerializeField] private int m_width = 100;
	[SerializeField] private int m_height = 100;
	[SerializeField] private int m_depth;
	[SerializeField] private Vector4 m_draw_region = new Vector4(0f, 0f, 1f, 1f);

	public bool fillGeometry = true;

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	public override float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	public Pivot pivot
	{
		get { return m_pivot; }
		set { m_pivot = value; }
	}

	public int width
	{
		get { return m_width; }
		set { m_width = System.Math.Max(0, value); }
	}

	public int height
	{
		get { return m_height; }
		set { m_height = System.Math.Max(0, value); }
	}

	public int depth
	{
		get { return m_depth; }
		set { m_depth = value; }
	}

	// The part of the rectangle that is filled (x0, y0, x1, y1 from 0 to 1).
	public Vector4 drawRegion
	{
		get { return m_draw_region; }
		set { m_draw_region = value; }
	}

	// The sprite border kept off the fill (left, bottom, right, top); a plain widget has none.
	public virtual Vector4 border { get { return Vector4.zero; } }

	// Where the pivot lies inside the rectangle, from (0, 0) bottom-left to (1, 1) top-right.
	private Vector2 PivotOffset()
	{
		int column = (int)m_pivot % 3;
		int row = (int)m_pivot / 3;
		return new Vector2(column * 0.5f, 1f - row * 0.5f);
	}

	// The corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 offset = PivotOffset();
			float left = -offset.x * m_width;
			float bottom = -offset.y * m_height;
			float right = left + m_width;
			float top = bottom + m_height;
			return new Vector3[] { new Vector3(left, bottom, 0f), new Vector3(left, top, 0f), new Vector3(right, top, 0f), new Vector3(right, bottom, 0f) };
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(position.x), Mathf.Round(position.y), Mathf.Round(position.z));
	}
}

/*
 * Aligns a number row under its nearest ancestor AppNumberComponent, which is found once in Awake;
 * with no such ancestor, the component disables itself. RePosition only raises a flag. The next
 * Update then runs OnRePosition once, which measures the row's widget bounds and sets this
 * object's local position from the owner's ANCHOR_PIVOT and ANCHOR_H_ALIGN. Start raises the flag
 * so the first frame is aligned.
 */
using UnityEngine;

public class AppNumberAnchor : aeMonoBehaviourBase
{
	private Transform m_trans = null;
	private	bool m_update = false;

	public AppNumberComponent m_numberComp = null;

	// Use this for initialization
	void Awake()
	{
		m_trans = gameObject.transform;
		
		Transform parent = m_trans.parent;
		for( ; parent != null; parent = parent.transform.parent )
		{

			AppNumberComponent comp = parent.GetComponent<AppNumberComponent>();
			if( comp != null )
			{
				m_numberComp = comp;
				return;
			}			
		}		

		enabled = false;
	}
	
	void Start()
	{
		m_update = true;
	}

	void Update()
	{
		if( m_update == true )
		{
			OnRePosition();
			m_update = false;
		}
	}

	/// <summary>
	/// キャッシュ再更新
	/// </summary>
	public void OnRePosition()
	{
		if( m_trans == null )m_trans = GetTransform();

		Vector3 basePos = Vector3.zero;

		// Only the size and extents are read, so the current offset never feeds into the result.
		// For example, a 120 x 30 row with Center pivot and Center alignment moves to (-60, 15).
		Bounds bound = NGUIMath.CalculateRelativeWidgetBounds( transform.parent, transform );

		//オブジェクトの上げ位置
		switch( m_numberComp.ANCHOR_H_ALIGN )
		{
		case AppNumberComponent.H_ALIGN.Top	:
			break;
		case AppNumberComponent.H_ALIGN.Center	:
			basePos.y += bound.extents.y;
			break;
		case AppNumberComponent.H_ALIGN.Bottom	:
			basePos.y += bound.size.y;
			break;
		}

		//アンカーの回転
		switch( m_numberComp.ANCHOR_PIVOT )
		{
		case AppNumberComponent.Pivot.Left	:
			break;
		case AppNumberComponent.Pivot.Center	:
			basePos.x -= bound.extents.x;
			break;
		case AppNumberComponent.Pivot.Right	:
			basePos.x -= bound.size.x;
			break;
		default :
			break;
		}
	
		m_trans.localPosition = basePos;
		m_update = false;
	}

	private float getWidth()
	{
		float width = 0.0f;
		width = m_numberComp.GetWidth();

		return width;
	}

	public void RePosition()
	{
		m_update = true;
	}
}

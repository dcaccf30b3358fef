/*
 * Sends EVENT_DATA to the UI event manager when the animated button's release animation ends. If
 * the linked scroll view moved 10 units or more on either axis during the press, the cancel action
 * runs instead. Start hooks the release callback, and hooks the button state listener only when
 * SCROLL_VIEW is set. Update watches the scroll position, and OnDestroy removes the pending event
 * and both hooks.
 */
using UnityEngine;

/// <summary>
/// ボタンイベント送信コンポーネント
/// </summary>
public class AppUIAnimationButtonEventComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// The threshold is in local position units and is checked on each axis separately.
	/// </summary>
	private	const	int	SCROLL_SCALE	= 10;

	public	aeUIScrollViewComponent	SCROLL_VIEW;
	public	aeUIEventData	EVENT_DATA;			// 送信するイベントの情報

	private	Transform		m_scroll_transform;	// スクロール時に変更されるTransform
	private	Vector3			m_old_scroll_pos;
	private	bool			m_is_scroll;		// スクロールしたか

	private	System.Action	m_send_event;		// 送信時に渡すアクション
	private	System.Action	m_send_cancel_event;// スクロールしていた場合の送信時に渡すアクション

	private	System.Action	m_click_event;		// クリック時に渡すアクション
	private	bool			m_is_press;

	private	aeUIButtonComponent	m_button;

	private	aeUIAnimationButtonComponent	m_animation_button;

	private	void	Start()
	{
		this.m_is_scroll	= false;

		if( this.EVENT_DATA != null )
		{
			EVENT_DATA.REQUEST_OBJECT	= GetGameObject();
		}

		m_animation_button	= aeGameObject.GetComponent<aeUIAnimationButtonComponent>( GetGameObject() );

		if( SCROLL_VIEW != null )
		{
			m_scroll_transform	= SCROLL_VIEW.transform;
			m_old_scroll_pos	= m_scroll_transform.localPosition;

			// The button is fetched only when a scroll view exists, so press tracking and the
			// click action work only in that case.
			this.m_button = aeGameObject.GetComponent<aeUIButtonComponent>( this.GetGameObject() );
		}

		if( m_animation_button != null )
		{
			this.m_animation_button.AddAnimationCallback( aeUIButtonComponent.eButtonStatus.Release, SendEvent );

			if( this.m_button != null )
			{
				this.m_button.RegistrStateChangeEvent( OnButtonState );
			}
		}
	}

	public override void OnDestroy()
	{
		// Any queued copy of this event is removed before EVENT_DATA is cleared.
		aeUIEventManager.GetInstance().DeleteUiEvent( EVENT_DATA );
		base.OnDestroy();
		EVENT_DATA   = null;

		if( m_animation_button == null )
		{
			return;
		}

		this.m_animation_button.RemoveAnimationCallback( aeUIButtonComponent.eButtonStatus.Release, SendEvent );

		if( this.m_button != null )
		{
			this.m_button.DeleteStateChangeEvent( OnButtonState );
		}
	}

	/// <summary> 更新処理 </summary>
	void	Update()
	{
		if( m_scroll_transform == null )
		{
			return;
		}

		// For example, a press followed by a 12 unit move on x with 3 units on y counts as a
		// scroll, since x is at least 10.
		float	x	= Mathf.Abs( m_scroll_transform.localPosition.x - m_old_scroll_pos.x );
		float	y	= Mathf.Abs( m_scroll_transform.localPosition.y - m_old_scroll_pos.y );

		// スクロールしていない
		if( this.m_is_scroll	== false )
		{
			if( x >= SCROLL_SCALE || y >= SCROLL_SCALE )
			{
				// Movement counts only while the button is held.
				if( m_is_press )
				{
					m_is_scroll		= true;
					m_old_scroll_pos	= m_scroll_transform.localPosition;
				}
			}
		}
	}

	/// <summary> ボタンのイベント送信 </summary>
	void	SendEvent()
	{
		// スクロールが存在するか
		if( m_is_scroll )
		{
			// A scroll turns this release into a cancel, and the flag is reset for the next press.
			m_is_scroll	= false;		// フラグを落とす

			if( this.m_send_cancel_event != null )
			{
				this.m_send_cancel_event();
			}
		}
		else
		{
			// イベント送信
			aeUIEventManager.GetInstance().AddUiEvent( EVENT_DATA );

			if( this.m_send_event != null )
			{
				this.m_send_event();
			}
		}

		// Clears the press and moves the scroll baseline, so the next press starts from the
		// current position.
		m_is_press		= false;

		if( m_scroll_transform != null )
		{
			m_old_scroll_pos	= m_scroll_transform.localPosition;
		}
	}

	private	void	OnButtonState( aeUIButtonComponent.eButtonStatus state )
	{
		// State changes are ignored while a press is active; only SendEvent clears it. The Release
		// branch therefore runs only when not pressed.
		if( m_is_press == false )
		{
			switch( state )
			{
				case	aeUIButtonComponent.eButtonStatus.Press:
					// m_scroll_transform is set here, because this listener is registered only
					// when a scroll view exists.
					m_old_scroll_pos		= m_scroll_transform.localPosition;
					m_is_press 				= true;

					if( this.m_click_event != null )
					{
						this.m_click_event();
					}
					break;
				case	aeUIButtonComponent.eButtonStatus.Release:
					m_old_scroll_pos	= m_scroll_transform.localPosition;
					m_is_press 			= false;
					break;
			}
		}
	}

	/*
	 * Set
	 */

	public	void	SetSendEvent( System.Action action )
	{
		this.m_send_event = action;
	}

	public	void	SetSendCancelEvent( System.Action action )
	{
		this.m_send_cancel_event = action;
	}

	public	void	SetClikEvent( System.Action action )
	{
		this.m_click_event = action;
	}
}

/*
 * Opens the card details window for one card, either on a long press or on a click, depending on
 * m_trigger. The OnPress handler raises the pressing flag. Update adds frame time while any touch
 * remains, and the flag is cleared by a drag, by releasing all touches, or by showing the window.
 * ShowWindow checks the m_can_show_window gate, reports the ID through m_on_show, and shows the
 * window. The window's OK button is routed to OnOkButton, which passes the same ID to m_on_ok.
 */
using UnityEngine;

public class AppCardDetailsComponent : aeMonoBehaviourBase {

    protected enum eFlag {
        Pressing, // 押し込み中
    }
    
    public enum eTrigger {
        LongPush, // 長押しで表示
        Click,    // クリックで表示
    }

    public delegate bool CanShowWindowDelegate();
    /// <summary>
    /// By default, showing is always allowed.
    /// </summary>
    protected CanShowWindowDelegate m_can_show_window = () => true;

	public delegate void OnHiddenDelegate( int id );
	public delegate void OnShowDelegate( int id );

    protected const float LONG_PUSH_TIME = 1.0f; // 押している時間

    protected aeFlag m_flag = new aeFlag();

    protected AppCardDataInterface 			m_card;				// カードデータ
    protected float							m_press_timer;		// 押している時間
    protected OnHiddenDelegate				m_on_ok;			// 詳細ウィンドウでOKを押した時の処理
	protected OnShowDelegate				m_on_show;			// 詳細ウィンドウを表示する前の処理
    protected eTrigger						m_trigger;			// 詳細ウィンドウを表示するトリガー
	protected int							m_id;			    // ID
	
	
	protected virtual void Update() {

        // In click mode, Update does nothing, and only OnClick opens the window.
        if ( m_trigger == eTrigger.Click ) {
            return;
        }

		// While either window is open, the timer freezes. The pressing flag is neither cleared nor
		// advanced.
		if( AppCardDetailsWindow.GetInstance().IsActive() || AppDeckChangedWindow.IsActive() ) {
			return;
		}

		// 押し込んでいる
		if( m_flag.IsOn( (int)eFlag.Pressing ) ) {
			
			// 押されていないので終了
			if(aeInput.aeTouch.GetCount() == 0) {
				// A press ends only when no touch remains on screen. OnPress(false) does not clear
				// the flag.
				m_flag.Off( (int)eFlag.Pressing );
				return;
			}
			
			// At 60 fps, each frame adds about 0.0167 s. Since the check is strictly greater than
			// 1.0, the window opens on about the 61st frame.
			m_press_timer += aeUnityEngine.aeTime.GetDeltaTime();
			
			// 表示処理
			if( m_press_timer > LONG_PUSH_TIME ) {
				m_press_timer = 0.0f;
				this.ShowWindow();
				// Clearing the flag means one held press opens the window only once.
				m_flag.Off( (int)eFlag.Pressing );
			}
		} else {
			m_press_timer = 0.0f;
		}
	}

    // 詳細ウィンドウ表示
    protected virtual void ShowWindow() {
        if ( m_can_show_window() ) {
            if( m_on_show != null ){
                m_on_show( this.m_id );
            }
			
			// Only a long press plays the enter sound here.
			if ( m_trigger == eTrigger.LongPush ){
				aeSoundManager.GetSE().Play( aeSoundFileName.eList.SeEnter );
			}
			
	        AppCardDetailsWindow.GetInstance().Show( m_card, this.OnOkButton, true );
		}
    }

	// OK ボタンを押した
    protected void OnOkButton() {
        if( m_on_ok != null ) {
			this.m_on_ok( this.m_id );
		}
    }
    
	// 押された・離された
	protected void OnPress( bool is_down ) {
		// Release is ignored here. Update clears the flag once no touches remain.
		if( is_down ) {
			m_flag.On( (int)eFlag.Pressing );
		}
	}
	
	// ドラッグされた
	protected void OnDrag( Vector2 delta ) {
		// Any movement cancels a pending long press and restarts the timer, for example while
		// scrolling a list.
		if( delta.magnitude > 0 ) {
			m_flag.Off( (int)eFlag.Pressing );
			m_press_timer = 0.0f;
		}
	}

    public AppCardDataInterface GetCard() {
        return m_card;
    }

	// カードデータを設定する
	public void SetCard( AppCardDataInterface card ) {
		m_card = card;
	}
    
	// ウィンドウを消すときのイベントを設定する
    public void SetOnOkButton( OnHiddenDelegate on_ok ) {
        m_on_ok = on_ok;
    }

	// ウィンドウを表示する前のイベントを設定する
    public void SetOnShow( OnShowDelegate on_show ) {
        m_on_show = on_show;
    }

	// 破棄
	public override void OnDestroy() {
		base.OnDestroy();
		
		m_card     = null;
		m_on_ok     = null;
		m_on_show   = null;

		m_flag      = null;
	}
    
	// ウィンドウを表示するトリガーを設定する
    public void SetTrigger( eTrigger trigger ) {
        m_trigger = trigger;
    }

    public int GetID() {
        return m_id;
    }

    public void SetID( int id ) {
        m_id = id;
    }

    protected void OnClick() {
        if ( m_trigger == eTrigger.Click ) {
            ShowWindow();
        }
    }

    public void SetCanShowDelegate( CanShowWindowDelegate can_show_window ){
        m_can_show_window = can_show_window;
    }
}

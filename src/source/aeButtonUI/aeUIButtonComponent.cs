/*
 * A button state machine driven by the OnPress, OnHover and OnClick messages that NGUI sends to
 * the object. Each SetButtonState call saves the previous state, fires the state-change event, and
 * then fires the action event according to TRIGGER: on entering Press, on entering Release, or on
 * NGUI's click. After a Release while enabled, ReleaseToIdle is set. Update then returns the
 * button to Idle once no Animation on the object is playing, so a release clip can finish first. A
 * separate select flag for pseudo buttons has its own event. Disabling blocks press and hover
 * input and switches the collider off, and the pause flag stops the Update step.
 */
using UnityEngine;  //■ UnityEngine を使用する

//■ UIボタン コンポーネント
public class aeUIButtonComponent : aeMonoBehaviourBase, aeUIComponent
{
    //==============================================================================
    // ■　宣言
    //==============================================================================

    //-----------------------------
    // ● 引数 ボタン・返り値なしのデリゲートを使用したイベント
    //-----------------------------
    public delegate void OnButtonAction( aeUIButtonComponent button );

    //-----------------------------
    // ● 引数 選択状態・返り値なしのデリゲートを使用したイベント
    //-----------------------------
    public delegate void OnButtonSelectChangeDelegate( bool select );


    //-----------------------------
    // ● 引数 ボタンステータス・返り値なしのデリゲートを使用したイベント
    //-----------------------------
    public delegate void OnButtonStateChangeDelegate( eButtonStatus state );

    //-----------------------------
    // ● 引数 タッチ座標・返り値なしのデリゲートを使用したイベント
    //-----------------------------
    public delegate void OnButtonTouchDelegate( Vector2 touchpos );

    //-----------------------------
    // ● ボタンの状態
    //-----------------------------
    public enum eButtonStatus
    {
        /// <summary>
        /// Idle is value 0, so it is also the default state of a new component.
        /// </summary>
        Idle,           // 待機中
        Hover,          // 触れている
        Press,          // 押されている
        Release,        // 離された
        Disabled,       // 無効
        /// <summary>
        /// All is the number of states (5), used to size the per-state arrays of other components.
        /// </summary>
        All,            // 状態の数
    }

    //-----------------------------
    // ● [列挙型] フラグ
    //-----------------------------
    protected enum eFlag
    {
        /// <summary>
        /// These are bit indices into m_flag: Disable 0, Select 1, ReleaseToIdle 2, Pause 3.
        /// </summary>
        Disable = 0,            // 無効フラグ
        Select,                 // 疑似ボタン選択フラグ
        ReleaseToIdle = 2,      // リリースからアイドリングに戻すフラグ
        Pause,                  // 一時停止状態フラグ
    }

    //-----------------------------
    // ● タッチ発動条件の種類
    //-----------------------------
    public enum eTrigger
    {
        /// <summary>
        /// With OnClick, the action fires from NGUI's OnClick message, not from SetButtonState.
        /// </summary>
        OnClick,            // 押して戻したとき (ボタン標準)
        OnPress,            // 押し下げた時 (タッチ時)
        OnRelease           // 戻した瞬間 (タッチ終了時)
    }


    //==============================================================================
    // ■　メンバ変数
    //==============================================================================

    //-----------------------------
    // ■ デリゲート
    //-----------------------------
    protected event OnButtonStateChangeDelegate  m_on_button_state_change;      // イベント
    /// <summary>
    /// Fired by SetButtonSelect with the new value.
    /// </summary>
    protected event OnButtonSelectChangeDelegate m_on_button_select_change;     // イベント
    /// <summary>
    /// Fired according to TRIGGER, with the button passed so one listener can serve several
    /// buttons.
    /// </summary>
    protected event OnButtonAction m_on_button_action;                          // アクションイベント



    //-----------------------------
    // ■ メンバ
    //-----------------------------
    public eTrigger TRIGGER;        // トリガー
    /// <summary>
    /// Current state; it starts as Idle.
    /// </summary>
    protected eButtonStatus m_button_state;               // 押されているか
    /// <summary>
    /// The state before the last SetButtonState call. It can equal the current state when the same
    /// state was set twice.
    /// </summary>
    protected eButtonStatus m_old_button_state;          // 前回のボタンの状態
    protected int m_button_id;                  // ボタンの固有ID
    protected aeFlag m_flag = new aeFlag();     // フラグ


    //==============================================================================
    // ■　メンバ関数
    //==============================================================================

    //--------------------------------------
    // ● 起動時に呼ばれる
    //--------------------------------------
    protected void Awake()
    {
        // コライダーがアタッチされていないなら
        if ( collider == null )
        {
            // アタッチしておく
            aeGameObject.AddComponent<BoxCollider>( gameObject );
        }
    }

    //------------------------------
    // ● イベントリスナー登録
    //------------------------------
    public void RegistrStateChangeEvent( OnButtonStateChangeDelegate delegate_function )
    {
        // Events use += and -=, so registering one delegate twice makes it fire twice, and each
        // removal takes out one registration.
        m_on_button_state_change += delegate_function;
    }
    public void DeleteStateChangeEvent( OnButtonStateChangeDelegate delegate_function )
    {
        m_on_button_state_change -= delegate_function;
    }

    //------------------------------
    // ● イベントリスナー登録
    //------------------------------
    public void RegistrSelectChangeEvent( OnButtonSelectChangeDelegate delegate_function )
    {
        m_on_button_select_change += delegate_function;
    }
    public void DeleteSelectChangeEvent( OnButtonSelectChangeDelegate delegate_function )
    {
        m_on_button_select_change -= delegate_function;
    }

    //------------------------------
    // ● アクションリスナー登録
    //------------------------------
    public void RegistrButtonActionEvent( OnButtonAction delegate_function )
    {
        m_on_button_action += delegate_function;
    }
    public void DeleteButtonActionEvent( OnButtonAction delegate_function )
    {
        m_on_button_action -= delegate_function;
    }

    //------------------------------
    // ● 疑似ボタンの選択状態を取得
    //------------------------------
    public bool GetButtonSelect()
    {
        return m_flag.IsOn((int)eFlag.Select );
    }

    //------------------------------
    // ● 【リスナで使用する】疑似ボタン ボタンの押し下げ設定
    //------------------------------
    public void SetButtonSelect( bool select )
    {
        // フラグを更新
        if ( select )
        {
            // The select event fires on every call, even when the value has not changed.
            m_flag.On((int)eFlag.Select);
        }
        else
        {
            m_flag.Off((int)eFlag.Select );
        }

        if ( null != m_on_button_select_change )
            m_on_button_select_change(  select );

    }

    //------------------------------
    // ● ボタンのステートを取得
    //------------------------------
    public eButtonStatus GetButtonState()
    {
        return m_button_state;
    }
    
    //------------------------------
    // ● 過去状態取得
    //------------------------------
    public eButtonStatus GetOldButtonState()
    {
        return m_old_button_state;
    }
    //------------------------------
    // ● 【リスナで使用する】ボタンのステートを変更
    //------------------------------
    public virtual void SetButtonState( eButtonStatus buttonstate )
    {
        // 前の状態を保存
        m_old_button_state = m_button_state;

        // 状態を変更
        m_button_state = buttonstate;

        // 状態が変わった事を教えるイベントを発動
        OnStateChange();

        // リリースなら
        if ( m_flag.IsOn((int)eFlag.Disable) == false &&  m_button_state == eButtonStatus.Release && !m_flag.IsOn((int)eFlag.ReleaseToIdle) )
        {
            // By this point the listeners have already been notified, and they are notified even
            // when the new state equals the old one. ReleaseToIdle is raised only for an enabled
            // button that has none pending.
            m_flag.On((int)eFlag.ReleaseToIdle);
        }


        // TRIGGERと状態に応じて、アクションを実行
        switch( TRIGGER )
        {
        // The action fires every time the state is set to Press, whether by touch or by code,
        // provided a listener exists.
        case eTrigger.OnPress:
            // 押されている状態＆アクションリスナーがあるなら実行
            if (m_button_state == eButtonStatus.Press && (null != m_on_button_action) )
                m_on_button_action(this);
            break;

        // Example with OnRelease: a press sets Press with no action, and the release sets Release,
        // fires the action and raises ReleaseToIdle. A later Update with no clip playing sets
        // Idle.
        case eTrigger.OnRelease:
            // 離された状態＆アクションリスナーがあるなら実行
            if (m_button_state == eButtonStatus.Release && (null != m_on_button_action) )
                m_on_button_action(this);
            break;

        // OnClick is handled by the OnClick method below, so nothing happens here.
        default:
            // ※OnClickはNGUI内で ボタンを触れて→離すの流れでアクションを実行している
            break;
        }
    }

    //------------------------------
    // ● イベントリスナーを起動
    //------------------------------
    protected void OnStateChange()
    {
        // Listeners get the new state; the previous one is available through GetOldButtonState.
        if ( null != m_on_button_state_change )
            m_on_button_state_change(m_button_state);
    }

    //------------------------------
    // ● ボタンが有効か無効かを取得
    //------------------------------
    public bool GetButtonEnabled()
    {
        return m_flag.IsOn((int)eFlag.Disable)==false;
    }

    //------------------------------
    // ● 【リスナで使用する】ボタンの有効無効を変更
    //------------------------------
    public void SetButtonEnabled( bool enable )
    {
        // 無効化
        if ( enable == false )
        {
            // The flag is set before the state change, so the Disabled state never raises
            // ReleaseToIdle, and press or hover input is ignored from here on.
            m_flag.On((int)eFlag.Disable);
            SetButtonState( eButtonStatus.Disabled );
        }
        // 有効化
        else
        {
            // The flag is cleared first, then the button is forced to Idle, whatever state it was
            // in before it was disabled.
            m_flag.Off((int)eFlag.Disable);
            SetButtonState( eButtonStatus.Idle );
        }

        Collider current = base.collider;
        // This uses UnityEngine.Object's bool conversion, so a missing collider ends the method
        // after the state change.
        if( current == false ) return;
        
        // The collider's enabled property follows the button's enabled state and is written only
        // when it differs.
        if( current.enabled != enable )
        {
            current.enabled = enable;
        }
    }

    //------------------------------
    // ● ボタンが押された場合
    //------------------------------
    protected virtual void OnPress(bool is_pressed)
    {
        // ボタンが有効なら
        if ( !m_flag.IsOn((int)eFlag.Disable) )
        {
            // true maps to Press and false to Release. Both go through SetButtonState, so events
            // and triggers apply.
            if (is_pressed)
            {
                SetButtonState( eButtonStatus.Press );
            }
            else
            {
                SetButtonState( eButtonStatus.Release );
            }
        }
    }

    //------------------------------
    // ● ボタンに触れた場合
    //------------------------------
    protected virtual void OnHover(bool is_over)
    {
        // ボタンが有効なら
        if ( !m_flag.IsOn((int)eFlag.Disable) )
        {
            // Entering maps to Hover and leaving to Idle.
            if (is_over)
            {
                SetButtonState( eButtonStatus.Hover );
            }
            else
            {
                SetButtonState( eButtonStatus.Idle );
            }
        }
    }

    //------------------------------
    // ● ボタンが押して離された場合
    //------------------------------
    protected void OnClick()
    {
        // This checks the component's enabled property and the trigger, not the Disable flag.
        if (enabled && (eTrigger.OnClick == TRIGGER) && (null != m_on_button_action))
            m_on_button_action(this);
    }


    // ● 毎フレーム更新
    protected void Update()
    {
        // 更新停止フラグが有効なら
        if ( m_flag.IsOn((int)eFlag.Pause) )
        {
            // While paused, a pending return to Idle waits.
            return;
        }

        // リリースからアイドリングに戻すフラグが有効なら
        if ( m_flag.IsOn((int)eFlag.ReleaseToIdle) && !m_flag.IsOn((int)eFlag.Disable) )
        {
            // Waits while any legacy Animation on this object is playing, such as a release clip,
            // before returning to Idle.
            if( animation != null && animation.isPlaying )
            {
                return;
            }
            
            // フラグを下げて
            m_flag.Off((int)eFlag.ReleaseToIdle);        
                
            // アイドリング状態に変更
            SetButtonState( eButtonStatus.Idle );
        }
    }
    
    // ●　解放
    public override void OnDestroy()
    {
        base.OnDestroy();
        m_on_button_state_change = null;
        m_on_button_select_change = null;
        m_on_button_action = null;
        m_flag.Clear();
        // m_flag is dropped, so calls that read flags after destruction are not supported.
        m_flag = null;
    }
    
    //------------------------------
    // ● 【リスナで使用する】　一時停止状態を設定
    //------------------------------
    public virtual void SetPauseStatus( bool pause )
    {
        if ( true == pause )
        {
            m_flag.On((int)eFlag.Pause);
        }
        else
        {
            m_flag.Off((int)eFlag.Pause );
        }
    }

    //--------------------------------------
    // ● ボタンの固有ID番号の取得
    //--------------------------------------
    public int GetID()
    {
        return m_button_id;
    }

    //--------------------------------------
    // ● ボタンの固有ID番号の設定
    //--------------------------------------
    public void SetID( int button_id )
    {
        // The ID is stored as given; uniqueness is not checked.
        m_button_id = button_id;
    }
}

/*
 * Extends the event button so that a press first plays a chosen clip on another Animation. The UI
 * event is sent either when the clip starts (IS_PLAY_SAME_TIME) or once Update sees that the clip
 * has stopped. The button's collider is disabled during the clip to block repeat presses and is
 * re-enabled at its end. The end can also run an optional callback and deactivate the animated
 * object. SetSendEvent can suppress sending altogether.
 */
using UnityEngine;

[RequireComponent(typeof(aeUIButtonComponent))]
public class AppUIEventOtherAnimationButtonComponent : aeUIEventButtonComponent
{
    private enum eFlag
    {
        AnimationPlaying,
        DontSendEvent,
        ChangeDisable
    }

    public Animation    ANIMATION;                          //!< ここにアニメーションを設定
    public string       CLIP_NAME;                          //!< 上記アニメーションの特定のClipを再生
    public bool         IS_NON_ACTIVE_AFTER_ANIMATION;      //!< 上記アニメーションが終了したら、アニメーションをアクティブからはずす
    public bool         IS_PLAY_SAME_TIME;                  //!< true：スクリーンチェンジと同時にアニメーションを実行
    
    private aeUIButtonComponent                                 m_button;
    private aeFlag                                              m_flag = new aeFlag();
    private OnButtonAnimationEndDelegate                        m_on_button_animation_end;
    public delegate void OnButtonAnimationEndDelegate( AppUIEventOtherAnimationButtonComponent button );

    /// <summary>
    /// Replaces the base subscription, so presses go to OnButtonAction instead of straight to
    /// SendUiEvent.
    /// </summary>
    protected override void OnEnable()
    {
        var button = aeGameObject.GetComponent<aeUIButtonComponent>( this.gameObject );
        button.RegistrButtonActionEvent( this.OnButtonAction );
    }

    protected override void OnDisable()
    {
        var button = aeGameObject.GetComponent<aeUIButtonComponent>( this.gameObject );
        button.DeleteButtonActionEvent( this.OnButtonAction );
    }
    
    protected void OnButtonAction( aeUIButtonComponent button )
    {
        // The pressing button is kept because Update needs its collider and SendEvent passes it
        // on.
        m_button = button;

        //アニメーション再生中にクリックできるとややこしいので・・・
        if( m_button.collider != null && m_button.collider.enabled )
        {
            m_button.collider.enabled = false;
        }



        // Without a clip name or an Animation, the event is sent at once with no animation.
        if( CLIP_NAME != null && CLIP_NAME != string.Empty &&
            ANIMATION != null )
        {
            
            if( IS_PLAY_SAME_TIME )
            {
                this.SendEvent();
            }

            // The animated object is activated first, since an inactive object cannot play.
            ANIMATION.gameObject.SetActive( true );
            ANIMATION.PlayQueued( CLIP_NAME, QueueMode.PlayNow );
            // Update polls this flag to detect the end of the clip.
            m_flag.On( (int)AppUIEventOtherAnimationButtonComponent.eFlag.AnimationPlaying );

        }
        else 
        {
            this.SendEvent();
        }
    }

    protected void Update()
    {
        if( m_flag.IsOn( (int)eFlag.AnimationPlaying ) )
        {
            // The end is found by polling isPlaying each frame, so the follow-up steps run on the
            // first frame after the clip stops.
            if( !ANIMATION.isPlaying )
            {
                m_flag.Off( (int)eFlag.AnimationPlaying );
                if( m_button.collider != null )
                {
                    m_button.collider.enabled = true;
                }

                if( IS_NON_ACTIVE_AFTER_ANIMATION )
                {
                    ANIMATION.gameObject.SetActive( false );
                }

                if( m_on_button_animation_end != null )
                {
                    m_on_button_animation_end( this );
                }
                
                // Sends here only if nothing was sent at the start, so each press sends at most
                // once.
                if( !IS_PLAY_SAME_TIME )
                {
                    this.SendEvent();
                }
            }
        }

        
    }


    /// <summary>
    /// 移動アニメーション終了時に実行するデリゲートを追加
    /// </summary>
    /// <param name="on_button_animation_end">移動アニメーション終了時に実行するデリゲート</param>
    public void SetOnAnimationEnd( OnButtonAnimationEndDelegate on_button_animation_end )
    {
        // Replaces any earlier callback.
        m_on_button_animation_end = on_button_animation_end;
    }

    private void SendEvent()
    {

        // DontSendEvent, set by SetSendEvent(false), blocks both the immediate send and the send
        // at the end of the animation.
        if( !m_flag.IsOn( (int)AppUIEventOtherAnimationButtonComponent.eFlag.DontSendEvent ) )
        {
            //UIイベントを登録
            this.SendUiEvent( m_button );
        }
    }

    /// <summary>
    /// 移動終了時にSCREEN_CHNAGEなどのイベントを実行するか否か
    /// </summary>
    /// <param name="send_event">true：実行する、false：実行しない</param>
    public void SetSendEvent( bool send_event )
    {
        if( send_event )
        {
            m_flag.Off( (int)AppUIEventOtherAnimationButtonComponent.eFlag.DontSendEvent );
        }
        else
        {
            m_flag.On( (int)AppUIEventOtherAnimationButtonComponent.eFlag.DontSendEvent );
        }
    }

    public override void OnDestroy()
    {
        ANIMATION                               = null;
        CLIP_NAME                               = null;
        m_on_button_animation_end               = null;

        m_flag                                  = null;
        
        base.OnDestroy();
    }
}

/*
 * Plays a legacy Animation clip when a GameObject is shown or hidden, and applies the final active
 * state after the clip ends. SetActiveAnimation forces the object active, starts the clip at once,
 * and stores the target state and callback. Update polls animation.isPlaying. When the clip stops,
 * Update sets the stored state and calls the callback once. If the clip is turned off or missing,
 * the state is applied and the callback is run immediately. The pause flag halts the polling, and
 * ChangeStateImidate stops the clip and applies the state without calling the callback.
 */
using UnityEngine;                  //■ UnityEngine を使用する

//■ オブジェクトの有効/無効時のアニメーションを扱うクラス
[RequireComponent( typeof(Animation) )]
public class aeUIAnimationComponent : aeMonoBehaviourBase, aeUIComponent
{
    //==============================================================================
    // ■ 宣言
    //==============================================================================
    public delegate void OnAnimationEnd( aeUIAnimationComponent ui_animation );

    // ▼ [列挙型] フラグ
    protected enum eFlag
    {
        /// <summary>
        /// This bit means a completion is pending. It can stay on for a frame after
        /// Animation.isPlaying turns false.
        /// </summary>
        IsPlaying = 0,  // アニメーションを再生中か
        Pause   = 1,    // 一時停止フラグ
    }

    //==============================================================================
    // ■　メンバ変数
    //==============================================================================

    public string ACTIVE_ANIMATION_NAME;   // アクティブ時のアニメーションネーム

    public bool USE_ACTIVE_ANIMATION;           // アクティブ時のアニメーションを使用するかどうか

    public string NON_ACTIVE_ANIMATION_NAME;       // ノンアクティブ時のアニメーション

    public bool USE_NON_ACTIVE_ANIMATION;           // 非アクティブ時のアニメーションを使用するかどうか


    protected OnAnimationEnd m_call_back = null;     // コールバック

    protected AnimationState m_playing_animation_state;   // 再生中のアニメーションステート
    protected bool m_active_status;               // 実行後に設定する有効無効フラグ
    protected aeFlag m_flag = new aeFlag();   // フラグ



    // ● 有効化・無効化する時にアニメーションを再生する
    public void SetActiveAnimation( bool active, OnAnimationEnd call_back = null )
    {
        // The active argument picks both the clip name and whether that clip is used.
        string animation_name = active ? ACTIVE_ANIMATION_NAME : NON_ACTIVE_ANIMATION_NAME;
        bool use = active ? USE_ACTIVE_ANIMATION : USE_NON_ACTIVE_ANIMATION;

        if ( use == false )
        {
            // With the clip turned off, the state is applied at once and the callback runs before
            // the method returns.
            aeGameObject.SetActive( gameObject, active );

            if ( call_back != null )
                call_back( this );
            return;
        }


        // The chosen name is passed on; the overload below handles missing clips.
        SetActiveAnimation( animation_name, active, call_back );
    }

    // ● 有効化・無効化する時にアニメーションを再生する
    public void SetActiveAnimation(string animation_name, bool active, OnAnimationEnd call_back )
    {        
        // animation が nullか animation の名前が 空、も しくはnullなら
        if ( animation == null || animation_name == null || animation_name == string.Empty )
        {
            // アニメーションなど無いに等しい、速攻でアクティブフラグをセットして終わる。
            aeGameObject.SetActive( gameObject, active );


            // Here too the callback runs synchronously, so callers can rely on it firing in both
            // paths.
            if ( call_back != null )
                call_back( this );
            return;
        }


        // The object must be active for its Animation to play, even when the target state is
        // inactive. Hiding happens in Update after the clip.
        aeGameObject.SetActive( gameObject, true );
        
        // 現在のアニメーションを止めて即座に再生
        m_playing_animation_state = animation.PlayQueued( animation_name, QueueMode.PlayNow );
        // A new request replaces any pending callback from an earlier one without calling it.
        m_call_back = call_back;
        m_active_status = active;
        m_flag.On((int)eFlag.IsPlaying);
    }

    // ● アニメーションが実行中かを取得
    public bool IsPlaying()
    {
        // This asks the Animation component directly, not the pending flag.
        return( animation != null && animation.isPlaying );
    }

    // ● アニメーションのステートを取得
    public AnimationState GetAnimationState()
    {
        return m_playing_animation_state;
    }
    // ● 再生中のアニメの状況を即座に変更する
    public void ChangeStateImidate()
    {
        // The pending callback is discarded, not invoked, when the change is forced.
        if ( m_flag.IsOn((int)eFlag.IsPlaying) && m_playing_animation_state != null )
        {
            if ( animation != null )
            {
                animation.Stop();
            }

            m_flag.Off((int)eFlag.IsPlaying);
            m_call_back = null;
            aeGameObject.SetActive( gameObject, m_active_status );
        }
    }

    // ● 更新
    protected void Update()
    {
        // While paused, a finished clip is not noticed, so the state and callback wait until the
        // pause is lifted.
        if ( m_flag.IsOn((int)eFlag.Pause) )
        {
            return;
        }

        if ( m_flag.IsOn((int)eFlag.IsPlaying) )
        {
            if ( animation != null && animation.isPlaying )
            {
                return;
            }
            
            // The flag is cleared before the state is applied and the callback runs. A callback
            // that starts another clip therefore keeps its new pending flag.
            m_flag.Off((int)eFlag.IsPlaying);

            // アクティブフラグを設定
            aeGameObject.SetActive( gameObject, m_active_status );

            if ( m_call_back != null )
                m_call_back( this );
        }
    }

    // ●　解放
    public override void OnDestroy()
    {
        base.OnDestroy();
        // m_flag is cleared and dropped here. Calls after destruction that read the flag are not
        // supported.
        m_flag.Clear();
        m_flag = null;
        m_call_back = null;


    }

    // ● 一時停止状態を設定
    public void SetPauseStatus( bool pause )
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
}

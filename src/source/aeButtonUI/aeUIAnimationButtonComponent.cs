/*
 * Extends the show/hide animation component to play a clip for each button state. On enable, it
 * subscribes to the state-change event of the aeUIButtonComponent on the same object and
 * immediately applies the current state. On disable, it unsubscribes. Press starts its clip at
 * once, interrupting the current one, while other states queue behind the running clip. Callbacks
 * registered for a state are each run by a coroutine. The coroutine waits at least one frame, then
 * until the Animation stops playing any clip, not only the state's own.
 */
using System;               // C#システムを使用する
using UnityEngine;          // UnityEngine を使用する
using System.Collections;   // C#　コレクションを使用する
using System.Collections.Generic;   // C#　拡張コレクションを使用する

//■ ボタンの状態に合わせてアニメーションを変更するクラス
public class aeUIAnimationButtonComponent : aeUIAnimationComponent
{
    // ==============================================================================
    // ■　メンバ変数
    // ==============================================================================
    protected aeUIButtonComponent m_button;        // ボタンコンポーネント
	
// ▼状態に合わせて再生させるアニメーションのネーム
    public string[] STATE_ANIMATION_NAME = new string[(int)aeUIButtonComponent.eButtonStatus.All];
// ▲

// ▼状態に合わせてアニメーションを実行判定
    public bool[] USE_STATE_ANIMATION = new bool[(int)aeUIButtonComponent.eButtonStatus.All];
// ▲

    // ▼ボタンの状態に合わせたアニメーション終了時のコールバックを格納するディクショナリ
    //   ディクショナリのキーはステータスに合わせる。
    Dictionary< aeUIButtonComponent.eButtonStatus, List<Action> > m_animation_callback
        = new Dictionary<aeUIButtonComponent.eButtonStatus, List<Action>>();

	//--------------------------------------
	// ● 有効時に呼ばれる
	//--------------------------------------
    protected virtual void OnEnable () 
    {     
        // コンポーネントを取得し、存在すれば
        m_button = GetComponent<aeUIButtonComponent>();
        // Without a button component, nothing is subscribed, and OnDisable performs the same null
        // check.
        if ( m_button != null )
        {
            // 押下状態が変更された時に実行されるデリゲートに自分の関数を登録
            m_button.RegistrStateChangeEvent( OnStateChange );

            // The current state is applied at once, so the right clip plays without waiting for
            // the next state change.
            OnStateChange( m_button.GetButtonState() );
        }
    }

    //--------------------------------------
    // ● 無効時に呼ばれる
    //--------------------------------------
    protected virtual void OnDisable ()
    {
        // ボタンクラスが存在すれば
        if ( m_button != null )
        {
            // 押下状態が変更された時に実行されるデリゲートから自分の関数を削除
            m_button.DeleteStateChangeEvent( OnStateChange );
        }
    }

    //--------------------------------------
    // ● 状態変化した時に実行
    //--------------------------------------
    protected virtual void OnStateChange( aeUIButtonComponent.eButtonStatus state )
    {
        // 状態に合わせたアニメを再生するかどうか
        if ( USE_STATE_ANIMATION[(int)state] == false || STATE_ANIMATION_NAME[(int)state] == null || STATE_ANIMATION_NAME[(int)state] == String.Empty )
        {
            // A state whose clip is turned off or has no name leaves the running clip untouched,
            // and its callbacks are not run.
            return;
        }


        // 押したら
        if ( state == aeUIButtonComponent.eButtonStatus.Press )
        {
            // アニメーションを再生（中断）
            PlayAnimation( state, QueueMode.PlayNow );
        }
        else
        {
            // アニメーションを再生（予約）
            PlayAnimation( state, QueueMode.CompleteOthers );
        }
    }

    //--------------------------------------
    // ● 解放される時に
    //--------------------------------------
    public override void OnDestroy()
    {
        // Dropped before the base teardown; OnDisable has already unsubscribed.
        m_button = null;
        base.OnDestroy();
    }

    //--------------------------------------
    // ● コールバックを設定
    // ※設定したコールバックは
    //   アニメーション再生の1フレーム後に呼ばれる。
    //   animation.isPlayingで判断しているから。
    //--------------------------------------
    public void AddAnimationCallback( aeUIButtonComponent.eButtonStatus state, Action callback )
    {
        // Null callbacks are ignored. The list for a state is created on first use, and adding the
        // same callback twice makes it run twice.
        if( callback == null )
        {
            return;
        }
        else if( !m_animation_callback.ContainsKey( state ) )
        {
            m_animation_callback.Add( state, new List<Action>() );
        }

        m_animation_callback[state].Add( callback );
    }
    
    //--------------------------------------
    // ● コールバックを削除
    //--------------------------------------
    public void RemoveAnimationCallback( aeUIButtonComponent.eButtonStatus state, Action callback )
    {
        if( callback == null )
        {
            return;
        }

        if( m_animation_callback.ContainsKey( state ) )
        {
            // List.Remove takes out only the first matching entry, so a callback added twice needs
            // two removals.
            m_animation_callback[state].Remove( callback );      
        }        
    }

    //--------------------------------------
    // ● アニメーションの再生
    //--------------------------------------
    private void PlayAnimation( aeUIButtonComponent.eButtonStatus state, QueueMode queue)
    {
        // PlayQueued を使用して QueueMode を指定
        animation.PlayQueued( STATE_ANIMATION_NAME[(int)state], queue );

        // ステートに合わせたコールバックが格納されているなら
        if ( m_animation_callback.ContainsKey( state ) )
        {
            // アニメーション終了時のコールバックをcoroutine経由でコール
            List<Action> actions = m_animation_callback[state];
            // Callbacks stay registered, so they run again on every later play of that state, one
            // coroutine each.
            for( int i = 0; i < actions.Count; i++ )
            {
                aeCoroutine.Execution( WaitAnimation( actions[i] ) );
            }
        }
    }

    //--------------------------------------
    // ● アニメーション終了を待つコルーチン
    //--------------------------------------
    private IEnumerator WaitAnimation(Action callback)
    {
        // 何フレームか待つ
        yield return null;

        // アニメーション終了を待つ
        while( animation.isPlaying )
        {
            // The loop ends when no clip is playing. A clip queued after this state's clip keeps
            // it waiting longer.
            yield return null;
        }

        // The null check is repeated because the coroutine runs frames after the callback was
        // taken from the list.
        if( callback != null )
        {
            callback();
        }
    }
}

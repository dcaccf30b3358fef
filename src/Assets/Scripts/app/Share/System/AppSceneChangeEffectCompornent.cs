/*
 * MonoBehaviour that registers its two assigned clips on the object's Animation component under
 * fixed names, then polls each frame for the started clip to stop. When it stops, the stored
 * callback fires once and the status returns to NotPlay. START_ANIMATION is registered under the
 * close name and END_ANIMATION under the open name, so PlayCloseAnimation plays START_ANIMATION
 * and PlayOpenAnimation plays END_ANIMATION.
 */
using UnityEngine;

/// <summary>
/// シーンが消える方向に画面遷移する時の演出
/// </summary>
public class AppSceneChangeEffectCompornent : aeMonoBehaviourBase
{   
    // デリゲート
    public delegate void OnSceneCloseEnded();
    public delegate void OnSceneOpenEnded();

    // アニメーションステータス
    private enum eStatus
    {
        /// <summary>
        /// Update only acts in PlayOpen or PlayClose, so NotPlay means no callback is pending.
        /// </summary>
        NotPlay,
        PlayOpen,
        PlayClose,
    }
        
    // アニメーションクリップ
    public AnimationClip START_ANIMATION;
    public AnimationClip END_ANIMATION;

    // 再生するアニメーションの名前 アニメーションキャラと同じだが分ける
    // 将来的に各部でバラバラになる可能性も少なからずあるから
    private const string OPEN_ANIMATION_NAME = "OPEN_ANIMATION_NAME";      // 画面が開く演出のアニメーション
    private const string CLOSE_ANIMATION_NAME = "CLOSE_ANIMATION_NAME";   // 画面が開き切った状態から閉じるアニメーション

    // 再生用コンポーネント
    private Animation m_animation;

    // モード終了時コールバック
    private OnSceneCloseEnded m_close_end_callack;
    private OnSceneOpenEnded m_open_end_callack;

    // ステータス
    private eStatus m_status;
        
    //-------------------------------------------------------------------------
    /// <summary>
    /// アウェイク時
    /// </summary>
    private void Awake()
    {
        // アニメーションコンポーネントの取得が必要
        m_animation = base.gameObject.GetComponent<Animation>();
        if( m_animation == null )
        {
            // Adding the component when it is absent keeps m_animation non-null after Awake.
            m_animation = base.gameObject.AddComponent<Animation>();
        }

        // クリップが設定されているなら、コンポーネントに登録
        if( START_ANIMATION != null )
        {
            // A clip left unassigned is never registered, so GetClip returns null for it later.
            m_animation.AddClip( START_ANIMATION, AppSceneChangeEffectCompornent.CLOSE_ANIMATION_NAME );
        }
        if( END_ANIMATION != null )
        {
            m_animation.AddClip( END_ANIMATION, AppSceneChangeEffectCompornent.OPEN_ANIMATION_NAME );
        }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if( m_status == eStatus.PlayClose )
        {
            // Checked every frame. The first frame the clip is no longer playing fires the
            // callback, and resetting the status ensures it fires only once.
            if( !m_animation.IsPlaying( CLOSE_ANIMATION_NAME ) )
            {
                // アニメーション再生中に、アイドルに戻ったら再生完了したと判断
                // コールバック呼びだし
                if( m_close_end_callack != null )
                {
                    m_close_end_callack.Invoke();
                }
                
                // 終わったら元に戻す
                m_status = eStatus.NotPlay;
            }
        }
        else if( m_status == eStatus.PlayOpen )
        {
            if( !m_animation.IsPlaying( OPEN_ANIMATION_NAME ) )
            {
                // アニメーション再生中に、アイドルに戻ったら再生完了したと判断
                // コールバック呼びだし
                if( m_open_end_callack != null )
                {
                    m_open_end_callack.Invoke();
                }

                // 終わったら元に戻す
                m_status = eStatus.NotPlay;
            }
        }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 破棄
    /// </summary>
    public override void OnDestroy()
    {
        m_animation = null;
        this.START_ANIMATION = null;
        this.END_ANIMATION = null;
        m_close_end_callack = null;
        m_open_end_callack = null;
        base.OnDestroy();
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 再生 閉じる演出
    /// </summary>
    public void PlayCloseAnimation( OnSceneCloseEnded callback )
    {
        // With no registered clip, the callback runs immediately and the status is left unchanged.
        if( m_animation.GetClip( CLOSE_ANIMATION_NAME ) != null )
        {
            // 再生
            m_close_end_callack = callback;
            m_animation.Play( CLOSE_ANIMATION_NAME );
            // Setting the status after Play lets the next Update start polling this clip.
            m_status = eStatus.PlayClose;
        }
        else
        {
            // クリップが登録されていない場合は再生しない
            callback.Invoke();
        }
    }

    //-------------------------------------------------------------------------
    /// <summary>
    /// 再生 開く演出
    /// </summary>
    public void PlayOpenAnimation( OnSceneOpenEnded callback )
    {
        // Same flow as the close case, using the open clip name and callback.
        if( m_animation.GetClip( OPEN_ANIMATION_NAME ) != null )
        {
            // 再生
            m_open_end_callack = callback;
            m_animation.Play( OPEN_ANIMATION_NAME );
            m_status = eStatus.PlayOpen;
        }
        else
        {
            // クリップが登録されていない場合は再生しない
            callback.Invoke();
        }
    }
}

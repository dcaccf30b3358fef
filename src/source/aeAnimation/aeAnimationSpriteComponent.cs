/*
 * Plays a flip-book animation on an NGUI UISprite. The frames come from aeNGUIAnimationSpriteData,
 * each naming a sprite and a whole-second display time. In play mode, OnEnable checks the data and
 * target sprite, switches the sprite to the data's atlas and starts at frame 0. Update counts the
 * current frame's time down by delta time scaled by the play speed and ANIMATION_SPEED. When the
 * time passes zero, the next frame's sprite is set, its time is loaded and the sprite is resized
 * to pixel size. Non-looping data stops on its last frame and sets an end flag that IsPlaying
 * reports, and ChangeAnimationData swaps the data and restarts.
 */
using UnityEngine;              //■ UnityEngine を使用する
using System.Collections;       //■ C#コレクションを使用する

//■ UISpriteをパラパラアニメにするクラス
public class aeAnimationSpriteComponent : aeMonoBehaviourBase
{
    //==============================================================================
    // ■　宣言
    //==============================================================================
    private enum eFlag   // フラグ
    {
        /// <summary>
        /// This is a bit index into m_flag. The bit lets a caller halt the countdown without
        /// disabling the component.
        /// </summary>
        IsUpdate = 0,   // アップデート中か?
    }

    //==============================================================================
    // ■　メンバ変数
    //==============================================================================
    public UISprite TARGET_UI_SPRITE;                           // アニメーションを変化させるスプライト
    public aeNGUIAnimationSpriteData ANIMATION_SPRITE_DATA;     // 差し替えるアニメーション情報
    /// <summary>
    /// This inspector multiplier and m_play_speed both scale the delta time, so their product is
    /// the effective speed.
    /// </summary>
    public float ANIMATION_SPEED = 1f;      // アニメーションのスピード

    /// <summary>
    /// Seconds left on the current frame, counting down.
    /// </summary>
    protected float m_timer_count;                      // 累積時間
    protected float m_play_speed = 1f;                  // 再生スピード
    protected int m_now_animation_index;                // 現在のアニメーションのインデックス
    protected aeNGUIAnimationSpriteData.SegmentData m_now_segment_data; // 現在のセグメント情報
    protected aeFlag m_flag = new aeFlag();             // フラグ
    /// <summary>
    /// Set when a non-looping animation has expired on its last frame.
    /// </summary>
    protected bool m_is_animation_end;                  // 最後まで再生したか

    //==============================================================================
    // ■メンバ関数
    //==============================================================================

    //--------------------------------------
    // ● 有効無効で呼ばれる
    //--------------------------------------
    protected void OnEnable()
    {  
        // エディタではなく
        if( Application.isPlaying )
        {
            // Without data, the component disables itself and skips the rest of setup, including
            // the update flag.
            if( ANIMATION_SPRITE_DATA == null )
            {                
                enabled = false;
                return;
            }

            if( TARGET_UI_SPRITE == null )
            {
                // When no sprite is assigned, it falls back to a UISprite on the same object.
                TARGET_UI_SPRITE = GetComponent<UISprite>();
                // スプライトの取得に失敗したら
                if( TARGET_UI_SPRITE == null )
                {
                    // これ以上進まない             
                    enabled = false;
                    // Without a sprite, the component disables itself, because every frame change
                    // writes to the sprite.
                    return;
                }
            }


            // アニメーション用のアトラスがUISpriteと違うなら
            if( TARGET_UI_SPRITE.atlas != ANIMATION_SPRITE_DATA.ATLAS )
            {
                // 今のアトラスに変更
                TARGET_UI_SPRITE.atlas = ANIMATION_SPRITE_DATA.ATLAS;
            }

            // 最初のセグメントを設定
            SetSegment( 0 );
        }
        
        // This part also runs outside play mode. m_flag can be null after OnDestroy, so it is
        // recreated.
        if ( m_flag == null )
            m_flag = new aeFlag();

        m_flag.On((int)eFlag.IsUpdate);
        // Every enable clears the end flag. In play mode it also restarts from frame 0, so a
        // finished animation plays again when re-enabled.
        m_is_animation_end = false;
    }

    //--------------------------------------
    // ● 毎フレーム更新
    //--------------------------------------
    protected void Update()
    {
        if ( null != m_flag && m_flag.IsOn((int)eFlag.IsUpdate))
        {
            // The step passed in is delta time times m_play_speed times ANIMATION_SPEED. For
            // example, 0.016 × 2 × 0.5 gives 0.016.
            UpdateAnimation(aeUnityEngine.aeTime.GetDeltaTime() * m_play_speed * ANIMATION_SPEED);
        }
    }

    //--------------------------------------
    // ● 更新
    //--------------------------------------
    public void UpdateAnimation( float delta_time )
    {
        // Each call subtracts the step. Once the time goes below zero, the next index is (index +
        // 1) % count, so with 3 frames and LOOP on, index 2 wraps to 0. Only one frame advances
        // per call, and leftover negative time is dropped, because the countdown is reset to the
        // new frame's count. A frame with a count of 0 therefore shows for one update.
        if (m_is_animation_end)
        {
            // A finished animation ignores updates until ChangeAnimationData or a re-enable clears
            // the flag.
            return;
        }
        // 累積時間を減少
        m_timer_count -= delta_time;

        // 累積時間が0下回ったら
        if ( m_timer_count < 0 )
        {
            // アニメーションの最大数を取得
            int max = ANIMATION_SPRITE_DATA.ANIMATION_DATA_LIST.Length;

            // もし最後まで再生したなら
            if ((m_now_animation_index + 1) >= max && false == ANIMATION_SPRITE_DATA.LOOP)
            {
                // This is reached only when the last frame's time runs out with LOOP off, so the
                // last sprite stays on screen.
                m_is_animation_end = true;
                return;
            }
            
            // 今のアニメの次のインデックスに変更
            int animation_index = ( m_now_animation_index + 1 ) % max;

            //　新たにセグメント情報を設定
            SetSegment( animation_index );
        }
    }

    //--------------------------------------
    // ● セグメント情報を設定
    //--------------------------------------
    public void SetSegment( int animation_index )
    {
        // インデックスの更新
        m_now_animation_index = animation_index;

        // アニメーションデータから、インデックスを使って、新たにセグメント情報を取得
        m_now_segment_data = ANIMATION_SPRITE_DATA.ANIMATION_DATA_LIST[ m_now_animation_index ];

        // UISpriteの画像を設定
        TARGET_UI_SPRITE.spriteName = m_now_segment_data.SPRITE_NAME;

        // 累積時間を初期化
        m_timer_count = m_now_segment_data.SECOUND_COUNT;

        
        // サイズを画像サイズに
        TARGET_UI_SPRITE.MakePixelPerfect();

    }

    //--------------------------------------
    // ● アニメーションデータを差し替える
    //--------------------------------------
    public void ChangeAnimationData( aeNGUIAnimationSpriteData animation_data )
    {
        // アニメーションデータを差し替え
        ANIMATION_SPRITE_DATA = animation_data;

        // UISpriteがないのなら
        if ( TARGET_UI_SPRITE == null )
        {
            // With no target sprite, the new data is stored but playback is not restarted. A later
            // OnEnable will use it.
            return;
        }

        // アニメーション用のアトラスがUISpriteと違うなら
        if ( TARGET_UI_SPRITE.atlas != ANIMATION_SPRITE_DATA.ATLAS )
        {
            // 今のアトラスに変更
            TARGET_UI_SPRITE.atlas = ANIMATION_SPRITE_DATA.ATLAS;
        }

        // Clearing the end flag before restarting at frame 0 lets a finished non-looping animation
        // play again with the new data.
        m_is_animation_end = false;
        SetSegment(0);
    }

    //--------------------------------------
    // ● アニメーション実行中か?
    //--------------------------------------
    public bool IsPlaying()
    {
        // This reflects only the end flag. It reports true while the update flag is off or the
        // component is disabled.
        return m_is_animation_end == false;
    }

    //--------------------------------------
    // ● ループするか?
    //--------------------------------------
    public bool IsLoop()
    {
        // Reads the loop setting from the data object, so data must be assigned.
        return ANIMATION_SPRITE_DATA.LOOP;
    }

    //--------------------------------------
    // ● ループをするかしないかセット
    //--------------------------------------
    public void SetLoop( bool is_loop)
    {
        // This writes into the data object itself, so every component holding the same data object
        // sees the new setting.
        ANIMATION_SPRITE_DATA.LOOP = is_loop;
    }

    //--------------------------------------
    // ● 再生速度を取得
    //--------------------------------------
    public float GetPlaySpeed()
    {
        return m_play_speed;
    }

    //--------------------------------------
    // ● 再生速度を設定
    //--------------------------------------
    public void SetPlaySpeed(float play_speed)
    {
        // The value is not limited. A speed of 0 freezes the countdown, and a negative one makes
        // it grow.
        m_play_speed = play_speed;
    }

    //--------------------------------------
    // ● アップデートのフラグを設定
    //--------------------------------------
    public void SetUpdateFlag(bool is_update)
    {
        // m_flag can be null after OnDestroy, so it is recreated before the bit is changed.
        if ( m_flag == null )
            m_flag = new aeFlag();

        if ( true == is_update )
        {
            m_flag.On((int)eFlag.IsUpdate);
        }
        else
        {
            m_flag.Off((int)eFlag.IsUpdate);
        }
    }

    //--------------------------------------
    // ● 終了時間を取得
    //--------------------------------------
    public float GetPlayEndTime()
    {
        // The total is the sum of every frame's count, ignoring both speed multipliers; with no
        // data it is 0. For example, counts of 1, 2 and 1 give 4.0.
        float time = 0.0f;

        if ( ANIMATION_SPRITE_DATA != null )
        {
            foreach ( aeNGUIAnimationSpriteData.SegmentData data in ANIMATION_SPRITE_DATA.ANIMATION_DATA_LIST )
            {
                time += data.SECOUND_COUNT;
            }
        }

        return time;
    }

    //--------------------------------------
    // ● 解放される時に
    //--------------------------------------
    public override void OnDestroy()
    {
        // Clears the references after the base teardown, and an update after this would have no
        // data to read.
        base.OnDestroy();
        m_flag = null;
        m_now_segment_data = null;
        TARGET_UI_SPRITE = null;
        ANIMATION_SPRITE_DATA = null;
    }
}

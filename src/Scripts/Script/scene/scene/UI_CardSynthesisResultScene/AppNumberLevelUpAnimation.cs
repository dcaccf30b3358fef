/*
 * Makes an object hop once. AnimationStart enables the component; Update spends one frame on
 * setup, rises over 5 frames to local height 10, falls back over 15 frames and then disables
 * itself. Movement is counted in frames rather than seconds, so its speed follows the frame rate.
 */
using UnityEngine;

public class AppNumberLevelUpAnimation : aeMonoBehaviourBase
{
    /// <summary>
    /// Peak local y of the hop, plus the frame counts for the rise and for the return.
    /// </summary>
    private const float UPPER_HEIGHT = 10.0f;           /// < 飛び跳ねる高さ
    private const int GO_FRAME = 5;                     /// < 上がるまで
    private const int RETURN_FRAME = 15;                /// < 戻るまで

    //==========================================================================
    /**
     @brief ステータス
     */
    private enum eStats
    {
        /// <summary>
        /// Action is a one-frame setup; Jump and Return each count frames down to zero.
        /// </summary>
        Action = 0, //=> Jump
        Jump,       //=> Return
        Return,     //=> idle

    }
    private Vector3 m_start_position;                  /// < 開始時の位置
    private Vector3 m_jump_position;                   /// < 頂点の位置

    private int m_frame_counter;                        /// < 現在のフレームカウンター
    private eStats m_status;                            /// < 状態

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        //アニメーションを止める
        enabled = false;
    }



    /// <summary>
    /// Any disable, whether at the end of the hop or from outside part-way through, snaps the
    /// object back to the recorded start.
    /// </summary>
    private void OnDisable()
    {
        GetTransform().localPosition = m_start_position;
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    public void AnimationStart()
    {
        enabled = true;
        // Resetting to Action means a second call in the middle of a hop restarts it from setup.
        m_status = eStats.Action;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        switch (m_status)
        {
            case eStats.Action:
                // 上がるところ
                m_frame_counter = GO_FRAME;
                // Heights are absolute local y values, not offsets: x and z come from the current
                // position, the start y is forced to 0 and the peak is at y 10.
                m_jump_position = m_start_position = GetTransform().localPosition;
                m_jump_position.y = UPPER_HEIGHT;
                m_start_position.y = 0.0f;

                // 初期化する。
                GetTransform().localPosition = m_start_position;
                m_status = eStats.Jump;
                break;
            case eStats.Jump:

                m_frame_counter--;

                // 上がっていく
                GetTransform().localPosition = Vector3.Lerp(m_start_position, m_jump_position, (GO_FRAME - m_frame_counter) / (float) (GO_FRAME));
                if (m_frame_counter == 0)
                {
                    // フレームチェンジ(終了)することが決まったら、フレームを戻す
                    m_status = eStats.Return;
                    m_frame_counter = RETURN_FRAME;
                }
                break;
            case eStats.Return:

                m_frame_counter--;

                // 戻って行く。
                GetTransform().localPosition = Vector3.Lerp(m_start_position, m_jump_position, m_frame_counter / (float) (RETURN_FRAME));
                
                if (m_frame_counter == 0)
                {
                    // おわり
                    enabled = false;
                }
                break;
            default:
                break;
        }
    }
    
}

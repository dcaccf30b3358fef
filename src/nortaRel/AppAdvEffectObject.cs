/*
 * Tracks one playing effect and restarts it through a start delegate until its play count is used
 * up. A play count of 0 means endless looping: the command end is reported right after the first
 * start so the scenario can continue, and each finish starts the effect again. A positive count
 * restarts on each finish until the count runs out. Then the effect-end delegate is called with
 * this object, followed by the command-end delegate. Delete clears the start delegate so that no
 * further restart happens, and deletes the current effect handle.
 */
namespace nortaRel
{
    public class AppAdvEffectObject : aeBase
    {
        /// <summary>
        /// Receives the finish callback and returns the handle id of the effect it started.
        /// </summary>
        public delegate long StartEffectDelegate(AppAssetEffectObject.CallBack call_back);

        /// <summary>
        /// エフェクトのユニーク.
        /// </summary>
        private long m_handle_id;

        /// <summary>
        /// エフェクト名.
        /// </summary>
        private string m_name;

        /// <summary>
        /// 再生回数.
        /// </summary>
        private int m_play_count;

        /// <summary>
        /// エフェクト終了デリゲート.
        /// </summary>
        private AppAdvCommandEffect.OnEffectEndDelegate m_on_effect_end;

        /// <summary>
        /// エフェクト終了デリゲート(コマンド).
        /// </summary>
        private nortaRel.AppAdvCommandBase.OnCommandExecutionEnded m_on_command_end;

        /// <summary>
        /// エフェクト開始デリゲート.
        /// </summary>
        private AppAdvEffectObject.StartEffectDelegate m_start_effect;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AppAdvEffectObject(string name, int play_count, AppAdvCommandEffect.OnEffectEndDelegate on_effect_end, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded on_command_end, AppAdvEffectObject.StartEffectDelegate start_effect)
        {
            m_name = name;
            m_play_count = play_count;
            m_on_effect_end = on_effect_end;
            m_on_command_end = on_command_end;
            m_start_effect = start_effect;
        }

        /// <summary>
        /// 開始.
        /// </summary>
        public void Start()
        {
            if (m_play_count == 0) {
                // The handle id is replaced on every restart, so Delete removes only the most
                // recently started effect.
                m_handle_id = m_start_effect(OnEffectLoop);

                if (m_on_command_end != null) {
                    // エフェクトのエンドが無限再生の時は処理を続行するために連絡する
                    m_on_command_end();
                }
            } else {
                // With a play count of 3, finishes take the count to 2 and then 1, restarting each
                // time. At 0 the end delegates fire, so the effect plays 3 times in total. A
                // negative count ends after one play.
                m_handle_id = m_start_effect(OnEffectEnd);
            }
        }

        /// <summary>
        /// エフェクトがループする.
        /// </summary>
        private void OnEffectLoop()
        {
            // This null check lets Delete stop the loop: once the start delegate is cleared, the
            // next finish does not restart.
            if (m_start_effect != null) {
                m_handle_id = m_start_effect(OnEffectLoop);
            }
        }

        /// <summary>
        /// エフェクトが終わる.
        /// </summary>
        private void OnEffectEnd()
        {
            // 再生回数分エフェクトを開始する
            if (--m_play_count <= 0) {
                // This call has no null check, so a finite play count needs a non-null
                // on_effect_end.
                m_on_effect_end(this);

                if (m_on_command_end != null) {
                    // コマンドの終了を通知する
                    m_on_command_end();
                }
            } else {
                if (m_start_effect != null) {
                    m_handle_id = m_start_effect(OnEffectEnd);
                }
            }
        }

        /// <summary>
        /// 削除.
        /// </summary>
        public void Delete()
        {
            m_start_effect = null;
            // Deletes only the handle currently stored.
            aeEffectManager.Delete(m_handle_id);
        }

        /// <summary>
        /// エフェクト名.
        /// </summary>
        public string GetName()
        {
            return m_name;
        }

        /// <summary>
        /// 再生回数.
        /// </summary>
        public int GetPlayCount()
        {
            // Returns the remaining count, which falls as plays finish. It stays 0 for looping
            // effects.
            return m_play_count;
        }
    }
}

/*
 * Handles the adventure script's sound commands: one-shot SE and voice playback, SE repeated a set
 * number of times or for a set duration, stopping such SE by name, and BGM switching with fades.
 * Each repeating SE runs in a per-name coroutine that polls the SE player every frame.
 * m_se_play_table is its stop signal: it is set true when the coroutine starts, and SE_STOP sets
 * it false, after which the coroutine stops its sound and removes the entry. Starting another SE
 * under the same name aborts the previous coroutine first. Only one BGM is tracked, through the
 * play number the BGM player returns, with -1 meaning none. Every handler method calls its
 * completion callback right away rather than waiting for the sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using aeUnityEngine;

namespace nortaRel
{
    /// <summary>
    /// サウンド系のクラス
    /// </summary>
    public class AppAdvCommandSound : AppAdvCommandBase
    {
        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        private static AppAdvCommandSound m_instance = null;

        /// <summary>
        /// SEの再生フラグ
        /// </summary>
        private Dictionary<string, bool> m_se_play_table = new Dictionary<string, bool>();

        /// <summary>
        /// SE再生コルーチン
        /// </summary>
        private Dictionary<string, aeCoroutine> m_play_coroutine = new Dictionary<string, aeCoroutine>();

        /// <summary>
        /// BGM再生番号
        /// </summary>
        private long m_now_bgm_no = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AppAdvCommandSound() { }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static AppAdvCommandSound GetInstance()
        {
            if (m_instance == null)
            {
                m_instance = new AppAdvCommandSound();
            }
            return m_instance;
        }

        /// <summary>
        /// インスタンスの開放
        /// </summary>
        public static void DeleteInstance()
        {
            if (m_instance != null)
            {
                m_instance.Release();
                m_instance = null;
            }
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="data"> 引数</param>
        /// <param name="command_type">コマンド名</param>
        /// <param name="end_delegate">終了時に呼び出すコールバック</param>
        public override void CommandExecution(Dictionary<string, string> data, string command_type, AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
            // Any other command type is ignored, and end_delegate is not called for it.
            switch (command_type)
            {
                case "SE":
                    CommandSeExecution(data, end_delegate);
                    break;
                case "SE_LOOP":
                    CommandSeCountExecution(data, end_delegate);
                    break;
                case "SE_TIME":
                    CommandSeTimeExecution(data, end_delegate);
                    break;
                case "SE_STOP":
                    CommandSeStopExecution(data, end_delegate);
                    break;
                case "BGM":
                    CommandBgmExecution(data, end_delegate);
                    break;
                case "BGM_STOP":
                    CommandBgmStopExecution(data, end_delegate);
                    break;
                case "VOICE":
                    CommandVoiceExecution(data, end_delegate);
                    break;
            }
        }

        /// <summary>
        /// BGM停止コマンドを処理する
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandBgmStopExecution(System.Collections.Generic.Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // A missing or unparsable fadetime gives 0.
            float fadeTime = GetFadeTime(data);
            AppAssetSoundManager.GetBGM().FadeOut(m_now_bgm_no, fadeTime);
            // Resetting to -1 makes the next BGM command fade in directly, without fading anything
            // out first.
            m_now_bgm_no = -1;
            CallBack(call_back);
        }

        /// <summary>
        /// BGMのコマンドを実行する
        /// </summary>
        ///<param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandBgmExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string file_name = GetFileName(data);
            if (file_name == null)
            {
                aeDebug.Error("ADV Command BGM filename Error");
                CallBack(call_back);
                return;
            }

            float fadetime = GetFadeTime(data);
            // With no BGM tracked, the new track only fades in. Otherwise the current track fades
            // out while the new one fades in, and both use the same fade time.
            if (m_now_bgm_no == -1)
            {
                m_now_bgm_no = AppAssetSoundManager.GetBGM().FadeIn(file_name, fadetime);
            }
            else
            {
                AppAssetSoundManager.GetBGM().FadeOut(m_now_bgm_no, fadetime);
                m_now_bgm_no = AppAssetSoundManager.GetBGM().FadeIn(file_name, fadetime);
            }

            CallBack(call_back);
        }

        /// <summary>
        /// SEを実行する
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後にコールバック</param>
        private void CommandSeExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string file_name = GetFileName(data);
            // A missing file name is skipped silently, and the command still completes.
            if (file_name != null)
            {
                AppAssetSoundManager.GetSE().Play(file_name);
            }
            CallBack(call_back);
        }

        /// <summary>
        /// ボイスコマンドを実行する
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandVoiceExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string file_name = GetFileName(data);
            if (file_name != null)
            {
                // Voice playback returns a play number, but it is not kept here, so SE_STOP cannot
                // stop a voice.
                AppAssetSoundManager.GetVoice().Play(file_name);
            }
            CallBack(call_back);
        }

        /// <summary>
        /// ループ用SEを実行する
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandSeCountExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // Requires a file name, a name and a count. Each missing or invalid one logs an error
            // and completes the command without playing.
            string file_name = GetFileName(data);
            if (file_name == null)
            {
                aeDebug.Error("ADV Command SE filename Error");
                CallBack(call_back);
                return;
            }

            string name = GetName(data);
            if (name == null)
            {
                aeDebug.Error("ADV Command SE name Error");
                CallBack(call_back);
                return;
            }

            int count = GetCount(data);
            // A count of -1 is rejected. A count of 0 is accepted and, in PlaySeCount, means
            // repeat until SE_STOP.
            if (count == -1)
            {
                aeDebug.Error("ADV Command SE count Error");
                CallBack(call_back);
                return;
            }


            // The indexer sets or overwrites the flag, so restarting a name re-arms a flag that an
            // earlier SE_STOP set to false.
            m_se_play_table[name] = true;
            if (!m_play_coroutine.ContainsKey(name))
            {
                m_play_coroutine.Add(name, null);
            }
            // An aborted coroutine does not run its stop branch, so the sound it had started is
            // not stopped here.
            if (m_play_coroutine[name] != null && m_play_coroutine[name].IsRunning())
            {
                m_play_coroutine[name].Abort();
            }
            // The command completes as soon as the coroutine is launched, not when playback ends.
            m_play_coroutine[name] = aeCoroutine.Execution(PlaySeCount(name, file_name, count));
            CallBack(call_back);
        }

        /// <summary>
        /// SEを指定回数再生するコルーチン
        /// </summary>
        /// <param name="name">SEの指定キー</param>
        /// <param name="file_name">SEのファイル名</param>
        /// <param name="count">再生回数</param>
        /// <returns>処理を抜けるタイミングで返すイテレータ</returns>
        private IEnumerator PlaySeCount(string name, string file_name, int count)
        {
            // Counts finished plays. For example, with count 3 it plays, and each time a play ends
            // it increments play_end_count: 1 and 2 start another play, and 3 exits. That gives
            // three plays in total.
            int play_end_count = 0;
            long se_no = AppAssetSoundManager.GetSE().Play(file_name);
            if (se_no == -1)
            {
                aeDebug.Error("ADV SE SoundManager Play Error");
                yield break;
            }
            while (true)
            {
                // The stop flag is checked before the playing state on every pass, so SE_STOP
                // takes effect within one frame, even mid-play.
                if (!m_se_play_table[name])
                {
                    m_se_play_table.Remove(name);
                    if (AppAssetSoundManager.GetSE().IsPlaying(se_no))
                    {
                        AppAssetSoundManager.GetSE().Stop(se_no);
                    }
                    yield break;
                }
                // The coroutine only yields while the sound is playing. When a play ends, the next
                // play starts in the same frame.
                if (AppAssetSoundManager.GetSE().IsPlaying(se_no))
                {
                    yield return 0;
                }
                else
                {
                    play_end_count++;
                    // With count 0 this exit is never taken, so only SE_STOP or an abort ends the
                    // loop.
                    if (count != 0 && play_end_count >= count)
                    {
                        // A natural finish leaves the flag entry in m_se_play_table, so a later
                        // SE_STOP for this name still finds it.
                        yield break;
                    }
                    se_no = AppAssetSoundManager.GetSE().Play(file_name);
                    if (se_no == -1)
                    {
                        aeDebug.Error("ADV SE SoundManager Play Error");
                        yield break;
                    }
                }

            }
        }

        /// <summary>
        /// 指定時間だけSEを再生するコマンド
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandSeTimeExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string file_name = GetFileName(data);
            if (file_name == null)
            {
                aeDebug.Error("ADV Command SE filename Error");
                CallBack(call_back);
                return;
            }

            string name = GetName(data);
            if (name == null)
            {
                aeDebug.Error("ADV Command SE name Error");
                CallBack(call_back);
                return;
            }

            // A missing time gives -1, and any value of 0 or less is rejected.
            float time = GetTime(data, -1);
            if (time <= 0.0f)
            {
                aeDebug.Error("ADV Command SE time Error");
                CallBack(call_back);
                return;
            }

            m_se_play_table[name] = true;
            if (!m_play_coroutine.ContainsKey(name))
            {
                m_play_coroutine.Add(name, null);
            }
            if (m_play_coroutine[name] != null && m_play_coroutine[name].IsRunning())
            {
                m_play_coroutine[name].Abort();
            }
            m_play_coroutine[name] = aeCoroutine.Execution(PlaySeTime(name, file_name, time));
            CallBack(call_back);
        }

        /// <summary>
        /// 指定時間だけSEを再生するコルーチン
        /// </summary>
        /// <param name="name">SEの指定キー</param>
        /// <param name="file_name">SEのファイル名</param>
        /// <param name="time">再生時間</param>
        /// <returns>処理を抜けるタイミングで返すイテレータ</returns>
        private IEnumerator PlaySeTime(string name, string file_name, float time)
        {
            // Loops the SE until the accumulated aeTime delta reaches time. For example, with time
            // 2.0 and a 0.5-second sound, it plays about four times and the last play is stopped
            // when 2.0 is reached.
            float total_play_time = 0.0f;
            long se_no = AppAssetSoundManager.GetSE().Play(file_name);
            if (se_no == -1)
            {
                aeDebug.Error("ADV SE SoundManager Play Error");
                yield break;
            }
            while (true)
            {
                // The yield comes first, so the stop flag and the elapsed time are checked once
                // per frame after the first play starts.
                yield return 0;
                if (!m_se_play_table[name])
                {
                    m_se_play_table.Remove(name);
                    if (AppAssetSoundManager.GetSE().IsPlaying(se_no))
                    {
                        AppAssetSoundManager.GetSE().Stop(se_no);
                    }
                    yield break;
                }
                total_play_time += aeTime.GetDeltaTime();
                // The time limit is checked before the restart below, so a play is never begun
                // once the limit is reached.
                if (total_play_time >= time)
                {
                    AppAssetSoundManager.GetSE().Stop(se_no);
                    yield break;
                }
                // Restarts the SE whenever it has ended before the time limit.
                if (!AppAssetSoundManager.GetSE().IsPlaying(se_no))
                {
                    se_no = AppAssetSoundManager.GetSE().Play(file_name);
                    if (se_no == -1)
                    {
                        aeDebug.Error("ADV SE SoundManager Play Error");
                        yield break;
                    }
                }
            }
        }

        /// <summary>
        /// SEを停止する処理
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandSeStopExecution(Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            string name = GetName(data);
            if (name == null)
            {
                aeDebug.Error("ADV SE Stop Error name is null");
                CallBack(call_back);
                return;
            }
            // Only the flag is set here. The matching coroutine notices it on its next pass and
            // does the actual stopping.
            if (m_se_play_table.ContainsKey(name))
            {
                m_se_play_table[name] = false;
            }
            else
            {
                // Unknown names, and names whose coroutine has already removed its entry, only log
                // an error.
                aeDebug.Error("ADV SE Stop Error name Not Found ");
            }
            CallBack(call_back);
        }

        /// <summary>
        /// フェードの時間を取得する命令
        /// </summary>
        /// <param name="data">引数</param>
        /// <returns>フェードの時間</returns>
        private float GetFadeTime(Dictionary<string, string> data)
        {
            if (!data.ContainsKey("fadetime"))
            {
                return 0;
            }
            string value_str = data["fadetime"];
            float value;
            // float.TryParse(string, out) parses with the current culture's number format. Any
            // parse failure falls back to 0.
            bool is_success = float.TryParse(value_str, out value);
            if (is_success)
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// 開放処理
        /// </summary>
        public override void Release()
        {
            // Coroutines are aborted below, so the entries cleared here are not read again.
            m_se_play_table.Clear();
            if (m_play_coroutine != null)
            {
                foreach (var keys in m_play_coroutine.Keys)
                {
                    if (m_play_coroutine[keys] != null && m_play_coroutine[keys].IsRunning())
                    {
                        m_play_coroutine[keys].Abort();
                    }
                }
                m_play_coroutine.Clear();
                m_play_coroutine = null;
            }
            // Clearing the static reference makes the next GetInstance build a fresh instance.
            m_instance = null;
            base.Release();

        }
    }
}

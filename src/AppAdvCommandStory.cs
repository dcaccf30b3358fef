/*
 * Handles the story-flow commands START, END and GO_TO by forwarding them to delegates that the
 * owner registers through the three setters. START holds its completion callback and asks the
 * scene manager to play the scene-open effect. Only when that effect ends does
 * OnSceneChangeOpenEnded run the start delegate and then complete the command. END and GO_TO call
 * their delegates synchronously and complete at once. The delegates are invoked without null
 * checks, so the matching setter must be called before the command arrives.
 */
namespace nortaRel
{
    using System.Collections.Generic;
    using UnityEngine;

	public class AppAdvCommandStory : AppAdvCommandBase
	{
        /// <summary>
        /// インスタンス
        /// </summary>
        private static AppAdvCommandStory m_instance = null;

        /// <summary>
        /// 開始コールバック時に呼び出すデリゲート
        /// </summary>
        private OnCommandExecutionEnded m_call_back;

        /// <summary>
        ///  Goto処理時に呼び出すデリゲート
        /// </summary>
        private OnGotoDelegate m_on_goto_delegate;

        /// <summary>
        ///  終了時に呼び出すデリゲート
        /// </summary>
        private OnEndDelegate m_on_end_delegate;

        /// <summary>
        ///  開始時に呼び出すデリゲート
        /// </summary>
        private OnStartDelegate m_on_start_delegate;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AppAdvCommandStory()
        {
        }
        
        /// <summary>
        /// インスタンス取得
        /// </summary>
        /// <returns>インスタンス</returns>
        public static AppAdvCommandStory GetInstance()
        {
            // Returns the shared instance and creates it on the first call or after
            // DeleteInstance.
            if (m_instance == null)
            {
                m_instance = new AppAdvCommandStory();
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
                // DeleteInstance is what clears m_instance. Release alone leaves it set, so
                // GetInstance keeps returning this object.
                m_instance.Release();
                m_instance = null;
            }
        }

        /// <summary>
        /// 開放処理
        /// </summary>
        public override void Release()
        {
            // The base release runs first, and then the references to the owner's delegates and
            // any pending START callback are dropped.
            base.Release();
            m_call_back = null;
            m_on_goto_delegate = null;
            m_on_end_delegate = null;
            m_on_start_delegate = null;
        }

        /// <summary>
        /// コマンド実行
        /// </summary>
        /// <param name="data"> 引数</param>
        /// <param name="command_type">コマンド名</param>
        /// <param name="end_delegate">終了時に呼び出すコールバック</param>
        public override void CommandExecution(System.Collections.Generic.Dictionary<string,string> data, string command_type, AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
            // Any other command type is ignored, and end_delegate is not called for it.
            switch (command_type)
            {
                case "START":
                    {
                        // シーンのオープン演出終了のコールバックで話を開始する
                        m_call_back = end_delegate;
                        // Completion is deferred: the command's callback runs from
                        // OnSceneChangeOpenEnded, not here.
                        aeSceneManager.GetInstance().OpenSceneCahngeEffect(OnSceneChangeOpenEnded);
                    }
                    break;
                case "END":
                    CommandEndExecution(data, end_delegate);
                    break;
                case "GO_TO":
                    CommandGotoExecution(data, end_delegate);
                    break;
            }
        }

        /// <summary>
        /// Goto処理を実行する
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandGotoExecution(System.Collections.Generic.Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // A command without an event key yields a null label, which is still passed to the
            // goto delegate.
            string label = GetEventLabel(data);
            aeDebug.Log("CommandGotoExecution" + label);

            // The jump is requested before the command completes, so the owner sees the new label
            // before the callback fires.
            m_on_goto_delegate(label);
            CallBack(call_back);
        }

        /// <summary>
        /// 終了処理を実行する
        /// </summary>
        /// <param name="data">引数</param>
        /// <param name="call_back">実行後に起動するコールバック</param>
        private void CommandEndExecution(System.Collections.Generic.Dictionary<string, string> data, OnCommandExecutionEnded call_back)
        {
            // The end delegate runs before the command's completion callback.
            m_on_end_delegate();
            CallBack(call_back);
        }

        /// <summary>
        /// イベントラベルを取得する
        /// </summary>
        /// <param name="data">引数</param>
        /// <returns>イベントラベル</returns>
        private string GetEventLabel(Dictionary<string, string> data)
        {
            // A missing event key returns null instead of throwing.
            if (!data.ContainsKey("event"))
            {
                return null;
            }
            return data["event"];
        }

        /// <summary>
        /// Goto処理時に呼び出すデリゲートセット
        /// </summary>
        /// <param name="goto_delegate">Goto処理時に呼び出す処理</param>
        public void SetGotoDelegate(OnGotoDelegate goto_delegate)
        {
            // Setting again replaces the previous delegate, and passing null clears it.
            m_on_goto_delegate = goto_delegate;
        }

        /// <summary>
        /// 終了時に呼び出すデリゲートセット
        /// </summary>
        /// <param name="end_delegate">終了時に呼び出す処理</param>
        public void SetEndDelegate(OnEndDelegate end_delegate)
        {
            m_on_end_delegate = end_delegate;
        }

        /// <summary>
        /// 開始時に呼び出すデリゲートセット
        /// </summary>
        /// <param name="start_delegate">開始時に呼び出す処理</param>
        public void SetStartDelegate(OnStartDelegate start_delegate)
        {
            m_on_start_delegate = start_delegate;
        }
        /// <summary>
        /// シーンチェンジのオープンエフェクト終了時に実行されるコールバック
        /// </summary>
        private void OnSceneChangeOpenEnded()
        {
            // The start delegate runs before the held START callback, so the story starts before
            // the command is reported complete.
            m_on_start_delegate();
            CallBack(m_call_back);
        }

        /// <summary>
        /// 終了デリゲートの定義デリゲート
        /// </summary>
        public delegate void OnEndDelegate();

        /// <summary>
        /// Gotoデリゲートの定義デリゲート
        /// </summary>
        /// <param name="label">呼び出すラベル</param>
        public delegate void OnGotoDelegate(string label);

        /// <summary>
        /// 開始デリゲートの定義デリゲート
        /// </summary>
        public delegate void OnStartDelegate();
    }

}

/*
 * Singleton command that fades the scenario text view in or out and reports completion when the
 * fade ends. SetTextView must be called before CommandExecution, because the fade is started on
 * m_text_view. The end delegate is kept in a field from the start of the fade until
 * OnTextViewFadeEnded passes it on.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nortaRel
{
    /// <summary>
    /// Advコマンド ウィンドウ.
    /// </summary>
    public class AppAdvCommandWindow : AppAdvCommandBase
    {
        /// <summary>
        /// 自身の参照.
        /// </summary>
        static private AppAdvCommandWindow m_instance;


        /// <summary>
        /// テキストビュー.
        /// </summary>
        private AppAdvTextView m_text_view;

        /// <summary>
        /// 終了デリゲート.
        /// </summary>
        private nortaRel.AppAdvCommandBase.OnCommandExecutionEnded m_end_delegate;



        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AppAdvCommandWindow() {
        }

        /// <summary>
        /// インスタンスの取得.
        /// </summary>
        static public AppAdvCommandWindow GetInstance()
        {
            // Created lazily and kept until DeleteInstance clears it.
            if (m_instance == null) {
                m_instance = new AppAdvCommandWindow();
            }
            return m_instance;
        }

        /// <summary>
        /// インスタンスの削除.
        /// </summary>
        static public void DeleteInstance()
        {
            if (m_instance != null) {
                m_instance.Release();
                m_instance = null;
            }
        }


        /// <summary>
        /// テキストビューの設定.
        /// </summary>
        public void SetTextView(AppAdvTextView text_view)
        {
            m_text_view = text_view;
        }


        /// <summary>
        /// コマンドの実行.
        /// </summary>
        public override void CommandExecution(Dictionary<string, string> data, string command_type, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
            // Stored because completion arrives later through OnTextViewFadeEnded. A second
            // command issued before the first fade ends replaces it, and only the newer delegate
            // is signalled.
            m_end_delegate = end_delegate;
            aeDebug.Log("CommandExecution");
            bool show_flg = GetShow(data);
            // Passes 0.5 seconds as the default fade time.
            float time = GetTime(data, 0.5f);

            // A true show value fades in; any other result fades out. Both paths share the same
            // completion handler.
            if (show_flg == true) {
                m_text_view.FadeIn(time, OnTextViewFadeEnded);
            } else {
                m_text_view.FadeOut(time, OnTextViewFadeEnded);
            }
        }

        /// <summary>
        /// テキストビューのフェードが終了した.
        /// </summary>
        public void OnTextViewFadeEnded(AppAdvTextView text_view)
        {
            aeDebug.Log("OnTextViewFadeEnded");
            // Passes on whichever end delegate was stored most recently.
            CallBack(m_end_delegate);
        }

        /// <summary>
        /// 解放.
        /// </summary>
        public override void Release()
        {
            // The base is released first, then the delegate and view are cleared. This method does
            // not clear m_instance; DeleteInstance does that.
            base.Release();
            m_end_delegate = null;
            m_text_view = null;
        }
    }
}

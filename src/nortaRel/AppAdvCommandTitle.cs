/*
 * Shows a scenario title banner and waits for its animation before reporting completion. The UI
 * prefab is loaded once and kept. On each command the text is written into its label, the object
 * is activated, and the end delegate is called when the animation finishes. CommandExecution
 * aborts any title coroutine still running and starts TitleExecution fresh. The animation-end
 * callback and the coroutine share m_animation_ended_flg: the callback sets it, and the coroutine
 * polls it once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace nortaRel
{
    /// <summary>
    /// Advコマンド タイトル.
    /// </summary>
    public class AppAdvCommandTitle : AppAdvCommandBase
    {
        /// <summary>
        /// 自身の参照.
        /// </summary>
        static private AppAdvCommandTitle m_instance;


        /// <summary>
        /// タイトルのルートオブジェクト.
        /// </summary>
        private GameObject m_title_object;

        /// <summary>
        /// コルーチン.
        /// </summary>
        private aeCoroutine m_title_coroutine;

        /// <summary>
        /// アニメーション終了フラグ.
        /// </summary>
        private bool m_animation_ended_flg;


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AppAdvCommandTitle() {
        }

        /// <summary>
        /// インスタンスの取得.
        /// </summary>
        static public AppAdvCommandTitle GetInstance()
        {
            // Created lazily. Release clears the reference, so the next call builds a new instance
            // with no loaded object.
            if (m_instance == null) {
                m_instance = new AppAdvCommandTitle();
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
        /// コマンドの処理.
        /// </summary>
        public override void CommandExecution(Dictionary<string, string> data, string command_type, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
            // The title object is reused across commands and loaded only on first use, or again
            // after Release has dropped it.
            if (m_title_object == null) {
                LoadObject();
            }

            // Stops an earlier title still waiting on its animation. The aborted run never reaches
            // its own CallBack, so only the newest end delegate is signalled.
            if ((m_title_coroutine != null) && m_title_coroutine.IsRunning()) {
                m_title_coroutine.Abort();
            }

            m_title_coroutine = aeCoroutine.Execution(TitleExecution(data, end_delegate));
        }

        /// <summary>
        /// タイトルの実行.
        /// </summary>
        private IEnumerator TitleExecution(Dictionary<string, string> data, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded call_back)
        {
            string title_text = GetText(data);

            // <br>を改行に置き換える
            title_text = title_text.Replace("<br>", "\n");

            // The label is found through the item table under the "TitleText" key, not by
            // searching the hierarchy.
            AppItemTableComponent item_compo = m_title_object.GetComponent<AppItemTableComponent>();
            GameObject text_object = item_compo.GetObjectFromKey("TitleText");
            UILabel title_label = text_object.GetComponent<UILabel>();

            title_label.text = title_text;

            // The flag is reset before activation so that a true value left from the previous
            // title cannot end this wait at once.
            m_animation_ended_flg = false;
            m_title_object.SetActive(true);
            AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_title_object, OnAnimationEnded);

            // Yields one frame at a time until OnAnimationEnded sets the flag. The object is left
            // active after the wait.
            while (true) {
                // タイトルのアニメーションが終わるまで待ち
                if (m_animation_ended_flg) {
                    break;
                }
                yield return 0;
            }

            // 終了を知らせる
            CallBack(call_back);
        }

        /// <summary>
        /// アニメーションが終了した.
        /// </summary>
        private void OnAnimationEnded(GameObject game_object)
        {
            m_animation_ended_flg = true;
        }

        /// <summary>
        /// タイトルのリソースロード.
        /// </summary>
        private void LoadObject()
        {
            // The prefab is hidden right after loading and becomes visible only when
            // TitleExecution activates it.
            m_title_object = aeResource.Load<GameObject>(aeResource.eTag.None, "2D/UI/Prefab/UIP_ADV_Title1", true);
            m_title_object.SetActive(false);

            // レイヤー、スプライト、カメラの準備
            long panel_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");

            // レイヤーの親の設定
            aeLayerManager.SetGameObjectToPanel(panel_id, m_title_object);

            // ゲームオブジェクトの位置を調整
            m_title_object.transform.localPosition = Vector3.zero;
            m_title_object.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// 解放.
        /// </summary>
        public override void Release()
        {
            // Clears the singleton reference and stops any running title coroutine, so its end
            // callback is not reached after release.
            m_instance = null;
            m_title_object = null;
            if ((m_title_coroutine != null) && m_title_coroutine.IsRunning()) {
                m_title_coroutine.Abort();
            }
            m_title_coroutine = null;
            base.Release();
        }
    }
}

/*
 * Shows the adventure's dialogue history as a scrollable table that opens and closes with an
 * animation. Create loads the panel prefab into the given layer, wires the close and show buttons,
 * and reads the label font sizes from a temporary copy of the row prefab. The owner passes the
 * full log in through SetLogData. Show notifies the owner, plays the open animation and, once it
 * finishes, fixes the row count and initializes the table view with this object as its data
 * source. The table then calls back here for the count, each row's size and each row's object.
 * Hidden plays the close animation and notifies the owner when it finishes.
 */
using UnityEngine;

namespace nortaRel
{
    /// <summary>
    /// アドベンチャーのログのビューアー
    /// </summary>
    public class AppAdventureLogViewer : aeObjectTask, aeTableViewDataInterface
    {
        private const string VIEW_PREFAB_PATH = "2D/UI/Prefab/UIP_ADV_Log";
        private const string TEXT_PREFAB_PATH = "2D/UI/Prefab/UIP_ADV_Log_Text";
        public delegate void OnCloseButtonDelegate( AppAdventureLogViewer view);
        public delegate void OnShowButtonDelegate(AppAdventureLogViewer view);
        /// <summary>
        /// Positions in the panel prefab's item table; the prefab's entries must follow this order
        /// for GetObjectFromIndex to return the right objects.
        /// </summary>
        private enum eObjectID
        {
            TableView,
            CloseButton,
            Animation,
            ShowButton,
        }
        /// <summary>
        /// Positions in the row prefab's item table, used in the same way.
        /// </summary>
        private enum eViewObjectID
        {
            SpeakerName,
            Speaks,
            VoiceButton,
        }
        private GameObject m_text_prefab;
        private GameObject m_game_object;
        private AppAdventureLogData[] m_log_data;
        private aeUITableViewComponent m_table_view;
        private OnCloseButtonDelegate m_on_close;
        private OnShowButtonDelegate m_on_show;
        private aeUIButtonComponent m_close_button;
        private aeUIButtonComponent m_show_button;
        private aeUIAnimationComponent m_animation;
        private bool m_now_animation;
        private aeUIObject m_ui_object;
        /// <summary>
        /// Font sizes of the row labels, used both for label heights and for row heights.
        /// </summary>
        private int m_main_font_size;
        private int m_name_font_size;
        /// <summary>
        /// Row count captured when the open animation ends, so log entries added later only appear
        /// after the next Show.
        /// </summary>
        private int m_log_count;
        #region interface
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="layer_id">レイヤーID</param>
        /// <param name="on_close">閉じる時に呼ばれるデリゲート</param>
        /// <param name="on_show">表示した時に呼ばれるデリゲート</param>
        public void Create(long layer_id, OnCloseButtonDelegate on_close, OnShowButtonDelegate on_show)
        {
            this.m_text_prefab = aeResource.Load<GameObject>(AppAdventureLogViewer.TEXT_PREFAB_PATH);

            this.m_game_object = aeResource.Load<GameObject>(AppAdventureLogViewer.VIEW_PREFAB_PATH, true);
            this.m_ui_object = aeUIManager.GetInstance().CreateUIObjectFromInstanceObject<aeUIObject>(this.m_game_object);
            aeLayerManager.SetGameObjectToPanel(layer_id, this.m_game_object);
            this.m_game_object.transform.localPosition = Vector3.zero;
            this.m_game_object.transform.localScale = Vector3.one;

            // Every child object below is found by its eObjectID position in this item table.
            AppItemTableComponent item_tabel = aeGameObject.GetComponent<AppItemTableComponent>(this.m_game_object);

            this.m_on_close = on_close;
            this.m_on_show = on_show;

            this.m_close_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_tabel.GetObjectFromIndex((int)AppAdventureLogViewer.eObjectID.CloseButton));
            this.m_close_button.RegistrButtonActionEvent(this.OnCloseButton);

            this.m_show_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_tabel.GetObjectFromIndex((int)AppAdventureLogViewer.eObjectID.ShowButton));
            this.m_show_button.RegistrButtonActionEvent(this.OnShowButton);

            this.m_table_view = aeGameObject.GetComponent<aeUITableViewComponent>(item_tabel.GetObjectFromIndex((int)AppAdventureLogViewer.eObjectID.TableView));

            this.m_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(item_tabel.GetObjectFromIndex((int)AppAdventureLogViewer.eObjectID.Animation));

            // A throwaway row copy is made only to read its label font sizes, and it is destroyed
            // right after.
            GameObject text_object = aeGameObject.Copy<GameObject>(this.m_text_prefab);

            AppItemTableComponent text_item_tabel = aeGameObject.GetComponent<AppItemTableComponent>(text_object);
            UILabel speaker_name_label = aeGameObject.GetComponent<UILabel>(text_item_tabel.GetObjectFromIndex((int)eViewObjectID.SpeakerName));
            if (speaker_name_label == null)
            {
                aeDebug.Log("speaker null");
            }
            this.m_name_font_size = speaker_name_label.fontSize;

            UILabel speaks_label = aeGameObject.GetComponent<UILabel>(text_item_tabel.GetObjectFromIndex((int)eViewObjectID.Speaks));
            if (speaker_name_label == null)
            {
                aeDebug.Log("speaks null");
            }
            this.m_main_font_size = speaks_label.fontSize;

            GameObject.Destroy(text_object);
        }

        /// <summary>
        /// 解放
        /// </summary>
        public override void Release()
        {
            base.Release();
            // References are cleared, and the UI object is then removed from the UI manager.
            this.m_text_prefab = null;
            this.m_game_object = null;

            this.m_log_data = null;
            this.m_table_view = null;
            this.m_on_close = null;
            this.m_on_show = null;
            this.m_close_button = null;
            this.m_show_button = null;
            this.m_animation = null;
            aeUIManager.GetInstance().DeleteUIObject(this.m_ui_object);
            this.m_ui_object = null;
        }

        /// <summary>
        /// ログデータを設定
        /// </summary>
        /// <param name="log_data">ログデータ配列</param>
        public void SetLogData(AppAdventureLogData[] log_data)
        {
            // Stored as given. The row count is taken from it only when Show's animation
            // completes.
            this.m_log_data = log_data;
        }
        /// <summary>
        /// 表示
        /// </summary>
        public void Show()
        {
            // Ignored while the open animation is still running.
            if (this.m_now_animation == true)
            {
                return;
            }
            if (this.m_animation != null)
            {
                // The owner is told before the animation starts; the scene uses this to hide its
                // text and stop taps.
                if (this.m_on_show != null)
                {
                    this.m_on_show(this);
                }
                AppButtonHelper.SetButtonFirstStatus(this.m_close_button.gameObject);
                this.m_now_animation = true;
                // Both buttons are disabled during the animation, but only close is re-enabled
                // afterwards, so show stays off until Hidden completes.
                this.m_close_button.SetButtonEnabled(false);
                this.m_show_button.SetButtonEnabled(false);
                this.m_animation.SetActiveAnimation(true, (aeUIAnimationComponent ani) => {
                    this.m_close_button.SetButtonEnabled(true);
                    this.m_now_animation = false;
                    // Null log data gives zero rows.
                    this.m_log_count = this.m_log_data != null ? this.m_log_data.Length : 0;
                    this.m_table_view.Initialize(this);
                    // Scrolls to the bottom of the table, where the newest entry is.
                    this.MoveToDownLimit();
                });
            }
        }
        /// <summary>
        /// 非表示
        /// </summary>
        public void Hidden()
        {
            if (this.m_animation != null)
            {
                this.m_close_button.SetButtonEnabled(false);
                m_animation.SetActiveAnimation(false, (aeUIAnimationComponent ani) =>
                    {
                        this.m_close_button.SetButtonEnabled(true);
                        this.m_show_button.SetButtonState(aeUIButtonComponent.eButtonStatus.Idle);
                        this.m_show_button.SetButtonEnabled(true);
                        // The owner is notified only after the close animation. The branch without
                        // an animation just deactivates the object and does not notify the owner.
                        if (this.m_on_close != null)
                        {
                            this.m_on_close(this);
                        }
                    });
            }
            else
            {
                this.m_game_object.SetActive(false);
            }
        }
        #endregion
        #region private method
        private void OnCloseButton(aeUIButtonComponent button)
        {
            this.Hidden();
        }
        private void OnShowButton(aeUIButtonComponent button)
        {
            this.Show();
        }
        #endregion
        #region table view delegate
        /// <summary>
        /// テーブルのアイテムを取得ハンドラ
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="table_view">ビュー</param>
        /// <returns>テーブルのアイテム</returns>
        public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
        {
            GameObject text_object = aeGameObject.Copy<GameObject>(this.m_text_prefab);
            // The row name carries its index so the copies can be told apart.
            text_object.name = index.ToString() + " : " + this.m_text_prefab.name;
            AppItemTableComponent item_tabel = aeGameObject.GetComponent<AppItemTableComponent>(text_object);

            UILabel speaker_name_label = aeGameObject.GetComponent<UILabel>(item_tabel.GetObjectFromIndex((int)eViewObjectID.SpeakerName));
            speaker_name_label.text = this.m_log_data[index].GetSpeakerName();
            this.m_name_font_size = speaker_name_label.fontSize;
            speaker_name_label.height = this.m_name_font_size;
            UILabel speaks_label = aeGameObject.GetComponent<UILabel>(item_tabel.GetObjectFromIndex((int)eViewObjectID.Speaks));
            speaks_label.text = this.m_log_data[index].GetSpeaks();
            this.m_main_font_size = speaks_label.fontSize;
            // The speaks label is one line taller than its text: 2 lines at font size 24 give a
            // height of 72.
            speaks_label.height = this.m_main_font_size * (this.m_log_data[index].GetLinesCount() + 1);
            GameObject voice_buton = item_tabel.GetObjectFromIndex((int)eViewObjectID.VoiceButton);
            string voice_name = this.m_log_data[index].GetVoiceName();
            // The voice button is hidden when the entry has no voice name or the name is not an
            // aeSoundFileName.eList member. Entries built by the scene have no voice name, so
            // their button is always hidden.
            if (voice_name == null || voice_name == string.Empty)
            {
                voice_buton.SetActive(false);
                return text_object;
            }
            bool exist = System.Enum.IsDefined(typeof(aeSoundFileName.eList), voice_name);
            if (exist == false)
            {
                voice_buton.SetActive(false);
                return text_object;
            }

            return text_object;
        }
        /// <summary>
        /// テーブルのアイテムのサイズを取得ハンドラ
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="table_view">ビュー</param>
        /// <returns>テーブルのアイテムのサイズ</returns>
        public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
        {
            // Row height is the line count times the speaks font size plus the name font size, so
            // 2 lines with sizes 24 and 20 give 68. The width is the screen width.
            return new Vector2(aeViewPort.GetScreenWidth(), (this.m_log_data[index].GetLinesCount() * this.m_main_font_size) + this.m_name_font_size);
        }
        /// <summary>
        /// テーブルのアイテム数を取得ハンドラ
        /// </summary>
        /// <param name="table_view">ビュー</param>
        /// <returns>テーブルのアイテム数</returns>
        public int GetTableItemCount(aeUITableViewComponent table_view)
        {
            // Returns the count fixed when Show completed, not the current length of m_log_data.
            return this.m_log_count;
        }
        /// <summary>
        /// 座標へビューを移動
        /// </summary>
        /// <param name="position">座標</param>
        public void MoveToPosition(Vector3 position)
        {
            // These scrolling methods forward to the table view and need Create to have run.
            this.m_table_view.MoveToPosition(position);
        }
        /// <summary>
        /// ビューを一番上前移動
        /// </summary>
        public void MoveToUpperLimit()
        {
            this.m_table_view.MoveToUpperLimit();
        }
        /// <summary>
        /// ビューを一番下へ移動
        /// </summary>
        public void MoveToDownLimit()
        {
            this.m_table_view.MoveToDownLimit();
        }
        /// <summary>
        /// 値へ移動
        /// </summary>
        /// <param name="value">値</param>
        public void MoveToValue(float value)
        {
            this.m_table_view.MoveToValue(value);
        }
        /// <summary>
        /// アイテムの指定インデックスへ移動
        /// </summary>
        /// <param name="index">インデックス</param>
        public void MoveToIndex(int index)
        {
            this.m_table_view.MoveToIndex(index);
        }
        #endregion
    }
}

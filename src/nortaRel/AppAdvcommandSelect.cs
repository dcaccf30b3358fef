/*
 * Builds branching choices for a scenario. Each SELECT_ADD command stores a text and label pair
 * and finishes immediately. SELECT_START creates one button for each stored pair, stacked
 * vertically, and keeps its end delegate until a button is pressed. OnButtonDown then deletes all
 * buttons, clears the stored choices, hands the chosen label to the goto delegate and signals the
 * end. SetGotoDelegate must be called before any button is pressed. Choices keep accumulating
 * across SELECT_ADD commands until a press clears them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nortaRel
{
    /// <summary>
    /// Advコマンド 選択.
    /// </summary>
    public class AppAdvcommandSelect : AppAdvCommandBase
    {
        /// <summary>
        /// 自身の参照.
        /// </summary>
        static private AppAdvcommandSelect m_instance;



        /// <summary>
        /// Receives the label of the chosen button.
        /// </summary>
        public delegate void OnGotoDelegate(string label);
        private OnGotoDelegate m_on_goto_delegate;

        /// <summary>
        /// [SELECT_START]の終了デリゲート.
        /// </summary>
        private nortaRel.AppAdvCommandBase.OnCommandExecutionEnded m_end_delegate;

        /// <summary>
        /// SELECTのタグ情報.
        /// </summary>
        private struct SelectData
        {
            public string text;
            public string label;
        }

        /// <summary>
        /// List order sets the button order and the button IDs, so index 0 is the top button.
        /// </summary>
        private List<SelectData> m_select_data_list = new List<SelectData>();

        private List<GameObject> m_select_object_list = new List<GameObject>();

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AppAdvcommandSelect()
        {
        }

        /// <summary>
        /// インスタンスの取得.
        /// </summary>
        public static AppAdvcommandSelect GetInstance()
        {
            // Created lazily. After DeleteInstance, the next call builds an instance with new,
            // empty lists.
            if (m_instance == null) {
                m_instance = new AppAdvcommandSelect();
            }
            return m_instance;
        }

        /// <summary>
        /// インスタンスの削除.
        /// </summary>
        public static void DeleteInstance()
        {
            if (m_instance != null) {
                m_instance.Release();
                m_instance = null;
            }
        }

        /// <summary>
        /// 解放.
        /// </summary>
        public override void Release()
        {
            // The lists are set to null here, so this instance cannot be used afterwards. Release
            // itself does not clear m_instance; DeleteInstance does.
            base.Release();
            if (m_select_data_list != null){
                m_select_data_list.Clear();
            }
            m_select_data_list = null;

            if (m_select_object_list != null){
                m_select_object_list.Clear();
            }
            m_select_object_list = null;

            m_end_delegate = null;

            m_on_goto_delegate = null;
        }

        /// <summary>
        /// コマンドの実行.
        /// </summary>
        public override void CommandExecution(Dictionary<string, string> data, string command_type, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded end_delegate)
        {
            // Any other command type does nothing, and its end delegate is never called.
            switch (command_type) {
                case "SELECT_ADD":
                        AddCommandExecution(data, end_delegate);
                        break;

                case "SELECT_START":
                        StartCommandExecution(data, end_delegate);
                        break;
            }
        }

        /// <summary>
        /// [SELECT_ADD]の実行.
        /// </summary>
        private void AddCommandExecution(Dictionary<string, string> data, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded call_back)
        {
            /*
             * ユーザー入力を受け付けて分岐させる
             * 分岐をしたい数刻む
             * 表示
             * "言った言葉":分岐ラベル名
             */
            var text = GetText(data);
            // The branch label comes from the "event" key. A missing key logs an error and stores
            // an empty label.
            var label = GetLabel(data);
            SelectData select_data;
            select_data.text = text;
            select_data.label = label;

            m_select_data_list.Add(select_data);

            // SELECT_ADD finishes immediately so the next command (another SELECT_ADD or
            // SELECT_START) can run.
            CallBack(call_back);
        }

        /// <summary>
        /// [SELECT_START]の実行.
        /// </summary>
        private void StartCommandExecution(Dictionary<string, string> data, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded call_back)
        {
            long panel_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");

            // Loaded once as a template and copied for each choice.
            GameObject origin = aeResource.Load<GameObject>(aeResource.eTag.None, "2D/UI/Prefab/UIP_ADV_Choice", false);

            // With no stored choices the loop creates nothing, so no press can occur and the end
            // delegate stored below is never called.
            int list_size = m_select_data_list.Count;
            float button_height = 0;
            float space = 0.0f;
            float dist = 0.0f;

            int counter = 0;
            foreach(SelectData select_data in m_select_data_list) {
                GameObject game_object = aeGameObject.Copy<GameObject>(origin);

                // The button height is measured once, from the first copy. The gap is (880 -
                // height * count) / (count + 1). For height 100 and 3 choices: (880 - 300) / 4 =
                // 145.
                if (button_height == 0) {
                    UISprite sprite = game_object.GetComponentInChildren<UISprite>();
                    button_height = sprite.height;
                    space = (880 - button_height * list_size) / (list_size + 1);
                }

                // 置く
                aeLayerManager.SetGameObjectToPanel(panel_id, game_object);

                // Button
                game_object.GetComponent<aeUIButtonComponent>().SetID(counter);
                // The ID is the choice's index in m_select_data_list, which OnButtonDown uses to
                // look up the label.
                game_object.GetComponent<aeUIButtonComponent>().RegistrButtonActionEvent(OnButtonDown);

                // Text
                game_object.GetComponentInChildren<aeText.aeUITextViewComponent>().SetText(select_data.text);
                game_object.GetComponentInChildren<aeText.aeUITextViewComponent>().DrawAll();

                // Keep
                m_select_object_list.Add(game_object);

                // position
                float y = 490.0f - (space + space * counter + button_height * counter);

				// y = 490 - (gap * (i + 1) + height * i). With gap 145 and height 100, the three
				// buttons sit at 345, 100 and -145.
				game_object.transform.position = new Vector3(0, y, 0);

                // The local position set here, relative to the panel, replaces the world position
                // just assigned and is the final placement.
                aeGameObject.SetLocalPosition(game_object, new Vector3(0, y, 0));
                aeGameObject.SetLocalScale(game_object, Vector3.one);

                counter++;
            }

            // The end delegate is stored only after the buttons exist. SELECT_START stays pending
            // until a button is pressed.
            m_end_delegate = call_back;
        }

        /// <summary>
        /// 選択したボタンが押下.
        /// </summary>
        private void OnButtonDown(aeUIButtonComponent comp)
        {
            int id = comp.GetID();
            // The label is read before the list is cleared below.
            var label = m_select_data_list[id].label;

            foreach (GameObject game_object in m_select_object_list){
                aeGameObject.Delete(game_object);
            }
            m_select_object_list.Clear();
            m_select_data_list.Clear();

            // The goto delegate runs before the end delegate, so the chosen label is handed over
            // before the command reports completion.
            m_on_goto_delegate(label);

            CallBack(m_end_delegate);
        }

        /// <summary>
        /// gotoのデリゲート設定
        /// </summary>
        public void SetGotoDelegate(OnGotoDelegate goto_delegate)
        {
            m_on_goto_delegate = goto_delegate;
        }

        /// <summary>
        /// ラベルの取得.
        /// </summary>
        private string GetLabel(Dictionary<string, string> data)
        {
            // A missing "event" key is logged as an error, and the caller gets an empty string.
            if (data.ContainsKey("event")) {
                return data["event"];
            } else {
                aeDebug.Error("Key not found ->event");
            }
            return string.Empty;
        }
    }
}

/*
 * Collects one block of scenario script lines and sorts each line into a speaker name, a command
 * or dialogue text. AddData passes each line to Analyze. Analyze first tries the name analyzer. A
 * name line updates the speaker and the mouth-move character and stops there. Otherwise the first
 * two characters decide the route: "*:" lines become command dictionaries, "$:" and "//" lines are
 * dropped, and all other lines go to the text analyzer. Callers feed every line first and then
 * read the stored lists and names through the getters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace nortaRel
{
    public class AppAdvBlockData : aeBase
    {
        /// <summary>
        /// コマンド解析.
        /// </summary>
        private AppAdvCommandAnalyzer m_command_analyzer;

        /// <summary>
        /// テキスト解析(内容).
        /// </summary>
        private AppAdvTextAnalyzer m_text_analyzer;

        /// <summary>
        /// テキスト解析(名前).
        /// </summary>
        private AppAdvNameAnalyzer m_name_analyzer;

        /// <summary>
        /// 名前.
        /// </summary>
        private string m_name = string.Empty;

        /// <summary>
        /// 口を動かすキャラの名前.
        /// </summary>
        private string m_mouth_move_character_name = string.Empty;

        /// <summary>
        /// 台詞リスト.
        /// ・vo_id    : ボイスID
        /// ・write    : 文字をかくか
        /// ・text     : 台詞
        /// </summary>
        private List<Hashtable> m_text_data = new List<Hashtable>();

        /// <summary>
        /// コマンドリスト
        /// </summary>
        private List<Dictionary<string, string>> m_command_list = new List<Dictionary<string, string>>();

        /// <summary>
        /// constructor
        /// </summary>
        public AppAdvBlockData()
        {
            m_command_analyzer = new AppAdvCommandAnalyzer();
            m_text_analyzer = new AppAdvTextAnalyzer();
            m_name_analyzer = new AppAdvNameAnalyzer();
        }

        /// <summary>
        /// データ追加
        /// </summary>
        public bool AddData(string text)
        {
            // Returns false only when a command line fails to parse or the text analyzer returns
            // null. Name lines and ignored lines return true.
            return Analyze(text);
        }

        /// <summary>
        /// 解析
        /// </summary>
        private bool Analyze(string text)
        {
            // The name check runs first, so a line the name analyzer accepts is never treated as a
            // command or as text, whatever its prefix.
            bool is_name = m_name_analyzer.Analyze(text);
            if (is_name == true) {
                m_name = m_name_analyzer.GetCharacterName();
                m_mouth_move_character_name = m_name_analyzer.GetMouthCharacterName();
                return true;
            }

            string token = string.Empty;
            // A token is taken only when the line is longer than two characters. A line that is
            // exactly "*:" or "//" keeps an empty token and falls through to the text analyzer.
            if (text.Length > 2) {
                token = text.Substring(0, 2);
            }

            switch (token) {
                case "$:":
                    break;

                // コマンド
                case "*:":
                    // Strips the prefix. For "*:abc", index is 2 and length is 5 - 2 = 3, so the
                    // command analyzer gets "abc".
                    int index = "*:".Length;
                    int length = text.Length - "*:".Length;
                    // 解析
                    Dictionary<string, string> dict = m_command_analyzer.Analyze(text.Substring(index, length));
                    if (dict != null){
                        // コマンド格納
                        m_command_list.Add(dict);
                    }else{
                        // A null dictionary means the line is rejected and nothing is stored for
                        // it.
                        aeDebug.Log("Command Format Error!!");
                        return false;
                    }
                    break;

                // コメント
                case "//":
                    break;

                // テキスト
                default:
                    // One line can produce several entries. AddRange keeps them in order after
                    // earlier lines.
                    List<Hashtable> list = m_text_analyzer.Analyze(text);
                    if (list != null) {
                        // テキスト格納
                        m_text_data.AddRange(list);
                    } else {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// コマンドリストの取得.
        /// </summary>
        public List<Dictionary<string, string>> GetCommandList()
        {
            return m_command_list;
        }

        /// <summary>
        /// テキストデータの取得.
        /// </summary>
        public List<Hashtable> GetTextData()
        {
            return m_text_data;
        }

        /// <summary>
        /// 名前の取得.
        /// </summary>
        public string GetName()
        {
            return m_name;
        }

        /// <summary>
        /// Only a name line changes this value, and it carries over to later lines until the next
        /// name line.
        /// </summary>
        public string GetMouseMoveCharacterName()
        {
            return m_mouth_move_character_name;
        }

        /// <summary>
        /// The analyzers are set to null here, so AddData must not be called after Dispose.
        /// GetTextData returns null afterwards.
        /// </summary>
        public override void Dispose()
        {
            m_name = null;
            m_text_data = null;

            m_command_analyzer = null;
            m_text_analyzer = null;
            m_name_analyzer = null;

            base.Dispose();
        }
    }
}

/*
 * Reads a speaker line of the form 【name】:mouth and keeps the name and the optional text after the
 * colon for the two getters to return. Text must be non-empty and, when it starts with 【, must
 * contain 】, or Substring throws. The fields are only overwritten, never cleared, so values from
 * an earlier call can remain.
 */
using UnityEngine;

namespace nortaRel
{
    public class AppAdvNameAnalyzer : aeBase
    {
        //  キャラクター名
        private string m_name = string.Empty;

        //  口のキャラクター名
        private string m_mouth_name = string.Empty;

        public AppAdvNameAnalyzer()
        {
        }

        //  名前解析
        public bool Analyze(string text)
        {
            //  先頭の文字取得
            string first_text = text.Substring(0, 1);

            //  【】で囲まれていたら名前テキストとする
            if (first_text == "【")
            {
                //  】の位置
                int end_text_pos = text.IndexOf("】");   //  】の添字
                //  名前
                string name = text.Substring(1, end_text_pos - 1); //  【】を抜いた文字取得

                //  主人公の場合は名前を取得
                if (name == "主人公")
                {
                    // The placeholder name 主人公 is replaced by the stored last name, a space and
                    // the stored first name.
                    name = AppLocalUserData.GetLastName() + " " + AppLocalUserData.GetFirstName();
                }
                m_name = name;

                //  口のキャラクター名の解析
                //  :の位置
                int mouth_start_pos = text.IndexOf(":", end_text_pos); //  マウスのキャラクター名の先頭の添字
                // The colon is searched for from the closing bracket onward, and if none is found
                // m_mouth_name keeps its earlier value; for "【A】:B" the name is A and the mouth
                // name is B.
                if (mouth_start_pos != -1)
                {
                    m_mouth_name = text.Substring(mouth_start_pos + 1, text.Length - mouth_start_pos - 1);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        //  キャラクター名取得
        public string GetCharacterName()
        {
            return m_name;
        }

        //  口のキャラクター名取得
        public string GetMouthCharacterName()
        {
            return m_mouth_name;
        }
    }
}

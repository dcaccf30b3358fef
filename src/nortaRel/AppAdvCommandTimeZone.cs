/*
 * Singleton command that reads a "timezone" value from the command data, stores it and reports
 * completion. CommandExecution parses and stores the value before calling either callback. Because
 * of that order, the time-zone callback can already read the new value through GetTimeZone(), and
 * the end delegate fires only after that callback has run.
 */
using System.Collections.Generic;

namespace nortaRel
{
    /// <summary>
    /// Advコマンド タイムゾーン.
    /// </summary>
    public class AppAdvCommandTimeZone : AppAdvCommandBase
    {
        /// <summary>
        /// 自身の参照.
        /// </summary>
        static private AppAdvCommandTimeZone m_instance;

        /// <summary>
        /// タイムゾーン.
        /// </summary>
        private eTimeZone m_time_zone;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AppAdvCommandTimeZone() : base()
        {
        }

        /// <summary>
        /// インスタンスの取得.
        /// </summary>
        static public AppAdvCommandTimeZone GetInstance()
        {
            // Created lazily on first request. After Release or DeleteInstance clears the
            // reference, the next call builds a fresh instance.
            if (m_instance == null) {
                m_instance = new AppAdvCommandTimeZone();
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
        /// コマンドの実行.
        /// </summary>
        public void CommandExecution(Dictionary<string, string> data, string command_type, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded end_delegate, nortaRel.AppAdvCommandBase.OnCommandExecutionEnded time_zone_call_back)
        {
            // The value is stored first so that time_zone_call_back sees it. The end delegate
            // comes last, so the scenario continues only after the time-zone change has been
            // handled.
            m_time_zone = GetTimeZone(data);
            time_zone_call_back();
            end_delegate();
        }

        /// <summary>
        /// タイムゾーンの取得.
        /// </summary>
        private eTimeZone GetTimeZone(Dictionary<string, string> data)
        {
            // Matching is exact and case-sensitive. A missing key, or any value other than the
            // three listed (for example "Night"), falls back to DayTime.
            if (data.ContainsKey("timezone")) {
                switch (data["timezone"]) {
                    case "daytime":
                            return eTimeZone.DayTime;

                    case "twilight":
                            return eTimeZone.Twilight;

                    case "night":
                            return eTimeZone.Night;
                }
            }
            return eTimeZone.DayTime;
        }

        /// <summary>
        /// タイムゾーンの取得.
        /// </summary>
        public eTimeZone GetTimeZone()
        {
            return m_time_zone;
        }

        /// <summary>
        /// 解放.
        /// </summary>
        public override void Release()
        {
            // Resets to DayTime and clears the static reference, so no state is carried into the
            // next GetInstance.
            m_time_zone = eTimeZone.DayTime;
            m_instance = null;
            base.Release();
        }
    }
}

/*
 * Saves which scenarios have been finished and how each was skipped, in two files under
 * persistentDataPath. The singleton loads both files when it is constructed. The skip log is a
 * single JSON string written with BinaryWriter. The finish list is a count followed by that many
 * int ids. AddPlayedAdv appends the id and rewrites the finish-list file, then replaces that id's
 * JSON entry with "index" and "skip" values and rewrites the log file. IsFirstPlay answers from
 * the list in memory only.
 */
using System.Collections;
using aeJson;

namespace nortaRel
{
    public class AppAdvScenarioSkipLog : aeBase
    {
        /// <summary>
        /// FILE名.
        /// </summary>
        private const string FINISH_LIST_FILE_NAME = "__AdvFinishList";
        private const string SKIP_LOG_FILE_NAME = "__AdvSkipLog";

        /// <summary>
        /// インスタンス.
        /// </summary>
        private static AppAdvScenarioSkipLog m_instance;

        /// <summary>
        /// データ 1ADV 1Data.
        /// </summary>
        private aeJsonData m_skip_log_data;

        /// <summary>
        /// 終了リスト.
        /// </summary>
        private ArrayList m_finish_list;

        //コンストラクタ
        public AppAdvScenarioSkipLog()
        {
            Initialize();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Initialize()
        {
            //スキップログとプレイしたかのリストをロード
            LoadLogFile();
            LoadLogFinishList();
        }

        /// <summary>
        /// インスタンスの取得.
        /// </summary>
        public static AppAdvScenarioSkipLog GetInstance()
        {
            // Created lazily. The constructor reads both files, so the first GetInstance call does
            // file I/O.
            if (m_instance == null) {
                m_instance = new AppAdvScenarioSkipLog();
            }
            return m_instance;
        }


        /// <summary>
        /// スキップログのロード.
        /// </summary>
        private void LoadLogFile()
        {
            string path = UnityEngine.Application.persistentDataPath + "/" + SKIP_LOG_FILE_NAME;

            if (System.IO.File.Exists(path) == true) {
                System.IO.FileStream   stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);

                bool error = false;
                // ReadString reads the length-prefixed string that BinaryWriter.Write(string)
                // produces in SaveLogData.
                string loaded_json = reader.ReadString();

                // The error flag from parsing is only written to the debug log.
                m_skip_log_data = aeJsonMapper.UnSerialize(loaded_json, ref error);
                aeDebug.Log(aeJsonMapper.Serialize(m_skip_log_data) + "error;" + error );

                reader.Close();
                stream.Close();
            } else {
               // With no saved file the log starts as empty JSON data.
               m_skip_log_data = new aeJsonData();
            }
        }

        /// <summary>
        /// プレイしたADVリストのロード
        /// </summary>
        private void LoadLogFinishList()
        {
            // A new list is made before reading, so a missing file leaves an empty list.
            m_finish_list = new ArrayList();

            string path = UnityEngine.Application.persistentDataPath + "/" + FINISH_LIST_FILE_NAME;

            if (System.IO.File.Exists(path) == true) {
                System.IO.FileStream   stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                // File layout: an Int32 count followed by that many Int32 ids. For example, ids 3
                // and 7 are stored as 2, 3, 7.
                int total = reader.ReadInt32();
                for (int i = 0; i < total; i++) {
                    m_finish_list.Add(reader.ReadInt32());
                }
                reader.Close();
                stream.Close();
            }
        }


        /// <summary>
        /// スキップしたデータを取得.
        /// </summary>
        public aeJsonData GetLogList()
        {
            return m_skip_log_data;
        }

        /// <summary>
        /// スキップリストの削除
        /// </summary>
        public void ClearLogList()
        {
            // Clears the skip log in memory and deletes its file. The finish list and its file are
            // left unchanged.
            m_skip_log_data = new aeJsonData();
            string path = UnityEngine.Application.persistentDataPath + "/" + SKIP_LOG_FILE_NAME;

            if (System.IO.File.Exists(path) == true) {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// 初めてのプレイかどうか.
        /// </summary>
        public bool IsFirstPlay(int adv_id)
        {
            // Contains on an ArrayList compares boxed ints by value, so a newly boxed id matches a
            // stored one.
            return !(m_finish_list.Contains(adv_id));
        }

        /// <summary>
        /// プレイ完了したADVデータを保存.
        /// </summary>
		public void AddPlayedAdv(int adv_id, int skiped, int skiped_index)
        {
			// The id is appended without a duplicate check, so replaying a scenario stores its id
			// again. IsFirstPlay gives the same answer either way.
			m_finish_list.Add(adv_id);
            CreateFinishListFile();

            // データ生成
            string adv_id_str = adv_id.ToString();
            // Any earlier entry for this id is replaced as a whole, so only the latest "index" and
            // "skip" values are kept.
            m_skip_log_data[adv_id_str] = new aeJsonData();
            m_skip_log_data[adv_id_str]["index"] = skiped_index;
            m_skip_log_data[adv_id_str]["skip"] = skiped;

            // ファイルに保存.
            SaveLogData();
        }

        /// <summary>
        /// データを通常ファイルに保存
        /// </summary>
        private void SaveLogData()
        {
            string path = UnityEngine.Application.persistentDataPath + "/" + SKIP_LOG_FILE_NAME;

            // Empty data is not written. After AddPlayedAdv the data always has at least one
            // entry.
            if (0 < m_skip_log_data.GetCount()) {
                System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);

                writer.Flush();
                writer.Write(m_skip_log_data.Serialize());
                writer.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// プレイしたかのリストに書き出し
        /// </summary>
        private void CreateFinishListFile()
        {
            string path = UnityEngine.Application.persistentDataPath + "/" + FINISH_LIST_FILE_NAME;

            // An empty list is not written, so clearing the list through SetFinishedList leaves
            // the old file in place.
            if (0 < m_finish_list.Count) {
                System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);

                writer.Flush();
                writer.Write(m_finish_list.Count);
                for (int i = 0; i < m_finish_list.Count; i++) {
                    // The cast needs every element to be an int. A list passed to SetFinishedList
                    // holding other types throws here.
                    writer.Write((int)m_finish_list[i]);
                }
                writer.Close();
                stream.Close();
            }
        }


        /// <summary>
        /// finish_listを返す
        /// </summary>
        public ArrayList GetFinishedList()
        {
            // Returns the live list. Changes made through it affect IsFirstPlay right away but
            // reach the file only at the next write.
            return m_finish_list;
        }

        /// <summary>
        /// finish_listのセット
        /// </summary>
        public void SetFinishedList(ArrayList list)
        {
            // Replaces the list and writes it out right away, subject to the non-empty check in
            // CreateFinishListFile.
            m_finish_list = list;
            CreateFinishListFile();
        }
    }
}

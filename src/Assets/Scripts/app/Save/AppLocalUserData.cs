/*
 * Keeps the contract flag, the two name parts and the contact ID in static fields, backed by a
 * one-line colon-separated file in the persistent data folder. Every public accessor first calls
 * Load, which reads the file once into the fields. Setters change a field and then Save, which
 * rewrites the whole line. Separately, CreateTranferJsonData gathers tutorial, notice,
 * scenario-skip and gallery state from other helpers into JSON, and SetTransferData applies such
 * JSON and resets the local fields. DeleteLocalData removes the folder's files and clears the
 * cache.
 */
using System;
using System.Collections;
using UnityEngine;
using nortaRel;
using aeFile;

// ローカルのセーブデータ
// ユーザーネームのみこっちで管理することにした

public class AppLocalUserData : aeBase
{
    private static string m_user_first_name = string.Empty; // ユーザーネームの名字部分
    private static string m_user_last_name = string.Empty;  // ユーザーネームの名前部分
    private static string m_contact_id = string.Empty;      // コンタクトID
    private static bool m_is_contract;                      // 契約取得フラグ

    /// <summary>
    /// Set only after the file was read successfully. While the file is missing, every accessor
    /// tries to read it again.
    /// </summary>
    private static bool m_is_loaded;                        // ロードしたかどうか

    // ユーザーネーム格納先名
    private const string USER_NAME_PATH = "UserData.txt";
	
	//----------------------------------
	// 契約取得
	//----------------------------------
    public static void SetContract()
    {
        // Loading first keeps the stored names and ID when Save rewrites the full line.
        Load();
        m_is_contract = true;
        Save();
    }

    public static bool IsContract()
    {
        Load();
        return m_is_contract;
    }

    //----------------------------------
    // ユーザーネームの取得・設定
    //----------------------------------
    public static string GetFirstName()
    {
        Load();
        return m_user_first_name;
    }

    public static string GetLastName()
    {
        Load();
        return m_user_last_name;
    }

    public static void SetUserName(string first_name, string last_name)
    {
        Load();
        m_user_first_name = first_name;
        m_user_last_name = last_name;
        Save();
    }

    public static bool IsSaveName()
    {
        Load();

        // どちらかが空っぽだったら
        if (m_user_first_name == string.Empty || m_user_last_name == string.Empty)
        {
            return false;
        }

        return true;
    }

    public static string GetContactID()
    {
        Load();
        return m_contact_id;
    }

    public static void SetContactID(string contact_id)
    {
        // 保存済みの名前を消さないよう先にロード
        Load();
        m_contact_id = contact_id;
        Save();
    }

	//----------------------------------
	//セーブ
	//----------------------------------
    private static void Save()
    {
        string path = GetLocalPath() + USER_NAME_PATH;

        // Example line: "True:A:B:C1". Load splits on ':', so a value that contains a colon would
        // shift the following fields.
        string text = m_is_contract.ToString() + ":" + m_user_first_name + ":" + m_user_last_name + ":" + m_contact_id;

        brireZoFile.Save(path, text);
    }

	//----------------------------------
	//ロード
	//----------------------------------
    private static void Load()
    {
        // 一回ロードしていたら終わり
        if (m_is_loaded)
        {
            return;
        }


        string path = GetLocalPath() + USER_NAME_PATH;

        // ファイら取得
        string[] file = brireZoFile.Load(path);

        // With no file, the fields keep their defaults and m_is_loaded stays false.
        if (file == null)
        {
            return;
        }

        // 内容取得
        string[] datas = file[0].Split(':');

        // 契約フラグ
        if (datas.Length > 0)
        {
            // If parsing fails, TryParse writes false into the flag.
            bool.TryParse(datas[0], out m_is_contract);
        }

        // 入っていたら取得しちゃう
        if (datas.Length > 1)
        {
            m_user_first_name = datas[1];
        }
        if (datas.Length > 2)
        {
            m_user_last_name = datas[2];
        }
        if (datas.Length > 3)
        {
            m_contact_id = datas[3];
        }

        m_is_loaded = true;
    }

    //----------------------------------
    //	パス取得
    //----------------------------------
    public static string GetLocalPath()
    {
        return Application.persistentDataPath + "/";
    }

    //----------------------------------
    //	引き継ぎ用jsonデータの作成
    //----------------------------------
    public static aeJson.aeJsonData CreateTranferJsonData()
    {
        // Each list is copied element by element into a JSON array. The tutorial flag is stored as
        // a long, and SetTransferData reads it back as a long.
        Load();
        aeJson.aeJsonData data = new aeJson.aeJsonData();

        // お知らせ表示
        data["show_infomation"] = new aeJson.aeJsonData();
        data["show_infomation"].SetJsonType(aeJson.aeJsonData.eType.Array);
        System.Collections.ArrayList list = AppInfomationHelper.GetInstance().GetShowEndList();
        for (int i = 0; i < list.Count; i++)
        {
            data["show_infomation"].Add(list[i]);
        }

        // チュートリアルフラグ
        data["tutorial_flag"] = (long)AppTutorialDataHelper.GetTutorialFlag();

        // 敵チュートリアル
        data["enemy_tutorial"] = new aeJson.aeJsonData();
        data["enemy_tutorial"].SetJsonType(aeJson.aeJsonData.eType.Array);
        list = AppTutorialDataHelper.GetShowedEnemyList();
        for (int i = 0; i < list.Count; i++)
        {
            data["enemy_tutorial"].Add(list[i]);
        }

        // 引き継ぎスキップ
        data["adv_skip"] = new aeJson.aeJsonData();
        data["adv_skip"].SetJsonType(aeJson.aeJsonData.eType.Array);
        list = AppAdvScenarioSkipLog.GetInstance().GetFinishedList();
        for (int i = 0; i < list.Count; i++)
        {
            data["adv_skip"].Add(list[i]);
        }

        // ギャラリー設定
        data["gallery_param"] = new aeJson.aeJsonData();

        // ギャラリー設定
        data["gallery_param"]["weekly_costumes"] = AppWeeklyCostumeHelper.GetInstance().GetTransferJson();
        data["gallery_param"]["select_costumes"] = AppGCVDressSetting.GetDressSetting().GetJson();

        return data;
    }

    //----------------------------------
    //	引き継ぎデータの設定
    //----------------------------------
    public static void SetTransferData(string data_str, string contact_id)
    {
        if (data_str != null && data_str.Length > 0)
        {
            // jsonを解析
            bool is_success = false;
            aeJson.aeJsonData data = aeJson.aeJsonMapper.UnSerialize(data_str, ref is_success);
            

            // チュートリアルフラグ
            if (true)
            {
                // The long from the JSON is narrowed to uint for the tutorial helper.
                uint tutorial_flag = (uint)((long)data["tutorial_flag"]);
                AppTutorialDataHelper.SetShowFlag(tutorial_flag);
            }
            

            // 敵チュートリアル
            if (true)
            {
                ArrayList showed_list = new ArrayList();
                // Unlike gallery_param, these keys are read without checking that they exist. The
                // elements are cast back to the types written by CreateTranferJsonData: int here
                // and string for the notice list.
                int num = data["enemy_tutorial"].GetCount();
                for (int i = 0; i < num; i++)
                {
                    showed_list.Add((int)data["enemy_tutorial"][i]);
                }
                AppTutorialDataHelper.SetShowedEnemyList(showed_list);
            }

            // お知らせ表示
            if (true)
            {
                ArrayList showed_list = new ArrayList();
                int num = data["show_infomation"].GetCount();
                for (int i = 0; i < num; i++)
                {
                    showed_list.Add((string)data["show_infomation"][i]);
                }
                AppInfomationHelper.GetInstance().SetShowEndList(showed_list);
            }

            // 引き継ぎスキップ
            if (true)
            {
                ArrayList list = new ArrayList();
                int num = data["adv_skip"].GetCount();
                for (int i = 0; i < num; i++)
                {
                    list.Add((int)data["adv_skip"][i]);
                }
                AppAdvScenarioSkipLog.GetInstance().SetFinishedList(list);
            }

            // ギャラリー設定
            if (data.IsExistProperty("gallery_param"))
            {
                AppWeeklyCostumeHelper.GetInstance().SetTransferJson(data["gallery_param"]["weekly_costumes"]);
                AppWeeklyCostumeHelper.GetInstance().SaveSetting();
    
                // 選択している衣装も
                AppGCVDressSetting.SetDressSetting(new AppGCVLocalSelectData(data["gallery_param"]["select_costumes"]));
            }
    
            // 名前リセット
            m_user_first_name = string.Empty;
            // Transferred data clears the names and the contract flag, so IsSaveName is false
            // afterwards.
            m_user_last_name = string.Empty;
            // 契約状態リセット
            m_is_contract = false;
        }
        
        // コンタクトID設定
        m_contact_id = contact_id;

        // Marking the cache as loaded stops a later Load from replacing these values with the old
        // file. Save then writes them, and the contact ID is replaced even when data_str is empty.
        m_is_loaded = true;
        Save();
    }
    
    public static void DeleteLocalData()
    {
        string path = Application.persistentDataPath;

        //\を/にする
        path = path.Replace('\\', '/');

        //DirctoryInfo
        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(path);

        // GetFiles lists only files directly in the folder, so subfolders and their contents are
        // not deleted.
        System.IO.FileInfo[] file_infos = info.GetFiles();
        for (int i = 0; i < file_infos.Length; i++)
        {
            aeDebug.Log(file_infos[i].FullName + "を削除しました。");
            file_infos[i].Delete();
        }

        // 状態を初期化する
        m_is_contract = false;
        m_user_first_name = string.Empty;
        m_user_last_name = string.Empty;
        m_contact_id = string.Empty;
        // With m_is_loaded false, the next accessor reads again. Because the file is gone, it
        // finds no file and the cleared values stay.
        m_is_loaded = false;
    }	
}

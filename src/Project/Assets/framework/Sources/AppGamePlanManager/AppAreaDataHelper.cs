/*
 * Singleton task that answers area questions for route planning. It maps area IDs to master area
 * records, names, notes, background prefab paths and icon paths, remembers the active chapter ID,
 * and lists which areas have any unlocked stage. The constructor registers the object with the
 * task manager and turns off auto-delete. Release clears the singleton so that the next
 * GetInstance builds and registers a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

//ルート設計に必要なデータをやり取りするヘルパー
public class AppAreaDataHelper : aeObjectTask
{
    #region 変数
    private const string BG_PREFAB_DIR = "Dummy_Resources/3D/BG/";
    private const string BG_ICON_DIR = "Dummy_Resources/CostumeIcon/BG/";

    private const string ICON_FILE_FRONT_NAME = "CostumeIcon_BG_";
    private const string BG_ASSET_FRONT_NAME = "BG_";

    private static AppAreaDataHelper m_instance = null;

    /// <summary>
    /// Stays -1 until SetActiveChapterID is called.
    /// </summary>
    private int m_active_id = -1;
    #endregion

    #region コンストラクタ
    public AppAreaDataHelper()
    {
        aeObjectTaskManager.GetInstance().RegistTask(this, 100);
        this.SetAutoDeleteFlg(false);
    }
    #endregion

    #region パブリックメソッド
    public int GetActiveChapterID()
    {
        return m_active_id;
    }

    public void SetActiveChapterID(int id)
    {
        m_active_id = id;
    }

    //エリアのID（番号）をAssetBundleの名前に変換する関数
    //2桁になるように、0をパディングする
    public static string IDtoAssetName(string id)
    {
        // Pads to at least two digits without truncating. "3" becomes "BG_03", "12" becomes
        // "BG_12", and "123" becomes "BG_123".
        return BG_ASSET_FRONT_NAME + id.PadLeft(2, '0');
    }
    //インスタンスを返す
    public static AppAreaDataHelper GetInstance()
    {
        if(m_instance == null){
            m_instance = new AppAreaDataHelper();
        }
        return m_instance;
    }

	//エリアのIDから背景一覧用のプレハブパスを返す
	public string GetPrefabPathFromID( int id )
	{
		AppMasterArea area_data = GetAreaDataFromID( id );
        // An unknown ID falls back to "0", giving "Dummy_Resources/3D/BG/BG_00".
        return BG_PREFAB_DIR + IDtoAssetName(area_data != null ? area_data.GetId().ToString() : "0");
	}

    //エリアのIDからエリア名を返す
    public string GetAreaNameFromID(int id)
    {
        AppMasterArea area_data = GetAreaDataFromID(id);
        // Returns null when no area matches, and GetAreaInfoFromID does the same.
        return area_data != null ? area_data.GetName() : null;
    }

    //エリアのIDからエリアの詳細を返す
    public string GetAreaInfoFromID(int id)
    {
        AppMasterArea area_data = GetAreaDataFromID(id);
        return area_data != null ? area_data.GetNote() : null;
    }

    //エリアのIDからサムネイル画像のパスを返す
    public string GetIconPathFromID(int id)
    {
        // The icon path uses the raw ID without padding and without a master lookup. For example,
        // 3 gives "Dummy_Resources/CostumeIcon/BG/CostumeIcon_BG_3".
        return BG_ICON_DIR + ICON_FILE_FRONT_NAME + id.ToString();
    }

    //エリアのIDから、マスタから該当するエリアのデータを返す
    public AppMasterArea GetAreaDataFromID(int id)
    {
        // This is a linear scan, so the first record with a matching ID wins if IDs repeat.
        AppMasterArea[] areas = AppMaster.GetAreas();
        for (int i = 0; i < areas.Length; i++)
        {
            if (areas[i].GetId() == id)
            {
                return areas[i];
            }
        }
        return null;
    }

    //開放済みのエリアIDのリストを返す
    public int[] GetUnLockIDList()
    {
        Dictionary<int, List<AppMasterStageProgress>> progress_dict = AppMaster.GetStagesProgress();
        List<int> unlock_list = new List<int>();
        // An area counts as unlocked once any of its stages has a status other than Lock. The
        // inner loop stops at the first such stage.
        foreach (int area_id in progress_dict.Keys)
        {
            for( int i=0; i<progress_dict[area_id].Count; i++ ) {
                if (progress_dict[area_id][i].GetClearStatus() != AppMasterStageProgress.eStageClearStatus.Lock)
                {
                    if (!unlock_list.Contains(area_id))
                    {
                        unlock_list.Add(area_id);
                    }
                    break;
                }
            }
        }
        // IDs are returned in ascending order, and an empty progress dictionary gives an empty
        // array.
        unlock_list.Sort();
        return unlock_list.ToArray();
    }
    #endregion
    #region オーバーライド
    public override void Release()
    {
        base.Release();
        m_instance = null;
    }
    #endregion
}

/// <summary>
/// 限定ショップ(聖石で買うセットアイテム)の商品1件
/// </summary>
public class AppShopSetItemTable
{
    //セットの中身1件
    public class ItemTable
    {
        /// <summary>
        /// Kept as a raw int, so compare it with the integer value of
        /// AppItemCategory.eItemCategoryID.
        /// </summary>
        public int CategoryID;  //AppItemCategory.eItemCategoryID
        public int ItemID;
        public int Count;
    }

    private int m_id;
    private string m_name;
    private int m_price;
    private int m_available_count;
    private ItemTable[] m_item;

    /// <summary>
    /// The dates are kept as raw strings and are parsed again on every use by the private getters.
    /// </summary>
    private string m_display_start_date;
    private string m_display_end_date;

    public AppShopSetItemTable(aeJson.aeJsonData json)
    {
        m_id = (int)json["id"];
        m_name = (string)json["name"];
        m_price = (int)json["price"];
        //購入できる回数(マイナスは無制限)
        m_available_count = (int)json["available_count"];
        m_display_start_date = (string)json["display_start_date"];
        m_display_end_date = (string)json["display_end_date"];

        // Each entry of the nested item array supplies category_id, item_id and count.
        m_item = new ItemTable[json["item"].GetCount()];
        for(int i = 0 ; i < m_item.Length; ++i)
        {
            m_item[i] = new ItemTable();
            m_item[i].CategoryID = (int)json["item"][i]["category_id"];
            m_item[i].ItemID = (int)json["item"][i]["item_id"];
            m_item[i].Count = (int)json["item"][i]["count"];
        }
    }

    public int GetID(){return m_id;}
    public string GetName(){return m_name;}
    public int GetPrice(){return m_price;}
    public int GetAvailableCount(){return m_available_count;}
    public ItemTable[] GetItem(){return m_item;}

    public string GetShowDate()
    {
        // Shows the time left until the display end in the largest unit above zero. For example, 2
        // days 5 hours gives あと2日, 3 hours 20 minutes gives あと3時間, 25 minutes gives あと25分, 4
        // minutes 30 seconds gives あと4分30秒, and 45 seconds gives あと45秒. Once the end has passed,
        // every component is zero or negative, so the seconds branch is used.
        System.TimeSpan lspan = GetDisplayEndDate() - AppMasterConfig.GetServerTime();
        if(lspan.Days > 0)
        {
            return "あと" + lspan.Days + "日";
        }
        else if(lspan.Hours > 0)
        {
            return "あと" + lspan.Hours + "時間";
        }
        else if(lspan.Minutes > 9)
        {
            return "あと" + lspan.Minutes + "分";
        }
        else if(lspan.Minutes > 0)
        {
            return "あと" + lspan.Minutes + "分" + lspan.Seconds + "秒";
        }

        return "あと" + lspan.Seconds + "秒";
    }

//表示開始日時と終了日時の間ならtrueを返す
    public bool isShowDate()
    {
        System.DateTime lnow = AppMasterConfig.GetServerTime();
        // Both bounds are inclusive, and each comparison parses the stored strings again.
        if(lnow >= GetDisplayStartDate() && lnow <= GetDisplayEndDate())
        {
            return true;
        }
        return false;
    }

    private System.DateTime GetDisplayStartDate()
    {
        System.DateTime lresult;
        // The return value of TryParse is ignored, so a string that fails to parse yields
        // DateTime.MinValue.
        System.DateTime.TryParse(m_display_start_date, out lresult);
        return lresult;
    }

    private System.DateTime GetDisplayEndDate()
    {
        System.DateTime lresult;
        System.DateTime.TryParse(m_display_end_date, out lresult);
        return lresult;
    }
}

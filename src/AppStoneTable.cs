/// <summary>
/// Holds one stone product parsed from a server JSON element. It combines the common store fields
/// from AppStoreAssetBase with an id, device type, text, available count, one bonus item and a
/// display window. The constructor derives a savings label, and the date methods compare the window
/// against the server time from AppMasterConfig.
/// </summary>
public class AppStoneTable : AppStoreAssetBase
{
    private int m_id;

    private int m_device_type;

    private string m_text;
    private int m_available_count;

    public AppStoneTable(aeJson.aeJsonData json)
    {
        m_id = (int)json["id"];
        m_device_type = (int)json["device_type"];
        m_name = (string)json["name"];
        m_product_key = (string)json["product_key"];
        m_price = (int)json["price"];
        m_count = (int)json["count"];
        //グレードアップ分
        int lsale_count = m_count - (int)json["tier"];
        m_description = string.Empty;

        // tier is subtracted from count. For example, count 120 with tier 100 gives 20, so the
        // description becomes "20個オトク！". A result of 0 or less leaves the description empty.
        if(lsale_count > 0)
        {
            m_description = lsale_count + "個オトク！";
        }

        m_text = (string)json["text"];
        m_available_count = (int)json["available_count"];
        m_bonus_category_id = (int)json["bonus_category_id_1"];
        m_bonus_item_id = (int)json["bonus_item_id_1"];
        m_bonus_count = (int)json["bonus_count_1"];
        m_display_start_date = (string)json["display_start_date"];
        m_display_end_date = (string)json["display_end_date"];
    }

    public int GetID(){return m_id;}
    public int GetDeviceType(){return m_device_type;}
    public string GetText(){return m_text;}
    public int GetAvailableCount(){return m_available_count;}

    //プレゼントID
    private int m_bonus_category_id;
    private int m_bonus_item_id;
    private int m_bonus_count;

    private string m_display_start_date;
    private string m_display_end_date;

    public int GetPresentCategoryID()
    {
        return m_bonus_category_id;
    }

    public int GetPresentItemID()
    {
        return m_bonus_item_id;
    }

    public int GetPresentCount()
    {
        return m_bonus_count;
    }

    public string GetShowDate()
    {
        // Measures the time left until the display end and shows the largest nonzero unit. For
        // example, 1 day 3 hours shows only days, 2 hours shows hours, 15 minutes shows minutes,
        // and 5 minutes 30 seconds shows minutes and seconds.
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

        // Under one minute, or once the end has passed and the components are negative, the label
        // falls back to seconds, which can then be negative.
        return "あと" + lspan.Seconds + "秒";
    }

//表示開始日時と終了日時の間ならtrueを返す
    public bool isShowDate()
    {
        System.DateTime lnow = AppMasterConfig.GetServerTime();
        System.DateTime lstart = GetDisplayStartDate();
        System.DateTime lend = GetDisplayEndDate();
        // Both bounds are inclusive.
        if(lnow >= lstart && lnow <= lend)
        {
            return true;
        }
        return false;
    }

    private System.DateTime GetDisplayStartDate()
    {
        System.DateTime lresult;
        // If parsing fails, TryParse leaves DateTime.MinValue, so an unparsable start lets every
        // time count as after the start.
        System.DateTime.TryParse(m_display_start_date, out lresult);
        return lresult;
    }

    private System.DateTime GetDisplayEndDate()
    {
        System.DateTime lresult;
        // An unparsable end likewise becomes DateTime.MinValue, so isShowDate returns false.
        System.DateTime.TryParse(m_display_end_date, out lresult);
        return lresult;
    }
}

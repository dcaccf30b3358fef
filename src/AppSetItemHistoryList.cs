//======================================================================================
//セットアイテムショップに、個数の制限がかかっているやつがあるかどうか調べてデータを渡す
//セットアイテムIDだけあればどのアイテムなのかわかるので
//======================================================================================
public class AppSetItemHistoryList : aeBase
{
    /// <summary>
    /// Static purchase counts keyed by set item id and shared by every caller. The field stays null
    /// until Create runs, so Create must be called before GetBuyCount.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int,int> m_set_item_list;

    /// <summary>
    /// Each call replaces the whole table with a new dictionary instead of merging, so ids missing
    /// from the latest response fall back to 0. Dictionary.Add throws if one response lists the
    /// same set_item_id twice.
    /// </summary>
    public static void Create(aeJson.aeJsonData json)
    {
        m_set_item_list = new System.Collections.Generic.Dictionary<int, int>();
        for(int i = 0 ; i < json["set_item_purchase"].GetCount(); ++i)
        {
            m_set_item_list.Add(
                (int)json["set_item_purchase"][i]["set_item_id"],
                (int)json["set_item_purchase"][i]["buy_count"]
            );
        }
    }

    public static int GetBuyCount(int set_item_id)
    {
        if(m_set_item_list.ContainsKey(set_item_id))
        {
            return m_set_item_list[set_item_id];
        }
        // Ids never bought, or absent from the last response, report a count of 0.
        return 0;
    }
}

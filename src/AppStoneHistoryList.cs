//======================================================================================
//StoneShopクラスに、個数の制限がかかっているやつがあるかどうか調べてデータを渡す
//shopIDだけあればどのアイテムなのかわかるので
//======================================================================================
public class AppStoneHistoryList : aeBase
{
    /// <summary>
    /// Maps a shop id to the number of times that item has been bought. The map is null until
    /// Create runs.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int,int> m_stone_list;

    /// <summary>
    /// Rebuilds the map from the shop_purchase array. A shop_id repeated within that array makes
    /// Dictionary.Add throw.
    /// </summary>
    public static void Create(aeJson.aeJsonData json)
    {
        m_stone_list = new System.Collections.Generic.Dictionary<int, int>();
        for(int i = 0 ; i < json["shop_purchase"].GetCount(); ++i)
        {
            m_stone_list.Add(
                (int)json["shop_purchase"][i]["shop_id"],
                (int)json["shop_purchase"][i]["buy_count"]
            );
        }
    }

    /// <summary>
    /// An id missing from the map counts as zero purchases.
    /// </summary>
    public static int GetBuyCount(int stone_id)
    {
        if(m_stone_list.ContainsKey(stone_id))
        {
            return m_stone_list[stone_id];
        }
        return 0;
    }

    /// <summary>
    /// Overwrites an existing count or inserts a new entry. Both this method and GetBuyCount need
    /// Create to have run first.
    /// </summary>
    public static void SetBuyCount(int stone_id, int buy_count)
    {
        if(m_stone_list.ContainsKey(stone_id))
        {
           m_stone_list[stone_id] = buy_count;
        }
        else
        {
            m_stone_list.Add(stone_id, buy_count);
        }
    }
}

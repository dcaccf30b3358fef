/// <summary>
/// ショップ(聖石で買うアイテム)の商品1件
/// </summary>
public class AppShopItemTable
{
    private int m_id;
    private string m_name;
    private int m_price;
    private int m_count;
    private int m_category_id;
    private string m_note;

    /// <summary>
    /// Reads each field from one JSON entry by key and cast. Every entry must carry id, name,
    /// price, count, category_id and note.
    /// </summary>
    public AppShopItemTable(aeJson.aeJsonData json)
    {
        m_id = (int)json["id"];
        m_name = (string)json["name"];
        m_price = (int)json["price"];
        m_count = (int)json["count"];
        m_category_id = (int)json["category_id"];
        m_note = (string)json["note"];
    }

    public int GetID(){return m_id;}
    public string GetName(){return m_name;}
    //聖石の値段
    public int GetPrice(){return m_price;}
    //買える個数
    public int GetCount(){return m_count;}
    //AppItemCategory.eItemCategoryID
    public int GetCategoryID(){return m_category_id;}
    public string GetNote(){return m_note;}
}

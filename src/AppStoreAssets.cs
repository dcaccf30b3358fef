/// <summary>
/// Turns the app's product records into the asset set that the Soomla store is initialized with.
/// AppStoreAssetBase is the shared product record (name, description, product key, price and count)
/// that subclasses such as AppStoneTable fill in. AppStoreAssets implements IStoreAssets by
/// exposing each record as a virtual currency pack, while returning empty currency, good and
/// category arrays and version 0.
/// </summary>
public class AppStoreAssetBase
{
    protected string m_product_key;
    protected string m_name;
    protected string m_description;
    protected int m_price;
    protected int m_count;
    public string GetName(){return m_name;}
    public string GetDescription(){return m_description;}
    public string GetProductKey(){return m_product_key;}
    public int GetPrice(){return m_price;}
    public int GetCount(){return m_count;}
}

public class AppStoreAssets : Soomla.Store.IStoreAssets
{
    //=====聖石のアイテムID
    private const string CURRENCY_ITEM_ID = "currency_stone";
    //=======================

    private AppStoreAssetBase[] m_item_list;

    public AppStoreAssets(AppStoreAssetBase[] item_list)
    {
        m_item_list = item_list;
    }

    public Soomla.Store.VirtualCurrency[] GetCurrencies()
    {
        return new Soomla.Store.VirtualCurrency[]{
        };
    }

    public Soomla.Store.VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // Builds one pack per record, in the same order. The product key serves both as the pack's
        // item id and as the market product id, count is the amount of currency_stone the pack
        // grants, and price is passed as a double.
        Soomla.Store.VirtualCurrencyPack[] lResult = new Soomla.Store.VirtualCurrencyPack[m_item_list.Length];
        for(int i = 0 ; i < m_item_list.Length; ++i)
        {
            AppStoreAssetBase lData = m_item_list[i];
            lResult[i] = new Soomla.Store.VirtualCurrencyPack (
                lData.GetName(),
                lData.GetDescription (),
                lData.GetProductKey(),
                lData.GetCount(),
                CURRENCY_ITEM_ID,
                new Soomla.Store.PurchaseWithMarket(lData.GetProductKey(), (double)lData.GetPrice())
            );
        }
        return lResult;
    }

    public int GetVersion()
    {
        return 0;
    }

    public Soomla.Store.VirtualGood[] GetGoods()
    {
        return new Soomla.Store.VirtualGood[]{
        };
    }

    public Soomla.Store.VirtualCategory[] GetCategories()
    {
        return new Soomla.Store.VirtualCategory[]{
        };
    }
}

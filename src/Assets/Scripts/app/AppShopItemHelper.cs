/// <summary>
/// ショップ(聖石で買うアイテム)の商品一覧の取得と購入
/// </summary>
public class AppShopItemHelper
{
    /// <summary>
    /// One request object is shared, and each RequestShopItem call reuses it. So GetItemList
    /// returns the list from the most recent successful response.
    /// </summary>
    private static AppRequestShopItem m_request;

    //商品一覧を取得する
    public static void RequestShopItem(System.Action success)
    {
        if(m_request == null)
        {
            m_request = new AppRequestShopItem();
        }
        // Replaces the previous callback, so only the latest caller is notified.
        m_request.SetSuccessCallBack(success);
        m_request.Request();
    }

    /// <summary>
    /// Holds data only after a RequestShopItem call has completed successfully.
    /// </summary>
    public static AppShopItemTable[] GetItemList()
    {
        return m_request.GetItemList();
    }

    //商品を購入する
    public static void RequestBuyItem(int id, System.Action success)
    {
        // Each purchase gets its own request object, so overlapping purchases keep their own ids
        // and callbacks.
        AppRequestBuyShopItem request = new AppRequestBuyShopItem();
        request.SetSuccessCallBack(success);
        request.Request(id);
    }

    //========商品一覧のリクエスト========
    private class AppRequestShopItem : aeHttpResponseBase
    {
        private AppShopItemTable[] m_item_list;
        private System.Action m_success_callback;

        public void Request()
        {
            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/item",
                null
            );
        }

        public void SetSuccessCallBack(System.Action callback)
        {
            m_success_callback = callback;
        }

        public AppShopItemTable[] GetItemList()
        {
            return m_item_list;
        }

        public override void OnSuccess(aeJson.aeJsonData json)
        {
            base.OnSuccess (json);
            // Rebuilds the array from the "item" list in the response and replaces the previous
            // list.
            m_item_list = new AppShopItemTable[json["item"].GetCount()];
            for(int i = 0 ; i < m_item_list.Length; ++i)
            {
                m_item_list[i] = new AppShopItemTable(json["item"][i]);
            }
            if(m_success_callback != null)
            {
                m_success_callback();
            }
        }

        protected override void Retry()
        {
            base.Retry();
            // Resends the same request with no fields. The callback set earlier stays in place.
            Request();
        }
    }

    //========購入のリクエスト========
    private class AppRequestBuyShopItem : aeHttpResponseBase
    {
        private System.Action m_success_callback;

        public void Request(int id)
        {
            // Kept in m_field so that Retry can resend the same id.
            m_field = new System.Collections.Generic.Dictionary<string, object>();
            m_field.Add("id", id);

            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/buyItem",
                m_field
            );
        }

        public void SetSuccessCallBack(System.Action callback)
        {
            m_success_callback = callback;
        }

        //使った聖石を反映する(アイテムの個数は呼び出し側で反映)
        public override void OnSuccess(aeJson.aeJsonData json)
        {
            base.OnSuccess (json);
            // Stores the paid and free stone totals returned by the server, then refreshes the
            // header display.
            AppUser.GetUser().SetStone((int)json["stone"]);
            AppUser.GetUser().SetFreeStone((int)json["free_stone"]);
            AppHeaderUI.GetInstance().AppryPlayerData();

            if(m_success_callback != null)
            {
                m_success_callback();
            }
        }

        /// <summary>
        /// Resends with the stored m_field, so a retried purchase targets the same item id.
        /// </summary>
        protected override void Retry()
        {
            base.Retry();

            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/buyItem",
                m_field
            );
        }
    }
}

/// <summary>
/// 限定ショップ(聖石で買うセットアイテム)の商品一覧の取得と購入
/// </summary>
public class AppShopSetItemHelper
{
    /// <summary>
    /// One list request is kept for the class and reused, so GetItemList reads whatever the latest
    /// successful list response stored.
    /// </summary>
    private static AppRequestShopSetItem m_request;

    //商品一覧を取得する
    public static void RequestShopItem(System.Action success)
    {
        if(m_request == null)
        {
            m_request = new AppRequestShopSetItem();
        }
        // Each call overwrites the success callback on the shared request, so only the newest
        // callback is stored.
        m_request.SetSuccessCallBack(success);
        m_request.Request();
    }

    /// <summary>
    /// Needs RequestShopItem to have run first, since m_request is null until then. It returns null
    /// until the first list response succeeds.
    /// </summary>
    public static AppShopSetItemTable[] GetItemList()
    {
        return m_request.GetItemList();
    }

    //商品を購入する
    public static void RequestBuyItem(int id, System.Action success)
    {
        // Each purchase gets a new request object, unlike the list request, so its id and callback
        // belong to that purchase alone.
        AppRequestBuyShopSetItem request = new AppRequestBuyShopSetItem();
        request.SetSuccessCallBack(success);
        request.Request(id);
    }

    //========商品一覧のリクエスト========
    private class AppRequestShopSetItem : aeHttpResponseBase
    {
        private AppShopSetItemTable[] m_item_list;
        private System.Action m_success_callback;

        /// <summary>
        /// Sends with no form fields. The response lands in OnSuccess on this same instance.
        /// </summary>
        public void Request()
        {
            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/setItem",
                null
            );
        }

        public void SetSuccessCallBack(System.Action callback)
        {
            m_success_callback = callback;
        }

        public AppShopSetItemTable[] GetItemList()
        {
            return m_item_list;
        }

        public override void OnSuccess(aeJson.aeJsonData json)
        {
            base.OnSuccess (json);
            // The array is rebuilt on every success and sized by the item count, so an empty list
            // gives a zero-length array rather than null.
            m_item_list = new AppShopSetItemTable[json["item"].GetCount()];
            for(int i = 0 ; i < m_item_list.Length; ++i)
            {
                m_item_list[i] = new AppShopSetItemTable(json["item"][i]);
            }
            if(m_success_callback != null)
            {
                m_success_callback();
            }
        }

        protected override void Retry()
        {
            base.Retry();
            // A retry resends the same fieldless request, and the success callback stays attached.
            Request();
        }
    }

    //========購入のリクエスト========
    private class AppRequestBuyShopSetItem : aeHttpResponseBase
    {
        private System.Action m_success_callback;

        public void Request(int id)
        {
            // m_field comes from aeHttpResponseBase. Storing the id there lets Retry resend the
            // same body, for example an id of 12.
            m_field = new System.Collections.Generic.Dictionary<string, object>();
            m_field.Add("id", id);

            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/buySetItem",
                m_field
            );
        }

        public void SetSuccessCallBack(System.Action callback)
        {
            m_success_callback = callback;
        }

        //手に入れたアイテムと購入回数を反映する
        public override void OnSuccess(aeJson.aeJsonData json)
        {
            base.OnSuccess (json);
            // Every currency and ticket balance in the response is written before the header
            // refresh, so the header shows the values after purchase.
            AppUser.GetUser().SetStone((int)json["stone"]);
            AppUser.GetUser().SetFreeStone((int)json["free_stone"]);
            AppUser.GetUser().SetMoney((int)json["money"]);
            AppUser.GetUser().SetGachaTicket((int)json["gacha_ticket"]);
            AppUser.GetUser().SetFreeGachaPoint((int)json["gacha_point"]);
            AppUser.GetUser().SetHealTicket((int)json["heal_ticket"]);
            AppUser.GetUser().SetContinueTicket((int)json["continue_ticket"]);

            // Cards granted by the set are added one at a time to the user's card manager.
            aeJson.aeJsonData json_cards = json["cards"];
            for(int i = 0 ; i < json_cards.GetCount(); ++i)
            {
                AppUserCardManager.GetInstance().AddCardData(json_cards[i]);
            }

            // The purchase response is passed on to AppSetItemHistoryList.Create, which rebuilds
            // the whole purchase-count table from its set_item_purchase array.
            AppSetItemHistoryList.Create(json);
            AppHeaderUI.GetInstance().AppryPlayerData();

            if(m_success_callback != null)
            {
                m_success_callback();
            }
        }

        protected override void Retry()
        {
            base.Retry();

            // Retry rebuilds the request from the stored m_field instead of calling Request, which
            // would need the id argument again.
            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/buySetItem",
                m_field
            );
        }
    }
}

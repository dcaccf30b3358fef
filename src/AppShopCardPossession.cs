/// <summary>
/// カード所持枠の購入
/// </summary>
public class AppShopCardPossession
{
    /// <summary>
    /// 聖石でカード所持枠を追加するリクエスト
    /// </summary>
    public class AppRequestBuyCardPossession : aeHttpResponseBase
    {
        /// <summary>
        /// Invoked with no arguments, after the user's stone and slot values have been updated.
        /// </summary>
        public delegate void SuccessCallBack();

        private SuccessCallBack m_success_callback;
        private System.Action m_error_callback;

        /// <summary>
        /// Passes this object as the response handler with no form fields, so the result comes back
        /// into the overrides below on this same instance.
        /// </summary>
        public void Request()
        {
            aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
            request.Create(
                this,
                "shop/buyCardPossession",
                null
            );
        }

        public void SetSuccessCallBack(SuccessCallBack callback)
        {
            m_success_callback = callback;
        }

        public void SetErrorCallBack(System.Action callback)
        {
            m_error_callback = callback;
        }

        //========レスポンス関数========
        public override void OnSuccess(aeJson.aeJsonData json)
        {
            base.OnSuccess(json);
            // The response carries the new paid and free stone balances and the new slot cap. All
            // three are stored before the header refresh, so the header shows the values after
            // purchase.
            AppUser.GetUser().SetStone((int)json["stone"]);
            AppUser.GetUser().SetFreeStone((int)json["free_stone"]);
            AppUser.GetUser().SetCardPossession((int)json["card_possession_max"]);
            AppHeaderUI.GetInstance().AppryPlayerData();

            // The caller's callback runs last, when the user data is already current.
            if (m_success_callback != null)
            {
                m_success_callback();
            }
        }

        //エラーのポップアップを閉じた時
        protected override void OnHiddenEnd()
        {
            base.OnHiddenEnd();

            if (m_error_callback != null)
            {
                m_error_callback();
            }
        }

        protected override void Retry()
        {
            // A retry reissues the same fieldless request on this instance, so the callbacks set
            // earlier stay attached.
            base.Retry();
            Request();
        }
    }
}

/// <summary>
/// Asks the server to reserve a purchase of one product id through buy/request_purchase, then
/// passes the hash_key string from the reply to the success callback. The product id is kept in
/// m_field so Retry can resend it. Errors go straight to the base handler, and no error callback is
/// stored.
/// </summary>
public class AppRequestPurchaseReservation : aeHttpResponseBase
{
    //エラーコールバック
    public delegate void ErrorCallBack(string error);

    //サクセスコールバック
    public delegate void SuccessCallBack(string hash);

    private SuccessCallBack m_success_callback;

    public void Request( string product_id)
    {
        m_field = new System.Collections.Generic.Dictionary<string, object>();
        m_field.Add("product_id" , product_id);

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(
            this,
            "buy/request_purchase", //アンドロイド用URL
            m_field
        );
    }

    public void SetSuccessCallBack(SuccessCallBack callback)
    {
        m_success_callback = callback;
    }

    //========レスポンス関数========
    public override void OnSuccess(aeJson.aeJsonData json)
    {
        base.OnSuccess (json);

        string lhash_key = string.Empty;

        lhash_key = (string)json["hash_key"];

        if(m_success_callback != null)
        {
            // In AppStorePurchase this hash becomes the payload of the store purchase.
            m_success_callback(lhash_key);
        }
    }

    public override void OnError(string error)
    {

        base.OnError (error);
    }

    protected override void Retry()
    {
        base.Retry();

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(
            this,
            "buy/request_purchase", //アンドロイド用URL
            m_field
        );
    }

}

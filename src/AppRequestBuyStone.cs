/// <summary>
/// Sends the store receipt and signature to the server's buy/purchase endpoint and applies the
/// reply. On success it writes the returned free and paid stone counts to the user, saves the
/// present list, refreshes the header UI, clears the stored Android purchase data and runs the
/// success callback. On error it also clears that data, treating error code E0016 like success.
/// m_is_connect is set when a request is sent and cleared once a reply is handled, and Retry
/// resends the same fields.
/// </summary>
public class AppRequestBuyStone : aeHttpResponseBase
{
    public delegate void SuccessCallBack();
    private System.Action m_success_callback;

    private System.Action m_error_callback;

    private bool m_is_connect;

    public void Request( string receipt , string signature)
    {
        // The fields are kept in m_field so that Retry can resend the identical receipt and
        // signature.
        m_field = new System.Collections.Generic.Dictionary<string, object>();
        m_field.Add("receipt" , receipt);
        m_field.Add("signature" , signature);

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(
            this,
            "buy/purchase", //アンドロイド用URL
            m_field
        );
        m_is_connect = true;
    }

    public void SetSuccessCallBack(System.Action callback)
    {
        m_success_callback = callback;
    }

    public void SetErrorCallBack(System.Action callback)
    {
        m_error_callback = callback;
    }

    public bool IsConnect()
    {
        return m_is_connect;
    }

    //========レスポンス関数========
    public override void OnSuccess(aeJson.aeJsonData json)
    {
        base.OnSuccess (json);
        AppUser.GetUser().SetFreeStone((int)json["free_stone"]);
        AppUser.GetUser().SetStone((int)json["stone"]);
        AppPresentDataList.SavePresentList(json);
        AppHeaderUI.GetInstance().AppryPlayerData();

        // The stored purchase data is reset before the callback runs, so the callback already sees
        // it cleared.
        ResetData();

        if(m_success_callback != null)
        {
            m_success_callback();
        }
        m_is_connect = false;
    }

    public override void OnError(string error)
    {
        switch(error)
        {
            //初回支払で、支払いした記録は残っているときは成功したことにする
            case "E0016":
                ResetData();
                if(m_success_callback != null)  m_success_callback();
                break;

            default:
                ResetData();
                if(m_error_callback != null)  m_error_callback();
                // For ordinary errors the base error handling runs after the error callback. The
                // E0016 branch skips the base handling entirely.
                base.OnError (error);
                break;

        }
       m_is_connect = false;

    }

    protected override void Retry()
    {
        base.Retry();

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(
            this,
            "buy/purchase", //アンドロイド用URL
            m_field
        );
    }

    private void ResetData()
    {
        AppAndroidPurchaseData.Reset();
    }
}

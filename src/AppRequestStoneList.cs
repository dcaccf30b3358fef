/// <summary>
/// Fetches the stone product list from shop/purchase with no request fields and keeps it as one
/// AppStoneTable per element of the reply's item array. Each success replaces the previous list and
/// then runs the success callback. GetStoneList returns null until the first success, and Retry
/// resends the same empty request.
/// </summary>
public class AppRequestStoneList : aeHttpResponseBase
{
    public delegate void ErrorCallBack(string error);
    public delegate void SuccessCallBack();

    private AppStoneTable[] m_stone_list;
    private SuccessCallBack m_success_callback;

    public void Request()
    {
        //今回は送るものないので
        //何も送らない

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(
            this,
            "shop/purchase",       //アンドロイド用
            null
        );
    }

    public void SetSuccessCallBack(SuccessCallBack callback)
    {
        m_success_callback = callback;
    }

    public AppStoneTable[] GetStoneList()
    {
        return m_stone_list;
    }

    //========レスポンス関数========
    public override void OnSuccess(aeJson.aeJsonData json)
    {
        base.OnSuccess (json);
        // The old array is dropped before the new one is built, so the getter never returns a mix
        // of old and new entries.
        Release ();
        // An empty item array yields a zero-length list, and the callback still runs.
        m_stone_list = new AppStoneTable[json["item"].GetCount()];
        for(int i = 0 ; i < m_stone_list.Length; ++i)
        {
            m_stone_list[i] = new AppStoneTable(json["item"][i]);
        }
        if(m_success_callback != null)
        {
            m_success_callback();
        }

    }

    private void Release()
    {
        if(m_stone_list != null)
        {
            for(int i = 0 ; i < m_stone_list.Length; ++i)
            {
                m_stone_list[i] = null;
            }
            m_stone_list = null;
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
            "shop/purchase",       //アンドロイド用
            null
        );
    }
}

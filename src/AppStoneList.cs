/// <summary>
/// Lazily creates one shared stone-list request, gives it the caller's success callback and sends
/// it; GetStoneList reads that shared request's latest result.
/// </summary>
public class AppStoneList
{
    private static AppRequestStoneList m_request;

    public static void Request( AppRequestStoneList.SuccessCallBack success)
    {
        if(m_request == null)
        {
            m_request = new AppRequestStoneList();
        }
        m_request.SetSuccessCallBack(success);
        m_request.Request();
    }

    public static AppStoneTable[] GetStoneList()
    {
        return m_request.GetStoneList();
    }
}

/*
 * Asks the server for a takeover ID by posting the local user data as "local_data" to
 * "takeover/create". On success, the ID is saved through AppTransferID before the caller's
 * OnSuccess runs. The caller's OnError is invoked from OnHiddenEnd with m_error_code, not from
 * OnError. Retry rebuilds the request from the stored m_field.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestTransferCreate
//!
//! @brief  引き継ぎIDの発行(端末の設定も預ける)
//---------------------------------------------------------------------------------------------------------
public class AppRequestTransferCreate : aeHttpResponseBase
{
	public interface ResponseTransferCreate {

		void OnSuccess( string takeover_id );

		void OnError( string error );
	}

    private ResponseTransferCreate	m_response;
    public AppRequestTransferCreate( ResponseTransferCreate response )
    {
        m_response = response;
    }

    public void Request()
    {
        m_field = new Dictionary<string,object>();
        // m_field is kept so that Retry resends the same data.
        m_field.Add( "local_data", AppLocalUserData.CreateTranferJsonData() );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "takeover/create", m_field );
    }

    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        // A missing takeover_id gives null here, because the indexer returns null for it and the
        // string cast passes null through.
        string takeover_id = (string)data["takeover_id"];
        AppTransferID.SaveID( takeover_id );

        m_response.OnSuccess( takeover_id );
    }

    public override void OnError(string error)
    {
        base.OnError(error);
    }

    protected override void OnHiddenEnd()
    {
        base.OnHiddenEnd();

        m_response.OnError( m_error_code );
    }

    protected override void Retry()
    {
        base.Retry();

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        // Uses the m_field built in Request, so Request must have run first.
        request.Create(this, "takeover/create", m_field );
    }
}

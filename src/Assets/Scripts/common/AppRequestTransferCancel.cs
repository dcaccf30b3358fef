/*
 * Cancels an issued takeover id on the server. On success it deletes the locally kept transfer id
 * and tells the listener. After an error display closes, it passes the error code to the listener.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestTransferCancel
//!
//! @brief  発行した引き継ぎIDのキャンセル
//---------------------------------------------------------------------------------------------------------
public class AppRequestTransferCancel : aeHttpResponseBase
{
	public interface ResponseTransferCancel {

		void OnSuccess();

		void OnError( string error );
	}

    private ResponseTransferCancel	m_response;
    public AppRequestTransferCancel( ResponseTransferCancel response )
    {
        m_response = response;
    }

    public void Request( string takeover_id )
    {
        // Kept for Retry, which resends the same id to the same endpoint.
        m_field = new Dictionary<string,object>();
        m_field.Add( "takeover_id", takeover_id );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "takeover/cancel", m_field );
    }

    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        // The local id is removed only after the server confirms the cancel.
        AppTransferID.Delete();

        m_response.OnSuccess();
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
        request.Create(this, "takeover/cancel", m_field );
    }
}

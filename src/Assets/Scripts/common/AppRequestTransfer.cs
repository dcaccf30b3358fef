/*
 * Sends a takeover id to the server. On success it applies the transferred local data and contact
 * id, clears the stored auth info and notifies the listener. An error reaches the listener only
 * after the error display has closed, and it carries the stored error code.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestTransfer
//!
//! @brief  引き継ぎIDを入力してデータ引き継ぎを実行する
//---------------------------------------------------------------------------------------------------------
public class AppRequestTransfer : aeHttpResponseBase
{
	public interface ResponseTransfer {

		void OnSuccess();

		void OnError( string error );
	}

    private ResponseTransfer	m_response;
    public AppRequestTransfer( ResponseTransfer response )
    {
        m_response = response;
    }

    public void Request( string takeover_id )
    {
        // Stored in m_field so that Retry resends the same takeover id.
        m_field = new Dictionary<string,object>();
        m_field.Add( "takeover_id", takeover_id );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "takeover/exec", m_field );
    }

    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //引き継ぎ元の端末の設定を反映
        AppLocalUserData.SetTransferData( (string)data["local_data"], (string)data["contact_id"] );

        //この端末は別のユーザーになったので認証を取り直す
        aeHttpRequestManager.GetInstance().SetAuthInfo( string.Empty, string.Empty, 0 );

        m_response.OnSuccess();
    }

    public override void OnError(string error)
    {
        // Only the base handling runs here. The listener hears of the error later, in OnHiddenEnd.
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
        request.Create(this, "takeover/exec", m_field );
    }
}

/*
 * Draws a paid gacha on the server with the gacha id and a ticket value. It then stores the
 * returned gacha ticket, free stone and stone counts on the user and passes the full response to
 * the listener.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;
//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestPayGacha
//!
//! @brief  有料分のガチャを引く
//---------------------------------------------------------------------------------------------------------
public class AppRequestPayGacha : aeHttpResponseBase
{
	public interface ResponsePayGacha {
		void OnError( string error );

		void OnSuccess( aeJsonData data );
	}
		
    private ResponsePayGacha	m_response;
    public AppRequestPayGacha( ResponsePayGacha response )
    {
        m_response = response;
    }

    public void Request( int gacha_id, int free_flg )
    {
        m_field = new Dictionary<string,object>();
        m_field.Add( "gacha_id", gacha_id );
        // The free_flg argument is sent under the key ticket.
        m_field.Add( "ticket", free_flg );
            
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "gacha/pay", m_field );
    }

    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //所持金更新
        int lGachaTicket = (int)data["gacha_ticket"];
        int lFreeStone = (int)data["free_stone"];
        int lStone = (int)data["stone"];
        // Only the ticket and stone balances are updated here; money is left unchanged.
        AppUser.GetUser().SetGachaTicket( lGachaTicket );
        AppUser.GetUser().SetFreeStone( lFreeStone );
        AppUser.GetUser().SetStone( lStone );

        m_response.OnSuccess( data );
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
        request.Create(this, "gacha/pay" , m_field );
    }

}

/*
 * Draws the free part of a gacha on the server with the gacha id, free flag and count. It updates
 * the user's free gacha point from the response and passes the whole response to the listener,
 * which reads the draw results.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;
//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestFreeGacha
//!
//! @brief  無料分のガチャを引く
//---------------------------------------------------------------------------------------------------------
public class AppRequestFreeGacha : aeHttpResponseBase
{
	public interface ResponseFreeGacha {
		void OnError( string error );

		void OnSuccess( aeJsonData data );
	}
		
    private ResponseFreeGacha	m_response;
    public AppRequestFreeGacha( ResponseFreeGacha response )
    {
        m_response = response;
    }

    public void Request( int gacha_id, int free_flg, int count )
    {
        m_field = new Dictionary<string,object>();

        m_field.Add( "gacha_id", gacha_id );
        m_field.Add( "free", free_flg );
        m_field.Add( "count", count );
            
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "gacha/free", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //ガチャポイント更新
        int gachaPoint = (int)data["gacha_point"];
        // Only the gacha point is applied locally; the other response fields are left to the
        // listener.
        AppUser.GetUser().SetFreeGachaPoint( gachaPoint );

        // Receives the full response, unlike most request listeners here, which get no data.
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
        request.Create(this, "gacha/free" , m_field );
    }
    
}

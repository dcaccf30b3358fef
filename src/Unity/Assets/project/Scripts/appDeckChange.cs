/*
 * Saves one deck's card list to the server. Request sends the deck index and the card ids as one
 * comma-separated string. Success only notifies the listener and changes no local deck data here.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;
//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestDeckChange
//!
//! @brief  デッキ変更
//---------------------------------------------------------------------------------------------------------
public class AppRequestDeckChange : aeHttpResponseBase
{
    public interface ResponseDeckChange {
        
        void OnSuccess();
        
        void OnError( string error );
        
    }
    
    private ResponseDeckChange	m_response;
    public AppRequestDeckChange( ResponseDeckChange response )
    {
        m_response = response;
    }
    
    public void Request( int deck_num , int[] deck)
    {
        
        m_field = new Dictionary<string,object>();
        m_field.Add( "index" , deck_num );
        // カードを半角カンマ区切りで連結する
        string _ids = string.Empty;
        for ( int i = 0; i < deck.Length; i++ ) {
            _ids += ',' + deck[i].ToString();
        }
        
        // Joined with a leading comma that Substring(1) removes: deck {7, 9, 11} becomes "7,9,11".
        m_field.Add( "decks", _ids.Substring( 1, _ids.Length - 1 ) );
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "deck/change", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);
        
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
        // Replays the stored m_field, so the index and card list match the first send.
        request.Create(this, "deck/change" , m_field );
    }
    
}

/*
 * Sets or clears the protection lock of one card on the server. Request puts the card id in lock
 * when protect_state is true and in unlock otherwise, and the success callback carries no data
 * because nothing local is changed here.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;
//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestCardUpdate
//!
//! @brief  カードアップデート
//---------------------------------------------------------------------------------------------------------
public class AppRequestCardUpdate : aeHttpResponseBase
{
    public interface ResponseCardUpdate {
        void OnError( string error );
        
        void OnSuccess();
    }
    
    private ResponseCardUpdate	m_response;
    public AppRequestCardUpdate( ResponseCardUpdate response )
    {
        m_response = response;
    }
    
    public void Request( int card_id  , bool protect_state )
    {
        m_field = new Dictionary<string,object>();
        
        string _lock = string.Empty;
        string _unlock = string.Empty;
        
        if ( protect_state ){
            _lock = card_id.ToString();
        }else{
            _unlock = card_id.ToString();
        }
        // Both keys are sent every time, with the unused one as an empty string: card 42 with
        // protect_state false sends lock "" and unlock "42".
        m_field.Add( "lock", _lock);
        m_field.Add( "unlock", _unlock);
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "card/update", m_field );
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
        
        // The listener's error callback fires here, after the base's OnHiddenEnd, with the stored
        // error code.
        m_response.OnError( m_error_code );
    }
    
    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "card/update" , m_field );
    }
    
}

/*
 * Sells the given cards through the server. On success it updates the user's money, refreshes the
 * header display and removes each sold card from the local card manager, then notifies the
 * listener. Request joins the card ids into one comma-separated string, and Retry resends the same
 * m_field.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;
//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestCardSell
//!
//! @brief  売却処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestCardSell : aeHttpResponseBase
{
    public interface ResponseCardSell {
        
        void OnSuccess();
        
        void OnError( string error );
        
    }
    
    private ResponseCardSell	m_response;
    public AppRequestCardSell( ResponseCardSell response )
    {
        m_response = response;
    }
    
    public void Request( int[] cards )
    {
        m_field = new Dictionary<string,object>();

        string _ids = string.Empty;
        for ( int i = 0; i < cards.Length; i++ ) {
            _ids += ',' + cards[i].ToString();
        }

        // Each id is prefixed with a comma and Substring(1) drops the first one: cards {5, 12}
        // give ",5,12" and then "5,12".
        m_field.Add( "cards", _ids.Substring( 1, _ids.Length - 1 ) );
            
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "card/sell", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //所持金を変更
        AppUser.GetUser().SetMoney((int)data["money"]);
        // The header is refreshed right after SetMoney so it shows the new balance.
        AppHeaderUI.GetInstance().AppryPlayerData();

        //取得したカードを削除
        int cardCnt = data["sells"].GetCount();
        // Deletes the cards the server lists under sells, reading the id of each element, rather
        // than the ids that were sent.
        for( int i = 0 ; i < cardCnt ; i++){
            AppUserCardManager.GetInstance().DeleteCardData( (int)data["sells"][i]["id"]);
        }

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
        request.Create(this, "card/sell" , m_field );
    }
    
}

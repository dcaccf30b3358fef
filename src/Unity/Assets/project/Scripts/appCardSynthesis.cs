/*
 * Sends a card synthesis request made of a base card, its material cards and a locally computed
 * experience value, then applies the result. On success it sets money, deletes the consumed
 * materials, stores the synthesis result and marks a great success for the result scene. The
 * listener is notified last on success, and from OnHiddenEnd on error.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;
//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestCardSynthesis
//!
//! @brief  合成処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestCardSynthesis : aeHttpResponseBase
{
    public interface ResponseCardSynthesis {

        void OnSuccess();

        void OnError( string error );

    }

    private ResponseCardSynthesis	m_response;
    public AppRequestCardSynthesis( ResponseCardSynthesis response )
    {
        m_response = response;
    }

    public void Request( AppUserCard base_card, AppUserCard[] material_cards )
    {
        m_field = new Dictionary<string,object>();
        m_field.Add( "base", base_card.GetID() );

        // 素材を半角カンマ区切りで連結する
        string _mats = string.Empty;
        for ( int i = 0; i < material_cards.Length; i++ ) {
            _mats += ',' + material_cards[i].GetID().ToString();
        }
    
        // Same comma join as the card sell request: materials with ids 3 and 8 give ",3,8" and
        // then "3,8".
        m_field.Add( "mats", _mats.Substring( 1, _mats.Length - 1 ) );
        aeDebug.Log( "mats  ",   m_field["mats"]  );
        // The experience is computed on the client by AppDeckHelper from the base and the
        // materials, then sent with the request.
        m_field.Add( "exp", AppDeckHelper.GetSynthsisExp( base_card, material_cards ) );
        aeDebug.Log( "exp  ",   m_field["exp"]  );
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "enhancement/proc", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //所持金を変更
        AppUser.GetUser().SetMoney((int)data["money"]);

        //合成権を登録
        AppUserCardManager user_manager = AppUserCardManager.GetInstance();
        //取得したカードを削除
        int cJListCnt = data["consumed_materials"].GetCount();
        for( int i = 0 ; i < cJListCnt ; i++){
            // Each element of consumed_materials is a plain id, unlike the elements of card/sell's
            // sells, which carry an id key.
            user_manager.DeleteCardData( (int)data["consumed_materials"][i]);
        }
        // The result is stored only after the consumed materials have been deleted.
        user_manager.SetSynthesisResult(data);

        //大成功だった場合は　SEを鳴らすのでここで持っておく
        if ( (int)data["great_success"] != (int)AppDeckHelper.eSynthesisResult.NORMAL ){
            // Any value other than NORMAL sets the flag, so every non-normal result is treated as
            // a great success here.
            AppCardSynthesisResultScene.SetGreatSucsess();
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
        request.Create(this, "enhancement/proc" , m_field );
    }
    
}

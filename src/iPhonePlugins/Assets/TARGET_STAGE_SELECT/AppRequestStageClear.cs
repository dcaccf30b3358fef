/*
 * Sends the stage-clear result to the "stage/clear" endpoint and, on success, applies the server's
 * response to local state before telling the caller's ResponseStage listener. Request keeps the
 * fields in the inherited m_field so that Retry can resend exactly the same body. OnSuccess builds
 * the clear record, overwrites the user's stats, grows deck cards, adds dropped cards, stores
 * presents and stage progress, and only then calls the listener. Failures reach the listener
 * through OnHiddenEnd with the inherited m_error_code.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStageClear
//!
//! @brief  ステージクリア
//---------------------------------------------------------------------------------------------------------
public class AppRequestStageClear : aeHttpResponseBase
{
	public interface ResponseStage {
		
		void OnError( string error );

		void OnSuccess( AppUserStageClear stage_data );
	}
		
    private ResponseStage	m_reponse;
    public AppRequestStageClear( ResponseStage response )
    {
        m_reponse = response;
    }

    public void Request( int reward_id, string genocide, int rest_hp_rate, aeJsonData skill_use )
    {
        m_field = new Dictionary<string,object>();
        m_field.Add( "reward_id", reward_id );
        m_field.Add( "genocide", genocide );
        m_field.Add( "rest_hp_rate", rest_hp_rate );
        m_field.Add( "skill_use", skill_use );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "stage/clear", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //更新前のユーザー情報を記録しておく
        AppUserStageClear stage_clear = new AppUserStageClear( data );

        //ユーザー情報を更新
        AppUserData user_data = AppUser.GetUser();
        // Each stat is replaced by the server's value rather than adjusted locally, so local state
        // matches the server after every clear.
        user_data.SetRank( (int)data["rank"] );
        user_data.SetExp( (int)data["exp"] );
        user_data.SetMaxStamina( (int)data["stamina_max"] );
        user_data.SetCurrentStamina( (int)data["stamina_current"] );
        user_data.SetStaminaRecoveryTime( AppDateTime.DateParse( data["stamina_recovery_time"].ToString() ) );
        user_data.SetCost( (int)data["cost"] );
        user_data.SetMoney( (int)data["money"] );
        user_data.SetStone( (int)data["stone"] );
        user_data.SetFreeStone( (int)data["free_stone"] );
        user_data.SetFreeGachaPoint( (int)data["gacha_point"] );
        user_data.SetGachaTicket( (int)data["gacha_ticket"] );
        user_data.SetHealTicket( (int)data["heal_ticket"] );
        user_data.SetContinueTicket( (int)data["continue_ticket"] );

        //デッキのカードの成長
        AppUserCardManager.GetInstance().UpdateDeckCards( data );
        stage_clear.SetGrowData( data );

        //ドロップで手に入れたカード
        aeJsonData json_cards = data["cards"];
        // Each dropped card in the "cards" array is added one at a time; an empty array adds none.
        for( int i = 0; i < json_cards.GetCount(); i++ ) {
            AppUserCardManager.GetInstance().AddCardData( json_cards[i] );
        }

        //プレゼントBOXの整理(クリアボーナスなど)
        AppPresentDataList.SavePresentList( data );

        //ステージ進捗と、ステージ選択で出す報酬ポップアップ
        AppMaster.OverWriteStageProgress( data );
        AppStageSelectScene.SetStageClearResult( data );

        // Called last, so the listener sees user data, cards, presents and progress already
        // updated.
        m_reponse.OnSuccess( stage_clear );
    }
    
    /// <summary>
    /// Only the base handling runs here; the listener learns of the failure later, in OnHiddenEnd.
    /// </summary>
    public override void OnError(string error)
    {
        base.OnError(error);
    }
    
    protected override void OnHiddenEnd()
    {
        base.OnHiddenEnd();
        
        m_reponse.OnError( m_error_code );
    }
    
    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "stage/clear", m_field );
    }

}

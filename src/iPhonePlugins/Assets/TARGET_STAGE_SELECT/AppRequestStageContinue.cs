/*
 * Asks the "stage/continue" endpoint to revive the player with a continue ticket or with stones.
 * It then copies the server's counts of tickets, stones and free stones into the user data before
 * calling the listener's OnSuccess. Request keeps its fields in the inherited m_field so Retry
 * resends the same choice, and failures reach the listener through OnHiddenEnd with m_error_code.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStageContinue
//!
//! @brief  ステージのコンティニュー(復活の雫か聖石を使う)
//---------------------------------------------------------------------------------------------------------
public class AppRequestStageContinue : aeHttpResponseBase
{
	public interface ResponseStage {
		
		void OnError( string error );

		void OnSuccess();
	}
		
    private ResponseStage	m_reponse;
    public AppRequestStageContinue( ResponseStage response )
    {
        m_reponse = response;
    }

    public void Request( bool use_ticket )
    {
        m_field = new Dictionary<string,object>();
        // The choice goes out as 1 for the ticket and 0 otherwise, not as a boolean.
        m_field.Add( "use_ticket", use_ticket ? 1 : 0 );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "stage/continue", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //使った分の所持数を更新
        AppUser.GetUser().SetContinueTicket( (int)data["continue_ticket"] );
        AppUser.GetUser().SetStone( (int)data["stone"] );
        AppUser.GetUser().SetFreeStone( (int)data["free_stone"] );

        m_reponse.OnSuccess();
    }
    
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
        request.Create(this, "stage/continue", m_field );
    }

}

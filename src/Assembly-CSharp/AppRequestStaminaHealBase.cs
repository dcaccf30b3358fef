/*
 * Requests a full stamina heal from the game server and applies the reply to the local user.
 * Request posts to the subclass's API path with no fields through aeHttpRequestAuthBase, which
 * later calls OnSuccess with the reply JSON. OnSuccess copies stamina, recovery time, stones, free
 * stones and heal tickets into AppUserData, refreshes the header UI and only then tells the
 * Response. The Response's OnError is called only from OnHiddenEnd, with m_error_code, and Retry
 * posts again to the same path.
 */
using UnityEngine;
using aeJson;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStaminaHealBase
//!
//! @brief  スタミナ全回復(何を使うかは派生クラスのAPIで決まる)
//---------------------------------------------------------------------------------------------------------
public class AppRequestStaminaHealBase : aeHttpResponseBase
{
	public interface Response {
		
		void OnSuccess();

		void OnError( string error );
	}
		
    private Response	m_response;
    private string		m_api_path;
    /// <summary>
    /// Protected, so only subclasses construct it, each one fixing the API path.
    /// </summary>
    protected AppRequestStaminaHealBase( Response response, string api_path )
    {
        m_response = response;
        m_api_path = api_path;
    }

    public void Request()
    {
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, m_api_path, null );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //スタミナと使ったものの所持数を更新
        AppUserData user_data = AppUser.GetUser();
        user_data.SetCurrentStamina( (int)data["stamina_current"] );
        user_data.SetStaminaRecoveryTime( AppDateTime.DateParse( data["stamina_recovery_time"].ToString() ) );
        user_data.SetStone( (int)data["stone"] );
        user_data.SetFreeStone( (int)data["free_stone"] );
        user_data.SetHealTicket( (int)data["heal_ticket"] );
        AppHeaderUI.GetInstance().AppryPlayerData();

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
        // A new request object each time, because the earlier one was marked ended by its Finish.
        request.Create(this, m_api_path, null );
    }

}

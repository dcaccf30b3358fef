/*
 * Reports giving up a stage to "stage/giveup" with the reward id and skill use, then calls the
 * listener. Request keeps its fields in m_field so Retry resends them unchanged; failures reach
 * the listener through OnHiddenEnd with m_error_code.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStageGiveUp
//!
//! @brief  ステージ失敗(ギブアップ)
//---------------------------------------------------------------------------------------------------------
public class AppRequestStageGiveUp : aeHttpResponseBase
{
	public interface ResponseStage {
		
		void OnError( string error );

		void OnSuccess( AppUserStageGiveUp stage_data );
	}
		
    private ResponseStage	m_reponse;
    public AppRequestStageGiveUp( ResponseStage response )
    {
        m_reponse = response;
    }

    public void Request( int reward_id, aeJsonData skill_use )
    {
        m_field = new Dictionary<string,object>();
        m_field.Add( "reward_id", reward_id );
        m_field.Add( "skill_use", skill_use );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "stage/giveup", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        // The response body is not read: the listener gets a fresh AppUserStageGiveUp built
        // without it, and no user data is changed here.
        m_reponse.OnSuccess( new AppUserStageGiveUp() );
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
        request.Create(this, "stage/giveup", m_field );
    }

}

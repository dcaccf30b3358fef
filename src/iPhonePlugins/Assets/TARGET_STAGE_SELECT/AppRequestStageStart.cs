/*
 * Starts a stage by sending the area and stage ids to "stage/start", and on success wraps the
 * whole response in an AppUserStage for the listener. Request keeps its fields in m_field so Retry
 * resends the same ids; failures reach the listener through OnHiddenEnd with m_error_code.
 */
using UnityEngine;
using aeJson;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStageStart
//!
//! @brief  ステージ開始
//---------------------------------------------------------------------------------------------------------
public class AppRequestStageStart : aeHttpResponseBase
{
	public interface ResponseStage {
		
		void OnError( string error );

		void OnSuccess( AppUserStage stage_data );
	}
		
    private ResponseStage	m_reponse;
    public AppRequestStageStart( ResponseStage response )
    {
        m_reponse = response;
    }

    public void Request( int area_id, int stage_id )
    {
        m_field = new Dictionary<string,object>();
        m_field.Add( "area_id", area_id );
        m_field.Add( "stage_id", stage_id );

        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "stage/start", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //ウェーブ、敵、ドロップ品を受け取る(スタミナもここで更新)
        m_reponse.OnSuccess( new AppUserStage( data ) );
    }
    
    /// <summary>
    /// The base class handles the error; the listener is told only when OnHiddenEnd runs.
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
        request.Create(this, "stage/start", m_field );
    }

}

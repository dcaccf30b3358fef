/*
 * Fetches all areas and stages from the server with no request fields, registers the areas through
 * AppMaster.CreateArea and then notifies the listener; errors are passed on from OnHiddenEnd.
 */
using UnityEngine;
using aeJson;
using nortaRel;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStage
//!
//! @brief  ステージ情報
//---------------------------------------------------------------------------------------------------------
public class AppRequestStage : aeHttpResponseBase
{
	public interface ResponseStage {
		
		void OnError( string error );

		void OnSuccess();
	}
		
    private ResponseStage	m_reponse;
    public AppRequestStage( ResponseStage response )
    {
        m_reponse = response;
    }

    public void Request()
    {
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "stage/all", null );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //エリアとステージを登録
        AppMaster.CreateArea( data );

        m_reponse.OnSuccess();
    }
    
    public override void OnError(string error)
    {
        base.OnError(error);
    }
    
    protected override void OnHiddenEnd()
    {
        base.OnHiddenEnd();
        
        // The error callback receives the stored error code, not the string given to OnError.
        m_reponse.OnError( m_error_code );
    }
    
    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        // Like Request, this sends null fields, since this class never fills m_field.
        request.Create(this, "stage/all", null );
    }

}

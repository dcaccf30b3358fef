/*
 * Fetches the full present list from "present/reacquire" through one shared, lazily created
 * instance. It writes that list over the local save file, then runs the callback passed to
 * Request. Each Request replaces the stored callback and sends an empty field set, which Retry
 * reuses.
 */
using System.Collections.Generic;
using LitJson;
using aeJson;

public class AppRequestPresentReacquire : aeHttpResponseBase {

	static AppRequestPresentReacquire	m_instance	= null;

	static AppRequestPresentReacquire GetInstance(){
		if( m_instance == null ){
			m_instance	= new AppRequestPresentReacquire();
		}

		return m_instance;
	}

	private System.Action m_success_callback;

	public AppRequestPresentReacquire(){
	}

	public static void Request( System.Action callback ){
		AppRequestPresentReacquire	request	= GetInstance();
		
		request.m_success_callback	= callback;

		request.m_field	= new Dictionary<string, object>();

		aeHttpRequestAuthBase	send	= new aeHttpRequestAuthBase();
		send.Create( request, "present/reacquire", request.m_field );
	}
	
	public override void OnSuccess( aeJsonData json )
	{
		base.OnSuccess( json );

		// The file is replaced before the callback runs, so a callback that reads GetPresentList
		// sees the server's list.
		AppPresentDataList.ReacquirePresentList( json );
		
		if( m_success_callback != null ){
			m_success_callback();
		}
	}
	
	public override void OnError( string error ){
		base.OnError( error );
	}
	
	//リトライ処理
	protected  override void Retry() {
		base.Retry();
		
		aeHttpRequestAuthBase	send	= new aeHttpRequestAuthBase();
		send.Create( this, "present/reacquire", m_field );
	}
}

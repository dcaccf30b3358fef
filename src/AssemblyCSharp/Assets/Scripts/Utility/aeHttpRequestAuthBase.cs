/*
 * Sends one API call that needs an access token, as a state machine: Create queues the request,
 * and each Execution moves m_status from Start, through an optional token wait, to ApiWait and
 * End. A static owner field lets only one request fetch tokens at a time, and other requests
 * reaching Start wait until it clears. A token fetch first tries the refresh token; on any refresh
 * failure it blanks the stored tokens and falls back to the device ID. Every ending goes through
 * Finish and then exactly one receiver callback made through Callback.
 */
using System.Collections.Generic;

//====================================================================================
//
// 認証付きHTTPリクエスト.
// アクセストークンが無い(期限切れの)時は、先にリフレッシュトークンか端末IDで取り直してからAPIを送る.
// 結果は aeHttpResponseBase の OnSuccess / OnErrorHandle / OnError へ返す.
//
//====================================================================================

/////////////////////////////////////////////////////////////////////
// CLASS
/////////////////////////////////////////////////////////////////////
public class aeHttpRequestAuthBase : aeHttpRequestBase
{
    /////////////////////////////////////////////////////////////////////
    // CONST
    /////////////////////////////////////////////////////////////////////
    private enum eStatus
    {
        Start,
        AccessTokenWait,
        RefreshTokenWait,
        ApiWait,
        End,
    }

    /////////////////////////////////////////////////////////////////////
    // メンバー変数の宣言
    /////////////////////////////////////////////////////////////////////
    private aeHttpResponseBase m_receiver;
    private string m_api_path;
    private Dictionary<string, object> m_fields;
    private eStatus m_status;

    /// <summary>
    /// Set when a token post is sent and cleared when ApplyAuthInfo succeeds or the owner finishes;
    /// while it is set, requests in Start do nothing.
    /// </summary>
    private static aeHttpRequestAuthBase m_auth_request = null;     //!< トークンを取り直しているリクエスト

    /// <summary>@brief コンストラクタ.</summary>
    public aeHttpRequestAuthBase()
    {
        m_status = eStatus.Start;
    }

    // ============
    // @brief 作成(リクエストマネージャーに積む)
    // @param	receiver	結果を受け取るレスポンス
    // @param	api_path	APIのPATH(ゲームサーバURLからの相対)
    // @param	fields		送信するフィールド(null可)
    // ============
    public void Create( aeHttpResponseBase receiver, string api_path, Dictionary<string, object> fields )
    {
        m_receiver = receiver;
        m_api_path = api_path;
        m_fields = fields;
        m_status = eStatus.Start;

        // Regist defers the queueing when it is called inside a response callback.
        Regist();
    }

    // ============
    // @brief 実行処理
    // ============
    public override void Execution()
    {
        aeHttpRequestManager manager = aeHttpRequestManager.GetInstance();
        aeJson.aeJsonData data;

        switch( m_status ) {
        case eStatus.Start:
            // @note 他のリクエストがトークンを取り直している間は待つ
            if( m_auth_request != null ) {
                // The request stays in Start, so this check repeats on the next Execution.
                return;
            }
            // With a valid access token, authentication is skipped and the API is posted directly.
            if( manager.IsValidAuthAccessToken() ) {
                PostApi();
            } else if( !manager.HasRefreshTokenClear() && manager.IsValidAuthRefreshToken() ) {
                // The refresh path is taken only when the clear flag from an earlier failed
                // refresh is off and the refresh token is still valid.
                Dictionary<string, object> fields = new Dictionary<string, object>();
                fields.Add( "refresh_token", manager.GetAuthRefreshToken() );
                Post( aeHttpRequestManager.GetGameServerURL() + aeHttpRequestManager.GetAuthRefreshTokenPath(), fields );
                m_status = eStatus.RefreshTokenWait;
                // The lock is claimed as soon as the refresh post is sent.
                m_auth_request = this;
            } else {
                // Neither token is usable, so the request falls back to the device ID.
                PostAccessToken();
            }
            break;

        case eStatus.AccessTokenWait:
            // IsReceived has already finished the request and called back on any failure, so this
            // only returns.
            if( !IsReceived( out data ) ) {
                return;
            }
            // A success reply that lacks any of the three token fields ends the call with
            // OnErrorHandle(null); Finish also releases m_auth_request, because this request owns
            // it.
            if( !ApplyAuthInfo( data ) ) {
                Finish();
                Callback( () => m_receiver.OnErrorHandle( null ) );
                return;
            }
            // A fresh token pair exists again, so later expiries may try the refresh token first.
            manager.SetRefreshTokenClearFlag( false );
            PostApi();
            break;

        case eStatus.RefreshTokenWait:
            // Receive is used here instead of IsReceived, so a time-out, network error or parse
            // error falls back to the device ID instead of ending the call.
            eReceive receive = Receive( out data );
            if( receive == eReceive.Wait ) {
                return;
            }
            if( receive == eReceive.Success && IsResultSuccess( data ) && ApplyAuthInfo( data ) ) {
                PostApi();
            } else {
                // @note リフレッシュできなかったのでクリアして端末IDから取り直す
                manager.SetAuthInfo( string.Empty, string.Empty, 0 );
                manager.SetRefreshTokenClearFlag( true );
                PostAccessToken();
            }
            break;

        case eStatus.ApiWait:
            if( !IsReceived( out data ) ) {
                return;
            }
            // Finish runs before the callback, so the receiver sees this request already ended,
            // and any request it creates is deferred by Callback.
            Finish();
            Callback( () => m_receiver.OnSuccess( data ) );
            break;
        }
    }

    /// <summary>@brief 端末IDでアクセストークンを要求する.</summary>
    private void PostAccessToken()
    {
        Dictionary<string, object> fields = new Dictionary<string, object>();
        fields.Add( "uuid", aeDevice.GetInstance().GetUiid() );
        fields.Add( "version", AppVersionCheck.GetVersion() );
        // Sends the device ID and the app version; Execution then waits in AccessTokenWait.
        Post( aeHttpRequestManager.GetGameServerURL() + aeHttpRequestManager.GetAuthAccessTokenPath(), fields );
        m_status = eStatus.AccessTokenWait;
        // The device-ID path claims the lock too, so other requests wait here just as they do
        // during a refresh.
        m_auth_request = this;
    }

    // ============
    // @brief 受け取ったトークンをマネージャーに設定する
    // @param	data	access_token, refresh_token, expires_in を持つJSON
    // @return	論理値(trueの場合設定できた)
    // ============
    private bool ApplyAuthInfo( aeJson.aeJsonData data )
    {
        // All three fields are required; if one is missing, the manager's tokens and
        // m_auth_request are left unchanged.
        if( !data.IsExistProperty( "access_token" ) || !data.IsExistProperty( "refresh_token" ) || !data.IsExistProperty( "expires_in" ) ) {
            return false;
        }
        aeHttpRequestManager.GetInstance().SetAuthInfo( (string)data["access_token"], (string)data["refresh_token"], (int)data["expires_in"] );
        // Releases the waiting requests, which run the Start checks again against the new tokens.
        m_auth_request = null;
        return true;
    }

    /// <summary>@brief APIを送る.</summary>
    private void PostApi()
    {
        // The caller's fields are copied, so adding the token never changes the caller's
        // dictionary; an access_token field from the caller is overwritten.
        Dictionary<string, object> fields = ( m_fields != null ) ? new Dictionary<string, object>( m_fields ) : new Dictionary<string, object>();
        fields["access_token"] = aeHttpRequestManager.GetInstance().GetAuthAccessToken();
        Post( aeHttpRequestManager.GetGameServerURL() + m_api_path, fields );
        m_status = eStatus.ApiWait;
    }

    /// <summary>@brief 終了にする.</summary>
    private void Finish()
    {
        // The lock is released only if this request holds it, so finishing an ordinary API call
        // never frees another request's token fetch.
        if( m_auth_request == this ) {
            m_auth_request = null;
        }
        m_status = eStatus.End;
        // After this, IsEnd reports true for this request.
        End();
    }

    // ============
    // @brief 受信して成功か調べる. 失敗ならレスポンスへエラーを返して終了する
    // @param	data	受信したJSON
    // @return	論理値(trueの場合成功を受信)
    // ============
    private bool IsReceived( out aeJson.aeJsonData data )
    {
        eReceive receive = Receive( out data );
        // A copy is needed because a C# lambda cannot capture an out parameter, and the error
        // callback below needs the reply.
        aeJson.aeJsonData error_data = data;

        switch( receive ) {
        case eReceive.Wait:
            // Still waiting: no Finish and no callback; the caller returns and polls again on the
            // next Execution.
            return false;

        case eReceive.TimeOut:
            Finish();
            // Time-outs and network failures pass an aeHttpResult code name to OnError; parse
            // failures go to OnErrorHandle with no data.
            Callback( () => m_receiver.OnError( aeHttpResult.eCode.E3001.ToString() ) );
            return false;

        case eReceive.NetworkError:
            Finish();
            Callback( () => m_receiver.OnError( aeHttpResult.eCode.E3000.ToString() ) );
            return false;

        case eReceive.ParseError:
            Finish();
            Callback( () => m_receiver.OnErrorHandle( null ) );
            return false;
        }

        // A reply that parsed but has no success result_code goes to OnErrorHandle along with its
        // JSON.
        if( !IsResultSuccess( data ) ) {
            Finish();
            Callback( () => m_receiver.OnErrorHandle( error_data ) );
            return false;
        }
        return true;
    }

    /// <summary>@brief result_code が成功(S0000)か.</summary>
    private static bool IsResultSuccess( aeJson.aeJsonData data )
    {
        // A missing result_code counts as failure; ToString on the enum value gives its name,
        // "S0000".
        return data.IsExistProperty( "result_code" ) && (string)data["result_code"] == aeHttpResult.eCode.S0000.ToString();
    }
}

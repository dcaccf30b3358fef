/*
 * Base for queued HTTP requests. Subclasses call Regist to join aeHttpRequestManager, Post to send
 * a form through WWW, and then poll Receive from Execution until it stops returning Wait, calling
 * End when done. Two static fields handle re-entry: while Callback runs a response handler, Regist
 * parks new requests in m_pending_list, and the next IsEnd call on any request hands them to the
 * manager. Post and Receive also carry the manager's sustain headers out and back.
 */
using System.Collections.Generic;
using UnityEngine;

//====================================================================================
//
// HTTPリクエストBASE.
// aeHttpRequestManagerのキューに積まれ、毎フレームExecution()で進む.
//
//====================================================================================

/////////////////////////////////////////////////////////////////////
// CLASS
/////////////////////////////////////////////////////////////////////
public class aeHttpRequestBase
{
    /////////////////////////////////////////////////////////////////////
    // CONST
    /////////////////////////////////////////////////////////////////////
    protected enum eReceive
    {
        Wait,           //!< 通信中
        Success,        //!< JSONを受信した
        ParseError,     //!< JSONとして読めなかった
        NetworkError,   //!< 通信に失敗した
        TimeOut,        //!< 応答がなかった
    }

    /////////////////////////////////////////////////////////////////////
    // メンバー変数の宣言
    /////////////////////////////////////////////////////////////////////
    private WWW m_www;
    /// <summary>
    /// The real time of the last Post; Receive measures the time-out from it.
    /// </summary>
    private float m_start_time;
    private bool m_is_end;

    /// <summary>
    /// Static, so it is shared by every request, not kept per object.
    /// </summary>
    private static bool m_is_callback = false;                                                     //!< レスポンスのコールバック中
    private static List<aeHttpRequestBase> m_pending_list = new List<aeHttpRequestBase>();         //!< コールバック中に作られたリクエスト

    /// <summary>@brief コンストラクタ.</summary>
    public aeHttpRequestBase()
    {
        m_is_end = false;
    }

    // ============
    // @brief 実行処理(毎フレーム)
    // ============
    public virtual void Execution()
    {
    }

    // ============
    // @brief 終了したか
    // @return 論理値(trueの場合終了)
    // ============
    public bool IsEnd()
    {
        // @note マネージャーのキュー走査中に作られたリクエストは、走査が終わったここで積む
        if( m_pending_list.Count > 0 ) {
            // Copied and cleared before the adds, so each parked request is handed over only once.
            aeHttpRequestBase[] pending = m_pending_list.ToArray();
            m_pending_list.Clear();
            foreach( aeHttpRequestBase request in pending ) {
                aeHttpRequestManager.GetInstance().Add( request );
            }
        }

        return m_is_end;
    }

    // ============
    // @brief マネージャーへ登録
    // ============
    protected void Regist()
    {
        // Inside a response callback the request is parked here rather than added to the manager
        // at once.
        if( m_is_callback ) {
            m_pending_list.Add( this );
        } else {
            aeHttpRequestManager.GetInstance().Add( this );
        }
    }

    // ============
    // @brief 終了にする
    // ============
    protected void End()
    {
        m_is_end = true;
    }

    // ============
    // @brief POST送信
    // @param	url		送信先URL
    // @param	fields	フォームのフィールド(int、string、aeJsonDataなど)
    // ============
    protected void Post( string url, Dictionary<string, object> fields )
    {
        WWWForm form = new WWWForm();
        foreach( KeyValuePair<string, object> pair in fields ) {
            // Every value is turned into a string first; see ToFieldString for null, JSON and bool
            // values.
            form.AddField( pair.Key, ToFieldString( pair.Value ) );
        }

        // Starts from the form's own headers, and Content-Type is then forced to URL-encoded.
        Dictionary<string, string> headers = new Dictionary<string, string>( form.headers );
        headers["Content-Type"] = "application/x-www-form-urlencoded";
        foreach( KeyValuePair<string, string> pair in aeHttpRequestManager.GetInstance().GetSustainHeader() ) {
            // Only non-empty sustain headers are sent, and they replace form headers of the same
            // name.
            if( !string.IsNullOrEmpty( pair.Value ) ) {
                headers[pair.Key] = pair.Value;
            }
        }

        aeDebug.Log( "HTTP Request :" + url );
        m_www = new WWW( url, form.data, headers );
        // Taken right after the WWW is built, and the request is already running by then.
        m_start_time = Time.realtimeSinceStartup;
    }

    // ============
    // @brief 受信
    // @param	data	受信したJSON(受信できた時)
    // @return	受信状況
    // ============
    protected eReceive Receive( out aeJson.aeJsonData data )
    {
        data = null;

        if( !m_www.isDone ) {
            // Real time is used, so Time.timeScale has no effect on the time-out.
            return ( Time.realtimeSinceStartup - m_start_time > AppGlobal.TIME_OUT ) ? eReceive.TimeOut : eReceive.Wait;
        }

        // Response headers are copied back to the manager before the body is parsed, on error
        // responses as well.
        aeHttpRequestManager.GetInstance().CopySustainHeaderFrom( m_www.responseHeaders );

        string text = m_www.text;
        aeDebug.Log( "HTTP Response :" + m_www.url + " " + text );

        bool error = false;
        // An empty body leaves data null, which becomes ParseError below, or NetworkError when
        // there is an HTTP error.
        if( text.Length > 0 ) {
            data = aeJson.aeJsonMapper.UnSerialize( text, ref error );
        }

        // @note HTTPエラーでもエラー内容のJSONがあればそれを返す
        if( !string.IsNullOrEmpty( m_www.error ) ) {
            // On an HTTP error, a JSON body holding "result" is returned as Success, so the caller
            // gets the server's error JSON.
            if( data != null && data.IsExistProperty( "result" ) ) {
                return eReceive.Success;
            }
            aeDebug.Log( "HTTP Error :" + m_www.error );
            data = null;
            return eReceive.NetworkError;
        }

        // Either a parse error or no data gives ParseError, with data forced to null.
        if( error || data == null ) {
            data = null;
            return eReceive.ParseError;
        }
        return eReceive.Success;
    }

    // ============
    // @brief レスポンスのコールバックを呼ぶ
    // @param	callback	コールバック
    // ============
    protected static void Callback( System.Action callback )
    {
        bool is_callback = m_is_callback;
        // The old flag is saved and restored, so a nested Callback does not end deferral early,
        // and the finally resets it even if the handler throws.
        m_is_callback = true;
        try {
            callback();
        } finally {
            m_is_callback = is_callback;
        }
    }

    /// <summary>@brief フィールドの値を文字列にする.</summary>
    private static string ToFieldString( object value )
    {
        if( value == null ) {
            return string.Empty;
        }
        if( value is aeJson.aeJsonData ) {
            return ( (aeJson.aeJsonData)value ).Serialize();
        }
        // Tested before Convert.ToString, which would give "True": true becomes "1", and 1.5f
        // becomes "1.5" under the invariant culture whatever the device locale.
        if( value is bool ) {
            return ( (bool)value ) ? "1" : "0";
        }
        return System.Convert.ToString( value, System.Globalization.CultureInfo.InvariantCulture );
    }
}

/*
 * Keeps a queue of pending HTTP requests, a cookie header carried from response to request, and
 * auth token state, all on one static instance returned by GetInstance. A caller queues requests
 * with Add and calls Execution repeatedly, which runs every queued request and then drops finished
 * ones from the front. Response headers go through CopySustainHeaderFrom, and later requests read
 * the result from GetSustainHeader. SetAuthInfo stores the tokens together with the time they were
 * set, and the two validity checks measure elapsed time against that stamp.
 */
using System.Collections.Generic;

//====================================================================================
//
// HTTPリクエストMANAGER.
//
//====================================================================================

/////////////////////////////////////////////////////////////////////
// CLASS
/////////////////////////////////////////////////////////////////////
public class aeHttpRequestManager : aeBase
{
    /////////////////////////////////////////////////////////////////////
    // CONST
    /////////////////////////////////////////////////////////////////////
    public enum eConnectionType
    {
        /// <summary>
        /// Each value selects a base address in GetGameServerURL; Naka and Local both fall to the
        /// default local-network address.
        /// </summary>
        Naka    = 0,
        Soto    = 1,
        Stage   = 2,
        Release = 3,

        Local   = 4
    }

    /////////////////////////////////////////////////////////////////////
    // メンバー変数の宣言
    /////////////////////////////////////////////////////////////////////
    private Queue<aeHttpRequestBase> m_queue;

    /// <summary>
    /// After CopySustainHeaderFrom this holds only a "Cookie" entry. GetSustainHeader returns this
    /// same dictionary object, so callers see later changes.
    /// </summary>
    private Dictionary<string, string> m_sustain_header;

    private string m_auth_access_token;
    private string m_auth_refresh_token;

    /// <summary>
    /// Lifetime in seconds as passed to SetAuthInfo; both validity checks scale it.
    /// </summary>
    private int m_auth_expires_in;
    /// <summary>
    /// Local time set by SetAuthInfo; both validity checks measure elapsed time from here.
    /// </summary>
    private System.DateTime m_token_date;

    /// <summary>
    /// Only stored and returned here; callers set it and read it.
    /// </summary>
    private bool m_has_clear_refresh_token;

    /////////////////////////////////////////////////////////////////////
    // STATIC
    /////////////////////////////////////////////////////////////////////

    /// <summary>@brief インスタンスの取得.</summary>
    public static aeHttpRequestManager GetInstance()
    {
        return m_instance;
    }

    // ============
    // @brief 1.ゲームサーバURLの取得
    // @return 文字列(ゲームサーバURL)
    // ============
    public static string GetGameServerURL()
    {
        // A non-empty value in this environment variable overrides the connection type.
        string env_url = System.Environment.GetEnvironmentVariable( "WATERGIRL_SERVER_URL" );
        if( !string.IsNullOrEmpty( env_url ) ) return env_url;
        // Any value not matched by a case also falls to the default address.
        switch( m_connection_type ) {
        case eConnectionType.Soto:      return "https://soto-server.example/WaterGirl/Public/";
        case eConnectionType.Stage:     return "https://stage-server.example/WaterGirl/Public/";
        case eConnectionType.Release:   return "https://release-server.example/WaterGirl/Public/";
        case eConnectionType.Naka:
        case eConnectionType.Local:
        default:                        return "http://192.168.1.48/WaterGirl/Public/";
        }
    }

    // ============
    // @brief 2.接続形態の取得
    // @return 列挙子(接続形態)
    // ============
    public static eConnectionType GetConnectionType()
    {
        return m_connection_type;
    }

    // ============
    // @brief 3.Auth accesstokenPATHの取得
    // @return 文字列(Auth accesstokenPATH)
    // ============
    public static string GetAuthAccessTokenPath()
    {
        return "accesstoken";
    }

    // ============
    // @brief 4.Auth refreshtokenPATHの取得
    // @return 文字列(Auth refreshtokenPATH)
    // ============
    public static string GetAuthRefreshTokenPath()
    {
        return "refreshtoken";
    }

    // ============
    // @brief 1.インスタンス
    // ============
    private static aeHttpRequestManager m_instance = new aeHttpRequestManager();
    /// <summary>
    /// Static and initialised to Release; nothing in this class changes it.
    /// </summary>
    private static eConnectionType m_connection_type = eConnectionType.Release;

    /////////////////////////////////////////////////////////////////////
    //	2.関数名等
    /////////////////////////////////////////////////////////////////////
    /// <summary>@brief コンストラクタ.</summary>
    public aeHttpRequestManager()
    {
        m_sustain_header = new Dictionary<string, string>();

        m_auth_access_token = string.Empty;
        m_auth_refresh_token = string.Empty;
        m_auth_expires_in = 0;

        m_has_clear_refresh_token = false;
    }

    /// <summary>@brief 破棄処理.</summary>
	public override void Dispose()
    {
        Clear();
    }

    // ============
    // @brief 1.追加
    // @param	request		リクエスト(リクエスト)
    // @return	---
    // ============
    public void Add( aeHttpRequestBase request )
    {
        // The queue is created lazily because Clear sets it to null.
        if( m_queue == null ) {
            m_queue = new Queue<aeHttpRequestBase>();
        }

        m_queue.Enqueue( request );
    }

    // ============
    // @brief 2.クリア
    // ============
    public void Clear()
    {
        if( m_queue != null ) {
            m_queue.Clear();
            // Setting it to null means the next Add starts a fresh queue.
            m_queue = null;
        }
    }

    // ============
    // @brief 3.実行処理
    // ============
    public void Execution()
    {
        // Nothing is run when the queue is null or empty.
        if( m_queue == null || m_queue.Count <= 0 ) {
            return;
        }

        // Every queued request is executed on every call, finished or not.
        foreach( aeHttpRequestBase request in m_queue ) {
            request.Execution();
        }

        //終了したメッセージだけ消す
        while( true ) {
            // Requests are removed only from the front. A finished request behind an unfinished
            // one stays queued until every request ahead of it has ended.
            if( m_queue.Count <= 0 ) {
                break;
            }

            if( m_queue.Peek().IsEnd() ) {
                m_queue.Dequeue();
            } else {
                break;
            }
        }
    }

    // ============
    // @brief 1.指定したheaderからcookieを取得してセットする
    // @param	headers		ヘッダー(ヘッダー)
    // @return	---
    // ============
    public void CopySustainHeaderFrom( Dictionary<string, string> headers )
    {
        string cookie = string.Empty;
        string separator = string.Empty;

        foreach( KeyValuePair<string, string> pair in headers ) {
            // Keys are lowercased so that "Set-Cookie" and "set-cookie" both match.
            string key = pair.Key.ToLower();

            if( !key.Equals( "set-cookie" ) ) {
                continue;
            }

            //複数存在する可能性があるので分割しておく
            string[] cookies = pair.Value.Split( new string[]{"; "}, System.StringSplitOptions.None );
            // Example: "sid=abc; path=/; HttpOnly" yields "sid=abc". "path=/" is dropped by the
            // attribute check, and "HttpOnly" has no "=", so it splits into one part.
            foreach( string cookie_string in cookies ) {
                string[] splitted = cookie_string.Split( new string[]{"="}, System.StringSplitOptions.None );

                // Pieces without "=" are skipped, such as flags like "secure".
                if( splitted.Length < 2 ) {
                    continue;
                }

                //切り分け
                if( splitted[0].Equals( "expires" ) || splitted[0].Equals( "path" ) || splitted[0].Equals( "domain" ) ) {
                    // Attribute names are compared case-sensitively, so "Path=/" would be kept.
                    continue;
                }

                cookie += separator + cookie_string;
                separator = "; ";
            }
        }

        // Any earlier entries are discarded. If no set-cookie header is present, Cookie is set to
        // the empty string.
        m_sustain_header.Clear();
        m_sustain_header["Cookie"] = cookie;
    }

    // ============
    // @brief 2.sustainHeaderの取得
    // @return Dictionary(sustainHeader)
    // ============
    public Dictionary<string, string> GetSustainHeader()
    {
        return m_sustain_header;
    }

    // ============
    // @brief 1.Authパラメータの設定
    // @param	access_token		accesstoken(アクセスToken)
    // @param	expires_in		有効期限(秒)(有効期限(秒))
    // @return	---
    // ============
    public void SetAuthInfo(string access_token, string refresh_token, int expires_in)
    {
        m_auth_access_token = access_token;
        m_auth_refresh_token = refresh_token;
        m_auth_expires_in = expires_in;
        // Setting the tokens also restarts both validity windows.
        m_token_date = System.DateTime.Now;
    }

    // ============
    // @brief 2.AuthAccessTokenの取得
    // @return 文字列(AuthAccessToken)
    // ============
    public string GetAuthAccessToken()
    {
        return m_auth_access_token;
    }

    // ============
    // @brief 3.AuthAccessTokenが有効期限内かどうかの取得
    // @return bool(AuthAccessTokenは有効期限内)
    // ============
    public bool IsValidAuthAccessToken()
    {
        // An empty token is never valid, whatever the time.
        if( m_auth_access_token.Length <= 0 ) {
            return false;
        }

        var timeSpan = System.DateTime.Now - m_token_date;

        double totalSeconds = timeSpan.TotalSeconds;
        // A token counts as valid only up to 90% of its lifetime. With expires_in 3600 it is valid
        // for the first 3240 seconds. A negative elapsed time, from a clock moved back, also
        // returns false.
        if( totalSeconds >= 0.0 && totalSeconds <= (m_auth_expires_in * 0.9) ) {
            return true;
        }

        return false;
    }

    // ============
    // @brief 4.AuthRefreshTokenの取得
    // @return 文字列(AuthRefreshToken)
    // ============
    public string GetAuthRefreshToken()
    {
        return m_auth_refresh_token;
    }

    // ============
    // @brief 5.AuthRefreshTokenが有効期限内かどうかの取得
    // @return bool(AuthRefreshTokenは有効期限内)
    // ============
    public bool IsValidAuthRefreshToken()
    {
        if( m_auth_refresh_token.Length <= 0 ) {
            return false;
        }

        var timeSpan = System.DateTime.Now - m_token_date;

        double totalSeconds = timeSpan.TotalSeconds;
        // The refresh window is 1.8 times the lifetime, measured from the same stamp. With
        // expires_in 3600 it stays valid up to 6480 seconds, well past the access-token cut-off of
        // 3240.
        if( totalSeconds >= 0.0 && totalSeconds <= (m_auth_expires_in * 1.8) ) {
            return true;
        }

        return false;
    }

    // ============
    // @brief 6.AuthExpiresInの取得
    // @return 整数(AuthExpiresIn)
    // ============
    public int GetAuthExpiresIn()
    {
        return m_auth_expires_in;
    }

    // ============
    // @brief 8.リフレッシュトークンのクリアフラグの取得
    // @return 論理値(trueの場合クリア済み)
    // ============
    public bool HasRefreshTokenClear()
    {
        return m_has_clear_refresh_token;
    }

    // ============
    // @brief 9.リフレッシュトークンのクリアフラグのセット
    // @param	has_clear_refresh_token		クリアフラグ(trueの場合クリア済み)
    // ============
    public void SetRefreshTokenClearFlag( bool has_clear_refresh_token )
    {
        m_has_clear_refresh_token = has_clear_refresh_token;
    }
}

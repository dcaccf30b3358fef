using System;
using UnityEngine ;

/// <summary>
/// 実機の端末情報を扱うクラス.
/// 生成時に必要な情報を全て取得する.
/// </summary>
public class aeDevice : aeBase
{
	/// <summary>
	/// 端末種類.
	/// </summary>
	public enum eDeviceType
	{
		Etc,
		iOS,
		Android,
	}

	/// <summary>
	/// UIID(端末ごとの固有値).
	/// </summary>
	private string					m_uiid ;
	/// <summary>
	/// ICCID(SIMカードの固有値).
	/// </summary>
	private string					m_iccid ;
	/// <summary>
	/// IMSI(SIMカードの契約者情報).
	/// </summary>
	private string					m_imsi ;
	/// <summary>
	/// Android固有の端末ID.
	/// </summary>
	private string					m_android_id = "" ;
	/// <summary>
	/// WiFi接続に必要なMACアドレス.
	/// </summary>
	private string					m_mac_address = "" ;
	/// <summary>
	/// デバイストークン.
	/// </summary>
	private string					m_device_token ;
	/// <summary>
	/// Androidから実行させるインスタンス.
	/// </summary>
	private AndroidJavaObject		m_sns_instance ;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public aeDevice() : base()
	{
		//全情報取得.
		m_uiid	= aeNativeDevice.GetUiid();
		// Every identifier is read once here, and the getters return these cached values.
		m_iccid = aeNativeDevice.GetIccid();
		m_imsi	= aeNativeDevice.GetImsi();
		m_android_id	= aeNativeDevice.GetAndroidId() ;
		m_mac_address = aeNativeDevice.GetMacAddress();

		//Androidのみ取得するため、無かったら空文字が入る
		m_device_token = string.Empty ;
		// The Java calls throw off Android. The exception is swallowed, the token stays empty and
		// m_sns_instance may stay null.
		try
		{
			//Android用処理
			AndroidJavaClass amazondevicetokenclass = new AndroidJavaClass("com.melnovo.sns.AeAmazonSNS") ;
			m_sns_instance = amazondevicetokenclass.CallStatic<AndroidJavaObject>("getInstance") ;
			m_device_token	= m_sns_instance.Call<string>( "getDeviceToken" ) ;
		}catch{}
	}

	/// <summary>
	/// シングルトン.
	/// </summary>
	private static aeDevice			m_instance = new aeDevice() ;

	/// <summary>
	/// インスタンスの取得.
	/// </summary>
	public static aeDevice GetInstance()
	{
		// Always the instance built by the static initializer, which runs the constructor once.
		return m_instance ;
	}

	/// <summary>
	/// 解放処理.
	/// </summary>
	public override void Dispose()
	{
	}

	/// <summary>
	/// UIIDの取得.
	/// </summary>
	public string GetUiid()
	{
		return m_uiid ;
	}

	/// <summary>
	/// ICCIDの取得.
	/// </summary>
	public string GetIccid()
	{
		return m_iccid ;
	}

	/// <summary>
	/// IMSIの取得.
	/// </summary>
	public string GetImsi()
	{
		return m_imsi ;
	}

	/// <summary>
	/// ANDROID_IDの取得.
	/// </summary>
	public string GetAndroidId()
	{
		return m_android_id ;
	}

	/// <summary>
	/// MAC_ADDRESSの取得.
	/// </summary>
	public string GetMacAddress()
	{
		return m_mac_address ;
	}
	
	/// <summary>
	/// デバイストークンの取得.
	/// </summary>
	public string GetDeviceToken()
	{
		return m_device_token;
	}
	
	/// <summary>
	/// デバイストークンの再取得.
	/// </summary>
	public void GetDeviceTokenRetry()
	{
		//Android用処理
		if( m_sns_instance != null )
		{
			// The token is re-read only when the constructor obtained the Java instance.
			m_device_token	= m_sns_instance.Call<string>( "getDeviceToken" );
		}
	}
	
	public bool IsDeviceTokenActive()
	{
		// Only an empty token is treated as inactive.
		if( m_device_token == String.Empty )
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// デバイストークン作成.
	/// </summary>
	public void createDeviceToken()
	{
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer") ;
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity").Call<AndroidJavaObject>("getApplicationContext") ;
			
			//初回アクセス時
			if( m_sns_instance == null )
			{
				// Without the Java instance from the constructor, nothing is restarted and nothing
				// is logged.
				return ;
			}
			m_sns_instance.Call( "restart", "YOUR_SENDER_ID" ) ;
			
			aeDebug.Log( "!!!!!!!!!!!!!!!!!!!!!!!!!!!!! createToken success !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" ) ;
		}
		catch( AndroidJavaException _ex )
		{
			aeDebug.Log( "!!!!!!!!!!!!!!!!!!!!!!!!!!!!! createToken error !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!"+_ex ) ;
		}
	}

	/// <summary>
	/// 端末の種類を取得.
	/// </summary>
	public aeDevice.eDeviceType GetDeviceType()
	{
		// Returns Android on every platform.
		return eDeviceType.Android ;
	}
}

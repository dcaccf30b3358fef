/*
 * Holds app-wide constants and builds store, web and mail URLs; the mail methods return mailto
 * URIs with a percent-encoded subject and body.
 */
using UnityEngine;

public class AppGlobal : aeBase
{
	public const string APP_NAME = "com.melnovo.WaterGirl";
	public const int APPLE_ID = 0;
	public const float TIME_OUT = 20.0f;
	
	static string GetAppDownloadURLIOS()
	{
		return "https://itunes.apple.com/jp/app" + "/id" + APPLE_ID.ToString() + "?" + "l=ja&ls=1&mt=8";

	}

	static string GetAppDownloadURLANDROID()
	{
		return "https://play.google.com/store/apps/details?id=" + APP_NAME + "&hl=ja";
	}

	public static string GetAppDownloadURL()
	{
		var appdl_url = string.Empty;

		// Returns the Android store URL whatever the platform.
		appdl_url = GetAppDownloadURLANDROID();

		return appdl_url;
	}

	public static string GetContractURL()
	{
		return "https://downloads.example/Web/Agreement.html";
	}

	public static string GetBusinessURL()
	{
		return "https://downloads.example/Web/Trade.html";
	}

	public static string GetHomePageURL()
	{
		return "http://app.example/";
	}


	//-------- メール関連 --------------------------------------------------------------------------

	// お問い合わせ先Mailアドレスを取得
	public static string GetInquirtyMailAddress()
	{
		return "info@app.example";
	}

	// お問い合わせ時の文章を取得
	public static string GetInquiryText()
	{
		var contact_id = AppLocalUserData.GetContactID();

		var device_name = string.Empty;
		device_name = SystemInfo.deviceModel;

		var subject = System.Uri.EscapeDataString("ウォーターガールお問い合わせ");
		// Each text piece is percent-encoded on its own. %0D%0A, an already-encoded CR LF line
		// break, is joined in raw so it is not encoded twice. The body opens with two blank lines
		// for the user's message, followed by app version, contact ID, device model and OS.
		var body =  "%0D%0A%0D%0A" +
					System.Uri.EscapeDataString("-----これより下記は削除しないでください-----") + "%0D%0A" +
					System.Uri.EscapeDataString("アプリバージョン：" + AppVersionCheck.GetVersion()) + "%0D%0A" +
					System.Uri.EscapeDataString("お問い合わせID：" + contact_id) + "%0D%0A" +
					System.Uri.EscapeDataString("デバイス名：" + device_name) + "%0D%0A" +
					System.Uri.EscapeDataString("OSバージョン：" + SystemInfo.operatingSystem);

		return "mailto:" + GetInquirtyMailAddress() + "?subject=" + subject + "&body=" + body;
	}

	// 引き継ぎ時の文章を取得
	public static string GetTransferMailText(string transfer_id)
	{
		var subject = System.Uri.EscapeDataString("ウォーターガール引き継ぎID");
		var body =	System.Uri.EscapeDataString("ウォーターガールの引き継ぎに必要な情報を送信します。") + "%0D%0A" +
					"%0D%0A" +
					System.Uri.EscapeDataString("引き継ぎID") + "%0D%0A" +
					System.Uri.EscapeDataString(transfer_id) + "%0D%0A" +
					"%0D%0A" +
					System.Uri.EscapeDataString("※引き継ぎ元の端末にて引き継ぎがキャンセルされた場合") + "%0D%0A" +
					System.Uri.EscapeDataString("このIDは無効になります。");

		// No recipient is given, so the address is left for the user to fill in.
		return "mailto:?subject=" + subject + "&body=" + body;
	}
}

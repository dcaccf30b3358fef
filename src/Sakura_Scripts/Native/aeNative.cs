/*
 *  サクラ専用 aeNative
 *  Xcodeのlib「unityWebViewPlugin」をベースに独自のネイティブ制御を行う
 */

using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class aeNative : MonoBehaviour {

	#region PLUGIN_METHODS
	#if UNITY_IPHONE && !UNITY_EDITOR

	// WebView の描画領域設定
	[DllImport ("__Internal")]
	private static extern void UWV_SetFrame(int left, int top, int width, int height);

	// WebView の描画領域有効
	[DllImport ("__Internal")]
	private static extern void UWV_SetFrameEnable(int flag);

	// WebView の生成
	[DllImport ("__Internal")]
	private static extern int UWV_WebViewCréate();

	// WebView の削除
	[DllImport ("__Internal")]
	private static extern int UWV_WebViewDestroy();

	// WebView の背景色設定
	[DllImport ("__Internal")]
	private static extern void UWV_SetBackgroundColor(float r, float g, float b, float a);

	// WebView の背景色設定
	[DllImport ("__Internal")]
	private static extern void UWV_SetBackgroundTransparent(int flag);

	// WebView の背後のタッチイベント有効
	[DllImport ("__Internal")]
	private static extern void UWV_SetTouchBackEnable(int flag);

	// マルチタップ系の Alert 制御
	//    type = 0 DisableAlert
	//    type = 1 EnableDefaultAlert ※マルチタップ無視
	//    type = 2 EnableAlert (ibertalkのみ)
	//    type = 3 EnableCustomAlert
	//  ※Alert に付与する値（Cocoa にはハンドルなし）
	//    reserve1 {キャンセルだったときのコールバック呼び出し名 MonoはEventIDと呼んでいるもの}
	//    reserve2 {送信先ゲームオブジェクト名}
	//    appli　　{表示本文}
	[DllImport ("__Internal")]
	private static extern void UWV_DisplayMessage(int type, string reserve1, string reserve2, string appli);

	// UIWebView の非同期 JavaScript 呼出し
	[DllImport ("__Internal")]
	private static extern void UWV_ExecJavaScript(string js);

	// UIWebView に対する指定のURL スキームのリスト追加
	[DllImport ("__Internal")]
	private static extern void UWV_SetURLSchemeList(string list);

	// UIWebView の アプリ独自URLスキーム　コールバック呼出し（デフォルトのタイマーを使わない）
	//    scheme = "urlscheme://" などのプレフィックス
	//    json   = {"url":"urlscheme://....&...","url":"urlscheme://....&...",...}
	[DllImport ("__Internal")]
	private static extern int UWV_ConsumeUrlScheme( String scheme, String json );

	//    直後にローカルファイルなどURLを指定してアプリ終了
	[DllImport ("__Internal")]
	private static extern int UWV_SchemeOpenURL( String url, String scheme, String json );

	// UIWebView へのデータの送付
	//    type        {"UTF-8" など}
	//    data        {実データ}
	//    mime	      {"text/html" など}
	//    encoding    {"utf-8" など}
	//    base_url    {ベースURL}
	[DllImport("__Internal")]
	private static extern void UWV_LoadData( string type, string data, string mime, string encoding, string base_url );


	[DllImport ("__Internal")]
	private static extern int UWV_DeleteAllCookies();

	// SubView を手前に出してくる
	[DllImport ("__Internal")]
	private static extern int UWV_ShowForeground();

	// SubView を裏に置く
	[DllImport ("__Internal")]
	private static extern int UWV_ShowBackground();

	// マルチタップ系の Alert 制御（非対応）
	[DllImport ("__Internal")]
	private static extern void UWV_DisplayAuthentication(int type, string reserve1, string reserve2);


	[DllImport ("__Internal")]
	private static extern void UWV_RegisterNotification(int serialNo, String areaIdenfying, String charaIdentifying, String statusIdentifying, int events1, int events2, String eventsString,
														int selectType, String soundGroupId, String soundFileName, String md5Hash, int hours, int minute, String content, String message, int slotNum, int worldEnabled
														);
	[DllImport ("__Internal")]
	private static extern void UWV_UnregisterNotification(String slotKey);

	[DllImport ("__Internal")]
	private static extern String UWV_GetAndClearDeadNotification();

	[DllImport ("__Internal")]
	private static extern String UWV_GetDeviceToken();

	[DllImport ("__Internal")]
	private static extern int UWV_GetTimeZoneGMT();
	[DllImport ("__Internal")]
	private static extern String UWV_GetDeviceIdentity();

	[DllImport ("__Internal")]
	private static extern void UWV_UpdateApplicationBadge(int badgeNum);

	[DllImport ("__Internal")]
	private static extern void UWV_SetPause(int flag);

	[DllImport ("__Internal")]
	private static extern String UWV_GetRootViewController();

	#else

	// WebView の描画領域設定
	private static void UWV_SetFrame(int left, int top, int width, int height) {}

	// WebView の描画領域有効
	private static void UWV_SetFrameEnable(int flag) {}

	// WebView の生成
	private static int UWV_WebViewCréate() { return -1; }

	// WebView の削除
	private static int UWV_WebViewDestroy() { return -1; }

	// WebView の背景色設定
	private static void UWV_SetBackgroundColor(float r, float g, float b, float a) {}

	// WebView の背景色設定
	private static void UWV_SetBackgroundTransparent(int flag) {}

	// WebView の背後のタッチイベント有効
	private static void UWV_SetTouchBackEnable(int flag) {}

	// マルチタップ系の Alert 制御
	//    type = 0 DisableAlert
	//    type = 1 EnableDefaultAlert ※マルチタップ無視
	//    type = 2 EnableAlert (ibertalkのみ)
	//    type = 3 EnableCustomAlert
	//  ※Alert に付与する値（Cocoa にはハンドルなし）
	//    reserve1 {キャンセルだったときのコールバック呼び出し名 MonoはEventIDと呼んでいるもの}
	//    reserve2 {送信先ゲームオブジェクト名}
	//    appli　　{表示本文}
	private static void UWV_DisplayMessage(int type, string reserve1, string reserve2, string appli) {}

	// UIWebView の非同期 JavaScript 呼出し
	private static void UWV_ExecJavaScript(string js) {}

	// UIWebView に対する指定のURL スキームのリスト追加
	private static void UWV_SetURLSchemeList(string list) {}

	// UIWebView の アプリ独自URLスキーム　コールバック呼出し（デフォルトのタイマーを使わない）
	//    scheme = "urlscheme://" などのプレフィックス
	//    json   = {"url":"urlscheme://....&...","url":"urlscheme://....&...",...}
	private static int UWV_ConsumeUrlScheme( String scheme, String json ) { return -1; }

	//    直後にローカルファイルなどURLを指定してアプリ終了
	private static int UWV_SchemeOpenURL( String url, String scheme, String json ) { return 0; }

	// UIWebView へのデータの送付
	//    type        {"UTF-8" など}
	//    data        {実データ}
	//    mime	      {"text/html" など}
	//    encoding    {"utf-8" など}
	//    base_url    {ベースURL}
	private static void UWV_LoadData( string type, string data, string mime, string encoding, string base_url ) { }

	private static int UWV_DeleteAllCookies() { return -1; }

	// SubView を手前に出してくる
	private static int UWV_ShowForeground() { return -1; }

	// SubView を裏に置く
	private static int UWV_ShowBackground() { return -1; }

	// マルチタップ系の Alert 制御（非対応）
	private static void UWV_DisplayAuthentication(int type, string reserve1, string reserve2) { }


	private static void UWV_RegisterNotification(int serialNo, String areaIdenfying, String charaIdentifying, String statusIdentifying, int events1, int events2, String eventsString,
												 int selectType, String soundGroupId, String soundFileName, String md5Hash, int hours, int minute, String content, String message, int slotNum, int worldEnabled) { }
	
	private static void UWV_UnregisterNotification(String slotKey) {}

	private static String UWV_GetAndClearDeadNotification() { return ""; }
	
	private static String UWV_GetDeviceToken() { return ""; }
	
	private static int UWV_GetTimeZoneGMT() { return 9; }
	private static String UWV_GetDeviceIdentity() { return "none"; }
	
	private static void UWV_UpdateApplicationBadge(int badgeNum) {}

	private static void UWV_SetPause(int flag) {}

	private static String UWV_GetRootViewController() { return ""; }

	#endif
	#endregion
}

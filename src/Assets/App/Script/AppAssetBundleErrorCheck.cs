/*
 * Shows one download-error popup at a time, with text chosen by error type. The first button
 * retries DownloadAssetBundle with the id, URL, version, prefab setting and callback stored in the
 * error data. The second resets requests and moves to the title scene, falling back to a
 * registered callback when that move does not happen. On TitleScene the second button gets the
 * Close type instead of Title, but runs the same delegate.
 */
using UnityEngine;

public class AppAssetBundleErrorCheck {

	private const string TITLE = "ダウンロードエラー";
	private const string NO_NETWORK_TEXT = "通信できませんでした。\n\n通信環境の良い場所で、再度通信を行って下さい。";
	private const string TIME_OUT_TEXT = "通信がタイムアウトしました。\n\n通信環境の良い場所で、再度通信を行って下さい。";
	private const string NOT_FOUND_TEXT = "ファイルが見つかりませんでした。\n\n";
	private const string OTHER_TEXT = "ダウンロードに失敗しました。\n\n";

	/// <summary>
	/// Blocks stacking popups. It is cleared only inside a button's hide handler.
	/// </summary>
	private static bool m_is_show = false;
	private static System.Action m_title_callback;
	
	public static void ShowPopup(AppAssetBundleLoader.AssetBundleErrorData data)
	{
		if(m_is_show)
		{ return; }

		m_is_show = true;

		AppPopUpWindow window = new AppPopUpWindow();
		
		window.SetTitleText(TITLE);
		window.SetMainText(GetErrorText(data));
		
		// The type, colour and delegate arrays are matched by index. The first button is a red
		// Confirmation that retries, and the second is blue.
		window.SetButtonCount(2);
		
		//タイトルに戻るのは設定しない.
		if(aeUnityEngine.aeApplication.GetLoadedLevelName() == "TitleScene")
		{
			window.SetButtonType (
				new AppPopUpWindow.eButtonType [] {
					AppPopUpWindow.eButtonType.Confirmation,
					AppPopUpWindow.eButtonType.Close,
				}
			);
		}
		else
		{
			window.SetButtonType (
				new AppPopUpWindow.eButtonType [] {
					AppPopUpWindow.eButtonType.Confirmation,
					AppPopUpWindow.eButtonType.Title,
				}
			);
		}
		
		window.SetButtonCollor (
			new AppPopUpWindow.eButtonCollor [] {
				AppPopUpWindow.eButtonCollor.Red,
				AppPopUpWindow.eButtonCollor.Blue,
			}
		);
		
		window.SetButtonDelegate (
			new AppPopUpWindow.OnButtonDownDelegate [] {
				(AppPopUpWindow window1, aeUIButtonComponent button) => {
					window1.Hidden((AppPopUpWindow hidden_window) => {
						hidden_window.Dispose();
						m_is_show = false;
						// The flag is cleared before retrying, so a new failure from the retry can
						// open a fresh popup.
						AppAssetBundleLoader.DownloadAssetBundle(data.ID, data.URL, data.VERSION,data.PREFAB_SETTING, data.CALLBACK);
					});
				},
				(AppPopUpWindow window1, aeUIButtonComponent button) => {
					window1.Hidden((AppPopUpWindow hidden_window) => {
						AppAssetBundleManager.ResetRequest();
						// The title callback runs only when MoveToTitleScene returns false.
						if(!aeSceneManager.GetInstance().MoveToTitleScene() && m_title_callback != null)
						{ m_title_callback(); }
						m_is_show = false;
						hidden_window.Dispose();
					});
				},
			}
			);
		window.Create(true);
	}

	public static void SetTitleCallback(System.Action callback)
	{
		m_title_callback = callback;
	}

	private static string GetErrorText(AppAssetBundleLoader.AssetBundleErrorData data)
	{
		switch (data.TYPE) {
		case AppAssetBundleLoader.eDownloadErrorType.NotReachable:
			return NO_NETWORK_TEXT;
		case AppAssetBundleLoader.eDownloadErrorType.TimeOut:
			return TIME_OUT_TEXT;
		case AppAssetBundleLoader.eDownloadErrorType.NotFound:
			return NOT_FOUND_TEXT + data.FILE_NAME;
		case AppAssetBundleLoader.eDownloadErrorType.Other:
			return OTHER_TEXT + data.FILE_NAME;
		}
		
		// Any type not listed falls back to the no-network text. NotFound and Other append the
		// file name.
		return NO_NETWORK_TEXT;
	}
}

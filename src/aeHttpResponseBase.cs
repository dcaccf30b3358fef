/*
 * Base class for response handling. OnSuccess records the server time and the master-update
 * interval when they are present. OnErrorHandle reads an error JSON object into a code, display
 * text, transfer ID and owned item IDs, then calls OnError. OnError builds a popup whose text,
 * title and buttons depend on the code and on whether the title scene is loaded. The button
 * handlers hide and dispose the window, then retry, return to title, open the update URL or resend
 * a gallery unlock. Subclasses plug in through Retry and OnHiddenEnd. The error popup is held in
 * one static field that all instances share.
 */
using System.Collections.Generic;
using System;

using aeUnityEngine;

/// <summary>@brief HTTPレスポンスBase.</summary>
public class aeHttpResponseBase
{
    #region ERROR_STRING
    private const string ERROR_WINDOW_TITLE 				= "エラー";
    private const string MAINTENANCE_WINDOW_TITLE 			= "メンテナンス中";
	private const string MAINTENANCE_INFOMATION_WINDOW_TITLE= "メンテナンス情報";
	private const string UP_DATE_TITLE 						= "お知らせ";
    private const string PURCHASED_GALLERY_ITEM_REQUESTED_TITLE = "購入の確認";
    
    /// <summary>
    /// The template is nothing but the placeholder. Replacing it therefore gives exactly the
    /// server-sent text, as in the E1004 title-scene branch.
    /// </summary>
    private const string MAINTENANCE_MAIN_TEXT				= "$text$";
    /// <summary>
    /// Used for codes missing from the table below. "E5000", for example, would show this text with
    /// "(E5000)" in place of $resltcode$.
    /// </summary>
    private const string UN_KNOWN_ERROR_MAINTEXT				= "不明なエラーが発生しました。\n($resltcode$)\n";
    
    /// <summary>
    /// On the title scene OnError strips this sentence from system-error messages, because the
    /// button there only closes the popup and no move happens.
    /// </summary>
    public	const string	EXCLUDE_ON_TITLESCENE_STRING	= "\nタイトルへ戻ります。";

    /// <summary>
    /// Lookup from code to message. E0059 and E9999 have no entry: E9999 falls to the unknown-error
    /// text, and E0059 returns before any text is used. CreateDeviceTokenErrorWindow indexes E3002
    /// directly.
    /// </summary>
    private static readonly Dictionary<string, string> ERROR_WINDOW_MAINTEXT = new Dictionary<string, string>{
		{ "E0000" , "システムエラーが発生しました。\n(E0000)\n\nタイトルへ戻ります。" },
        { "E0001" , "システムエラーが発生しました。\n(E0001)\n\nタイトルへ戻ります。" },
        { "E0002" , "システムエラーが発生しました。\n(E0002)\n\nタイトルへ戻ります。" },
        { "E0003" , "システムエラーが発生しました。\n(E0003)\n\nタイトルへ戻ります。" },
        { "E0004" , "システムエラーが発生しました。\n(E0004)\n\nタイトルへ戻ります。" },
        { "E0005" , "システムエラーが発生しました。\n(E0005)\n\nタイトルへ戻ります。" },
        { "E0006" , "システムエラーが発生しました。\n(E0006)\n\nタイトルへ戻ります。" },
        { "E0007" , "システムエラーが発生しました。\n(E0007)\n\nタイトルへ戻ります。" },
        { "E0008" , "システムエラーが発生しました。\n(E0008)\n\nタイトルへ戻ります。" },
        { "E0009" , "システムエラーが発生しました。\n(E0009)\n\nタイトルへ戻ります。" },
        { "E0010" , "システムエラーが発生しました。\n(E0010)\n\nタイトルへ戻ります。" },
        { "E0011" , "システムエラーが発生しました。\n(E0011)\n\nタイトルへ戻ります。" },
        { "E0012" , "システムエラーが発生しました。\n(E0012)\n\nタイトルへ戻ります。" },
        { "E0013" , "システムエラーが発生しました。\n(E0013)\n\nタイトルへ戻ります。" },
        { "E0014" , "システムエラーが発生しました。\n(E0014)\n\nタイトルへ戻ります。" },
        { "E0015" , "システムエラーが発生しました。\n(E0015)\n\nタイトルへ戻ります。" },
        { "E0016" , "システムエラーが発生しました。\n(E0016)\n\nタイトルへ戻ります。" },
        { "E0017" , "システムエラーが発生しました。\n(E0017)\n\nタイトルへ戻ります。" },
        { "E0018" , "システムエラーが発生しました。\n(E0018)\n\nタイトルへ戻ります。" },
        { "E0019" , "システムエラーが発生しました。\n(E0019)\n\nタイトルへ戻ります。" },
        { "E0020" , "システムエラーが発生しました。\n(E0020)\n\nタイトルへ戻ります。" },
        { "E0021" , "システムエラーが発生しました。\n(E0021)\n\nタイトルへ戻ります。" },
        { "E0022" , "システムエラーが発生しました。\n(E0022)\n\nタイトルへ戻ります。" },
        { "E0023" , "システムエラーが発生しました。\n(E0023)\n\nタイトルへ戻ります。" },
        { "E0024" , "システムエラーが発生しました。\n(E0024)\n\nタイトルへ戻ります。" },
        { "E0025" , "システムエラーが発生しました。\n(E0025)\n\nタイトルへ戻ります。" },
        { "E0026" , "システムエラーが発生しました。\n(E0026)\n\nタイトルへ戻ります。" },
        { "E0027" , "システムエラーが発生しました。\n(E0027)\n\nタイトルへ戻ります。" },
        { "E0028" , "システムエラーが発生しました。\n(E0028)\n\nタイトルへ戻ります。" },
        { "E0029" , "システムエラーが発生しました。\n(E0029)\n\nタイトルへ戻ります。" },
        { "E0030" , "システムエラーが発生しました。\n(E0030)\n\nタイトルへ戻ります。" },
        { "E0031" , "システムエラーが発生しました。\n(E0031)\n\nタイトルへ戻ります。" },
        { "E0032" , "システムエラーが発生しました。\n(E0032)\n\nタイトルへ戻ります。" },
        { "E0033" , "システムエラーが発生しました。\n(E0033)\n\nタイトルへ戻ります。" },
        { "E0034" , "システムエラーが発生しました。\n(E0034)\n\nタイトルへ戻ります。" },
        { "E0035" , "システムエラーが発生しました。\n(E0035)\n\nタイトルへ戻ります。" },
        { "E0036" , "システムエラーが発生しました。\n(E0036)\n\nタイトルへ戻ります。" },
        { "E0037" , "システムエラーが発生しました。\n(E0037)\n\nタイトルへ戻ります。" },
        { "E0038" , "システムエラーが発生しました。\n(E0038)\n\nタイトルへ戻ります。" },
        { "E0039" , "システムエラーが発生しました。\n(E0039)\n\nタイトルへ戻ります。" },
        { "E0040" , "システムエラーが発生しました。\n(E0040)\n\nタイトルへ戻ります。" },
        { "E0041" , "この特典コードは一致しません。" },
        { "E0042" , "この特典コードは現在受け取ることが出来ません。" },
        { "E0043" , "この特典コードは現在受け取ることが出来ません。\n(E0043)" },
        { "E0044" , "この特典コードは既に使用されています。" },
        { "E0045" , "この特典コードは現在受け取ることが出来ません。\n(E0045)" },
        { "E0046" , "システムエラーが発生しました。\n(E0046)\n\nタイトルへ戻ります。" },
        { "E0047" , "システムエラーが発生しました。\n(E0047)\n\nタイトルへ戻ります。" },
        { "E0048" , "システムエラーが発生しました。\n(E0048)\n\nタイトルへ戻ります。" },
		{ "E0049" , "システムエラーが発生しました。\n(E0049)\n\nタイトルへ戻ります。" },
		{ "E0050" , "システムエラーが発生しました。\n(E0050)\n\nタイトルへ戻ります。" },
		{ "E0051" , "システムエラーが発生しました。\n(E0051)\n\nタイトルへ戻ります。" },
		{ "E0052" , "システムエラーが発生しました。\n(E0052)\n\nタイトルへ戻ります。" },
        { "E0053" , "システムエラーが発生しました。\n(E0053)\n\nタイトルへ戻ります。" },
        
        { "E0060" , "システムエラーが発生しました。\n(E0060)" },
        { "E0061" , "この引き継ぎIDは一致しません。" },
        { "E0062" , "システムエラーが発生しました。\n(E0062)" },
        { "E0063" , "この引き継ぎIDはキャンセルされています。" },
        { "E0064" , "この引き継ぎIDは既に使用されております。" },
        { "E0065" , "システムエラーが発生しました。\n(E0065)" },
        { "E0066" , "システムエラーが発生しました。\n(E0066)" },

        { "E0067" , "このガチャは期間外です。"},

		{ "E0068" , "システムエラーが発生しました。\n(E0068)\n\nタイトルへ戻ります。" },
		{ "E0069" , "システムエラーが発生しました。\n(E0069)\n\nタイトルへ戻ります。" },
		{ "E0070" , "システムエラーが発生しました。\n(E0070)\n\nタイトルへ戻ります。" },
		{ "E0071" , "システムエラーが発生しました。\n(E0071)\n\nタイトルへ戻ります。" },
		{ "E0072" , "システムエラーが発生しました。\n(E0072)\n\nタイトルへ戻ります。" },
		{ "E0073" , "システムエラーが発生しました。\n(E0073)\n\nタイトルへ戻ります。" },
        { "E0074" , "このセットに含まれる\n下記のアイテムは\n既に取得しています。\n\n$item$\n\n本当に購入しますか？\n" },
		{ "E0075" , "システムエラーが発生しました。\n(E0075)\n\nタイトルへ戻ります。" },
		{ "E0076" , "システムエラーが発生しました。\n(E0076)\n\nタイトルへ戻ります。" },
        { "E0077" , "システムエラーが発生しました。\n(E0077)\n\nタイトルへ戻ります。" },
        
        { "E1001" , "システムエラーが発生しました。\n(E1001)\n\nタイトルへ戻ります。" },
        { "E1002" , "システムエラーが発生しました。\n(E1002)\n\nタイトルへ戻ります。" },
        { "E1003" , "システムエラーが発生しました。\n(E1003)\n\nタイトルへ戻ります。" },
        { "E1004" , "ただ今メンテナンス中です。\nタイトルへ戻ります。" },
        { "E1005" , "新しいバージョンに\nアップデートお願い致します。" },
        { "E1006" , "リトライエラーが発生しました。\n(E1006)\nリトライを行いますか？" },
		{ "E1007" , "システムエラーが発生しました。\n(E1007)\n\nタイトルへ戻ります。" },

		{ "E2000" , "システムエラーが発生しました。\n(E2000)\n\nタイトルへ戻ります。" },
        { "E3000" , "通信エラーが発生しました。\n(E3000)\n\nリトライします。" },
        { "E3001" , "応答がありませんでした。\n(E3001)\n\n再度通信を行いますか？" },
		{ "E3002" , "通信エラーが発生しました。\n(E3002)\n\nリトライします。" },
    };
    #endregion//ERROR_STRING

    protected Dictionary<string,object> m_field;//!< onEndに投げるフィールド

    /// <summary>
    /// Set on every OnError call to the code being shown.
    /// </summary>
    protected string m_error_code;//!< エラーコード
    /// <summary>
    /// Filled by OnErrorHandle only when "result" is an object. In OnError it is used only for
    /// E1004 on the title scene.
    /// </summary>
    protected string m_error_text;//!< エラーテキスト
    /// <summary>
    /// Set from "takeover_id" and passed to the transfer window for E0059.
    /// </summary>
    protected string m_transfer_id;//!< 引き継ぎID

    /// <summary>
    /// Static, so every response instance shares one error popup. A new error disposes the previous
    /// window before building its own.
    /// </summary>
    private static AppPopUpWindow     m_popup;
    private AppTransferOutputWindow m_transfer_out_put_popup;

    /// <summary>
    /// Filled only for E0074 by OnErrorHandle; OnError reads it and resets it to null.
    /// </summary>
    private int[] m_owned_id = null;

    /// <summary>@brief コンストラクタ.</summary>
    public aeHttpResponseBase()
    {
    }

    // ============
    // @brief 成功時のコールバック
    // @param	data	レスポンスデータ
    // ============
    public virtual void OnSuccess(aeJson.aeJsonData data)
    {
        // @note 通信時間取得
        if( data.IsExistProperty("server_time") ) {
            // Both values are optional and applied only when present. The same time string goes
            // first to the date-change check and then to the master config.
            AppDateChangeCheck.CheckCurrentServerTime((string)data["server_time"]);
            AppMasterConfig.SetServerTime((string)data["server_time"]);
        }

        // @note マスター強制更新時間テーブル
        if (data.IsExistProperty("master_interval")) {
            // @note update http get of request on master data. 
            AppMasterDataUpdateHelper.SetUpdateIntervalMinute((int)data["master_interval"]);
        }
    }

    // ============
    // @brief エラー時のコールバック
    // @param	error	エラーデータ
    // ============
    public virtual void OnError(string error)
    {
        aeDebug.Log("Error Response :" + error);
        m_error_code = error;
        
        // Every panel already under the popup handle is deactivated, so earlier popups don't stay
        // visible behind the new one.
        foreach ( UnityEngine.GameObject panel in aeLayerManager.GetChildObejctsOfPanel ( AppPopUpWindow.GetHandleID () ) )
            panel.SetActive ( false );
        
        // Either branch ends with a fresh window. The old one is disposed first when it exists.
        if(m_popup == null) {
            m_popup = new AppPopUpWindow();
        } else {
            m_popup.Dispose();
            m_popup = new AppPopUpWindow();
        }
        
        // The table text is used when the code is known; otherwise the unknown-error text with the
        // code inserted.
        string mainTxt = ERROR_WINDOW_MAINTEXT.ContainsKey ( error )
        	? ERROR_WINDOW_MAINTEXT[ error ]
        	: UN_KNOWN_ERROR_MAINTEXT.Replace ( "$resltcode$", m_error_code );
        
        string titleTxt = ERROR_WINDOW_TITLE;
        
        // The case order has no effect on behaviour: C# picks the matching label wherever it sits,
        // and default catches only unlisted codes.
        switch ( error ) {
        	case "E0000":
        	case "E0001":
        	case "E0002":
        	case "E0003":
        	case "E0004":
        	case "E0005":
        	case "E0006":
        	case "E0007":
        	case "E0008":
        	case "E0009":
        	case "E0010":
        	case "E0011":
        	case "E0012":
        	case "E0013":
        	case "E0014":
			case "E0015":
			case "E0016":
			case "E0017":
			case "E0018":
			case "E0019":
			case "E0020":
			case "E0021":
			case "E0022":
			case "E0023":
			case "E0024":
			case "E0025":
			case "E0026":
			case "E0027":
			case "E0028":
			case "E0029":
        	case "E0030":
        	case "E0031":
        	case "E0032":
        	case "E0033":
        	case "E0034":
        	case "E0035":
        	case "E0036":
        	case "E0037":
        	case "E0038":
        	case "E0039":
        	case "E0040":
        	case "E0046":
        	case "E0047":
        	case "E0048":
        	case "E0049":
        	case "E0050":
        	case "E0051":
        	case "E0052":
        	case "E0053":
        	case "E0068":
			case "E0069":
			case "E0070":
			case "E0071":
			case "E0072":
			case "E0073":
			case "E0075":
			case "E0076":
			case "E0077":
			case "E1001":
			case "E1002":
			case "E1003":
			case "E1007":
			case "E2000":
        		// System errors get one red confirm button. On the title scene the return-to-title
        		// sentence is removed and the button only hides the popup. In other scenes the
        		// button moves to the title scene.
        		m_popup.SetButtonCount(1);
        		if( aeApplication.GetLoadedLevelName() == "TitleScene" ) {
        			if(mainTxt.Contains(EXCLUDE_ON_TITLESCENE_STRING))
        			{
            			mainTxt	= mainTxt.Replace(EXCLUDE_ON_TITLESCENE_STRING,string.Empty);
        			}
        			m_popup.SetButtonDelegate( Hidden );
        		} else {
        			m_popup.SetButtonDelegate( OnTitle );
        		}
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation );
            	m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
            	break;
            	
            // E1004 (maintenance): on the title scene the title and body come from the server text
            // and the button only hides. Elsewhere the table text stays, with the maintenance
            // title, and the button returns to title.
            case "E1004":
        		m_popup.SetButtonCount(1);
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation );
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
        		if( aeApplication.GetLoadedLevelName() == "TitleScene" ) {
        			m_popup.SetButtonDelegate( Hidden );
			        titleTxt	= MAINTENANCE_INFOMATION_WINDOW_TITLE;
			        mainTxt		= MAINTENANCE_MAIN_TEXT.Replace( MAINTENANCE_MAIN_TEXT, m_error_text );
        		} else {
        			m_popup.SetButtonDelegate( OnTitle );
			        titleTxt	= MAINTENANCE_WINDOW_TITLE;
        		}
            	break;
            	
        	// E1006 shows Yes to retry and No to just close.
        	case "E1006":
        		m_popup.SetButtonCount(2);
        		m_popup.SetButtonDelegate( OnRetry, Hidden );
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Yes, AppPopUpWindow.eButtonType.No );
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red, AppPopUpWindow.eButtonCollor.Blue );
            	break;
            	
        	// Reached by codes with no case of their own, such as E0041–E0045, E0061, E0067, E3002
        	// and unknown codes. The single button only closes the popup.
        	default:
        		m_popup.SetButtonCount(1);
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation );
        		m_popup.SetButtonDelegate( Hidden );
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
            	break;
            	
            // @note   「E0063」この引き継ぎIDはキャンセルされています。.
            case "E0063":
        		m_popup.SetButtonCount(1);
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation );
        		m_popup.SetButtonDelegate( Hidden );
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
	            // The stored transfer ID is deleted because the server reports it as cancelled.
	            AppTransferID.Delete ();
            	break;
            	
            case "E1005":
        		m_popup.SetButtonCount(1);
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation );
        		// OnAppUpDate opens the download URL without hiding the window, so this popup
        		// stays on screen.
        		m_popup.SetButtonDelegate( OnAppUpDate );
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
		        titleTxt	= UP_DATE_TITLE;
            	break;

            // E9999 is what OnErrorHandle produces for malformed error data; it shares the single
            // retry button of E3000.
            case "E9999":
            case "E3000":
                m_popup.SetButtonCount(1);
            	m_popup.SetButtonDelegate( OnRetry );
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation);
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
            	break;

            // On the title scene only retry is offered, with the default button type. Elsewhere
            // the user picks retry or a return to title.
            case "E3001":
                if( aeApplication.GetLoadedLevelName() == "TitleScene" ) {
                    m_popup.SetButtonCount(1);
                    m_popup.SetButtonDelegate( OnRetry );
					m_popup.SetButtonType( default( AppPopUpWindow.eButtonType ) );
	            	m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
                } else {
                    m_popup.SetButtonCount(2);
                    m_popup.SetButtonDelegate( OnRetry, OnTitle );
					m_popup.SetButtonType( AppPopUpWindow.eButtonType.Yes, AppPopUpWindow.eButtonType.Title );
	            	m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red, AppPopUpWindow.eButtonCollor.Blue );
                }
                break;

            // A separate transfer window is shown instead. The early return skips setting text and
            // Create, so the m_popup built above is never displayed.
            case "E0059":
                m_transfer_out_put_popup = new AppTransferOutputWindow();
                m_transfer_out_put_popup.Create( m_transfer_id, OnTransferCancelSuccess, OnHiddenEnd );
                m_transfer_out_put_popup.Show();
                return;

            // One line "【type name】item name" is built for each owned ID found in the master item
            // list; IDs not found add nothing. For IDs [3, 7] where only 3 exists, the list has
            // one line.
            case "E0074":
                string tmp = string.Empty;    //文字列
                if( m_owned_id != null ) {
                    AppGCVMasterItem[] item_array = (AppGCVMasterData.GetInstance()).GetItemList();
                    for( int i = 0;i < m_owned_id.Length;++i ) {
                        int item_id = m_owned_id[i];
                        AppGCVMasterItem item = Array.Find ( item_array, serch => serch.GetItemID() == item_id );
                        if( item != null ) {
                            tmp += "【" + AppGCVConst.GetItemTypeName( item.GetItemType() ) + "】" + item.GetName() + "\n";
                        }
                    }
                 
                    // Reset so that a later E0074 without IDs shows an empty list rather than
                    // stale items.
                    m_owned_id = null;
                }
                
        		m_popup.SetButtonCount(2);
        		// The order matches the button types below: the first button, No, closes the
        		// popup, and the second, Yes, confirms the purchase.
        		m_popup.SetButtonDelegate( Hidden, OnPurchasedGalleryItemRequestOk );
	            m_popup.SetWindowSize( AppPopUpWindow.eWindowSize.L );
				m_popup.SetButtonType( AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes );
	            m_popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red );
                
                mainTxt = mainTxt.Replace ( "$item$", tmp );
		        titleTxt = PURCHASED_GALLERY_ITEM_REQUESTED_TITLE;
                break;
        }
        
		// Text is applied after the switch because several cases replace the title or body first.
		m_popup.SetTitleText( titleTxt );
		m_popup.SetMainText( mainTxt );

        // @note ポップアップ表示
        m_popup.Create ( true );
    }

    // ============
    // @brief リトライ
    // ============
    protected virtual void Retry()
    {
        // 各サブクラスでRetry()をオーバーライドしてください！！！
    }

    /// <summary>@brief リトライボタンを実行.</summary>
    private void OnRetry( AppPopUpWindow window, aeUIButtonComponent button )
    {
        // Disabling the button stops repeated taps from starting the hide-and-retry sequence
        // again.
        button.SetButtonEnabled( false ); // @note ポップアップ内で購入完了ハンドラ実行中のタップ無効化
        // Retry runs only once the window has finished hiding and has been disposed.
        window.Hidden ( delegate ( AppPopUpWindow hiddened_window ) 
        {
        	hiddened_window.Dispose ();
        	Retry ();
        } );
    }
    /// <summary>@brief タイトルへ戻るボタンを実行.</summary>
    private void OnTitle( AppPopUpWindow window, aeUIButtonComponent button )
    {
        button.SetButtonEnabled( false ); // @note ポップアップ内で購入完了ハンドラ実行中のタップ無効化
        window.Hidden( delegate( AppPopUpWindow hiddened_window ) 
        {
			// The window is disposed before the scene change starts.
			hiddened_window.Dispose();
            aeSceneManager.GetInstance().MoveToTitleScene();
		});
    }

	/// <summary>@brief ウィンドウを非表示にする.</summary>
	private void Hidden( AppPopUpWindow window, aeUIButtonComponent button )
    {
        // After hiding, the window is disposed and the OnHiddenEnd hook runs for subclasses.
        window.Hidden(delegate( AppPopUpWindow hidden ) 
        {
            hidden.Dispose();
            OnHiddenEnd();
        });
    }

    // ============
    // @brief windowを消した時の処理
    // ============
    protected virtual void OnHiddenEnd()
    {
    }

    /// <summary>@brief アプリアップデートを行う.</summary>
    private void OnAppUpDate( AppPopUpWindow window, aeUIButtonComponent button )
    {
        aeUnityEngine.aeApplication.OpenURL(AppGlobal.GetAppDownloadURL());
    }

    // ============
    // @brief 引き継ぎ先キャンセルのコールバック
    // ============
    private void OnTransferCancelSuccess()
    {
        // A successful transfer cancel ends the same way as closing a popup, so subclasses handle
        // both through OnHiddenEnd.
        OnHiddenEnd();
    }
    
    /// <summary>@brief 購入確認でOKを選んだ時の処理.</summary>
	private void OnPurchasedGalleryItemRequestOk( AppPopUpWindow window, aeUIButtonComponent button )
    {
        window.Hidden( delegate( AppPopUpWindow hiddened_window ) 
        {
            hiddened_window.Dispose();
            // Only an unlock-gallery request is resent, with its skip-warning flag set. For any
            // other response type, Yes just closes the window.
            if ( this is AppRequestUnLockGalleryItem )
            {
                AppRequestUnLockGalleryItem request_unlock_gallery = this as AppRequestUnLockGalleryItem;
                request_unlock_gallery.SetSkipWarningFlag(true);
                request_unlock_gallery.Request ();
            }
        });
    }
    
    /// <summary>
    /// Converts a server error object into a code and its extras, then always calls OnError, so
    /// every path ends with a popup.
    /// </summary>
    public void OnErrorHandle ( aeJson.aeJsonData data )
    {
        aeDebug.Log("Error Handle: " + ( data != null ? data.Serialize() : "null" ));
        // Null data, or data without "result", is treated as E9999.
        if(data == null || !data.IsExistProperty("result"))
        {
            OnError ( aeHttpResult.eCode.E9999.ToString () );
            return;
        }

        // If "result" is present but "result_code" is missing, the code falls back to E9999.
        string result_code = data.IsExistProperty(   "result_code" )
        					// @note ハッシュキーresult_codeが存在する場合エラーコードへ反映
        					? (string)data[ "result_code" ]
        					// @note resultは存在するのにresult_codeが存在しない論理はおかしい。（追記）プレイヤー登録を省く.
        					: aeHttpResult.eCode.E9999.ToString();

        // The extras are read only when "result" is a JSON object; otherwise m_error_text keeps
        // the value from an earlier error.
        if(data.IsExistProperty("result") && data["result"].GetJsonType() == aeJson.aeJsonData.eType.Object)
        {
            // @note window表示文言が設定されてある場合はメインテキストへ反映
            if(data["result"].IsExistProperty("text")) {
                m_error_text = (string)data["result"]["text"];
            } else {
                m_error_text = string.Empty;
            }

            if(data["result"].IsExistProperty("takeover_id")) {
                m_transfer_id = (string)data["result"]["takeover_id"];
                // The takeover ID is handed to AppTransferID as soon as it is received, before the
                // popup is shown.
                AppTransferID.SaveID ( m_transfer_id );
            }

            // IDs are copied only for E0074. With "id": [12, 40], m_owned_id becomes {12, 40} for
            // OnError to list.
            if(result_code == aeHttpResult.eCode.E0074.ToString() && data["result"].IsExistProperty("id")) {
                int tmp_length = data["result"]["id"].GetCount();
                m_owned_id = new int[tmp_length];
                for(int idx = 0;idx < tmp_length; ++idx) {
                    m_owned_id[idx] = (int)data["result"]["id"][idx];
                }
            }
        }

        OnError( result_code );
    }

    // ============
    // @brief もっかい要求
    // @param	retry_action	デリゲート
    // ============
    public static void CreateDeviceTokenErrorWindow ( Action retry_action )
    {
        // @note エラーポップアップを出してAppRequestDeviceトークンにユーザーの操作をはさむ.
        AppPopUpWindow	popup	= new AppPopUpWindow();
        
        // This builds its own local popup rather than the shared static one, with a single red
        // confirm button.
        popup.SetButtonCount(1);
        popup.SetButtonType ( AppPopUpWindow.eButtonType.Confirmation );
        
        popup.SetButtonDelegate( delegate( AppPopUpWindow taped, aeUIButtonComponent button ) {
            // After the window hides and is disposed, the caller's action runs, but only when one
            // was given.
            taped.Hidden( delegate( AppPopUpWindow hiddened ) {
                hiddened.Dispose ();
                if ( retry_action != null )
                	retry_action ();
            });
        });
        
        popup.SetButtonCollor ( AppPopUpWindow.eButtonCollor.Red );
        popup.SetTitleText( ERROR_WINDOW_TITLE );
        // It always shows the E3002 communication-error text.
        popup.SetMainText( ERROR_WINDOW_MAINTEXT[ "E3002" ] );
        
        popup.Create ( true );
    }
}//class aeHttpResponseBase

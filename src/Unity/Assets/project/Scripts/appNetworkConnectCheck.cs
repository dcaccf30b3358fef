/*
 * Checks network reachability before running a network action. When offline it shows an error
 * popup that lets the user retry, or in the two-button form go to the title scene. The static
 * m_is_check flag blocks re-entry: it is set on each check and cleared at once when the network is
 * reachable, but offline it is cleared only when a popup button is pressed. While a popup is open
 * every TryNetWorkAction call returns false without running its action. Retrying from a popup
 * calls TryNetWorkAction again with the same action, repeating until the network is reachable or
 * the title button is chosen.
 */
using UnityEngine;
using System.Net.NetworkInformation;
using aeUnityEngine;
using aeContents;
//---------------------------------------------------------------------------------------------------------
//! @class  AppNetWorkConnectCheck
//!
//! @brief  通信のときはこのクラスで回線チェックしてから　通信とエラー表示処理
//!         0が圏外　1および2がwifi、もしくは携帯回線に接続
//!         true = 接続中
//---------------------------------------------------------------------------------------------------------
public class AppNetWorkConnectCheck : aeBase
{
    public delegate void OnNetWorkActionDelegate();
 
    private const string NO_NETWORK_TITLE      = "エラー";
    private const string NO_NETWORK_MAIN_TEXT  = "通信できませんでした。\n\n通信環境の良い場所で、再度通信を行って下さい。";

    // 通信中のためチェック入らない
    private static bool m_is_check = false;

    /// <summary>
    /// ネットワーク回線チェックしてから通信処理を実行する
    /// \n失敗しようがスレないときは回線がつながるまで無限ループする
    /// </summary>
    /// <param name="action">ネットワーク通信</param>
    public static bool TryNetWorkAction( OnNetWorkActionDelegate action )
    {
        // Uses the single-button popup, with no title option.
        return TryNetWorkAction( false, action );
    }

    /// <summary>
    /// ネットワーク回線チェックしてから通信処理を実行する
    /// 失敗しようがスレないときは回線がつながるまで無限ループする
    /// </summary>
    /// <param name="show_title_button">タイトルボタン表示フラグ</param>
    /// <param name="action">ネットワーク通信</param>
    public static bool TryNetWorkAction( bool show_title_button, OnNetWorkActionDelegate action )
    {
        // Returns false while another check or its popup is pending; the action is dropped, not
        // queued.
        if ( m_is_check ) return false;

        m_is_check = true;

        NetworkReachability status = aeApplication.GetInternetReachability();

        switch ( status ) {
        //0が圏外　1および2がwifi、もしくは携帯回線
        case NetworkReachability.NotReachable:

            if ( show_title_button ) {
                ShowRetryOrTitleWindow( action );
            }
            else {
                ShowNoNetWorkWindow( action );
            }

            // Returns false now, though the action may still run later through the popup's retry.
            return false;

        case NetworkReachability.ReachableViaLocalAreaNetwork:
        case NetworkReachability.ReachableViaCarrierDataNetwork:
            
            // Cleared before the action runs, so the action itself may call TryNetWorkAction.
            m_is_check = false;

            //回線通っていたらコールバック実行し終了
            if (action != null){
                action();
            }
            return true;
        }

        return false;
    }

    //ネットワークがつながっていなかったときのウィンドウ
    private static void ShowNoNetWorkWindow( OnNetWorkActionDelegate action )
    {
        AppPopUpWindow window = new AppPopUpWindow();
        window.SetMainText( NO_NETWORK_MAIN_TEXT );
        window.SetTitleText( NO_NETWORK_TITLE );
        window.SetButtonCount( 1 );

        window.SetButtonType( new AppPopUpWindow.eButtonType []{ AppPopUpWindow.eButtonType.Confirmation } );
        window.SetButtonCollor( new AppPopUpWindow.eButtonCollor[]{ AppPopUpWindow.eButtonCollor.Red } );
        window.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{
                (AppPopUpWindow _window, aeUIButtonComponent button ) => {
                    _window.Hidden( delegate ( AppPopUpWindow hidden ) {
                            
                        hidden.Dispose();
                        // The flag is cleared only after the window is hidden and disposed, and
                        // then the check is retried in the single-button form.
                        m_is_check = false;
                        TryNetWorkAction( action);
                    } );
                }
            } );

        window.Create( true );
    }

    //ネットワークがつながっていなかったときのウィンドウ
    private static void ShowRetryOrTitleWindow( OnNetWorkActionDelegate action )
    {
        AppPopUpWindow window = new AppPopUpWindow();
        window.SetMainText( NO_NETWORK_MAIN_TEXT );
        window.SetTitleText( NO_NETWORK_TITLE );
        window.SetButtonCount( 2 );
        
        window.SetButtonType( new AppPopUpWindow.eButtonType[]{ AppPopUpWindow.eButtonType.Confirmation, AppPopUpWindow.eButtonType.Title} );
        window.SetButtonCollor( new AppPopUpWindow.eButtonCollor[]{ AppPopUpWindow.eButtonCollor.Red, AppPopUpWindow.eButtonCollor.Blue } );
        window.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{
            //閉じる
            ( AppPopUpWindow _window, aeUIButtonComponent button ) => {
                _window.Hidden( delegate(AppPopUpWindow hidden){
                    hidden.Dispose();
                    m_is_check = false;
                    // Retries with show_title_button true, so a further failure shows the same two
                    // choices.
                    TryNetWorkAction( true, action );
                } );
            },
            //タイトルへ
            ( AppPopUpWindow _window, aeUIButtonComponent button ) => {
                _window.Hidden( delegate(AppPopUpWindow hidden){
                    hidden.Dispose();
                    
                    aeSceneManager.GetInstance().MoveToTitleScene();
                    // Cleared after the title move is requested; the pending action is discarded.
                    m_is_check = false;
                } );
            }
        });
        
        window.Create( true );
    }
}

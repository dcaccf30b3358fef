/*
 * Runs the my page scene as a state machine driven by Execution. It first updates master data if
 * needed, then builds the UI helper and the popups. After the UI loads and the opening effect
 * ends, it shows new notices one by one, then login bonuses one by one, then pending tutorials one
 * by one. Finally it settles in Wait with the footer camera turned back on. The states
 * MasterDataUpdate, InfomationWait and PopupWait are left only through callbacks, never by
 * Execution. Notices count as seen as soon as they are queued, because their IDs are saved during
 * setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppMyPageScene : aeSceneBase
{
	private enum eStatus
	{
		/// <summary>
		/// マスターデータアップデート中
		/// </summary>
		MasterDataUpdate,

		/// <summary>
		/// Held while notice popups are showing; InfomationButton moves on to the bonus popups.
		/// </summary>
		InfomationWait,

		/// <summary>
		/// ログインボーナス確認を行うステータス
		/// </summary>
		LoginBonusCheck,

		/// <summary>
		/// ロードが完了する待つステータス
		/// </summary>
		LoadWait,

		/// <summary>
		/// シーンが開くのを待つステータス
		/// </summary>
		SceneOpenWait,

		/// <summary>
		/// ポップアップステータス
		/// </summary>
		Popup,

		/// <summary>
		/// ポップアップ終了待機
		/// </summary>
		PopupWait,

		/// <summary>
		/// 普通ステータス
		/// </summary>
		Wait,
	}

	private AppUIMypageHelper m_ui_helper;
	private AppPopUpWindow m_popup_window;

	private AppWebPopUpWindow m_infomation_popup;

	// 現在のステータス
	private eStatus m_status;
	// 表示するチュートリアル
	private List<AppTutorialDataHelper.eTutorialType> m_show_tutorials;
	// ログインボーナスデータリスト
	private List<AppLoginBonusData> m_bonus_data_list = new List<AppLoginBonusData>();
	// 表示するデータ
	private List<AppMasterInfomation> m_infomation_list = new List<AppMasterInfomation>();

	/// <summary>
	/// Constructor
	/// </summary>
	public AppMyPageScene() : base()
	{

	}

	/// <summary>
	/// Call to begin processing the scene
	/// </summary>
	public override void StartExecution()
	{
		base.StartExecution();

		// When an update is needed, the scene stays in MasterDataUpdate until the update callback
		// runs the setup.
		if( AppMasterDataUpdateHelper.IsNeedUpdate( "UI_MyPageScene" ) )
		{
			m_status = eStatus.MasterDataUpdate;
			// マスターアップデートが必要な場合は行う
			AppMasterDataUpdateHelper.RequestUpdate( "UI_MyPageScene", () =>
            {
                OnMasterDataUpdateEnd();
            }, null );
		}
		else
		{
			OnMasterDataUpdateEnd();
		}
	}

	private void OnMasterDataUpdateEnd()
	{
		m_ui_helper = new AppUIMypageHelper();

		m_popup_window = new AppPopUpWindow();
		m_popup_window.SetButtonCount( 1 );
		m_popup_window.SetButtonType( new AppPopUpWindow.eButtonType[]{
			AppPopUpWindow.eButtonType.Confirmation,
		} );
		m_popup_window.SetButtonCollor( new AppPopUpWindow.eButtonCollor[]{
			AppPopUpWindow.eButtonCollor.Red,
		} );
		
		m_popup_window.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{
			OnPopupButtonTouched
		});
		
		m_popup_window.Create();

		//------------------
		// お知らせ
		//------------------
		AppMasterInfomation[] informations = AppMaster.GetInfomationData();
		if (informations != null &&
		    informations.Length > 0)
		{
			// The helper's own list is changed in place and is saved back only if new IDs were
			// added.
			ArrayList show_list = AppInfomationHelper.GetInstance().GetShowEndList();

			for (int i = 0; i < informations.Length; i++)
			{
				string id_str = informations[ i ].GetID().ToString();

				// For example, a current notice with ID 7 that is not yet in the list is queued,
				// and "7" is recorded as shown.
				if ( informations[i].isShowDate() == true && show_list.Contains( id_str ) == false )
				{
					m_infomation_list.Add( informations[i] );
					show_list.Add( id_str );
				}
			}

			aeDebug.Log( "新規お知らせ : " + m_infomation_list.Count );

			// 表示リストを更新
			if( m_infomation_list.Count > 0 )
			{
				AppInfomationHelper.GetInstance().SetShowEndList( show_list );
			}
		}

		//------------------
		// ポップアップ生成
		//------------------
		m_infomation_popup = new AppWebPopUpWindow();
		m_infomation_popup.SetButtonCount( 1 );
		m_infomation_popup.SetButtonCollor( new AppPopUpWindow.eButtonCollor[]{
			AppPopUpWindow.eButtonCollor.Red,
		} );
		
		m_infomation_popup.SetButtonType( new AppPopUpWindow.eButtonType[]{
			AppPopUpWindow.eButtonType.Confirmation,
		} );
		
		m_infomation_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{
			InfomationButton
		});
		
		m_infomation_popup.SetWindowSize(AppPopUpWindow.eWindowSize.L);
		
		m_infomation_popup.Create();

		//------------------
		// 表示するチュートリアル
		//------------------
		// 初回ログインチュートリアル
		m_show_tutorials = new List<AppTutorialDataHelper.eTutorialType>();
		// Tutorials are queued in a fixed order: Login, OwnItems, MyPage, TutorialReConfirmation.
		// Each is added only if it has not been shown yet.
		if (!AppTutorialDataHelper.IsShow(AppTutorialDataHelper.eTutorialType.Login, 0))
		{
			m_show_tutorials.Add(AppTutorialDataHelper.eTutorialType.Login);
		}
		
		// 所持アイテムチュートリアル
		if (!AppTutorialDataHelper.IsShow(AppTutorialDataHelper.eTutorialType.OwnItems, 0))
		{
			m_show_tutorials.Add(AppTutorialDataHelper.eTutorialType.OwnItems);
		}
		
		// マイページ
		if (!AppTutorialDataHelper.IsShow(AppTutorialDataHelper.eTutorialType.MyPage, 0))
		{
			m_show_tutorials.Add(AppTutorialDataHelper.eTutorialType.MyPage);
		}

		// チュートリアル再確認
		if (!AppTutorialDataHelper.IsShow(AppTutorialDataHelper.eTutorialType.TutorialReConfirmation, 0))
		{
			m_show_tutorials.Add(AppTutorialDataHelper.eTutorialType.TutorialReConfirmation);
		}

		//------------------
		// カメラ無効
		//------------------
		long panel_handle_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		// Both cameras are turned off during the intro sequence. ShowTutorials turns the footer
		// camera back on once every tutorial is done.
		aeLayerManager.SetUICameraActive( panel_handle_id, false );
		aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), false );
		
		//------------------
		// ステータス移行
		//------------------
		m_status = eStatus.LoginBonusCheck;
	}
	
	public override void Execution ()
	{
		base.Execution ();

		switch (m_status)
		{
		case eStatus.MasterDataUpdate:
			break;
		case eStatus.InfomationWait:
			break;
		// This state lasts a single frame. With no bonus data the list stays empty and CreatePopup
		// goes straight to the tutorials.
		case eStatus.LoginBonusCheck:
				// ログインボーナスがあるか
				if (AppMaster.GetLoginBonusData().Count != 0)
				{
					m_bonus_data_list = AppMaster.GetLoginBonusData();
				}
				
				m_status = eStatus.LoadWait;
			break;

		case eStatus.LoadWait:
				
				// 初期化完了までウェイト
				if( m_ui_helper.HasLoaded() )
				{
					m_ui_helper.InitializeSetting();
					// UIの生成が終了したら次のステップへ
					m_status = eStatus.SceneOpenWait;
					// ページ開始の遷移演出を開始
					aeSceneManager.GetInstance().OpenSceneCahngeEffect( OnSceneOpenEnd );
				}
			break;

		// CreatePopup switches to PopupWait at once, so this runs once per bonus entry.
		case eStatus.Popup:
			// UIが生成され始められる状態なので、ボーナスポップアップを生成する
			CreatePopup();
			break;
		
		case eStatus.PopupWait:
			// 再生が終わるまで待つ
			break;
		
		case eStatus.Wait:
			break;
		
		default:
			break;
		}
	}

	private void OnSceneOpenEnd()
	{
		// The first queued notice is shown, and later ones follow through InfomationButton.
		if( m_infomation_list.Count > 0 )
		{
			m_infomation_popup.SetURL( m_infomation_list[ 0 ].GetNote() );
			m_infomation_popup.SetTitleText( m_infomation_list[ 0 ].GetTitle() );
			m_infomation_popup.Show();
			m_status = eStatus.InfomationWait;
		}
		else
		{
			m_status = eStatus.Popup;
		}
	}

	public void InfomationButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		// After the popup hides and the wait action runs, the shown notice is removed and the next
		// one is shown. Once the queue is empty, the login bonus popups start.
		m_infomation_popup.Hidden( ( AppPopUpWindow a )=>
		{
			AppCallbackAction.WaitAction( 1, ()=>
			{
				m_infomation_list.RemoveAt( 0 );
				if( m_infomation_list.Count > 0 )
				{
					m_infomation_popup.SetURL( m_infomation_list[ 0 ].GetNote() );
					m_infomation_popup.SetTitleText( m_infomation_list[ 0 ].GetTitle() );
					m_infomation_popup.Show();
				}
				else
				{
					CreatePopup();
				}
			});
		});
	}

	/// <summary>
	/// ログインボーナスのポップアップを生成する
	/// </summary>
	private void CreatePopup()
	{
		// Leaving the Popup state first keeps Execution from calling this again before the popup
		// closes.
		m_status = eStatus.PopupWait;
		
		if (m_bonus_data_list != null &&
		    m_bonus_data_list.Count != 0)
		{
			AppLoginBonusData bonus_data = m_bonus_data_list[0];
			m_popup_window.SetTitleText(bonus_data.GetTitle());
			m_popup_window.SetMainText(bonus_data.GetMainText());
			m_popup_window.Show();
			// The entry is removed once it is shown, so OnPopupHiddened sees only the remaining
			// count.
			m_bonus_data_list.RemoveAt(0);
		}
		else
		{
			aeDebug.Log("ボーナス 無し");
			ShowTutorials();
		}
	}
	
	public void OnPopupButtonTouched(AppPopUpWindow window, aeUIButtonComponent button)
	{
		m_popup_window.Hidden(OnPopupHiddened);
	}
	
	public void OnPopupHiddened(AppPopUpWindow window)
	{
		// With two bonuses, the first show leaves 1, so the state returns to Popup. The second
		// show leaves 0, so the bonus data is cleared and the tutorials begin.
		if (m_bonus_data_list.Count == 0)
		{
			AppMaster.ClearLoginBonusData();
			
			ShowTutorials();
		}
		else
		{
			// ログインボーナスがまだある時は、もう一度このQueueを処理する
			m_status = eStatus.Popup;
		}
	}
	
	private void ShowTutorials()
	{
		if (m_show_tutorials.Count > 0)
		{
			m_status = eStatus.PopupWait;
			AppTutorialDataHelper.eTutorialType type = m_show_tutorials[0];
			m_show_tutorials.RemoveAt(0);
			// ShowTutorials passes itself as the completion callback, so tutorials chain one after
			// another until the list is empty.
			AppTutorialHelper.Show(type, 0, null, ShowTutorials);
			
			return;
		}
		
		// チュートリアルを全て見たならWebポップアップを設定
		m_ui_helper.SetWebPopUp( m_infomation_popup );
		aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), true );
		m_status = eStatus.Wait;
	}

	/// <summary>
	/// Call for scene termining process
	/// </summary>
	public override void EndExecution()
	{
		m_ui_helper = null;
		
		if (m_popup_window != null)
		{
			m_popup_window.Dispose();
			m_popup_window = null;
		}
		
		if (m_bonus_data_list != null)
		{
			m_bonus_data_list.Clear();
		}
		
		AppBannerImageAssetManager.GetInstance().ReleaseMyPageImage();
		
		base.EndExecution();
	}
}

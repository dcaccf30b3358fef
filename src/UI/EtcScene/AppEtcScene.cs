/*
 * Runs the settings/other menu screen. It turns each row of the main panel into a button and holds
 * input back until three popups exist, the scene-open effect ends and any first-time tutorial
 * closes. After that the player can open pages, redeem a present code, download asset bundles,
 * return to the title or request a transfer ID. Execution works as a small state machine over
 * m_status: button callbacks set a status, and the next Execution call acts on it. The three
 * shared popups from CreatePopUp get new text and delegates before every Show, so whichever caller
 * configures one last decides what it does.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AppEtcScene : aeSceneBase, AppRequestTransferCreate.ResponseTransferCreate
{
	/// <summary>
	/// Row kinds of the main menu. StartExecution casts each OBJECT_LIST index to this enum and
	/// stores it as the button ID, so the panel's row order must match this declaration order.
	/// </summary>
	private enum eMainContents
	{
		UserName,
		ItemList,
		PurchaseHistory,
		Credit,
		Contract,
		Tutorial,
		Business,
		Inquiry,
		Web,
		PresentCode,
		Option,
		AllDownload,
		ReDownload,
		Title,
		Transfer,
	}

	/// <summary>
	/// Stages of the scene. Execution does work only in PopUpCreateWait, AllDownLoadWait,
	/// ReDownLoadWait and DownLoadEndAction. In the other stages it waits for a callback to change
	/// m_status.
	/// </summary>
	private enum eSceneStatus
	{
		PopUpCreateWait,
		InputWait,
		AllDownLoadWait,
		ReDownLoadWait,
		DownLoadEndAction,
		DownLoadEndWait,
		OpenSceneChangeWait,
		TutorialWait,
	}

	/// <summary> データ一括ダウンロードの確認タイトル </summary>
	private const string ALL_DOWNLOAD_POPUP_TITLE = "一括ダウンロード";
	/// <summary> データ一括ダウンロードの確認本文 </summary>
	private const string ALL_DOWNLOAD_POPUP_MAIN_TEXT = "Wi-Fi環境など、通信の安定した\n状態を推奨いたします。\n\nダウンロードを事前に行うことで、\n以降のプレイを円滑に行うことが\n可能になります。\n\nダウンロードの中断が可能です。\n\n一括ダウンロードを開始しますか？";
	/// <summary> データ再ダウンロードの確認タイトル </summary>
	private const string RE_DOWNLOAD_POPUP_TITLE = "再ダウンロード";
	/// <summary> データ再ダウンロードの確認本文 </summary>
	private const string RE_DOWNLOAD_POPUP_MAIN_TEXT = "Wi-Fi環境など、通信の安定した\n状態を推奨いたします。\n\nデータに破損の恐れがある場合\n再ダウンロードを行うことで、\n改善される場合がございます。\n\n再ダウンロードを開始しますか？\n\n中断した場合、不足データは\n必要時に再取得されます。";
	/// <summary> ダウンロード完了の案内タイトル </summary>
	private const string DOWNLOAD_END_POPUP_TITLE = "ダウンロード完了";
	/// <summary> ダウンロード完了の案内本文 </summary>
	private const string DOWNLOAD_END_POPUP_MAIN_TEXT = "$download_type$を完了しました。\n\nパージョンアップによって、\n今後も追加データが発生する場合があります。";
	/// <summary> ダウンロード済みな案内タイトル </summary>
	private const string DOWNLOAD_COMPLETED_TITLE_TEXT = "ダウンロード済みです。";
	/// <summary> ダウンロード済みな案内本文 </summary>
	private const string DOWNLOAD_COMPLETED_MAIN_TEXT = "現在配信されているデータは\n全てダウンロード済みです。\nパージョンアップによって、\n今後も追加データが発生する場合があります。";

	/// <summary> ダウンロード中断の確認タイトル </summary>
	private const string DOWNLOAD_CANCEL_POPUP_TITLE = "ダウンロードの中断";
	/// <summary> ダウンロード中断の確認本文 </summary>
	private const string DOWNLOAD_CANCEL_POPUP_MAIN_TEXT = "ダウンロードを中断しますか？";
	/// <summary> ダウンロード中断ボタンPrefabへのパス </summary>
	private const string DOWNLOAD_CANCEL_BUTTON_PREFAB_PATH = "2D/UI/Prefab/UIP_DownloadCancel";

	/// <summary> タイトルへ戻るの確認タイトル </summary>
	private const string MOVE_TO_TITLE_TITLE_TEXT = "タイトルへ戻る";
	/// <summary> タイトルへ戻るの確認本文 </summary>
	private const string MOVE_TO_TITLE_MAIN_TEXT = "タイトルへ戻りますか？";

	/// <summary> 引き継ぎIDを発行しますか？ のタイトル </summary>
	private const string TRANSFER_ID_CREATE_WINDOW_TITLE_TEXT = "引き継ぎID発行";
	/// <summary> // 引き継ぎIDを発行しますか？ の本文 </summary>
	private const string TRANSFER_ID_CREATE_WINDOW_MAIN_TEXT = "ID発行中はキャンセルを行わない限り\nプレイする事ができなくなります。\n\nまた、引き継ぎの実行後、本端末では\nプレイする事が出来なくなります。\n\n再度本端末でプレイされる場合は、\nお手数ですがストアより\n再度ダウンロードをお願い致します。\n\n引き継ぎIDを発行しますか？";

	/// <summary> 画面インアニメーションのパス </summary>
	private const string SCREEN_IN_ANIME_PATH				= "2D/UI/Animation/UIA_ScreenIn_toRight";

	/// <summary>
	/// Buttons registered through ButtonSetting; SetContentsEnable toggles only these, so rows
	/// hidden in review mode are never included.
	/// </summary>
	private List<aeUIButtonComponent>		m_contents_buttons;
	private aeUIButtonComponent				m_option_back_button			= null;
	private aeUIButtonComponent				m_tutorial_back_button			= null;

	/// <summary>
	/// Reused yes/no popup: download cancel and return-to-title confirmations.
	/// </summary>
	private AppPopUpWindow					m_yes_no_popup_small			= null;
	/// <summary>
	/// Reused medium-sized yes/no popup: download and transfer confirmations.
	/// </summary>
	private AppPopUpWindow					m_yes_no_popup_large			= null;
	/// <summary>
	/// Reused one-button popup for download results and present-code rewards.
	/// </summary>
	private AppPopUpWindow					m_confirmation_popup			= null;

	/// <summary>
	/// Current stage; Execution dispatches on it.
	/// </summary>
	private eSceneStatus					m_status;

	/// <summary>
	/// Layer handle of this scene's UI root, used to switch its UI camera and with it touch input.
	/// </summary>
	private long							m_handle_id;

	/// <summary>
	/// Download cancel button, on its own layer; active only while a download runs.
	/// </summary>
	private GameObject						m_cancel_button					= null;
	private aeUIButtonComponent				m_cancel_button_component		= null;

	/// <summary>
	/// Title of the download popup the player last confirmed. DownLoadEndAction puts it into the
	/// completion text.
	/// </summary>
	private string							m_download_type_str;

	/// <summary>
	/// Name of the open sub panel, or empty when none. "TutorialWait" means only one of the two
	/// tutorial triggers has fired so far.
	/// </summary>
	private string 							m_show_type						= "";

	/// <summary>
	/// Length in seconds of the screen-in clip; ScreenInAction waits this long so the panel is
	/// marked shown once the slide-in ends.
	/// </summary>
	private float							m_screen_in_time				= 0f;

	/// <summary>
	/// 初期化
	/// </summary>
    public override void StartExecution()
    {
        base.StartExecution();

		// The clip is loaded only to read its duration.
		m_screen_in_time = aeResource.Load<AnimationClip>( SCREEN_IN_ANIME_PATH ).length;

		//UIルートの登録
		m_handle_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
		// The UI camera stays off until SetInputWait, so nothing can be pressed during the open
		// effect or tutorial.
		aeLayerManager.SetUICameraActive(m_handle_id, false);

		AppFooterUI.GetInstance().SetButtonActive(false);

		List<GameObject> panel_objects = aeLayerManager.GetAllChildObejctsOfPanel( m_handle_id );

		//メインコンテンツ
		GameObject main_contents = panel_objects.Find( (serch)=> serch.name == "main" );

		//ボタン登録
		AppItemTableComponent main_contents_component = aeGameObject.GetComponent<AppItemTableComponent>( main_contents );
		m_contents_buttons = new List<aeUIButtonComponent>();
		// Each row is handled by its index. Indices past the last enum value fall to the default
		// cases and get no behaviour.
		for( int i = 0; i < main_contents_component.OBJECT_LIST.Length; i++ )
		{
			// type is declared inside the loop, so each lambda below captures its own row kind
			// rather than the last one.
			eMainContents type = (eMainContents)i;
			switch(type)
			{
				case eMainContents.UserName:
				case eMainContents.ItemList:
				case eMainContents.PurchaseHistory:
				case eMainContents.Credit:
				case eMainContents.Contract:
				case eMainContents.Business:
				case eMainContents.Inquiry:
				case eMainContents.Option:
				case eMainContents.AllDownload:
				case eMainContents.ReDownload:
				case eMainContents.Title:
				case eMainContents.Transfer:

					ButtonSetting( main_contents_component.OBJECT_LIST[i].OBJECT, i );

					break;

				case eMainContents.Tutorial:
				case eMainContents.Web:
				case eMainContents.PresentCode:

                    // In review mode the whole row is hidden through its parent and no button is
                    // registered. It never reaches OnContentsButton or SetContentsEnable.
                    if( AppMasterConfig.IsInreview() )
					{
                        main_contents_component.OBJECT_LIST[i].OBJECT.transform.parent.gameObject.SetActive( false );
					}
					else
					{
                        ButtonSetting(main_contents_component.OBJECT_LIST[i].OBJECT, i);
					}

					break;

				default:
					break;
			}
			// Second pass adds transition or link behaviour on top of any registration done above.
			switch( type )
			{
				case eMainContents.Tutorial:
				case eMainContents.Option:
					AppUIAnimationButtonEventComponent[] animation_button_events = main_contents_component.OBJECT_LIST[i].OBJECT.GetComponents<AppUIAnimationButtonEventComponent>();
					foreach( AppUIAnimationButtonEventComponent animation_button in animation_button_events )
					{
						// After the slide-in finishes, SetShowType marks the panel as shown and
						// turns both cameras back on.
						animation_button.SetSendEvent( ()=>{
							aeCoroutine.Execution( ScreenInAction( ()=>{
								SetShowType( type );
							}));
						});
						// While the panel slides in, the menu colliders and both UI cameras are
						// off, so no second row can start.
						animation_button.SetClikEvent( ()=>{

							SetContentsEnable( false );
							aeLayerManager.SetUICameraActive( m_handle_id, false );
							aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), false );
						});
						// A cancelled transition puts input back and disables both back buttons
						// again.
						animation_button.SetSendCancelEvent( ()=>{

							SetContentsEnable( true );
							m_option_back_button.SetButtonEnabled( false );
							m_tutorial_back_button.SetButtonEnabled( false );
							aeLayerManager.SetUICameraActive( m_handle_id, true );
							aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), true );
						});
					}

					break;
				case eMainContents.Inquiry:
				case eMainContents.Web:
					aeUIButtonComponent web_component = main_contents_component.OBJECT_LIST[i].OBJECT.GetComponent<aeUIButtonComponent>();
					aeUIPlaySoundComponent sound = web_component.GetComponent<aeUIPlaySoundComponent>();
					// The sound component's own playback is turned off here. The sound is played
					// by hand so the URL opens only after the sound finishes.
					sound.enabled = false;
					web_component.RegistrButtonActionEvent( (aeUIButtonComponent button)=>{

						SetContentsEnable( false );
						aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), false );
						// Menu colliders and the footer camera stay off until the sound's end
						// callback opens the URL and restores them.
						aeSoundManager.GetSE().Play( sound.SOUND_ID, Vector3.zero, ()=>{

							if( type == eMainContents.Web )
							{
								Application.OpenURL( AppGlobal.GetHomePageURL() );
							}
							else
							{
								Application.OpenURL( AppGlobal.GetInquiryText() );
							}
							SetContentsEnable( true );
							aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), true );
						});
					});
					break;
				default:
					break;
			}
		}

		//オプションコンテンツの登録
		GameObject option_contents_object = panel_objects.Find((serch) => serch.name == eMainContents.Option.ToString());

		AppItemTableComponent option_contents_component = aeGameObject.GetComponent<AppItemTableComponent>( option_contents_object );
		// The back button returns from the option panel; see OnBackButton.
		m_option_back_button = aeGameObject.GetComponent<aeUIButtonComponent>( option_contents_component.GetObjectFromKey( "BackButton" ) );
		m_option_back_button.RegistrButtonActionEvent( OnBackButton );

		//チュートリアルコンテンツの登録
		GameObject tutorial_contents_object = panel_objects.Find((serch) => serch.name == eMainContents.Tutorial.ToString());

		AppTutorialListComponent tutorial_component = tutorial_contents_object.GetComponent<AppTutorialListComponent>();
		// Loading the tutorial list is the second trigger for SetShowType(Tutorial); the screen-in
		// send event is the first.
		tutorial_component.SetLoadEndEvent( ()=>{

			SetShowType( eMainContents.Tutorial );
		});

		AppItemTableComponent tutorial_contents_component = aeGameObject.GetComponent<AppItemTableComponent>( tutorial_contents_object );
		// Back button inside the tutorial panel.
		m_tutorial_back_button = aeGameObject.GetComponent<aeUIButtonComponent>( tutorial_contents_component.GetObjectFromKey( "Button" ) );
		m_tutorial_back_button.RegistrButtonActionEvent( OnBackButton );

		//確認ウィンドウの生成
		CreatePopUp();

		//キャンセルボタンの作成
		CreateCancelButton();

		//showタイプの初期化
		m_show_type = "";

		//Footerから同じシーンになった時の処理
		AppFooterUI.GetInstance().SetSameSceneEvent( "UI_EtcScene", ()=>{
			// When the footer selects this same scene while a sub panel is open, each non-null
			// event button on that panel's back button closes the panel and queues its event data,
			// acting like a back press.
			if( m_show_type == eMainContents.Option.ToString() )
			{
				aeUIEventButtonComponent[] option_event_button_components = m_option_back_button.GetComponents<aeUIEventButtonComponent>();
				for( int i = 0; i < option_event_button_components.Length; i++ )
				{
					if( option_event_button_components[i] == null ) continue;

					OnBackButton( m_option_back_button );
					aeUIEventManager.GetInstance().AddUiEvent( option_event_button_components[i].EVENT_DATA );
				}
			}
			if( m_show_type == eMainContents.Tutorial.ToString() )
			{
				aeUIEventButtonComponent[] tutorial_event_button_components = m_tutorial_back_button.GetComponents<aeUIEventButtonComponent>();
				for( int i = 0; i < tutorial_event_button_components.Length; i++ )
				{
					if( tutorial_event_button_components[i] == null ) continue;

					OnBackButton( m_tutorial_back_button );
					aeUIEventManager.GetInstance().AddUiEvent( tutorial_event_button_components[i].EVENT_DATA );
				}
			}
		});

		// Execution now polls until all three popups report IsCreated.
		m_status = eSceneStatus.PopUpCreateWait;
	}

	/// <summary>
	/// ボタン設定
	/// </summary>
	/// <param name="button_object">Button.</param>
	/// <param name="id">Identifier.</param>
	private void ButtonSetting( GameObject button_object, int id )
	{
		aeUIButtonComponent button = aeGameObject.GetComponent<aeUIButtonComponent>( button_object );
		// The ID is the row index, which OnContentsButton casts back to eMainContents.
		button.SetID( id );
		button.RegistrButtonActionEvent( OnContentsButton );
		m_contents_buttons.Add( button );
	}

	/// <summary>
	/// ポップアップを作る
	/// </summary>
	private void CreatePopUp()
	{
		//小ボタンのYes or No 用
		m_yes_no_popup_small = new AppPopUpWindow();
		// All three popups are configured first, then Create is called on each. PopUpCreateWait
		// waits for every one of them.
		m_yes_no_popup_small.SetButtonCount( 2 );
		m_yes_no_popup_small.SetButtonType( AppPopUpWindow.eButtonType.Yes, AppPopUpWindow.eButtonType.No );

		//大ボタンの_Yes or No 用
		m_yes_no_popup_large = new AppPopUpWindow();
		m_yes_no_popup_large.SetWindowSize( AppPopUpWindow.eWindowSize.M );
		m_yes_no_popup_large.SetButtonCount( 2 );
		m_yes_no_popup_large.SetButtonType( AppPopUpWindow.eButtonType.Yes, AppPopUpWindow.eButtonType.No );

		//通知用
		m_confirmation_popup = new AppPopUpWindow();
		m_confirmation_popup.SetButtonCount( 1 );
		m_confirmation_popup.SetButtonType( AppPopUpWindow.eButtonType.Confirmation );
		m_confirmation_popup.SetButtonCollor( AppPopUpWindow.eButtonCollor.Red );

		//生成
		m_yes_no_popup_small.Create();
		m_yes_no_popup_large.Create();
		m_confirmation_popup.Create();
	}

	/// <summary>
	/// Cancel用ボタンを作る
	/// </summary>
	private void CreateCancelButton()
	{
		// Registered on a separate connection layer instead of this scene's panel, so the button
		// stays apart from the menu whose colliders get disabled.
		long handle_id = aeLayerManager.Regist( 
			"_AppConnectionRoot", 
			"_AppConnectionCamera", 
			"_AppConnectionPanel" 
		);
		m_cancel_button = aeResource.Load<GameObject>( DOWNLOAD_CANCEL_BUTTON_PREFAB_PATH, true );
		aeLayerManager.SetGameObjectToPanel( handle_id, m_cancel_button );

		Transform trans = m_cancel_button.transform;
		// Reset after parenting so the prefab sits at the panel origin at unit scale.
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;

		//ボタンの登録
		AppItemTableComponent item_table_component = aeGameObject.GetComponent<AppItemTableComponent>( m_cancel_button );
		m_cancel_button_component = aeGameObject.GetComponent<aeUIButtonComponent>( item_table_component.GetObjectFromKey( "Button" ) );
		m_cancel_button_component.RegistrButtonActionEvent( OnCancelButton );

		// Hidden until OnAllDownloadYesButton finds assets to add or OnReDownloadYesButton starts.
		m_cancel_button.SetActive( false );
	}

	/// <summary>
	/// コンテンツボタンが押された時
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnContentsButton( aeUIButtonComponent button )
	{
		// Rows with an empty case are handled elsewhere or do nothing here. Inquiry and Web are
		// handled by the handler added in the second switch of StartExecution.
		eMainContents contents_type = (eMainContents)button.GetID();
		switch( contents_type)
		{
			case eMainContents.UserName:
				new AppUserNameInputPopup( true ).Show();
				break;
			case eMainContents.ItemList:
				
				break;
			case eMainContents.PurchaseHistory:
				
				break;
			case eMainContents.Credit:
				
				break;
			case eMainContents.Contract:
				Application.OpenURL( AppGlobal.GetContractURL() );
				break;
			case eMainContents.Business:
				Application.OpenURL( AppGlobal.GetBusinessURL() );
				break;
			case eMainContents.Inquiry:
				
				break;
			case eMainContents.Web:
				
				break;
			case eMainContents.PresentCode:
				AppRequestPresentCode present_code_request = new AppRequestPresentCode();
				present_code_request.SetSuccessCallBack( OnPresentCodeSuccess );
				// The code text comes from the first UIInput found under the button's parent, so
				// the input field must share that parent.
				present_code_request.Request( button.transform.parent.GetComponentInChildren<UIInput>().value );
				break;
			case eMainContents.Tutorial:
				// The panel transition itself is driven by the animation button events set up in
				// StartExecution.
				m_tutorial_back_button.SetButtonEnabled( true ); //戻るボタンを十字ボタンで選択できるように
				break;
			case eMainContents.Option:
				m_option_back_button.SetButtonEnabled( true ); //戻るボタンを十字ボタンで選択できるように
				break;
			case eMainContents.AllDownload:
				// The popup title is stored to name the download in the completion message.
				m_download_type_str = ALL_DOWNLOAD_POPUP_TITLE;
				m_yes_no_popup_large.SetButtonDelegate( OnAllDownloadYesButton, OnDownloadNoButton);
				m_yes_no_popup_large.SetMainText( ALL_DOWNLOAD_POPUP_MAIN_TEXT);
				m_yes_no_popup_large.SetTitleText( ALL_DOWNLOAD_POPUP_TITLE );
				m_yes_no_popup_large.Show();
				break;
			case eMainContents.ReDownload:
				m_download_type_str = RE_DOWNLOAD_POPUP_TITLE;
				m_yes_no_popup_large.SetButtonDelegate( OnReDownloadYesButton, OnDownloadNoButton);
				m_yes_no_popup_large.SetMainText( RE_DOWNLOAD_POPUP_MAIN_TEXT);
				m_yes_no_popup_large.SetTitleText( RE_DOWNLOAD_POPUP_TITLE );
				m_yes_no_popup_large.Show();
				break;
			case eMainContents.Title:
				m_yes_no_popup_small.SetButtonDelegate( OnMoveToTitleYesButton, OnMoveToTitleNoButton);
				m_yes_no_popup_small.SetMainText( MOVE_TO_TITLE_MAIN_TEXT);
				m_yes_no_popup_small.SetTitleText( MOVE_TO_TITLE_TITLE_TEXT );
				m_yes_no_popup_small.Show();
				break;
			case eMainContents.Transfer:
				// For transfer, No only hides the window.
				m_yes_no_popup_large.SetButtonDelegate( OnTransferYesButton, HiddenWindow );
				m_yes_no_popup_large.SetMainText( TRANSFER_ID_CREATE_WINDOW_MAIN_TEXT);
				m_yes_no_popup_large.SetTitleText( TRANSFER_ID_CREATE_WINDOW_TITLE_TEXT );
				m_yes_no_popup_large.Show();
				break;
			default :
				break;
		}
	}

	/// <summary>
	/// 特典コードが受け取れた時、タイトルとアイテムを通知する
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="items">Items.</param>
	private void OnPresentCodeSuccess( string title, AppRequestPresentCode.CodeItem[] items )
	{
		// Items are joined with newlines and no leading one. For example, two items give "NameA
		// <count><unit>\nNameB <count><unit>", with counts formatted by
		// AppNumber.NumToCommaString. An empty array leaves the text empty.
		string main_text = "";
		for( int i = 0; i < items.Length; i++ )
		{
			main_text += ( i == 0 ? "" : "\n" ) + items[i].Name + " " + AppNumber.NumToCommaString( items[i].Count ) + items[i].Unit;
		}
		m_confirmation_popup.SetMainText( main_text );
		m_confirmation_popup.SetTitleText( title );
		m_confirmation_popup.SetButtonDelegate( HiddenWindow );
		m_confirmation_popup.Show();
	}

	/// <summary>
	/// Backボタンが押された時
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnBackButton(aeUIButtonComponent button)
	{
		// The back button is disabled again so directional input cannot select it while the panel
		// is closed.
		button.SetButtonEnabled( false ); //戻るボタンを十字ボタンで選択できないように
		SetContentsEnable( true );
		m_show_type = "";
	}

	/// <summary>
	/// ボタンの表示
	/// </summary>
	private void SetContentsEnable( bool enable )
	{
		for( int i = 0; i < m_contents_buttons.Count; i++ )
		{
			// Only colliders are toggled, so buttons stay visible but cannot be tapped.
			m_contents_buttons[i].GetComponent<Collider>().enabled = enable;
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void EndExecution()
	{
		// The popups are disposed and the cancel button is deleted, because they were created by
		// this scene outside its own panel.
		base.EndExecution();
		
		m_contents_buttons = null;

		m_tutorial_back_button = null;
		m_option_back_button = null;

		if( m_yes_no_popup_small != null )
		{
			m_yes_no_popup_small.Dispose();
			m_yes_no_popup_small = null;
		}
		if( m_yes_no_popup_large != null )
		{
			m_yes_no_popup_large.Dispose();
			m_yes_no_popup_large = null;
		}
		if( m_confirmation_popup != null )
		{
			m_confirmation_popup.Dispose();
			m_confirmation_popup = null;
		}

		if( m_cancel_button != null )
		{
			aeGameObject.Delete( m_cancel_button );
			m_cancel_button = null;
		}
	}
//=============================================================================
// AppEtcScene の中で呼ばれている関数
//=============================================================================
	/// <summary>
	/// 実行
	/// </summary>
	public override void Execution()
	{
		base.Execution();

		// InputWait, DownLoadEndWait, OpenSceneChangeWait and TutorialWait do nothing here;
		// callbacks move them on.
		switch( m_status )
		{
			case eSceneStatus.PopUpCreateWait:
				PopUpCreateWait();
				break;
			case eSceneStatus.InputWait:
				break;
			case eSceneStatus.AllDownLoadWait:
				AllDownLoadWait();
				break;
			case eSceneStatus.ReDownLoadWait:
				ReDownLoadWait();
				break;
			case eSceneStatus.DownLoadEndAction:
				DownLoadEndAction();
				break;
			case eSceneStatus.DownLoadEndWait:
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// DLを全て終えた時の処理
	/// </summary>
	private void DownLoadEndAction()
	{
		// After a re-download, for example, $download_type$ becomes the re-download title.
		m_confirmation_popup.SetMainText( DOWNLOAD_END_POPUP_MAIN_TEXT.Replace( "$download_type$", m_download_type_str ));
		m_confirmation_popup.SetTitleText( DOWNLOAD_END_POPUP_TITLE);
		m_confirmation_popup.SetButtonDelegate( OnDownloadEndYesButton );
		m_confirmation_popup.Show();

		// Moving to DownLoadEndWait right away makes this popup appear only once.
		m_status = eSceneStatus.DownLoadEndWait;

		m_cancel_button.SetActive( false );

		// Frees assets that nothing references any more after the bulk load.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// ダウンロード完了の案内でOK
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnDownloadEndYesButton(AppPopUpWindow window, aeUIButtonComponent button)
	{
		// Runs after a finished download of either kind and after the already-downloaded notice.
		AppAssetBundleAdd.SaveUseAllDownload();
		window.Hidden( null );

		m_status = eSceneStatus.InputWait;
	}

	/// <summary>
	/// PopUpの生成待ち
	/// </summary>
	private void PopUpCreateWait()
	{
		// Waits for all three popups, since later steps show any of them without checking.
		if( m_yes_no_popup_large.IsCreated() == true
			&& m_yes_no_popup_small.IsCreated() == true
			&& m_confirmation_popup.IsCreated() == true )
		{
			// Set before the effect starts so later Execution calls do not start it again.
			m_status = eSceneStatus.OpenSceneChangeWait;

			//シーンオープンへ
			aeSceneManager.GetInstance().OpenSceneCahngeEffect( ()=>{

				//チュートリアル
				if( AppTutorialHelper.FirstShow( AppTutorialDataHelper.eTutorialType.Etc, 0, null, new AppTutorial.AppTutorialPopupWindow.EndCallback( SetInputWait ) ) )
				{
					// FirstShow returned true, so a tutorial popup is open and SetInputWait runs
					// from its end callback instead.
					m_status = eSceneStatus.TutorialWait;
				}
				else
				{
					SetInputWait();
				}
			});
		}
	}

	/// <summary>
	/// 入力待ちへ
	/// </summary>
	private void SetInputWait()
	{
		m_status = eSceneStatus.InputWait;

		// Turns the scene's UI camera and the footer buttons back on, undoing what StartExecution
		// switched off.
		aeLayerManager.SetUICameraActive( m_handle_id, true );
		AppFooterUI.GetInstance().SetButtonActive( true );
	}

	/// <summary>
	/// タイトルへ戻らない時
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnMoveToTitleNoButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		HiddenWindow(  window,  button );
	}
	
	/// <summary>
	/// タイトルへ戻る時
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnMoveToTitleYesButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		// Disabled so a second press cannot fire while the window hides; the title scene loads
		// only after hiding completes.
		button.SetButtonEnabled( false );
		window.Hidden( (AppPopUpWindow hiddened_window)=>{

			aeSceneManager.GetInstance().MoveToTitleScene();
		} );
	}

	/// <summary>
	/// DLキャンセルでNo
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnDownloadNoButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		HiddenWindow(  window,  button );
	}

	/// <summary>
	/// 全てDL
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnAllDownloadYesButton(AppPopUpWindow window, aeUIButtonComponent button)
	{
		HiddenWindow(  window,  button );
		// Status is set before the asset list loads. From the next call on, AllDownLoadWait moves
		// to DownLoadEndAction once AppAssetBundleManager.IsRun is false.
		m_status = eSceneStatus.AllDownLoadWait;

		AppAssetBundleAdd.LoadList( ()=>{

			//更新あり
			if( AppAssetBundleAdd.IsAddAsset() == true )
			{
				// Cancel is offered only when there is something to download.
				m_cancel_button.SetActive( true );

				//ダウンロード
				AppAssetBundleAdd.AddDownload();
			}
			else
			{
				//通知
				m_confirmation_popup.SetMainText( DOWNLOAD_COMPLETED_MAIN_TEXT );
				m_confirmation_popup.SetTitleText( DOWNLOAD_COMPLETED_TITLE_TEXT );
				m_confirmation_popup.SetButtonDelegate( OnDownloadEndYesButton );
				m_confirmation_popup.Show();
				// With nothing to add, the run skips DownLoadEndAction and waits for OK on the
				// notice instead.
				m_status = eSceneStatus.DownLoadEndWait;
			}
        });
	}

	/// <summary>
	/// 全DL中
	/// </summary>
	private void AllDownLoadWait()
	{
		//DLリクエストがまだ残っているならまったほうがいい
		if( AppAssetBundleManager.IsRun() == true )
		{
			// Requests are still in progress; check again on the next Execution.
			return;
		}

		m_status = eSceneStatus.DownLoadEndAction;
	}

	/// <summary>
	/// 再ダウンロード
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnReDownloadYesButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		HiddenWindow(  window,  button );
		m_status = eSceneStatus.ReDownLoadWait;
		m_cancel_button.SetActive( true );
		AppAssetBundleAdd.AgainDownload();
	}

	/// <summary>
	/// 再DL中
	/// </summary>
	private void ReDownLoadWait()
	{
		// A re-download waits first for AppAssetBundleAdd.IsLoadList and then for the bundle
		// manager to go idle.
		if( AppAssetBundleAdd.IsLoadList() == false )
		{
			return;
		}

		if( AppAssetBundleManager.IsRun() == true )
		{
			return;
		}

		m_status = eSceneStatus.DownLoadEndAction;
	}

	/// <summary>
	/// ダウンロード中断ボタンが押された時
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnCancelButton( aeUIButtonComponent button )
	{
		// Kept disabled while the confirmation is open so it cannot be reopened; the Yes and No
		// handlers turn it back on.
		m_cancel_button_component.SetButtonEnabled( false );

		m_yes_no_popup_small.SetMainText( DOWNLOAD_CANCEL_POPUP_MAIN_TEXT );
		m_yes_no_popup_small.SetTitleText( DOWNLOAD_CANCEL_POPUP_TITLE);
		m_yes_no_popup_small.SetButtonDelegate( OnDownloadCancelYesButton, OnDownloadCancelNoButton );
		m_yes_no_popup_small.Show();
	}

	/// <summary>
	/// ダウンロードのキャンセルをしますか？でYes
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnDownloadCancelYesButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		HiddenWindow(  window,  button );
		m_cancel_button_component.SetButtonEnabled( true );
		m_cancel_button.SetActive( false );
		// Clears pending bundle requests. The status goes straight back to InputWait, so no
		// completion popup appears.
		AppAssetBundleManager.ResetRequest();
		m_status = eSceneStatus.InputWait;
	}

	/// <summary>
	/// ダウンロードのキャンセルをしますか？でNo
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnDownloadCancelNoButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		HiddenWindow(  window,  button );
		m_cancel_button_component.SetButtonEnabled( true );
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void HiddenWindow( AppPopUpWindow window, aeUIButtonComponent button )
	{
		window.Hidden( null );
	}

	/// <summary>
	/// 引き継ぎID発行 -Yes
	/// </summary>
	/// <param name="window">Window.</param>
	/// <param name="button">Button.</param>
	private void OnTransferYesButton( AppPopUpWindow window, aeUIButtonComponent button )
	{
		// The request starts only after the window has fully hidden. This scene receives the
		// result through OnSuccess or OnError.
		window.Hidden( ( hidden )=>{
			AppRequestTransferCreate r = new AppRequestTransferCreate( this );
			r.Request();
		});
	}

	/// <summary>
	/// HTTP成功した時
	/// </summary>
	public void OnSuccess( string id )
	{
		AppTransferOutputWindow window = new AppTransferOutputWindow();
		
		// The output window disposes itself when its close callback runs.
		window.Create( id, ()=>{
			window.Dispose();
		},null );
		window.Show();
	}

	/// <summary>
	/// HTTP失敗した時
	/// </summary>
	public void OnError( string error )
	{
	}

	//画面インして遷移有効化する
	private IEnumerator ScreenInAction( Action action )
	{
		// m_screen_in_time comes from the clip length read in StartExecution.
		yield return new WaitForSeconds( m_screen_in_time );

		if( action != null )
		{
			action();
		}
	}

	//表示しているアイテム設定
	private void SetShowType( eMainContents type )
	{
		switch( type )
		{
			case eMainContents.Option:

				m_show_type = eMainContents.Option.ToString();

				aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), true );
				aeLayerManager.SetUICameraActive( m_handle_id, true );
				break;
			case eMainContents.Tutorial:
				// Trace: the screen-in send event and the tutorial load-end event both land here.
				// The first call only moves "" to "TutorialWait". The second call sets "Tutorial"
				// and re-enables the cameras, whichever event comes first. When the field is
				// already "Tutorial", further calls do nothing.
				if( m_show_type == "" )
				{
					m_show_type = eMainContents.Tutorial.ToString()+"Wait";
				}
				else if ( m_show_type != eMainContents.Tutorial.ToString() )
				{
					m_show_type = eMainContents.Tutorial.ToString();

					aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), true );
					aeLayerManager.SetUICameraActive( m_handle_id, true );
				}
				break;

			default:
				break;
		}
	}
}

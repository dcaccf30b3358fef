/*
 * Drives the present list screen. After the server list has been fetched and saved, it shows the
 * stored presents in reverse file order, ten per page, in a table view. The player can receive one
 * present or everything on the current page. SetPage rereads the save file on every call and
 * refills m_present_list, which the table view callbacks read. Before a request, capacity checks
 * split presents into receivable and blocked ones, and m_is_connect holds off further requests.
 * After a success, the received ids are deleted from the file and the page is redrawn.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AppPresentScrollComponent : aeMonoBehaviourBase, aeTableViewDataInterface {

	/// <summary>
	/// Prefab for one table row; it is loaded once in Start and copied for each row.
	/// </summary>
	const string			UI_PATH								= "2D/UI/Prefab/UIP_PresentList";	

	/// <summary>
	/// Rows per page, used for the page count and the slice taken in SetPage.
	/// </summary>
	const int				LIST_COUNT							= 10;
	
	/// <summary>
	/// Current page, counted from 1; only SetPage assigns it.
	/// </summary>
	private int							m_now_page_count;

	private GameObject					m_prefab;
	
	private AppNumberComponent			m_page_num;
	
	private aeUIButtonComponent			m_prev_button;
	private aeUIButtonComponent			m_next_button;

	private aeUITableViewComponent		m_table_view;
	/// <summary>
	/// Holds only the presents on the shown page. The table view callbacks index into it, and the
	/// receive-all action checks and sends only these presents.
	/// </summary>
	private List<AppPresentData>		m_present_list			= new List<AppPresentData>();
	private aeUIButtonComponent			m_all_button;
	
	/// <summary>
	/// A single request object serves both single and bulk receives; its success callback is
	/// replaced right after each Request call.
	/// </summary>
	private AppRequestPresentAccept			m_request;

	private GameObject					m_not_have;
	
	/// <summary>
	/// Both popups are created once and reused. The medium one is chosen when more than five
	/// present names are listed.
	/// </summary>
	private AppPopUpWindow m_small_popup;
	private AppPopUpWindow m_medium_popup;
	
	/// <summary>
	/// Set while an accept request is in progress. For single receives it stays set until the
	/// result popup has finished hiding. The receive-all handler and GetPresent return early while
	/// it is set.
	/// </summary>
	private bool						m_is_connect;

	//================================================================================
	// 初期化
	//================================================================================
	void Start() {

		// All setup runs inside the reacquire callback, so the first SetPage reads the file that
		// the server response has just written.
		AppRequestPresentReacquire.Request( delegate {
			aeSceneManager.GetInstance().OpenSceneCahngeEffect();
			
			m_prefab		= aeResource.Load<GameObject>( UI_PATH );

			m_small_popup	= CreatePopup( AppPopUpWindow.eWindowSize.S );
			m_medium_popup	= CreatePopup( AppPopUpWindow.eWindowSize.M );
			
			m_request		= new AppRequestPresentAccept();

			// Child objects are found by their string keys, so the keys must match the objects in
			// the scene and the prefabs.
			AppItemTableComponent	table_view			= GetComponent<AppItemTableComponent>();
			AppItemTableComponent	component_page		= table_view.GetObjectFromKey( "Page"		).GetComponent<AppItemTableComponent>();
			AppItemTableComponent	component_present	= table_view.GetObjectFromKey( "Present"	).GetComponent<AppItemTableComponent>();

			m_not_have	= table_view.GetObjectFromKey( "NotHave" );
			
			m_table_view		= component_present.GetObjectFromKey( "TableView" )	.GetComponent<aeUITableViewComponent>();
			m_all_button		= component_present.GetObjectFromKey( "Button" )	.GetComponent<aeUIButtonComponent>();

			m_page_num			= component_page.GetObjectFromKey( "Num" )	.GetComponent<AppNumberComponent>();

			m_prev_button		= component_page.GetObjectFromKey( "Prev" )	.GetComponent<aeUIButtonComponent>();
			m_next_button		= component_page.GetObjectFromKey( "Next" )	.GetComponent<aeUIButtonComponent>();
			
			// Called only after every lookup above, because SetPage uses the page number, the
			// buttons, the table view and the NotHave object.
			SetPage( 1 );

			m_prev_button.RegistrButtonActionEvent( delegate( aeUIButtonComponent button ) {
				
				// SetPage ignores page 0, and the previous button is disabled on page 1.
				SetPage( m_now_page_count - 1 );
			} );
			
			m_next_button.RegistrButtonActionEvent( delegate( aeUIButtonComponent button ) {
				
				// A page past the last one is clamped inside SetPage.
				SetPage( m_now_page_count + 1 );
			} );
			
			m_all_button.RegistrButtonActionEvent( delegate( aeUIButtonComponent button ) {
				
				if ( m_is_connect ) {
					return;
				}
				
				// Nothing is shown on the current page, so there is nothing to receive.
				if ( m_present_list.Count == 0 ) {
					return;
				}

				OnAllGetButtonDown();
			} );
			
			// Cleared last, once all handlers are in place.
			m_is_connect = false;

		} );
	}

	//================================================================================
	// 値をセットする
	//================================================================================
	private void SetPage( int page ) {
		
		// Ignores page 0 and negative pages.
		if( page <= 0 ){
			return;
		}

		// Rereads the file on every call, so after deletions the page reflects what is stored.
		List<AppPresentData>	present_list	= new List<AppPresentData>( AppPresentDataList.GetPresentList().ToArray() );
		//なんか、古い順にしかGetできないので反転しておく。
		present_list.Reverse();

		// With no presents, the screen shows page 1 of 1, clears the table, disables all three
		// buttons and shows the NotHave object. m_present_list and m_now_page_count are left as
		// they were.
		if ( present_list.Count == 0 ) {

			m_page_num.SetCommonNumber( 1 );
			m_page_num.SetNumber( 1 );
			m_table_view.Reset();
			
			SetButtonEnable( m_prev_button, false );
			SetButtonEnable( m_next_button, false );
			SetButtonEnable( m_all_button, false );

			m_not_have.SetActive( true );
			
			return;
		}

		SetButtonEnable( m_all_button, true );

		m_not_have.SetActive( false );
		
		// Rounds the page count up: 23 presents give 23 / 10 = 2 with remainder 3, so 3 pages; 20
		// presents give exactly 2.
		int	page_count	= present_list.Count / LIST_COUNT;
		
		if( present_list.Count % LIST_COUNT != 0 ){
			page_count ++;
		}

		m_page_num.SetCommonNumber( page_count );

		// Clamps to the last page. Example: with 21 presents on page 3, receiving its only row
		// leaves 20, so the count drops to 2 and the page becomes 2.
		if( page > page_count ){
			page	= page_count;
		}
		
		m_now_page_count	= page;
		
		m_page_num.SetNumber( m_now_page_count );
		
		// Four cases follow. On the first of several pages only next is enabled, on a middle page
		// both are, and on the last of several only previous is. With a single page, the final
		// branch disables both.
		if( m_now_page_count == 1 && m_now_page_count < page_count ){
			SetButtonEnable( m_prev_button, false );
			SetButtonEnable( m_next_button, true );
			
		}else if( m_now_page_count > 1 && m_now_page_count < page_count ){
			SetButtonEnable( m_prev_button, true );
			SetButtonEnable( m_next_button, true );
			
		}else if( m_now_page_count > 1 && m_now_page_count == page_count ){
			SetButtonEnable( m_prev_button, true );
			SetButtonEnable( m_next_button, false );
			
		}else{
			SetButtonEnable( m_prev_button, false );
			SetButtonEnable( m_next_button, false );
			
		}

		m_present_list.Clear();
		// Setting Capacity to 0 after Clear also releases the old backing array.
		m_present_list.Capacity	= 0;

		// Page 3 starts at index 20 and takes rows 20 to 29, or fewer on the last page.
		int	start_index	= ( m_now_page_count - 1 ) * LIST_COUNT;
		
		for( int index = 0 ; index < present_list.Count ; index ++ ){
			
			if( start_index <= index && index < start_index + LIST_COUNT ){
				m_present_list.Add( present_list[ index ] );
			}
		}

		// Resetting and then initializing with this component as the data source makes the table
		// view ask for the item count and the row objects again.
		m_table_view.Reset();
		m_table_view.Initialize( this );
	}

	//================================================================================
	// プレゼントの取得
	//================================================================================
	private void GetPresent( AppPresentData present ) {

		// The capacity check runs before the m_is_connect guard, so a blocked present shows its
		// popup even while a request is pending.
		if( !IsGet( present ) ){
			m_small_popup.SetMainText( GetPresentName( present ) + "\n" + "所持数上限の為、\n受け取れませんでした。" );
			m_small_popup.Show();
			
			m_small_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
				m_small_popup.Hidden();
			} } );

			return;
		}
		
		if ( m_is_connect ) {
			return;
		}
		
		// Set before sending; it is cleared only when the success popup has finished hiding, not
		// when the response arrives.
		m_is_connect	= true;
		
		m_request.Request( new int[]{ present.GetID() } );
		m_request.SetSuccessCallBack( delegate() {
			
			m_small_popup.SetMainText( GetPresentName( present ) + "\n" + "を受け取りました。" );
			m_small_popup.Show();

			m_small_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
				
				// After hiding, the shared popup's button goes back to a plain hide for its next
				// use, and requests are allowed again.
				window.Hidden( delegate( AppPopUpWindow window_hidden ) {
					
					window.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window_popup, aeUIButtonComponent button_popup ) {
						
						window.Hidden();
					} } );
					
					m_is_connect = false;
				} );
			} } );
			
			// Removes the present from the file and redraws the current page, which rebuilds the
			// rows.
			AppPresentDataList.DeletePresent( present.GetID() );
			SetPage( m_now_page_count );
		} );
	}

	//================================================================================
	// 全て受取
	//================================================================================
	private void OnAllGetButtonDown() {

		List<AppPresentData> not_get_present;
		List<AppPresentData> get_present;

		// Only the current page's presents are checked. Presents whose category is outside the
		// switch in IsGet go into neither list, so they are not sent.
		IsGet( m_present_list.ToArray(), out get_present, out not_get_present );

		if ( get_present.Count > 0 ) {

			// More than five received names use the medium popup.
			AppPopUpWindow	popup	= get_present.Count > 5 ? m_medium_popup : m_small_popup;

			int[]	id_list		= new int[ get_present.Count ];
			string	text = string.Empty;
			
			for ( int index = 0; index < get_present.Count; index ++ ) {
				text += GetPresentName( get_present[ index ] ) + "\n";
				id_list[ index ] = get_present[ index ].GetID();
			}

			// Unlike the single receive, this flag is cleared as soon as the success callback
			// runs, before the popup closes.
			m_is_connect	= true;

			m_request.Request( id_list );
			m_request.SetSuccessCallBack( delegate() {
				m_is_connect	= false;

				// Each id triggers its own file read and rewrite.
				for( int index = 0 ; index < id_list.Length ; index ++ ){
					AppPresentDataList.DeletePresent( id_list[ index ] );
				}

				SetPage( m_now_page_count );

				popup.SetMainText( text + "を受け取りました。" );

				popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window, aeUIButtonComponent button ) {

					// Blocked presents are listed only after the success popup has hidden. If
					// nothing could be received, the else branch lists them at once.
					window.Hidden( delegate( AppPopUpWindow window_hidden ) {
						
						if ( not_get_present.Count > 0 ) {
							ShowNotGetPopup( not_get_present );
						}
					} );
				} } );

				popup.Show();
			} );

		} else {
			
			if ( not_get_present.Count > 0 ) {
				ShowNotGetPopup( not_get_present );
			}
		}
	}

	//================================================================================
	// 受け取れなかったプレゼントを表示
	//================================================================================
	private void ShowNotGetPopup( List<AppPresentData> not_get_presents ) {

		string	text = string.Empty;
		
		// Puts one present name per line.
		for ( int index = 0; index < not_get_presents.Count; index ++ ) {
			text += GetPresentName( not_get_presents[ index ] ) + "\n";
		}


		AppPopUpWindow	popup	= not_get_presents.Count > 5 ? m_medium_popup : m_small_popup;

		// Sets the title on the shared popup object.
		popup.SetTitleText( "プレゼントを受け取れません。" );
		popup.SetMainText( text + "は所持数上限の為、\n受け取れませんでした。" );
		popup.Show();
		
		popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
			window.Hidden();
		} } );
	}

	//================================================================================
	// Coroutine 呼ぶと、ポップアップで全て受け取れます。
	//================================================================================
	private IEnumerator GetAllPresent(){

		// Coroutine form of receive-all. It walks the blocked presents one popup at a time: each
		// frame it yields, and whenever no popup is showing it shows the next one. Closing that
		// popup moves the index forward. Afterwards it sends the receivable ids, and m_is_connect
		// is cleared only when the result popup has hidden.
		List<AppPresentData>	get_present;
		List<AppPresentData>	not_get_present;

		IsGet( m_present_list.ToArray(), out get_present, out not_get_present );
		
		AppPopUpWindow	use_popup	= m_small_popup;

		int		not_get_index	= 0;

		bool	show_not_get_popup	= false;

		// Runs until the index passes the last blocked present; with none blocked, the loop is
		// skipped.
		while( not_get_index <= not_get_present.Count - 1 ){

			if( !show_not_get_popup ){
				use_popup.SetMainText( GetPresentName( not_get_present[ not_get_index ] ) + "\n" + "所持数上限の為、\n受け取れませんでした。" );
				use_popup.Show();
				
				use_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
					
					use_popup.Hidden( delegate( AppPopUpWindow window_hidden ) {
						
						
						use_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window_popup, aeUIButtonComponent button_popup ) {
							
							use_popup.Hidden();
						} } );

						show_not_get_popup	= false;

						not_get_index ++;
					} );
				} } );
				
				// Set right after showing, so the next frames wait until the close handler clears
				// it.
				show_not_get_popup	= true;
			}

			yield return null;
		}

		// If nothing can be received, the coroutine ends after the blocked popups.
		if( get_present.Count == 0 ){
			yield break;
		}
		
		if ( get_present.Count > 5 ) {
			use_popup	= m_medium_popup;
		} else {
			use_popup	= m_small_popup;
		}

		string text = string.Empty;
		
		int[]	id_list		= new int[ get_present.Count ];
		
		for ( int index = 0; index < get_present.Count; index ++ ) {
			
			text += GetPresentName( get_present[ index ] ) + "\n";
			
			id_list[ index ] = get_present[ index ].GetID();
		}

		m_is_connect	= true;

		m_request.Request( id_list );
		m_request.SetSuccessCallBack( delegate() {
			
			use_popup.SetMainText( text + "を受け取りました。" );
			use_popup.Show();
			
			use_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
				
				use_popup.Hidden( delegate( AppPopUpWindow window_hidden ) {
					
					
					use_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ delegate( AppPopUpWindow window_popup, aeUIButtonComponent button_popup ) {

						use_popup.Hidden();
					} } );
					
					m_is_connect = false;
				} );
			}  } );

			for( int index = 0 ; index < id_list.Length ; index ++ ){
				AppPresentDataList.DeletePresent( id_list[ index ] );
			}
			
			SetPage( m_now_page_count );
		} );
	}

	//================================================================================
	// プレゼント名を取得
	//================================================================================
	private string GetPresentName( AppPresentData present ) {
		// Builds the name, a space, the count formatted by AppNumber.NumToCommaString, then the
		// unit name with no space before it.
		return present.GetName() + " " + AppNumber.NumToCommaString( present.GetCount() ) + present.GetUnit();
	}

	//================================================================================
	// ボタンの有効無効セット
	//================================================================================
	private void SetButtonEnable( aeUIButtonComponent button, bool enable ) {
		// Also dims the child named "Tex" to half alpha when disabled. Without that child, only
		// the button state changes.
		button.SetButtonEnabled( enable );

		GameObject	tex	= aeGameObject.GetObjectChild( button.gameObject, "Tex" );
		
		if( tex ){
			if( enable ){
				tex.GetComponent<UIWidget>().alpha	= 1;
			}else{
				tex.GetComponent<UIWidget>().alpha	= 0.5f;
			}
		}
	}

	//================================================================================
	// ポップアップウィンドウデータ作成
	//================================================================================
	private AppPopUpWindow CreatePopup( AppPopUpWindow.eWindowSize size ) {
		// Creates a popup with one Close button (the colour array holds one default value) whose
		// press hides the window. Title and size are set before Create.
		AppPopUpWindow	popup	= new AppPopUpWindow();
		popup.SetButtonCount( 1 );
		popup.SetButtonType( new AppPopUpWindow.eButtonType[]{ AppPopUpWindow.eButtonType.Close } );
		popup.SetButtonCollor( new AppPopUpWindow.eButtonCollor[ 1 ] );
		popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ 
			delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
			window.Hidden();
		} } );
		popup.SetTitleText( "プレゼント受け取り" );
		popup.SetWindowSize( size );
		popup.Create();

		return popup;
	}

	//==========================================================
	// <P>アイコンテクスチャセット</P>
	// @param AppUITextureComponent	icon
	// @return なし
	//==========================================================
	private void SetIcon( AppUITextureComponent icon, AppPresentData present ) {

		AppItemCategory.eItemCategoryID	get_category	= (AppItemCategory.eItemCategoryID)present.GetCategoryID();

		// Currency and ticket categories pick the image by category alone, while cards and gallery
		// items also need the item id. Any other category leaves the icon unchanged.
		switch ( get_category ) {
		case AppItemCategory.eItemCategoryID.None:
		case AppItemCategory.eItemCategoryID.Stone:
		case AppItemCategory.eItemCategoryID.StoneFree:
		case AppItemCategory.eItemCategoryID.Money:
		case AppItemCategory.eItemCategoryID.GachaPoint:
		case AppItemCategory.eItemCategoryID.StaminaTicket:
		case AppItemCategory.eItemCategoryID.GachaTicket:
		case AppItemCategory.eItemCategoryID.ContinueTicket:

			icon.ChangeImage( get_category );
			break;

		case AppItemCategory.eItemCategoryID.Card:
		case AppItemCategory.eItemCategoryID.GalleryItem:
			icon.ChangeImage( get_category, present.GetItemID(), null );
			break;
		}
	}

	//================================================================================
	// 取得出来るかどうかの判定
	private bool IsGet( AppPresentData present ) {

		// Adds the present's count to the current holding and refuses it if the sum exceeds the
		// limit. The card limit comes from the user's possession value, and the other limits come
		// from AppMasterConfig. Example: money 900 with limit 1000 refuses 150 (1050) but accepts
		// 100 (1000, since equal passes).
		AppUserData	user_data	= AppUser.GetUser();

		switch ( (AppItemCategory.eItemCategoryID)present.GetCategoryID()) {
		case AppItemCategory.eItemCategoryID.Card:
			if( AppUserCardManager.GetInstance().GetCardList().Count + present.GetCount() > user_data.GetCardPossession() ){
				return false;
			}
			break;
		case AppItemCategory.eItemCategoryID.ContinueTicket:
			if( user_data.GetContinueTicket() + present.GetCount() > AppMasterConfig.GetMaxContinueItemCount() ) {
				return false;
			}
			break;
		case AppItemCategory.eItemCategoryID.GachaPoint:
			if( user_data.GetFreeGachaPoint() + present.GetCount() > AppMasterConfig.GetMaxGachaPoint() ){
				return false;
			}
			break;
		case AppItemCategory.eItemCategoryID.GachaTicket:
			if( user_data.GetGachaTicket() + present.GetCount() > AppMasterConfig.GetMaxGachaItemCount() ){
				return false;
			}
			break;
		case AppItemCategory.eItemCategoryID.Money:
			if( user_data.GetMoney() + present.GetCount() > AppMasterConfig.GetMaxMoney() ){
				return false;
			}
			break;
		case AppItemCategory.eItemCategoryID.StaminaTicket:
			if( user_data.GetHealTicket() + present.GetCount() > AppMasterConfig.GetMaxStaminaItemCount() ){
				return false;
			}
			break;
		case AppItemCategory.eItemCategoryID.Stone:
		// Both stone categories are checked against the combined stone total.
		case AppItemCategory.eItemCategoryID.StoneFree:
			if( user_data.GetAllStone() + present.GetCount() > AppMasterConfig.GetMaxStone() ){
				return false;
			}
			break;
		}

		// Any category not listed above is always accepted.
		return true;
	}
	
	//================================================================================
	// 渡したプレゼント全てのうち、受け取れるかどうかの判定
	private void IsGet( AppPresentData[] present_list, out List<AppPresentData> get_present, out List<AppPresentData> not_get_present ) {

		// Works like the single check but keeps running totals, so earlier presents in the array
		// use up room for later ones, and a refused present's count is subtracted back. Example:
		// money 900, limit 1000, presents 50, 100 and 30 give 950 (accepted), 1050 (refused, back
		// to 950) and 980 (accepted).
		get_present		= new List<AppPresentData>();
		not_get_present	= new List<AppPresentData>();

		AppUserData	user_data	= AppUser.GetUser();

		int	card_count				= AppUserCardManager.GetInstance().GetCardList().Count;
		int	charcoin_count			= user_data.GetContinueTicket();
		int	free_charcoin_count		= user_data.GetFreeGachaPoint();
		int	gacha_ticket_count		= user_data.GetGachaTicket();
		int	money_count				= user_data.GetMoney();
		int	heal_ticket_count		= user_data.GetHealTicket();
		int	free_stone_count		= user_data.GetAllStone();


		// Array order decides which presents get the remaining room first.
		for( int index = 0 ; index < present_list.Length ; index ++ ){

			AppPresentData								present		= present_list[ index ];
			AppItemCategory.eItemCategoryID				category	= (AppItemCategory.eItemCategoryID)present_list[ index ].GetCategoryID();

			switch ( category ) {
			case AppItemCategory.eItemCategoryID.Card:
				card_count	+= present.GetCount();

				if( card_count > user_data.GetCardPossession() ){
					not_get_present.Add( present );
					card_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			case AppItemCategory.eItemCategoryID.ContinueTicket:
				charcoin_count	+= present.GetCount();

				if( charcoin_count > AppMasterConfig.GetMaxContinueItemCount() ) {
					not_get_present.Add( present );
					charcoin_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			case AppItemCategory.eItemCategoryID.GachaPoint:
				free_charcoin_count	+= present.GetCount();

				if( free_charcoin_count > AppMasterConfig.GetMaxGachaPoint() ){
					not_get_present.Add( present );
					free_charcoin_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			case AppItemCategory.eItemCategoryID.GachaTicket:
				gacha_ticket_count	+= present.GetCount();

				if( gacha_ticket_count > AppMasterConfig.GetMaxGachaItemCount() ){
					not_get_present.Add( present );
					gacha_ticket_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			case AppItemCategory.eItemCategoryID.Money:
				money_count	+= present.GetCount();

				if( money_count > AppMasterConfig.GetMaxMoney() ){
					not_get_present.Add( present );
					money_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			case AppItemCategory.eItemCategoryID.StaminaTicket:
				heal_ticket_count	+= present.GetCount();

				if( heal_ticket_count > AppMasterConfig.GetMaxStaminaItemCount() ){
					not_get_present.Add( present );
					heal_ticket_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			case AppItemCategory.eItemCategoryID.Stone:
			case AppItemCategory.eItemCategoryID.StoneFree:
				free_stone_count	+= present.GetCount();

				if( free_stone_count > AppMasterConfig.GetMaxStone() ){
					not_get_present.Add( present );
					free_stone_count -= present.GetCount();
				}else{
					get_present.Add( present );
				}
				break;
			}
		}
	}

	//==========================================================
	// <P>テーブルビューのインスタンスを要求する by aeUITableView</P>
	// @param int(in)				index			要求するインスタンスのインデックス番号
	// @param aeUITableView(in)		table_view		要求されたテーブルビューの参照
	// @return GameObject	
	//==========================================================
	public GameObject GetTableItemObject( int index, aeUITableViewComponent table_view ) {

		// Every row is a fresh copy of the prefab.
		GameObject				item			= aeGameObject.Copy<GameObject>( m_prefab );
		AppItemTableComponent	item_component	= aeGameObject.GetComponent<AppItemTableComponent>( item );

		// The index is the row within the current page, not within the whole list.
		AppPresentData			present			= m_present_list[ index ];

		AppUITextureComponent	component_icon	= item_component.GetObjectFromKey( "Icon" ).GetComponent<AppUITextureComponent>();
		SetIcon( component_icon, present );
		
		UILabel	label_name	= item_component.GetObjectFromKey( "Name" ).GetComponent<UILabel>();
		label_name.text	= present.GetName();
		label_name.text	+= " " + AppNumber.NumToCommaString( present.GetCount() );
		label_name.text	+= AppItemCategory.GetItemCategoryUnitName( (AppItemCategory.eItemCategoryID)present.GetCategoryID() );

		UILabel	label_note	= item_component.GetObjectFromKey( "Note" ).GetComponent<UILabel>();
		label_note.text	= present.GetNote();

		UILabel	label_date	= item_component.GetObjectFromKey( "Date" ).GetComponent<UILabel>();
		label_date.text	= present.GetDate();

		aeUIButtonComponent	button	= item_component.GetObjectFromKey( "Button" ).GetComponent<aeUIButtonComponent>();
		// The closure captures this row's present, so the button receives that present.
		button.RegistrButtonActionEvent( delegate( aeUIButtonComponent callback ) {
			GetPresent( present );
		} );

		return item;
	}

	//==========================================================
	// <P>テーブルビューのアイテムサイズを要求する by aeUITableView</P>
	// @param int(in)				index			要求するインスタンスのインデックス番号
	// @param aeUITableView(in)		table_view		要求されたテーブルビューの参照
	// @return Vector2	
	//==========================================================
	public Vector2 GetTableItemSize( int index, aeUITableViewComponent table_view ) {
		
		// The prefab's bounds are measured relative to the table view's transform, and the extents
		// are scaled by 4 and divided by the screen height. The index is ignored, so every row
		// gets the same size.
		return ( Vector2 )( NGUIMath.CalculateRelativeWidgetBounds( m_table_view.gameObject.transform, m_prefab.transform, true ).extents * 4 / aeViewPort.GetScreenHeight() ); 
	}

	//==========================================================
	// <P>テーブルビューのアイテム総数</P>
	// @param aeUITableView(in)		table_view		要求されたテーブルビューの参照
	// @return アイテム総数	
	//==========================================================
	public int GetTableItemCount( aeUITableViewComponent table_view ) {
		// The current page's row count, at most LIST_COUNT.
		return m_present_list.Count;
	}

}

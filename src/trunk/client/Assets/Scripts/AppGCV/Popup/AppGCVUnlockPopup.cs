/*
 * Handles taps on gallery items that are not yet owned. It shows an unlock-condition or notice
 * popup, or a purchase popup for sellable items. The constructor receives the lists it rebuilds: a
 * map for background, cloth, hair and possession lists, plus the set list and attachment menu; the
 * map must hold those four types, as it is indexed directly. Sale and period notices and
 * successful purchases rebuild the list for the item's type, and Show records the item being
 * bought so BuySucess finds its list.
 */
using System.Collections.Generic;

/// <summary>
/// アイテム解放用ポップアップ
/// </summary>
public class AppGCVUnlockPopup
{
	//--------------------------------------------------------------------
	// フィールド変数
	
	Dictionary< AppGCV.eItemType, AppGCVListBase > m_menu_list_data;
	AppGCVSetListComponent				m_set_list_menu;
	AppGCVAttachmentMenuComponent		m_attachment_menu;
	
	AppPopUpWindow						m_popup;
	AppDressPurchasePopup				m_purchase_popup;

	AppGCVMasterItem					m_purchase_item;

	//--------------------------------------------------------------------
	// パブリックメソッド
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppGCVUnlockPopup( Dictionary< AppGCV.eItemType, AppGCVListBase > menu_data, AppGCVSetListComponent set_list_menu, AppGCVAttachmentMenuComponent attachment_menu )
	{
		m_menu_list_data	= menu_data;
		m_set_list_menu		= set_list_menu;
		m_attachment_menu	= attachment_menu;

		// One notice popup is built here and reused by Show, with a single red confirmation button
		// that only hides it.
		m_popup = new AppPopUpWindow();
		m_popup.SetWindowSize( AppPopUpWindow.eWindowSize.M );
		m_popup.SetButtonCount( 1 );
		m_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] {
			AppPopUpWindow.eButtonCollor.Red,
		});
		m_popup.SetButtonType(new AppPopUpWindow.eButtonType[] {
			AppPopUpWindow.eButtonType.Confirmation,
		});
		m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
			(AppPopUpWindow window, aeUIButtonComponent button) => {
				m_popup.Hidden();
			},
		});
		m_popup.Create();

		// Purchase results come back through BuySucess and BuyFailed.
		m_purchase_popup		= new AppDressPurchasePopup( BuySucess, BuyFailed );
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Show( AppGCVMasterItem item )
	{
		switch( item.GetUnlockType() )
		{
		case AppGCV.eUnlockType.StageClear:
			m_popup.SetTitleText( "開放条件" );
			m_popup.SetMainText( GetStageUnlockText( item ) );
			m_popup.Show();

			break;

		case AppGCV.eUnlockType.Code:
			m_popup.SetTitleText( "開放条件" );
			m_popup.SetMainText( "コード入力特典" );
			m_popup.Show();
			break;

		case AppGCV.eUnlockType.Capter:
			m_popup.SetTitleText( "開放条件" );
			m_popup.SetMainText( GetCapterUnlockText( item ) );
			m_popup.Show();
			break;

		case AppGCV.eUnlockType.Stone:
		case AppGCV.eUnlockType.Purchase:
			// Outside its showing period, a sellable item gets an expiry notice. Inside it, an
			// item whose sale display expired in its list gets a sale-ended notice. Both cases
			// rebuild the item's list.
			if( item.IsShowTime() ){
				if( !IsSaleEnd( item ) ){
					// Remembered so BuySucess rebuilds the list this item belongs to.
					m_purchase_item = item;
					m_purchase_popup.Show( item );
				}
				else{
					m_popup.SetTitleText( "セール終了" );
					m_popup.SetMainText( "このアイテムのセール期間が終了しました。" );
					m_popup.Show();
					// リスト作りなおし
					ResetMenuList( item );
				}
			}
			else{
				m_popup.SetTitleText( "購入期限切れ" );
				m_popup.SetMainText( "このアイテムの販売期間が終了しました。" );
				m_popup.Show();
				// リスト作りなおし
				ResetMenuList( item );
			}
			break;

		// Other unlock types show nothing.
		default:

			break;
		}
	}

	bool IsSaleEnd( AppGCVMasterItem item )
	{
		AppGCV.eItemType item_type = item.GetItemType();
		int item_id = item.GetItemID();

		switch( item_type ){
		case AppGCV.eItemType.BG:
		case AppGCV.eItemType.Cloth:
		case AppGCV.eItemType.Hair:
		case AppGCV.eItemType.Possession:
			// menu_data must contain this type, as the dictionary indexer throws for a missing
			// key.
			return m_menu_list_data[item_type].IsSaleEnd( item_id );
		case AppGCV.eItemType.Attachment:
			return m_attachment_menu.IsSaleEnd( item_id );
		case AppGCV.eItemType.Set:
			return m_set_list_menu.IsSaleEnd( item_id );
		}
		// Other item types never count as sale-ended.
		return false;
	}

	void ResetMenuList( AppGCVMasterItem item )
	{
		AppGCV.eItemType item_type = item.GetItemType();
		switch( item_type ){
		case AppGCV.eItemType.BG:
		case AppGCV.eItemType.Cloth:
		case AppGCV.eItemType.Hair:
		case AppGCV.eItemType.Possession:
			m_menu_list_data[item_type].ResetList();
			break;
		case AppGCV.eItemType.Attachment:
			// The attachment menu picks its list from the item's attachment type.
			m_attachment_menu.ResetList( item.GetItemID() );
			break;
		case AppGCV.eItemType.Set:
			m_set_list_menu.ResetList();
			break;
		}
	}

	/// <summary>
	/// Builds one line per stage in the unlock data, naming where the stage is and asking the
	/// player to clear it; stages or areas not found are skipped. For an event area, a deadline
	/// from the item's end date is appended once after all lines.
	/// </summary>
	string GetStageUnlockText( AppGCVMasterItem item )
	{
		if( item.GetUnlockType() != AppGCV.eUnlockType.StageClear ){
			return string.Empty;
		}

		string text = string.Empty;
		string event_limit_time = string.Empty;

		foreach( int stage_id in item.GetUnlockData() ){
			// The stage master is fetched again and searched linearly for each stage ID.
			AppMasterStage[] stage_list = AppMaster.GetStages();
			if( stage_list == null )	continue;
			AppMasterStage stage_data = null;
			for( int i = 0; i < stage_list.Length; i++ ){
				if( stage_list[i].GetId() == stage_id ){
					stage_data = stage_list[i];
					break;
				}
			}
			if( stage_data == null ) continue;
			
			AppMasterArea area_data = AppAreaDataHelper.GetInstance().GetAreaDataFromID( stage_data.GetAreaId() );
			if( area_data == null ) continue;
			
			AppEventType.eEventType event_type = area_data.GetEventType();
			switch( event_type ){
			case AppEventType.eEventType.Normal:
				text += "メインストーリー";
				break;
			case AppEventType.eEventType.NormalEvent:
				text += "イベント";
				System.DateTime endTime = item.GetEndDate();
				// Overwritten by each event stage, but always from the same item end date; the
				// fields are not zero-padded.
				event_limit_time = "(" + endTime.Year +"年"+ endTime.Month +"月"+ endTime.Day +"日"+ endTime.Hour +"時まで)";
				break;
			}
			// Area types other than Normal and NormalEvent add no prefix.
			text += area_data.GetNote() + stage_data.GetNote() + "をクリアしよう。\n";
		}
		return text + event_limit_time;
	}

	/// <summary>
	/// Works like the stage text, but each unlock entry is an area ID and each line names only the
	/// area.
	/// </summary>
	string GetCapterUnlockText( AppGCVMasterItem item )
	{
		if( item.GetUnlockType() != AppGCV.eUnlockType.Capter ){
			return string.Empty;
		}
		
		string text = string.Empty;
		string event_limit_time = string.Empty;
		
		foreach( int area_id in item.GetUnlockData() ){
			AppMasterArea area_data = AppAreaDataHelper.GetInstance().GetAreaDataFromID( area_id );
			if( area_data == null ) continue;
			
			AppEventType.eEventType event_type = area_data.GetEventType();
			switch( event_type ){
			case AppEventType.eEventType.Normal:
				text += "メインストーリー";
				break;
			case AppEventType.eEventType.NormalEvent:
				text += "イベント";
				System.DateTime endTime = item.GetEndDate();
				event_limit_time = "(" + endTime.Year +"年"+ endTime.Month +"月"+ endTime.Day +"日"+ endTime.Hour +"時まで)";
				break;
			}
			text += area_data.GetNote() + "をクリアしよう。\n";
		}
		return text + event_limit_time;
	}

	/// <summary>
	/// Rebuilds the list for the item most recently passed to the purchase popup by Show.
	/// </summary>
	void BuySucess()
	{
		ResetMenuList( m_purchase_item );
	}

	void BuyFailed()
	{
	}
}

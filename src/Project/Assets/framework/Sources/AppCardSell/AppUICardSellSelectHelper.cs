/*
 * Helper for picking cards to sell. Initialize binds the table view, the decide button, the cancel
 * button and the message labels, places the two buttons symmetrically, and fills the owned-count
 * and money labels. The list creator it builds calls UpdateMessage, which refreshes the coin label
 * from the selected cards. Deciding stores the selection in AppCardSellHelper before returning to
 * "UI_CardSellTopScene". Cancelling returns there without storing anything.
 */
using UnityEngine;
using System;

public class AppUICardSellSelectHelper : AppBaseCardSelectHelper
{
	#region members
	private aeUIButtonComponent m_cancel_button;
	private enum eContentsObject
	{
		TableView,
		DesideButton,
		Message,
		CancelButton
	}
	#endregion
	#region methods
	#region overrides
	public override void Initialize()
	{
		base.Initialize();
		GameObject content = FindUnderPanelObject( CONTENTS_OBJECT_NAME );
		AppItemTableComponent item_table = content.GetComponent<AppItemTableComponent>();
		m_table_view = item_table.GetObjectFromKey( eContentsObject.TableView.ToString() ).GetComponent<AppCardListViewComponent>();
		m_button = item_table.GetObjectFromKey( eContentsObject.DesideButton.ToString() ).GetComponent<aeUIButtonComponent>();
		m_button.RegistrButtonActionEvent( OnButton );
		AppItemTableComponent message_table = item_table.GetObjectFromKey( eContentsObject.Message.ToString() ).GetComponent<AppItemTableComponent>();
		m_message = Array.ConvertAll( message_table.OBJECT_LIST, (data) => data.OBJECT.GetComponent<UILabel>() );
		m_cancel_button = item_table.GetObjectFromKey( eContentsObject.CancelButton.ToString() ).GetComponent<aeUIButtonComponent>();
		m_cancel_button.RegistrButtonActionEvent( OnCancelButton );
		// Despite its name, this variable holds the cancel button parent's position. Only x is
		// replaced, so both buttons share that y and z.
		Vector3 scale = m_cancel_button.transform.parent.localPosition;

		// With a screen width of 720, the decide button's parent goes to x = 180 and the cancel
		// button's parent to x = -180.
		scale.x = aeViewPort.GetScreenWidth() / 4f;
		m_button.transform.parent.localPosition = scale;

		scale.x *= -1;
		m_cancel_button.transform.parent.localPosition = scale;

		// Labels are addressed by fixed index in OBJECT_LIST order, so index 1 is the owned count
		// and index 3 is the money held.
		m_message[1].text = "所持数 " + AppUserCardManager.GetInstance().GetCardList().Count + '/' + AppUser.GetUser().GetCardPossession();

		m_message[3].text = "所持" + AppItemCategory.GetItemCategoryName( AppItemCategory.eItemCategoryID.Money ) + ": "
				+ AppNumber.NumToCommaString( AppUser.GetUser().GetMoney() )
				+ AppItemCategory.GetItemCategoryUnitName( AppItemCategory.eItemCategoryID.Money );

	}
	protected override void OnButton( aeUIButtonComponent button )
	{
		base.OnButton( button );

		// The cast relies on CreateCreator having built an AppCardSellSelectListCreator.
		AppCardSellHelper.GetInstance().SetCardList( ((AppCardSellSelectListCreator)m_card_list_creator).GetCardList() );
		aeSceneManager.GetInstance().ChangeScene( "UI_CardSellTopScene" );
	}
	protected void OnCancelButton( aeUIButtonComponent button )
	{
		// Unlike OnButton, this skips the base handling and stores no card list, so the selection
		// is discarded.
		button.SetButtonEnabled( false );
		aeSceneManager.GetInstance().ChangeScene( "UI_CardSellTopScene" );
	}
	protected override void UpdateMessage()
	{
		AppUserCard[] card_list = ((AppCardSellSelectListCreator)m_card_list_creator).GetCardList();
		for( int i = 0; i < m_message.Length; i++ ) {
			// Each label index is read as an eMassageObject, and only the GetCoin label is
			// rewritten. The other labels keep the text set in Initialize.
			eMassageObject massage_object = (eMassageObject)i;
			switch( massage_object ) {
            case eMassageObject.GetCoin:
                    // The coin gain is computed from the currently selected cards,
                    // comma-formatted, and followed by the money unit name.
                    m_message[i].text = "入手" + AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money) + ": "
                        + AppNumber.NumToCommaString(AppDeckHelper.GetSellMoneyList(card_list))
                        + AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Money);
				break;
			default:
				break;
			}
		}
	}
	protected override void CreateCreator()
	{
		m_card_list_creator = new AppCardSellSelectListCreator();
		m_card_list_creator.SetTableView( m_table_view );
		m_card_list_creator.SetOnCardTaped( OnCardTaped );
		m_card_list_creator.SetUpdateMessage( UpdateMessage );
		m_card_list_creator.SetDeck(AppUserCardManager.GetInstance().GetDeck());
	}
	#endregion
	#endregion
}

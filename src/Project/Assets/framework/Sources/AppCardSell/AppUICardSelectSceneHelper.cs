/*
 * Helper for the card selection screen. Initialize binds the table view, the cancel button and the
 * message labels from the contents item table. The cancel button returns to "UI_CardTopScene". The
 * first label shows the owned card count against the possession limit. The list creator is a plain
 * AppCardListCreator that reacts to clicks and is given the user's deck.
 */
using UnityEngine;
using System;

public class AppUICardSelectSceneHelper : AppBaseCardSelectHelper
{
	#region members
	private enum eContentsObject
	{
		TableView,
		CancelButton,
		Message,
	}
	#endregion
	#region methods

	#region overrides
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		GameObject content = FindUnderPanelObject( CONTENTS_OBJECT_NAME );
		AppItemTableComponent item_table = content.GetComponent<AppItemTableComponent>();
		// Lookup keys are the enum member names, so renaming a member changes which table entry is
		// found.
		m_table_view = item_table.GetObjectFromKey( eContentsObject.TableView.ToString() ).GetComponent<AppCardListViewComponent>();
		m_button = item_table.GetObjectFromKey( eContentsObject.CancelButton.ToString() ).GetComponent<aeUIButtonComponent>();
		m_button.RegistrButtonActionEvent( OnButton );
		AppItemTableComponent message_table = item_table.GetObjectFromKey( eContentsObject.Message.ToString() ).GetComponent<AppItemTableComponent>();
		// Labels are kept in OBJECT_LIST order, and UpdateMessage writes only to index 0.
		m_message = Array.ConvertAll( message_table.OBJECT_LIST, (data) => data.OBJECT.GetComponent<UILabel>() );
	}
	/// <summary>
	/// ボタンイベント
	/// </summary>
	/// <param name="button">ボタン</param>
	protected override void OnButton( aeUIButtonComponent button )
	{
		base.OnButton( button );
        aeSceneManager.GetInstance().ChangeScene("UI_CardTopScene");
	}
	/// <summary>
	/// メッセージ反映
	/// </summary>
	protected override void UpdateMessage()
	{
		int num = AppUserCardManager.GetInstance().GetCardList().Count;
        // With 37 cards and a limit of 100, the label reads "所持数 37/100".
        m_message[0].text = "所持数 " + num + '/' + AppUser.GetUser().GetCardPossession();
	}
	/// <summary>
	/// クリエイター生成
	/// </summary>
	protected override void CreateCreator()
	{
		m_card_list_creator = new AppCardListCreator();
		m_card_list_creator.SetTableView( m_table_view );
		m_card_list_creator.SetTrigger( AppCardDetailsComponent.eTrigger.Click );
        m_card_list_creator.SetDeck(AppUserCardManager.GetInstance().GetDeck());
	}
	#endregion
	#endregion
}

/*
 * Runs the card-sell top screen as a state machine that Execution advances once per frame.
 * StartExecution builds the UI helper from the distinct resource IDs of the cards queued for sale,
 * and waits until the helper has loaded. The helper's sell button leads to a confirmation popup:
 * Yes sends a sell request with the card IDs, and No returns to input. AppRequestCardSell answers
 * through OnSuccess or OnError, and both re-enable the UI. On success the selection is cleared,
 * and on the next frame the screen resets to its empty state.
 */
using UnityEngine;

public class AppCardSellTopScene : aeSceneBase , AppRequestCardSell.ResponseCardSell
{
	/// <summary>
	/// Action states do their work once from Execution and then move straight to a wait state, so a
	/// popup or request is never repeated across frames.
	/// </summary>
	private enum eSceneStatus
	{
		LoadWait,		// ロード待ち
		InputWait,		// 操作待ち
		ConfirmationAction, //確認リクエスト
		ConfirmationWait, //確認中
		SellAction,		// 売却リクエスト
		SellWait,		// 売却待ち
		SellAfter,      //売却後
		End,
	}
	private string CONFIRMATION_TITLE       = "カード売却";
	/// <summary>
	/// The $item$, $count$ and $unit$ placeholders are replaced in ConfirmationAction with the
	/// money category name, the comma-formatted sale total and the money unit name.
	/// </summary>
	private string CONFIRMATION_MESSAGE     = 
		"[000000]売却を行ってよろしいですか？\n\n" +
		"入手$item$ $count$$unit$\n";
	/// <summary>
	/// This is appended on its own line, but only when MaterialsContainsRareCard reports true.
	/// </summary>
	private string CONFIRMATION_MESSAGE_RARE     = 
		"[ff0000]R以上のカードが含まれます。[-]";

	/// <summary>
	/// The popup is built on the first confirmation and reused after that; its button delegates
	/// capture this scene's state.
	/// </summary>
	private AppPopUpWindow						m_popup;

	private AppUICardSellTopHelper				m_helper;
	private eSceneStatus						m_status;
	
	public override void StartExecution()
	{
		base.StartExecution();
		AppUserCard[] sell_list = AppCardSellHelper.GetInstance().GetCardList();

		// Duplicate resource IDs are dropped so each icon material is requested once; cards with
		// resources 5, 5 and 7 give [5, 7]. A null list gives an empty list, which makes the
		// helper skip material creation.
		System.Collections.Generic.List<int> id_list = new System.Collections.Generic.List<int>();
		if(sell_list != null )
		{
			for(int i = 0; i < sell_list.Length; i++)
			{
				if(!id_list.Contains(sell_list[i].GetResourceID()))
				{
					id_list.Add(sell_list[i].GetResourceID());
				}
			}
		}
		m_helper = new AppUICardSellTopHelper(id_list);
		m_helper.SetOnSelButton(OnSynthesisButton);

		m_status = eSceneStatus.LoadWait;
	}

	public override void Execution()
	{
		base.Execution();
		// The wait states do nothing here; only button delegates or request callbacks move them
		// on.
		switch( m_status )
		{
		case eSceneStatus.LoadWait:
			LoadWait();
			break;
		case eSceneStatus.InputWait:
			break;
		case eSceneStatus.SellAction:
			SynthesisAction();
			break;
		case eSceneStatus.SellWait:
			break;

		case eSceneStatus.End:
			break;
		case eSceneStatus.ConfirmationAction:
			ConfirmationAction();
			break;
		case eSceneStatus.ConfirmationWait:
			break;
		case eSceneStatus.SellAfter:
			SellAfter();
			break;
		}
	}
	
	private void OnSynthesisButton( aeUIButtonComponent button )
	{
		// Inputs are disabled at once so that nothing can be pressed again before the popup
		// appears on the next frame.
		m_helper.SetSceneContentsActive( false );
		m_status = eSceneStatus.ConfirmationAction;
	}

	private void LoadWait()
	{
		// Loading is polled each frame, and InitializeSetting runs only once because the status
		// then leaves LoadWait.
		if( m_helper.HasLoaded() )
		{
			m_helper.InitializeSetting();
			aeSceneManager.GetInstance().OpenSceneCahngeEffect();
			m_status = eSceneStatus.InputWait;
		}
	}
	
	private void SynthesisAction()
	{
		AppRequestCardSell request = new AppRequestCardSell( this );
		// Each card's own ID is sent, not its resource ID, so two cards of the same resource are
		// both sold.
		request.Request( System.Array.ConvertAll<AppUserCard, int> (AppCardSellHelper.GetInstance().GetCardList(), ( AppUserCard card ) => { return card.GetID (); }) );
		m_status = eSceneStatus.SellWait;
	}
	
	private void ConfirmationAction()
	{
		// The status changes first so that this method runs only once per confirmation.
		m_status = eSceneStatus.ConfirmationWait;
		m_helper.SetSceneContentsActive( false );

		AppFooterUI.GetInstance().SetButtonActive( false );
	
		// The popup is configured only once; later confirmations just show it again and refresh
		// its text.
		if( m_popup == null ){
			m_popup = new AppPopUpWindow();
			m_popup.SetButtonCount(2);
			// The order No, Yes matches the colour and delegate arrays, so index 0 cancels and
			// index 1 sells.
			m_popup.SetButtonType( 
				new AppPopUpWindow.eButtonType[] { 
					AppPopUpWindow.eButtonType.No, 
					AppPopUpWindow.eButtonType.Yes 
				} );
			m_popup.SetButtonCollor( 
				new AppPopUpWindow.eButtonCollor[] {
					AppPopUpWindow.eButtonCollor.Blue,
					AppPopUpWindow.eButtonCollor.Red
				} );
			m_popup.SetTitleText(CONFIRMATION_TITLE);
			m_popup.SetMainTextColor(UnityEngine.Color.white);
			m_popup.SetButtonDelegate(
				new AppPopUpWindow.OnButtonDownDelegate[] {
					delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
						AppFooterUI.GetInstance().SetButtonActive( true );
						
						m_status = eSceneStatus.InputWait;
						m_helper.SetSceneContentsActive( true );
						m_popup.Hidden();
					} ,
					delegate( AppPopUpWindow window, aeUIButtonComponent button ) {
						m_helper.SetSceneContentsActive( false );
	
						// The footer stays disabled until OnSuccess or OnError; the request itself
						// is sent on the next Execution.
						m_status = eSceneStatus.SellAction;
						m_popup.Hidden();
					}		
				});		
		}
		// Create builds the window the first time, and Show reuses it after that.
		if( m_popup.IsCreated() ){
			m_popup.Show();
		} else {
			m_popup.Create(true);
		}

		// The total is recomputed on every confirmation because the selection may have changed.
		int sell_money = AppDeckHelper.GetSellMoneyList( AppCardSellHelper.GetInstance().GetCardList() );
	
		string main_text = CONFIRMATION_MESSAGE
			.Replace("$item$", AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money ) )
			.Replace("$count$", AppNumber.NumToCommaString(sell_money ))
			.Replace("$unit$", AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Money));
		if( AppCardSellHelper.GetInstance().MaterialsContainsRareCard() )
		{
			main_text += "\n" + CONFIRMATION_MESSAGE_RARE;
		}
	
		m_popup.SetMainText( main_text );
	}
	
	public void OnSuccess()
	{
		// 売却成功
		m_helper.SetSceneContentsActive( true );
		AppFooterUI.GetInstance().SetButtonActive( true );
		// The list is cleared here; SellAfter then rebuilds the select button and sets the coin
		// total to 0 on the next frame.
		m_helper.ListClear();
		m_status = eSceneStatus.SellAfter;
	}	
	private void SellAfter()
	{
		m_status = eSceneStatus.InputWait;
		m_helper.SellSelectActive();
	}

	public void OnError( string error )
	{
		m_helper.SetSceneContentsActive( true );
		AppFooterUI.GetInstance().SetButtonActive( true );
		// The error text is not shown; the selection is kept so the sale can be retried.
		m_status = eSceneStatus.InputWait;
	}
}

/*
 * Backs the card picker opened from deck editing for one deck slot. It shows the deck's total cost
 * against the user's deck cost limit and the user's card count. It lists candidate cards through
 * an AppDeckEditListCreator limited by the cost budget left for that slot. Picking a card opens a
 * cancel/change popup that writes the new deck only on change. Swapping two slots, confirming a
 * change or pressing cancel all lead back to the deck edit scene.
 */
using UnityEngine;

public class AppUIPanelSelectHelper : AppBaseCardSelectHelper {
	
	private const string DECK_LIST_PREFAB_PATH = "2D/UI/Prefab/UIP_Deck_Card";
	
	private enum eContentsObject {
		TableView,
		CancelButton,
		Message,
		Cost,
	}
	
	/// <summary>
	/// Card prefab passed to each AppDeckChangedWindow.
	/// </summary>
	private GameObject  m_prefab;

	public AppUIPanelSelectHelper()
	{
        m_prefab = aeResource.Load<GameObject>(DECK_LIST_PREFAB_PATH);
	}

	public override void Initialize()
	{
		base.Initialize();

		GameObject obj          = FindUnderPanelObject(CONTENTS_OBJECT_NAME);
		AppItemTableComponent item  = aeGameObject.GetComponent<AppItemTableComponent>(obj);
		
		m_table_view            = aeGameObject.GetComponent<AppCardListViewComponent> (item.GetObjectFromKey (eContentsObject.TableView.ToString()));
		m_button                = aeGameObject.GetComponent<aeUIButtonComponent>      (item.GetObjectFromKey (eContentsObject.CancelButton.ToString()));
		m_button.RegistrButtonActionEvent(OnButton);
	
		m_message               = new UILabel[] { aeGameObject.GetComponent<UILabel>  (item.GetObjectFromKey (eContentsObject.Message.ToString()).transform.GetChild(0).gameObject) };
		
		AppNumberComponent  cost= aeGameObject.GetComponent<AppNumberComponent>       (item.GetObjectFromKey (eContentsObject.Cost.ToString()) );
		
		int[]               deck= AppDeckEditHelper.GetDeck();
		
		// Sums the cost of every card in the deck, shown against the user's deck cost limit.
		int                 s_cost = 0;
		
		for (int i = 0; i < deck.Length; ++i)
		{
			AppUserCard     card = AppUserCardManager.GetInstance().GetCardData(deck[i]);
			
			s_cost              += card.GetCost();
		}
		
		cost.SetNumber        (s_cost);
		
		cost.SetCommonNumber  (AppUser.GetUser().GetDeckCost());
	}
	
	protected override void OnButton(aeUIButtonComponent button)
    {
        aeSceneManager.GetInstance().ChangeScene("UI_DeckEditScene");
	}
	
	protected override void UpdateMessage()
	{
		int card_count          = AppUserCardManager.GetInstance().GetCardList().Count;

		m_message[0].text       = "所持数 " + card_count + '/' + AppUser.GetUser().GetCardPossession();
	}
	
	private void OnCardChange(int id)
	{
		// Ignored while a card details window or deck change window is already open.
		if ( AppCardDetailsWindow.GetInstance().IsActive() ||
				AppDeckChangedWindow.IsActive() )
		{
			return ;
		}

		int[]           deck_id = AppDeckEditHelper.GetDeck();

		int             index   = AppDeckEditHelper.GetSelectIndex();
		
        // Works on a copy, so the deck stays unchanged unless the change button is pressed.
        int[]           new_deck= new int[deck_id.Length];
		System.Array.Copy(deck_id, new_deck, new_deck.Length);

		AppUserCard     remove_card  = AppUserCardManager.GetInstance().GetCardData(new_deck[index]);
		
		AppUserCard     add_card     = AppUserCardManager.GetInstance().GetCardData(id);
		
		new_deck[index] = id;	// 交換
		
		AppDeckChangedWindow    pop     = new AppDeckChangedWindow(remove_card, add_card,m_prefab);
		
		pop.SetButtonDelegate   ( new AppPopUpWindow.OnButtonDownDelegate[]
			{ 
				// キャンセル
				(AppPopUpWindow pop_up, aeUIButtonComponent button) =>
				{
					pop_up.Hidden( 
						(AppPopUpWindow pop_uped) =>
						{
							pop_uped.Dispose();
						});
					return ;
				} ,

				// 変更
				( AppPopUpWindow pop_up, aeUIButtonComponent button) =>
				{
					aeUIEventData   event_data = new aeUIEventData();

					event_data.EVENT_TYPE	    = aeUIEventData.eUiEventType.SceneChange;

					event_data.SCENE_NAME	    = "UI_DeckEditScene";

					aeUIEventManager.GetInstance().AddUiEvent(event_data);
					
					// The picked id is written back into the deck array and stored with SetDeck
					// only here, after the scene change event is queued.
					System.Array.Copy(new_deck,deck_id,new_deck.Length);
					new_deck            = null;
					
					AppDeckEditHelper.SetDeck(deck_id);
					
					pop_up.Hidden( 
						(AppPopUpWindow pop_uped) =>
						{
							pop_uped.Dispose();
						});
				}
		    });

		pop.Create(true);
	}
	
	/// <summary>
	/// Example: deck [5, 8, 9] with selected index 0 and index 2 becomes [9, 8, 5]. A change back
	/// to the deck edit scene is then queued.
	/// </summary>
	private void OnCardSwap(int index)
	{
		int[]           deck_id = AppDeckEditHelper.GetDeck();
		
		int tmp = deck_id[index];
		deck_id[index] = deck_id[AppDeckEditHelper.GetSelectIndex()];
		deck_id[AppDeckEditHelper.GetSelectIndex()] = tmp;
		
		aeUIEventData   event_data = new aeUIEventData();
		
		event_data.EVENT_TYPE	    = aeUIEventData.eUiEventType.SceneChange;
		
		event_data.SCENE_NAME	    = "UI_DeckEditScene";
		
		aeUIEventManager.GetInstance().AddUiEvent(event_data);
	}

	protected override void CreateCreator()
	{
		int[] deck                  = AppDeckEditHelper.GetDeck();
		int index                   = AppDeckEditHelper.GetSelectIndex();
		
		AppUserCard     card        = null;
        
        int             total_cost  = 0;
        
        int             select_cost = 0;
        
		for (int i = 0; i < deck.Length; ++i)
		{
			card                    = AppUserCardManager.GetInstance().GetCardData( deck[i] );
			total_cost              += card.GetCost();
			
			if (index == i)
			{
				select_cost         = card.GetCost();
			}
		}
        
        int	own_deck_cost           = AppUser.GetUser().GetDeckCost();
        
		// The budget for a replacement is the cost limit minus the deck total plus the selected
		// card's cost, since that card would leave. Example: limit 50, total 42 and selected 10
		// give 18.
		m_card_list_creator         = new AppDeckEditListCreator(own_deck_cost - total_cost + select_cost);
		m_card_list_creator.SetTableView(m_table_view);
		m_card_list_creator.SetDeck(deck);
		(m_card_list_creator as AppDeckEditListCreator).SetOnCardChange(OnCardChange);
		(m_card_list_creator as AppDeckEditListCreator).SetOnCardSwap(OnCardSwap);
	}
	
	public override void SetSceneContentsActive(bool active)
    {
		base.SetSceneContentsActive(active);
        
        // Footer buttons are disabled whatever value is passed.
        AppFooterUI.GetInstance().SetButtonActive(false);
	}

	protected override void OnSortButtonTaped(AppUserCardManager.eSortType type)
	{
		// タイプが違ったらソートする
		if (AppUserCardManager.GetInstance().GetSortType() != type)
		{
			AppUserCardManager.GetInstance().SortDeck(type);
			m_card_list_creator.OnSorted( AppUserCardManager.GetInstance().GetNonMaterialCards().ToArray() );
		}
	}
}

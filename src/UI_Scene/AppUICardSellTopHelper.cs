/*
 * Builds and drives the UI for the card-sell top screen. The constructor requests icon materials
 * for the given resource IDs and registers itself with the task manager. LoadExecution polls until
 * material creation ends, and after that InitializeSetting looks up the contents objects, prepares
 * the sell button and fills the card list. A sell button press is forwarded through the delegate
 * set by SetOnSelButton, while touching the list changes to the card selection scene. After a
 * sale, ListClear and SellSelectActive return the screen to its empty state.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppUICardSellTopHelper : AppBaseUISceneHelper
{
	private const string			CONTENTS_OBJECT_NAME		= "Contents";
	
	/// <summary>
	/// GetContentsObject casts each table index to this enum, so the order here must match
	/// OBJECT_LIST. Any index past Coin falls to the default case.
	/// </summary>
	private enum eSynthesisMenuContnts
	{
		SellList,
		SellButton,
		SelectSellCard,
		Coin,
	}
	
	private enum eExpObject
	{
		ExpGauge,
		Num,
		PlusExpGauge,
	}
	
	private enum eBaseCardContents
	{
		Image,
		Level,
	}
	
	private enum eCoinObject
	{
		Num,
	}
	
	private aeUITableViewComponent			m_material_list;
	private aeUIButtonComponent				m_sel_button;
	
	/// <summary>
	/// This sprite name is read from the sell button's image component and used by ButtonOff.
	/// </summary>
	private string							m_disable_sprite_name;

	private GameObject						m_select_base_card;
	
	private aeUIButtonComponent				m_mat_select_button;
	
	private aeUIButtonComponent.OnButtonAction	m_on_synthesis_button;

	private AppNumberComponent              m_get_coin;

	public AppUICardSellTopHelper( List<int> card_id_list )
	{
		// With an empty list no icon materials are requested, and the task is registered without
		// the extra flag that is passed when materials are being created.
		if(card_id_list.Count == 0)
		{
			aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		}
		else
		{	
			AppCardMaterialManager.GetInstance().CreateMaterials( card_id_list, AppCardAssetManager.eCardSize.Icon );

			aeObjectTaskManager.GetInstance().RegistTask(this, 100, true);
		}
	}
	
	public override void LoadExecution()
	{
		base.LoadExecution();
		
		// LoadCompleted is reached once the material manager reports that creation has ended.
		if( AppCardMaterialManager.GetInstance().IsCreateEnd() )
		{
			LoadCompleted();
		}
	}

	public override void InitializeSetting()
	{
		base.InitializeSetting();
	
		// The objects must be fetched first, because InitializeButton and InitializeCardList
		// dereference the fields that GetContentsObject sets.
		GetContentsObject();
		InitializeButton();
		InitializeCardList();	
	}

	private void GetContentsObject()
	{
		AppItemTableComponent table = aeGameObject.GetComponent<AppItemTableComponent>(FindUnderPanelObject(CONTENTS_OBJECT_NAME));
		for(int i = 0; i < table.OBJECT_LIST.Length; ++i)
		{
			// Each object is fetched by the enum name used as a key; for example, index 2 looks up
			// "SelectSellCard".
			eSynthesisMenuContnts val = (eSynthesisMenuContnts)i;
			switch(val)
			{
			case eSynthesisMenuContnts.SellList:
				m_material_list = aeGameObject.GetComponent<aeUITableViewComponent>( table.GetObjectFromKey( eSynthesisMenuContnts.SellList.ToString() ) );
				break;
			case eSynthesisMenuContnts.SellButton:
				m_sel_button = aeGameObject.GetComponent<aeUIButtonComponent>( table.GetObjectFromKey( eSynthesisMenuContnts.SellButton.ToString() ) );
				m_sel_button.RegistrButtonActionEvent(OnSynthesisButton);
				{
					aeUIImageButtonComponent button_infomation = aeGameObject.GetComponent<aeUIImageButtonComponent>( m_sel_button.gameObject );
					// The fifth entry of the button's sprite names is kept as the disabled sprite.
					m_disable_sprite_name = button_infomation.SPRITE_NAMES[4];
				}
				break;
			case eSynthesisMenuContnts.SelectSellCard:
				m_select_base_card = table.GetObjectFromKey( eSynthesisMenuContnts.SelectSellCard.ToString() );
				break;
			case eSynthesisMenuContnts.Coin:
				// The number component sits on the Coin object's "Num" child, and
				// InitializeCardList shows that child's parent.
				m_get_coin = aeGameObject.GetComponent<AppNumberComponent>(aeGameObject.GetObjectChild( table.GetObjectFromKey( eSynthesisMenuContnts.Coin.ToString() ), "Num"));
				break;
			default:
				break;
			}
		}
	}
	private void InitializeButton()
	{
		if( !m_sel_button.gameObject.activeSelf ){
			m_sel_button.gameObject.SetActive( true );
		}

		AppUserCard[] card_list = AppCardSellHelper.GetInstance().GetCardList();
		// A null or empty selection leaves the button disabled and showing the disabled sprite.
		if( card_list != null && card_list.Length > 0)
		{
			m_sel_button.RegistrButtonActionEvent( OnSynthesisButton );
		} else {
			ButtonOff();
		}
	}
	
	private void ButtonOff()
	{
		m_sel_button.SetButtonEnabled(false);
		AppButtonHelper.SetButtonDisableStatus( m_sel_button.gameObject, m_disable_sprite_name );
	}

	private void InitializeCardList()
	{
		AppCardSellHelper helper = AppCardSellHelper.GetInstance();
		if( !m_material_list.gameObject.activeSelf ){
			m_material_list.gameObject.SetActive(true);
		}
		helper.CreateMaterialCardList( m_material_list );

		CreateSellSelectListButton();
	
		AppUserCard[] card_list = AppCardSellHelper.GetInstance().GetCardList();
		// An empty selection shows the select prompt; otherwise the prompt is hidden and the coin
		// total of the sale is shown.
		if( card_list == null || card_list.Length <= 0 )
		{
			m_select_base_card.SetActive( true );
		} else {
			m_select_base_card.SetActive( false );
			m_get_coin.transform.parent.gameObject.SetActive(true);
			m_get_coin.SetNumber( AppDeckHelper.GetSellMoneyList( card_list ) );
		}
	}
	
	private void OnSynthesisButton( aeUIButtonComponent button )
	{
		// If no delegate has been set, the press is ignored.
		if( m_on_synthesis_button != null ){
			m_on_synthesis_button( button );
		}
	}
	
	public void SetOnSelButton( aeUIButtonComponent.OnButtonAction on_synthesis_button )
	{
		m_on_synthesis_button = on_synthesis_button;
	}
	
	private void OnMaterialCardTouch( aeUIButtonComponent button )
	{
		// The button is disabled first so that repeated touches cannot request the scene change
		// again.
		button.SetButtonEnabled(false);		
		aeSceneManager.GetInstance().ChangeScene( "UI_CardSellSelectScene" );
	}
	
	public override void SetSceneContentsActive( bool active )
	{
		base.SetSceneContentsActive(active);
		// m_mat_select_button is assigned only by CreateSellSelectListButton, so this depends on
		// InitializeSetting having run.
		m_mat_select_button.collider.enabled = active;
		m_sel_button.SetButtonEnabled(active);
	}
	
	public override void Release()
	{
		base.Release();
		m_material_list = null;
		m_sel_button = null;
		
		m_select_base_card = null;
		
		m_mat_select_button = null;
		
		m_on_synthesis_button = null;
		m_get_coin = null;
	}
	
	public void ListClear()
	{
		AppCardSellHelper helper = AppCardSellHelper.GetInstance();
		// Rebuilding the list with a null card list leaves it empty.
		helper.SetCardList( null );
		helper.CreateMaterialCardList( m_material_list );
	}
	
	public void SellSelectActive()
	{
		CreateSellSelectListButton();
		
		m_select_base_card.SetActive(true);
		m_mat_select_button.collider.enabled = true;
		m_get_coin.SetNumber(0);
		// The coin total is reset to 0 and the sell button is disabled, matching the now-empty
		// selection.
		ButtonOff();
	}
	
	private void CreateSellSelectListButton()
	{
		// Each call adds a new button component and a new sound component to the list's
		// "__aeScrollObject" child. A click then plays the enter sound and opens the selection
		// scene.
		m_mat_select_button = aeGameObject.AddComponent<aeUIButtonComponent>( aeGameObject.GetObjectChild( m_material_list.gameObject, "__aeScrollObject" ) );
		m_mat_select_button.RegistrButtonActionEvent( OnMaterialCardTouch );
		aeUIPlaySoundComponent soundSE = aeGameObject.AddComponent<aeUIPlaySoundComponent>( m_mat_select_button.gameObject );
		soundSE.SOUND_ID = aeSoundFileName.eList.SeEnter.ToString();
		soundSE.TRIGGER = aeUIPlaySoundComponent.eTrigger.OnClick;
	}
}

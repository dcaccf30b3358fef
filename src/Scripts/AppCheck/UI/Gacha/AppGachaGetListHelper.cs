/*
 * Scene helper for the gained-card list. The constructor registers it as a task at priority 100.
 * Initialize(card_list, is_new) then finds the table view and close button under the "Contents"
 * panel and hooks the button. During loading, LoadInitializeProcess builds an
 * AppGachaGetListCreator from those fields. LoadExecution polls it until it reports loaded and
 * then calls LoadCompleted. The close button sends the user back to UI_GachaScene.
 */
using UnityEngine;

public class AppGachaGetListHelper : AppBaseUISceneHelper {
	// ====================================================
	// サブクラス
	// ====================================================

	enum eContentsObject {
		TableView,
		CloseButton,
	}

	// ====================================================
	// メンバ変数
	// ====================================================
	static bool[] m_is_new = null;

	protected const string CONTENTS_OBJECT_NAME = "Contents";

	AppCardListViewComponent m_table_view;
	aeUIButtonComponent m_button;
	AppUserCard[] m_card_list;

	AppGachaGetListCreator m_creator;

	// ====================================================
	// public メソッド
	// ====================================================

	public AppGachaGetListHelper(){
		// Runs the parameterless Initialize inherited from the base; the card data comes later
		// through the two-argument overload.
		aeObjectTaskManager.GetInstance().RegistTask( this, 100, true );
		Initialize();
	}

	/// <summary>
	/// Both the table view and the button are looked up by their eContentsObject names as keys in
	/// the panel's item table.
	/// </summary>
	public void Initialize( AppUserCard[] card_list, bool[] is_new ){
		m_card_list = card_list;
		m_is_new = is_new;

		var items = FindUnderPanelObject(CONTENTS_OBJECT_NAME);
		var content_items = aeGameObject.GetComponent<AppItemTableComponent>(items);
		m_table_view = aeGameObject.GetComponent< AppCardListViewComponent >( 
			content_items.GetObjectFromKey( eContentsObject.TableView.ToString() ) 
		);
		m_button = aeGameObject.GetComponent< aeUIButtonComponent >(
			content_items.GetObjectFromKey( eContentsObject.CloseButton.ToString() )
		);
		m_button.RegistrButtonActionEvent( OnButton );
	}

	public override void LoadInitializeProcess(){
		base.LoadInitializeProcess();

		// CreateCreator reads m_table_view, m_card_list and m_is_new, so Initialize(card_list,
		// is_new) has to run first.
		CreateCreator();
	}

	public override void LoadExecution(){
		base.LoadExecution();
		// Loading finishes only once the creator has loaded; until then this runs on every load
		// tick.
		if( m_creator.HasLoaded() ){
			LoadCompleted();
		}
	}

	public override void Release()
	{
		base.Release();

		m_table_view = null;
		m_button = null;
		m_creator = null;
	}

	void OnButton( aeUIButtonComponent button ){
		// Disabling the button first stops a second press from asking for another scene change.
		button.SetButtonEnabled( false );

		aeSceneManager.GetInstance().ChangeScene("UI_GachaScene");
	}

	public override void SetSceneContentsActive(bool active)
	{
		m_table_view.gameObject.SetActive(active);

		// The button is toggled only while it is still held, since Release clears it.
		if( m_button != null ){
			m_button.SetButtonEnabled(active);
		}
		
		base.SetSceneContentsActive(active);
	}

	// ====================================================
	// private メソッド
	// ====================================================

	void CreateCreator(){
		m_creator = new AppGachaGetListCreator();
		m_creator.SetTableView( m_table_view );
		m_creator.SetCardList( m_card_list, m_is_new );
		// Rows open card details on a click rather than a long press.
		m_creator.SetTrigger( AppCardDetailsComponent.eTrigger.Click );
	}
}

/*
 * Base helper for card-selection scenes. The constructor registers the helper as a task and
 * initializes it. LoadInitializeProcess then builds a card list creator, wired to the table view
 * and to the tap and message callbacks, along with a sort button controller. LoadExecution polls
 * the creator on each load step and, once it has loaded, completes loading and refreshes the
 * message. A sort tap reorders the user's cards and passes the new order to the creator. Release
 * drops the references and disposes the sort button.
 */
using UnityEngine;
using System.IO;

public class AppBaseCardSelectHelper : AppBaseUISceneHelper {

	// オブジェクト名
	protected const string CONTENTS_OBJECT_NAME	= "Contents";

	// メッセージ
	protected enum eMassageObject {
		Select,			// 選択中
		HavedCard,		// 所持カード
		GetCoin,		// 獲得コイン
		HavedCoin,		// 所持コイン
	};
	
	protected AppCardListViewComponent		m_table_view;
	protected aeUIButtonComponent			m_button;
	protected UILabel[]						m_message;

	protected AppCardListCreator m_card_list_creator;

	protected AppSortButtonController m_sort_button;

	public AppBaseCardSelectHelper() {
		aeObjectTaskManager.GetInstance().RegistTask( this, 100, true );

		this.Initialize();
	}

	public override void LoadInitializeProcess() {
		base.LoadInitializeProcess();
		this.LoadInitialize();
	}

	protected virtual void LoadInitialize() {
		this.CreateCreator();
		this.m_sort_button = AppSortButtonController.Create( this.OnSortButtonTaped );
	}

	protected virtual void OnSortButtonTaped( AppUserCardManager.eSortType type ) {
		// Tapping the sort type that is already active does nothing, so the list is not re-sorted
		// or rebuilt.
		if( AppUserCardManager.GetInstance().GetSortType() != type ) {
			AppUserCardManager.GetInstance().SortDeck( type );
			m_card_list_creator.OnSorted( AppUserCardManager.GetInstance().GetCardList().ToArray() );
		}
	}

	public override void LoadExecution() {
		base.LoadExecution();

		// LoadExecution runs on every load step. Nothing more happens until the creator reports
		// that its items have loaded.
		if( m_card_list_creator.HasLoaded() ) {
			this.LoadCompleted();
			this.UpdateMessage();
		}
	}

	protected virtual void OnButton(aeUIButtonComponent button){
		// Disables the tapped button, so it cannot be pressed again until something re-enables it.
		button.SetButtonEnabled(false);
	}

	protected virtual void OnCardTaped( aeUIButtonComponent button ) {
		this.UpdateMessage();
	}

	protected virtual void UpdateMessage() {
		// 特にやることはない
	}

	public override void Release() {
		base.Release();

		this.m_table_view			= null;
		this.m_button				= null;
		this.m_card_list_creator	= null;

		if( this.m_sort_button != null ) {
			this.m_sort_button.Dispose();
			this.m_sort_button = null;
		}
	}

	// シーンのコンテンツをアクティブにする( Releaseされる前に呼ぶこと )
	public override void SetSceneContentsActive( bool active ) {

		if( this.m_button != null ) {
			this.m_button.SetButtonEnabled( active );
		}

		// This is dereferenced without a null check, so LoadInitialize must already have created
		// the sort button.
		this.m_sort_button.SetActive( active );

		base.SetSceneContentsActive( active );
	}

	// クリエイター作成
	protected virtual void CreateCreator() {
		// m_table_view is handed over as it stands, so it has to be assigned before LoadInitialize
		// runs. Otherwise the creator receives null.
		m_card_list_creator = new AppCardListCreator();

		m_card_list_creator.SetTableView( m_table_view );
		m_card_list_creator.SetOnCardTaped( this.OnCardTaped );
		m_card_list_creator.SetUpdateMessage( this.UpdateMessage );
	}

}

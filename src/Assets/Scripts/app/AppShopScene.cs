/*
 * Runs the shop screen. On start it registers the scene's UI layer and finds one content object
 * per shop type by matching object names to the enum names. It also wires the menu buttons so each
 * button's id is its eShopType value. Input stays off until the shop tutorial ends, and then the
 * chosen shop content is shown. Switching shops hides the current content and shows the new one.
 * The static shop type set before opening is used once and then reset to StaminaItem.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ショップ画面(UI_ShopScene)
/// シーンのUI(__aeUIPanelの下)に、メニュー "main" と、ショップの種類(eShopType)の名前のコンテンツを持つ
/// コンテンツの中のスクロール(AppShopItemScrollComponent、AppShopSetItemScrollComponent)が商品を表示する
/// </summary>
public class AppShopScene : aeSceneBase
{
	public enum eShopType
	{
		StaminaItem,	// 回復アイテム
		ContinueItem,	// 復活アイテム
		SetItem,		// 限定のセットアイテム
	}

	private const string MAIN_CONTENTS_NAME = "main";

	// 次にシーンを開いた時に表示するショップ
	private static eShopType m_shop_type = eShopType.StaminaItem;

	// チュートリアルが終わったか
	private static bool m_is_tutorial_end = false;

	private long m_handle_id;

	// ショップの種類ごとのコンテンツ
	private aeUIAnimationComponent[] m_contents;

	// 表示中のショップ
	private eShopType m_show_type;

	/// <summary>
	/// 次に開くショップの種類を設定
	/// </summary>
	public static void SetShopType( eShopType shop_type )
	{
		m_shop_type = shop_type;
	}

	/// <summary>
	/// チュートリアルが終わったか(終わるまで商品を読み込まない)
	/// </summary>
	public static bool IsTutorialEnd()
	{
		return m_is_tutorial_end;
	}

	public override void StartExecution()
	{
		base.StartExecution();

		// Reset on every open, so IsTutorialEnd stays false until this visit's tutorial finishes.
		m_is_tutorial_end = false;

		//UIルートの登録
		m_handle_id = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		// The UI camera and footer buttons stay off during the opening effect and the tutorial.
		// OnTutorialEnd turns them back on.
		aeLayerManager.SetUICameraActive( m_handle_id, false );
		AppFooterUI.GetInstance().SetButtonActive( false );

		List<GameObject> panel_objects = aeLayerManager.GetAllChildObejctsOfPanel( m_handle_id );

		//ショップのコンテンツ
		string[] shop_names = System.Enum.GetNames( typeof( eShopType ) );
		// Indexed by eShopType value: GetNames returns the names ordered by value, and here that
		// is the declared order.
		m_contents = new aeUIAnimationComponent[ shop_names.Length ];
		for( int i = 0; i < shop_names.Length; i++ )
		{
			string shop_name = shop_names[ i ];
			m_contents[ i ] = aeGameObject.GetComponent<aeUIAnimationComponent>( panel_objects.Find( (serch)=> serch.name == shop_name ) );
		}

		//メニューのボタン登録(eShopType の順)
		AppItemTableComponent main_contents = aeGameObject.GetComponent<AppItemTableComponent>( panel_objects.Find( (serch)=> serch.name == MAIN_CONTENTS_NAME ) );
		for( int i = 0; i < main_contents.OBJECT_LIST.Length; i++ )
		{
			aeUIButtonComponent button = aeGameObject.GetComponent<aeUIButtonComponent>( main_contents.OBJECT_LIST[ i ].OBJECT );
			// The id is the button's position in OBJECT_LIST, and OnMenuButton casts it straight
			// to eShopType. So the menu order must match the enum order.
			button.SetID( i );
			button.RegistrButtonActionEvent( OnMenuButton );
		}

		m_show_type = m_shop_type;
		// The requested type is used up here, so the next opening shows StaminaItem unless
		// SetShopType is called again.
		m_shop_type = eShopType.StaminaItem;

		//シーンオープンへ
		aeSceneManager.GetInstance().OpenSceneCahngeEffect( ()=>{

			//チュートリアル(見たことがある時はすぐ OnTutorialEnd が呼ばれる)
			AppTutorialHelper.FirstShow( AppTutorialDataHelper.eTutorialType.Shop, 0, null, OnTutorialEnd );
		});
	}

	public override void EndExecution()
	{
		base.EndExecution();

		AppShopPopup.Release();
		m_contents = null;
	}

	/// <summary>
	/// チュートリアルが終わった時(見たことがある時はすぐ)
	/// </summary>
	private void OnTutorialEnd()
	{
		m_is_tutorial_end = true;

		aeLayerManager.SetUICameraActive( m_handle_id, true );
		AppFooterUI.GetInstance().SetButtonActive( true );

		ShowContents( m_show_type );
	}

	/// <summary>
	/// メニューのボタンが押された時
	/// </summary>
	private void OnMenuButton( aeUIButtonComponent button )
	{
		eShopType shop_type = (eShopType)button.GetID();
		// Pressing the shop that is already shown does nothing.
		if( shop_type == m_show_type )
		{
			return;
		}

		m_contents[ (int)m_show_type ].SetActiveAnimation( false, null );
		m_show_type = shop_type;
		ShowContents( shop_type );
	}

	/// <summary>
	/// ショップのコンテンツを表示(商品の読み込みが終わるとスクロールがフッタを有効に戻す)
	/// </summary>
	private void ShowContents( eShopType shop_type )
	{
		// Turns off the footer's UI camera while the new content loads.
		aeLayerManager.SetUICameraActive( AppFooterUI.GetInstance().GetHandleID(), false );
		m_contents[ (int)shop_type ].SetActiveAnimation( true, null );
	}
}

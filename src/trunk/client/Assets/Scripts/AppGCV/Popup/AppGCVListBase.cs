/*
 * Builds the scrollable item list for a gallery popup, serving as data source of a table view on
 * the same object, one row per m_data_list entry that subclasses fill in ApplyData. Initialize
 * must run before enabling. Each enable waits 0.25 s, calls ApplyData, waits for icon bundles,
 * then initializes the table, which calls the three GetTableItem methods. Rows are recorded by
 * item ID with new, locked and equipped marks, and purchasable rows are refreshed by LateUpdate
 * every frame. Disabling reports shown badges to the user data and clears sale state; ResetList
 * runs both to rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// GCVリスト一覧基底クラス
/// </summary>
public class AppGCVListBase : aeMonoBehaviourBase, aeTableViewDataInterface
{
	//--------------------------------------------------------------------
	// フィールド変数
	const string LIST_UI_PATH		= "2D/UI/Prefab/UIP_CharacterViewerList";

	/// <summary>
	/// Delay in seconds, after an enable, before ApplyData and table setup run.
	/// </summary>
	const float SHOW_MENU_TIME		= 0.25f;
	
	GameObject						m_list_prefab;

	aeUITableViewComponent			m_table_view;

	/// <summary>
	/// ID whose row shows the Equip marker; rows compare against it both when built and in
	/// SetEquipID.
	/// </summary>
	int								m_equip_id;

	/// <summary>
	/// Latest row object per item ID. A rebuilt row replaces the earlier entry, and entries are
	/// kept across disable, so values may be destroyed objects and are checked before use.
	/// </summary>
	Dictionary<int, GameObject>		m_item_obj_data;

	/// <summary>
	/// Items whose NewGet badge (first list) or new-goods badge (second list) was shown during this
	/// showing, reported to the user data on disable.
	/// </summary>
	List<AppGCVMasterItem>			m_show_get_list;
	List<AppGCVMasterItem>			m_show_goods_list;

	/// <summary>
	/// Purchasable rows keyed by item ID, holding the sell condition and sale chosen when the row
	/// was built, for LateUpdate to refresh.
	/// </summary>
	Dictionary<int, SellUpdateTable> m_sell_data;

	/// <summary>
	/// Item IDs whose sale display was seen to expire while shown; cleared on disable.
	/// </summary>
	List<int>						m_sale_end_list;

	protected System.Action			m_initialize_end_action;

	/// <summary>
	/// Items to display in row order; set by ApplyData in subclasses and null until then.
	/// </summary>
	protected AppGCVMasterItem[]	m_data_list;
	
	protected System.Action<AppGCVMasterItem>	m_list_action;
	
	class SellUpdateTable {
		public GameObject OBJECT;
		public AppGCVMasterSellCondition SELL_DATA;
		public AppGCVMasterSale SALE_DATA;
	}

	//--------------------------------------------------------------------
	// パブリックメソッド
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected void Initialize()
	{
		// Row prefab copied once per row in GetTableItemObject.
		m_list_prefab	= aeResource.Load<GameObject>( LIST_UI_PATH );
		// The table view must sit on this same object; without it OnEnable does nothing.
		m_table_view	= aeGameObject.GetComponent<aeUITableViewComponent>( GetGameObject() );

		m_item_obj_data	= new Dictionary<int, GameObject>();

		m_show_get_list		= new List<AppGCVMasterItem>();
		m_show_goods_list	= new List<AppGCVMasterItem>();

		m_sell_data			= new Dictionary<int, SellUpdateTable>();

		m_sale_end_list		= new List<int>();
	}

	protected virtual void ApplyData()
	{
	}

	/// <summary>
	/// 有効化
	/// </summary>
	void OnEnable()
	{
		// Also covers an enable before Initialize, when the table view is still null.
		if( !m_table_view )	return;
		AppCallbackAction.WaitAction( SHOW_MENU_TIME, ()=> {
			// Checked again because the object may have been destroyed during the wait.
			if( m_table_view ){
				ApplyData();
				aeCoroutine.Execution( CallTableInitialize() );
			}
		});
		// OnDisable reports these lists without clearing them, so they are emptied here to start a
		// fresh record for this showing.
		m_show_get_list.Clear();
		m_show_goods_list.Clear();
	}

	/// <summary>
	/// 無効化
	/// </summary>
	void OnDisable()
	{
		if( m_table_view ){
			m_table_view.Reset();
		}

		for( int i = 0; i < m_show_get_list.Count; i++ ){
			// Each item is reported once, as ApplyNewObj never adds duplicates.
			AppGCVUserData.GetInstance().ShowGetItem( m_show_get_list[i] );
		}
		for( int i = 0; i < m_show_goods_list.Count; i++ ){
			AppGCVUserData.GetInstance().ShowGoodsItem( m_show_goods_list[i] );
		}

		// Sale state is rebuilt as rows are recreated, so IsSaleEnd returns false for every item
		// until rows record an expiry again.
		m_sell_data.Clear();
		m_sale_end_list.Clear();
	}

	/// <summary>
	/// テーブル初期化
	/// </summary>
	/// <returns>The table initialize.</returns>
	IEnumerator CallTableInitialize()
	{
		// Without a list from ApplyData, the table stays uninitialized and the end callback is not
		// invoked.
		if( m_data_list == null )	yield break;

		// アイコンロード
		for( int i = 0; i < m_data_list.Length; i++ ){
			AppGCVMasterItem data = m_data_list[i];
			// Requests each icon with no callback only to start loading; rows fetch the icons
			// again with callbacks in GetTableItemObject.
			AppGCVIcon.GetInstance().GetIcon( data.GetIconID(), null );
		}
		// Polls once per frame until the asset bundle manager reports loading complete, so icons
		// are loaded before rows are built.
		while( !AppAssetBundleManager.IsLoadComplete() ){
			yield return null;
		}


		// Passes this component as the data source; the table view then calls GetTableItemCount,
		// GetTableItemSize and GetTableItemObject.
		m_table_view.Initialize( this );
		yield return null;
		yield return null;

		// Requires a UIPanel on this object; the end callback runs only after this refresh.
		GetComponent<UIPanel>().Refresh();

		if(m_initialize_end_action!=null) m_initialize_end_action();
		yield break;
	}



	GameObject GetTableObject( GameObject table_obj, string key )
	{
		// Finds a named child through the object's item table; null when the object has no item
		// table, otherwise whatever the table returns for the key.
		AppItemTableComponent comp = table_obj.GetComponent<AppItemTableComponent>();
		if( !comp )		return null;
		return comp.GetObjectFromKey( key );
	}

	void LateUpdate()
	{
		// Reapplies PurchaseSetting every frame to each registered row, so a sale that ends while
		// the list is open switches that row to the regular price and the End label without a
		// rebuild.
		foreach( var pair in m_sell_data )
		{
			AppGCVMasterItem item = AppGCVMasterData.GetInstance().GetItem( pair.Key );
			// Items missing from master data are skipped, as are rows already destroyed or without
			// sell data.
			if( item == null ) continue;
			
			SellUpdateTable table = pair.Value;
			if( !table.OBJECT || table.SELL_DATA == null ) continue;
			PurchaseSetting( table.OBJECT, item, table.SELL_DATA, table.SALE_DATA );
		}
	}

	public void SetEquipID( int item_id )
	{
		m_equip_id = item_id;

		// Only living rows are updated: the row whose key equals item_id shows Equip and the rest
		// hide it; rows built later read m_equip_id in GetTableItemObject.
		foreach( var pair in m_item_obj_data ){
			if( !pair.Value )	continue;
			GameObject obj = GetTableObject( pair.Value, "Equip" );
			if( pair.Key == m_equip_id ){
				obj.SetActive( true );
			}
			else{
				obj.SetActive( false );
			}
		}
	}

	public void ApplyNewObj( int item_id )
	{
		if( !m_item_obj_data.ContainsKey( item_id ) ){
			return;
		}
		if( !m_item_obj_data.ContainsKey(item_id) ){
			return;
		}

		GameObject get_obj		= GetTableObject( m_item_obj_data[item_id], "NewGet" );
		GameObject new_obj		= GetTableObject( m_item_obj_data[item_id], "NewItem" );
		AppGCVMasterItem item	= AppGCVMasterData.GetInstance().GetItem( item_id );
		
		// Unlocked items show NewGet while the user data still counts them as newly obtained;
		// locked items need IsNewGoods and pick their badge by unlock type.
		if( item.IsUnLock() ){
			if( AppGCVUserData.GetInstance().IsNewGet( item ) && get_obj ){
				get_obj.SetActive( true );
				// Recorded only when the badge object exists, and once per item, for reporting on
				// disable.
				if( !m_show_get_list.Contains( item ) ){
					m_show_get_list.Add( item );
				}
			}
		}
		else{
			if( !AppGCVUserData.GetInstance().IsNewGoods( item ) ){
				return;
			}
			
			switch( item.GetUnlockType() )
			{
			// Condition-based unlocks reuse the NewGet badge.
			case AppGCV.eUnlockType.StageClear:
			case AppGCV.eUnlockType.Code:
			case AppGCV.eUnlockType.Capter:
				if( get_obj ){
					get_obj.SetActive( true );
					if( !m_show_goods_list.Contains( item ) ){
						m_show_goods_list.Add( item );
					}
				}
				break;
			// Purchasable locked items use the NewItem badge instead.
			case AppGCV.eUnlockType.Stone:
			case AppGCV.eUnlockType.Purchase:
				if( new_obj ){
					new_obj.SetActive( true );
					if( !m_show_goods_list.Contains( item ) ){
						m_show_goods_list.Add( item );
					}
				}
				break;
			}
		}
	}

	public bool IsSaleEnd( int item_id )
	{
		// True only for items whose sale expiry PurchaseSetting recorded since the last disable.
		if( m_sale_end_list.Contains( item_id ) ){
			return true;
		}
		
		return false;
	}
	
	public void ResetList()
	{
		// Disables first so shown badges are reported and sale state is cleared, then enables to
		// empty the badge lists and schedule a fresh load after the delay.
		OnDisable();
		OnEnable();
	}

	/// <summary>
	/// Chooses the sell condition a row displays; sell_list must not be empty, and a single entry
	/// is returned as is. With several, a condition whose sale is running wins, picking the sale
	/// with the latest end date; ties keep the first met in dictionary order. Example: A's sale
	/// ends on day 5, B's on day 9, C has none, so B is returned. With no sale running, the first
	/// condition by ePurchaseType declaration order is returned.
	/// </summary>
	AppGCVMasterSellCondition GetShowSellData( List<AppGCVMasterSellCondition> sell_list )
	{
		if( sell_list.Count > 1 ){
			Dictionary< int, List<AppGCVMasterSale> > time_data = new Dictionary< int, List<AppGCVMasterSale> >();
			for( int i = 0; i < sell_list.Count; i++ ){
				int sell_condition_id		= sell_list[i].GetConditionID();
				// Conditions with no sale, or with a sale outside its time, are left out.
				AppGCVMasterSale sale_data	= AppGCVMasterData.GetInstance().GetSale( sell_condition_id );
				if( sale_data != null ){
					if( !sale_data.IsSaleTime() ){
						continue;
					}
					if( !time_data.ContainsKey( sell_condition_id ) ){
						time_data.Add( sell_condition_id, new List<AppGCVMasterSale>() );
					}
					time_data[sell_condition_id].Add( sale_data );
				}
			}
			if( time_data.Count > 0 ){
				AppGCVMasterSale sale_data	= null;
				int sell_condition_id		= sell_list[0].GetConditionID();
				foreach( var data in time_data ){
					for( int i = 0; i < data.Value.Count; i++ ){
						if( sale_data == null ){
							sale_data = data.Value[i];
							sell_condition_id = data.Key;
						}
						else if( data.Value[i].GetEndDate() > sale_data.GetEndDate() ){
							sale_data = data.Value[i];
							sell_condition_id = data.Key;
						}
					}
				}
				// Returns the first condition in the list that carries the winning ID.
				for( int i = 0; i < sell_list.Count; i++ ){
					if( sell_list[i].GetConditionID() == sell_condition_id ){
						return sell_list[i];
					}
				}
			}
			else{
				// Compares by enum name, so purchase types rank in declaration order.
				string[] purchase_list = System.Enum.GetNames( typeof(AppGCV.ePurchaseType) );
				foreach( var purchase_type in purchase_list ){
					for( int i = 0; i < sell_list.Count; i++ ){
						AppGCVMasterSellCondition sell_data = sell_list[i];
						if( sell_data.GetPurchaseType().ToString() == purchase_type ){
							return sell_data;
						}
					}
				}
			}
		}
		// Reached for a single condition and whenever no match is found above.
		return sell_list[0];
	}

	/// <summary>
	/// Key of the regular price object for the purchase type: GalleryPoint uses PointPrice and
	/// every other type uses Price. The sale object's key is the same name with a Sale prefix, such
	/// as SalePointPrice.
	/// </summary>
	string GetShowSellKeyName( AppGCVMasterSellCondition sell_data )
	{
		switch( sell_data.GetPurchaseType() ){
		case AppGCV.ePurchaseType.Stone:
			return "Price";
		case AppGCV.ePurchaseType.GalleryPoint:
			return "PointPrice";
		}
		return "Price";
	}

	/// <summary>
	/// Also called every frame from LateUpdate, so it reads the sale object's current active state:
	/// a sale object still active after its sale ended means the sale expired while shown.
	/// </summary>
	void PurchaseSetting( GameObject obj, AppGCVMasterItem item, AppGCVMasterSellCondition sell_data, AppGCVMasterSale sale_data )
	{
		GameObject sale_obj = GetTableObject( obj, "Sale" + GetShowSellKeyName(sell_data) );
		GameObject limit_obj = GetTableObject( sale_obj, "Limit" );
		// While the sale runs, the row shows the original price, the sale price, and the sale's
		// remaining time as a number and unit.
		if( sale_data != null && sale_data.IsSaleTime() ){
			sale_obj.SetActive( true );
			
			UILabel bf_price		= GetTableObject( sale_obj, "Price" ).GetComponent<UILabel>();
			bf_price.text			= sell_data.GetPrice().ToString();
			UILabel af_price		= GetTableObject( sale_obj, "SalePrice" ).GetComponent<UILabel>();
			af_price.text			= sale_data.GetPrice().ToString();

			UILabel limit_num		= aeGameObject.GetObjectChild(limit_obj,"Time").GetComponent<UILabel>();
			limit_num.text			= sale_data.GetSaleLimitNum().ToString();
			UILabel limit_unit		= aeGameObject.GetObjectChild(limit_obj,"Label").GetComponent<UILabel>();
			limit_unit.text			= sale_data.GetSaleLimitUnit();
		}
		else{
			// With no sale running, the regular price object is shown with the regular price.
			GameObject default_sale_obj = GetTableObject( obj, GetShowSellKeyName(sell_data) );
			default_sale_obj.SetActive( true );
			
			UILabel m_price			= GetTableObject( default_sale_obj, "Price" ).GetComponent<UILabel>();
			m_price.text			= sell_data.GetPrice().ToString();
			
			// セール時間切れ処理
			if( sale_obj.activeSelf ){
				// Only when an earlier call left the sale object active: its price base and time
				// labels are hidden, End is shown, and the item is recorded for IsSaleEnd.
				GetTableObject( sale_obj, "PriceBase" ).SetActive( false );
				aeGameObject.GetObjectChild(limit_obj,"at").SetActive( false );
				aeGameObject.GetObjectChild(limit_obj,"Time").SetActive( false );
				aeGameObject.GetObjectChild(limit_obj,"Label").SetActive( false );
				aeGameObject.GetObjectChild(limit_obj,"End").SetActive( true );
				
				if( !m_sale_end_list.Contains( item.GetItemID() ) ){
					m_sale_end_list.Add( item.GetItemID() );
				}
			}
		}
			
		// 期間
		if( item.GetStartDate()!=AppGCVConst.UNLIMITED_DATE_START || item.GetEndDate()!=AppGCVConst.UNLIMITED_DATE ){
			// Only items with a limited start or end date reach here.
			GameObject sell_obj = GetTableObject( obj, "SellLimit" );
			// Within the showing period, the item's own limit is shown unless a visible sale ends
			// before the item does. Example: item ends on day 10 and sale on day 12, so is_sale is
			// set, the item limit shows and the sale's limit hides. If the item ends on day 15 and
			// the sale on day 12, nothing here changes and the sale keeps its own limit.
			if( item.IsShowTime() ){
				bool is_active = false;
				bool is_sale = false;
				if( sale_data == null ){
					is_active = true;
				}
				else if( sale_obj.activeSelf ){
					if( item.GetEndDate() <= sale_data.GetEndDate() ){
						is_sale = true;
						is_active = true;
					}
				}
				else{
					is_active = true;
				}
				if( is_active ){
					sell_obj.SetActive( true );
					
					UILabel num			= aeGameObject.GetObjectChild(sell_obj,"Time").GetComponent<UILabel>();
					num.text			= item.GetShowLimitNum().ToString();
					UILabel unit		= aeGameObject.GetObjectChild(sell_obj,"Label").GetComponent<UILabel>();
					unit.text			= item.GetShowLimitUnit();
					
					if( is_sale ){
						limit_obj.SetActive( false );
					}
					else{
						// Outside the is_sale case the whole sale object is hidden, so only the
						// item limit shows.
						sale_obj.SetActive( false );
					}
				}
			}
			else{
				// Outside the showing period, the limit shows End in place of a time, the sale
				// object is hidden, and the row is masked.
				sell_obj.SetActive( true );
				aeGameObject.GetObjectChild(sell_obj,"at").SetActive( false );
				aeGameObject.GetObjectChild(sell_obj,"Time").SetActive( false );
				aeGameObject.GetObjectChild(sell_obj,"Label").SetActive( false );
				aeGameObject.GetObjectChild(sell_obj,"End").SetActive( true );
				
				sale_obj.SetActive( false );
				
				// マスク
				GetTableObject( obj, "Black" ).SetActive( true );
			}
		}
	}

	//--------------------------------------------------------------------
	// パブリックメソッド
	
	/// <summary>
	/// 現在の情報からテーブル用オブジェクトを作成
	/// </summary>
	/// <returns>The table item object.</returns>
	/// <param name="index">Index.</param>
	/// <param name="table_view">Table view.</param>
	public GameObject GetTableItemObject( int index, aeUITableViewComponent table_view )
	{
		// A new copy of the row prefab is made on every call.
		GameObject obj		= aeGameObject.Copy<GameObject>( m_list_prefab );
		AppGCVMasterItem item	= m_data_list[index];

		// The row must be registered before ApplyNewObj below, which ignores IDs not in
		// m_item_obj_data.
		if( !m_item_obj_data.ContainsKey(item.GetItemID()) ){
			m_item_obj_data.Add( item.GetItemID(), null );
		}
		m_item_obj_data[item.GetItemID()]	= obj;
		
		// アイコン
		AppUITextureComponent icon	= GetTableObject( obj, "Icon" ).GetComponent<AppUITextureComponent>();
		// The texture is applied in the callback, whenever the icon becomes available.
		AppGCVIcon.GetInstance().GetIcon( item.GetIconID(), (Texture tex)=>{
			icon.mainTexture		= tex;
		});
		
		// 名前
		UILabel name				= GetTableObject( obj, "Name" ).GetComponent<UILabel>();
		if( item.GetItemType() == AppGCV.eItemType.Set ){
			int set_id = -1;
			// Set items take the name of the set whose ID is the item's data ID; a non-numeric
			// data ID leaves the prefab's name text in place.
			if( int.TryParse( item.GetDataID(), out set_id ) ){
				name.text				= AppGCVMasterData.GetInstance().GetSetName( set_id );
			}
		}
		else{
			name.text					= item.GetName();
		}

		ApplyNewObj( item.GetItemID() );
		
		// ボタン
		aeUIButtonComponent button	= GetTableObject( obj, "Button" ).GetComponent<aeUIButtonComponent>();
		button.RegistrButtonActionEvent( (aeUIButtonComponent call)=>{
			// The closure captures this row's item, and the action is read at click time.
			if( m_list_action != null )	m_list_action(item);
		});
		
		// アイテム解放状態かどうか
		if( !item.IsUnLock() ){
			switch( item.GetUnlockType() )
			{
			case AppGCV.eUnlockType.StageClear:
			case AppGCV.eUnlockType.Code:
			case AppGCV.eUnlockType.Capter:
				// 鍵
				GameObject lock_obj = GetTableObject( obj, "Lock" );
				lock_obj.SetActive( true );
				break;

			// Purchase rows get their price display and are registered for per-frame refresh in
			// LateUpdate; rows with no sell conditions get neither.
			case AppGCV.eUnlockType.Purchase:
				List<AppGCVMasterSellCondition> sell_list = AppGCVMasterData.GetInstance().GetSellDataFromItemID(item.GetItemID());
				if( sell_list.Count > 0 ){
					AppGCVMasterSellCondition sell_data = GetShowSellData( sell_list );
					AppGCVMasterSale sale_data = AppGCVMasterData.GetInstance().GetSale(sell_data.GetConditionID());
					PurchaseSetting( obj, item, sell_data, sale_data );
					if( !m_sell_data.ContainsKey(item.GetItemID()) ){
						m_sell_data.Add( item.GetItemID(), new SellUpdateTable() );
					}
					m_sell_data[ item.GetItemID() ].OBJECT = obj;
					m_sell_data[ item.GetItemID() ].SELL_DATA = sell_data;
					m_sell_data[ item.GetItemID() ].SALE_DATA = sale_data;
				}
				break;

			// Stone items get no lock and no price here.
			case AppGCV.eUnlockType.Stone:
				break;
			}
		}
		else if( m_equip_id == item.GetItemID() ){
			GameObject equip_obj = GetTableObject( obj, "Equip" );
			equip_obj.SetActive( true );
		}
		
		return obj;
	}

	/// <summary>
	/// テーブルのオブジェクトのサイズを取得
	/// </summary>
	/// <returns>The table item size.</returns>
	/// <param name="index">Index.</param>
	/// <param name="table_view">Table view.</param>
	public Vector2 GetTableItemSize( int index, aeUITableViewComponent table_view )
	{
		// Row size comes from the prefab's bounds in the table view's space. Extents are half the
		// size, so × 4 gives twice the size, which is then divided by screen height. Example: a
		// 200-unit row on a 1000-pixel screen gives 100 × 4 / 1000 = 0.4.
		return 	NGUIMath.CalculateRelativeWidgetBounds( m_table_view.transform, m_list_prefab.transform, true ).extents * 4.0f / aeViewPort.GetScreenHeight();
	}
	
	/// <summary>
	/// テーブルのアイテム総数
	/// </summary>
	/// <returns>The table item count.</returns>
	/// <param name="table_view">Table view.</param>
	public int GetTableItemCount( aeUITableViewComponent table_view )
	{
		// Zero until ApplyData has produced a list.
		if( m_data_list == null ) {
			return 0;
		}

		return m_data_list.Length;
	}
}

/*
 * Lists the gallery items of one item type set through Initialize, which must run before the
 * component is enabled. ApplyData takes the user's items of that type and drops locked items
 * outside their showing period.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// GCV 各リストコンポーネント
/// </summary>
public class AppGCVListComponent : AppGCVListBase
{
	//--------------------------------------------------------------------
	// フィールド変数

	AppGCV.eItemType	m_item_type;

	//--------------------------------------------------------------------
	// パブリックメソッド

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( AppGCV.eItemType type, System.Action<AppGCVMasterItem> list_action )
	{
		Initialize();

		m_item_type				= type;
		m_list_action			= list_action;
	}

	protected override void ApplyData()
	{
		base.ApplyData();

		List<AppGCVMasterItem> list_data			= AppGCVUserData.GetInstance().GetItemList( m_item_type );

		List<AppGCVMasterItem> show_item			= new List<AppGCVMasterItem>();

		// アイテム数
		for( int i = 0; i < list_data.Count; i++ ){
			AppGCVMasterItem item = list_data[i];

			// 匿名性のあるものは非表示
			if( !item.IsUnLock() && !item.IsShowTime() ){
				continue;
			}
			
			show_item.Add( item );
		}

		m_data_list = show_item.ToArray();
	}

}

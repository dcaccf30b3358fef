/*
 * Lists set items in the gallery. ApplyData filters the user's Set items by lock state, by showing
 * period, and by how many of each set's member items are unlocked.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// GCV セットリストコンポーネント
/// </summary>
public class AppGCVSetListComponent : AppGCVListBase
{
	//--------------------------------------------------------------------
	// パブリックメソッド
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( System.Action<AppGCVMasterItem> list_action )
	{
		Initialize();
		
		m_list_action			= list_action;
	}

	protected override void ApplyData()
	{
		base.ApplyData();

		List<AppGCVMasterItem> list_data			= AppGCVUserData.GetInstance().GetItemList( AppGCV.eItemType.Set );

		List<AppGCVMasterItem> show_item			= new List<AppGCVMasterItem>();

		// アイテム数
		for( int i = 0; i < list_data.Count; i++ ){
			AppGCVMasterItem item				= list_data[i];

			// 匿名性のあるものは非表示
			if( !item.IsUnLock() && !item.IsShowTime() ){
				continue;
			}

			int set_id = -1;
			// Items whose data ID is not an integer set ID are skipped.
			if( !int.TryParse( item.GetDataID(), out set_id ) ){
				continue;
			}
			List<AppGCVMasterItem> set_list		= AppGCVMasterData.GetInstance().GetSetList( set_id );
			
			// True when every member is unlocked, which includes an empty set.
			bool is_all_set = true;
			foreach( var set_data in set_list ){
				if( !set_data.IsUnLock() ){
					is_all_set = false;
				}
			}
			
			// A locked set shows only while some member is still locked; an unlocked set shows
			// only once every member is unlocked. Example: 2 of 3 members unlocked with the set
			// locked, so it shows; all 3 unlocked but the set locked, so it is hidden.
			if( !item.IsUnLock() ){
				// 未解放
				if( !is_all_set ){
					show_item.Add( item );
				}
			}
			else{
				// 解放済み
				if( is_all_set ){
					show_item.Add( item );
				}
			}
		}
		
		m_data_list = show_item.ToArray();
	}

}

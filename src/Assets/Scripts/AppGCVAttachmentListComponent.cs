/*
 * Builds the list data for one attachment slot. Initialize stores the slot type and the callbacks.
 * The ApplyData override then keeps only the user's attachment items that are unlocked or inside
 * their display window, and whose master attachment type equals the stored slot, in the order of
 * the user's priority-sorted list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アタッチメントリストコンポーネント.
/// </summary>
public class AppGCVAttachmentListComponent : AppGCVListBase
{
	private AppGCV.eAttachmentType m_attachment_type;
	
	public void Initialize(AppGCV.eAttachmentType type, Action<AppGCVMasterItem> list_action, Action active_action)
	{
		base.Initialize();
		m_attachment_type = type;
		m_list_action = list_action;
		m_initialize_end_action = active_action;
	}

	/// <summary>
	/// ユーザーのデータを基にデータリストを作成する.
	/// </summary>
	protected override void ApplyData() 
	{
		base.ApplyData();

		var user_item_list = AppGCVUserData.GetInstance().GetItemList(AppGCV.eItemType.Attachment);
		if (user_item_list == null) {
			return;
		}

		List<AppGCVMasterItem> sort_list = new List<AppGCVMasterItem>();

		// ユーザーのデータを基にデータリストを作成
		foreach (var item in user_item_list) {
			if (!item.IsUnLock() && !item.IsShowTime()) {
				continue;
			}
			if (AppGCVMasterData.GetInstance().GetAttachmentType(item.GetItemID()) ==  m_attachment_type) {
				sort_list.Add(item);
			}
		}

		m_data_list = sort_list.ToArray();
	}
}

/*
 * Keeps the player's gallery items grouped by item type, and remembers which items the player has
 * already been shown as newly obtained or as newly buyable. The constructor restores the two
 * seen-lists from a file under Application.persistentDataPath. SetData rebuilds the type lists
 * from server JSON using the shared AppGCVMasterData instances, so AppGCVMasterData.SetData must
 * run first. The Show methods append to the seen-lists and rewrite the file, while the IsNew
 * methods read them. Items in each type list are kept in ascending priority order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using aeJson;

public class AppGCVUserData
{
	private const string SHOW_ITEM_FILE_NAME = "GCVShowItemList";
	private Dictionary<AppGCV.eItemType, List<AppGCVMasterItem>> m_item_data = new Dictionary<AppGCV.eItemType, List<AppGCVMasterItem>>(); // 所持アイテムデータ
	/// <summary>
	/// IDs of unlocked items already shown as obtained.
	/// </summary>
	private List<int> m_show_get_list = new List<int>();
	/// <summary>
	/// IDs of locked items already shown as buyable.
	/// </summary>
	private List<int> m_show_goods_list = new List<int>();

	/// <summary>
	/// 保存ファイルから様々なデータを読み込んで初期化する.
	/// </summary>
	public AppGCVUserData()
	{
		string file_path = Application.persistentDataPath + "/" + SHOW_ITEM_FILE_NAME;
		string[] show_item_list = aeFile.brireZoFile.Load(file_path);
		if (show_item_list == null) {
			return;
		}
		
		// The file holds "gets:goods" with pipe-separated IDs, for example "3|8|:5|". The trailing
		// empty piece fails TryParse and is dropped, giving gets [3, 8] and goods [5]. Any other
		// number of colon-separated parts leaves both lists empty.
		string[] show_item_data_list = show_item_list[0].Split(new Char[] {':'});
		if (show_item_data_list.Length != 2) {
			return;
		}
		string[] get_data = show_item_data_list[0].Split(new Char[] {'|'});
		string[] goods_data = show_item_data_list[1].Split(new Char[] {'|'});
		for (int i = 0; i < get_data.Length; i++) {
			int item_id;
			if (int.TryParse(get_data[i], out item_id)) {
				m_show_get_list.Add(item_id);
			}
		}
		for (int i = 0; i < goods_data.Length; i++) {
			int item_id;
			if (int.TryParse(goods_data[i], out item_id)) {
				m_show_goods_list.Add(item_id);
			}
		}
	}
	
	// シングルトン.
	private static AppGCVUserData m_instance = null;
	public static AppGCVUserData GetInstance()
	{
		if (m_instance == null) {
			m_instance = new AppGCVUserData();
		}
		return m_instance;
	}
	
	/// <summary>
	/// データを設定する.
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetData(aeJsonData json)
	{
		int user_item_count = json["item"].GetCount();
		// The type lists are rebuilt from scratch on each call. The unlock flags on master items,
		// however, are only ever set here, never cleared.
		m_item_data.Clear();
		for (int i = 0; i < user_item_count; i++) {
			int item_id = (int)json["item"][i]["item_id"];
			int status = (int)json["item"][i]["status"]; // 0:未所持 1:所持
			// Any status other than 0 counts as owned.
			bool is_unlock = (status == 0) ? false : true;
			
			var item = AppGCVMasterData.GetInstance().GetItem(item_id);
			if (item == null) {
				// IDs missing from the master data are skipped.
				continue;
			}
			if (is_unlock) {
				item.Unlock();
			}
			AddItem(item);
		}
	}
	/// <summary>
	/// タイプ別にアイテムリストを取得する.
	/// </summary>
	/// <param name="item_type">アイテムタイプ.</param>
	public List<AppGCVMasterItem> GetItemList(AppGCV.eItemType item_type)
	{
		// Returns null, not an empty list, when no item of that type was added.
		if (!m_item_data.ContainsKey(item_type)) {
			return null;
		}
		return m_item_data[item_type];
	}
	/// <summary>
	/// 所持アイテムかどうかを判断する.
	/// </summary>
	public bool IsUserItem(AppGCVMasterItem item)
	{
		var list = GetItemList(item.GetItemType());
		if (list == null) {
			return false;
		}
		for (int i = 0; i < list.Count; i++) {
			if (list[i].GetItemID() == item.GetItemID()) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 新規アイテムがあるかどうかを判断する.
	/// </summary>
	public bool IsNewItem()
	{
		// Possession items are left out of this new-item check.
		foreach (var item_data in m_item_data) {
			var item_list = item_data.Value;
			if (item_list == null) {
				continue;
			}
			for (int i = 0; i < item_list.Count; i++) {
				if (!item_list[i].IsUnLock()) {
					continue;
				}
				if (item_list[i].GetItemType() == AppGCV.eItemType.Possession) {
					continue;
				}
				if (IsNewGet(item_list[i])) {
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// 新規ゲットアイテムを取得.
	/// </summary>
	public bool IsNewGet(AppGCVMasterItem item)
	{
		// An item is new as obtained when it is unlocked and not yet in the get list.
		if (!item.IsUnLock()) {
			return false;
		}
		if (m_show_get_list.Contains(item.GetItemID())) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 新規アイテムを取得.
	/// </summary>
	public bool IsNewGoods(AppGCVMasterItem item)
	{
		// New as goods is the opposite case: the item is still locked and not yet in the goods
		// list. One item can therefore be new in only one sense at a time.
		if (item.IsUnLock()) {
			return false;
		}
		if (m_show_goods_list.Contains(item.GetItemID())) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// ゲットしたアイテムを表示した後の処理を行う
	/// </summary>
	public void ShowGetItem(AppGCVMasterItem item)
	{
		if (!item.IsUnLock()) {
			return;
		}
		// Repeated calls for the same item do not write the file again.
		if (m_show_get_list.Contains(item.GetItemID())) {
			return;
		}
		m_show_get_list.Add(item.GetItemID());
		SaveNewItemData();
	}
	/// <summary>
	/// 購入アイテムを表示した後の処理を行う
	/// </summary>
	public void ShowGoodsItem(AppGCVMasterItem item)
	{
		if (item.IsUnLock()) {
			return;
		}
		if (m_show_goods_list.Contains(item.GetItemID())) {
			return;
		}
		m_show_goods_list.Add(item.GetItemID());
		SaveNewItemData();
	}
	/// <summary>
	/// ゲットしたアイテムを表示した後の処理ならびに購入アイテムを表示した後の処理
	/// </summary>
	private void SaveNewItemData()
	{
		if (m_show_get_list == null || m_show_goods_list == null) {
			return;
		}
		string file_path = Application.persistentDataPath + "/" + SHOW_ITEM_FILE_NAME;
		// Every ID is followed by '|', and ':' always separates the two lists. An empty get list
		// therefore saves as ":" followed by the goods IDs.
		string item_data = string.Empty;
		for (int i = 0; i < m_show_get_list.Count; i++) {
			item_data += m_show_get_list[i].ToString() + "|";
		}
		item_data += ":";
		for (int i = 0; i < m_show_goods_list.Count; i++) {
			item_data += m_show_goods_list[i].ToString() + "|";
		}
		aeFile.brireZoFile.Save(file_path, item_data);
	}

	/// <summary>
	/// アイテムをユーザーアイテムに追加する.
	/// </summary>
	/// <param name="item">アイテム.</param>
	private void AddItem(AppGCVMasterItem item)
	{
		// アタッチメントは登録されてないのは対象外
		if (!IsAttachmentType(item)) {
			// Attachments with no attachment type are not added at all.
			return;
		}
		if (!m_item_data.ContainsKey(item.GetItemType())) {
			m_item_data.Add(item.GetItemType(), new List<AppGCVMasterItem>());
			m_item_data[item.GetItemType()].Add(item);
		} else {
			var item_list = m_item_data[item.GetItemType()];
			bool added = false;
			// Inserts before the first item with a higher priority, so equal priorities keep their
			// arrival order. Adding priority 3 to [1, 3, 5] puts it between the existing 3 and the
			// 5.
			for (int i = 0; i < item_list.Count; i++) {
				if (item.GetPriority() < item_list[i].GetPriority()) {
					item_list.Insert(i, item);
					added = true;
					break;
				}
			}
			if (!added) {
				item_list.Add(item);
			}
		}
	}
	/// <summary>
	/// アタッチメントかどうかを判定する.
	/// </summary>
	/// <param name="item">アイテム.</param>
	private bool IsAttachmentType(AppGCVMasterItem item)
	{
		if (item.GetItemType() == AppGCV.eItemType.Attachment) {
			// アタッチメント情報は別テーブルに用意されているので取得可能かを確認する
			var type = AppGCVMasterData.GetInstance().GetAttachmentType(item.GetItemID());
			if (type == AppGCV.eAttachmentType.None) {
				aeDebug.Warning("アタッチメント [" + item.GetName() + "] のタイプが設定されていません");
				return false;
			}
		}
		return true;
	}
	/// <summary>
	/// アイテムデータと現在日時を比較して、アイテムを表示できるかを判定する.
	/// </summary>
	/// <returns>表示可能時true.</returns>
	private bool IsShowDate(AppGCVMasterItem item)
	{
		bool is_show_date = false;
		var end = item.GetEndDate();
		// An unlimited end date alone is enough to show the item. IsShowTime, by contrast, needs
		// both sentinels.
		if (end == AppGCVConst.UNLIMITED_DATE) {
			is_show_date = true; // 終了日がこの時間の場合は開始日を判定しない
		} else {
			var now = AppMasterConfig.GetServerTime();
			var start = item.GetStartDate();
			if (now >= start && now <= end) {
				is_show_date = true;
			}
		}
		return is_show_date;
	}
	/// <summary>
	/// 未解放アイテムの表示可能かを判定する.
	/// </summary>
	/// <param name="check_item">アイテム.</param>
	/// <returns>表示可能時true.</returns>
	private bool IsShowStageItem(AppGCVMasterItem check_item)
	{
		// Only items unlocked by main-story stages are limited here; all others always pass.
		if (check_item.GetUnlockType() != AppGCV.eUnlockType.Normal) {
			// メインストーリー解放以外は常に表示
			return true;
		}
		// 最大のメインストーリーIDを取得する
		int check_stage_id = GetMaxNormalStageID(check_item.GetUnlockData());
		if (check_stage_id == -1) {
			// 最大値が見つからない時は常に表示
			return true;
		}
		var item_type = check_item.GetItemType();
		var type = AppGCVMasterData.GetInstance().GetAttachmentType(check_item.GetItemID());
		var item_list = AppGCVMasterData.GetInstance().GetItemList();
		int min_stage_id = -1;
		// Among the locked, Normal-unlock master items of the same type and attachment type, finds
		// the smallest required stage. Only an item whose own stage equals that minimum is shown.
		// For locked items needing stages 30, 50 and 20, only the one at 20 passes.
		for (int i = 0; i < item_list.Length; i++) {
			var item = item_list[i];
			if (item.GetItemType() != item_type) {
				continue;
			}
			if (AppGCVMasterData.GetInstance().GetAttachmentType(item.GetItemID()) != type) {
				continue;
			}
			if (item.IsUnLock()) {
				continue;
			}
			if (item.GetUnlockType() != AppGCV.eUnlockType.Normal) {
				continue;
			}
			int stage_id = GetMaxNormalStageID(item.GetUnlockData());
			if (stage_id == -1) {
				continue;
			}
			if (min_stage_id == -1) {
				min_stage_id = stage_id;
			} else if (stage_id < min_stage_id) {
				min_stage_id = stage_id;
			}
		}
		if (check_stage_id != min_stage_id) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// メインストーリーの最大解放数を取得する.
	/// </summary>
	/// <param name="stage_id_list">ステージIDリスト.</param>
	private int GetMaxNormalStageID(int[] stage_id_list)
	{
		// Starts from the first ID, so that ID can still be returned even if it is not found among
		// the stages or areas. Any stage in a non-Normal area makes the whole result -1. For [101,
		// 105, 103], all in normal areas, the result is 105.
		int max_stage_id = stage_id_list[0];
		bool is_extra = false;
		for (int stage_list_num = 0; stage_list_num < stage_id_list.Length; stage_list_num++) {
			int stage_id = stage_id_list[stage_list_num];
			AppMasterStage[] stages = AppMaster.GetStages();
			if (stages == null) {
				continue;
			}
			AppMasterStage stage = null;
			for (int i = 0; i < stages.Length; i++) {
				if (stages[i].GetId() == stage_id) {
					stage = stages[i];
					break;
				}
			}
			if (stage == null) {
				continue;
			}
			var master_area = AppAreaDataHelper.GetInstance().GetAreaDataFromID(stage.GetAreaId());
			if (master_area == null) {
				continue;
			}
			var event_type = master_area.GetEventType();
			if (event_type != AppEventType.eEventType.Normal) {
				// メインエリア以外のステージは最高値出は管理しない
				is_extra = true;
				break;
			}
			if (max_stage_id < stage_id) {
				max_stage_id = stage_id;
			}
		}
		return is_extra ? -1 : max_stage_id;
	}
}

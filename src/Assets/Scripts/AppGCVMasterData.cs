/*
 * Holds the gallery's master tables as a lazily created singleton. SetData and SetSale fill the
 * tables from server JSON, and callers then query them by item, set or condition ID. SetData
 * builds the item array first, because the possession, set and sell-set tables resolve their IDs
 * through GetItem into the same AppGCVMasterItem instances. Unlocking an item through any table
 * therefore changes the one shared object. Lookups for missing keys return null, None or an empty
 * string instead of throwing. Unlock marks an item unlocked and keeps set items and their member
 * items in step in both directions.
 */
using System.Collections.Generic;
using UnityEngine;
using aeJson;

/// <summary>
/// アプリギャラリービューアーの固定データ.
/// </summary>
public class AppGCVMasterData
{
	/// <summary>
	/// Filled only by SetData. GetItem and Unlock scan it linearly, so SetData must have run with
	/// at least one item before they are called.
	/// </summary>
	private AppGCVMasterItem[] m_item_list; // 全アイテム
	private Dictionary<int, AppGCVMasterBG> m_bg_data = new Dictionary<int, AppGCVMasterBG>(); // 背景データ
	private Dictionary<int, AppGCV.eAttachmentType> m_attachment_data = new Dictionary<int, AppGCV.eAttachmentType>(); // アタッチメントデータ
	/// <summary>
	/// Maps an item ID to the items listed for it. One item ID can collect several entries, in JSON
	/// order.
	/// </summary>
	private Dictionary<int, List<AppGCVMasterItem>> m_possession_data = new Dictionary<int, List<AppGCVMasterItem>>(); // 所持品データ
	private Dictionary<int, List<AppGCVMasterItem>> m_set_data = new Dictionary<int, List<AppGCVMasterItem>>(); // セットデータ
	private Dictionary<int, string> m_set_name = new Dictionary<int, string>(); // セットデータのセット名
	/// <summary>
	/// Keyed by the set ID stored in a Set-type item's data ID. Unlock uses it to unlock the
	/// members when the set is unlocked, and to unlock the set once all its members are.
	/// </summary>
	private Dictionary<int, List<AppGCVMasterItem>> m_sell_set_data = new Dictionary<int, List<AppGCVMasterItem>>(); // 購入時にアンロックするセット衣装アイテムデータ
	private List<AppGCVMasterSellCondition> m_sell_condition_list = new List<AppGCVMasterSellCondition>(); // 購入条件データ
	private Dictionary<int, AppGCVMasterSale> m_sale_data = new Dictionary<int, AppGCVMasterSale>(); // セール情報データ

	// シングルトン.
	private static AppGCVMasterData m_instance = null;
	public static AppGCVMasterData GetInstance()
	{
		if (m_instance == null) {
			m_instance = new AppGCVMasterData();
		}
		return m_instance;
	}
	
	/// <summary>
	/// データを設定する.
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetData(aeJsonData json)
	{
		// アイテムデータ
		{
			// With no items the whole method returns here, so every other table keeps its earlier
			// contents.
			int count = json["gallery_item"].GetCount();
			if (count == 0) {
				return;
			}
			m_item_list = new AppGCVMasterItem[count];
			for (int i = 0; i < count; i++) {
				aeJsonData json_item = json["gallery_item"][i];
				int item_id = (int)json_item["id"];
				int icon_id = (int)json_item["icon_id"];
				int item_type = (int)json_item["item_type"];
				string name = (string)json_item["item_name"];
				int unlock_type = (int)json_item["unlock_type"];
				string unlock_data = (string)json_item["unlock_data"];
				int priority = (int)json_item["priority"];
				string start_date = (string)json_item["start_date"];
				string end_date = (string)json_item["end_date"];
				
				// The data ID is the numeric data_id as text, unless a non-null model_id string is
				// present, which replaces it.
				string data_id = ((int)json_item["data_id"]).ToString();
				if (json_item.IsExistProperty("model_id") && json_item["model_id"] != null) {
					data_id = (string)json_item["model_id"];	// 装備に対して登録されているモデルに表示を切り替えるときに使用する.
				}
				AppGCVMasterItem item = new AppGCVMasterItem(item_id, item_type, icon_id, data_id, name, unlock_type, unlock_data, priority, start_date, end_date);
				m_item_list[i] = item;
			}
		}
		// 背景データ
		{
			int count = json["gallery_bg"].GetCount();
			// This table and each one below is cleared only when the new JSON has rows for it. An
			// empty section leaves the previous rows in place.
			if (count > 0) {
				m_bg_data.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_bg"][i];
					int item_id = (int)json_item["item_id"];
					float x = (long)json_item["x"];
					float y = (long)json_item["y"];
					float z = (long)json_item["z"];
					float angle_y = (long)json_item["angle_y"];
					int time = (int)json_item["time"];
					// Rows without set_time get 7 and a logged warning. Rows that have it use the
					// given value.
					int set_time = 7;
					if (!json_item.IsExistProperty("set_time")) {
						Debug.LogWarning("[gallery_bg][set_time] not found");
					} else {
						set_time = (int)json_item["set_time"];
					}
					// Dictionary.Add throws on a repeated item_id, so each background item must
					// appear once.
					m_bg_data.Add(item_id, new AppGCVMasterBG(x, y, z, angle_y, time, set_time));
				}
			}
		}
		// アタッチメントデータ
		{
			int count = json["gallery_attachement"].GetCount();
			if (count > 0) {
				m_attachment_data.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_attachement"][i];
					int item_id = (int)json_item["item_id"];
					int set_type = (int)json_item["set_type"];
					// As with backgrounds, a repeated item_id makes Add throw.
					m_attachment_data.Add(item_id, (AppGCV.eAttachmentType)set_type);
				}
			}
		}
		// 所持品データ
		{
			int count = json["gallery_possession"].GetCount();
			if (count > 0) {
				m_possession_data.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_possession"][i];
					int item_id = (int)json_item["item_id"];
					int set_item_id = (int)json_item["set_item_id"];
					if (!m_possession_data.ContainsKey(item_id)) {
						m_possession_data.Add(item_id, new List<AppGCVMasterItem>());
					}
					// Resolved through GetItem, so this section relies on the item array built at
					// the start of SetData.
					m_possession_data[item_id].Add(GetItem(set_item_id));
				}
			}
		}
		// セットデータ
		{
			int count = json["gallery_change_set"].GetCount();
			if (count > 0) {
				m_set_data.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_change_set"][i];
					int set_id = (int)json_item["set_id"];
					int item_id = (int)json_item["item_id"];
					// Rows that share a set_id are grouped into one list in JSON order.
					if (!m_set_data.ContainsKey(set_id)) {
						m_set_data.Add(set_id, new List<AppGCVMasterItem>());
					}
					m_set_data[set_id].Add(GetItem(item_id));
				}
			}
		}
		// セットデータのセット名
		{
			int count = json["gallery_change_set_name"].GetCount();
			if (count > 0) {
				m_set_name.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_change_set_name"][i];
					int set_id = (int)json_item["set_id"];
					string name = (string)json_item["name"];
					// For a repeated set_id the first name is kept and later ones are ignored.
					if (!m_set_name.ContainsKey(set_id)) {
						m_set_name.Add(set_id, name);
					}
				}
			}
		}

		// セットアイテム購入時にアンロックするセット衣装アイテム
		{
			int count = json["gallery_sell_set_item"].GetCount();
			if (count > 0) {
				m_sell_set_data.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_sell_set_item"][i];
					int set_id = (int)json_item["set_id"];
					int item_id = (int)json_item["item_id"];
					if (!m_sell_set_data.ContainsKey(set_id)) {
						m_sell_set_data.Add(set_id, new List<AppGCVMasterItem>());
					}
					m_sell_set_data[set_id].Add(GetItem(item_id));
				}
			}
		}
		// 購入条件
		{
			int count = json["gallery_sell_condition"].GetCount();
			if (count > 0) {
				m_sell_condition_list.Clear();
				for (int i = 0; i < count; i++) {
					aeJsonData json_item = json["gallery_sell_condition"][i];
					// Rows without condition_id are skipped entirely.
					if (!json_item.IsExistProperty("condition_id")) {
						continue;
					}
					int condition_id = (int)json_item["condition_id"];
					int item_id = (int)json_item["item_id"];
					int type = (int)json_item["type"];
					int price = (int)json_item["price"];
					AppGCVMasterSellCondition sell_condition = new AppGCVMasterSellCondition(condition_id, item_id, type, price);
					m_sell_condition_list.Add(sell_condition);
				}
			}
		}
		
	}
	
	/// <summary>
	/// セールデータを設定する.
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetSale(aeJsonData json)
	{
		// A missing or null gallery_sale leaves the current sale table untouched. An empty one
		// does too, since the clear only runs when count is above zero.
		if (!json.IsExistProperty("gallery_sale") || json["gallery_sale"] == null) {
			return;
		}
		// セール情報データ
		int count = json["gallery_sale"].GetCount();
		if (count > 0) {
			m_sale_data.Clear();
			for (int i = 0; i < count; i++) {
				aeJsonData json_item = json["gallery_sale"][i];
				int condition_id = (int)json_item["condition_id"];
				int price = (int)json_item["price"];
				string start_date = (string)json_item["start_date"];
				string end_date = (string)json_item["end_date"];
				
				AppGCVMasterSale sale = new AppGCVMasterSale(price, start_date, end_date);
				// A later row with the same condition_id replaces the earlier one, so the last row
				// wins. Set names above work the other way: the first one wins.
				if (!m_sale_data.ContainsKey(condition_id)) {
					m_sale_data.Add(condition_id, sale);
				} else {
					m_sale_data[condition_id] = sale;
				}
			}
		}
	}

	/// <summary>
	/// アイテムを取得する.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public AppGCVMasterItem GetItem(int item_id)
	{
		// Linear search that returns the first item with a matching ID, or null.
		for (int i = 0; i < m_item_list.Length; i++) {
			AppGCVMasterItem item = m_item_list[i];
			if (item.GetItemID() == item_id) {
				return item;
			}
		}
		return null;
	}
	/// <summary>
	/// アイテム一覧を取得する.
	/// </summary>
	public AppGCVMasterItem[] GetItemList()
	{
		return m_item_list;
	}
	/// <summary>
	/// 背景データを取得する.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public AppGCVMasterBG GetBGData(int item_id)
	{
		if (!m_bg_data.ContainsKey(item_id)) {
			return null;
		}
		return m_bg_data[item_id];
	}
	/// <summary>
	/// アタッチメントタイプを取得する.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public AppGCV.eAttachmentType GetAttachmentType(int item_id)
	{
		// Items without an attachment row report None. AppGCVUserData uses that result to leave
		// such attachments out of the user's lists.
		if (!m_attachment_data.ContainsKey(item_id)) {
			return AppGCV.eAttachmentType.None;
		}
		return m_attachment_data[item_id];
	}
	/// <summary>
	/// 所持品データを取得する.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public List<AppGCVMasterItem> GetPossessionData(int item_id)
	{
		if (!m_possession_data.ContainsKey(item_id)) {
			return null;
		}
		return m_possession_data[item_id];
	}
	/// <summary>
	/// セットリストを取得する.
	/// </summary>
	/// <param name="set_id">セットID.</param>
	public List<AppGCVMasterItem> GetSetList(int set_id)
	{
		if (!m_set_data.ContainsKey(set_id)) {
			return null;
		}
		return m_set_data[set_id];
	}
	/// <summary>
	/// セットデータのセット名.
	/// </summary>
	/// <param name="set_id">セットID.</param>
	public string GetSetName(int set_id)
	{
		if (!m_set_name.ContainsKey(set_id)) {
			return string.Empty;
		}
		return m_set_name[set_id];
	}
	/// <summary>
	/// セット衣装に含まれているチェンジセットリストを取得する.
	/// </summary>
	/// <param name="set_id">セットID.</param>
	public List<AppGCVMasterItem> GetSellSetList(int set_id)
	{
		if (!m_sell_set_data.ContainsKey(set_id)) {
			return null;
		}
		return m_sell_set_data[set_id];
	}
	/// <summary>
	/// アイテムIDに紐付く販売リストを取得する.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public List<AppGCVMasterSellCondition> GetSellDataFromItemID(int item_id)
	{
		// Always returns a new list, which is empty when no condition names this item, so callers
		// need no null check.
		var condition_list = new List<AppGCVMasterSellCondition>();
		if (m_sell_condition_list != null) {
			for (int i = 0; i < m_sell_condition_list.Count; i++) {
				AppGCVMasterSellCondition condition = m_sell_condition_list[i];
				if (condition.GetItemID() == item_id) {
					condition_list.Add(condition);
				}
			}
		}
		return condition_list;
	}
	/// <summary>
	/// セールデータを取得する.
	/// </summary>
	/// <param name="condition_id">購入条件ID.</param>
	public AppGCVMasterSale GetSale(int condition_id)
	{
		if (!m_sale_data.ContainsKey(condition_id)) {
			return null;
		}
		return m_sale_data[condition_id];
	}

	/// <summary>
	/// アイテムをアンロックする.
	/// </summary>
	/// <param name="item_id">アイテムID.</param>
	public void Unlock(int item_id)
	{
		// Unknown IDs are ignored.
		var item = GetItem(item_id);
		if (item == null) {
			return;
		}
		item.Unlock();
		// For a Set item, its data ID is parsed as the set ID and every item in that sell set is
		// unlocked too. A non-numeric data ID unlocks only the set item itself.
		if (item.GetItemType() == AppGCV.eItemType.Set) {
			int data_id;
			if (int.TryParse(item.GetDataID(), out data_id)) {
				var sell_item_list = GetSellSetList(data_id);
				if (sell_item_list != null)
				{
					for (int i = 0; i < sell_item_list.Count; i++)
					{
						sell_item_list[i].Unlock();
					}
				}
			}
		} else {
			// For any other item, every sell set is checked to see whether this unlock completed
			// it.
			foreach (var sell_set_item in m_sell_set_data) 
			{
				if (sell_set_item.Value == null) {
					continue;
				}
				AppGCVMasterItem set_item = null;
				// Finds the Set-type item whose numeric data ID equals this set's key. Sets with
				// no such item, or whose set item is already unlocked, are skipped.
				for (int i = 0; i < m_item_list.Length; i++) 
				{
					if (m_item_list[i].GetItemType() != AppGCV.eItemType.Set) {
						continue;
					}
					int data_id;
					if (int.TryParse(m_item_list[i].GetDataID(), out data_id)) {
						if (data_id == sell_set_item.Key) {
							set_item = m_item_list[i];
							break;
						}
					}
				}
				if (set_item == null) {
					continue;
				}
				if (set_item.IsUnLock()) {
					continue;
				}
				// The set unlocks only when every member is unlocked. For example, take set 7
				// holding items 10 and 11: unlocking 11 while 10 is already unlocked also unlocks
				// the set item whose data ID is "7". An empty member list also passes this check.
				bool is_set_unlock = true;
				for (int i = 0; i < sell_set_item.Value.Count; i++) 
				{
					if (!sell_set_item.Value[i].IsUnLock()) {
						is_set_unlock = false;
					}
				}
				if (is_set_unlock) {
					set_item.Unlock();
				}
			}
		}
	}
}

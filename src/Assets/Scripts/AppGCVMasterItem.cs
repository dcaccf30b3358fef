/*
 * Represents one gallery item built from a master JSON row. The constructor maps the numeric type
 * code to an item type and to icon and screenshot asset names. It also parses the pipe-separated
 * unlock data and the date strings, and decides whether the item starts unlocked. After
 * construction only the unlock flag changes, through Unlock, and this shared instance is what both
 * the master and user tables hold. IsShowTime and the limit methods compare the stored window with
 * the server time from AppMasterConfig.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アイテム.
/// </summary>
public class AppGCVMasterItem
{
	private const string BG_ASSET_NAME = "viewer_bg_";
	private const string CLOTH_ASSET_NAME = "viewer_cloth_";
	private const string HAIR_ASSET_NAME = "viewer_hair_";
	private const string POSSESSION_ASSET_NAME = "viewer_possession_";
	private const string ATTACHMENT_ASSET_NAME = "viewer_attachment_";
	private const string SET_ASSET_NAME = "viewer_set_";
	private const string ICON_ASSET_NAME = "icon_";
	private const string SCREENSHOT_ASSET_NAME = "screenshot_";

	private int m_item_id; // アイテムID
	private AppGCV.eItemType m_item_type; // アイテムのタイプ
	private string m_icon_id; // アイコンID
	private string m_data_id; // データID
	private string m_name; // アイテム名
	private AppGCV.eUnlockType m_unlock_type; // アンロック条件タイプ
	/// <summary>
	/// IDs parsed from the unlock data string. Pieces that are not integers are dropped.
	/// </summary>
	private int[] m_unlock_data; // アンロックデータ
	private int m_priority; // 表示優先度
	private DateTime m_start_date; // 所持品が変更に対して、優先度が高いアイテムの表示開始時間を設定する
	private DateTime m_end_date; // 所持品が変更に対して、優先度が高いアイテムの表示終了時間を設定する
	private bool m_is_unlock; // アンロックされているかどうか

	private string m_screen_shot_id;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppGCVMasterItem(int item_id, int item_type, int icon_id, string data_id, string name, int unlock_type, string unlock_data, int priority, string start_date, string end_date)
	{
		m_item_id = item_id;
		// Codes 1 to 5 and 9 are recognised. For example, type 2 with icon 12 gives
		// "viewer_cloth_icon_12" and "viewer_cloth_screenshot_12". Any other code leaves both
		// names null and the type at the enum's default value.
		switch (item_type) {
		case 1: // 1:BG
			m_icon_id = "viewer_bg_icon" + "_" + icon_id;
			m_screen_shot_id = "viewer_bg_screenshot" + "_" + icon_id;
			m_item_type = AppGCV.eItemType.BG;
			break;
		case 2: // 2:衣装
			m_icon_id = "viewer_cloth_icon" + "_" + icon_id;
			m_screen_shot_id = "viewer_cloth_screenshot" + "_" + icon_id;
			m_item_type = AppGCV.eItemType.Cloth;
			break;
		case 3: // 3:髪
			m_icon_id = "viewer_hair_icon" + "_" + icon_id;
			m_screen_shot_id = "viewer_hair_screenshot" + "_" + icon_id;
			m_item_type = AppGCV.eItemType.Hair;
			break;
		case 4: // 4:所持品
			m_icon_id = "viewer_possession_icon" + "_" + icon_id;
			m_screen_shot_id = "viewer_possession_screenshot" + "_" + icon_id;
			m_item_type = AppGCV.eItemType.Possession;
			break;
		case 5: // 5:アタッチメント
			m_icon_id = "viewer_attachment_icon" + "_" + icon_id;
			m_screen_shot_id = "viewer_attachment_screenshot" + "_" + icon_id;
			m_item_type = AppGCV.eItemType.Attachment;
			break;
		case 9: // 9:セット
			m_icon_id = "viewer_set_icon" + "_" + icon_id;
			m_screen_shot_id = "viewer_set_screenshot" + "_" + icon_id;
			m_item_type = AppGCV.eItemType.Set;
			break;
		}
		m_data_id = data_id;
		m_name = name;
		m_unlock_type = (AppGCV.eUnlockType)unlock_type;
		// For example, "{101}|{102}" splits into "{101}" and "{102}", the braces are stripped, and
		// [101, 102] is stored.
		string[] unlock_data_list = unlock_data.Split(new Char[] {'|'});
		List<int> unlock_data_int_list = new List<int>();
		foreach (string id in unlock_data_list) {
			int stage_id = -1;
			if (int.TryParse(id.Replace("{", string.Empty).Replace("}", string.Empty), out stage_id)) {
				unlock_data_int_list.Add(stage_id);
			}
		}
		m_unlock_data = unlock_data_int_list.ToArray();
		m_priority = priority;
		DateTime start;
		// When parsing fails, TryParse yields DateTime.MinValue, which then becomes the start or
		// end.
		DateTime.TryParse(start_date, out start);
		m_start_date = start;
		DateTime end;
		DateTime.TryParse(end_date, out end);
		m_end_date = end;
		// The item starts locked unless its unlock type is Default or its ID equals one of the
		// configured default background, cloth, hair or possession IDs. User data can unlock it
		// later.
		m_is_unlock = false;

		// デフォルトアイテム
		if (m_unlock_type == AppGCV.eUnlockType.Default || item_id == AppMasterConfig.GetDefaultGalleryBG() || 
		    item_id == AppMasterConfig.GetDefaultGalleryCloth() || item_id == AppMasterConfig.GetDefaultGalleryHair() || 
		    item_id == AppMasterConfig.GetDefaultGalleryPossession()) {
			m_is_unlock = true;
		}
	}
	/// <summary>
	/// アイテムID取得
	/// </summary>
	public int GetItemID()
	{
		return m_item_id;
	}
	/// <summary>
	/// アイテムのタイプ取得
	/// </summary>
	public AppGCV.eItemType GetItemType()
	{
		return m_item_type;
	}
	/// <summary>
	/// アイコンID取得
	/// </summary>
	public string GetIconID()
	{
		return m_icon_id;
	}
	/// <summary>
	/// データID取得
	/// </summary>
	public string GetDataID()
	{
		return m_data_id;
	}
	/// <summary>
	/// アイテム名取得
	/// </summary>
	public string GetName()
	{
		return m_name;
	}
	/// <summary>
	/// アンロック条件タイプ取得
	/// </summary>
	public AppGCV.eUnlockType GetUnlockType()
	{
		return m_unlock_type;
	}
	/// <summary>
	/// アンロックデータ取得
	/// </summary>
	public int[] GetUnlockData()
	{
		return m_unlock_data;
	}
	/// <summary>
	/// 表示優先度取得
	/// </summary>
	public int GetPriority()
	{
		return m_priority;
	}
	/// <summary>
	/// 開始日取得
	/// </summary>
	public DateTime GetStartDate()
	{
		return m_start_date;
	}
	/// <summary>
	/// 終了日取得
	/// </summary>
	public DateTime GetEndDate()
	{
		return m_end_date;
	}
	/// <summary>
	/// アンロックされているかどうか
	/// </summary>
	public bool IsUnLock()
	{
		return m_is_unlock;
	}
	/// <summary>
	/// アンロックする
	/// </summary>
	public void Unlock()
	{
		m_is_unlock = true;
	}
	/// <summary>
	/// スクリーンショットIDを取得する.
	/// </summary>
	/// <returns>スクリーンショットID.</returns>
	public string GetScreenshotID()
	{
		return m_screen_shot_id;
	}

	/// <summary>
	/// 現在時間内かどうかを判定する.
	/// </summary>
	public bool IsShowTime()
	{
		// When both dates equal the unlimited sentinels, the window counts as open without reading
		// the server time. Otherwise the check is inclusive at both ends.
		if (m_start_date == AppGCVConst.UNLIMITED_DATE_START && m_end_date == AppGCVConst.UNLIMITED_DATE) {
			return true;
		}
		var now = AppMasterConfig.GetServerTime();
		if (now >= m_start_date && now <= m_end_date) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 期間の残り期間を取得する.
	/// </summary>
	public int GetShowLimitNum()
	{
		// Returns the count in the largest unit that is positive: 2 days 5 hours gives 2, 3 hours
		// 10 minutes gives 3, and 45 seconds gives 45. Past the end, the seconds component is
		// returned and can be zero or negative.
		var now = AppMasterConfig.GetServerTime();
		var time_span = m_end_date - now;
		if (time_span.Days > 0) {
			return time_span.Days;
		}
		if (time_span.Hours > 0) {
			return time_span.Hours;
		}
		if (time_span.Minutes > 0) {
			return time_span.Minutes;
		}
		return time_span.Seconds;
	}
	/// <summary>
	/// 期間の残り期間単位を取得する.
	/// </summary>
	public string GetShowLimitUnit()
	{
		// Picks the unit by the same cascade as GetShowLimitNum, so the two are meant to be read
		// together. It takes its own reading of the server time.
		var now = AppMasterConfig.GetServerTime();
		var time_span = m_end_date - now;
		if (time_span.Days > 0) {
			return "日";
		}
		if (time_span.Hours > 0) {
			return "時間";
		}
		if (time_span.Minutes > 0) {
			return "分";
		}
		return "秒";
	}
}

/*
 * Holds the price and time window of a sale for one purchase condition; AppGCVMasterData.SetSale
 * stores these by condition ID. IsSaleTime and the limit methods follow the same window and
 * day/hour/minute/second rules as an item's display window.
 */
using System;

/// <summary>
/// 購入アイテムのセール情報.
/// </summary>
public class AppGCVMasterSale
{
	private int m_price; 
	private DateTime m_start_date;
	private DateTime m_end_date;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppGCVMasterSale(int price, string start_date, string end_date)
	{
		m_price = price;
		DateTime start;
		// An unparsable date becomes DateTime.MinValue. A bad end date therefore makes the range
		// check fail, and only the sentinel check can still return true.
		DateTime.TryParse(start_date, out start);
		m_start_date = start;
		DateTime end;
		DateTime.TryParse(end_date, out end);
		m_end_date = end;
	}

	/// <summary>
	/// 値段を取得する.
	/// </summary>
	public int GetPrice()
	{
		return m_price;
	}
	/// <summary>
	/// 開始日時を取得する.
	/// </summary>
	public DateTime GetStartDate()
	{
		return m_start_date;
	}
	/// <summary>
	/// 終了日時を取得する.
	/// </summary>
	public DateTime GetEndDate()
	{
		return m_end_date;
	}

	/// <summary>
	/// セール受付時間かどうかを判定する.
	/// </summary>
	/// <returns><c>true</c>, if sale time was ised, <c>false</c> otherwise.</returns>
	public bool IsSaleTime()
	{
		// Both sentinels together mean an unlimited sale. Otherwise the server time must fall
		// inside the inclusive range.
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
	public int GetSaleLimitNum()
	{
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
	public string GetSaleLimitUnit()
	{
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

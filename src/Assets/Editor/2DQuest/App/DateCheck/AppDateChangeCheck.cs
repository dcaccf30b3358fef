using UnityEngine;

/// <summary>
/// DateChange(日付の経過)を検知するクラス.
/// </summary>
public class AppDateChangeCheck : aeBase {
	
	public const string FORCE_TRANSITION_TITLE_TEXT = "日付が切り替わりました";
	public const string FORCE_TRANSITION_MAIN_TEXT = "タイトルへ移動します。";

	private enum eFlag
	{
		NotFirstCheck,
		IsDateChange,
	}

	/// <summary>
	/// Static, so the state is shared by every caller in the process.
	/// </summary>
	static private aeFlag m_flag = new aeFlag();

	/// <summary>
	/// The last server time.
	/// </summary>
	static System.DateTime m_last_server_date;

	/// <summary>
	/// 現在時間でのチェック
	/// </summary>
	/// <param name="server_time_str">Server time.</param>
	public static void CheckCurrentServerTime(string server_time_str)
	{
		System.DateTime date = AppDateTime.DateParse(server_time_str);

		// The first call only records a baseline. After that only the weekday is compared, so two
		// times exactly a week apart do not set the flag.
		if (m_flag.IsOn((int)eFlag.NotFirstCheck)) {
			if (m_last_server_date.DayOfWeek != date.DayOfWeek) {
				// Stays on until SetDateChangedOff or DateChangeReset; later calls with a matching
				// weekday do not clear it.
				m_flag.On((int)eFlag.IsDateChange);
			}
		}
		else {
			m_flag.On((int)eFlag.NotFirstCheck);
		}

		m_last_server_date = date;
	}

	/// <summary>
	/// 日付が切り替わってるかチェックする
	/// </summary>
	/// <returns><c>true</c> if this instance is date changed is on; otherwise, <c>false</c>.</returns>
	public static bool IsDateChanged()
	{
		return m_flag.IsOn((int)eFlag.IsDateChange);
	}
	
	/// <summary>
	/// 日付変更のフラグOFF.
	/// </summary>
	public static void SetDateChangedOff()
	{
	    m_flag.Off((int)eFlag.IsDateChange);
	}
	
	/// <summary>
	/// 日付変更のフラグクリア(全てOff).
	/// </summary>
	public static void DateChangeReset()
	{
	    // Also clears NotFirstCheck, so the next check records a new baseline.
	    m_flag.Clear();
	}
}

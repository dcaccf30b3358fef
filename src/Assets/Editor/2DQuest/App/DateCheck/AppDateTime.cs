/*
 * Parses server date strings. Null, empty, or NG_DATE input falls back to parsing the fixed
 * ERROR_DATE value, while other malformed strings still make DateTime.Parse throw.
 */
using UnityEngine;

public class AppDateTime : aeBase {
	private const string ERROR_DATE = "1999-09-09 09:09:09";
	private const string NG_DATE = "0000-00-00 00:00:00";
	
	/// <summary>
	/// 日付のバリデーション.
	/// 不正な入力に対しての安全緩和.
	/// </summary>
	public static System.DateTime DateParse(string day_string)
	{
		return day_string != null && day_string != string.Empty && day_string != NG_DATE? System.DateTime.Parse(day_string) : System.DateTime.Parse(ERROR_DATE);
	}
}

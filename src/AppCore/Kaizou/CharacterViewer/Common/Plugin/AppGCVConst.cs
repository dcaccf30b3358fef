using System;

/// <summary>
/// Viewerのパラメーター用クラス
/// </summary>
public class AppGCVConst{
	public AppGCVConst(){
	}
	
	/// <summary>
	/// Indexed by the int value of AppGCV.eItemType, so the order must match the enum. The empty
	/// first entry fills index 0.
	/// </summary>
	private static string[] TYPE_NAMES = new string[]{
		string.Empty,
		"背景",
		"衣装",
		"髪型",
		"憑依",
		"小物",
		"セット",
	};

	/// <summary>
	/// Item種類の名前を取得
	/// </summary>
	/// <returns>名前</returns>
	/// <param name="type">種類</param>
	public static string GetItemTypeName( AppGCV.eItemType type)
	{
		// There is no range check: a type value past the end of the table throws
		// IndexOutOfRangeException.
		return TYPE_NAMES[ ((int)type)];
	}

	/// <summary>
	/// 無期限の期限(初期値)
	/// </summary>
	public static DateTime UNLIMITED_DATE = DateTime.Parse("2020-01-01 00:00:00");

	/// <summary>
	/// 無期限の期限(0数字)
	/// </summary>
	public static DateTime UNLIMITED_DATE_START = DateTime.Parse("2000-01-01 00:00:00");
}

using UnityEngine;

/// <summary>
/// アプリのバージョン.
/// </summary>
public class AppVersionCheck : aeBase
{
	public const string VERSION = "1.0.0";		///< アプリのバージョン

	/// <summary>
	/// アプリのバージョンを取得.
	/// </summary>
	public static string GetVersion()
	{
		return VERSION;
	}
}

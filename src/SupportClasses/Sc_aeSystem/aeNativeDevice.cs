/*
 * Wraps device identifier queries as static getters. Only the unique ID is read from the device,
 * through Unity's SystemInfo.
 */
using UnityEngine;

/// <summary>
/// 端末情報のネイティブ取得.
/// SIMカードとネットワークの情報はこの端末では取れないので空文字.
/// </summary>
public class aeNativeDevice
{
	public static string GetUiid()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string GetIccid()
	{
		return string.Empty;
	}

	public static string GetImsi()
	{
		return string.Empty;
	}

	public static string GetAndroidId()
	{
		return string.Empty;
	}

	public static string GetMacAddress()
	{
		return string.Empty;
	}
}

/// <summary>
/// 処理速度の倍率.種類ごとに倍率を持つ.
/// </summary>
public class aeSpeedRate
{
	public enum eType
	{
		Anything,
	}

	/// <summary>
	/// Indexed by the eType value, so each enum member needs an entry here or GetRate throws
	/// IndexOutOfRangeException.
	/// </summary>
	private static float[] m_rate = new float[] { 1.0f };

	/// <summary>
	/// 倍率を取得.
	/// </summary>
	public static float GetRate( eType type )
	{
		return m_rate[ (int)type ];
	}

	/// <summary>
	/// 倍率をかけた経過時間.
	/// </summary>
	public static float GetDeltaTime( eType type )
	{
		return aeUnityEngine.aeTime.GetDeltaTime() * GetRate( type );
	}
}

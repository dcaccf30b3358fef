using UnityEngine;

/// <summary>
/// デバッグ.
/// </summary>
public class aeDebug : aeBase
{
	/// <summary>
	/// デバッグ種類.
	/// </summary>
	public enum eType
	{
		/// <summary>
		/// The output methods below have empty bodies, so calls produce no output for any eType.
		/// </summary>
		Log,		//良い情報/注意
		Warning,	//悪い情報/警告
		Error,		//エラー
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public aeDebug() : base()
	{
	}

	/// <summary>
	/// 解放.
	/// </summary>
	public override void Dispose()
	{
	}

	/// <summary>
	/// ログ出力(状態指定).
	/// </summary>
	public static void Log( eType type, params object[] texts )
	{
	}
	
	/// <summary>
	/// ログ出力(通常).
	/// </summary>
	public static void Log( params object[] texts )
	{
	}

	/// <summary>
	/// ワーニング出力(状態指定).
	/// </summary>
	public static void Warning( eType type, params object[] texts )
	{
	}

	/// <summary>
	/// ワーニング出力(通常).
	/// </summary>
	public static void Warning( params object[] texts )
	{
	}

	/// <summary>
	/// エラー出力(状態指定).
	/// </summary>
	public static void Error( eType type, params object[] texts )
	{
	}

	/// <summary>
	/// エラー出力(通常).
	/// </summary>
	public static void Error( params object[] texts )
	{
	}
}

using System;
using UnityEngine;

/// <summary>
/// 基礎実装クラス.
/// </summary>
public class aeBase : System.IDisposable
{
	/// <summary>
	/// Dispose does nothing here. Subclasses override it to drop their references.
	/// </summary>
	public aeBase() {}

	/// <summary>
	/// インスタンスの解放. 使わないので処理しない.
	/// </summary>
	public virtual void Dispose()
	{
	}
}

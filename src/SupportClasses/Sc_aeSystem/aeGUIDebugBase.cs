using UnityEngine;

/// <summary>
/// デバッグ用ＧＵＩ基礎クラス.
/// </summary>
public class aeGUIDebugBase : aeMonoBehaviourBase
{
	/// <summary>
	/// Start and OnGUI are virtual with empty bodies, so subclasses override only what they draw.
	/// </summary>
	public aeGUIDebugBase()
	{
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	protected virtual void Start()
	{
	}
	
	/// <summary>
	/// 描画処理.
	/// </summary>
	protected virtual void OnGUI()
	{
	}

	/// <summary>
	/// 破棄.
	/// </summary>
	public override void OnDestroy()
	{
		// Runs the base cleanup.
		base.OnDestroy() ;
	}
	
	/// <summary>
	/// テキストを描画.
	/// </summary>
	protected void DrawText( string text, Rect rect, int depth )
	{
	}

	/// <summary>
	/// ボタンが押されたか.
	/// </summary>
	protected bool IsButtonPush( string text, Rect rect, int depth )
	{
		// Only this helper draws. DrawSilder always returns 0, DrawCheckBox always returns false,
		// and depth is ignored.
		return GUI.Button( rect, text ) ;
	}

	/// <summary>
	/// スライダーの描画.
	/// </summary>
	/// <returns>変更された値.</returns>
	protected float DrawSilder( float now, float min, float max, Rect rect, int depth )
	{
		return 0.0f ;
	}

	/// <summary>
	/// チェックボックスの描画.
	/// </summary>
	/// <returns>変更した値.</returns>
	/// <param name="now">現在の値.</param>
	protected bool DrawCheckBox( bool now, string text, Rect rect, int depth )
	{
		return false ;
	}
	
	/// <summary>
	/// 色で塗る.
	/// </summary>
	protected void DrawFillRect( Color color, Rect rect, int depth )
	{
	}
}

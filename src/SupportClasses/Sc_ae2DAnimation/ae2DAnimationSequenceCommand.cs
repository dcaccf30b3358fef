using UnityEngine;
using aeAnimationSystem;

/// <summary>
/// 2D用の特別な命令.
/// </summary>
[System.Serializable]
public class ae2DAnimationSequenceCommand : aeAnimationSequenceCommand
{
	/// <summary>
	/// アニメーション命令.
	/// </summary>
	public enum eCommand
	{
		/// <summary>
		/// None is the value of a new command. Execution performs nothing for it but still marks it
		/// as executed.
		/// </summary>
		None		= 0,

		Bgm			,	// BGM.
		Se			,	// SE.
		Voice		,	// ボイス.

		SpriteChange,	// スプライト変更.
		AnchorShake	,	// アンカー振動.
		Active		,	// アクティブ状態.
	} ;

	/// <summary>
	/// 命令.
	/// </summary>
	public eCommand			COMMAND ;

	public ae2DAnimationSequenceCommand()
	{
	}

	/// <summary>
	/// コピー.
	/// </summary>
	/// <param name="src">Source.</param>
	public void Copy( ae2DAnimationSequenceCommand src )
	{
		BaseCopy( src ) ;
		// The argument receives this instance's values, in the same direction as BaseCopy.
		src.COMMAND				= COMMAND ;
	}

	/// <summary>
	/// ディープコピー.
	/// </summary>
	/// <param name="src">Source.</param>
	public static ae2DAnimationSequenceCommand Clone( ae2DAnimationSequenceCommand src )
	{
		// The new command gets its own Born, so it shares no Born with src.
		ae2DAnimationSequenceCommand		dest = new ae2DAnimationSequenceCommand() ;
		dest.BaseClone( src ) ;
		dest.COMMAND			= src.COMMAND ;

		return dest ;
	}
}

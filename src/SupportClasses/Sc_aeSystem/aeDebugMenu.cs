using UnityEngine;
using aeDebugMenuData;

/// <summary>
/// デバッグメニュー.
/// </summary>
public class aeDebugMenu : aeGUIDebugBase
{
	/// <summary>
	/// Show, RemoveMenu and RemoveTag have empty bodies.
	/// </summary>
	public aeDebugMenu()
	{
	}

	/// <summary>
	/// インスタンスの取得.
	/// </summary>
	private static aeDebugMenu Instance()
	{
		// Always returns null.
		return null ;
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	protected override void Start()
	{
	}

	/// <summary>
	/// 表示切り替え.
	/// </summary>
	/// <param name="flg">表示するか.</param>
	public static void Show( bool flg )
	{
	}

	/// <summary>
	/// ボタンの追加.
	/// </summary>
	/// <returns>メニューID.</returns>
	public static int AddButton( string tag_name, string button_title, aeDebugButtonData.ButtonAction action, string help )
	{
		// Every Add method returns 0 whatever its arguments, so the returned IDs do not
		// distinguish entries.
		return 0 ;
	}

	/// <summary>
	/// スライダーの追加.
	/// </summary>
	/// <returns>メニューID.</returns>
	public static int AddSlider( string tag_name, float min, float max, aeDebugSliderData.SliderAction action, string help )
	{
		return 0 ;
	}

	/// <summary>
	/// チェックボックスの追加.
	/// </summary>
	/// <returns>メニューID.</returns>
	public static int AddCheckBox( string tag_name, aeDebugCheckBoxData.CheckAction action, string off_help, string on_help )
	{
		return 0 ;
	}

	/// <summary>
	/// メニューの削除.
	/// </summary>
	/// <param name="menu_id">メニューID.</param>
	public static void RemoveMenu( int menu_id )
	{
	}

	/// <summary>
	/// タグの削除.
	/// </summary>
	/// <param name="tag_name">タグ名.</param>
	public static void RemoveTag( string tag_name )
	{
	}
}

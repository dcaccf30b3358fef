using UnityEngine;

namespace aeDebugMenuData
{
	/// <summary>
	/// デバッグメニュー項目の基礎クラス.
	/// </summary>
	public class aeDebugDataBase
	{
		/// <summary>
		/// Holds no state. The subclasses only carry the delegate types taken by the matching
		/// aeDebugMenu Add methods.
		/// </summary>
		public aeDebugDataBase()
		{
		}
	}

	/// <summary>
	/// デバッグメニュー.ボタン.
	/// </summary>
	public class aeDebugButtonData : aeDebugDataBase
	{
		/// <summary>
		/// ボタンが押された時の処理.
		/// </summary>
		public delegate void ButtonAction( int menu_id ) ;

		public aeDebugButtonData()
		{
		}
	}

	/// <summary>
	/// デバッグメニュー.チェックボックス.
	/// </summary>
	public class aeDebugCheckBoxData : aeDebugDataBase
	{
		/// <summary>
		/// チェック状態が変わった時の処理.
		/// </summary>
		public delegate void CheckAction( int menu_id, bool value ) ;

		public aeDebugCheckBoxData()
		{
		}
	}

	/// <summary>
	/// デバッグメニュー.スライダー.
	/// </summary>
	public class aeDebugSliderData : aeDebugDataBase
	{
		/// <summary>
		/// 値が変わった時の処理.
		/// </summary>
		public delegate void SliderAction( int menu_id, float value ) ;

		public aeDebugSliderData()
		{
		}
	}
}

/*
 * Declares mouse button ids Left, Right and Middle, numbered 0 to 2, and static queries for a
 * button's down, up and held state and for the pointer position.
 */
using UnityEngine;

namespace aeInput
{
	public class aeMouse
	{
		#region public enum....
		//-------------------------------------------------
		//	マウスボタン.
		//-------------------------------------------------
		public enum eButton
		{
			Left	=0,	// 左.
			Right	=Left	+1,	// 右.
			Middle	=Right	+1,	// 中.
		}
		#endregion

		public static bool IsDown( eButton button ){
			return false;
		}

		public static bool IsUp( eButton button ){
			return false;
		}

		public static bool IsOn( eButton button ){
			return false;
		}

		public static Vector3 GetPosition()
		{
			return Vector3.zero;
		}
	}
}

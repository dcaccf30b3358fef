//*****************************************************
//	touch処理.
//*****************************************************
using UnityEngine;

namespace aeInput
{
	//タッチ管理 CLASS
	public class aeTouch
	{
		/// <summary>
		/// Number of touches Unity reports this frame; aeTouchData.Execution compares each slot
		/// index against it.
		/// </summary>
		public static int GetCount() {
			return Input.touchCount;
		}

		public static Touch[] GetTouches() {
			return Input.touches;
		}

		//マルチタッチフラグを取得.
		public static bool GetMultiTouchFlag() {
			return Input.multiTouchEnabled;
		}

		//マルチタッチフラグを設定.
		public static void SetMultiTouchFlag( bool flag ) {
			// With false, Unity reports at most one touch, so at most slot 0 gets live data.
			Input.multiTouchEnabled = flag;
		}
	}
}

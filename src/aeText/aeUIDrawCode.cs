/*
 * Abstract contract for drawable text pieces: width and height, starting per-character drawing,
 * drawing everything at once, and a per-character wait time.
 */
using UnityEngine;

namespace aeText 
{
	/// <summary>
	/// 文字列描画のための抽象クラス
	/// </summary>
	public abstract class aeUIDrawCode : MonoBehaviour
	{
		//公開メソッド
		public abstract float GetWidth(); 
		public abstract float GetHeight(); 
		public abstract void DrawStart();
		public abstract void DrawAll(); //一括出力
		public abstract void SetDrawWaitTime(float wait_time); //文字表示ウェイトタイム
		public abstract float GetDrawWaitTime(); //文字表示ウェイトタイム
	}
}

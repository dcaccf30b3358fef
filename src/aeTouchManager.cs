/*
 * Singleton over one aeTouchData with the default two slots, plus the touch state values and the
 * per-slot struct it fills; Execution must run each frame before GetTouchData or GetTouchCount
 * read current input.
 */
using UnityEngine;

public class aeTouchManager : aeBase
{
	#region public struct.....
	//現在のタッチ状態.
	public enum	eTouchState
	{
		None	=0,		//！対象無し.
		Start	=None	+1,	//！タッチ開始.
		Stay	=Start	+1,	//！滞在　移動距離が少ない.
		Drag	=Stay	+1,	//！移動.
		End		=Drag	+1,	//！終了　指離す.
		Cancel	=End	+1,	//！キャンセル.
	}
	
	//タッチの結果.
	public struct TouchData
	{
		/// <summary>
		/// -1 when the slot has no finger or its touch ended or was cancelled; otherwise Unity's
		/// fingerId.
		/// </summary>
		public int			touch_id;	//指のID 本数.
		public eTouchState	status;		//指の状態.
		public Vector2		position;	//指の位置.
	}
	#endregion

	#region member variables.....
	private static aeTouchManager	m_instance;			// シングルトン.
	private aeInput.aeTouchData		m_touch_data;		// タッチデータ.	
	#endregion

	#region public functions.....
	private aeTouchManager()
	{
		m_touch_data	= new aeInput.aeTouchData();
	}

	//シングルトンクラスの取得.
	public static aeTouchManager GetInstance(){
		if( m_instance == null ){
			m_instance = new aeTouchManager();
		}
		return m_instance;
	}

	//毎フレームの実行関数.
	public void Execution()
	{
		m_touch_data.Execution();
	}

	//タッチ情報を取得.
	public TouchData[] GetTouchData(){
		return m_touch_data.GetTouchData();
	}

	//タッチ情報のデータ数を返す.
	public int GetTouchCount()
	{
		return m_touch_data.GetTouchCount();
	}

	//破棄処理.
	public override void Dispose()
	{
		m_touch_data = null;
		// Clearing the singleton lets the next GetInstance build a fresh manager with empty slots.
		m_instance = null;

		base.Dispose();
	}
	#endregion
}

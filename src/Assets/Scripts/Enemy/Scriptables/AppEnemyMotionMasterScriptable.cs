using UnityEngine;


/// <summary>
/// 敵モーションマスタ
/// </summary>
public class AppEnemyMotionMasterScriptable : ScriptableObject
{
	/// <summary>
	/// モーションデータ
	/// </summary>
	[System.Serializable]
	public class MotionData
	{
		public int		ID;					// 敵のモーションID
		/// <summary>
		/// The motion and face lists are separate arrays, and nothing here keeps their lengths
		/// equal.
		/// </summary>
		public int[]	MOTION_ID_LIST;		// モーションIDリスト
		public int[]	FACE_ID_LIST;		// 表情IDリスト
	}

	public MotionData[]	MOTION_DATA_LIST;	// モーションデータ
}

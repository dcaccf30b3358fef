/*
 * Serializable asset that holds the viewer's motion list, one entry per motion with tab, motion,
 * type, face and note strings.
 */
using UnityEngine;
using System.Collections.Generic;

// ビューアのモーションリスト（Resources の Data/ViewerData）
public class AppEntityViewerData : ScriptableObject
{
	[System.Serializable]
	public class MotionData
	{
		public string Tab;
		public string Motion;
		public string Type;
		public string Face;
		public string Note;
	}

	public List<MotionData> MotionList = new List<MotionData>();
}

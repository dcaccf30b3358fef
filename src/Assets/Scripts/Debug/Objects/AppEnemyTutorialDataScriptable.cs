using UnityEngine;

/// <summary>
/// 敵チュートリアルデータ
/// </summary>
public class AppEnemyTutorialDataScriptable : ScriptableObject
{
	/// <summary>
	/// チュートリアルデータ
	/// </summary>
	[System.Serializable]
	public class TutorialData
	{
		/// <summary>
		/// Each entry pairs one enemy ID with the title text for that enemy.
		/// </summary>
		public int		ID;				// 敵のID
		public string	TITLE_TEXT;		// タイトルテキスト
	}

	public TutorialData[]	TUTORIAL_DATA_LIST;	// チュートリアルデータ
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルデータ(Resources "TutorialData")
/// </summary>
public class AppEntityTutorialData : ScriptableObject
{
	/// <summary>
	/// チュートリアル1件のデータ
	/// </summary>
	[System.Serializable]
	public class TutorialData
	{
		/// <summary>
		/// ページで再生するボイス
		/// </summary>
		[System.Serializable]
		public class VoiceSet
		{
			public int		Page;		// ページ(1から)
			public string	Sound;		// ボイス名
		}

		public string			Title;		// タイトル
		public string			Type;		// AppTutorialDataHelper.eTutorialType の名前
		public List<VoiceSet>	VoiceList;	// ボイスのリスト
	}

	/// <summary>
	/// その他画面のチュートリアル一覧に出さないチュートリアル
	/// </summary>
	[System.Serializable]
	public class EtcHiddenData
	{
		public string	Type;		// AppTutorialDataHelper.eTutorialType の名前
	}

	public List<TutorialData>	Data;			// チュートリアルデータ
	public EtcHiddenData[]		Hidden_Data;	// 一覧に出さないチュートリアル
}

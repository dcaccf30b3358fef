/*
 * Static lookup tables for scene rules. One says which scenes show the header and footer. The
 * other lists scene transitions that may go ahead after the date has changed, instead of returning
 * to the title.
 */
using System.Collections.Generic;

/// <summary>
/// シーンごとの設定一覧.
/// </summary>
public class AppSceneList
{
	/// <summary>
	/// ヘッダーとフッターの表示.
	/// </summary>
	public enum eUiStatus
	{
		None,
		HeaderAndFooter,
		Header,
		Footer,
	}

	/// <summary>
	/// ヘッダーとフッターを出すシーン.載っていないシーンはどちらも出さない.
	/// </summary>
	private static readonly Dictionary<string, eUiStatus> m_header_footer = new Dictionary<string, eUiStatus>()
	{
		{ "UI_MyPageScene",					eUiStatus.HeaderAndFooter },
		{ "UI_StageSelectScene",			eUiStatus.HeaderAndFooter },
		{ "UI_StagePreparationScene",		eUiStatus.HeaderAndFooter },
		{ "UI_CardTopScene",				eUiStatus.HeaderAndFooter },
		{ "UI_DeckEditScene",				eUiStatus.HeaderAndFooter },
		{ "UI_PanelSelectScene",			eUiStatus.HeaderAndFooter },
		{ "UI_CardSellTopScene",			eUiStatus.HeaderAndFooter },
		{ "UI_CardSellSelectScene",			eUiStatus.HeaderAndFooter },
		{ "UI_CardSynthesisTopScene",		eUiStatus.HeaderAndFooter },
		{ "UI_CardSynthesisSelectScene",	eUiStatus.HeaderAndFooter },
		{ "UI_CardSynthesisResultScene",	eUiStatus.HeaderAndFooter },
		{ "UI_GachaScene",					eUiStatus.HeaderAndFooter },
		{ "UI_GachaGetListScene",			eUiStatus.HeaderAndFooter },
		{ "UI_GalleryTopScene",				eUiStatus.HeaderAndFooter },
		{ "UI_ShopScene",					eUiStatus.HeaderAndFooter },
		{ "UI_EtcScene",					eUiStatus.HeaderAndFooter },
		{ "UI_PresentScene",				eUiStatus.HeaderAndFooter },
		{ "UI_InfomationScene",				eUiStatus.HeaderAndFooter },
		{ "UI_CardSelectScene",				eUiStatus.HeaderAndFooter },
		{ "UI_GalleryCardCollectionScene",	eUiStatus.HeaderAndFooter },
	};

	/// <summary>
	/// 日付が変わってもタイトルへ戻さずに進める組み合わせ(移動先, 移動元).
	/// タイトルへ行くときと、ステージとガチャの演出の途中.
	/// </summary>
	private static readonly string[,] m_force_transition_pair = new string[,]
	{
		{ "TitleScene",					null },
		{ null,							"SplashScene" },
		{ null,							"TitleScene" },
		{ "GameScene",					"UI_StagePreparationScene" },
		{ "GameScene",					"TestAdventureScene" },
		{ "TestAdventureScene",			"GameScene" },
		{ "UI_StageSelectScene",		"GameScene" },
		{ "UI_StageSelectScene",		"TestAdventureScene" },
		{ "UI_GachaEffectScene",		"UI_GachaScene" },
		{ "UI_GachaGetListScene",		"UI_GachaEffectScene" },
		{ "UI_GachaScene",				"UI_GachaEffectScene" },
	};

	/// <summary>
	/// シーンのヘッダーとフッターの表示.
	/// </summary>
	public static eUiStatus GetHeaderFooterStatus( string scene )
	{
		eUiStatus status;
		// The null check keeps Dictionary.TryGetValue from throwing on a null key. Unknown and
		// null scenes both get None.
		if( scene != null && m_header_footer.TryGetValue( scene, out status ) ) return status;
		return eUiStatus.None;
	}

	/// <summary>
	/// 日付が変わっていてもそのまま移動する組み合わせか.
	/// </summary>
	public static bool IsForceTransitionScenePair( string next_scene, string now_scene )
	{
		// Rows are checked in order, and the first match returns true. A null cell in a row
		// matches any scene.
		for( int i = 0; i < m_force_transition_pair.GetLength( 0 ); i++ )
		{
			string next = m_force_transition_pair[ i, 0 ];
			string now = m_force_transition_pair[ i, 1 ];
			// Examples: moving to TitleScene from any scene matches the first row, and moving
			// anywhere from SplashScene matches the second. GameScene from UI_MyPageScene matches
			// no row and returns false.
			if( ( next == null || next == next_scene ) && ( now == null || now == now_scene ) ) return true;
		}
		return false;
	}
}

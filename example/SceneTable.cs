// The Player's scene table: what Unity's build settings and scene files hold. Each scene name
// the code loads maps to its *SceneSetting class; a scene whose UI Unity kept in the scene has a
// view Scenes/<scene name>.json, placed under __aeUIRoot/__aeCamera2D/__aeAnchor/__aeUIPanel
// where the scene helpers look for it; a setting object whose values Unity kept in the scene is the
// view Scenes/<scene name>_Setting.json.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneTable
{
	/// <summary>
	/// Order matters: IndexOf returns a position in this list, so moving an entry changes the index
	/// reported for that scene. A name listed twice resolves to its first entry in both IndexOf and
	/// Build.
	/// </summary>
	private readonly List<KeyValuePair<string, Type>> m_scenes = new List<KeyValuePair<string, Type>>()
	{
		new KeyValuePair<string, Type>("SplashScene", typeof(AppSplashSceneSetting)),
		new KeyValuePair<string, Type>("TitleScene", typeof(AppTitleSceneSetting)),
		new KeyValuePair<string, Type>("UI_MyPageScene", typeof(AppMyPageSceneSetting)),
		new KeyValuePair<string, Type>("UI_StageSelectScene", typeof(AppStageSelectSceneSetting)),
		new KeyValuePair<string, Type>("UI_StagePreparationScene", typeof(AppStagePreparationSceneSetting)),
		new KeyValuePair<string, Type>("GameScene", typeof(AppGameSceneSetting)),
		new KeyValuePair<string, Type>("TestAdventureScene", typeof(AppadventureSceneSetting)),
		new KeyValuePair<string, Type>("UI_CardTopScene", typeof(AppCardTopSceneSetting)),
		new KeyValuePair<string, Type>("UI_DeckEditScene", typeof(AppDeckEditSceneSetting)),
		new KeyValuePair<string, Type>("UI_PanelSelectScene", typeof(AppPanelSelectSceneSetting)),
		new KeyValuePair<string, Type>("UI_CardSellTopScene", typeof(AppCardSellTopSceneSetting)),
		new KeyValuePair<string, Type>("UI_CardSellSelectScene", typeof(AppCardSellSelectSceneSetting)),
		new KeyValuePair<string, Type>("UI_CardSynthesisTopScene", typeof(AppCardSynthesisTopSceneSetting)),
		new KeyValuePair<string, Type>("UI_CardSynthesisSelectScene", typeof(AppCardSynthesisSelectSceneSetting)),
		new KeyValuePair<string, Type>("UI_CardSynthesisResultScene", typeof(AppCardSynthesisResultSceneSetting)),
		new KeyValuePair<string, Type>("UI_GachaScene", typeof(AppGachaSceneSetting)),
		new KeyValuePair<string, Type>("UI_GachaEffectScene", typeof(AppGachaEffectSceneSetting)),
		new KeyValuePair<string, Type>("UI_GachaGetListScene", typeof(AppGachaGetListSceneSetting)),
		new KeyValuePair<string, Type>("UI_GalleryTopScene", typeof(AppGalleryTopSceneSetting)),
		new KeyValuePair<string, Type>("UI_GalleryCharacterViewer", typeof(AppCharacterViewerSceneSetting)),
		new KeyValuePair<string, Type>("UI_ShopScene", typeof(AppShopSceneSetting)),
		new KeyValuePair<string, Type>("UI_EtcScene", typeof(AppEtcSceneSetting)),
		// scene names that only the my page buttons' prefab data holds (aeUIEventButtonComponent.EVENT_DATA.SCENE_NAME)
		new KeyValuePair<string, Type>("UI_PresentScene", typeof(AppPresentSceneSetting)),
		new KeyValuePair<string, Type>("UI_InfomationScene", typeof(AppInfomationSceneSetting)),
		// scene names that only the card top's and the gallery top's prefab data holds
		new KeyValuePair<string, Type>("UI_CardSelectScene", typeof(AppCardSelectSceneSetting)),
		new KeyValuePair<string, Type>("UI_GalleryCardCollectionScene", typeof(AppGalleryCardCollectionSceneSetting)),
		// the dev tools' scenes: names of the Player's, no code loads them
		new KeyValuePair<string, Type>("ViewerScene", typeof(AppViewerSceneSetting)),
		new KeyValuePair<string, Type>("GachaEffectTestScene", typeof(AppGachaEffectTestSceneSetting)),
		new KeyValuePair<string, Type>("GachaUITestScene", typeof(AppGachaUITestSceneSetting)),
	};

	// Every scene name asked for, in order (the first scene included).
	public readonly List<string> Requests = new List<string>();

	/// <summary>
	/// The request is recorded before the lookup, so unknown names are kept in Requests too. For
	/// those names the method logs and returns -1.
	/// </summary>
	public int IndexOf(string name)
	{
		Requests.Add(name);
		int index = m_scenes.FindIndex(entry => entry.Key == name);
		if (index < 0) Console.WriteLine("Player: scene '" + name + "' has no entry in the scene table");
		return index;
	}

	public void Build(string name)
	{
		// For a name not in the table, Find yields a default pair and setting is null. Only the
		// _Setting view branch below runs without it.
		Type setting = m_scenes.Find(entry => entry.Key == name).Value;
		GameObject view = Resources.Load<GameObject>("Scenes/" + name);
		if (view != null)
		{
			// Any part of the path that already exists is reused, so repeated builds put their UI
			// under the same panel.
			Transform panel = Place("__aeUIRoot/__aeCamera2D/__aeAnchor/__aeUIPanel");
			GameObject ui = (GameObject)UnityEngine.Object.Instantiate(view, panel);
			// Instantiate appends "(Clone)" to the name; this restores the plain view name as it
			// stands in the scene file.
			ui.name = view.name;
		}
		GameObject setting_view = Resources.Load<GameObject>("Scenes/" + name + "_Setting");
		if (setting_view != null) UnityEngine.Object.Instantiate(setting_view).name = setting_view.name;	// a setting object with the values Unity kept in the scene
		else new GameObject(setting.Name).AddComponent(setting);		// the scene's setting object, named after its class (AppGachaEffect finds it so)
		Console.WriteLine("Player: loaded scene '" + name + "'");
	}

	// The scene's own objects on a path, created where missing.
	private static Transform Place(string path)
	{
		Transform current = null;
		foreach (string part in path.Split('/'))
		{
			// Only the first segment is looked up among root objects. Each later one must be a
			// direct child of the previous, found by Transform.Find.
			Transform next = current == null ? FindRoot(part) : current.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				// A missing first segment becomes a new root object. Later ones are parented with
				// worldPositionStays false, so their local transform stays at identity.
				if (current != null) next.SetParent(current, false);
			}
			current = next;
		}
		// Never null for a non-empty path, since each missing step is created.
		return current;
	}

	private static Transform FindRoot(string name)
	{
		foreach (GameObject root in Engine.Roots())
		{
			// If several roots share the name, the first one Engine.Roots yields wins.
			if (root.name == name) return root.transform;
		}
		return null;
	}
}

/*
 * Serves as the base for scene UI helpers that run as object tasks and can outlive one scene. The
 * constructor records the scene loaded at creation. PreExecution compares that name with the
 * loaded scene on each run and calls OnSceneChange once per switch. FindUnderPanelObject gives
 * subclasses a breadth-first name search below the scene's UI panel.
 */
using UnityEngine;
using System.Collections.Generic;
using aeUnityEngine;

/// <summary>
/// UIシーンのヘルパーの基底クラス
/// シーンのUIはUnityのシーン上の __aeUIRoot/__aeCamera2D/__aeAnchor/__aeUIPanel の下に置かれている
/// 登録(RegistTask)、ロード(LoadExecution → LoadCompleted)はサブクラスが行い、
/// シーンは HasLoaded() を見てから InitializeSetting() を呼ぶ
/// </summary>
public abstract class AppBaseUISceneHelper : aeObjectTask
{
	private const string UI_ROOT_NAME	= "__aeUIRoot";
	private const string UI_CAMERA_NAME	= "__aeCamera2D";
	private const string UI_PANEL_NAME	= "__aeUIPanel";

	// 登録時のシーン名
	private string m_scene_name;

	public AppBaseUISceneHelper()
	{
		m_scene_name = aeApplication.GetLoadedLevelName();
	}

	/// <summary>
	/// ロード完了後にシーンから呼ばれる初期設定
	/// </summary>
	public virtual void InitializeSetting()
	{
	}

	/// <summary>
	/// シーンのコンテンツの有効無効を切り替える(ポップアップ表示中など)
	/// </summary>
	public virtual void SetSceneContentsActive(bool active)
	{
	}

	/// <summary>
	/// シーンが切り替わった時(シーンをまたいで残るヘルパーのみ呼ばれる)
	/// </summary>
	protected virtual void OnSceneChange()
	{
	}

	public override void PreExecution()
	{
		base.PreExecution();

		string scene_name = aeApplication.GetLoadedLevelName();
		if (m_scene_name != scene_name)
		{
			// The stored name is updated before the hook runs, so later runs on the same scene
			// don't call it again.
			m_scene_name = scene_name;
			OnSceneChange();
		}
	}

	/// <summary>
	/// シーンのUIパネルの下から名前でオブジェクトを探す(浅い階層から順に)
	/// </summary>
	protected GameObject FindUnderPanelObject(string name)
	{
		long handle_id = aeLayerManager.Regist(UI_ROOT_NAME, UI_CAMERA_NAME, UI_PANEL_NAME);
		List<GameObject> objects = new List<GameObject>(aeLayerManager.GetChildObejctsOfPanel(handle_id));
		// The list grows while it is walked, because each visited object's children are appended.
		// Shallower objects are therefore checked first, and the first match in that order wins.
		// The method returns null when nothing matches.
		for (int i = 0; i < objects.Count; ++i)
		{
			if (objects[i].name == name)
			{
				return objects[i];
			}
			objects.AddRange(aeGameObject.GetChildObejcts(objects[i]));
		}
		return null;
	}
}

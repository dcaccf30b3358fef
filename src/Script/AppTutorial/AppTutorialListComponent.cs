/*
 * Lists the tutorials for the other-menu screen. Each time the object is enabled, it loads the row
 * prefab and table view (first time only), builds an exclusion list from the hidden-tutorial data,
 * fetches the remaining tutorials and rebuilds the table. As the table's data source, it creates
 * one row per tutorial, and each row's button replays that tutorial. Row size comes from the
 * prefab's bounds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// その他画面のチュートリアル一覧
/// 表示(有効化)されるたびに見たことのあるチュートリアルを一覧にし、押されたらそのチュートリアルを見せる
/// </summary>
public class AppTutorialListComponent : aeMonoBehaviourBase, aeTableViewDataInterface
{
	/// <summary>
	/// 一覧の1件
	/// </summary>
	public class TutorialData
	{
		public string								title;		// タイトル
		public int									enemy_id;	// 敵のID(敵チュートリアルのみ)
		public AppTutorialDataHelper.eTutorialType	type;		// チュートリアルの種類
	}

	private const string UI_PATH = "2D/UI/Prefab/UIP_TutorialList";

	private GameObject m_prefab;

	private aeUITableViewComponent m_table_view;

	private List<TutorialData> m_tutorial_list;

	private Action m_on_load_end;

	private void OnEnable()
	{
		// The prefab and table view are looked up only on the first enable.
		if (m_prefab == null)
		{
			m_prefab = aeResource.Load<GameObject>(UI_PATH);
			m_table_view = GetComponent<AppItemTableComponent>().GetObjectFromKey("TableView").GetComponent<aeUITableViewComponent>();
		}

		// 一覧に出さないチュートリアル
		List<AppTutorialDataHelper.eTutorialType> exclusion_list = new List<AppTutorialDataHelper.eTutorialType>();
		// Every tutorial type that has hidden data is left out of the list.
		foreach (AppTutorialDataHelper.eTutorialType type in Enum.GetValues(typeof(AppTutorialDataHelper.eTutorialType)))
		{
			if (AppTutorialDataHelper.GetEtcHiddenData(type.ToString()) != null)
			{
				exclusion_list.Add(type);
			}
		}

		m_tutorial_list = AppTutorialDataHelper.GetTutorialDataList(exclusion_list.ToArray());
		m_table_view.Initialize(this);

		// Fires on every enable, after the table has been rebuilt.
		if (m_on_load_end != null)
		{
			m_on_load_end();
		}
	}

	/// <summary>
	/// 一覧の読み込みが終わった時のイベント
	/// </summary>
	public void SetLoadEndEvent(Action on_load_end)
	{
		m_on_load_end = on_load_end;
	}

	public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
	{
		GameObject item_object = aeGameObject.Copy<GameObject>(m_prefab);
		AppItemTableComponent item_table = item_object.GetComponent<AppItemTableComponent>();
		TutorialData data = m_tutorial_list[index];

		UILabel title = item_table.GetObjectFromKey("Title").GetComponent<UILabel>();
		title.text = data.title;

		aeUIButtonComponent button = item_table.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>();
		button.RegistrButtonActionEvent((aeUIButtonComponent call) =>
		{
			// The lambda captures this row's data, so each button opens its own tutorial.
			AppTutorialHelper.Show(data.type, data.enemy_id, null, null);
		});

		return item_object;
	}

	public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
	{
		// Extents are half the prefab's widget bounds, so multiplying by 4 gives twice the full
		// size. That is then divided by the screen height.
		return (Vector2)(NGUIMath.CalculateRelativeWidgetBounds(m_table_view.transform, m_prefab.transform, true).extents * 4f / aeViewPort.GetScreenHeight());
	}

	public int GetTableItemCount(aeUITableViewComponent table_view)
	{
		return m_tutorial_list.Count;
	}
}

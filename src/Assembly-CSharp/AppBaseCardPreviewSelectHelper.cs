/*
 * Feeds a table view with rows for a list of user cards, each row a copy of one prefab showing the
 * card's icon texture and level. The constructor loads the prefab once and measures its widget
 * bounds, and that size is returned for every row. SetCardList must supply the cards before
 * CreateMaterialCardList initialises the table, because the row count and the row contents read
 * the array. Each frame Execution watches the loaded scene name. When the scene changes to one not
 * listed in m_not_delete_scene_array, it sets auto-delete on the static instance and clears that
 * instance.
 */
using System;

using UnityEngine;
using aeUnityEngine;

public class AppBaseCardPreviewSelectHelper : aeObjectTask
	, aeTableViewDataInterface
{

	protected static AppBaseCardPreviewSelectHelper		m_instance;
	protected AppUserCard[]		m_card_list;

	protected string MATERIAL_LIST_PREFAB_PATH = "2D/UI/Prefab/UIP_CardSynthesisList";
	protected enum eMaterialCardContents
	{
		Image,
		Level
	}

	protected GameObject	m_prefab;
	protected Vector2		m_list_size;

	protected string		m_now_scene_name;
	/// <summary>
	/// Scenes in which the instance is kept; this must be set before the loaded scene changes,
	/// because Array.FindIndex throws on a null array.
	/// </summary>
	protected string[]		m_not_delete_scene_array;


	public AppBaseCardPreviewSelectHelper()
	{
		SetAutoDeleteFlg(false);

		aeObjectTaskManager temp_task_manager = aeObjectTaskManager.GetInstance();
		temp_task_manager.RegistTask(this, 100);

		m_now_scene_name	= aeApplication.GetLoadedLevelName();
		m_prefab			= aeResource.Load<GameObject>(MATERIAL_LIST_PREFAB_PATH);

		// Bounds are measured relative to the prefab's own transform, counting inactive widgets,
		// and only their size is kept.
		Bounds temp_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_prefab.transform, m_prefab.transform, true);
		m_list_size = temp_bounds.size;
	}


	/// <summary>
	/// 毎フレーム
	/// </summary>
	public override void Execution()
	{
		base.Execution();

		string temp_scene_name = aeApplication.GetLoadedLevelName();

		if (temp_scene_name != m_now_scene_name)
		{
			m_now_scene_name = temp_scene_name;
			int temp_i = Array.FindIndex(m_not_delete_scene_array, chk => m_now_scene_name == chk);
			// シーン遷移したかチェック
			if (temp_i == -1 && m_instance != null)
			{
				m_instance.SetAutoDeleteFlg(true);
				m_instance = null;
			}
		}
	}

	public AppUserCard[] GetCardList()
	{
		return m_card_list;
	}
	public void SetCardList(AppUserCard[] card_list)
	{
		m_card_list = card_list;
	}

	/// <summary>
	/// index must lie inside m_card_list; the Image and Level children are looked up using the enum
	/// names as keys.
	/// </summary>
	public virtual GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
	{
		GameObject obj = aeGameObject.Copy<GameObject>(m_prefab);

		AppItemTableComponent item_table_component = aeGameObject.GetComponent<AppItemTableComponent>(obj);

		GameObject image_obj = item_table_component.GetObjectFromKey(eMaterialCardContents.Image.ToString());
		GameObject level_obj = item_table_component.GetObjectFromKey(eMaterialCardContents.Level.ToString());

		UITexture temp_uitexture = aeGameObject.GetComponent<UITexture>(image_obj);
		AppCardMaterialManager.GetInstance().SetCardTexture(temp_uitexture, m_card_list[index].GetResourceID(), AppCardAssetManager.eCardSize.Icon);
		AppNumberComponent temp_level = aeGameObject.GetComponent<AppNumberComponent>(level_obj);
		temp_level.SetNumber(m_card_list[index].GetLevel());

		image_obj.SetActive(true);
		level_obj.SetActive(true);

		return obj;
	}
	public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
	{
		return m_list_size;
	}

	public bool MaterialsContainsRareCard()
	{
		if (m_card_list != null)
		{
			for (int i = 0; i < m_card_list.Length; i++)
			{
				// Rarity 2 or above counts; a null or empty list gives false.
				if (m_card_list[i].GetRarity() >= 2)
				{
					return true;
				}
			}
		}

		return false;
	}

	public virtual int GetTableItemCount(aeUITableViewComponent table_view)
	{
		// Throws if no card list has been set.
		return m_card_list.Length;
	}

	public void CreateMaterialCardList(aeUITableViewComponent table_view)
	{
		//----- tableviewセットアップ -----
		table_view.Initialize(this);

		// Disabling the drag component on the table's scroll child stops drags on it from being
		// passed to the scroll view.
		GameObject scroll_obj = aeGameObject.GetObjectChild(table_view.gameObject, "__aeScrollObject");
		UIDragScrollView component = aeGameObject.GetComponent<UIDragScrollView>(scroll_obj);
		component.enabled = false;
	}

	public override void Dispose()
	{
		base.Dispose();

		m_card_list = null;
		m_prefab = null;
	}
}

/*
 * Loads the sort button prefab and places it on a newly registered UI layer panel at the panel
 * origin with unit scale. It gives the button component the layer id and the sort callback, then
 * registers the object with the UI manager. Dispose removes that UI object and deletes the loaded
 * object.
 */
using UnityEngine;

public class AppSortButtonController : aeBase
{
	public delegate void OnSortTypeChangeDelegate(AppUserCardManager.eSortType sort_type);

	private const string SORT_BUTTON_PREFAB_PATH = "2D/UI/Prefab/UIP_Sort";

	private GameObject m_game_object;
	private aeUIObject m_ui_object;
	private AppUISortButtonComponent m_sort_button;

	public static AppSortButtonController Create(OnSortTypeChangeDelegate on_sort)
	{
		AppSortButtonController result = new AppSortButtonController();

		result.m_game_object = aeResource.Load<GameObject>(SORT_BUTTON_PREFAB_PATH, true);
		// The id returned here goes both to the panel placement and to the button component.
		long id = aeLayerManager.Regist(
				"__aeUIRoot",
				"__aeCamera2D",
				"__aeUIPanel"
				);

		aeLayerManager.SetGameObjectToPanel(id, result.m_game_object);

		Transform transform = result.m_game_object.transform;
		// The transform is reset after parenting, so the prefab keeps no offset or scale relative
		// to the panel.
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		result.m_sort_button = aeGameObject.GetComponent<AppUISortButtonComponent>(result.m_game_object);
		result.m_sort_button.SetLayerID(id);
		result.m_sort_button.SetOnSortButtonDelegate(on_sort);
		result.m_ui_object = aeUIManager.GetInstance().CreateUIObjectFromInstanceObject<aeUIObject>(result.m_game_object);

		return result;
	}

	public override void Dispose()
	{
		base.Dispose();
		aeUIManager.GetInstance().DeleteUIObject(m_ui_object);
		if (m_game_object != null)
		{
			aeGameObject.Delete(m_game_object);
		}
		m_sort_button = null;
	}

	public void SetActive(bool active)
	{
		m_sort_button.SetActive(active);
	}
}

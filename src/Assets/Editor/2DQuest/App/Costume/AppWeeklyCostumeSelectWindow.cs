/*
 * Builds a menu for saving the current costume selection into day-of-week slots, loading a slot
 * back, or resetting slots. The constructor creates two yes/no popups and the prefab, and
 * MenuSetting wires the tabs and the day buttons. Each day button's handler stores its deferred
 * work in m_window_closed_action and shows a popup. Only the Yes button runs that work, after the
 * popup has hidden, while No drops it. Selections come in through m_get_select_data, are stored
 * through the AppWeeklyCostumeHelper singleton, and loaded slots go back out through
 * m_on_load_data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// イベントの曜日に因ってきせかえ変更する時に使うウィンドウ
/// </summary>
public class AppWeeklyCostumeSelectWindow : aeBase {

	/// <summary>
	/// MenuSetting and OnMenuButton cast tab indexes to this enum, so the tab order in the prefab
	/// must be Save (0), Load (1), Reset (2).
	/// </summary>
	private enum eActionType
	{
		Save,
		Load,
		Reset,
	}
	
	/// <summary>
	/// MenuSetting looks up members by their ToString() names as keys in the prefab's
	/// AppItemTableComponent, so renaming one breaks the lookup.
	/// </summary>
	private enum eWindowObject
	{
		MenuTab,
		ShowButton,
		CompletionButton,
		MainAnimation,
	}
	
	private const string SAVE_WINDOW_TITLE = "セーブ"; 
	/// <summary>
	/// The handlers replace $day$ with the WEEK_TYPE_NAMES entry at the button's ID.
	/// </summary>
	private const string SAVE_WINDOW_MAIN_TEXT = "現在のきせかえを\n$day$のスロットに保存しますか？"; 
	private const string LOAD_WINDOW_TITLE = "ロード"; 
	private const string LOAD_WINDOW_MAIN_TEXT = "$day$のスロットのきせかえを\n読み込みますか？"; 
	private const string RESET_WINDOW_TITLE = "リセット"; 
	private const string RESET_WINDOW_MAIN_TEXT = "$day$のスロットのきせかえを\nリセットしますか？"; 
	private const string RESET_ALL_WINDOW_MAIN_TEXT = "全てのスロットを\nリセットしますか？"; 

	/// <summary>
	/// CreateMainText appends this as one line when the slot has at least one attachment ID.
	/// </summary>
	private const string HAS_ATTACHMENT_TEXT = "小物装着"; 
	
	private const string UI_PATH = "2D/UI/Prefab/UIP_WeekEvent";
	
	//===========================
	// メンバー.
	//===========================
	
	private long m_handle_id;
	/// <summary>
	/// This handle is used only to toggle its camera: off while the menu is open and after each
	/// popup hides, and on again when the menu closes.
	/// </summary>
	private long m_ui_root_handle_id;
	private GameObject m_game_object;
	
	public delegate AppGCVLocalSelectData GetSelectLocalDataDelegate();
	/// <summary>
	/// If this callback is null, or returns null, Save and Save All write nothing.
	/// </summary>
	private GetSelectLocalDataDelegate m_get_select_data;
	
	public delegate void OnLoadSelectLocalDataDelegate(AppGCVLocalSelectData local_select_data);
	private OnLoadSelectLocalDataDelegate m_on_load_data;
	
	public delegate void OnOpenMenuDelegate();
	private OnOpenMenuDelegate m_on_open_menu;
	
	public delegate void OnCloseMenuDelegate();
	private OnCloseMenuDelegate m_on_close_menu;
	
	/// <summary>
	/// The small (S) popup serves Save, Save All and Reset All. The medium (M) popup serves Load
	/// and Reset, whose text also lists the slot's items.
	/// </summary>
	private AppPopUpWindow m_small_popup;
	private AppPopUpWindow m_large_popup;
	/// <summary>
	/// Only one action is pending at a time, so a later button press overwrites one that has not
	/// yet been confirmed.
	/// </summary>
	private Action m_window_closed_action;
	
	/// <summary>
	/// For each tab, maps every day button to the image component used to dim it. The eighth button
	/// (index 7) is never stored here.
	/// </summary>
	private Dictionary<eActionType, Dictionary< aeUIButtonComponent, aeUIImageButtonComponent>> m_day_buttons = new Dictionary<eActionType, Dictionary< aeUIButtonComponent, aeUIImageButtonComponent>>()
	                                        {
		{eActionType.Save, new Dictionary<aeUIButtonComponent, aeUIImageButtonComponent>()}, 
		{eActionType.Load, new Dictionary<aeUIButtonComponent, aeUIImageButtonComponent>()}, 
		{eActionType.Reset, new Dictionary<aeUIButtonComponent, aeUIImageButtonComponent>()}, 
	};
	
	private aeUIAnimationComponent m_window_animation;
	private aeUIButtonComponent m_show_button;
	private aeUIButtonComponent m_completion_button;
	
	/// <summary>
	/// Convenience overload with no open or close callbacks.
	/// </summary>
	public AppWeeklyCostumeSelectWindow(GetSelectLocalDataDelegate get_select_data, OnLoadSelectLocalDataDelegate on_load_data)
		: this (get_select_data, on_load_data, null, null)
	{}
	
	public AppWeeklyCostumeSelectWindow(
		GetSelectLocalDataDelegate get_select_data, OnLoadSelectLocalDataDelegate on_load_data, 
		OnOpenMenuDelegate on_open, OnCloseMenuDelegate on_close)
	{
		m_get_select_data = get_select_data;
		m_on_load_data = on_load_data;
		m_on_open_menu = on_open;
		m_on_close_menu = on_close;
		
		m_small_popup = new AppPopUpWindow();
		m_small_popup.SetButtonCount(2);
		m_small_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[]{AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red});
		// The color, type and delegate arrays are aligned by index: index 0 is No (blue,
		// CloseWindow) and index 1 is Yes (red, CloseWindowOnAction).
		m_small_popup.SetButtonType(new AppPopUpWindow.eButtonType[]{AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes});
		m_small_popup.SetWindowSize(AppPopUpWindow.eWindowSize.S);
		m_small_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]{CloseWindow, CloseWindowOnAction});
		m_small_popup.Create();
		
		m_large_popup = new AppPopUpWindow();
		m_large_popup.SetButtonCount(2);
		m_large_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[]{AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red});
		m_large_popup.SetButtonType(new AppPopUpWindow.eButtonType[]{AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes});
		m_large_popup.SetWindowSize(AppPopUpWindow.eWindowSize.M);
		m_large_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]{CloseWindow, CloseWindowOnAction});
		m_large_popup.Create();
		
		// Runs last, so both popups and the m_day_buttons dictionaries, which MenuSetting fills,
		// already exist.
		CreateObject();
	}
	
    /// <summary>
    /// Clears every reference held by the window after the base cleanup.
    /// </summary>
    public override void Dispose ()
    {
		base.Dispose ();
		m_game_object = null;
		m_get_select_data = null;
		m_on_load_data = null;
		m_on_open_menu = null;
		m_on_close_menu = null;
		m_small_popup = null;
		m_large_popup = null;
		m_window_closed_action = null;
		m_day_buttons = null;
		m_window_animation = null;
		m_show_button = null;
		m_completion_button = null;
    }
	
	private void CreateObject()
	{
		// Registers this window's own layer at the second UI root and parents the loaded prefab to
		// its panel. The transform is then reset so the prefab sits at the panel origin at unit
		// scale.
		m_handle_id = aeLayerManager.Regist("__aeUIRootSecond", "__aeCamera2D", "__aeUIPanel");
		aeLayerManager.SetRootPosition(m_handle_id, AppLayerSetting.UIROOT_SECOND_POSITION);
		m_game_object = aeResource.Load<GameObject>(UI_PATH, true);
		aeLayerManager.SetGameObjectToPanel(m_handle_id, m_game_object);
		
		Transform tr = m_game_object.transform;
		tr.localPosition = Vector3.zero;
		tr.localScale = Vector3.one;
		
		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);
		MenuSetting(aeGameObject.GetComponent<aeUITabGroupComponent>(item_table.GetObjectFromKey(eWindowObject.MenuTab.ToString())));
		m_show_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eWindowObject.ShowButton.ToString()));
		m_show_button.RegistrButtonActionEvent(OnShowButton);
		m_completion_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eWindowObject.CompletionButton.ToString()));
		m_completion_button.RegistrButtonActionEvent(OnCompletionButton);
		m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(item_table.GetObjectFromKey(eWindowObject.MainAnimation.ToString()));
		// A separate handle for the main UI root layer, used here only to switch its camera.
		m_ui_root_handle_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
		// The window starts hidden until SetActive(true) is called.
		m_game_object.SetActive(false);
	}
	
	private void OnShowButton(aeUIButtonComponent button)
	{
		// Both UI cameras are off while the open animation plays. Afterwards only this window's
		// camera comes back on, so the main UI root stays off while the menu is open. The show
		// button's collider is also disabled, so the menu cannot be opened twice.
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		aeLayerManager.SetUICameraActive(m_ui_root_handle_id, false);
		
		if (m_on_open_menu != null) {
			m_on_open_menu();
		}
		
		m_window_animation.SetActiveAnimation(true, (anim)=>{
			aeLayerManager.SetUICameraActive(m_handle_id, true);
			m_show_button.collider.enabled = false;
		});
	}
	
	private void OnCompletionButton(aeUIButtonComponent button)
	{
		// Only this window's camera is off during the close animation. Afterwards both cameras and
		// the show button are enabled again.
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		
		if (m_on_close_menu != null) {
			m_on_close_menu();
		}
		
		m_window_animation.SetActiveAnimation(false, (anim)=>{
			aeLayerManager.SetUICameraActive(m_handle_id, true);
			aeLayerManager.SetUICameraActive(m_ui_root_handle_id, true);
			m_show_button.collider.enabled = true;
		});
	}

	/// <summary>
	/// Activating the window also puts it back in its closed state, with the show button visible
	/// and the menu object hidden. Deactivating only hides the root.
	/// </summary>
	public void SetActive(bool active)
	{
		m_game_object.SetActive(active);
		if (active) {
			m_show_button.SetActive(true);
			m_window_animation.gameObject.SetActive(false);
		}
	}
	
	private void MenuSetting(aeUITabGroupComponent menu_tab)
	{
		// Tab i's button gets ID i. In each tab's item table, buttons 0 to 6 are day slots whose
		// index is stored as the ID and later cast to DayOfWeek (0 is Sunday, 6 is Saturday).
		// Index 7 is the all-days button. For example, Save tab j=3 calls OnSaveButton for
		// Wednesday, and j=7 calls OnSaveAllButton. On the Load tab, index 7 gets no handler.
		var tab_list = menu_tab.TAB_GROUP_DATA_LIST;
		for (int i=0; i<tab_list.Length; i++) {
			
			tab_list[i].UI_BUTTON.SetID(i);
			tab_list[i].UI_BUTTON.RegistrButtonActionEvent(OnMenuButton);
			
			eActionType action_type = (eActionType)i;
			
			AppItemTableComponent table = aeGameObject.GetComponent<AppItemTableComponent>(tab_list[i].GROUP_OBJECT.gameObject);
			for (int j=0; j<table.OBJECT_LIST.Length; j++) {
				
				aeUIButtonComponent button = aeGameObject.GetComponent<aeUIButtonComponent>(table.OBJECT_LIST[j].OBJECT);
				switch(action_type) {
				case eActionType.Save:
					if (j != 7) {
						button.RegistrButtonActionEvent(OnSaveButton);
						m_day_buttons[action_type].Add(button, aeGameObject.GetComponent<aeUIImageButtonComponent>(button.gameObject));
						button.SetID(j);
					}
					else {
						button.RegistrButtonActionEvent(OnSaveAllButton);
					}
					break;
				case eActionType.Load:
					if (j != 7) {
						button.RegistrButtonActionEvent(OnLoadButton);
						m_day_buttons[action_type].Add(button, aeGameObject.GetComponent<aeUIImageButtonComponent>(button.gameObject));
						button.SetID(j);
					}
					break;
				case eActionType.Reset:
					if (j != 7) {
						button.RegistrButtonActionEvent(OnResetButton);
						m_day_buttons[action_type].Add(button, aeGameObject.GetComponent<aeUIImageButtonComponent>(button.gameObject));
						button.SetID(j);
					}
					else {
						button.RegistrButtonActionEvent(OnResetAllButton);
					}
					break;
				default:
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Dispatches on the tab ID set in MenuSetting. Selecting the Save tab refreshes nothing.
	/// </summary>
	private void OnMenuButton(aeUIButtonComponent button)
	{
		switch((eActionType)button.GetID())
		{
		case eActionType.Save :
			OnSaveMenuActive();
			break;
		case eActionType.Load:
			OnLoadMenuActive();
			break;
		case eActionType.Reset:
			OnResetMenuActive();
			break;
		default:
			break;
		}
	}
	
	private void OnSaveMenuActive()
	{
		
	}
	
	/// <summary>
	/// Runs each time the Load tab is selected, so slots saved or reset since then show the right
	/// state. Slots the helper reports inactive are dimmed and unclickable.
	/// </summary>
	private void OnLoadMenuActive()
	{
		AppWeeklyCostumeHelper helper = AppWeeklyCostumeHelper.GetInstance();
		
		foreach (var day in m_day_buttons[eActionType.Load].Keys) {
			SetButtonAppearanceActive(day, m_day_buttons[eActionType.Load][day], helper.IsActive((DayOfWeek)day.GetID()));
		}
	}
	
	private void OnResetMenuActive()
	{
		AppWeeklyCostumeHelper helper = AppWeeklyCostumeHelper.GetInstance();

		foreach (var day in m_day_buttons[eActionType.Reset].Keys) {
			SetButtonAppearanceActive(day, m_day_buttons[eActionType.Reset][day], helper.IsActive((DayOfWeek)day.GetID()));
		}
	}
	
	private void OnSaveButton(aeUIButtonComponent button)
	{
		DayOfWeek day = (DayOfWeek)button.GetID();
		
		// The selection is read when Yes is pressed, not when the day button is pressed.
		m_window_closed_action =()=>{
			AppGCVLocalSelectData local_select_data = m_get_select_data != null? m_get_select_data() : null;
			if (local_select_data != null) {
				ApplyLocalDataToWeek(local_select_data, day);
				AppWeeklyCostumeHelper.GetInstance().SaveSetting();
			}
		};
		
		m_small_popup.SetTitleText(SAVE_WINDOW_TITLE);
		m_small_popup.SetMainText(SAVE_WINDOW_MAIN_TEXT.Replace("$day$", AppWeeklyCostumeHelper.WEEK_TYPE_NAMES[button.GetID()]));
		m_small_popup.Show();
	}
	
	/// <summary>
	/// Writes the same selection to all seven DayOfWeek values and saves once. The popup label uses
	/// the last WEEK_TYPE_NAMES entry.
	/// </summary>
	private void OnSaveAllButton(aeUIButtonComponent button)
	{
		m_window_closed_action = ()=>{
			DayOfWeek[] days = (DayOfWeek[])System.Enum.GetValues(typeof(DayOfWeek));
			
			AppGCVLocalSelectData local_select_data = m_get_select_data != null? m_get_select_data() : null;
			if (local_select_data != null) {
				for (int i=0; i<days.Length; i++) {
					ApplyLocalDataToWeek(local_select_data, days[i]);
				}
				AppWeeklyCostumeHelper.GetInstance().SaveSetting();
			}
		};
		
		m_small_popup.SetTitleText(SAVE_WINDOW_TITLE);
		m_small_popup.SetMainText(SAVE_WINDOW_MAIN_TEXT.Replace("$day$", AppWeeklyCostumeHelper.WEEK_TYPE_NAMES[AppWeeklyCostumeHelper.WEEK_TYPE_NAMES.Length - 1]));
		m_small_popup.Show();
	}
	
	/// <summary>
	/// Marks the day active and copies each field. It does not save: callers call SaveSetting
	/// afterwards, which lets Save All write seven days with a single save.
	/// </summary>
	private void ApplyLocalDataToWeek(AppGCVLocalSelectData local_select_data, DayOfWeek day)
	{
		AppWeeklyCostumeHelper helper = AppWeeklyCostumeHelper.GetInstance();
		helper.SetActive(day, true);
		helper.SetBGID(day, local_select_data.GetBGID());
		helper.SetCostumeID(day, local_select_data.GetClothID());
		helper.SetHairStyleID(day, local_select_data.GetHairID());
		helper.SetCharaTypeID(day, local_select_data.GetPossessionID());
		helper.SetAttachmentList(day, local_select_data.GetAttachmentID());
		helper.SetTimeZone(day, local_select_data.GetTimeZone());
	}
	
	/// <summary>
	/// If CheckUnlockStatus fails, no popup appears. The error popup is shown, the Load button is
	/// dimmed, and the slot is reset and saved at once. Otherwise the slot data is captured now and
	/// passed to m_on_load_data on Yes.
	/// </summary>
	private void OnLoadButton(aeUIButtonComponent button)
	{
		DayOfWeek day = (DayOfWeek)button.GetID();
		
		if (AppWeeklyCostumeHelper.GetInstance().CheckUnlockStatus(day)) {
			AppGCVLocalSelectData gcv_data = AppWeeklyCostumeHelper.GetInstance().GetLocalSelectData(day);
			
			m_window_closed_action = ()=>{
				if (m_on_load_data != null) {
					m_on_load_data(gcv_data);	
				}
			};
			
			m_large_popup.SetTitleText(LOAD_WINDOW_TITLE);
			string the_main_text = CreateMainText(LOAD_WINDOW_MAIN_TEXT.Replace("$day$", AppWeeklyCostumeHelper.WEEK_TYPE_NAMES[button.GetID()]), gcv_data);
			m_large_popup.SetMainText(the_main_text);
			m_large_popup.Show();
		}
		else {
			AppWeeklyCostumeHelper.GetInstance().ShowLoadErrorPopup("きせかえデータに\nエラーが発生しました。 \nスロットをリセットします。", null);
			SetButtonAppearanceActive(button, m_day_buttons[eActionType.Load][button], false);
			AppWeeklyCostumeHelper.GetInstance().ResetData(day);
			AppWeeklyCostumeHelper.GetInstance().SaveSetting();
		}
	}
	
	
	/// <summary>
	/// The slot data here is used only for the popup text. On Yes, the slot is cleared and saved
	/// and its Reset-tab button dimmed. The matching Load-tab button updates the next time the Load
	/// tab is opened.
	/// </summary>
	private void OnResetButton(aeUIButtonComponent button)
	{
		DayOfWeek day = (DayOfWeek)button.GetID();
		
		AppGCVLocalSelectData gcv_data = AppWeeklyCostumeHelper.GetInstance().GetLocalSelectData(day);
		
		m_window_closed_action = ()=>{
			AppWeeklyCostumeHelper helper = AppWeeklyCostumeHelper.GetInstance();
			helper.ResetData(day);
			helper.SaveSetting();
			SetButtonAppearanceActive(button, m_day_buttons[eActionType.Reset][button], false);
		};
		
		m_large_popup.SetTitleText(RESET_WINDOW_TITLE);
		string the_main_text = CreateMainText(RESET_WINDOW_MAIN_TEXT.Replace("$day$", AppWeeklyCostumeHelper.WEEK_TYPE_NAMES[button.GetID()]), gcv_data);
		m_large_popup.SetMainText(the_main_text);
		m_large_popup.Show();
	}
	
	/// <summary>
	/// On Yes, resets all seven days, dims every Reset-tab button, then saves once.
	/// </summary>
	private void OnResetAllButton(aeUIButtonComponent button)
	{
		m_window_closed_action = ()=>{
			DayOfWeek[] days = (DayOfWeek[])System.Enum.GetValues(typeof(DayOfWeek));
			for (int i=0; i<days.Length; i++) {
				AppWeeklyCostumeHelper.GetInstance().ResetData(days[i]);
			}
			
			foreach (var day in m_day_buttons[eActionType.Reset].Keys) {
				SetButtonAppearanceActive(day, m_day_buttons[eActionType.Reset][day], false);
			}
			
			AppWeeklyCostumeHelper.GetInstance().SaveSetting();
		};
		
		m_small_popup.SetTitleText(RESET_WINDOW_TITLE);
		m_small_popup.SetMainText(RESET_ALL_WINDOW_MAIN_TEXT);
		m_small_popup.Show();
	}
	
	/// <summary>
	/// A disabled button has its collider off and its sprite at half alpha.
	/// </summary>
	private void SetButtonAppearanceActive(aeUIButtonComponent button, aeUIImageButtonComponent image_button, bool active)
	{
		button.collider.enabled = active;
		image_button.TARGET_SPRITE.alpha = active? 1.0f : 0.5f;
	}
	
	/// <summary>
	/// Returns the base text, a blank line, then one line each for background, cloth, hair and
	/// possession, plus the attachment line if any. An ID missing from the master list yields an
	/// empty line; for example, an unknown hair ID leaves just a newline in its row.
	/// </summary>
	private string CreateMainText(string main_text_base, AppGCVLocalSelectData gcv_data)
	{
		AppGCVMasterItem[] items = AppGCVMasterData.GetInstance().GetItemList();
		int[] attachment = gcv_data.GetAttachmentID();
		return main_text_base + "\n\n" 
			+ GetCategoryModelNameFromGCVData(items, gcv_data.GetBGID()) + "\n" 
			+ GetCategoryModelNameFromGCVData(items, gcv_data.GetClothID()) + "\n" 
			+ GetCategoryModelNameFromGCVData(items, gcv_data.GetHairID()) + "\n" 
			+ GetCategoryModelNameFromGCVData(items, gcv_data.GetPossessionID()) + "\n"
			+ (attachment != null && attachment.Length > 0? HAS_ATTACHMENT_TEXT + "\n" : string.Empty);
	}
	
	/// <summary>
	/// Linear search returning the first master item with a matching ID, formatted as "type
	/// name:item name".
	/// </summary>
	private string GetCategoryModelNameFromGCVData(AppGCVMasterItem[] items, int id)
	{
		AppGCVMasterItem item = Array.Find<AppGCVMasterItem>(items, (serch)=>{return serch.GetItemID() == id;});
		return item != null? AppGCVConst.GetItemTypeName(item.GetItemType()) + ":" + item.GetName() : string.Empty;
	}
	
	/// <summary>
	/// The No button: discards the pending action without running it, and turns the main UI root
	/// camera off once the popup has hidden.
	/// </summary>
	private void CloseWindow(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden((hidden)=>{
			if (m_window_closed_action != null) {
				m_window_closed_action = null;
			}
			aeLayerManager.SetUICameraActive(m_ui_root_handle_id, false);
		});
	}
	
	/// <summary>
	/// The Yes button: runs the pending action only after the popup has hidden, then clears it so
	/// it cannot run twice.
	/// </summary>
	private void CloseWindowOnAction(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden((hidden)=>{
			if (m_window_closed_action != null) {
				m_window_closed_action();
				m_window_closed_action = null;
			}
			aeLayerManager.SetUICameraActive(m_ui_root_handle_id, false);
		});
	}
}

/*
 * Runs the stage select screen as a per-frame state machine, driven by Execution switching on
 * m_scene_status. Other scenes fill static queues before this scene starts: reward popups, newly
 * opened stage ids, new drop items and tutorial flags. After master data is current, the scene
 * builds normal and event chapter lists, shows each queued popup in order, and plays any area-open
 * or insert animations. It then either hands control to the user or, in tutorial mode, goes on to
 * the MyPage scene. Selecting a stage runs a stored stamina and card-count check, with heal
 * requests in between, before moving to the preparation scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppStageSelectScene : aeSceneBase, AppRequestStaminaHealBase.Response
{
	/// <summary>
	/// Popup titles and message templates; the $item$, $count$, $unit$ and $open$ placeholders are
	/// filled with string.Replace when popup data is built.
	/// </summary>
	private const string FULL_COMPLETE_POPUP_TITLE = "フルコンプリートボーナス";
	private const string COMPLETE_POPUP_TITLE = "コンプリートボーナス";
	private const string CLEAR_POPUP_TITLE = "クリアボーナス";
	private const string SPECIAL_SCENARIO_OPEN_POPUP_TITLE = "おまけシナリオ";
	private const string REWORD_POPUP_MAIN_TEXT_TEMPLETE = "$item$ $count$ $unit$\n入手しました";
	private const string REWORD_PRESENT_POPUP_MAIN_TEXT_TEMPLETE = "$item$ $count$ $unit$\nがプレゼントに贈られます";
	private const string NEW_OPEN_POPUP_MAIN_TEXT_TEMPLETE = "$open$\nが開放されました";
	private const string NEW_COSTUME_OPEN_POPUP_TITLE = "きせかえアイテム開放";
	private const string NEW_COSTUME_OPEN_POPUP_MAIN_TEXT_TEMPLETE = "$open$\n\nが開放されました";
	private const string POPUP_EFFECT_INSTANCE_NAME = "__AppPopupEffect";

	/// <summary>
	/// Seconds Summary5ShowWait waits after the insert animation before showing the Summary5
	/// tutorial.
	/// </summary>
	private const float WAIT_TIME = 1.0f;

	/// <summary>
	/// None maps to an empty path, which OnMasterDataUpdateEnd skips, so None never gets a prefab
	/// and AddPopupEffect adds no effect for it.
	/// </summary>
	private static readonly Dictionary<ePopUpEffectType, string> POPUP_EFFECT_PATH = new Dictionary<ePopUpEffectType, string>()
	{
		{ ePopUpEffectType.None, string.Empty },
		{ ePopUpEffectType.Complete, "2D/Effect/Prefab/EF_ItemComplete" },
		{ ePopUpEffectType.FullComplete, "2D/Effect/Prefab/EF_StageComplete" }
	};

	public delegate void OnStageSelectDelegate(aeUIButtonComponent button, int satage_id);

	public delegate void OnShowStageTypeChangeDelegate();

	private delegate void OnStagePreparationChangeDelegate();

	/// <summary>
	/// Only some states have a case in Execution; MasterDataUpdate, RewordPopUpInputWait,
	/// RequestStaminaHealWait and Summary5Wait do nothing per frame and wait for a callback to set
	/// the next state.
	/// </summary>
	private enum eSceneStatus
	{
		MasterDataUpdate = 0,
		InitializeAction = 1,
		InitializeWait = 2,
		RewordPopUpAction = 3,
		RewordPopUpWait = 4,
		RewordPopUpInputWait = 5,
		ShowNextPopup = 6,
		NewChapterOpenAction = 7,
		NewChapterOpenWait = 8,
		StageSelectAction = 9,
		StageSelectWait = 10,
		RequestStaminaHealWait = 11,
		Summary5ShowWait = 12,
		Summary5Wait = 13
	}

	/// <summary>
	/// Bit indexes into the static m_flag, so they survive between scene instances until Dispose
	/// clears them.
	/// </summary>
	private enum eFlag
	{
		HasNewOpenStage = 0,
		IsTutorial = 1
	}

	/// <summary>
	/// The numeric order is the display order, because RewordPopUpAction sorts the queue ascending
	/// by this value, so area-open popups always come last.
	/// </summary>
	public enum ePopUpType
	{
		Complete = 0,
		AreaClear = 1,
		FullComplete = 2,
		SpecialSenario = 3,
		NewCostume = 4,
		NewAreaOpen = 5
	}

	public enum eStageType
	{
		EventStage = 0,
		NormalStage = 1
	}

	private enum ePopUpEffectType
	{
		None = 0,
		Complete = 1,
		FullComplete = 2
	}

	/// <summary>
	/// One queued popup: texts, sound, effect and, for NewAreaOpen only, the area whose open
	/// animation plays before it.
	/// </summary>
	private class PopupData
	{
		public ePopUpType POP_UP_TYPE;

		public ePopUpEffectType EFFECT_TYPE;

		public string TITLE_TEXT;

		public string MAIN_TEXT;

		public int AREA_ID;

		public string SE_NAME;
	}

	private eSceneStatus m_scene_status;

	private AppUIStageSelectHelper m_stage_select_helper;

	private Dictionary<int, AppMasterStage[]> m_chapter_and_stage_list;

	private Dictionary<int, AppMasterStage[]> m_event_chapter_and_event_stage_list;

	/// <summary>
	/// Static, so the normal/event tab chosen last time is kept for the next visit;
	/// SetShowStageType lets other code preselect it.
	/// </summary>
	private static eStageType m_show_stage_type = eStageType.NormalStage;

	private AppEventType.eWeeklyEventType m_today_weekly_date;

	private AppPopUpWindow m_single_button_popup;

	private AppPopUpWindow m_double_button_popup;

	private AppRequestStaminaHealBase m_stamina_heal_request;

	private OnStagePreparationChangeDelegate m_stage_preparation_change_delegate;

	/// <summary>
	/// Stage id to a list of new drop indexes, shared by reference with the UI helper and cleared
	/// once the list has been shown.
	/// </summary>
	private static Dictionary<int, List<int>> m_new_drop_items = new Dictionary<int, List<int>>();

	/// <summary>
	/// Static FIFO queue of popups, filled by SetStageClearResult and SetNewAreaOpenPopup; index 0
	/// is always the popup being shown or about to be shown.
	/// </summary>
	private static List<PopupData> m_reword_popup_data_list = new List<PopupData>();

	private static List<int> m_new_stage_id = new List<int>();

	private static int m_new_clear_stage = -1;

	private static int m_clear_stage_id = -1;

	/// <summary>
	/// Layer handle from aeLayerManager.Regist; every UI camera toggle for this scene goes through
	/// it.
	/// </summary>
	private long m_handle_id;

	private Dictionary<ePopUpEffectType, GameObject> m_popup_effect_prefab;

	private static aeFlag m_flag = new aeFlag();

	private float m_mypage_timer;

	public override void StartExecution()
	{
		AppMyPageSound.Play();
		base.StartExecution();
		// Without an update, OnMasterDataUpdateEnd runs right away in the same call; otherwise it
		// runs as the update callback while Execution idles in MasterDataUpdate.
		if (AppMasterDataUpdateHelper.IsNeedUpdate("UI_StageSelectScene"))
		{
			m_scene_status = eSceneStatus.MasterDataUpdate;
			AppMasterDataUpdateHelper.RequestUpdate("UI_StageSelectScene", OnMasterDataUpdateEnd, null);
		}
		else
		{
			OnMasterDataUpdateEnd();
		}
	}

	private void OnMasterDataUpdateEnd()
	{
		// Builds the UI helper, wires its callbacks and creates both popups. Input and both UI
		// cameras stay off until the list is ready, and then the state machine starts at
		// InitializeAction.
		m_handle_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
		m_stage_select_helper = new AppUIStageSelectHelper(m_handle_id);
		m_stage_select_helper.SetOnShowStageTypeChange(OnShowStageTypeChange);
		m_stage_select_helper.SetOnStageSelect(OnStageSelect);
		m_stage_select_helper.SetOnTimeLimit(OnEventListTimeLimitEnd);
		m_stage_select_helper.SetNewStageList(m_new_stage_id);
		m_stage_select_helper.SetNewDropItemList(m_new_drop_items);
		SetWeeklyDate();
		CreateChapterAndStage();
		m_single_button_popup = new AppPopUpWindow();
		m_single_button_popup.SetButtonCount(1);
		m_single_button_popup.SetButtonDelegate(OnDefalutNo);
		m_single_button_popup.SetButtonType(AppPopUpWindow.eButtonType.Confirmation);
		m_single_button_popup.SetButtonCollor(AppPopUpWindow.eButtonCollor.Red);
		m_single_button_popup.Create();
		m_double_button_popup = new AppPopUpWindow();
		m_double_button_popup.SetButtonCount(2);
		m_double_button_popup.SetButtonDelegate(OnDefalutNo, OnDefalutNo);
		m_double_button_popup.SetButtonCollor(AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red);
		m_double_button_popup.SetButtonType(AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes);
		m_double_button_popup.Create();
		SetInputActive(false);
		m_popup_effect_prefab = new Dictionary<ePopUpEffectType, GameObject>();
		// Loads one prefab per effect type with a non-empty path, so m_popup_effect_prefab holds
		// only Complete and FullComplete.
		foreach (ePopUpEffectType key in POPUP_EFFECT_PATH.Keys)
		{
			if (POPUP_EFFECT_PATH[key].Length == 0)
			{
				continue;
			}
			GameObject value = aeResource.Load<GameObject>(POPUP_EFFECT_PATH[key]);
			m_popup_effect_prefab.Add(key, value);
		}
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		aeLayerManager.SetUICameraActive(AppFooterUI.GetInstance().GetHandleID(), false);
		m_scene_status = eSceneStatus.InitializeAction;
	}

	private void SetWeeklyDate()
	{
		// Uses server time, not the device clock; Saturday and Sunday share one weekly event type.
		switch (AppMasterConfig.GetServerTime().DayOfWeek)
		{
		case DayOfWeek.Monday:
			m_today_weekly_date = AppEventType.eWeeklyEventType.Monday;
			break;
		case DayOfWeek.Tuesday:
			m_today_weekly_date = AppEventType.eWeeklyEventType.Tuesday;
			break;
		case DayOfWeek.Wednesday:
			m_today_weekly_date = AppEventType.eWeeklyEventType.Wednesday;
			break;
		case DayOfWeek.Thursday:
			m_today_weekly_date = AppEventType.eWeeklyEventType.Thursday;
			break;
		case DayOfWeek.Friday:
			m_today_weekly_date = AppEventType.eWeeklyEventType.Friday;
			break;
		case DayOfWeek.Sunday:
		case DayOfWeek.Saturday:
			m_today_weekly_date = AppEventType.eWeeklyEventType.SaturdayAndSunday;
			break;
		}
	}

	/// <summary>
	/// Rebuilds both chapter maps from the unlocked area ids. Normal areas always go into the
	/// normal map. Weekly events appear only on their weekday. Normal events appear only strictly
	/// inside their start/end window, so a server time equal to either bound excludes the area.
	/// Areas with no master data are skipped, and a repeated area id would make Dictionary.Add
	/// throw.
	/// </summary>
	private void CreateChapterAndStage()
	{
		m_chapter_and_stage_list = new Dictionary<int, AppMasterStage[]>();
		m_event_chapter_and_event_stage_list = new Dictionary<int, AppMasterStage[]>();
		AppMasterStage[] stages = AppMaster.GetStages();
		int[] unLockIDList = AppAreaDataHelper.GetInstance().GetUnLockIDList();
		DateTime serverTime = AppMasterConfig.GetServerTime();
		for (int i = 0; i < unLockIDList.Length; i++)
		{
			int area_id = unLockIDList[i];
			AppMasterStage[] areaStages = Array.FindAll(stages, (AppMasterStage stage) => stage.GetAreaId() == area_id);
			AppMasterArea areaDataFromID = AppAreaDataHelper.GetInstance().GetAreaDataFromID(area_id);
			if (areaDataFromID == null)
			{
				continue;
			}
			switch (areaDataFromID.GetEventType())
			{
			case AppEventType.eEventType.Normal:
				m_chapter_and_stage_list.Add(area_id, areaStages);
				break;
			case AppEventType.eEventType.WeeklyEvent:
				if (areaDataFromID.GetWeekType() == m_today_weekly_date)
				{
					m_event_chapter_and_event_stage_list.Add(area_id, areaStages);
				}
				break;
			case AppEventType.eEventType.NormalEvent:
				if (areaDataFromID.GetStartDate() < serverTime && serverTime < areaDataFromID.GetEndDate())
				{
					m_event_chapter_and_event_stage_list.Add(area_id, areaStages);
				}
				break;
			}
		}
		// Each chapter's stages are sorted by descending id, and OnStageSelect indexes into these
		// sorted arrays.
		foreach (int key in m_chapter_and_stage_list.Keys)
		{
			Array.Sort(m_chapter_and_stage_list[key], SortStage);
		}
		foreach (int eventKey in m_event_chapter_and_event_stage_list.Keys)
		{
			Array.Sort(m_event_chapter_and_event_stage_list[eventKey], SortStage);
		}
	}

	/// <summary>
	/// Descending by id: for ids 3 and 7 this returns 4, so 7 sorts before 3.
	/// </summary>
	private int SortStage(AppMasterStage a, AppMasterStage b)
	{
		return b.GetId() - a.GetId();
	}

	public static void SetShowStageType(eStageType show_stage_type)
	{
		m_show_stage_type = show_stage_type;
	}

	public override void Execution()
	{
		switch (m_scene_status)
		{
		case eSceneStatus.InitializeAction:
			LoadAction();
			break;
		case eSceneStatus.InitializeWait:
			InitializeWait();
			break;
		case eSceneStatus.RewordPopUpAction:
			RewordPopUpAction();
			break;
		case eSceneStatus.RewordPopUpWait:
			RewordPopUpWait();
			break;
		case eSceneStatus.StageSelectAction:
			StageSelectAction();
			break;
		case eSceneStatus.StageSelectWait:
			StageSelectWait();
			break;
		case eSceneStatus.NewChapterOpenAction:
			NewChapterOpenAction();
			break;
		case eSceneStatus.NewChapterOpenWait:
			NewChapterOpenWait();
			break;
		case eSceneStatus.Summary5ShowWait:
			Summary5ShowWait();
			break;
		case eSceneStatus.ShowNextPopup:
			ShowNextPopup();
			break;
		}
	}

	/// <summary>
	/// Single-frame step that only advances to InitializeWait.
	/// </summary>
	private void LoadAction()
	{
		m_scene_status = eSceneStatus.InitializeWait;
	}

	private void InitializeWait()
	{
		// Waits for both area data and the UI helper before opening the scene change effect. The
		// effect callback turns input off unless the list is already in StageSelectWait, so early
		// user input stays blocked while popups are pending.
		if (AppAreaDataHelper.GetInstance().HasLoaded() && m_stage_select_helper.HasInitialized())
		{
			m_scene_status = eSceneStatus.StageSelectAction;
			aeSceneManager.GetInstance().OpenSceneCahngeEffect(delegate
			{
				if (m_scene_status != eSceneStatus.StageSelectWait)
				{
					SetInputActive(false);
				}
			});
		}
	}

	/// <summary>
	/// Toggles this scene's UI camera together with the footer buttons; camera toggles alone leave
	/// the footer as it is.
	/// </summary>
	private void SetInputActive(bool active)
	{
		aeLayerManager.SetUICameraActive(m_handle_id, active);
		AppFooterUI.GetInstance().SetButtonActive(active);
	}

	/// <summary>
	/// Queues popups from a stage clear response. A bonus field that is a JSON array means nothing
	/// was awarded, and any other type is read as one item object. A complete bonus also marks drop
	/// index 5 as new for the cleared stage. A full complete bonus adds a bonus scenario popup when
	/// the area has a non-zero bonus scenario id. Each gallery item id found in the item master is
	/// unlocked and queued, and unknown ids are skipped.
	/// </summary>
	public static void SetStageClearResult(aeJson.aeJsonData json)
	{
		if (json["bonus_item"].GetJsonType() != aeJson.aeJsonData.eType.Array)
		{
			m_reword_popup_data_list.Add(CreateRewordPopupData("クリアボーナス", json["bonus_item"], "$item$ $count$ $unit$\nがプレゼントに贈られます", ePopUpEffectType.None, ePopUpType.AreaClear));
		}
		if (json["comp_item"].GetJsonType() != aeJson.aeJsonData.eType.Array)
		{
			m_reword_popup_data_list.Add(CreateRewordPopupData("コンプリートボーナス", json["comp_item"], "$item$ $count$ $unit$\n入手しました", ePopUpEffectType.Complete, ePopUpType.Complete));
			int stage_id = (int)json["stage_progress"]["stage_id"];
			// Creates the stage's list on first use, so a second clear of the same stage appends
			// to the existing list instead of throwing.
			if (!m_new_drop_items.ContainsKey(stage_id))
			{
				m_new_drop_items.Add(stage_id, new List<int>());
			}
			m_new_drop_items[stage_id].Add(5);
		}
		if (json["full_comp_item"].GetJsonType() != aeJson.aeJsonData.eType.Array)
		{
			m_reword_popup_data_list.Add(CreateRewordPopupData("フルコンプリートボーナス", json["full_comp_item"], "$item$ $count$ $unit$\nがプレゼントに贈られます", ePopUpEffectType.FullComplete, ePopUpType.FullComplete));
			AppMasterArea areaDataFromID = AppAreaDataHelper.GetInstance().GetAreaDataFromID((int)json["stage_progress"]["area_id"]);
			if (areaDataFromID.GetBonusAdvId() != 0)
			{
				PopupData popupData = new PopupData();
				popupData.SE_NAME = aeSoundFileName.eList.se_stagelist_omakescenario.ToString();
				popupData.TITLE_TEXT = "おまけシナリオ";
				popupData.MAIN_TEXT = "$open$\nが開放されました".Replace("$open$", areaDataFromID.GetBonusAdvTitle());
				popupData.POP_UP_TYPE = ePopUpType.SpecialSenario;
				popupData.EFFECT_TYPE = ePopUpEffectType.FullComplete;
				m_reword_popup_data_list.Add(popupData);
			}
		}
		if (!json.IsExistProperty("gallery_items"))
		{
			return;
		}
		int count = json["gallery_items"].GetCount();
		AppGCVMasterItem[] itemList = AppGCVMasterData.GetInstance().GetItemList();
		for (int i = 0; i < count; i++)
		{
			PopupData costumePopupData = new PopupData();
			int id = (int)json["gallery_items"][i]["id"];
			AppGCVMasterItem appGCVMasterItem = Array.Find(itemList, (AppGCVMasterItem serch) => serch.GetItemID() == id);
			if (appGCVMasterItem != null)
			{
				AppGCVMasterData.GetInstance().Unlock(appGCVMasterItem.GetItemID());
				// The item type name is wrapped in brackets and put before the item name in the
				// $open$ text.
				string typeName = "【" + AppGCVConst.GetItemTypeName(appGCVMasterItem.GetItemType()) + "】";
				costumePopupData.SE_NAME = aeSoundFileName.eList.se_stagelist_omakescenario.ToString();
				costumePopupData.TITLE_TEXT = "きせかえアイテム開放";
				costumePopupData.MAIN_TEXT = "$open$\n\nが開放されました".Replace("$open$", typeName + appGCVMasterItem.GetName());
				costumePopupData.POP_UP_TYPE = ePopUpType.NewCostume;
				costumePopupData.EFFECT_TYPE = ePopUpEffectType.FullComplete;
				m_reword_popup_data_list.Add(costumePopupData);
			}
		}
	}

	/// <summary>
	/// Builds an item reward popup from a JSON item with category, count and item_id. The count is
	/// formatted by AppNumber.NumToCommaString, and the category gives both the item name and its
	/// unit for the template.
	/// </summary>
	private static PopupData CreateRewordPopupData(string title, aeJson.aeJsonData json, string message_base, ePopUpEffectType effect, ePopUpType type)
	{
		PopupData popupData = new PopupData();
		popupData.TITLE_TEXT = title;
		popupData.POP_UP_TYPE = type;
		popupData.EFFECT_TYPE = effect;
		popupData.SE_NAME = aeSoundFileName.eList.se_stagelist_itemcomplete.ToString();
		AppItemCategory.eItemCategoryID item_category = (AppItemCategory.eItemCategoryID)(int)json["category"];
		string replaceText = AppNumber.NumToCommaString((int)json["count"]);
		int item_id = (int)json["item_id"];
		string itemCategoryName = AppItemCategory.GetItemCategoryName(item_category, item_id);
		string itemCategoryUnitName = AppItemCategory.GetItemCategoryUnitName(item_category);
		popupData.MAIN_TEXT = message_base.Replace("$item$", itemCategoryName).Replace("$count$", replaceText).Replace("$unit$", itemCategoryUnitName);
		return popupData;
	}

	/// <summary>
	/// Queues an area-open popup whose title is the area note. Because it carries AREA_ID and no
	/// sound or effect, ShowPopUp sends it through the area open animation first.
	/// </summary>
	public static void SetNewAreaOpenPopup(int area_id)
	{
		PopupData popupData = new PopupData();
		AppMasterArea areaDataFromID = AppAreaDataHelper.GetInstance().GetAreaDataFromID(area_id);
		popupData.SE_NAME = string.Empty;
		popupData.TITLE_TEXT = areaDataFromID.GetNote();
		popupData.POP_UP_TYPE = ePopUpType.NewAreaOpen;
		popupData.EFFECT_TYPE = ePopUpEffectType.None;
		popupData.MAIN_TEXT = "$open$\nが開放されました".Replace("$open$", areaDataFromID.GetName());
		popupData.AREA_ID = area_id;
		m_reword_popup_data_list.Add(popupData);
	}

	private void RewordPopUpAction()
	{
		// Waits for the clear animation. An empty queue goes straight to the list, and otherwise
		// the queue is sorted by popup type. List.Sort is not stable, so popups of the same type
		// may not keep their queued order.
		if (m_stage_select_helper.IsClearAnimationEnded())
		{
			m_scene_status = eSceneStatus.RewordPopUpWait;
			if (m_reword_popup_data_list.Count > 0)
			{
				m_reword_popup_data_list.Sort((PopupData a, PopupData b) => (int)(a.POP_UP_TYPE - b.POP_UP_TYPE));
			}
			else
			{
				m_scene_status = eSceneStatus.RewordPopUpInputWait;
				ToStageSelectWait();
			}
		}
	}

	private void RewordPopUpWait()
	{
		// The single popup is created asynchronously; once ready, its button is switched from
		// OnDefalutNo to OnRewordPopup for the reward sequence.
		if (m_single_button_popup.IsCreated())
		{
			m_single_button_popup.SetButtonDelegate(OnRewordPopup);
			ShowNextPopup();
		}
	}

	/// <summary>
	/// Removes the effect child added by AddPopupEffect so effects do not pile up across popups.
	/// The next popup is only shown after the hide animation ends, through ShowNextPopup in
	/// Execution.
	/// </summary>
	private void OnRewordPopup(AppPopUpWindow popup, aeUIButtonComponent button)
	{
		GameObject objectChild = aeGameObject.GetObjectChild(popup.GetGameObject(), "__AppPopupEffect");
		if (objectChild != null)
		{
			aeGameObject.Delete(objectChild);
		}
		popup.Hidden(delegate
		{
			m_scene_status = eSceneStatus.ShowNextPopup;
		});
	}

	private void ShowNextPopup()
	{
		// The state is set to input-wait first because ShowPopUp may overwrite it with
		// NewChapterOpenAction.
		m_scene_status = eSceneStatus.RewordPopUpInputWait;
		if (m_reword_popup_data_list.Count > 0)
		{
			ShowPopUp();
		}
		else
		{
			ToStageSelectWait();
		}
	}

	/// <summary>
	/// Sets the texts of the head entry. A NewAreaOpen entry stays in the queue so
	/// NewChapterOpenAction can read its AREA_ID, and it is shown and removed only after the
	/// animation in NewChapterOpenWait. Other entries are shown and removed at once.
	/// </summary>
	private void ShowPopUp()
	{
		m_single_button_popup.SetMainText(m_reword_popup_data_list[0].MAIN_TEXT);
		m_single_button_popup.SetTitleText(m_reword_popup_data_list[0].TITLE_TEXT);
		ePopUpType popUpType = m_reword_popup_data_list[0].POP_UP_TYPE;
		if (popUpType == ePopUpType.NewAreaOpen)
		{
			m_scene_status = eSceneStatus.NewChapterOpenAction;
			return;
		}
		AddPopupEffect();
		m_single_button_popup.Show();
		m_reword_popup_data_list.RemoveAt(0);
	}

	private void NewChapterOpenWait()
	{
		// Mirrors the tail of ShowPopUp for a NewAreaOpen entry once its animation has finished.
		if (m_stage_select_helper.IsAreaOpenAnimationEnded())
		{
			m_scene_status = eSceneStatus.RewordPopUpInputWait;
			AddPopupEffect();
			m_single_button_popup.Show();
			m_reword_popup_data_list.RemoveAt(0);
		}
	}

	/// <summary>
	/// Adds the effect for the head popup under the popup object at local origin and unit scale,
	/// then plays its sound. An empty SE_NAME, as used by area-open popups, plays nothing.
	/// </summary>
	private void AddPopupEffect()
	{
		if (m_popup_effect_prefab.ContainsKey(m_reword_popup_data_list[0].EFFECT_TYPE))
		{
			GameObject gameObject = aeGameObject.Copy<GameObject>(m_popup_effect_prefab[m_reword_popup_data_list[0].EFFECT_TYPE]);
			gameObject.name = "__AppPopupEffect";
			aeGameObject.AddChild(m_single_button_popup.GetGameObject(), gameObject);
			Transform transform = gameObject.transform;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
		}
		if (m_reword_popup_data_list[0].SE_NAME != string.Empty)
		{
			aeSoundManager.GetSE().Play(m_reword_popup_data_list[0].SE_NAME);
		}
	}

	/// <summary>
	/// The area open animation replaces the insert animation, so HasNewOpenStage is cleared and
	/// ShowStageSelectList will not also play it.
	/// </summary>
	private void NewChapterOpenAction()
	{
		m_stage_select_helper.StartAreaOpenAnimation(m_reword_popup_data_list[0].AREA_ID);
		m_scene_status = eSceneStatus.NewChapterOpenWait;
		m_flag.Off((int)eFlag.HasNewOpenStage);
	}

	private void ToStageSelectWait()
	{
		// In tutorial mode the Complete tutorial is shown first and the list follows from its end
		// callback.
		if (m_flag.IsOn((int)eFlag.IsTutorial))
		{
			AppTutorialHelper.Show(AppTutorialDataHelper.eTutorialType.Complete, 0, null, ShowStageSelectList);
		}
		else
		{
			ShowStageSelectList();
		}
	}

	private void ShowStageSelectList()
	{
		// If the date has changed, the scene jumps to the title and stays out of StageSelectWait.
		// Otherwise the camera stays off while the optional insert animation plays for newly
		// opened stages.
		AppStageSelectHelper.GetInstance().Release();
		if (AppDateChangeCheck.IsDateChanged())
		{
			aeSceneManager.GetInstance().ForceTransitionTitleScene();
			AppDateChangeCheck.SetDateChangedOff();
			return;
		}
		m_scene_status = eSceneStatus.StageSelectWait;
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		if (m_flag.IsOn((int)eFlag.HasNewOpenStage))
		{
			m_stage_select_helper.StartInsertAnimation(OnInsertEnd);
			m_flag.Off((int)eFlag.HasNewOpenStage);
		}
		else
		{
			OnInsertEnd();
		}
	}

	/// <summary>
	/// In tutorial mode, input stays off and the scene counts toward the Summary5 tutorial.
	/// Otherwise input is enabled and the new-stage and new-drop data are cleared, because they
	/// have been shown.
	/// </summary>
	private void OnInsertEnd()
	{
		if (m_flag.IsOn((int)eFlag.IsTutorial))
		{
			m_scene_status = eSceneStatus.Summary5ShowWait;
			m_mypage_timer = 0.0f;
			m_flag.Off((int)eFlag.IsTutorial);
		}
		else
		{
			SetInputActive(true);
			m_new_stage_id.Clear();
			m_new_drop_items.Clear();
		}
	}

	private void Summary5ShowWait()
	{
		// Accumulates frame time; the tutorial opens on the first frame after more than WAIT_TIME
		// seconds, then Summary5Wait idles until OnSummary5Ended.
		m_mypage_timer += aeUnityEngine.aeTime.GetDeltaTime();
		if (m_mypage_timer > WAIT_TIME)
		{
			m_scene_status = eSceneStatus.Summary5Wait;
			AppTutorialHelper.Show(AppTutorialDataHelper.eTutorialType.Summary5, 0, null, OnSummary5Ended);
		}
	}

	/// <summary>
	/// Ends the tutorial path by leaving for MyPage with input off.
	/// </summary>
	private void OnSummary5Ended()
	{
		SetInputActive(false);
		aeSceneManager.GetInstance().ChangeScene("UI_MyPageScene");
	}

	/// <summary>
	/// Shows the list for the stored tab. The stored active chapter opens directly if it exists in
	/// that tab's map, and -1 or a chapter from the other tab falls back to the chapter list.
	/// Reward popups then follow.
	/// </summary>
	private void StageSelectAction()
	{
		Dictionary<int, AppMasterStage[]> dictionary;
		if (m_show_stage_type == eStageType.NormalStage)
		{
			dictionary = m_chapter_and_stage_list;
			m_stage_select_helper.SetChapterAndStageList(dictionary);
		}
		else
		{
			dictionary = m_event_chapter_and_event_stage_list;
			m_stage_select_helper.SetChapterAndStageList(dictionary);
		}
		m_stage_select_helper.SetShowStageType(m_show_stage_type);
		int activeChapterID = AppAreaDataHelper.GetInstance().GetActiveChapterID();
		if (activeChapterID != -1 && dictionary.ContainsKey(activeChapterID))
		{
			m_stage_select_helper.InitializeStageList(activeChapterID);
		}
		else
		{
			m_stage_select_helper.InitializeChapterList();
		}
		m_scene_status = eSceneStatus.RewordPopUpAction;
	}

	private void StageSelectWait()
	{
	}

	/// <summary>
	/// Toggles between the two tabs and always returns to the chapter list, since the active
	/// chapter belongs to the previous tab.
	/// </summary>
	private void OnShowStageTypeChange()
	{
		if (m_show_stage_type == eStageType.NormalStage)
		{
			m_show_stage_type = eStageType.EventStage;
			m_stage_select_helper.SetChapterAndStageList(m_event_chapter_and_event_stage_list);
		}
		else
		{
			m_show_stage_type = eStageType.NormalStage;
			m_stage_select_helper.SetChapterAndStageList(m_chapter_and_stage_list);
		}
		m_stage_select_helper.SetShowStageType(m_show_stage_type);
		m_stage_select_helper.InitializeChapterList();
	}

	/// <summary>
	/// An event's time limit ran out: both maps are rebuilt against the current server time and the
	/// event chapter list is redrawn without the expired areas.
	/// </summary>
	private void OnEventListTimeLimitEnd(AppUITimeLimitLabelComponent limited)
	{
		CreateChapterAndStage();
		m_stage_select_helper.SetChapterAndStageList(m_event_chapter_and_event_stage_list);
		m_stage_select_helper.InitializeChapterList();
	}

	public override void EndExecution()
	{
		// Resets the active chapter and the per-visit static data so the next visit starts fresh.
		base.EndExecution();
		AppAreaDataHelper.GetInstance().SetActiveChapterID(-1);
		m_new_stage_id.Clear();
		m_new_drop_items.Clear();
		Dispose();
	}

	/// <summary>
	/// Looks up the tapped stage by index in the active chapter's sorted array of the current tab.
	/// The required stamina is the stage's stamina times the area bonus margin, truncated: 15 × 0.5
	/// gives 7. The checks are kept in a delegate so OnSuccess can run them again after a heal.
	/// </summary>
	public void OnStageSelect(aeUIButtonComponent button, int select)
	{
		int activeChapterID = AppAreaDataHelper.GetInstance().GetActiveChapterID();
		AppMasterStage stage_data = ((m_show_stage_type != eStageType.EventStage) ? m_chapter_and_stage_list[activeChapterID][select] : m_event_chapter_and_event_stage_list[activeChapterID][select]);
		int stamina = (int)((float)stage_data.GetStamina() * AppAreaBonusHelper.GetRequementStaminaMargin(stage_data.GetAreaId()));
		m_stage_preparation_change_delegate = delegate
		{
			// Checks run in order: maximum stamina, then current stamina, then card possession;
			// only when all pass does the scene move to preparation with GameScene as the next
			// scene.
			if (stamina > AppUser.GetUser().GetMaxStamina())
			{
				OnMaxStaminaWeak();
				aeLayerManager.SetUICameraActive(m_handle_id, true);
			}
			else if (stamina > AppUser.GetUser().GetCurrentStamina())
			{
				OnCurrentStaminaWeak();
			}
			else if (!AppCardOverCheck.IsCardPossessionMaxOver(delegate
			{
				JudgmentStageStart();
			}, delegate
			{
				aeLayerManager.SetUICameraActive(m_handle_id, true);
				m_stage_select_helper.SetSceneContentsActive(true);
				AppFooterUI.GetInstance().SetButtonActive(true);
				AppShopCardPossessionHelper.ReleasePopup();
			}))
			{
				AppStageSelectHelper.GetInstance().SetNextSceneName("GameScene");
				AppStageSelectHelper.GetInstance().SetActiveData(stage_data);
				aeSceneManager.GetInstance().ChangeScene("UI_StagePreparationScene");
				m_stage_select_helper.SetSceneContentsActive(false);
			}
		};
		JudgmentStageStart();
	}

	private void OnMaxStaminaWeak()
	{
		// The button delegate is reset here because the reward sequence may have left
		// OnRewordPopup on this popup.
		m_single_button_popup.SetTitleText("スタミナ最大値が足りません。");
		m_single_button_popup.SetMainText("現在のランクでは\nこのステージをプレイ出来ません。");
		m_single_button_popup.SetButtonDelegate(OnDefalutNo);
		m_single_button_popup.Show();
	}

	private void OnCurrentStaminaWeak()
	{
		m_double_button_popup.SetTitleText("スタミナが足りません");
		// Heal tickets are offered first; stones, at a cost of one, are offered only when no
		// ticket is held.
		if (AppUser.GetUser().GetHealTicket() > 0)
		{
			string itemCategoryName = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.StaminaTicket);
			string itemCategoryUnitName = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.StaminaTicket);
			m_double_button_popup.SetMainText(itemCategoryName + "を消費し、\nスタミナを全回復しますか？\n\n所持数 " + AppUser.GetUser().GetHealTicket() + itemCategoryUnitName);
			m_double_button_popup.SetButtonDelegate(OnDefalutNo, OnStaminaHealItem);
		}
		else
		{
			string stoneCategoryName = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone);
			string stoneCategoryUnitName = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone);
			m_double_button_popup.SetMainText(stoneCategoryName + "を１" + stoneCategoryUnitName + "消費し、\nスタミナを全回復しますか？\n\n所持数 " + AppNumber.NumToCommaString(AppUser.GetUser().GetAllStone()) + stoneCategoryUnitName);
			m_double_button_popup.SetButtonDelegate(OnDefalutNo, OnStaminaHealStone);
		}
		m_double_button_popup.Show();
	}

	/// <summary>
	/// Default close: hides the window and re-enables the camera that JudgmentStageStart turned
	/// off.
	/// </summary>
	private void OnDefalutNo(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden(delegate
		{
			aeLayerManager.SetUICameraActive(m_handle_id, true);
		});
	}

	private void OnStaminaHealStone(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden(delegate
		{
			// The request is sent only if one stone is available; the scene then idles in
			// RequestStaminaHealWait until OnSuccess.
			if (!AppStoneLessCheck.IsStoneLess(1, null, null, null, null))
			{
				m_stamina_heal_request = new AppRequestStaminaStone(this);
				m_stamina_heal_request.Request();
				m_scene_status = eSceneStatus.RequestStaminaHealWait;
				m_stage_select_helper.SetSceneContentsActive(false);
				AppFooterUI.GetInstance().SetButtonActive(false);
			}
		});
	}

	private void OnStaminaHealItem(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden(delegate
		{
			m_stamina_heal_request = new AppRequestStaminaItem(this);
			m_stamina_heal_request.Request();
			m_scene_status = eSceneStatus.RequestStaminaHealWait;
			m_stage_select_helper.SetSceneContentsActive(false);
			AppFooterUI.GetInstance().SetButtonActive(false);
		});
	}

	/// <summary>
	/// Releases the scene's references and popups. It also clears the static popup queue and flags,
	/// so pending popups and tutorial state do not carry into the next visit.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		m_stage_select_helper = null;
		m_chapter_and_stage_list = null;
		m_event_chapter_and_event_stage_list = null;
		m_stage_preparation_change_delegate = null;
		if (m_popup_effect_prefab != null)
		{
			m_popup_effect_prefab.Clear();
			m_popup_effect_prefab = null;
		}
		if (m_single_button_popup != null)
		{
			m_single_button_popup.Dispose();
			m_single_button_popup = null;
		}
		if (m_double_button_popup != null)
		{
			m_double_button_popup.Dispose();
		}
		m_stamina_heal_request = null;
		m_stamina_heal_request = null;
		if (m_popup_effect_prefab != null)
		{
			m_popup_effect_prefab.Clear();
			m_popup_effect_prefab = null;
		}
		m_reword_popup_data_list.Clear();
		m_flag.Clear();
	}

	/// <summary>
	/// After a successful heal, the header stamina display is refreshed and the stored stage check
	/// runs again with the new stamina.
	/// </summary>
	public void OnSuccess()
	{
		AppHeaderUI instance = AppHeaderUI.GetInstance();
		instance.SetStaminaHealGaugeValues(1f, 0, 0);
		instance.AppryStaminaNow(AppUser.GetUser().GetCurrentStamina());
		JudgmentStageStart();
	}

	/// <summary>
	/// Turns the camera off before running the stored check; each exit path that returns to the
	/// list turns it back on.
	/// </summary>
	private void JudgmentStageStart()
	{
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		m_stage_preparation_change_delegate();
	}

	public void OnError(string error)
	{
	}

	/// <summary>
	/// Static value that starts at -1 until set; stored here for other code through
	/// GetNewClearStage.
	/// </summary>
	public static void SetNewClearStage(int stage_id)
	{
		m_new_clear_stage = stage_id;
	}

	public static int GetNewClearStage()
	{
		return m_new_clear_stage;
	}

	public static void SetClearStage(int stage_id)
	{
		m_clear_stage_id = stage_id;
	}

	public static int GetClearStage()
	{
		return m_clear_stage_id;
	}

	/// <summary>
	/// Records a newly opened stage and raises HasNewOpenStage, which makes ShowStageSelectList
	/// play the insert animation.
	/// </summary>
	public static void SetNewOpenStage(int stage_id)
	{
		m_new_stage_id.Add(stage_id);
		if (m_new_stage_id.Count > 0)
		{
			m_flag.On((int)eFlag.HasNewOpenStage);
		}
	}

	/// <summary>
	/// Uses Dictionary.Add, so calling it twice for the same stage id before the data is cleared
	/// throws.
	/// </summary>
	public static void SetNewDropItems(int stage_id, List<int> indexes)
	{
		m_new_drop_items.Add(stage_id, indexes);
	}

	/// <summary>
	/// Sends this visit down the tutorial path; the flag is cleared in OnInsertEnd or Dispose.
	/// </summary>
	public static void SetIsTutorial()
	{
		m_flag.On((int)eFlag.IsTutorial);
	}
}

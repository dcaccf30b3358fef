/*
 * Drives the stage select screen's UI, which has a chapter list and a stage list. Each list exists
 * in two parallel sets, held in two-element arrays indexed by the current stage type. Initialize
 * looks up the list objects, item creators and animations from the Contents item table. The owner
 * then supplies the chapter-to-stage map and callbacks through the setters before calling
 * InitializeChapterList or InitializeStageList. Choosing an area hides the chapter list and runs
 * SetStageList, whose coroutine fills and shows the stage list and its optional bonus scenario
 * button; the back button reverses this. An aeFlag records one-time chapter setup per type and
 * whether clear or area-open animations are still playing, which callers poll.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppUIStageSelectHelper : AppBaseUISceneHelper
{
	public enum eContentsID
	{
		ChapterList,
		EventList,
		StageList,
		EventStageList,
		ChangeButton,
	};
	/// <summary>
	/// Bit indices into m_flag. The two chapter flags mark one-time list creation per stage type.
	/// The two animation flags back IsClearAnimationEnded and IsAreaOpenAnimationEnded.
	/// DontInputMenu is set once the first stage list has been shown.
	/// </summary>
	private enum eFlag
	{
		ChapterInitialized,
		EventListInitialized,
		AreaOpenAnimationPlaying,
		ClearAnimationPlaying,
		DontInputMenu,
	};
	public enum eSpecialSenarioObjectID
	{
		StartButton,
		StartIcon,
		StageTitle,
		ButtonBlack,
	};

	private const string CONTENTS_OBJECT_NAME							= "Contents";
	private const string STAGE_DETAILS_OBJECT							= "StageDetails";
	private const string BACK_BUTTON_OBJECT_NAME						= "BackButton";

	private const string SPECIAL_SENARIO_BUTTON_PREFAB_NAME				= "2D/UI/Prefab/UIP_StageSelectListSpecial";
	private const string CHAPTER_INFOMATION_PREFAB_NAME					= "2D/UI/Prefab/UIP_Chapter_Infomation";

	public const string SPECIAL_SENARIO_OBJECT_NAME						= "__StageSelectListSpecial";

	private const string TITLE_OBJECT_NAME								= "Title";

	private const string SPECIAL_SENARIO_START_BUTTON_SPRITE			= "StartIcon";
	private const string SPECIAL_SENARIO_NONACTIVE_MESSAGE				= "全アイテムコンプリートで\nおまけシナリオ開放！";

	private const string BUTTON_TEXT_FRONT_NAME							= "ChapBtn_";

	/// <summary>
	/// Added to the creator's top item position to place the bonus scenario object above the
	/// stages.
	/// </summary>
	private static Vector3 SPECIAL_SENARIO_OBJECT_POSITION				= new Vector3(0.0f, 195.0f, 0.0f);
	private static readonly Vector3 CHAPTER_INFOMATION_POSITION			= new Vector3(0, 370, 0);

	/// <summary>
	/// Table view top margins: the larger one applies when the bonus scenario object is shown, and
	/// CHAPTER_INFO_ACTIVE_DIFF is added when the chapter information panel is visible, for example
	/// 260 + 48 = 308.
	/// </summary>
	private const int UPPER_DIFF_SPECIAL_SCENARIO						= 260;
	private const int UPPER_DIFF_NO_SPECIAL_SCENARIO					= 140;
	private const int CHAPTER_INFO_ACTIVE_DIFF							= 48;

	// チャプターのアニメーションコンポーネント
	private aeUIAnimationComponent[] m_chapter_active_animation			= new aeUIAnimationComponent[2];
	// ステージのアニメーションコンポーネント
	private aeUIAnimationComponent[] m_stage_active_animation			= new aeUIAnimationComponent[2];
	// ステージ選択で使用するアイテムを作成するコンポーネント
	private AppStageSelectItemCreator[] m_stage_select_creator			= new AppStageSelectItemCreator[2];
	// チャプター選択で使用するアイテムを作成するコンポーネント
	private AppChapterSelectItemCreator[] m_chapter_select_creator		= new AppChapterSelectItemCreator[2];
	// チャプター名のUILabel
	private UILabel[] m_chapter_title_label								= new UILabel[2];
	// チャプター情報(場所ボーナスなど)表示用のオブジェクト
	private GameObject[] m_chapter_infomation							= new GameObject[2];
	// チャプターとステージの情報
	private Dictionary<int, AppMasterStage[]> m_chapter_and_stage_list	= null;

	/// <summary>
	/// Indexed by eFlag values cast to int.
	/// </summary>
	private aeFlag m_flag = new aeFlag();
	// 各リスト
	private GameObject[] m_contents_object								= null;

	/// <summary>
	/// Parallel to m_contents_object, holding the first table view found under each content object,
	/// or null where there is none.
	/// </summary>
	private aeUITableViewComponent[] m_contents_table_view				= null;
	
	/// <summary>
	/// Selects which element of every two-element array is used, and changes only through
	/// SetShowStageType.
	/// </summary>
	private AppStageSelectScene.eStageType m_show_stage_type				= AppStageSelectScene.eStageType.NormalStage;
	
	private AppStageSelectScene.OnShowStageTypeChangeDelegate m_on_show_stage_type_change = null;
	
	private AppStageSelectScene.OnStageSelectDelegate m_on_stage_select = null;
	
	private aeUIButtonComponent m_change_button							= null;

	private UISprite[] m_change_button_text_sprite;
	private aeUIAnimationComponent m_button_off_animation				= null;
	
	private AppUITimeLimitLabelComponent.OnTimeLimitEndDelegate m_event_list_time_limit = null; 
	
	private GameObject m_contents										= null;
	
	/// <summary>
	/// Snapshot of the colliders disabled by SetSceneContentsActive(false), kept so the same ones
	/// can be re-enabled.
	/// </summary>
	private Collider[] m_off_colliders									= null;

	/// <summary>
	/// Handed to the stage item creator each time its stage data is replaced.
	/// </summary>
	private List<int> m_new_stage_id_list								= null;

	private Dictionary<int, List<int>> m_new_drop_items					= null;

	private GameObject m_special_scenario_prefab						= null;

	/// <summary>
	/// Single bonus scenario instance, created on first need by CreateSpecialObject and reused for
	/// every area.
	/// </summary>
	private GameObject m_special_object = null;

	/// <summary>
	/// Passed to aeLayerManager to switch the UI camera off during list transitions.
	/// </summary>
	private long m_handle_id;

	public AppUIStageSelectHelper(long handle_id)
	{
		// The handle is stored before Initialize runs, so the helper is fully set up as soon as it
		// is constructed.
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		m_handle_id = handle_id;
		Initialize();
	}

	/*
	 * 初期化
	 */
	public override void Initialize()
	{
		base.Initialize();

		// The Contents item table must list its objects in eContentsID order, because every later
		// lookup indexes the arrays by those enum values.
		m_contents = FindUnderPanelObject(CONTENTS_OBJECT_NAME);

		AppItemTableComponent contents_list = aeGameObject.GetComponent<AppItemTableComponent>(m_contents);

		m_contents_object = new GameObject[contents_list.OBJECT_LIST.Length];
		m_contents_table_view = new aeUITableViewComponent[contents_list.OBJECT_LIST.Length];

		for (int type = 0; type < contents_list.OBJECT_LIST.Length; type++)
		{
			m_contents_object[type] = contents_list.OBJECT_LIST[type].OBJECT;
			m_contents_table_view[type] = m_contents_object[type].GetComponentInChildren<aeUITableViewComponent>();
		}

		m_change_button = aeGameObject.GetComponent<aeUIButtonComponent>(m_contents_object[(int)eContentsID.ChangeButton]);
		m_change_button.RegistrButtonActionEvent(OnShowStageChange);
		m_change_button_text_sprite = new UISprite[] {
			aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(m_contents_object[(int)eContentsID.ChangeButton],"Tex")),
			aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(m_contents_object[(int)eContentsID.ChangeButton],"Tex_On"))
		};

		// The back button is found under the change button's grandparent. Its parent holds the
		// animation that hides and shows it together with the chapter list.
		GameObject backtostartbutton = aeGameObject.GetObjectChild(m_contents_object[(int)eContentsID.ChangeButton].transform.parent.parent.gameObject, BACK_BUTTON_OBJECT_NAME);
		m_button_off_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(backtostartbutton.transform.parent.gameObject);

		// Objects for both stage types are looked up here, so switching types later needs no
		// further setup.
		InitializeChapterObject(m_contents_object[(int)eContentsID.ChapterList],AppStageSelectScene.eStageType.NormalStage);
		InitializeChapterObject(m_contents_object[(int)eContentsID.EventList],AppStageSelectScene.eStageType.EventStage);

		InitializeStageObject(m_contents_object[(int)eContentsID.StageList],AppStageSelectScene.eStageType.NormalStage);
		InitializeStageObject(m_contents_object[(int)eContentsID.EventStageList],AppStageSelectScene.eStageType.EventStage);

		m_special_scenario_prefab = aeResource.Load<GameObject>(SPECIAL_SENARIO_BUTTON_PREFAB_NAME);

		// The button component sits on the first child, and pressing it only disables its own
		// collider.
		aeUIButtonComponent back_button = aeGameObject.GetComponent<aeUIButtonComponent>(backtostartbutton.transform.GetChild(0).gameObject);
		back_button.RegistrButtonActionEvent(OnChapterListBackButton);
	}
	/*
	 * 初期化
	 * type = ステージ or イベントステージ
	 */
	private void InitializeChapterObject(GameObject chapter, AppStageSelectScene.eStageType type)
	{
		// The object is active only while its components are fetched, then returns to its previous
		// active state.
		bool setured = chapter.activeSelf;
		chapter.SetActive(true);
		
		m_chapter_active_animation[(int)type] = aeGameObject.GetComponent<aeUIAnimationComponent>(chapter);
		// The creator is taken from the table view matching the stage type, not from the chapter
		// object itself.
		m_chapter_select_creator[(int)type] = aeGameObject.GetComponent<AppChapterSelectItemCreator>(m_contents_table_view[(type == AppStageSelectScene.eStageType.NormalStage ? (int)eContentsID.ChapterList : (int)eContentsID.EventList)].gameObject);
		
		chapter.SetActive(setured);
	}
	/*
	 * 初期化
	 * type = ステージ or イベントステージ
	 */
	private void InitializeStageObject(GameObject stage, AppStageSelectScene.eStageType type)
	{
		bool setured = stage.activeSelf;
		stage.SetActive(true);
		
		m_stage_active_animation[(int)type] = aeGameObject.GetComponent<aeUIAnimationComponent>(stage);
		m_stage_select_creator[(int)type] = aeGameObject.GetComponent<AppStageSelectItemCreator>(m_contents_table_view[(type == AppStageSelectScene.eStageType.NormalStage ? (int)eContentsID.StageList : (int)eContentsID.EventStageList)].gameObject);
		
		stage.SetActive(setured);
		
		// Each stage list has its own back button, wired to return to the chapter list.
		GameObject back_startbutton_master = aeGameObject.GetObjectChild(stage, BACK_BUTTON_OBJECT_NAME);
		
		aeUIButtonComponent back_button = aeGameObject.GetComponent<aeUIButtonComponent>(back_startbutton_master.transform.GetChild(0).gameObject);
		back_button.RegistrButtonActionEvent(OnStageListBackButton);
		
		GameObject chapter_title = aeGameObject.GetObjectChild(stage, TITLE_OBJECT_NAME);
		
		m_chapter_title_label[(int)type] = aeGameObject.GetComponent<UILabel>(chapter_title);
		
		// The chapter information panel is attached under the stage list at a fixed position. It
		// stays hidden until SetStageListCoroutine decides whether to show it.
		m_chapter_infomation[(int)type] = aeResource.Load<GameObject>(CHAPTER_INFOMATION_PREFAB_NAME, true);

		aeGameObject.AddChild(stage, m_chapter_infomation[(int)type]);

		Transform trans = m_chapter_infomation[(int)type].transform;
		trans.localScale				= Vector3.one;
		trans.localPosition				= CHAPTER_INFOMATION_POSITION;

		m_chapter_infomation[(int)type].SetActive(false);
	}

	private void OnStageListBackButton(aeUIButtonComponent button)
	{
		// While DontInputMenu is on, footer buttons stay disabled until the stage list finishes
		// hiding and the chapter list is shown again.
		if (m_flag.IsOn((int)eFlag.DontInputMenu))
		{
			AppFooterUI.GetInstance().SetButtonActive(false);
		}

		// アニメーションを逆再生
		m_stage_active_animation[(int)m_show_stage_type].SetActiveAnimation(false, delegate(aeUIAnimationComponent anim)
		{
			m_chapter_active_animation[(int)m_show_stage_type].SetActive(true);
			SetChapterList();
			AppFooterUI.GetInstance().SetButtonActive(true);
		});
	}

	private void OnChapterListBackButton(aeUIButtonComponent button)
	{
		button.collider.enabled = false;
	}

	/*
	 * 目的のステージリストの初期状態
	 */
	public void InitializeStageList(int active_area)
	{
		// Only the current type's stage list is left active before it is filled. The chapter
		// lists, the other lists and the change button are all hidden.
		int stage_list_num = (int)(m_show_stage_type == AppStageSelectScene.eStageType.NormalStage ? eContentsID.StageList : eContentsID.EventStageList);
		
		for(int i = 0; i < m_contents_object.Length; i++)
		{
			m_contents_object[i].SetActive(stage_list_num == i);
		}
		
		SetStageList(active_area);
		
		m_contents_object[(int)eContentsID.EventList].SetActive(false);
		m_contents_object[(int)eContentsID.ChapterList].SetActive(false);

		// The back button group belongs to the chapter view, so it is hidden when starting
		// directly on a stage list.
		if (m_button_off_animation.gameObject.activeSelf)
		{
			m_button_off_animation.gameObject.SetActive(false);
		}
	}

	/*
	 * 目的のチャプターリストの初期状態
	 */
	public void InitializeChapterList()
	{
		// Only the current type's chapter list is left active; SetChapterList turns the change
		// button back on.
		int chapter_list_num = (int)(m_show_stage_type == AppStageSelectScene.eStageType.NormalStage ? eContentsID.ChapterList : eContentsID.EventList);
		
		for(int i = 0; i < m_contents_object.Length; i++)
		{
			m_contents_object[i].SetActive(chapter_list_num == i);
		}
		
		SetChapterList();
	}

	/*
	 * ステージリストの情報を設定
	 */
	public void SetStageList(int active_chapter)
	{
		// ClearAnimationPlaying stays on until the creator's clear animation finishes, and
		// IsClearAnimationEnded reports that.
		m_flag.On((int)eFlag.ClearAnimationPlaying);
		aeCoroutine.Execution(SetStageListCoroutine(active_chapter));
	}

	private System.Collections.IEnumerator SetStageListCoroutine(int active_chapter)
	{
		// active_chapter is an area ID. It must also be a key of m_chapter_and_stage_list, or the
		// dictionary lookups below throw.
		AppMasterArea area_data = AppAreaDataHelper.GetInstance().GetAreaDataFromID(active_chapter);

		// A nonzero bonus ADV ID means the area shows a bonus scenario object above its stages.
		bool special_active = (area_data.GetBonusAdvId() == 0) ? false : true;

		int stage_tableview_index = (int)(m_show_stage_type == AppStageSelectScene.eStageType.NormalStage ? eContentsID.StageList : eContentsID.EventStageList);
		
		int top_difference = special_active ? UPPER_DIFF_SPECIAL_SCENARIO : UPPER_DIFF_NO_SPECIAL_SCENARIO;

		UILabel label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(m_chapter_infomation[(int)m_show_stage_type],"Label"));
		string bonus = AppAreaBonusHelper.GetAreaBonusText(active_chapter);

		// Normal areas show the panel only when there is bonus text, while weekly and normal
		// events always show a countdown. Any other type leaves the panel state and the margin
		// unchanged. For example, a normal area with bonus text and no bonus scenario gives 140 +
		// 48 = 188.
		switch(area_data.GetEventType())
		{
		case AppEventType.eEventType.Normal:
			if(bonus != string.Empty)
			{
				m_chapter_infomation[(int)m_show_stage_type].SetActive(true);
				top_difference	+= CHAPTER_INFO_ACTIVE_DIFF;
				
				label.text 		= bonus;
			}
			else
			{
				m_chapter_infomation[(int)m_show_stage_type].SetActive(false);
			}
			break;
		case AppEventType.eEventType.WeeklyEvent:
			m_chapter_infomation[(int)m_show_stage_type].SetActive(true);
			// Weekly events count down to an end date derived from the week type. The stored
			// time-limit callback is passed along for when the countdown ends.
			AppUITimeLimitLabelComponent week = AppUITimeLimitLabelComponent.StartTimeLimitCountDown( label.gameObject, AppEventType.GetWeeklyEventEndDateFromToday(area_data.GetWeekType()), m_event_list_time_limit );
			week.SetCountDownEndStr("残り時間　あと");
			top_difference	+= CHAPTER_INFO_ACTIVE_DIFF;
			break;
		case AppEventType.eEventType.NormalEvent:
			m_chapter_infomation[(int)m_show_stage_type].SetActive(true);
			AppUITimeLimitLabelComponent n_event = AppUITimeLimitLabelComponent.StartTimeLimitCountDown( label.gameObject, area_data.GetEndDate(), m_event_list_time_limit );
			n_event.SetCountDownEndStr("残り時間　あと");
			top_difference	+= CHAPTER_INFO_ACTIVE_DIFF;
			break;
		}
		m_contents_table_view[stage_tableview_index].TOP_DIFFERENCE = top_difference;
		
		m_contents_object[(int)eContentsID.ChangeButton].SetActive(false);
		// The list is reset to the origin and made active only while its data and title are
		// filled, then deactivated before the show animation.
		m_contents_object[stage_tableview_index].transform.localPosition = Vector3.zero;
		m_contents_object[stage_tableview_index].SetActive(true);
		m_stage_active_animation[(int)m_show_stage_type].SetActive(true);

		SetStageListOnTableView(m_chapter_and_stage_list[active_chapter]);
		
		m_chapter_title_label[(int)m_show_stage_type].text = AppAreaDataHelper.GetInstance().GetAreaNameFromID(active_chapter);

		m_contents_object[stage_tableview_index].SetActive(false);
		// Waits one coroutine step. The show animation then always starts from x = 100000,
		// wherever the list was left.
		yield return 1;
		m_stage_active_animation[(int)m_show_stage_type].GetTransform().localPosition = new Vector3(100000f, 0f, 0f);
		// When the show animation ends, the creator plays its clear animation, which turns
		// ClearAnimationPlaying off, and the panel is refreshed.
		m_stage_active_animation[(int)m_show_stage_type].SetActiveAnimation(true, delegate(aeUIAnimationComponent anim)
		{
			m_stage_select_creator[(int)m_show_stage_type].StartClearAnimation(()=>
			{
				m_flag.Off((int)eFlag.ClearAnimationPlaying);
			});
			m_contents_table_view[stage_tableview_index].panel.Refresh();
		});

		// The bonus object is placed after the list is filled, because its position comes from the
		// creator's top item.
		if (special_active)
		{
			CreateSpecialObject(stage_tableview_index, active_chapter, area_data);
		}
		
		// The first call only sets DontInputMenu; later calls turn the footer buttons back on.
		if (m_flag.IsOn((int)eFlag.DontInputMenu))
		{
			AppFooterUI.GetInstance().SetButtonActive(true);
		}
		else
		{
			m_flag.On((int)eFlag.DontInputMenu);
		}
	}

	private void CreateSpecialObject(int stage_tableview_index, int active_chapter, AppMasterArea area_data)
	{
		AppItemTableComponent special;
		aeUIButtonComponent start_button;
		
		// The first call copies the prefab and registers the start handler. Later calls reuse that
		// object, so the handler is registered only once.
		if (m_special_object == null)
		{
			m_special_object = aeGameObject.Copy<GameObject>(m_special_scenario_prefab);
			special = aeGameObject.GetComponent<AppItemTableComponent>(m_special_object);
			m_special_object.name = SPECIAL_SENARIO_OBJECT_NAME;
			start_button = aeGameObject.GetComponent<aeUIButtonComponent>(special.GetObjectFromKey(eSpecialSenarioObjectID.StartButton.ToString()));
			start_button.RegistrButtonActionEvent(OnSpecialStageSelect);
		}
		else
		{
			special = aeGameObject.GetComponent<AppItemTableComponent>(m_special_object);
			start_button = aeGameObject.GetComponent<aeUIButtonComponent>(special.GetObjectFromKey(eSpecialSenarioObjectID.StartButton.ToString()));
		}
		GameObject scroll_object = aeGameObject.GetObjectChild(m_contents_table_view[stage_tableview_index].gameObject, "__aeScrollObject");
		
		Transform special_object_transform = m_special_object.transform;
		
		// The object is reparented only when it is not already under this table view's scroll
		// object, so moving between the normal and event lists carries it across and repositions
		// it.
		if (scroll_object.transform != special_object_transform.parent)
		{
			Vector3 top_contents_position = m_stage_select_creator[(int)m_show_stage_type].GetTopContentsPosition();
			top_contents_position += SPECIAL_SENARIO_OBJECT_POSITION;

			aeGameObject.AddChild(scroll_object, m_special_object);
			special_object_transform.localPosition = top_contents_position;
			special_object_transform.localScale = Vector3.one;
		}
		
		UISprite start_icon = aeGameObject.GetComponent<UISprite>(special.GetObjectFromKey(eSpecialSenarioObjectID.StartIcon.ToString()).transform.GetChild(0).gameObject);
		UILabel title = aeGameObject.GetComponent<UILabel>(special.GetObjectFromKey(eSpecialSenarioObjectID.StageTitle.ToString()));
		GameObject button_black = special.GetObjectFromKey(eSpecialSenarioObjectID.ButtonBlack.ToString());
		
		// The bonus is unlocked only when every stage of the area is Complete, and the button ID
		// then carries the bonus ADV ID read by OnSpecialStageSelect. Otherwise the button is
		// disabled and the black overlay shown.
		if (IsSpecialSenarioActive(m_chapter_and_stage_list[active_chapter]))
		{
			start_button.SetButtonEnabled(true);
			start_button.SetID(area_data.GetBonusAdvId());
			title.text = area_data.GetBonusAdvTitle();
			start_icon.spriteName = SPECIAL_SENARIO_START_BUTTON_SPRITE;
			button_black.SetActive(false);
		}
		else
		{
			start_button.SetButtonEnabled(false);
			title.text = SPECIAL_SENARIO_NONACTIVE_MESSAGE;
			start_icon.spriteName = "StartIcon_2";
			button_black.SetActive(true);
		}
	}
	/*
	 * ステージの情報を渡す
	 */
	public void SetStageListOnTableView(AppMasterStage[] stage_list)
	{
		// Arrays compare by reference, so the refill is skipped only when the creator already
		// holds this exact array instance, such as when the same area is reopened.
		AppMasterStage[] stage_select_stage_list = m_stage_select_creator[(int)m_show_stage_type].GetStageData();
		
		// 同じエリア情報ならスキップ
		if (stage_select_stage_list != null && stage_list.Equals(stage_select_stage_list)) {
			return;
		}

		// The new-stage list, drop items, callback and type are pushed again on every refill, then
		// the creator rebuilds the table.
		m_stage_select_creator[(int)m_show_stage_type].SetStageData(stage_list);
		m_stage_select_creator[(int)m_show_stage_type].SetNewOpenStageList(m_new_stage_id_list);
		m_stage_select_creator[(int)m_show_stage_type].SetNewDropItems(m_new_drop_items);
		m_stage_select_creator[(int)m_show_stage_type].SetStageSelectCallBack(OnStageSelect);
		m_stage_select_creator[(int)m_show_stage_type].SetStageType(m_show_stage_type);
		m_stage_select_creator[(int)m_show_stage_type].SetStageListOnTableView();
	}
	
	private bool IsSpecialSenarioActive(AppMasterStage[] stage_list)
	{
		// Returns false at the first stage that is not Complete; an empty list gives true.
		for(int i = 0; i < stage_list.Length; i++)
		{
			AppMasterStageProgress.eStageClearStatus clear_status = AppStageProgressHelper.GetClearStatus(stage_list[i].GetAreaId(), stage_list[i].GetId());

			if (clear_status != AppMasterStageProgress.eStageClearStatus.Complete) {
				return false;
			}
		}
		return true;
	}

	private void OnStageSelect(aeUIButtonComponent button, int select)
	{
		// Selection is forwarded only if the owner registered a callback through SetOnStageSelect.
		if (m_on_stage_select != null)
		{
			m_on_stage_select(button,select);
		}
	}
	
	private void OnSpecialStageSelect(aeUIButtonComponent button)
	{
		// The button ID, set in CreateSpecialObject to the bonus ADV ID, is stored as both the ADV
		// ID and the special scenario ID.
		AppStageSelectHelper helper = AppStageSelectHelper.GetInstance();
		helper.SetNextSceneName("UI_StageSelectScene");
		helper.SetADVID(button.GetID());
		helper.SetSpecialSenarioID(button.GetID());
	}

	private void OnShowStageChange(aeUIButtonComponent button)
	{
		// The UI camera stays off while the chapter list hides, and comes back before the owner is
		// told to switch stage type. The back button group hides at the same time.
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		m_chapter_active_animation[(int)m_show_stage_type].SetActiveAnimation(false, delegate(aeUIAnimationComponent anim)
		{
			aeLayerManager.SetUICameraActive(m_handle_id, true);

			if (m_on_show_stage_type_change != null)
			{
				m_on_show_stage_type_change();
			}
		});
		m_button_off_animation.SetActiveAnimation(false,null);
	}

	/*
	 * 表示するステージのチャプターリストを設定
	 */
	public void SetChapterList()
	{
		// show_type is true for normal stages and picks which one-time flag guards list creation.
		bool show_type = m_show_stage_type == AppStageSelectScene.eStageType.NormalStage;
		int index = show_type ? (int)eFlag.ChapterInitialized : (int)eFlag.EventListInitialized;

		m_contents_object[(int)eContentsID.ChangeButton].SetActive(true);
		
		// Each type's chapter list is built only once; later calls just replay the show
		// animations.
		if (m_flag.IsOn(index) == false)
		{
			m_flag.On(index);

			Dictionary<int,AppMasterStage[]>.KeyCollection key_list = m_chapter_and_stage_list.Keys;
			int[] chapter_list = new int[key_list.Count];
			key_list.CopyTo(chapter_list,0);
			
			// Keeps only open areas and sorts their IDs in descending order, so open keys 1, 3, 2
			// become 3, 2, 1.
			chapter_list = Array.FindAll(chapter_list, AppStageProgressHelper.IsAreaOpen);
			Array.Sort<int>(chapter_list, SortChapter);

			if (!show_type)
			{
				m_chapter_select_creator[(int)eContentsID.ChapterList].SetOnTimeLimit(m_event_list_time_limit);
			}
			
			m_chapter_select_creator[(int)m_show_stage_type].SetStageType(m_show_stage_type);
			m_chapter_select_creator[(int)m_show_stage_type].Create(OnAreaSelect, chapter_list, m_chapter_and_stage_list);
			
			// Both animations start from x = 100000, but the chapter list is moved there only on
			// its first build.
			m_chapter_active_animation[(int)m_show_stage_type].GetTransform().localPosition = new Vector3(100000f,0f,0f);
		}
		
		m_button_off_animation.GetTransform().localPosition = new Vector3(100000f,0f,0f);
		m_button_off_animation.SetActiveAnimation(true, null);
		m_chapter_active_animation[(int)m_show_stage_type].SetActiveAnimation(true, null);
		// The change button labels the other type. The normal view uses the selected state and
		// sprites ChapBtn_Event_0 and ChapBtn_Event_1. The event view uses ChapBtn_Story_0 and
		// ChapBtn_Story_1.
		m_change_button.SetButtonSelect(show_type);

		string text = !show_type ? "Story" : "Event"; 
		for (int i = 0; i < m_change_button_text_sprite.Length; i++)
		{
			m_change_button_text_sprite[i].spriteName = BUTTON_TEXT_FRONT_NAME + text + "_" + i;
			m_change_button_text_sprite[i].MakePixelPerfect();
		}
	}

	private void OnAreaSelect(aeUIButtonComponent button, int id)
	{
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		// The chosen area is stored as the active chapter, and the UI camera stays off until the
		// chapter list has hidden.
		AppAreaDataHelper.GetInstance().SetActiveChapterID(id);
		
		// エリアクリック時にはアニメーションを切り替える
		button.animation.Stop();
		button.transform.localScale = Vector3.one;
		
		m_chapter_active_animation[(int)m_show_stage_type].SetActiveAnimation(false, delegate(aeUIAnimationComponent anim)
		{
			aeLayerManager.SetUICameraActive(m_handle_id, true);
			SetStageList(id);
		});
		m_button_off_animation.SetActiveAnimation(false, null);
	}

	public void SetChapterAndStageList(Dictionary<int,AppMasterStage[]> chapter_and_stage_list)
	{
		// This must be set before SetChapterList or SetStageList, which read its keys and stage
		// arrays.
		m_chapter_and_stage_list = chapter_and_stage_list;
	}

	public void SetShowStageType(AppStageSelectScene.eStageType show_stage_type)
	{
		m_show_stage_type = show_stage_type;
	}

	public void SetOnShowStageTypeChange(AppStageSelectScene.OnShowStageTypeChangeDelegate on_show_stage_type_change)
	{
		m_on_show_stage_type_change = on_show_stage_type_change;		
	}

	public void SetOnStageSelect(AppStageSelectScene.OnStageSelectDelegate on_stage_select)
	{
		m_on_stage_select = on_stage_select;
	}

	public void SetOnTimeLimit(AppUITimeLimitLabelComponent.OnTimeLimitEndDelegate event_list_time_limit)
	{
		// Passed to the countdowns started in SetStageListCoroutine and to a chapter creator in
		// SetChapterList.
		m_event_list_time_limit = event_list_time_limit;
	}

	public override void Release()
	{
		base.Release();
		
		// With m_flag and the component arrays nulled, any later call into the list methods
		// throws, so the helper is done after Release.
		m_chapter_active_animation = null;
		m_stage_active_animation = null;
		m_contents_table_view = null;
		m_stage_select_creator = null;
		m_chapter_select_creator = null;
		m_chapter_title_label = null;
		m_flag = null;
		m_on_show_stage_type_change = null;
		m_change_button = null;
		m_button_off_animation = null;
		m_event_list_time_limit = null;
		m_contents = null;
		m_off_colliders = null;
		m_special_object = null;
		m_special_scenario_prefab =  null;
		m_new_drop_items = null;
		m_new_stage_id_list = null;
		m_chapter_infomation = null;
	}

	public override void SetSceneContentsActive(bool active)
	{
		base.SetSceneContentsActive(active);
		
		// Deactivation snapshots every collider under Contents and disables them, and reactivation
		// re-enables only that snapshot. Reactivating without a prior deactivation changes
		// nothing.
		if (active)
		{
			if(m_off_colliders != null)
			{
				for(int i = 0; i < m_off_colliders.Length; i++)
				{
					m_off_colliders[i].enabled = active;
				}
			}
		}
		else
		{
			m_off_colliders = m_contents.GetComponentsInChildren<Collider>();
			for(int i = 0; i < m_off_colliders.Length; i++)
			{
				m_off_colliders[i].enabled = active;
			}
		}
	}

	private int SortChapter(int a, int b)
	{
		// Sorts IDs in descending order: a positive result when b is larger puts b first.
		return b - a;
	}

	public void StartAreaOpenAnimation(int area_id)
	{
		// AreaOpenAnimationPlaying stays on until the stage list finishes hiding, then the chapter
		// view is shown and refreshed.
		m_flag.On((int)eFlag.AreaOpenAnimationPlaying);
		m_stage_active_animation[(int)m_show_stage_type].SetActiveAnimation(false, delegate(aeUIAnimationComponent anim_chapter)
		{
			m_flag.Off((int)eFlag.AreaOpenAnimationPlaying);
			m_chapter_active_animation[(int)m_show_stage_type].SetActive(true);
			SetChapterList();
		});
	}

	public bool IsClearAnimationEnded()
	{
		return !m_flag.IsOn((int)eFlag.ClearAnimationPlaying);
	}

	public bool IsAreaOpenAnimationEnded()
	{
		return !m_flag.IsOn((int)eFlag.AreaOpenAnimationPlaying);
	}

	public void SetNewStageList(List<int> new_stage_id)
	{
		m_new_stage_id_list = new_stage_id;
	}

	public void SetNewDropItemList(Dictionary<int, List<int>> new_drop_items)
	{
		m_new_drop_items = new_drop_items;
	}

	public void StartInsertAnimation(AppStageSelectItemCreator.OnInsertAnimationEnd on_insert_end)
	{
		// Delegates to the stage creator for the current type.
		m_stage_select_creator[(int)m_show_stage_type].StartInsertAnimation(on_insert_end);
	}
}

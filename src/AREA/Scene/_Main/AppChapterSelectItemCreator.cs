/*
 * Supplies the rows of a chapter-select table view. Create stores the area ids, the map from area
 * id to stages and the selection callback, then initializes the table view with this object as its
 * data source. For each row, GetTableItemObject copies LIST_PREFAB and fills it in: labels,
 * progress marker, area bonus, one banner per stage, and an event countdown. SetStageType only
 * takes effect if called before Create, because Create reads it once to choose the base sprite
 * name. When a countdown ends, OnTimeLimited greys out and disables that row, then forwards to the
 * callback set by SetOnTimeLimit.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppChapterSelectItemCreator : aeMonoBehaviourBase, aeTableViewDataInterface
{
	/// <summary>
	/// オブジェクトのキー
	/// </summary>
	private enum eObjectID
	{
		/// <summary>
		/// Each member's ToString() is the key looked up in the row prefab's item table, so
		/// renaming a member breaks that lookup.
		/// </summary>
		ChapterNumber,
		ChapterTitle,
		TimeLimit,
		ChapterStatus,
		StageInfomation,
		Base,
		Area_Bonus,
		Button,
	}
	public GameObject LIST_PREFAB;

	public delegate void OnChapterSelectDelegate(aeUIButtonComponent button, int id);
	private OnChapterSelectDelegate m_on_select;

	/// <summary>
	/// Area ids in row order: row i shows m_id_list[i], and each id must also be a key of
	/// m_chapter_and_stage_list.
	/// </summary>
	private int[] m_id_list;

	private Vector2 m_contents_size;
	private aeUITableViewComponent m_table_view;
	/// <summary>
	/// Each stage array must be non-empty, because a row reads its last element and fills
	/// stage_objs[0].
	/// </summary>
	private Dictionary<int, AppMasterStage[]> m_chapter_and_stage_list;
	private AppStageSelectScene.eStageType m_show_stage_type;
	private string m_base_name;
	private AppUITimeLimitLabelComponent.OnTimeLimitEndDelegate m_on_time_limit;

	private void Initialize()
	{
		m_table_view = aeGameObject.GetComponent<aeUITableViewComponent>(this.gameObject);
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_table_view.transform, LIST_PREFAB.transform, true);
		// extents is half the bounds size, so extents*4 is twice the full size, then divided by
		// screen height; extents (100, 50) at height 800 gives (0.5, 0.25).
		m_contents_size = bounds.extents * 4 / aeViewPort.GetScreenHeight();
		// Runs last, so m_contents_size is already set when the table view receives this data
		// source.
		m_table_view.Initialize(this);
	}

	public void Create(OnChapterSelectDelegate on_select, int[] id_list, Dictionary<int, AppMasterStage[]> chapter_and_stage_list)
	{
		m_chapter_and_stage_list = chapter_and_stage_list;
		m_on_select = on_select;
		m_id_list = id_list;
		m_base_name = (m_show_stage_type == AppStageSelectScene.eStageType.NormalStage) ? "ChapterListBase_Normal" : "ChapterListBase_Event";
		Initialize();
	}

	/// <summary>
	/// テーブルにアイテムを設定するのに必要なオブジェクトを返す
	/// </summary>
	/// <param name="index"></param>
	/// <param name="table_view"></param>
	/// <returns></returns>
	public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view) {
		// ロード済みPrefabから生成
		GameObject chapter = aeGameObject.Copy<GameObject>(LIST_PREFAB);

		// (0-3)データは大元からもってくる.
		AppMasterArea master = AppAreaDataHelper.GetInstance().GetAreaDataFromID(m_id_list[index]);
		// The enum name of this progress is matched against the status table's KEY strings below.
		AppStageProgressHelper.eChapterProgress progress = AppStageProgressHelper.GetChapterProgress(m_id_list[index]);
		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(chapter);

		// 0- chapterNumber（エリアのnote部分添数字）
		UILabel chapter_number_label = aeGameObject.GetComponent<UILabel>(item_table.GetObjectFromKey(eObjectID.ChapterNumber.ToString()));
		chapter_number_label.text = master.GetNote();

		// 1 - title chapterタイトル
		UILabel label = aeGameObject.GetComponent<UILabel>(item_table.GetObjectFromKey(eObjectID.ChapterTitle.ToString()));
		label.text = master.GetName();

		AppItemTableComponent.TableObjectData object_table;
		UISprite sprite;

		// 7 - ぼたん
		aeUIButtonComponent button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eObjectID.Button.ToString()));
		// The delegate captures index and reads m_on_select and m_id_list only when clicked, so it
		// reports this row's area id through whatever callback is current at that moment.
		button.RegistrButtonActionEvent(
			delegate(aeUIButtonComponent btn) {
				if (m_on_select != null) {
					m_on_select(btn, m_id_list[index]);
				}
			}
		);


		// 3 - ステータス０=NEW-1=成功2= プレイ済み
		GameObject chapter_status = item_table.GetObjectFromKey(eObjectID.ChapterStatus.ToString());
		AppItemTableComponent chapter_status_item_table = aeGameObject.GetComponent<AppItemTableComponent>(chapter_status);
		string name = progress.ToString();

		// NEW!、全クリア、プレイ済み
		// ※条件分岐すべてをここでやっています。
		for (int key_index = 0; key_index < chapter_status_item_table.OBJECT_LIST.Length; key_index++)
		{
			object_table = chapter_status_item_table.OBJECT_LIST[key_index];
			// Only children whose KEY equals the progress name stay active; if no key matches,
			// every marker is hidden.
			object_table.OBJECT.SetActive(name == object_table.KEY);
		}

		// エリアボーナス
		string area_bonus_text = AppAreaBonusHelper.GetAreaBonusText(master.GetId());
		// The bonus label is switched on only for non-empty text; otherwise it keeps its state
		// from the prefab.
		if (area_bonus_text.Length > 0)
		{
			// 6 - エリアボーナステキスト
			UILabel area_bonus = aeGameObject.GetComponent<UILabel>(item_table.GetObjectFromKey(eObjectID.Area_Bonus.ToString()));
			area_bonus.text = area_bonus_text;
			area_bonus.gameObject.SetActive(true);
		}
		// ステージのバナー情報処理
		AppMasterStage[] stages = m_chapter_and_stage_list[m_id_list[index]];

		GameObject stage_info = item_table.GetObjectFromKey(eObjectID.StageInfomation.ToString());
		GameObject[] stage_objs = new GameObject[stages.Length];
		stage_objs[0] = stage_info;
		AppItemTableComponent stage_item_table = aeGameObject.GetComponent<AppItemTableComponent>(stage_info);
		// Banner 0 shows the last stage, and copy i shows stages[Length-1-i]; with 3 stages,
		// banners 0, 1 and 2 show stages 2, 1 and 0.
		AppMasterStageProgress.eStageClearStatus stage_status = AppStageProgressHelper.GetClearStatus(stages[stages.Length - 1].GetAreaId(), stages[stages.Length-1].GetId());
		// None shows only the first entry of the banner table, Lock hides the whole banner, and
		// any other status is matched by name against the KEYs.
		if (stage_status == AppMasterStageProgress.eStageClearStatus.None) {
			stage_item_table.OBJECT_LIST[0].OBJECT.SetActive(true);
			for (int key_index=1; key_index < stage_item_table.OBJECT_LIST.Length; key_index++) {
				stage_item_table.OBJECT_LIST[key_index].OBJECT.SetActive(false);
			}
		} else if(stage_status == AppMasterStageProgress.eStageClearStatus.Lock) {
			stage_info.SetActive(false);
		} else {
			for (int key_index=0; key_index < stage_item_table.OBJECT_LIST.Length; key_index++)
			{
				object_table = stage_item_table.OBJECT_LIST[key_index];
				object_table.OBJECT.SetActive(stage_status.ToString() == object_table.KEY);
			}	
		}
		if (stage_objs.Length > 1) {
			Transform center_trans = stage_info.transform;
			// The width is measured once from the prefab's own banner and reused for every copy.
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(center_trans.parent, center_trans);
			Vector3 pos = center_trans.localPosition;
			Transform parent = center_trans.parent;
			for (int i=1; i < stage_objs.Length; i++) {
				stage_objs[i] = aeGameObject.Copy<GameObject>(stage_info);
				Transform tron = stage_objs[i].transform;
				tron.parent = parent;
				tron.localScale= Vector3.one;

				stage_item_table = aeGameObject.GetComponent<AppItemTableComponent>(stage_objs[i]);
				stage_status = AppStageProgressHelper.GetClearStatus(stages[stages.Length- 1 - i].GetAreaId(), stages[stages.Length- 1 - i].GetId());
				if (stage_status == AppMasterStageProgress.eStageClearStatus.None) {
					stage_item_table.OBJECT_LIST[0].OBJECT.SetActive(true);
					for (int key_index=1; key_index < stage_item_table.OBJECT_LIST.Length; key_index++) {
						stage_item_table.OBJECT_LIST[key_index].OBJECT.SetActive(false);
					}
				} else if(stage_status == AppMasterStageProgress.eStageClearStatus.Lock) {
					stage_objs[i].SetActive(false);
				} else {
					for (int key_index=0; key_index < stage_item_table.OBJECT_LIST.Length; key_index++)
					{
						object_table = stage_item_table.OBJECT_LIST[key_index];
						object_table.OBJECT.SetActive(stage_status.ToString() == object_table.KEY);
					}
				}
				// pos accumulates, so each copy sits one more width to the left: with width 60 and
				// the original at x=0, copies land at -60 and -120.
				pos.x -= bounds.size.x;
				tron.localPosition = pos;
			}
		}
		sprite = aeGameObject.GetComponent<UISprite>(item_table.GetObjectFromKey(eObjectID.Base.ToString()));
		sprite.spriteName = m_base_name;
		// Normal leaves the timer untouched. WeeklyEvent counts down to an end date derived from
		// the week type, and NormalEvent to the master end date. Both end in OnTimeLimited with
		// this row's objects.
		switch (master.GetEventType()) {
		case AppEventType.eEventType.Normal:
			break;
		case AppEventType.eEventType.WeeklyEvent:
			GameObject time_limit = item_table.GetObjectFromKey(eObjectID.TimeLimit.ToString());
			time_limit.SetActive(true);
			AppUITimeLimitLabelComponent.StartTimeLimitCountDown(time_limit, AppEventType.GetWeeklyEventEndDateFromToday(master.GetWeekType()),
				delegate(AppUITimeLimitLabelComponent time_limit_script) { 
					OnTimeLimited(chapter, time_limit_script, button.collider, sprite);
				}
			);
			break;
		case AppEventType.eEventType.NormalEvent:
			time_limit = item_table.GetObjectFromKey(eObjectID.TimeLimit.ToString());
			time_limit.SetActive(true);
			AppUITimeLimitLabelComponent.StartTimeLimitCountDown(time_limit, master.GetEndDate(),
				delegate(AppUITimeLimitLabelComponent time_limit_script) { 
					OnTimeLimited(chapter, time_limit_script, button.collider, sprite);
				}
			);
			break;
		}
		
		return chapter;
	}

	/// <summary>
	/// 時間制限イベント終了.
	/// </summary>
	/// <param name="time_limit"></param>
	private void OnTimeLimited(GameObject chapter, AppUITimeLimitLabelComponent time_limit, Collider button_collider, UISprite sprite) {
		// Disabling the collider stops further clicks on this row.
		button_collider.enabled = false;

		sprite.color = new Color(0.5f, 0.5f, 0.5f);
		// Without includeInactive, labels under inactive children are not dimmed.
		UILabel[] labels = chapter.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < labels.Length; ++i) {
			labels[i].alpha = 0.5f;
		}

		// Forwarded only if SetOnTimeLimit supplied a handler.
		if (m_on_time_limit != null) {
			m_on_time_limit(time_limit);
		}
	}

	/// <summary>
	/// テーブルアイテム用の大きさを返す
	/// </summary>
	/// <param name="index"></param>
	/// <param name="table_view"></param>
	/// <returns></returns>
	public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view) {
		// Every row gets the same size, whatever its index.
		return m_contents_size;
	}

	/// <summary>
	/// テーブルアイテムの数を返す
	/// </summary>
	/// <param name="table_view"></param>
	/// <returns></returns>
	public int GetTableItemCount(aeUITableViewComponent table_view) {
		// Throws if called before Create has set m_id_list.
		return m_id_list.Length;
	}

	public void SetStageType(AppStageSelectScene.eStageType show_stage_type) {
		m_show_stage_type = show_stage_type;
	}

	public void SetOnTimeLimit(AppUITimeLimitLabelComponent.OnTimeLimitEndDelegate on_time_limit) {
		m_on_time_limit = on_time_limit;
	}
}

/*
 * Runs the item-drop effects for a stage. The constructor loads a hidden prefab, and the load
 * phase finishes once icons for any card drops are loaded. InitializeSettings must run before
 * StartItemDropEffect, because it builds the per-slot arrays that the 1-based drop indexes point
 * into. Each drop copies the prefab at the drop point and gives it to an AppDropItemObject, which
 * flies it to the world point under its slot in a UI table. Execution advances these objects, and
 * when one finishes it shows that slot's item, hides its frame and destroys the copy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテムドロップ演出管理クラス。
/// </summary>
public class AppDropItemManager : aeObjectTask
{
	/// <summary>アイテムドロップオブジェクトのプレハブ名。 </summary>
	private const string DROP_ITEM_PREFAB_PATH = "2D/UI/Prefab/UIP_DropItem";

	/// <summary>参照するゲームオブジェクト。 </summary>
	private GameObject m_game_object = null;
	
	/// <summary>ドロップ演出するアイテムのオブジェクト。 </summary>
	private List<AppDropItemObject> m_drop_item_objects = null;

	/// <summary>ドロップ演出ごとのゲームオブジェクト。 </summary>
	private List<GameObject> m_drop_game_objects = null;

	/// <summary>ドロップしたアイテム。 </summary>
	private List<AppMasterDropItem> m_drop_items = null;

	/// <summary>ドロップアイテムのオブジェクト。 </summary>
	private GameObject[] m_item_objects = null;

	/// <summary>ドロップアイテムのフレームのオブジェクト。  </summary>
	private GameObject[] m_frame_objects = null;

	/// <summary>アイテム位置データ。 </summary>
	private Vector3[] m_drop_positions_screen = null;

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public AppDropItemManager()
	{
		// プレハブの読み込み。
		m_game_object = aeResource.Load<GameObject>(DROP_ITEM_PREFAB_PATH, true);
		// The template stays inactive, so only copies appear.
		m_game_object.SetActive(false);

		m_drop_item_objects = new List<AppDropItemObject>();
		m_drop_game_objects = new List<GameObject>();
		m_drop_items = new List<AppMasterDropItem>();
	}

	/// <summary>
	/// インスタンスに必要なデータをロードする。
	/// </summary>
	public override void LoadInitializeProcess()
	{
		base.LoadInitializeProcess();
		
		AppMasterStage.stDropItem[] drop_items = AppStageSelectHelper.GetInstance().GetActiveData().GetDropItems();
		
		List<int> card_resource_id_list = new List<int>();

		for (int i = 0; i < drop_items.Length; i++)
		{
			if (drop_items[i].ItemCategory == AppItemCategory.eItemCategoryID.Card)
			{
				card_resource_id_list.Add(AppDeckHelper.GetMasterCard(drop_items[i].ItemId).GetResourceID());
			}
		}
		
		// With no card drops, loading completes at once; otherwise LoadExecution polls the asset
		// manager.
		if (card_resource_id_list.Count == 0) {
			LoadCompleted();
		}
		else
		{
			AppCardAssetManager.GetInstance().StartLoadList(card_resource_id_list.ToArray(), new AppCardAssetManager.eCardSize[] { AppCardAssetManager.eCardSize.Icon });
		}
	}

	/// <summary>
	/// 実行。
	/// </summary>
	public override void LoadExecution()
	{
		base.LoadExecution();
		
		if (AppCardAssetManager.GetInstance().IsLoadEnd())
		{
			LoadCompleted();
		}
	}

	/// <summary>
	/// ドロップ演出するオブジェクトの取得と必要なデータを取得。
	/// </summary>
	public void InitializeSettings(aeUIObject drop_item)
	{
		// ドロップするオブジェクトの親オブジェクト。
		AppItemTableComponent parent = aeGameObject.GetComponent<AppItemTableComponent>(drop_item.GetGameObject());
		// The table's first child gives the base offset and holds the "Flame" container of frames.
		Transform child = parent.transform.GetChild(0);
		
		Vector3 base_position = child.localPosition;

		m_item_objects = new GameObject[parent.OBJECT_LIST.Length];
		m_frame_objects = new GameObject[parent.OBJECT_LIST.Length];
		m_drop_positions_screen = new Vector3[parent.OBJECT_LIST.Length];
		
		GameObject flame = aeGameObject.GetObjectChild(child.gameObject, "Flame");

		// ドロップオブジェクト。
		for (int i = 0; i < m_item_objects.Length; i++)
		{
			// Each slot stores a local position (base offset plus the item's offset), and its
			// frame is the child named by its 1-based number.
			m_item_objects[i] = parent.OBJECT_LIST[i].OBJECT;

			// Hidden until a drop lands in this slot.
			m_item_objects[i].SetActive(false);

			// 実はLocalPositionを保持しておく。
			m_drop_positions_screen[i] = base_position + m_item_objects[i].transform.localPosition;
			
			// フレーム。
			m_frame_objects[i] = aeGameObject.GetObjectChild(flame, (i + 1).ToString());
			
		}
	}

	/// <summary>
	/// アイテムドロップ演出の開始。
	/// </summary>
	/// <param name="camera"></param>
	/// <param name="drop_pos"></param>
	/// <param name="drop_rotation"></param>
	/// <param name="drop_item"></param>
	public void StartItemDropEffect(Camera camera, Vector3 drop_pos, Quaternion drop_rotation, AppMasterDropItem drop_item)
	{
		int drop_index = drop_item.GetDropIndex();
		
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_box);
		
		// 飛んでいるアイテムを追加。
		m_drop_items.Add(drop_item);

		// 1始まりなので−1する。
		Vector3 drop_position_screen;
		// Drop index 1 maps to element 0.
		drop_position_screen = m_drop_positions_screen[drop_index - 1];

		// 画面の座標をWorldに直して渡す。
		float pos_x = drop_position_screen.x + aeViewPort.GetScreenWidth() / 2f;
		float pos_y = drop_position_screen.y + aeViewPort.GetScreenHeight() / 2f;
		
		// Offsets from the centre become viewport fractions, e.g. x 0 on width 640 gives 320 / 640
		// = 0.5; z 28 is the distance from the camera in world units.
		Vector3 screen_position = new Vector3(pos_x / aeViewPort.GetScreenWidth(), pos_y / aeViewPort.GetScreenHeight(), 28f);
		Vector3 screen_pos = camera.ViewportToWorldPoint(screen_position);
		
		// ドロップ演出開始。
		AppDropItemObject drop_object = new AppDropItemObject();
		
		// A fresh active copy is placed at the drop pose; Create records this as the start
		// position.
		GameObject drop_game_object = aeGameObject.Copy<GameObject>(m_game_object);
		drop_game_object.SetActive(true);
		Transform pcTransform;
		
		pcTransform = drop_game_object.transform;
		pcTransform.position = drop_pos;
		pcTransform.rotation = drop_rotation;
		
		drop_object.Create(drop_index, drop_item, drop_game_object, screen_pos);

		// Both lists grow together, so index i is the same effect in each, which Execution and
		// Reset rely on.
		m_drop_item_objects.Add(drop_object);
		m_drop_game_objects.Add(drop_game_object);
	}

	/// <summary>
	/// 実行。
	/// </summary>
	public override void Execution()
	{
		base.Execution();
		
		// Walks backwards so RemoveAt does not skip entries.
		for (int i = m_drop_item_objects.Count - 1; i >= 0; i--)
		{
			// 終わっていたらTableをアクティブにしてリストから削除。
			if (m_drop_item_objects[i].Execution())
			{
				// A landed drop shows its slot item, hides the slot frame, destroys its copy and
				// plays the box-set sound.
				m_item_objects[m_drop_item_objects[i].GetDropIndex() - 1].SetActive(true);
				m_frame_objects[m_drop_item_objects[i].GetDropIndex() - 1].SetActive(false);
				m_drop_item_objects[i].Dispose();
				GameObject.Destroy(m_drop_game_objects[i]);
				m_drop_game_objects.RemoveAt(i);
				m_drop_item_objects.RemoveAt(i);
				aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_boxset);
			}
		}
	}

	/// <summary>
	/// スクリーン座標をワールド座標に変換して取得。
	/// </summary>
	/// <param name="camera"></param>
	/// <param name="screen_position"></param>
	/// <returns></returns>
	public static Vector3 GetPositionToWorld(Camera camera, Vector3 screen_position)
	{
		// With no camera, the input is returned unchanged.
		if (camera == null)
		{
			return screen_position;
		}
		
		Rect view_port = aeViewPort.GetViewPortRect();
		
		// Centred coordinates are shifted by half the virtual screen, scaled into the viewport
		// rect and offset by its origin.
		screen_position.x = (screen_position.x + (aeViewPort.GetScreenWidth() / 2f)) * view_port.width + (aeViewPort.GetScreenWidth() * view_port.x);
		screen_position.y = (screen_position.y + (aeViewPort.GetScreenHeight() / 2f)) * view_port.height + (aeViewPort.GetScreenHeight() * view_port.y);
		
		// Then scaled from the virtual screen to the real one, e.g. x 0, virtual width 640 and
		// full viewport give 320; a 1280-wide screen gives 640.
		screen_position.x = screen_position.x * (aeUnityEngine.aeScreen.GetWidth() / aeViewPort.GetScreenWidth());
		screen_position.y = screen_position.y * (aeUnityEngine.aeScreen.GetHeight() / aeViewPort.GetScreenHeight());
		
		return camera.ScreenToWorldPoint(screen_position);
	}

	/// <summary>
	/// Initialize。
	/// </summary>
	public void Reset()
	{
		// ドロップアイテム。
		m_drop_items.Clear();
		
		// ドロップオブジェクトのリセット。
		for (int i = 0; i < m_drop_item_objects.Count; i++)
		{
			// Disposes and destroys every effect in flight; slot visibility is left as it is.
			m_drop_item_objects[i].Dispose();
			GameObject.Destroy(m_drop_game_objects[i]);
		}
		m_drop_item_objects.Clear();
		m_drop_game_objects.Clear();
	}

	/// <summary>
	/// 終了。
	/// </summary>
	public override void Release()
	{
		base.Release();
		
		m_game_object = null;
		m_drop_item_objects = null;
		m_drop_items = null;
		m_item_objects = null;
		m_drop_positions_screen = null;
	}

	/// <summary>
	/// 演出が終了したか？
	/// </summary>
	/// <returns></returns>
	public bool IsDropEffectEnd()
	{
		// True when no drop is still in flight.
		return m_drop_item_objects.Count == 0;
	}

	/// <summary>
	/// ドロップしたアイテム。
	/// </summary>
	/// <returns></returns>
	public AppMasterDropItem[] GetDropedItem()
	{
		// Holds every drop since the last Reset, including ones that have already landed.
		return m_drop_items.ToArray();
	}

	/// <summary>
	/// ゲームオーバーの時に以前の状態を適応する。
	/// </summary>
	public void AppryGameOverPreviousState()
	{
		// Shows the slot item for every drop so far, whether or not its flight finished.
		for (int i = 0; i < m_drop_items.Count; i++)
		{
			m_item_objects[m_drop_items[i].GetDropIndex() - 1].SetActive(true);
		}
	}

	/// <summary>
	/// ポーズ開始。
	/// </summary>
	public override void PauseInitializeProcess()
	{
		base.PauseInitializeProcess();

		for(int i = 0; i < m_drop_item_objects.Count; i++)
		{
			// Forwards the pause to every effect still in flight.
			m_drop_item_objects[i].Pause();
		}
	}

	/// <summary>
	/// ポーズ終了。
	/// </summary>
	public override void PauseTerminateProcess()
	{
		base.PauseTerminateProcess();

		for(int i = 0; i < m_drop_item_objects.Count; i++)
		{
			// Resumes every effect still in flight.
			m_drop_item_objects[i].Resume();
		}
	}
}

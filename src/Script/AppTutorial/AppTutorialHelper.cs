/*
 * Opens tutorial popups through a lazily created singleton that registers itself as an object
 * task. Show resolves the tutorial data, building a fresh entry for enemies, and fetches textures
 * through AppTutorialDataHelper before opening the popup; FirstShow does this only for tutorials
 * not yet seen. Show marks a tutorial seen when its popup closes, while ShowImmediate marks it
 * before opening. Windows are cached per data object, and the close callback stored most recently
 * for that data object is the one invoked. Opening a popup switches other UI cameras off through
 * one shared handle id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルポップアップを表示するヘルパークラス
/// </summary>
public class AppTutorialHelper : aeObjectTask {
	/// <summary>
	/// チュートリアルポップアップのテーブルビューのパス
	/// </summary>
	private const string TABLE_VIEW_PATH = "2D/UI/Prefab/UIP_TutorialPopup";
	/// <summary>
	/// チュートリアルポップアップのimageのプレハブパス
	/// </summary>
	private const string IMAGE_PREFAB_PATH = "2D/UI/Prefab/UIP_TutorialImage";
	/// <summary>
	/// チュートリアルポップアップで表示されるキャラクターのパス
	/// </summary>
	private const string TUTORIAL_CHARACTER_PREFAB_PATH = "Dummy_Resources/3D/tutorial/N1_MOD_0";

	/// <summary>
	/// チュートリアルポップアップのテーブルで表示したコントロールのキャッシュリスト
	/// </summary>
	private Dictionary<AppEntityTutorialData.TutorialData, AppTutorial.AppTutorialPopupWindow> m_popup_list;

	/// <summary>
	/// チュートリアルを閉じたときに実行されるコールバックのリスト
	/// </summary>
	private Dictionary<AppEntityTutorialData.TutorialData, AppTutorial.AppTutorialPopupWindow.EndCallback> m_callback_list;

	/// <summary>
	/// ハンドルID
	/// </summary>
	private long m_handle_id;

	/// <summary>
	/// シングルトンのインスタンス
	/// </summary>
	private static AppTutorialHelper m_instance;
	/// <summary>
	/// The character prefab loads asynchronously from the constructor onward and is passed to every
	/// window, which may therefore be built before loading finishes.
	/// </summary>
	private ResourceRequest m_resource_load;
	private GameObject m_image_prefab;
	private GameObject m_table_view_prefab;
	private List<AppTutorial.AppTutorialPopupWindow> m_show_wait_on_load;

	/// <summary>
	/// Registers the task and loads the image and table prefabs synchronously. One popup handle id
	/// is taken here and used for every popup and camera toggle from this instance.
	/// </summary>
	public AppTutorialHelper()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);
		m_popup_list = new Dictionary<AppEntityTutorialData.TutorialData, AppTutorial.AppTutorialPopupWindow>();
		m_callback_list = new Dictionary<AppEntityTutorialData.TutorialData, AppTutorial.AppTutorialPopupWindow.EndCallback>();
		m_image_prefab = aeResource.Load<GameObject>(IMAGE_PREFAB_PATH);
		m_resource_load = Resources.LoadAsync(TUTORIAL_CHARACTER_PREFAB_PATH, typeof(GameObject));
		m_table_view_prefab = aeResource.Load<GameObject>(TABLE_VIEW_PATH);
		m_handle_id = AppPopUpWindow.GetHandleID();
	}

	/// <summary>
	/// シングルトンインスタンスの取得
	/// </summary>
	/// <returns></returns>
	private static AppTutorialHelper GetInstance()
	{
		if(m_instance == null)
		{
			m_instance = new AppTutorialHelper();
		}
		return m_instance;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public override void Release ()
	{
		// Disposes every cached window and clears the singleton, so the next call creates a new
		// helper with a new handle id and a new task registration.
		base.Release ();
		if(m_popup_list != null)
		{
			foreach (AppEntityTutorialData.TutorialData key in m_popup_list.Keys)
			{
				m_popup_list[key].Dispose();
			}
			m_popup_list = null;
		}
		m_instance = null;
	}

	/// <summary>
	/// チュートリアルを表示する
	/// </summary>
	/// <param name="type">チュートリアルを表示するシーン。</param>
	///  <param name="enemy_id">Enemy_id。</param>
	/// <param name="show_callback">チュートリアルを表示開始した時に実行されるコールバック。</param>
	/// <param name="end_callback">チュートリアルを閉じた時に実行されるコールバック。</param>
	public static void Show(AppTutorialDataHelper.eTutorialType type, int enemy_id, AppTutorial.AppTutorialPopupWindow.EndCallback show_callback, AppTutorial.AppTutorialPopupWindow.EndCallback end_callback)
	{
		// Enemy data is rebuilt on each call, while other types use the shared entry from
		// GetTutorialData.
		AppEntityTutorialData.TutorialData data;
		if( type == AppTutorialDataHelper.eTutorialType.Enemy )
		{
			data = CreateEnemyTutorialData(type ,enemy_id);
		}
		else
		{
			data = AppTutorialDataHelper.GetTutorialData(type);
		}

		// show_callback runs after ShowPopup inside the texture callback, so for enemies it runs
		// only after the bundle download. On close, the seen flag is set before end_callback runs.
		AppTutorialDataHelper.GetTextureList(type ,enemy_id , delegate(Texture[] texture_list){
			AppTutorialDataHelper.eTutorialType _type = type;
			int _enemy_id = enemy_id;
			AppTutorialHelper.GetInstance().ShowPopup(data, texture_list, delegate(){
				AppTutorialDataHelper.SetShowFlag(_type ,_enemy_id);
				if(end_callback != null)
				{
					end_callback();
				}
			});
			if(show_callback != null)
			{
				show_callback();
			}
		});
	}

	/// <summary>
	/// すぐにチュートリアルを表示する
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="enemy_id">Enemy_id.</param>
	/// <param name="texture_list">Texture_list.</param>
	/// <param name="end_callback">End_callback.</param>
	public static void ShowImmediate(AppTutorialDataHelper.eTutorialType type, int enemy_id, Texture[] texture_list, AppTutorial.AppTutorialPopupWindow.EndCallback end_callback)
	{
		AppEntityTutorialData.TutorialData data;
		if( type == AppTutorialDataHelper.eTutorialType.Enemy )
		{
			data = CreateEnemyTutorialData(type ,enemy_id);
		}
		else
		{
			data = AppTutorialDataHelper.GetTutorialData(type);
		}

		// The tutorial is marked seen before the popup opens, and textures come from the caller
		// instead of being loaded.
		AppTutorialDataHelper.SetShowFlag(type ,enemy_id);
		GetInstance().ShowPopup(data, texture_list, end_callback);
	}

	/// <summary>
	/// The title comes from the enemy asset manager; the entry has a single voice set that plays
	/// "voice_system_tink_14" on page 1.
	/// </summary>
	private static AppEntityTutorialData.TutorialData CreateEnemyTutorialData( AppTutorialDataHelper.eTutorialType type ,int enemy_id )
	{
		AppEntityTutorialData.TutorialData data = new AppEntityTutorialData.TutorialData();
		data.Title = AppTutorialDataHelper.GetTutorialTitle(type, enemy_id);
		data.Type = AppTutorialDataHelper.eTutorialType.Enemy.ToString();
		data.VoiceList = new List<AppEntityTutorialData.TutorialData.VoiceSet>();
		
		AppEntityTutorialData.TutorialData.VoiceSet voice = new AppEntityTutorialData.TutorialData.VoiceSet();
		voice.Page = 1;
		voice.Sound = "voice_system_tink_14";
		data.VoiceList.Add(voice);

		return data;
	}

	/// <summary>
	/// 未表示の場合のみチュートリアルを表示する
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="show_callback">Show_callback.</param>
	/// <param name="end_callback">End_callback.</param>
	public static bool FirstShow(AppTutorialDataHelper.eTutorialType type, AppTutorial.AppTutorialPopupWindow.EndCallback show_callback = null, AppTutorial.AppTutorialPopupWindow.EndCallback end_callback = null)
	{
		// Uses enemy_id 0, which only matters when type is Enemy.
		return FirstShow(type ,0, show_callback ,end_callback);
	}

	/// <summary>
	/// 未表示の場合のみチュートリアルを表示する
	/// </summary>
	/// <returns><c>true</c> if the tutorial was shown now; <c>false</c> if it had already been shown.</returns>
	/// <param name="type">Type.</param>
	/// <param name="enemy_id">Enemy_id.</param>
	/// <param name="show_callback">Show_callback.</param>
	/// <param name="end_callback">End_callback.</param>
	public static bool FirstShow(AppTutorialDataHelper.eTutorialType type, int enemy_id, AppTutorial.AppTutorialPopupWindow.EndCallback show_callback, AppTutorial.AppTutorialPopupWindow.EndCallback end_callback)
	{
		// When the tutorial was already seen, no popup opens, end_callback runs at once,
		// show_callback never runs, and false is returned.
		if( !AppTutorialDataHelper.IsShow(type ,enemy_id) )
		{
			Show(type ,enemy_id, show_callback,end_callback);
			return true;
		}
		else
		{
			if(end_callback != null)
			{
				end_callback();
			}
		}

		return false;
	}
	
	/// <summary>
	/// チュートリアルを表示
	/// </summary>
	/// <param name="data">表示内容を表すデータ。</param>
	/// <param name="texture_list">表示する画像のリスト。</param>
	/// <param name="callback">チュートリアルを閉じたときに実行されるコールバック。</param>
	private void ShowPopup(AppEntityTutorialData.TutorialData data, Texture[] texture_list, AppTutorial.AppTutorialPopupWindow.EndCallback callback)
	{
		// In review mode with a callback, the callback runs immediately and nothing is shown; with
		// a null callback, the popup is still shown.
		if( AppMasterConfig.IsInreview() )
		{
			if(callback != null)
			{
				callback();
				return;
			}
		}

		SetOtherUIActive(false);
		
		// Stored before the window is created or reused, so a second request for the same data
		// replaces the first request's callback, and the window's close delegate calls the newer
		// one.
		m_callback_list[data] = callback;
		if (m_popup_list.ContainsKey(data) == false) {
			AppTutorial.AppTutorialPopupWindow window = new AppTutorial.AppTutorialPopupWindow(data, m_handle_id, m_resource_load, texture_list, m_image_prefab, m_table_view_prefab, delegate(){
				AppTutorial.AppTutorialPopupWindow.EndCallback current = m_callback_list[data];
				if(current != null)
				{
					current();
				}
			});
			m_popup_list.Add(data, window);
		} else {
			// A cached window that has not finished loading is not shown here.
			if(m_popup_list[data].HasLoaded()){
				m_popup_list[data].Show();
			}
		}
	}

	/// <summary>
	/// Passes the helper's handle id and the active state to the layer manager; ShowPopup calls
	/// this with false.
	/// </summary>
	public static void SetOtherUIActive(bool active)
	{
		AppTutorialHelper DataHelper = GetInstance();
		aeLayerManager.SetOtherUICameraActive(DataHelper.m_handle_id, active);
	}
}

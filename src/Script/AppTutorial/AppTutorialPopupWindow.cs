/*
 * Shows a popup that pages through tutorial textures, with an optional character and a voice per
 * page. The constructor starts CreateCoroutine. It waits for the character load, builds and wires
 * the UI, sets the Loaded flag and calls Show. The arrow buttons go through MovePage, while the
 * table view's centering callback calls SetPage directly, so both paths end in SetPage updating
 * the label, the arrows and the voice. Closing runs the hide animation, restores the other UI
 * cameras and then calls the end callback.
 */
using UnityEngine;
using System;
using System.Collections;

namespace AppTutorial
{
	/// <summary>
	/// チュートリアルのページ(画像)を1枚ずつ見せるポップアップ
	/// 生成したら読み込みを待って自動で表示し、閉じたら EndCallback を呼ぶ
	/// </summary>
	public class AppTutorialPopupWindow : aeBase, aeTableViewDataInterface
	{
		public delegate void EndCallback();

		private const int DEFAULT_PAUSE_LEVEL = 15000;

		/// <summary> チュートリアルポップアップのオブジェクト </summary>
		private enum eObjectID
		{
			/// <summary>
			/// Each member name is used as a lookup key through ToString() on the
			/// AppItemTableComponent, so renaming a member changes which child object is found.
			/// </summary>
			Animation,		// 表示、非表示のアニメーション
			Title,			// タイトル
			TableView,		// ページのテーブルビュー
			Page,			// ページ番号
			PrevButton,		// 前のページ
			NextButton,		// 次のページ
			CloseButton,	// 閉じる
			Character,		// キャラクターを置く場所
		}

		private enum eFlag
		{
			Loaded,
		}

		private AppEntityTutorialData.TutorialData	m_data;
		private long								m_handle_id;
		private ResourceRequest						m_chara_load;
		private Texture[]							m_textures;
		private GameObject							m_image_prefab;
		private GameObject							m_table_view_prefab;
		private EndCallback							m_end_callback;

		private aeUIObject							m_ui_object;
		private aeUIAnimationComponent				m_window_animation;
		private aeUITableViewComponent				m_table_view;
		private UILabel								m_page_label;
		private aeUIButtonComponent					m_prev_button;
		private aeUIButtonComponent					m_next_button;
		private aeUIButtonComponent					m_close_button;

		private aeFlag								m_flag = new aeFlag();
		private int									m_page;
		/// <summary>
		/// -1 means no voice is being tracked, and StopVoice resets it to -1 after stopping.
		/// </summary>
		private long								m_voice_id = -1;

		public AppTutorialPopupWindow(AppEntityTutorialData.TutorialData data, long handle_id, ResourceRequest chara_load, Texture[] textures, GameObject image_prefab, GameObject table_view_prefab, EndCallback end_callback)
		{
			m_data				= data;
			m_handle_id			= handle_id;
			m_chara_load		= chara_load;
			m_textures			= textures;
			m_image_prefab		= image_prefab;
			m_table_view_prefab	= table_view_prefab;
			m_end_callback		= end_callback;

			// Building starts at once, and the members set in the coroutine stay null until
			// HasLoaded() is true, so Show must not run before then.
			aeCoroutine.Execution(CreateCoroutine());
		}

		/// <summary>
		/// 読み込みが終わって表示できるか
		/// </summary>
		public bool HasLoaded()
		{
			return m_flag.IsOn((int)eFlag.Loaded);
		}

		private IEnumerator CreateCoroutine()
		{
			// キャラクターの読み込み待ち
			while (m_chara_load != null && !m_chara_load.isDone)
			{
				yield return null;
			}

			m_ui_object = aeUIManager.GetInstance().CreateUIObject<aeUIObject>(m_table_view_prefab, DEFAULT_PAUSE_LEVEL);
			GameObject ui_obj = m_ui_object.GetGameObject();
			// Puts the window under the panel registered for m_handle_id, then resets its scale
			// and position relative to that parent.
			aeLayerManager.SetGameObjectToPanel(m_handle_id, ui_obj);
			ui_obj.transform.localScale = Vector3.one;
			ui_obj.transform.localPosition = Vector3.zero;

			AppItemTableComponent items = aeGameObject.GetComponent<AppItemTableComponent>(ui_obj);
			m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(items.GetObjectFromKey(eObjectID.Animation.ToString()));
			aeGameObject.GetComponent<UILabel>(items.GetObjectFromKey(eObjectID.Title.ToString())).text = m_data.Title;
			m_page_label = aeGameObject.GetComponent<UILabel>(items.GetObjectFromKey(eObjectID.Page.ToString()));

			m_prev_button = aeGameObject.GetComponent<aeUIButtonComponent>(items.GetObjectFromKey(eObjectID.PrevButton.ToString()));
			// m_page is read when the button is clicked, and MovePage ignores steps past either
			// end.
			m_prev_button.RegistrButtonActionEvent((button) => { MovePage(m_page - 1); });
			m_next_button = aeGameObject.GetComponent<aeUIButtonComponent>(items.GetObjectFromKey(eObjectID.NextButton.ToString()));
			m_next_button.RegistrButtonActionEvent((button) => { MovePage(m_page + 1); });
			m_close_button = aeGameObject.GetComponent<aeUIButtonComponent>(items.GetObjectFromKey(eObjectID.CloseButton.ToString()));
			m_close_button.RegistrButtonActionEvent(OnCloseButton);

			// キャラクター
			GameObject character_parent = items.GetObjectFromKey(eObjectID.Character.ToString());
			GameObject character_prefab = (m_chara_load != null) ? m_chara_load.asset as GameObject : null;
			// A missing Character slot, or a load whose asset is not a GameObject, skips the
			// character.
			if (character_parent != null && character_prefab != null)
			{
				GameObject character = aeGameObject.Copy<GameObject>(character_prefab);
				aeGameObject.AddChild(character_parent, character);
				character.transform.localPosition = Vector3.zero;
			}

			// ページ
			m_table_view = aeGameObject.GetComponent<aeUITableViewComponent>(items.GetObjectFromKey(eObjectID.TableView.ToString()));
			// When the table view settles on an item, SetPage syncs the label, the buttons and the
			// voice with it.
			m_table_view.SetOnCenterFinish(SetPage);
			// Passes this object as the table's data interface, which the GetTableItem methods
			// below implement.
			m_table_view.Initialize(this);

			ui_obj.SetActive(false);
			m_flag.On((int)eFlag.Loaded);

			Show();
		}

		/// <summary>
		/// 最初のページから表示する
		/// </summary>
		public void Show()
		{
			GameObject ui_obj = m_ui_object.GetGameObject();
			ui_obj.SetActive(true);
			// Close stays disabled until the show animation's completion callback enables it.
			m_close_button.SetButtonEnabled(false);
			MovePage(0);

			// Enum.Parse needs m_data.Type to match an eTutorialType member name exactly,
			// otherwise it throws.
			AppTutorialDataHelper.AddShowCount((AppTutorialDataHelper.eTutorialType)Enum.Parse(typeof(AppTutorialDataHelper.eTutorialType), m_data.Type));

			// The other UI cameras stay off while the popup is up, and OnCloseButton turns them
			// back on.
			aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
			m_window_animation.SetActiveAnimation(true, (anim) =>
			{
				m_close_button.SetButtonEnabled(true);
				aeLayerManager.SetUICameraActive(m_handle_id, true);
			});
		}

		// ページ移動
		private void MovePage(int page)
		{
			// Page 0 is always accepted, even with no textures. With 3 textures, pages 0 to 2 pass
			// and -1 or 3 return early.
			if (page < 0 || (page > 0 && page >= m_textures.Length))
			{
				return;
			}
			m_table_view.MoveToIndex(page);
			SetPage(page);
		}

		// 表示中のページの設定(ページ番号、ボタン、ボイス)
		private void SetPage(int page)
		{
			m_page = page;
			// Max keeps the total at least 1, so with no textures the label reads "1/1". With 3
			// textures on page 1 it reads "2/3".
			m_page_label.text = (m_page + 1) + "/" + Mathf.Max(m_textures.Length, 1);
			m_prev_button.gameObject.SetActive(m_page > 0);
			// With no textures, Length - 1 is -1, so the next button is hidden.
			m_next_button.gameObject.SetActive(m_page < m_textures.Length - 1);

			if (m_data.VoiceList == null)
			{
				return;
			}
			// Voice entries are 1-based, so page index 0 matches Page 1. A page without an entry
			// leaves any playing voice running.
			AppEntityTutorialData.TutorialData.VoiceSet voice = m_data.VoiceList.Find((serch) => serch.Page == m_page + 1);
			if (voice != null)
			{
				StopVoice();
				m_voice_id = aeSoundManager.GetVoice().Play(voice.Sound);
			}
		}

		private void StopVoice()
		{
			if (m_voice_id != -1)
			{
				aeSoundManager.GetVoice().Stop(m_voice_id);
				m_voice_id = -1;
			}
		}

		// 閉じる
		private void OnCloseButton(aeUIButtonComponent button)
		{
			// Disabled first so that repeated taps during the hide animation don't start it again.
			button.SetButtonEnabled(false);
			StopVoice();

			m_window_animation.SetActiveAnimation(false, (anim) =>
			{
				m_ui_object.GetGameObject().SetActive(false);
				aeLayerManager.SetOtherUICameraActive(m_handle_id, true);

				if (m_end_callback != null)
				{
					m_end_callback();
				}
			});
		}

		//========テーブルビュー========
		public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
		{
			GameObject image = aeGameObject.Copy<GameObject>(m_image_prefab);
			UITexture texture = image.GetComponentInChildren<UITexture>();
			texture.mainTexture = m_textures[index];
			return image;
		}

		public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
		{
			// Every index gets the same size: the image prefab's bounds measured relative to the
			// table view, with extents times 4 divided by the screen height. For example, extents
			// (100, 150) at a height of 600 give (0.67, 1.0).
			return (Vector2)(NGUIMath.CalculateRelativeWidgetBounds(m_table_view.transform, m_image_prefab.transform, true).extents * 4f / aeViewPort.GetScreenHeight());
		}

		public int GetTableItemCount(aeUITableViewComponent table_view)
		{
			return m_textures.Length;
		}

		/// <summary>
		/// 解放
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			StopVoice();

			if (m_ui_object != null)
			{
				aeUIManager.GetInstance().DeleteUIObject(m_ui_object);
				m_ui_object = null;
			}
			m_window_animation = null;
			m_table_view = null;
			m_page_label = null;
			m_prev_button = null;
			m_next_button = null;
			m_close_button = null;
			m_textures = null;
			m_end_callback = null;
		}
	}
}

/*
 * Builds a configurable popup window on a shared popup layer. Callers set size, button count,
 * colors, types, texts and delegates. Create then runs a coroutine that loads the window prefab,
 * connects its labels and white backdrop, and instantiates one button prefab per slot. Setters
 * store values in fields that the coroutine reads, and they also update live labels and sprites
 * once these exist, so they work before and after creation. Show and Hidden run the open and close
 * animations, block button input while these play and toggle the other UI cameras. Presses are
 * sent by button index to the stored delegates, and Dispose releases the UI object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class AppPopUpWindow : aeBase
{
	protected const string WINDOW_PREFAB_DIR = "2D/PopUpWindow/Window/";
	protected const string WINDOW_PREFAB_FRONT_NAME = "UIP_Window_Common_";
	protected const string BUTTON_PREFAB_DIR = "2D/PopUpWindow/Button/";
	protected const string BUTTON_PREFAB_FRONT_NAME = "UIP_WinBtn_";
	/// <summary>
	/// Prefixed with the button count to find the layout object, so a count of 2 looks for
	/// "2Button".
	/// </summary>
	protected const string BUTTON_LEYOUT_OBJECT_TAIL_NAME = "Button";
	/// <summary>
	/// Pause level passed to CreateUIObject for the window's UI object.
	/// </summary>
	protected const int DEFAULT_PAUSE_LEVEL = 15000;
	protected const int DEFAULT_BUTTON_COUNT = 1;
	/// <summary>
	/// SetButtonCount clamps to 0..3, which matches the fixed three-slot color and type arrays
	/// built in the constructor.
	/// </summary>
	protected const int MAX_BUTTON_COUNT = 3;
	/// <summary>
	/// Child object names holding the normal and pressed button sprites; SetButtonStatus writes
	/// sprite names ending in _0 and _1 into them.
	/// </summary>
	private const string DEFAULT_BUTTON_NAME = "Tex";
	private const string PUSH_BUTTON_NAME = "Tex_On";
	protected const string MAIN_OBJECT_NAME = "Main";
	/// <summary>ウィンドウのサイズの列挙</summary>
	public enum eWindowSize
	{
		/// <summary>
		/// Enum names become prefab suffixes, so a window whose size is never set (value 0) loads
		/// "UIP_Window_Common_S".
		/// </summary>
		S,
		M,
		L,
	}
	/// <summary>
	/// -1 means no layer registered yet; GetHandleID registers on first use, and because the field
	/// is static, every window shares the handle.
	/// </summary>
	private static long m_handle = -1;

	/// <summary>ボタンの色の列挙</summary>
	public enum eButtonCollor
	{
		/// <summary>
		/// The color name is appended to the button prefab path, for example "UIP_WinBtn_Blue".
		/// </summary>
		Blue,	// 青色
		Red,	// 赤色
	}

	/// <summary>ボタンのタイプ</summary>
	public enum eButtonType
	{
		/// <summary>
		/// Each name builds sprite names such as "Btn_tex_Yes_0" and is a key into m_type_sounds,
		/// which the constructor fills for all fourteen values.
		/// </summary>
		Yes,				// はい
		No,					// いいえ
		Close,				// 閉じるボタン
		Agree,				// 同意する
		NotAgree,			// 同意しない
		Next,				// 次へ
		Prev,				// 戻る
		Done,				// 出来上がった
		Exit,				// 終了
		Resume,				// 再開、続ける
		AddPossessionMax,	// 所持上限UP
		SynSell,			// 合成売却
		Confirmation,		// 確認
		Title,				// タイトル
	}


	/// <summary>フラグ</summary>
	protected enum eFlag
	{
		/// <summary>
		/// Used as indexes into m_flag: Created is set when the coroutine finishes, Hiddened while
		/// the window is not shown, and HiddenWhite when the white backdrop should stay inactive.
		/// </summary>
		Created,
		Hiddened,
		HiddenWhite,
	}


	/// <summary>ボタンのタイプ種別</summary>
	protected enum eObjectID
	{
		/// <summary>
		/// Names used as keys into the prefab's AppItemTableComponent to find the main label, title
		/// label, white backdrop and animation object.
		/// </summary>
		MainText,
		Title,
		Wh,
		Animation,
	}

	/// <summary>
	/// Receives the window and the pressed button; the delegate at index i handles button i.
	/// </summary>
	public delegate void OnButtonDownDelegate(AppPopUpWindow window, aeUIButtonComponent button);
	public delegate void OnHiddenEndDelegate(AppPopUpWindow window);
	/// <summary>ボタンの数</summary>
	protected int m_button_count = DEFAULT_BUTTON_COUNT;

	/// <summary>ボタンの配列</summary>
	protected aeUIButtonComponent[] m_buttons;

	/// <summary>ボタンがおされた時のサウンド</summary>
	protected aeUIPlaySoundComponent[] m_button_sounds;

	/// <summary>ボタンが押されたときのコールバック</summary>
	protected OnButtonDownDelegate[] m_on_button_down;

	/// <summary>このPopUpWindowが持つaeUIObject</summary>
	protected aeUIObject m_ui_object;

	/// <summary>フラグ</summary>
	protected aeFlag m_flag;

	/// <summary>本文テキスト</summary>
	protected string m_main_text;

	/// <summary>タイトルテキスト</summary>
	protected string m_title_text;

	/// <summary>本文テキストのラベル</summary>
	protected UILabel m_main_text_label;

	/// <summary>タイトルテキストのラベル</summary>
	protected UILabel m_title_text_label;

	/// <summary>ウィンドウのコンテンツ領域を表すクラス</summary>
	protected AppWindowRectComponent m_rect;

	/// <summary>ウィンドウの背景の白い部分</summary>
	protected GameObject m_window_white;

	/// <summary>ウィンドウのアニメーションコンポーネント</summary>
	protected aeUIAnimationComponent m_window_animation;

	/// <summary>ボタンの色の配列</summary>
	protected eButtonCollor[] m_button_collors;

	/// <summary>ボタンのタイプ配列</summary>
	protected eButtonType[] m_button_tiype;

	/// <summary>ウィンドウのサイズ</summary>
	protected eWindowSize m_window_size;

	/// <summary>ボタンのタイプごとのサウンド</summary>
	protected Dictionary<eButtonType, string> m_type_sounds;

	/// <summary>ウィンドウ白部分の色</summary>
	protected Color m_window_white_color = Color.white;

	/// <summary>本文テキストのカラー</summary>
	private Color m_main_text_color = Color.black;

	/// <summary>
	/// Added in CreateCoroutine; Show sets its alpha back to 1 when the open animation ends.
	/// </summary>
	protected AppTweenAlpha m_tweenalpha;

	/// <summary>
	/// The prefab's "Main" child; Show restores its scale to one, and the web popup parents its
	/// progress indicator under it.
	/// </summary>
	protected GameObject m_main_object;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AppPopUpWindow()
	{
		// Three default slots: slot 0 is a Red Yes button, slot 1 a Blue No button and slot 2 a
		// Blue Close button. The arrays keep length 3, and the setters only overwrite their
		// leading entries.
		m_button_collors = new eButtonCollor[] { eButtonCollor.Red, eButtonCollor.Blue, eButtonCollor.Blue };
		m_button_tiype = new eButtonType[] { eButtonType.Yes, eButtonType.No, eButtonType.Close };
		m_type_sounds = new Dictionary<eButtonType, string>(){
			{eButtonType.Yes, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.No, aeSoundFileName.eList.SE_Cancel.ToString()},
			{eButtonType.Close, aeSoundFileName.eList.SE_Cancel.ToString()},
			{eButtonType.Agree, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.NotAgree, aeSoundFileName.eList.SE_Cancel.ToString()},
			{eButtonType.Next, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.Prev, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.Done, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.Exit, aeSoundFileName.eList.SE_Cancel.ToString()},
			{eButtonType.Resume, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.AddPossessionMax, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.SynSell, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.Confirmation, aeSoundFileName.eList.SeEnter.ToString()},
			{eButtonType.Title, aeSoundFileName.eList.SeEnter.ToString()},
		};

		// A new window starts as not created and hidden, so IsHiddenEnded is true before Create.
		m_flag = new aeFlag();
		m_flag.Off((int)eFlag.Created);
		m_flag.On((int)eFlag.Hiddened);
	}

	/// <summary>
	/// ウィンドウサイズの取得
	/// </summary>
	public eWindowSize GetWindowSize()
	{
		return m_window_size;
	}

	/// <summary>
	/// ウィンドウサイズの設定
	/// </summary>
	public void SetWindowSize(eWindowSize window_size)
	{
		this.m_window_size = window_size;
	}

	/// <summary>
	/// ボタンの色の取得
	/// </summary>
	public eButtonCollor[] GetButtonCollor()
	{
		return m_button_collors;
	}

	/// <summary>
	/// ボタンの色の設定
	/// </summary>
	public void SetButtonCollor(params eButtonCollor[] button_collors)
	{
		// Copies the shorter of the two lengths. Passing two colors changes slots 0 and 1, and
		// slot 2 keeps Blue. Colors only choose the prefab at creation, so later calls do not
		// restyle existing buttons.
		int length = m_button_collors.Length > button_collors.Length ? button_collors.Length : m_button_collors.Length;
		for (int i = 0; i < length; i ++)
		{
			m_button_collors[i] = button_collors[i];
		}
	}

	/// <summary>
	/// ボタンの種別の取得
	/// </summary>
	public eButtonType[] GetButtonType()
	{
		return m_button_tiype;
	}

	/// <summary>
	/// ボタンの種別の設定
	/// </summary>
	public void SetButtonType(params eButtonType[] button_type)
	{
		// With both arrays of length 3, passing two types updates slots 0 and 1, and passing three
		// or more updates all three.
		int length = m_button_tiype.Length > button_type.Length ? button_type.Length : m_button_collors.Length;
		for (int i = 0; i < length; i++)
		{
			SetButtonType(i, button_type[i]);
		}
	}

	/// <summary>
	/// ボタンの種別の設定
	/// </summary>
	public void SetButtonType(int index, eButtonType button_type)
	{
		// An out-of-range index is ignored for storage; the live button is refreshed only after
		// creation has built that slot.
		if (m_button_tiype.Length > index && index > -1)
		{
			m_button_tiype[index] = button_type;
		}
		if (m_buttons != null && index > -1 && index < m_buttons.Length && m_buttons[index] != null)
		{
			SetButtonStatus(index);
		}
	}

	/// <summary>
	/// ボタンのタイプに対するサウンドの設定
	/// </summary>
	public void SetButtonSound(eButtonType button_type, string sound_id)
	{
		// Adds or replaces the sound for a type, then reassigns every existing button's sound from
		// its current type.
		m_type_sounds[button_type] = sound_id;
		if (m_button_sounds != null)
		{
			for(int i = 0; i < m_button_sounds.Length; i ++)
			{
				if (m_button_sounds[i] != null)
				{
					m_button_sounds[i].SOUND_ID = m_type_sounds[m_button_tiype[i]];
				}
			}
		}
	}

	/// <summary>
	/// ボタンの状態を反映させるためのメソッド
	/// </summary>
	protected void SetButtonStatus(int index)
	{
		// Requires that slot's button and sound components to exist; CreateCoroutine calls this
		// only after assigning both.
		GameObject button_obj = m_buttons[index].gameObject;

		UISprite sprite = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(button_obj, DEFAULT_BUTTON_NAME));
		// For a No button this sets "Btn_tex_No_0" on Tex and "Btn_tex_No_1" on Tex_On, then
		// resizes each sprite to its pixel size.
		sprite.spriteName = "Btn_tex_" + m_button_tiype[index].ToString() + "_0";
		sprite.MakePixelPerfect();

		sprite = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(button_obj, PUSH_BUTTON_NAME));
		sprite.spriteName = "Btn_tex_" + m_button_tiype[index].ToString() + "_1";
		sprite.MakePixelPerfect();

		m_button_sounds[index].SOUND_ID = m_type_sounds[m_button_tiype[index]];
	}

	/// <summary>
	/// ボタンの数を取得
	/// </summary>
	public int GetButtonCount() { return m_button_count; }

	/// <summary>
	/// ボタンの数を設定
	/// </summary>
	public void SetButtonCount(int button_count) { m_button_count = button_count < MAX_BUTTON_COUNT ? button_count > 0 ? button_count : 0 : MAX_BUTTON_COUNT; }

	/// <summary>
	/// 本文の取得
	/// </summary>
	public string GetMainText() { return m_main_text; }


	/// <summary>
	/// 本文の設定
	/// </summary>
	public void SetMainText(string main_text)
	{
		// The stored text is applied by CreateCoroutine; after creation the live label is updated
		// at once.
		m_main_text = main_text;
		if (m_main_text_label != null)
		{
			m_main_text_label.text = main_text;
		}
	}

	/// <summary>
	/// 本文の色を設定
	/// </summary>
	public void SetMainTextColor(Color color)
	{
		// Same pattern as the text setters: stored for creation, and pushed to the label if it
		// already exists.
		m_main_text_color = color;
		if (m_main_text_label != null)
		{
			m_main_text_label.color = color;
		}
	}

	/// <summary>
	/// タイトル文字列の取得
	/// </summary>
	public string GetTitleText() { return m_title_text;}


	/// <summary>
	/// タイトル文字列の設定
	/// </summary>
	public void SetTitleText(string title_text)
	{
		m_title_text = title_text;
		if (m_title_text_label != null)
		{
			m_title_text_label.text = title_text;
		}
	}

	/// <summary>
	/// ボタンが押された時のデリゲートを設定
	/// </summary>
	public void SetButtonDelegate(params OnButtonDownDelegate[] button_delegates)
	{
		// The array is kept as given; buttons beyond its length do nothing when pressed, because
		// OnButtonDown checks the length.
		m_on_button_down = button_delegates;
	}

	/// <summary>
	/// ウィンドウの背景色の白い部分の見えるようにするセッター
	/// </summary>
	public void SetWindowWhiteActive(bool active)
	{
		// The flag is inverted: inactive sets HiddenWhite, which CreateCoroutine reads when it
		// builds the backdrop.
		if (active)
		{
			m_flag.Off((int)eFlag.HiddenWhite);
		}else
		{
			m_flag.On((int)eFlag.HiddenWhite);
		}

		if (m_window_white != null)
		{
			m_window_white.SetActive(active);
		}
	}

	/// <summary>
	/// ウィンドウの背景色の白い部分の色を設定
	/// </summary>
	public void SetWindowWhiteColor(Color color)
	{
		m_window_white_color = color;
		if (m_window_white != null)
		{
			UISprite sprite = aeGameObject.GetComponent<UISprite>(m_window_white);
			sprite.color = color;
		}
	}

	/// <summary>
	/// 親要素を作成
	/// </summary>
	public void Create() { Create(false); }

	/// <summary>
	/// ウィンドウを作成する
	/// </summary>
	public virtual void Create(bool auto_show)
	{
		// Returns at once; the window is built over later frames, so IsCreated stays false and
		// m_ui_object stays null until the coroutine finishes.
		aeCoroutine.Execution(CreateCoroutine(auto_show));
	}

	protected virtual IEnumerator CreateCoroutine(bool auto_show)
	{
		long handle_id = GetHandleID();
		// For size M this loads "2D/PopUpWindow/Window/UIP_Window_Common_M".
		GameObject prefab = aeResource.Load<GameObject>(WINDOW_PREFAB_DIR + WINDOW_PREFAB_FRONT_NAME + m_window_size.ToString());
		// Yields a frame after loading the prefab, before the UI object is built.
		yield return null;

		m_ui_object = aeUIManager.GetInstance().CreateUIObject<aeUIObject>(prefab, DEFAULT_PAUSE_LEVEL);
		GameObject ui_obj = m_ui_object.GetGameObject();

		m_rect = aeGameObject.GetComponent<AppWindowRectComponent>(ui_obj);

		// Parents the window under the popup layer's panel, then resets scale and position so it
		// sits centered at unit scale.
		aeLayerManager.SetGameObjectToPanel(handle_id, ui_obj);
		ui_obj.transform.localScale = Vector3.one;
		ui_obj.transform.localPosition = Vector3.zero;

		yield return null;

		// テキストの設定
		AppItemTableComponent items = aeGameObject.GetComponent<AppItemTableComponent>(ui_obj);
		m_main_text_label = aeGameObject.GetComponent<UILabel>(items.GetObjectFromKey(eObjectID.MainText.ToString()));
		// Applies text and color stored by setters called before creation.
		m_main_text_label.text = m_main_text;
		m_main_text_label.color = m_main_text_color;

		m_title_text_label = aeGameObject.GetComponent<UILabel>(items.GetObjectFromKey(eObjectID.Title.ToString()));
		m_title_text_label.text = m_title_text;

		m_window_white = items.GetObjectFromKey(eObjectID.Wh.ToString());
		// Applies the backdrop state and color chosen before creation; SetWindowWhiteColor now
		// finds m_window_white set and colors its sprite.
		m_window_white.SetActive(!m_flag.IsOn((int)eFlag.HiddenWhite));
		SetWindowWhiteColor(m_window_white_color);

		// ウィンドウアニメーションの取得
		m_window_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(items.GetObjectFromKey(eObjectID.Animation.ToString()));
		// Only the layout matching the button count is activated, for example "3Button" for three
		// buttons.
		GameObject layout_obj = aeGameObject.GetObjectWithName(ui_obj, m_button_count + BUTTON_LEYOUT_OBJECT_TAIL_NAME);
		layout_obj.SetActive(true);

		// ボタンの作成
		m_buttons = new aeUIButtonComponent[m_button_count];
		m_button_sounds = new aeUIPlaySoundComponent[m_button_count];
		AppItemTableComponent item_buttons = aeGameObject.GetComponent<AppItemTableComponent>(layout_obj);

		for (int i = 0; i < m_button_count; ++i)
		{
			GameObject button_obj = item_buttons.GetObjectFromIndex(i);
			if (button_obj != null)
			{
				// The slot's color picks the prefab, for example slot 0 Red loads
				// "UIP_WinBtn_Red".
				GameObject button_child = aeResource.Load<GameObject>(BUTTON_PREFAB_DIR + BUTTON_PREFAB_FRONT_NAME + m_button_collors[i], true);
				m_buttons[i] = aeGameObject.GetComponent<aeUIButtonComponent>(button_child);
				m_button_sounds[i] = aeGameObject.GetComponent<aeUIPlaySoundComponent>(button_child);
				// Every button shares OnButtonDown, which finds the pressed button's index to
				// choose its delegate.
				m_buttons[i].RegistrButtonActionEvent(OnButtonDown);
				SetButtonStatus(i);

				aeGameObject.AddChild(button_obj, button_child);

				Transform trans = button_child.transform;
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;
			}
		}

		m_tweenalpha = aeGameObject.AddComponent<AppTweenAlpha>(ui_obj);
		m_main_object = aeGameObject.GetObjectChild(ui_obj, "Main");

		// Kept inactive until shown.
		ui_obj.SetActive(false);
		m_flag.On((int)eFlag.Created);

		// Without auto_show the window stays hidden until the caller invokes Show.
		if(auto_show)
		{
			Show();
		}else{
			m_flag.On((int)eFlag.Hiddened);
		}
	}

	/// <summary>
	/// ウィンドウを表示する
	/// </summary>
	public virtual void Show()
	{
		// Show must follow completed creation: if the UI object is missing or its GameObject is
		// gone, the window disposes itself instead.
		if (m_ui_object == null || m_ui_object.GetGameObject() == null)
		{
			Dispose();
			return;
		}

		long handle_id = GetHandleID();

		if (m_buttons != null)
		{
			for (int i = 0; i < m_buttons.Length; ++i)
			{
				if (m_buttons[i] != null)
				{
					// Input stays blocked during the open animation, so presses cannot arrive
					// mid-transition.
					m_buttons[i].collider.enabled = false;
				}
			}
		}

		// When the open animation ends, this restores alpha and scale, clears Hiddened, re-enables
		// buttons and activates this layer's UI camera.
		m_window_animation.SetActiveAnimation(true, delegate(aeUIAnimationComponent anim)
		{
			m_tweenalpha.ALPTHA = 1;
			m_main_object.transform.localScale = Vector3.one;
			m_flag.Off((int)eFlag.Hiddened);
			if (m_buttons != null)
			{
				for (int i = 0; i < m_buttons.Length; ++i)
				{
					if (m_buttons[i] != null)
					{
						m_buttons[i].collider.enabled = true;
					}
				}
			}
			aeLayerManager.SetUICameraActive(handle_id, true);
		});
		// Runs right after the animation starts, not in its callback, so other UI cameras turn off
		// while the window opens.
		aeLayerManager.SetOtherUICameraActive(handle_id, false);
	}

	/// <summary>
	/// ウィンドウを非表示にする
	/// </summary>
	public virtual void Hidden() { Hidden(null); }

	/// <summary>
	/// ウィンドウを非表示にする
	/// </summary>
	public virtual void Hidden(OnHiddenEndDelegate on_hiden_end)
	{
		// A destroyed window object leads to self-disposal instead of a close animation.
		if (m_ui_object.GetGameObject() == null)
		{
			Dispose();
			return;
		}
		if (m_buttons != null)
		{
			for (int i = 0; i < m_buttons.Length; ++i)
			{
				if (m_buttons[i] != null)
				{
					m_buttons[i].collider.enabled = false;
				}
			}
		}

		aeCoroutine.Execution(HiddenOnButtonAnimationEnd(on_hiden_end));
	}

	IEnumerator HiddenOnButtonAnimationEnd(OnHiddenEndDelegate on_hiden_end)
	{
		if (m_buttons != null)
		{
			for (int i = 0; i < m_buttons.Length; ++i)
			{
				// Yields one frame for each button found playing, without re-checking, so the wait
				// lasts at most one frame per such button.
				if (m_buttons[i] != null && m_buttons[i].animation != null && m_buttons[i].animation.isPlaying)
				{
					yield return 0;
				}
			}
		}
		GameObject window_object = m_ui_object.GetGameObject();
		if (window_object != null)
		{
			// 再度出現した際にStandby状態に戻すために、ボタンアニメーションのステータスを最初に戻す
			AppButtonHelper.SetButtonFirstStatus(m_ui_object.GetGameObject());
		}
		// Only after the close animation are the other UI cameras re-enabled and Hiddened set, and
		// then on_hiden_end receives this window.
		m_window_animation.SetActiveAnimation(false, (anim) =>
		{
			long handle_id = GetHandleID();
			aeLayerManager.SetOtherUICameraActive(handle_id, true);
			m_flag.On((int)eFlag.Hiddened);

			if (on_hiden_end != null)
			{
				on_hiden_end(this);
			}
		});
	}

	/// <summary>
	/// ウィンドウが閉じているかチェックする
	/// </summary>
	public bool IsHiddenEnded()
	{
		return m_flag.IsOn((int)eFlag.Hiddened);
	}

	/// <summary>
	/// ボタンが押されたときに呼ばれるメソッド
	/// </summary>
	protected void OnButtonDown(aeUIButtonComponent button)
	{
		// Matches by reference; a button not in the array gives -1 and is ignored.
		int index = Array.FindIndex(m_buttons, (aeUIButtonComponent btn) => { return button == btn; });
		if (m_on_button_down != null && index >= 0 && m_on_button_down.Length > index)
		{
			m_on_button_down[index](this, button);
		}
	}

	/// <summary>
	/// ウィンドウが作成されているかチェック
	/// </summary>
	public bool IsCreated()
	{
		return m_flag.IsOn((int)eFlag.Created);
	}
	/// <summary>
	/// ウィンドウのContentのRect(推測)を取得する
	/// </summary>
	public Rect GetContentsRect()
	{
		// Unity's Rect keeps x and y when width and height are set afterward, so the result has x
		// at the bounds' left edge and y at its top edge. Bounds centered at (0,10) with extents
		// (100,50) give x=-100, y=60, width 200 and height 100.
		return new Rect()
		{
			center = new Vector2(m_rect.RECT.center.x - m_rect.RECT.extents.x, m_rect.RECT.center.y + m_rect.RECT.extents.y),
			width = m_rect.RECT.size.x,
			height = m_rect.RECT.size.y,
		};
	}

	/// <summary>
	/// 各デバイスでのウィンドウのContentsのRect(推測)を取得する
	/// </summary>
	public Rect GetDeviceContentsRect()
	{
		Rect rect = GetContentsRect();
		// Moves the origin from screen center to the corner by adding half the viewport size: with
		// a 640-wide viewport, x=-100 becomes 220.
		rect.x = aeViewPort.GetScreenWidth() / 2f + rect.x;
		rect.y = aeViewPort.GetScreenHeight() / 2f + rect.y;

		// Takes the smaller of the screen-to-viewport ratios, so ratios 3 and 2 scale position and
		// size by 2.
		float diff_w = aeUnityEngine.aeScreen.GetWidth() / aeViewPort.GetScreenWidth();
		float diff_h = aeUnityEngine.aeScreen.GetHeight() / aeViewPort.GetScreenHeight();
		float diff = 1.0f;
		if (diff_w > diff_h)
		{
			diff = diff_h;
		}
		else
		{
			diff = diff_w;
		}
		rect.x *= diff;
		rect.y *= diff;
		rect.width = rect.width * diff;
		rect.height = rect.height * diff;
		return rect;
	}

	/// <summary>
	/// 各デバイスでのWebViewの各Contentsのmarginを取得する
	/// </summary>
	public Rect GetDeviceContentsMargin()
	{
		// Packs four margins into the rect: half of the leftover screen size on each axis, shifted
		// by the bounds center. Screen width 1000, content width 600 and center.x 10 give left 190
		// and right 210. AppWebPopUpWindow passes x, y, width and height as left, top, right and
		// bottom.
		Rect rect = GetDeviceContentsRect();
		float w = aeUnityEngine.aeScreen.GetWidth() - rect.width;
		w /= 2.0f;
		float h = aeUnityEngine.aeScreen.GetHeight() - rect.height;
		h /= 2.0f;
		rect.width = w + m_rect.RECT.center.x;
		rect.height = h + m_rect.RECT.center.y;
		rect.x = w - m_rect.RECT.center.x;
		rect.y = h - m_rect.RECT.center.y;
		return rect;
	}

	/// <summary>
	/// ウィンドウを表示させるレイヤーIDをセットする
	/// </summary>
	public static void SetHandleID(long handle)
	{
		// Static, so the layer change applies to every window that shows or creates afterward.
		m_handle = handle;
	}

	/// <summary>
	/// ウィンドウを表示させるレイヤーのIDを取得
	/// </summary>
	public static long GetHandleID()
	{
		// Registers the popup layer once; camera depth 90 places it above lower-depth layers such
		// as the depth-70 UI root.
		if (m_handle == -1)
		{
			m_handle = aeLayerManager.Regist("_AppPopUpWindowRoot", "_AppPopUpWindowCamera", "_AppPopUpWindowPanel");
			aeLayerManager.SetCameraDepth(m_handle, 90f);
			aeLayerManager.SetRootPosition(m_handle, AppLayerSetting.POP_UP_ROOT_POSITION);
		}
		return m_handle;
	}

	/// <summary>
	/// このウィンドウが持つGameObjectを取得
	/// </summary>
	public GameObject GetGameObject()
	{
		// Returns null before creation or after Dispose, instead of throwing.
		return m_ui_object != null ? m_ui_object.GetGameObject() : null;
	}

	/// <summary>
	/// ボタンコンポーネントを取得
	/// </summary>
	public aeUIButtonComponent[] GetButtons()
	{
		return m_buttons;
	}

	/// <summary>
	/// ボタンの有効の切り替え
	/// </summary>
	public void SetButtonEnable(bool enable)
	{
		// Unlike the other input toggles, this assumes buttons exist, so it must run only after
		// creation.
		for(int i = 0; i < m_buttons.Length; ++i)
		{
			if (m_buttons[i] != null)
			{
				m_buttons[i].collider.enabled = enable;
			}
		}
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	public override void Dispose()
	{
		// After this the window must not be reused: m_flag is null, so Show, Hidden, IsCreated and
		// IsHiddenEnded would dereference null.
		base.Dispose();
		m_flag = null;
		m_buttons = null;
		m_button_sounds = null;
		m_on_button_down = null;
		m_rect = null;
		m_main_text_label = null;
		m_title_text_label = null;
		m_button_tiype = null;
		m_button_collors = null;
		m_type_sounds = null;

		if (m_ui_object != null)
		{
			// Only the UI object is deleted through the UI manager; the other fields are just
			// cleared.
			aeUIManager.GetInstance().DeleteUIObject(m_ui_object);
			m_ui_object = null;
		}
		m_window_white = null;
		m_window_animation = null;
		m_tweenalpha = null;
		m_main_object = null;
	}
}

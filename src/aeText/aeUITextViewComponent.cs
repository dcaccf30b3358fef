/*
 * Lays out and reveals text one character at a time, with each character as its own label object
 * under a text root child. Text becomes a code list of label, line-break and wait entries. A
 * layout coroutine waits until every label has reported ready through OnLabelDrawReady, then
 * positions the labels with optional width wrapping and records the block's width and height for
 * anchoring. A reveal coroutine walks the same list, waiting per label and per wait code and
 * honoring pause, and starts each label drawing. Label objects are pooled under a hidden cache
 * child, pre-filled in Awake and refilled by ClearText.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace aeText
{
	public class aeUITextViewComponent : MonoBehaviour, aeUILabelRootDelegate
	{
		
		/// <summary>
		/// Number of label objects built into the pool in Awake, so the first 60 characters need no
		/// new GameObject.
		/// </summary>
		private const int	CREATE_FONTS_ON_START = 60;
		
		private Transform m_text_root_transform;
		
		[SerializeField]
		public bool			DEFAULT_TEXT_DRAW;

		[SerializeField]
		public string		DEFAULT_TEXT = string.Empty;
		
		[SerializeField]
		public bool UPDATE_TEXT;

		[SerializeField]
		public Font  		TEXT_FONT;

		[SerializeField]
		public int			TEXT_FONT_SIZE = 30;
		
		[SerializeField]
		public Color		TEXT_COLOR = Color.white;
		
		// 文字表示待機時間
		[SerializeField]
		public float		TEXT_WAIT_TIME;
		
		// フェード時間
		[SerializeField]
		public float		ALPHA_ANM_TIME;
		
		// 表示幅
		[SerializeField]
		public float		DRAW_AREA_WIDTH;		

		/// <summary>
		/// Height of the tallest label on the current line; it is used as the line step and reset
		/// at each break.
		/// </summary>
		private float		m_text_break_height;
		/// <summary>
		/// Widest line from the last layout, read by UpdateAnchor.
		/// </summary>
		private float		m_text_max_line_width;
		/// <summary>
		/// Total block height from the last layout, read by UpdateAnchor.
		/// </summary>
		private float		m_text_max_height;
		
		/// <summary>
		/// Per-label wait given to labels created after it is set.
		/// </summary>
		private float  		m_text_wait_time;


		private aeUITextViewComponentDelegate m_text_view_delegate;
				
		private Color		m_label_root_color;
		private Color		m_label_edit_color;
		private Color		m_text_color;
		private Color		m_border_color;
		
		private Vector2		m_text_space_rate;
		
		/// <summary>
		/// Labels that have called OnLabelDrawReady since the last ClearText; layout waits until
		/// this reaches the number of labels under the root.
		/// </summary>
		private int			m_label_draw_ready_count;
		
		public enum eAnchor
		{
			TopLeft,
			Top,
			TopRight,
			Left,
			Center,
			Right,
			BottomLeft,
			Bottom,
			BottomRight
		}
		
		[SerializeField]
		public eAnchor		ANCHOR;
		private eAnchor		m_setting_anchor;
		
		[SerializeField]
		public int			DEPTH;
		
		private bool		m_bold_flg;
		private bool		m_shadow_flg;
		private bool		m_border_flg;
		
		/// <summary>
		/// Forces UpdateAnchor to reposition the root even when ANCHOR is unchanged; it is set in
		/// Awake and after each layout.
		/// </summary>
		private bool		m_set_anchor_flg;
		/// <summary>
		/// Set by the layout coroutine once positions are final; both drawing coroutines wait on
		/// it.
		/// </summary>
		private bool		m_draw_ok_flg;
		/// <summary>
		/// True while a layout coroutine is pending, so CallDrawReady_Couroutine does not start a
		/// second one.
		/// </summary>
		private bool		m_draw_ready_flg;
		
		private bool		m_pause_flg;

		// カラーアニメーションした時のフラグ
		private bool		m_color_edit_flg;
		
		private bool        m_update_root_color_flg;
		
		private Transform   m_cache_parent_trans;

		protected enum eCodeType
		{
			Label,
			EnterCode,
			Wait
		};
		/// <summary>
		/// Ordered Hashtable entries with "type" and "value" keys: label entries hold the
		/// aeUILabel, wait entries a float time, and line breaks an empty string.
		/// </summary>
		private ArrayList m_codeList = new ArrayList();

		private void Awake()
		{
			// All character labels hang under this one transform, so anchoring moves the whole
			// block by shifting it.
			GameObject newGameObject = new GameObject("textRoot");
			m_text_root_transform = newGameObject.transform;
			m_text_root_transform.parent = this.transform;
			m_text_root_transform.localPosition = Vector3.zero;
			m_text_root_transform.localScale = Vector3.one;
			
			m_label_root_color = Color.white;
			m_label_edit_color = Color.white;
			m_text_color = this.TEXT_COLOR;
			m_border_color = Color.black;
			
			m_bold_flg = false;
			m_shadow_flg = false;
			m_border_flg = false;
			
			m_draw_ok_flg = false;
			m_draw_ready_flg = false;
			
			m_pause_flg = false;

			m_set_anchor_flg = true;

			m_text_break_height = 0;
			m_text_max_line_width = 0;
			
			m_text_space_rate.x = 1.0f;
			m_text_space_rate.y = 1.0f;
			
			// 表示待機時間
			m_text_wait_time = TEXT_WAIT_TIME;
			
			// The pool root is a child of this object, so pooled objects are destroyed with it.
			GameObject cacheParentObject = aeGameObject.Create("__cache_parent");
			m_cache_parent_trans = cacheParentObject.transform;
			m_cache_parent_trans.parent = this.gameObject.transform;
			m_cache_parent_trans.localPosition = Vector3.zero;
			m_cache_parent_trans.localScale = Vector3.one;
			
			int createCount = 0;
			do
			{
				// Pre-fills the pool with inactive label objects parented under the cache
				// transform.
				AddFontObjectCache(CreateFontObject());
				++createCount;
			} while (createCount < CREATE_FONTS_ON_START);
		}
		
		/// <summary>
		/// Default text is applied only when nothing was added to the code list earlier, so text
		/// set before Start is not overwritten.
		/// </summary>
		private void Start()
		{
			// コードリストが空だったらデフォルトでセットしておいたテキストをセットする
			if(m_codeList.Count == 0 && DEFAULT_TEXT != null && DEFAULT_TEXT.Length > 0)
			{
				if(DEFAULT_TEXT_DRAW)
				{
					DrawText(DEFAULT_TEXT);
				}
				else
				{
					SetText(DEFAULT_TEXT);
				}
			}
		}
		
		private void Update()
		{
			UpdateAnchor();
		}

		private void UpdateAnchor()
		{
			// Layout places text rightward and downward from the root origin (posY goes negative),
			// so anchoring moves the root by minus the width and plus the height; with width 90
			// and height 60, Center puts the root at (-45, 30).
			if(m_set_anchor_flg || m_setting_anchor != ANCHOR)
			{
				switch(ANCHOR)
				{
				case eAnchor.TopLeft:
					m_text_root_transform.localPosition = Vector3.zero;
					break;
				case eAnchor.Top:
					m_text_root_transform.localPosition = new Vector3(-m_text_max_line_width * 0.5f, 0.0f, 0.0f);
					break;
				case eAnchor.TopRight:
					m_text_root_transform.localPosition = new Vector3(-m_text_max_line_width, 0.0f, 0.0f);
					break;
				case eAnchor.Left:
					m_text_root_transform.localPosition = new Vector3(0.0f, m_text_max_height * 0.5f, 0.0f);
					break;
				case eAnchor.Center:
					m_text_root_transform.localPosition = new Vector3(-m_text_max_line_width * 0.5f, m_text_max_height * 0.5f, 0.0f);
					break;
				case eAnchor.Right:
					m_text_root_transform.localPosition = new Vector3(-m_text_max_line_width, m_text_max_height * 0.5f, 0.0f);
					break;
				case eAnchor.BottomLeft:
					m_text_root_transform.localPosition = new Vector3(0.0f, m_text_max_height, 0.0f);
					break;
				case eAnchor.Bottom:
					m_text_root_transform.localPosition = new Vector3(-m_text_max_line_width * 0.5f, m_text_max_height, 0.0f);
					break;
				case eAnchor.BottomRight:
					m_text_root_transform.localPosition = new Vector3(-m_text_max_line_width, m_text_max_height, 0.0f);
					break;
				}
				m_setting_anchor = ANCHOR;
				m_set_anchor_flg = false;
			}
		}
		
		void OnEnable()
		{
			SetChildEnable(m_text_root_transform, true);
		}

		void OnDisable()
		{
			SetChildEnable(m_text_root_transform, false);
		}

		/// <summary>
		/// Toggles the MeshRenderers beneath the transform and leaves the GameObjects active.
		/// </summary>
		static void SetChildEnable(Transform parentTransform, bool enableFlg)
		{
			MeshRenderer[] childRenderes = parentTransform.GetComponentsInChildren <MeshRenderer >();
			foreach(MeshRenderer r in childRenderes)
			{
				r.enabled = enableFlg;
			}
		}

        void SendMessageToLabels(string message)
        {
            aeUILabel[] labelArray = m_text_root_transform.GetComponentsInChildren<aeUILabel>();
            for (int i = 0; i < labelArray.Length; ++i)
            {
                labelArray[i].SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }
		#region Method
		
		// テキストビュー全体のデリゲート設定
		public void SetTextViewDelegate(aeUITextViewComponentDelegate _delegate)
		{
			m_text_view_delegate = _delegate;
		}
		
		public void SetTextColor(Color color)
		{
			m_text_color = color;
		}
		public void SetBorderColor(Color color)
		{
			m_border_color = color;
		}
		
		public Color GetBorderColor()
		{
			return m_border_color;
		}
		
		public void SetTextFontSize(int font_size)
		{
			TEXT_FONT_SIZE = font_size;
		}
		
		public void SetTextSpaceRateX(float space_rate)
		{
			m_text_space_rate.x = space_rate;
		}
		
		public void SetTextSpaceRateY(float space_rate)
		{
			m_text_space_rate.y = space_rate;
		}
		
		public void SetTextWaitTime(float wait_time)
		{
			// Both values change: the field applies to labels added afterward, and TEXT_WAIT_TIME
			// is what DrawText and DrawStart pass to the reveal coroutine.
			m_text_wait_time = wait_time;
			TEXT_WAIT_TIME = wait_time;
		}
		
		public void SetBold(bool flg)
		{
			m_bold_flg = flg;
		}
		public void SetShadow(bool flg)
		{
			m_shadow_flg = flg;
		}
		public void SetBorder(bool flg)
		{
			m_border_flg = flg;
		}
		
		public void SetAlpha(float alpha)
		{
			// Labels read this through GetLabelRootColor; only the alpha changes.
			m_label_root_color.a = alpha;
			m_update_root_color_flg = true;
		}
		
		private void AddTextCode(string str, bool drawFlag)
		{
			if(str == null) return;
			
			int len = str.Length;
			for(int i = 0; i < len; ++i)
			{
				// Splits the string per UTF-16 char, so a newline becomes a break code and every
				// other char, spaces included, gets its own label; "ab\nc" gives Label a, Label b,
				// EnterCode, Label c.
				string body_code = str.Substring(i, 1);
				if(body_code.CompareTo("\n") == 0)
				{
					AddCode(eCodeType.EnterCode, string.Empty);
				}
				else
				{
					AddLabel(body_code, drawFlag);
				}
			}
			
		}
		
		/// <summary>
		/// テキストをセットし描画させる
		/// </summary>
		public void DrawText(string str)
		{
			ClearText();
			AddTextCode(str, true);
			// The reveal coroutine started next waits on m_draw_ok_flg until this layout has
			// finished.
			CallDrawReady_Couroutine();
			
			// Started by name so DrawStart and DrawAll can stop it by name, and ClearText can stop
			// it with all others.
			StartCoroutine("DrawTextAnime_Couroutine", TEXT_WAIT_TIME);
		}
		
		/// <summary>
		/// テキストをセットする
		/// </summary>
		public void SetText(string str)
		{
			ClearText();
			AddTextCode(str, false);
			CallDrawReady_Couroutine();
		}
		
		/// <summary>
		/// テキストを加える
		/// </summary>
		public void AddText(string str)
		{
			// Appends without laying out; positions are computed on the next DrawStart or DrawAll.
			AddTextCode(str, false);
		}

		/// <summary>
		/// 指定待機時間を加える
		/// </summary>
		public void AddWait(float wait_time)
		{
			// Wait codes add delay during the reveal only; layout skips them.
			AddCode(eCodeType.Wait, wait_time);
		}

		// 表示開始 デバッグ用
		public void DrawStart()
		{
			StopCoroutine("DrawTextAnime_Couroutine");
			StopCoroutine("DrawAll_Couroutine");
			
			CallDrawReady_Couroutine();
			
			StartCoroutine("DrawTextAnime_Couroutine", TEXT_WAIT_TIME);
		}
		
		// 全量表示 デバッグ用	
		public void DrawAll()
		{
			StopCoroutine("DrawTextAnime_Couroutine");
			StopCoroutine("DrawAll_Couroutine");
			
			CallDrawReady_Couroutine();
			
			StartCoroutine("DrawAll_Couroutine");
		}
		
		// テキストをクリアする
		public void ClearText()
		{
			// Stops any pending layout or reveal before the code list is cleared; of the style
			// flags only bold is reset below, so shadow and border settings carry over to the next
			// text.
			StopAllCoroutines();
			
			m_codeList.Clear();
			
			// Each moved child leaves the root, so child 0 is always the next one, and the loop
			// ends when the root is empty.
			while (m_text_root_transform.childCount > 0)
			{
				// キャッシュへ戻す
				Transform removeTransform = m_text_root_transform.GetChild(0);
				removeTransform.transform.parent = null;
				AddFontObjectCache( removeTransform.gameObject );
			}
			
			// 装飾コード
			m_bold_flg = false;
			
			m_draw_ok_flg = false;
			m_draw_ready_flg = false;
			
			// 描画準備完了済ラベルカウント用
			m_label_draw_ready_count = 0;
			
			// その他
			m_text_break_height = 0;
			m_text_max_line_width = 0;
		}
		#endregion

		private aeUILabel AddLabel(string code, bool drawFlg)
		{
			// The index is the child count before this label is parented, so labels are numbered
			// 0, 1, 2 in the order added; index 3 with "A" is named "label:03:A".
			int label_index = m_text_root_transform.childCount;
			string name = "label:" + string.Format("{0:00}", label_index) + ":" + code;
			
			GameObject newLabelObject = GetCachedFontObject();
			newLabelObject.name = name;
			
			// Pooled objects carry an aeUIAnimeLabel and an aeUILabelStyle from CreateFontObject.
			aeUILabel label = newLabelObject.GetComponent<aeUIAnimeLabel>();
			aeUILabelStyle labelStyle = newLabelObject.GetComponent<aeUILabelStyle>();
			
			label.SetLabelRootDelegate(this);
			label.SetLabelIndex(label_index);
			label.SetDrawWaitTime(m_text_wait_time);
			label.SetLabelSpaceRate(m_text_space_rate);
			
			Transform labelTransform = label.transform;
			labelTransform.parent = m_text_root_transform;
			labelTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			labelTransform.localScale = Vector3.one;
			
			// フォント設定
			label.LABEL_COLOR = m_text_color;
			label.SetFontSize(TEXT_FONT_SIZE);
			label.SetLabel(code);
			// Label codes are added in the same order as the children, so layout and reveal follow
			// the text order.
			AddCode(eCodeType.Label, label);
			
			// 装飾設定
			labelStyle.SetBorder(m_border_flg, m_border_color);
			// The border is applied before bold and shadow: bold is suppressed while a border is
			// on, and SetShadow then puts the shadows under the border labels.
			labelStyle.SetBold(m_border_flg == false ? m_bold_flg : false);
			labelStyle.SetShadow(m_shadow_flg);
			
			// Matches the new label's renderers to whether this component is enabled, as OnEnable
			// and OnDisable do for existing labels.
			SetChildEnable(labelTransform, base.enabled);

			return label;
		}
		
		private GameObject GetCachedFontObject()
		{
			GameObject font_object = null;
			// Takes the first pooled object, detaching and reactivating it, and creates a new one
			// when the pool is empty.
			if(m_cache_parent_trans.childCount > 0)
			{
				// フォンズキャッシュから取得する
				Transform child_trans = m_cache_parent_trans.GetChild(0);
				child_trans.parent = null;
				font_object = child_trans.gameObject;
				font_object.SetActive(true);
			}
			else
			{
				// 新規作成
				font_object = CreateFontObject();
			}
			return font_object;
		}

		private GameObject CreateFontObject()
		{
			GameObject font_object = aeGameObject.Create( "__label_object" );
			font_object.AddComponent<aeUIAnimeLabel>();
			font_object.AddComponent<aeUILabelStyle>();
			return font_object;
		}
		
		private void AddFontObjectCache(GameObject font_object)
		{
			// Deactivated and parented under the cache so GetCachedFontObject finds it as a cache
			// child.
			font_object.SetActive(false);
			font_object.transform.parent = m_cache_parent_trans;
		}
		
		/// <summary>
		/// コードを蓄積させる
		/// </summary>
		protected void AddCode(eCodeType codeType, object codeValue)
		{
			Hashtable data = new Hashtable();
			data.Add("type", codeType);
			data.Add("value", codeValue);
			
			m_codeList.Add(data);
		}
		
		/// <summary>
		/// DrawReady_Couroutineコルーチンを呼び出す
		/// </summary>
		private void CallDrawReady_Couroutine()
		{
			// Repeated calls before layout finishes start only one layout coroutine; the flag
			// clears at the end of layout or in ClearText.
			if (m_draw_ready_flg == false)
			{
				m_draw_ready_flg = true;
				StartCoroutine("DrawReady_Couroutine");
			}
		}
		
		/// <summary>
		/// アンカー計算と
		/// </summary>
		private IEnumerator DrawReady_Couroutine()
		{
			// Gives labels a frame, then loops until all labels have reported ready; with no
			// labels both counts are zero and layout goes ahead.
			yield return 0;
			
			//すべての描画準備が整うまでまつ
			while (m_label_draw_ready_count < m_text_root_transform.childCount)
			{
				yield return 0;
			}
			
			//改行を含む座標取得
			float posX = 0.0f;
			float posY = 0.0f;
			
			float max_line_width = 0.0f;
			
			bool forceEndFlg = false;
			
			foreach(Hashtable data in m_codeList)
			{
				if (forceEndFlg == true)
				{
					break;
				}
				
				switch ((eCodeType)data["type"])
				{
				case eCodeType.Label:
					aeUILabel label = data["value"] as aeUILabel;
					Transform labelTransform = label.transform;
					
					// Line height becomes the tallest label seen on the current line.
					if (m_text_break_height == 0f || m_text_break_height < label.GetHeight())
					{
						m_text_break_height = label.GetHeight();
					}
					
					// 描画サイズを制限するのであれば
					if (DRAW_AREA_WIDTH > 0.0f && posX + label.GetWidth() > DRAW_AREA_WIDTH)
					{
						// 行に何も書いてない場合は何もせずぬける
						if (posX == 0.0f)
						{
							// A label wider than the whole area on an empty line stops layout; it
							// and every later label keep the origin position set in AddLabel.
							forceEndFlg = true;
							break;
						}
						
						// Reached when wrapping: with DRAW_AREA_WIDTH 100 and labels 30 wide at
						// rate 1, labels sit at x 0, 30 and 60, the fourth would end at 120 so it
						// wraps, and the line records width 90.
						if (max_line_width < posX)
						{
							max_line_width = posX;
						}
						
						posX = 0.0f;
						// A wrap steps down by the line height times the label's Y space rate.
						posY -= m_text_break_height * label.GetLabelSpaceRateY();
						
						m_text_break_height = 0.0f;
					}
					
					labelTransform.localPosition = new Vector3(posX, posY, 0.0f);
					posX += label.GetWidth() * label.GetLabelSpaceRateX();
					
					break;
					
				case eCodeType.EnterCode:
					if (max_line_width < posX)
					{
						max_line_width = posX;
					}
					
					posX = 0.0f;
					// An explicit line break steps down by the plain line height, without the
					// space rate.
					posY -= m_text_break_height;
					m_text_break_height = 0.0f;
					break;
				}
			}
			
			if (max_line_width < posX)
			{
				max_line_width = posX;
			}
			m_text_max_line_width = max_line_width;
			m_text_max_height = m_text_break_height + Mathf.Abs(posY);
			
			//ラベルの描画を開始できます
			m_draw_ok_flg = true;
			// Clearing the pending flag lets a later call start a new layout, and m_set_anchor_flg
			// makes UpdateAnchor apply the new size.
			m_draw_ready_flg = false;
			
			m_set_anchor_flg = true;
		}

		private IEnumerator DrawTextAnime_Couroutine( float base_wait_time )
		{
			
			//描画OKが出るまで待ち
			while (m_draw_ok_flg == false)
			{
				yield return 0;
			}
			
			// Positions the root before the first character is shown, without waiting for the next
			// Update.
			UpdateAnchor();
			
			int codeIndex = 0;
			foreach(Hashtable data in m_codeList)
			{
				// Pause is checked before each code, so it takes effect between characters and
				// waits, not during a WaitForSeconds already running.
				while(m_pause_flg)
				{
					yield return 0;
				}

				switch ((eCodeType)data["type"])
				{
				case eCodeType.Label:
					aeUILabel label = data["value"] as aeUILabel;
					
					// This wait came from m_text_wait_time when the label was added; zero shows
					// the label with no delay.
					float waitTime = label.GetDrawWaitTime();
					if(waitTime > 0)
					{
						yield return new WaitForSeconds(waitTime);
					}
					
					if (m_text_view_delegate != null)
					{
						// codeIndex counts label codes only, so it is the character's position,
						// with breaks and waits skipped.
						m_text_view_delegate.OnTextViewWillDrawStart(this, codeIndex);
					}

					// 表示開始させる
					label.DrawStart();
					++codeIndex;
					break;
				case eCodeType.Wait:
					float wait_time = (float)data["value"];
					yield return new WaitForSeconds(wait_time);
					break;
				}
			}
		}
		
		/// <summary>
		/// [Debug]テキストを全量を描画させる
		/// </summary>
		private IEnumerator DrawAll_Couroutine()
		{
			
			//描画OKが出るまで待ち
			while (m_draw_ok_flg == false)
			{
				yield return 0;
			}
			
			UpdateAnchor();
			
			int childCount = m_text_root_transform.childCount;
			int index = 0;
			
			while (index < childCount)
			{
				Transform childTransform = m_text_root_transform.GetChild(index);
				// Calls DrawAll on the aeUIDrawCode component of every current child of the root.
				aeUIDrawCode drawCodeComponent = childTransform.GetComponent<aeUIDrawCode>();
				drawCodeComponent.DrawAll();
				
				++index;
			}
			
		}
		
		//親ラベルからの継承
		public Color GetLabelRootColor()
		{
			return m_label_root_color;
		}
		public Color GetLabelEditColor()
		{
			return m_label_edit_color;
		}
		public Font GetLabelRootFont()
		{
			return TEXT_FONT;
		}
		public float GetLabelRootAlphaAnmTime()
		{
			return ALPHA_ANM_TIME;
		}
		public void OnLabelDrawReady(aeUILabel labelComponent)
		{
			// Each non-null report advances the count that DrawReady_Couroutine waits on.
			if (labelComponent != null)
			{
				++m_label_draw_ready_count;
			}
		}
		public void OnLabelDrawEnded(aeUILabel labelComponent)
		{
			// Fires the end callback when the label with the last index finishes; with 5 labels
			// that is index 4.
			if (labelComponent.GetLabelIndex() == m_text_root_transform.childCount-1)
			{
				if (m_text_view_delegate != null)
				{
					m_text_view_delegate.OnTextViewDrawEnded(this);
				}
			}
		}
		public bool IsPause()
		{
			return m_pause_flg;
		}
		public bool IsColorEdited()
		{
			return m_color_edit_flg;
		}
		
		public void Pause()
		{
			m_pause_flg = true;
		}			

		public void Resume()
		{
			m_pause_flg = false;
		}			
		
		public int GetRenderQueue()
		{
			// 3000 is Unity's Transparent render queue and DEPTH offsets within it, so DEPTH 5
			// gives 3005.
			return 3000 + DEPTH;
		}
		
	}
		
}

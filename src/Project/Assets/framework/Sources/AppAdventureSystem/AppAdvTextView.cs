/*
 * Runs the adventure text window. Create loads the frame prefab in a coroutine one frame later,
 * caches its sprites, name parts, tap indicator and main text view, registers a layer, and sets
 * the created flag last. The other methods dereference these cached objects, so call them only
 * once HasCreate returns true. SetTextData turns parsed text tokens into calls on the main text
 * view, and DrawStart or DrawAll shows the text. The text view then calls back into this object,
 * which shows the tap indicator and forwards to the registered delegates. FadeIn and FadeOut step
 * SetAlpha once per frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace nortaRel
{
	using aeText;
	using aeUnityEngine;

	//ADVテキスト
	public class AppAdvTextView : aeBase, aeUITextViewDelegate
	{
		private delegate void OnTextViewSilentStart(aeUITextView textViewComponent);
		private delegate void OnTextViewSilentEnd(aeUITextView textViewComponent);
		public delegate void OnTextDrawStart(aeUITextView textViewComponent, int labelIndex);
		public delegate void OnTextDrawEnded(aeUITextView textViewComponent);
        public delegate void OnTextWindowFadeEnded(AppAdvTextView textViewComponent);		//テキストウィンドウのフェード終了時

        private GameObject m_text_window;					//テキストウィンドウ
		private aeUITextView m_main_text_view;				//メインテキスト
        private aeUITextViewComponent m_name_text_compo;    //名前

        private GameObject m_name_base;						//ネームベース
		private string m_now_name = string.Empty;			//現在の名前

        private UISprite [] m_sprite_list;                  //スプライトリスト
		/// <summary>
		/// Last alpha applied by SetAlpha. OnTextViewDrawEnded reads it so the tap indicator stays
		/// hidden while the window is fully faded out.
		/// </summary>
		private float m_alpha = 1f;							//アルファ値
		private GameObject m_next_tap_object;				//次へタップ
		private string m_plane_text = string.Empty;			//テキスト全体

		private bool m_create_flg = false;					//生成フラグ
		/// <summary>
		/// ColorEnd restores this fixed black rather than the previous colour, so a colour inside
		/// another colour does not return to the outer one.
		/// </summary>
		private Color default_color = new Color( 0.0f, 0.0f, 0.0f );	//デフォルト色
        /// <summary>
        /// Stays -1 until CreateCoroutine registers the layer.
        /// </summary>
        private long m_layer_id = -1;                               //レイヤーID

        private OnTextViewSilentStart m_silent_start_delegate = null;
        private OnTextViewSilentEnd m_silent_end_delegate = null;
        private OnTextDrawStart m_text_draw_start_delegate = null;
        private OnTextDrawEnded m_text_draw_ended_delegate = null;

        //生成
        public void Create()
        {
            aeCoroutine.Execution( this.CreateCoroutine() );
        }

        //生成コルーチン
        private IEnumerator CreateCoroutine()
        {
            // Waits one frame before loading, so none of the fields are set when Create returns.
            yield return 0;

            m_text_window = aeResource.Load<GameObject>(
                            aeResource.eTag.None,
                            "2D/UI/Prefab/UIP_ADV_TextFrame",
                            true
                           );

            //アイテムテーブル
            AppItemTableComponent item_table_compo = m_text_window.GetComponent<AppItemTableComponent>();

            //スプライトリスト取得
            m_sprite_list = m_text_window.GetComponentsInChildren<UISprite>();

            //次へタップ
            m_next_tap_object =
                item_table_compo.GetObjectFromKey( "Tap" );
            // The tap indicator stays hidden until a draw finishes or an alpha above zero is
            // applied.
            m_next_tap_object.SetActive( false );

            //ネームベース取得
			m_name_base = item_table_compo.GetObjectFromKey( "NameBase" );
			
			//ネームテキスト取得
			GameObject name_text_object =
				item_table_compo.GetObjectFromKey( "NameText" );
			m_name_text_compo = name_text_object.GetComponent<aeUITextViewComponent>();
			// The name plate starts hidden and appears only once SetName receives a non-empty
			// name.
			SetNameTextViewActive( false );
			
			//メインテキスト取得
			GameObject main_text_object =
				item_table_compo.GetObjectFromKey( "MainText" );
			m_main_text_view = new aeUITextView( main_text_object );
			// Registering this object routes the view's draw-start and draw-ended events to
			// OnTextViewWillDrawStart and OnTextViewDrawEnded.
			m_main_text_view.SetTextViewDelegate( this );

            m_layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
            aeLayerManager.SetGameObjectToPanel(m_layer_id, m_text_window);

            Transform trans = m_text_window.transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            aeLayerManager.SetRootPosition(m_layer_id, new Vector3(10000.0f, 0.0f, 0.0f));

			// The flag is set after every field is assigned, so HasCreate turns true only when the
			// window is fully usable.
			m_create_flg = true;
        }

		//名前の設定
		public void SetName( string name_text )
		{
			//nullと空の場合 -_-;
			if( name_text == null || name_text.Length == 0 ) {
				// Clearing m_now_name means that the next non-empty name is drawn again even if it
				// matches the one shown before.
				SetNameTextViewActive( false );
				m_now_name = string.Empty;
				return;
			}

			//名前が変わったら表示
			if( m_now_name != name_text ) {
				SetNameTextViewActive( true );
				m_name_text_compo.DrawText( name_text );
				m_now_name = name_text;
			}
		}
		
		//ネームテキストアクティブ
		private void SetNameTextViewActive( bool flg )
		{
			m_name_text_compo.gameObject.SetActive( flg );
			m_name_base.SetActive( flg );
		}
        
        //生成されたか
        public bool HasCreate()
        {
            return m_create_flg;
        }

        //テキストデータの設定
		public void SetTextData( List<Hashtable> text_data )
		{
			int num = text_data.Count;
			// Only the plain-text copy restarts here. The main view receives AddText calls on top
			// of whatever it already holds, and emptying it is the job of ClearText.
			m_plane_text = string.Empty;
			for( int i=0; i<num; i++ ) {
				Hashtable data = text_data[i];
				AppAdvTextAnalyzer.eTextType type = (AppAdvTextAnalyzer.eTextType)(int)data["type"];
				switch( type ) {
				case AppAdvTextAnalyzer.eTextType.NormalText:
					string text = (string)data["text"];
					m_main_text_view.AddText( text );
					m_plane_text += text;
					break;
				case AppAdvTextAnalyzer.eTextType.BoldStart:
					m_main_text_view.SetBold( true );
					break;
				case AppAdvTextAnalyzer.eTextType.BoldEnd:
					m_main_text_view.SetBold( false );
					break;
				case AppAdvTextAnalyzer.eTextType.ColorStart:
					// The components are decimal strings from 0 to 255 scaled to 0 to 1. For
					// example, "255", "128", "0" gives (1, 0.502, 0). int.Parse throws on text
					// that is not a number.
					int r = int.Parse( (string)data["color_r"] );
					int g = int.Parse( (string)data["color_g"] );
					int b = int.Parse( (string)data["color_b"] );
					m_main_text_view.SetTextColor( new Color( r / 255f, g / 255f, b / 255f ) );
					break;
				case AppAdvTextAnalyzer.eTextType.ColorEnd:
					m_main_text_view.SetTextColor( default_color );
					break;
                case AppAdvTextAnalyzer.eTextType.SilentStart:
                    if (m_silent_start_delegate != null) m_silent_start_delegate( m_main_text_view );
					break;
				case AppAdvTextAnalyzer.eTextType.SilentEnd:
                    if (m_silent_end_delegate != null) m_silent_end_delegate( m_main_text_view );
					break;
				case AppAdvTextAnalyzer.eTextType.Wait:
					string time = (string)data["wait"];
					// The wait value is parsed from its string. For example, "0.5" gives
					// AddWait(0.5f).
					m_main_text_view.AddWait( float.Parse( time ) );
					break;
				}
			}
		}
		
		//クリア
		public void ClearText()
		{
			m_main_text_view.ClearText();
        }

		//描画開始
		public void DrawStart()
		{
			m_next_tap_object.SetActive( false );
			m_main_text_view.DrawStart();
		}

		//すべて表示する
		public void DrawAll()
		{
			m_main_text_view.DrawAll();
		}

		//テキストビューテキストの取得 そのままテキスト
		public string GetTextViewText()
		{
			return m_plane_text;
		}
		
		//行数
		public int GetLineCount()
		{
			// Counts CR and LF characters by removing them and comparing lengths. "a\nb" gives 1
			// and "a\r\nb" gives 2, so the result is the number of line-break characters, not the
			// number of lines.
			return m_plane_text.Length - m_plane_text.Replace("\r", string.Empty).Replace("\n", string.Empty).Length;
		}

		//テキストの中の文字数
		public static int CountChar( string s, char c )
		{
			// Uses the same removal trick. For "banana" and 'a', 6 - 3 = 3.
			return s.Length - s.Replace( c.ToString(), string.Empty ).Length;
		}
		
		//アルファ値の設定
		private void SetAlpha( float alpha )
		{
			m_alpha = alpha;
			// The sprite list is null-checked, but the name and main views below are not, so this
			// works only after creation.
			if( m_sprite_list != null ) {
                int num = m_sprite_list.Length;
                for (int i = 0; i < num; i++)
                {
					m_sprite_list[i].alpha = alpha;
				}
			}
            m_name_text_compo.SetAlpha(alpha);
            m_main_text_view.SetAlpha(alpha);

			// The tap indicator shows at any alpha above zero, so it is visible during a fade as
			// well.
			if( alpha <= 0f ) {
				m_next_tap_object.SetActive( false );
			} else {
                m_next_tap_object.SetActive( true );
			}
		}
		
        //フェードアウト
        public void FadeOut( float time, OnTextWindowFadeEnded call_back )
        {
            aeCoroutine.Execution(this.FadeOutCoroutine( time, call_back ));
        }

        //フェードイン
        public void FadeIn( float time, OnTextWindowFadeEnded call_back )
        {
            aeCoroutine.Execution(this.FadeInCoroutine( time, call_back ));
        }
        
        //フェードアウトコルーチン
        private IEnumerator FadeOutCoroutine( float time, OnTextWindowFadeEnded call_back )
        {
            float now_time = 0.0f;

            //すぐに終わるなら
            if( time == 0f )
            {
                SetAlpha(0.0f);

                // The callback is invoked without a null check, so callers must pass one.
                call_back(this);

                yield break;
            }

            float alpha = 1.0f - ( now_time / time );
			while( true ) 
            {
                // Time is accumulated before the check. With time 0.5 and frames of 0.2, alpha
                // goes 0.6, then 0.2, and at 0.6 > 0.5 it is forced to 0 and the loop ends before
                // the callback.
                now_time += aeTime.GetDeltaTime();
                alpha = 1.0f - ( now_time / time );
                if (now_time > time)
                {
                    alpha = 0.0f;
                    SetAlpha(alpha);
                    break;
                }
                SetAlpha(alpha);
				
				yield return 0;
            }

            call_back(this);
        }

        //フェードインコルーチン
        private IEnumerator FadeInCoroutine( float time, OnTextWindowFadeEnded call_back )
        {
            float now_time = 0.0f;

            //すぐに終わるなら
            if( time == 0f )
            {
                SetAlpha(1.0f);

                call_back(this);

                yield break;
            }

            float alpha = now_time / time;
			while( true ) 
            {
                now_time += aeTime.GetDeltaTime();
                // Mirrors the fade-out. With time 0.5 and frames of 0.2, alpha goes 0.4, then 0.8,
                // and then it is clamped to 1.
                alpha = now_time / time;
                if (now_time > time)
                {
                    alpha = 1.0f;
                    SetAlpha(alpha);
                    break;
                }
                SetAlpha(alpha);
				
				yield return 0;
            }

            call_back(this);
        }

		//文字が表示されるとき
		private void SetSilentStartDelegate( OnTextViewSilentStart method )
		{
			m_silent_start_delegate = method;
		}
		/// <summary>
		/// The registered method receives every draw-start event that the main text view reports
		/// through OnTextViewWillDrawStart.
		/// </summary>
		public void SetTextViewWillDrawStartDelegate( OnTextDrawStart method )
		{
            m_text_draw_start_delegate = method;
        }
		//文字が表示され終わったとき
		private void SetSilentEndDelegate( OnTextViewSilentEnd method )
		{
            m_silent_end_delegate = method;
        }
		public void SetTextViewDrawEndedDelegate( OnTextDrawEnded method )
		{
            m_text_draw_ended_delegate = method;
        }

        //描画開始パラメータ呼び出し
		public void OnTextViewWillDrawStart( aeUITextView textViewComponent, int labelIndex )
		{
            if (m_text_draw_start_delegate != null) m_text_draw_start_delegate(textViewComponent, labelIndex);
		}

        //ドローエンドパラメータ呼び出し
		public void OnTextViewDrawEnded( aeUITextView textViewComponent )
		{
			// The tap indicator appears at the end of a draw only while the window is not fully
			// transparent.
			if( m_alpha != 0.0f ) {
				m_next_tap_object.SetActive( true );
			}
            if (m_text_draw_ended_delegate != null) m_text_draw_ended_delegate( textViewComponent );
		}
		
		//リリース
		public void Release()
		{
            // Release drops the delegates and the window reference without destroying the window.
            // After this call, SetActive has no effect.
            m_silent_start_delegate = null;
            m_silent_end_delegate = null;
            m_text_draw_start_delegate = null;
            m_text_draw_ended_delegate = null;

			m_text_window = null;
		}

		//非表示にする  OFF：画面下まで移動
		public void SetActive( bool active )
		{
			if( m_text_window != null ) {
				// Hiding moves the window below the screen instead of deactivating it. For
				// example, a height of 1280 puts it at y = -1280.
				m_text_window.transform.localPosition = active ? Vector3.zero : new Vector3( 0f, -aeViewPort.GetScreenHeight(), 0f );
			}
		}
	}
}

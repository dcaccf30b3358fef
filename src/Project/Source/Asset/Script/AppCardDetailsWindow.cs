/*
 * A single shared card details popup that fills a prefab with one card's data, lets the user
 * toggle its protect (favorite) state, play its voice and view an enlarged still, then closes on
 * OK. GetInstance builds it lazily; Show records the protect state at opening, runs Create once to
 * load the prefab and wire every button handler, then CreateObject fills each detail entry and
 * starts the image and voice loads before making the window visible. Execution polls the voice
 * download to unlock the voice button. OK compares the current protect state with the one recorded
 * at Show and only sends AppRequestCardUpdate when they differ; both the unchanged path and
 * OnSuccess close through HiddenOnButtonAnimationEnd, which restores the cameras, clears caches if
 * asked and calls the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implementing ResponseCardUpdate lets OnOkButton pass this instance to AppRequestCardUpdate,
/// which answers through OnSuccess or OnError.
/// </summary>
public class AppCardDetailsWindow : aeObjectTask, AppRequestCardUpdate.ResponseCardUpdate
{
	#region 定数宣言
	/// <summary>
	/// Loaded by Create only while m_game_object is null, so the prefab is instantiated once per
	/// instance and reused by later Show calls.
	/// </summary>
	protected const string WINDOW_PREFAB_PATH = "2D/UI/Prefab/UIP_CardDetailsWindow";
	
	// 詳細画面オブジェクトID
	public enum eDetailsObjectID
	{
		CardTitle = 0, // カードの名前
		Reality, // リアリティ
		WeaponType, // 武器タイプ
		Cost, // コスト
		Grow, // 成長タイプ
		Expandable, // 拡張可能
		Level, // レベル
		Exp, // 経験値
		RemineCount, // 残弾数
		Attack, // 攻撃力
		Recover, // 回復力
		Skill, // スキル
		Still, // 静止画
		Favorite, // プロテクト
	}
	
	// 経験値ゲージオブジェクトID
	public enum eExpGaugeObjectID
	{
		/// <summary>
		/// The names are looked up as keys in the Exp entry's own item table.
		/// </summary>
		Num = 0, // 数値
		Gauge, // ゲージ
	}
	
	// ウィンドウオブジェクトID
	protected enum eWindowObjectID
	{
		/// <summary>
		/// The names are used as keys into the window root's item table by Create and CreateObject.
		/// </summary>
		CardDetails = 0, // カード詳細画面
		OkButton, // 確定ボタン
		StillFull, // 静止画（拡大）
		FovariteButton, // お気に入りボタン
		VoiceButton, // ボイスボタン
		FullImageButton, // 静止画拡大ボタン
		FullImageAnimation, // 静止画拡大アニメーション
	}
	
	// フラグ
	protected enum eFlag
	{
		/// <summary>
		/// Values are bit indices passed to m_flag.On, Off and IsOn.
		/// </summary>
		ProtectState = 0, // プロテクト状態フラグ
		VoiceLoading, // ボイスローディング
		Active, // 表示中
	}
		
	// オブジェクト名
	protected const string LABEL_OBJECT_NAME = "Value"; // ラベルオブジェクト
	protected const string SLIDER_OBJECT_NAME = "Slider"; // スライダーオブジェクト
	protected const string STILL_OBJECT_NAME = "Still"; // 静止画オブボジェクト
	protected const string SKILL_OBJECT_NAME = "Skill"; // スキルオブジェクト
	
	// アクティブ管理オブジェクト
	protected const string FAVORITE_ON = "FovariteOn"; // お気に入り有効化
	protected const string FAVORITE_OUT = "FovariteOut"; // お気に入り無効化
	/// <summary>
	/// X position given to the favorite buttons' parent when a voice button sits beside them;
	/// without a voice the parent is moved to x = 0 instead.
	/// </summary>
	protected const int BUTTON_LEFT_POS = -164;
	
	// ゲージ枠色管理テーブル
	protected static readonly Dictionary<AppSkillDataHelper.eBubleAttackType, Color> GAUGE_FRAME_COLLOR
		= new Dictionary<AppSkillDataHelper.eBubleAttackType, Color>()
	{
		{AppSkillDataHelper.eBubleAttackType.SingleShoot, new Color(0.565f, 0.827f, 0.996f)},
		{AppSkillDataHelper.eBubleAttackType.ContinuouslyShoot, new Color(0.675f, 0.89f, 0.576f)},
		{AppSkillDataHelper.eBubleAttackType.ChargeShoot, new Color(0.996f, 0.761f, 0.565f)},
		{AppSkillDataHelper.eBubleAttackType.BomShoot, new Color(0.996f, 0.659f, 0.663f)},
		{AppSkillDataHelper.eBubleAttackType.ALL, new Color(0.91f, 0.996f, 0.82f)},
	};
	#endregion
	
	#region メンバ変数
	// ゲームオブジェクト本体
	protected GameObject m_game_object = null;
	
	//================================================================================
	// 管理系 
	//================================================================================
	private static AppCardDetailsWindow m_instance = null;

	// 表示中データ
	protected AppCardDataInterface m_card;
	/// <summary>
	/// The same object as m_card cast to AppUserCard; Show, CreateObject and the favorite and OK
	/// handlers call methods on it without a null check, so the card passed to Show must be an
	/// AppUserCard.
	/// </summary>
	protected AppUserCard m_user_card;

	// お気に入り
	protected GameObject m_fovarite_object;
	protected GameObject m_fovarite_on_button;
	protected GameObject m_fovarite_off_button;

	/// <summary>
	/// Called at the end of HiddenOnButtonAnimationEnd after the window is hidden; may be null.
	/// </summary>
	protected OnOkButtonDelegate m_on_ok = null;
	// ボイス再生中 IDは-1で再生無し
	protected long m_playing_voice = -1;
	
	// ボイスボタン
	protected GameObject m_voice_button_oobject = null;

	//================================================================================
	// 静止画拡大 
	//================================================================================
	protected AppUITextureComponent m_full_texture; // 静止画（拡大）テクスチャ
	/// <summary>
	/// Set by OnOkButton and read by HiddenOnButtonAnimationEnd, which waits for this button's
	/// animation to stop and then re-enables it.
	/// </summary>
	protected aeUIButtonComponent m_animation_button; // アニメーションさせたボタン
	/// <summary>
	/// Collider of the enlarged-image close button, switched off while ChangeImage loads so the
	/// enlarged view cannot be closed mid-load.
	/// </summary>
	protected Collider	m_still_collider;	// 静止画ボタンのコライダー

	/// <summary>
	/// Handle of the second UI root obtained in Create; every camera toggle in this class passes
	/// it.
	/// </summary>
	protected long m_handle_id = 0; // UIRootSecondハンドルID

	// OKボタンイベント
	protected aeUIButtonComponent m_ok_button;
	
	// 静止画閉じるボタン
	protected aeUIButtonComponent m_full_close_button;
	
	// 閉じる時に画像キャッシュを削除するか
	protected bool  m_delete_cache = false;
	/// <summary>
	/// OnFullImageButton compares this texture with m_full_texture to tell whether the enlarged
	/// view still only holds the normal-size image.
	/// </summary>
	protected UITexture m_normal_texture;
	
	// 静止画拡大ボタン
	protected aeUIButtonComponent m_full_image_button;
	
	// 静止画拡大用のテクスチャを入れ替えた時にPanel配下にくっつけたいのでWidgetを取得しておく
	protected UIPanel	m_panel;
	
	// 静止画（拡大）アニメーション
	protected aeUIAnimationComponent m_full_image_animation_object;
	// フラグ
	protected aeFlag m_flag;
	// アニメーション用アルファ 
	protected AppTweenAlpha m_full_image_animation_alpha;
	#endregion
		
	
	#region 初期化
	// コンストラクタ処理
	public AppCardDetailsWindow()
	{
		// Registration hands the instance to the task manager, which is what calls Execution; it
		// happens in the constructor so every instance GetInstance creates is registered.
		aeObjectTaskManager.GetInstance().RegistTask (this, 100);
		m_flag = new aeFlag();
	}
	#endregion
	
	#region 取得
	// インスタンス取得
	public static AppCardDetailsWindow GetInstance()
	{
		// Lazy creation; Release sets m_instance back to null, so the next call builds and
		// registers a fresh instance.
		if (m_instance == null)
		{
			m_instance = new AppCardDetailsWindow();
		}

		return m_instance;
	}
	#endregion
	
	#region 削除
	// 削除確認処理
	public override void Release() 
	{
		// Base release runs first, then references are dropped so a later GetInstance starts from
		// an empty state.
		base.Release();
		
		m_game_object = null;
		m_instance = null;
		m_card = null;
		m_fovarite_object = null;
		m_fovarite_on_button = null;
		m_fovarite_off_button = null;
		m_on_ok = null;
		m_voice_button_oobject = null;
		m_playing_voice = -1;
		m_full_texture = null;
		m_full_close_button = null;
		m_full_image_button = null;
		
		m_panel = null;
	}
	#endregion
	
	#region 表示
	// 表示
	public virtual void Show(AppCardDataInterface card, OnOkButtonDelegate on_ok, bool delete_cache)
	{
		// Stays on until HiddenOnButtonAnimationEnd clears it as its last step.
		m_flag.On((int)eFlag.Active);
		m_on_ok = on_ok;
		m_card = card;
		m_user_card = card as AppUserCard;
		
		// 表示開始時のプロテクト状態を記録
		if(m_user_card.GetProtected())
		{
			// OnOkButton compares this snapshot with the card's current state, so toggling
			// favorite an even number of times sends no request.
			m_flag.On((int)eFlag.ProtectState);
		}
		else
		{
			m_flag.Off((int)eFlag.ProtectState);
		}

		// オブジェクト生成
		if (m_game_object == null)
		{
			// Only the first Show builds the prefab and registers handlers; later calls reuse
			// them.
			Create();
		}
		
		// Other UI cameras stay off while the window is open; HiddenOnButtonAnimationEnd turns
		// them back on.
		aeLayerManager.SetOtherUICameraActive(m_handle_id, false);
		// Kept hidden while CreateObject fills it; CreateObject activates it again at the end of
		// both voice branches.
		m_game_object.SetActive(false);
		m_delete_cache = delete_cache;
		
		CreateObject();
	}

	// 表示確認
	public bool IsActive()
	{
		return m_flag.IsOn((int)eFlag.Active);
	}
	#endregion

	
	
	#region 更新
	/**
	 * 実行処理
	 */
	public override void Execution()
	{
		base.Execution();

		// Polled every frame; the voice button collider disabled in CreateObject is re-enabled
		// once the voice manager reports its loading finished.
		if (m_flag.IsOn((int)eFlag.VoiceLoading) && AppCardVoiceManager.GetInstance().IsLoadEnd())
		{
			m_flag.Off((int)eFlag.VoiceLoading);
			m_voice_button_oobject.collider.enabled = true;
		}
	}

	#region セットアップ処理
	/**
	 * オブジェクト配置
	 */
	protected virtual void CreateObject()
	{
		// カード画像の読み込み開始
		AppCardAssetManager.GetInstance().StartLoad(m_card.GetResourceID(), new AppCardAssetManager.eCardSize[]{ AppCardAssetManager.eCardSize.Normal });

		AppItemTableComponent window_table = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);
		AppItemTableComponent details = aeGameObject.GetComponent<AppItemTableComponent>(window_table.GetObjectFromKey(eWindowObjectID.CardDetails.ToString()));
		// Computed once before the loop and shared by the ammo, attack and recover entries.
		AppWeaponParameter parameter = AppWeaponParameter.GetWeaponStatus(m_user_card);
		
		// Clearing this lets the still's load callback put the normal texture here too, which is
		// the condition OnFullImageButton checks before loading the full-size image.
		m_full_texture.mainTexture = null; // 拡大テクスチャを解除
		
		// 詳細オブジェクト配置
		string[] enumList = Enum.GetNames(typeof(eDetailsObjectID));
		for (int i = 0; i < enumList.Length; i++)
		{
			// Each enum name doubles as the key of its entry in the details table.
			GameObject target = details.GetObjectFromKey(enumList[i]);

			UILabel label = null;
			switch ((eDetailsObjectID)i)
			{
			case eDetailsObjectID.CardTitle : // カード名
				label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				if (label != null)
				{
					label.text = m_card.GetName();
				}
				break;
				
			case eDetailsObjectID.Reality: // リアリティ
				UISprite reality = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				// The sprite name is "Flame_" followed by the eReality member name that matches
				// the card's rarity value.
				reality.spriteName = "Flame_" + (AppSkillDataHelper.eReality)m_card.GetRarity();
				reality.MakePixelPerfect(); // 位置調整
				break;
				
			case eDetailsObjectID.WeaponType: // タイプ
				UISprite weapon = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(target, "Type"));
				weapon.spriteName = "InfoFlame_" + m_card.GetAttackType();
				weapon.MakePixelPerfect(); // 位置調整
				break;
				
			case eDetailsObjectID.Cost: // コスト
				AppNumberComponent cost = aeGameObject.GetComponent<AppNumberComponent>(target);
				cost.SetNumber(m_card.GetCost());
				break;
				
			case eDetailsObjectID.Grow: // 成長タイプ
				label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				if (label != null)
				{
					label.text = AppWeaponParameter.GetGrowTypeName(m_card.GetGrowType());
				}
				break;
				
			case eDetailsObjectID.Expandable: // 拡張可能
				// 拡張回数分のアイコンを並べる
				Transform expand_parent = target.transform;
				int expand_count = m_user_card.GetExpandedCount();
				// Spacing between icons equals the first icon's width; for example a width of 30
				// with three expansions gives x positions 0, 30 and 60.
				float offset = aeGameObject.GetComponent<UISprite>(expand_parent.GetChild(0).gameObject).width;
				// The first child acts as a template and is copied expand_count - 1 times; with
				// one template child and a count of 3 this yields three icons.
				if (expand_parent.childCount < expand_count)
				{
					// 足りないので複製
					Transform child = expand_parent.GetChild(0);
					GameObject child_obj = child.gameObject;
					for (int j = 1; j < expand_count; j++)
					{
						GameObject copy = aeGameObject.Copy<GameObject>(child_obj);
						copy.transform.parent = child.parent;
						copy.transform.localScale = Vector3.one;
					}
				}
				else if (expand_parent.childCount > expand_count)
				{
					// Children are deleted from the front until the count matches, but the last
					// one is only deactivated, so a count of 0 leaves one hidden template for
					// later copying; for example 4 children and a count of 2 deletes two.
					do
					{
						if (expand_parent.childCount == 1)
						{
							expand_parent.GetChild(0).gameObject.SetActive(false);
							break;
						}
						else
						{
							aeGameObject.DeleteImmediate(expand_parent.GetChild(0).gameObject);
						}
					} while (expand_parent.childCount != expand_count);
					
				}
				// 表示位置調整
				{
					Vector3 pos = Vector3.zero;
					// Positions the first expand_count icons left to right and reactivates any
					// that an earlier count of 0 hid.
					for (int j = 0; j < expand_count; j++)
					{
						Transform child = expand_parent.GetChild(j);
						if (!child.gameObject.activeSelf)
						{
							child.gameObject.SetActive(true);
						}
						
						child.localPosition = pos;
						pos.x += offset;
					}
					
				}

				break;
				
			case eDetailsObjectID.Level: // Lv
				AppNumberComponent level = null;
				
				// 子要素の数値コンポーネントに設定
				for (int j = 0; j < target.transform.childCount; j++)
				{
					// Every child carrying a number component gets the same level and maximum
					// level.
					level = aeGameObject.GetComponent<AppNumberComponent>(target.transform.GetChild(j).gameObject);
					if (level != null)
					{
						level.SetNumber(m_user_card.GetLevel());
						level.SetCommonNumber(m_card.GetLevelMax());
						
						if (m_user_card.GetExpandedCount() > 0)
						{
							// The maximum-level number changes color only for cards that have been
							// expanded at least once.
							level.SetCommonNumberColor(AppDeckHelper.EXPANDABLED_COLLOR);
						}
						else
						{
							level.SetCommonNumberColor(Color.white);
						}
					}
				}
				
				break;
			case eDetailsObjectID.Exp: // 経験値
				AppItemTableComponent exp_window = aeGameObject.GetComponent<AppItemTableComponent>(target);
				AppNumberComponent next_exp = aeGameObject.GetComponent<AppNumberComponent>(exp_window.GetObjectFromKey(eExpGaugeObjectID.Num.ToString()));
				aeUISliderComponent gauge = aeGameObject.GetComponent<aeUISliderComponent>(exp_window.GetObjectFromKey(eExpGaugeObjectID.Gauge.ToString()));
				
				// 最大レベルに到達していたら数値表示をゼロにしておきたい
				if( m_user_card.GetLevel() == m_card.GetLevelMax() )
				{
					// At maximum level the remaining-exp number shows 0 and the gauge is full.
					next_exp.SetNumber( 0 );
					gauge.value = 1.0f;
				}
				else
				{
					next_exp.SetNumber(AppDeckHelper.GetNextExp(m_user_card));
					gauge.value = AppDeckHelper.GetExpGaugeValue(m_user_card);
				}
				
				UISprite gauge_flame = aeGameObject.GetComponent<UISprite>(aeGameObject.GetObjectChild(gauge.gameObject, "Flame"));
				// The frame color comes from GAUGE_FRAME_COLLOR; an attack type missing from that
				// table makes this indexer throw KeyNotFoundException.
				gauge_flame.color = GAUGE_FRAME_COLLOR[m_card.GetAttackType()];
				break;
			
			case eDetailsObjectID.RemineCount: // 残弾数
				label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				// Shows the computed ammo count and the card's recover value joined by a
				// multiplication sign, such as 5×3.
				label.text = parameter.GetAmmoCount().ToString() + "×" + m_card.GetAmmoRecoverPercount().ToString();
				break;
				
			case eDetailsObjectID.Attack: // 攻撃力
				label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				if (label != null)
				{
					label.text = AppNumber.NumToCommaString(parameter.GetAttackPower());
				}
				break;
				
			case eDetailsObjectID.Recover: // 回復量
				label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				if (label != null)
				{
					label.text = AppNumber.NumToCommaString(parameter.GetRecoveryRate());
				}
				break;
				
			case eDetailsObjectID.Skill: // スキル
				AppMasterCardSkill skill_data = AppDeckHelper.GetCardSkill(m_card);
				label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, LABEL_OBJECT_NAME));
				UILabel skill_label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(target, SKILL_OBJECT_NAME));
				if (label != null)
				{
					// Falls back to fixed texts when the card has no skill data.
					label.text = (skill_data != null) ? skill_data.GetDesc() : "無し";
				}
				if (skill_label != null)
				{
					skill_label.text = (skill_data != null) ? skill_data.GetTitle() : "スキル無し";
					skill_label.MakePixelPerfect(); // 位置調整
				}
				break;
				
			case eDetailsObjectID.Still: // 静止画
				m_normal_texture = aeGameObject.GetComponent<UITexture>(aeGameObject.GetObjectChild(target, STILL_OBJECT_NAME));
				m_normal_texture.mainTexture = null; // 読み込みが終わるまでは表示しない
		
				// 画像が読みこまれるまで拡大画像のボタンはタップさせない
				m_full_image_button.collider.enabled = false;
		
				// 読み込み完了時に静止画を設定
				AppCardAssetManager.GetInstance().StartLoadCallBackOnEnd(AppCardAssetManager.eCardSize.Normal, m_card.GetResourceID(),
					delegate(Texture tex, AppCardAssetManager.eCardSize size, int id) {
						// The callback can fire later, so it checks the fields first; the enlarged
						// texture is filled only while still null, which CreateObject arranged
						// earlier.
						if (m_normal_texture != null)
						{
							m_normal_texture.mainTexture = tex;
							m_full_image_button.collider.enabled = true;
						}
						
						if( m_full_texture != null && m_full_texture.mainTexture == null )
						{
							m_full_texture.mainTexture = tex;
						}
					});

				break;
			case eDetailsObjectID.Favorite: // お気に入り
				m_fovarite_object = target;
				// Passing no button applies the visual state immediately instead of waiting for a
				// button animation.
				AppryFovariteStatus( m_user_card.GetProtected(), null );
				break;
				
			default:
				break;
			}
		}
		
		// ボイスボタンの設定をゲームオブジェクトを表示する前にやっておく
		if( m_card.GetVoiceID() == 0 )
		{
			// No voice to load, so Execution has nothing to wait for.
			m_flag.Off( (int)eFlag.VoiceLoading );
			
			// ボイスボタンが無いのでお気に入りボタンを中央寄せ
			Vector3	lpos = m_fovarite_on_button.transform.parent.localPosition;
			// With no voice button the favorite buttons are centered.
			lpos.x = 0.0f;
			
			m_fovarite_on_button.transform.parent.localPosition = lpos;
			m_fovarite_off_button.transform.parent.localPosition = lpos;
			m_fovarite_on_button.transform.parent.localPosition = lpos;
			
			m_voice_button_oobject.gameObject.SetActive( false );
			
			m_game_object.SetActive (true);
		}
		else
		{
			// ここからボイスのDL開始
			AppCardVoiceManager.GetInstance().StartDownLoadList( new int[]{ m_card.GetVoiceID() } );
			
			// Execution clears this and unlocks the voice button once the download finishes.
			m_flag.On( (int)eFlag.VoiceLoading );
			
			Vector3	lpos = m_fovarite_on_button.transform.parent.localPosition;
			lpos.x = BUTTON_LEFT_POS;
			
			m_fovarite_on_button.transform.parent.localPosition = lpos;
			m_fovarite_off_button.transform.parent.localPosition = lpos;
			
			m_voice_button_oobject.gameObject.SetActive( true );
			// The voice button is shown but untappable until the download ends.
			m_voice_button_oobject.collider.enabled = false;
			m_game_object.SetActive (true);
		}
	}
	#endregion

	#region お気に入る
	/**
	 * お気に入りボタン
	 */
	protected void OnFavoriteButton(aeUIButtonComponent button)
	{
		// Only the local card changes here; the server is updated from OnOkButton when the state
		// differs from the one recorded at Show.
		bool flag = !m_user_card.GetProtected();
		m_user_card.SetProtected(flag);
		AppryFovariteStatus(flag, button);
	}
	#endregion
	
	
	#region ボイス
	/**
	 * ボイス再生
	 */
	protected void OnVoiceButton(aeUIButtonComponent button)
	{
		PlayVoise();
	}
	
	// ボイス再生
	protected void PlayVoise()
	{
		// Any voice still playing is stopped first, so only one playing handle is tracked.
		if (m_playing_voice != -1)
		{
			AppAssetSoundManager.GetVoice().Stop(m_playing_voice);
		}
		// The handle is kept so close paths can stop it; the end callback sets it back to -1 so a
		// finished voice is not stopped again.
		m_playing_voice = AppAssetSoundManager.GetVoice().Play(AppCardVoiceManager.GetAssetName(m_card.GetVoiceID()), Vector3.zero, null,
			delegate()
			{
				// ボイスのＩＤを-1で上書きしておかないと、
				// 「A.ボイス再生を終了する前に表示を閉じる」
				// のチェックが常に再生中になる
				if (this != null)
				{
					if( m_playing_voice != -1 )
					{
						m_playing_voice = -1;
					}
				}
			});
	}
	#endregion
	
	#region 拡大表示
	/**
	 * 拡大表示ボタン
	 */
	protected virtual void OnFullImageButton(aeUIButtonComponent button)
	{
		// Cards with a voice also play it when the image is enlarged.
		if( m_card.GetVoiceID() != 0 )
		{
			// ボイス再生
			PlayVoise();
		}
		
		// 拡大画像が通常画像のままの場合のみ拡大画像を読み込む
		if( (m_full_texture.mainTexture == m_normal_texture.mainTexture) )
		{
			// テクスチャを入れ替えるとPanelの監視が外れる
			if( m_panel == null )
			{
				// Found once and cached for re-registering the texture after each image swap.
				m_panel = m_full_texture.gameObject.GetComponentInParent<UIPanel>();
			}
			
			// 読み込み完了まで閉じるボタンを無効化
			m_still_collider.enabled = false;
			
			// Loads the card-category image for the card's resource ID; when done the close
			// collider is re-enabled and the texture re-added to the panel.
			m_full_texture.ChangeImage( AppItemCategory.eItemCategoryID.Card, m_card.GetResourceID(), delegate(AppUITextureComponent tex) {
				m_still_collider.enabled = true;
				
				// テクスチャをPanelに登録し直す
				m_panel.AddWidget(m_full_texture);
			});	
		}
		
		// ボタン操作無効化
		m_fovarite_on_button.collider.enabled = false;
		m_fovarite_off_button.collider.enabled = false;
		m_voice_button_oobject.collider.enabled = false;
		m_ok_button.collider.enabled = false;
		
		// Input is blocked during the open animation; its callback restores the camera and sets
		// the alpha to fully opaque.
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		
		m_full_image_animation_object.SetActiveAnimation(true, delegate(aeUIAnimationComponent anim){
			aeLayerManager.SetUICameraActive(m_handle_id, true);
			m_full_image_animation_alpha.ALPTHA = 1.0f;
		});
	}
	
	/**
	 * 拡大表示閉じるボタン
	 */
	protected virtual void OnFullImageCloseButton(aeUIButtonComponent button)
	{
		// ボイス再生中ならば止める
		if(m_playing_voice != -1)
		{
			AppAssetSoundManager.GetVoice().Stop(m_playing_voice);
			m_playing_voice = -1;
		}
		// Re-enables the buttons that OnFullImageButton locked.
		m_fovarite_on_button.collider.enabled = true;
		m_fovarite_off_button.collider.enabled = true;
		m_voice_button_oobject.collider.enabled = true;
		m_ok_button.collider.enabled = true;
		
		aeLayerManager.SetUICameraActive(m_handle_id, false);
		
		m_full_image_animation_object.SetActiveAnimation(false, delegate(aeUIAnimationComponent anim){
			aeLayerManager.SetUICameraActive(m_handle_id, true);
			// Alpha returns to transparent once the close animation ends.
			m_full_image_animation_alpha.ALPTHA = 0.0f;
		});
	}
	#endregion

	#region 共通
	/**
	 * フォバリットの見た目反映
	 */
	protected void AppryFovariteStatus(bool fova, aeUIButtonComponent button)
	{
		// With fova true the favorite object and the off-state button are shown and the on-state
		// button hidden; a given button is locked and the change waits for its animation in a
		// coroutine.
		if (button == null)
		{
			m_fovarite_object.SetActive(fova);
			m_fovarite_off_button.SetActive(fova);
			m_fovarite_on_button.SetActive(!fova);
		}
		else
		{
			button.SetButtonEnabled(false);
			aeCoroutine.Execution(WaitForButtonOnAppry(fova, button));
		}
	}
	protected IEnumerator WaitForButtonOnAppry(bool fova, aeUIButtonComponent button)
	{
		while (true)
		{
			// Yields one frame at a time while the button's animation plays; a button without an
			// animation exits at once.
			if (button.animation != null && button.animation.isPlaying)
			{
				yield return 0;
			}
			else
			{
				break;
			}
		}
		
		button.SetButtonEnabled(true);
		m_fovarite_object.SetActive(fova);
		m_fovarite_off_button.SetActive(fova);
		m_fovarite_on_button.SetActive(!fova);
	}
	#endregion

	#endregion

	#region 通知
	/**
	 * OKボタン
	 */
	protected virtual void OnOkButton(aeUIButtonComponent button)
	{
		m_animation_button = button;
		// Input stays blocked until HiddenOnButtonAnimationEnd or OnError turns the camera back
		// on.
		aeLayerManager.SetUICameraActive(m_handle_id, false);

		// ボイス再生中ならば止める
		if (m_playing_voice != -1)
		{
			AppAssetSoundManager.GetVoice().Stop(m_playing_voice);
			// 上書きを入れておかないと「ボイス再生終了前に表示を閉じる」を実行したときにボイスの値で止めに行こうとするので注意
			m_playing_voice = -1;
		}

		// プロテクト状態を確認して、以前のものと異なる場合は通信を行う
		if (m_flag.IsOn((int)eFlag.ProtectState) != m_user_card.GetProtected())
		{
			// 通信してモデルを更新
			AppRequestCardUpdate request = new AppRequestCardUpdate(this);
			// Sends the card ID and its new protect state; the response arrives through OnSuccess
			// or OnError.
			request.Request(m_user_card.GetID(), m_user_card.GetProtected());
		}
		else
		{
			// ボタンのアニメーション終了時に閉じる
			aeCoroutine.Execution(HiddenOnButtonAnimationEnd());
		}
	}
	 
	/// <summary>
	/// Closing order: wait for the OK button animation, restore the camera, clear caches if
	/// requested, restore other cameras, hide, call the callback and only then clear Active, so the
	/// callback still sees IsActive as true.
	/// </summary>
	protected IEnumerator HiddenOnButtonAnimationEnd()
	{
		while (true)
		{
			if (m_animation_button.animation != null && m_animation_button.animation.isPlaying)
			{
				yield return 0;
			}
			else
			{
				break;
			}
		}
		
		// UIを有効化
		aeLayerManager.SetUICameraActive(m_handle_id, true);
		
		// キャッシュを削除
		if(m_delete_cache)
		{
			// Both the full and normal image caches are removed only when Show was called with
			// delete_cache true.
			AppCardAssetManager.GetInstance().ClearImageCache(m_card.GetResourceID(), AppCardAssetManager.eCardSize.Full);
			AppCardAssetManager.GetInstance().ClearImageCache(m_card.GetResourceID(), AppCardAssetManager.eCardSize.Normal);
		}
		
		aeLayerManager.SetOtherUICameraActive(m_handle_id, true);
		m_animation_button.SetButtonEnabled(true);
		// Hides the enlarged-image close button's object.
		m_full_close_button.gameObject.SetActive(false);
		
		if (m_game_object != null)
		{
			m_game_object.SetActive(false);
		}
		if (m_on_ok != null)
		{
			m_on_ok();
		}
		m_flag.Off((int)eFlag.Active);
	}
	#endregion
	
	
	#region 生成
	/**
	 * 生成
	 */
	protected virtual void Create()
	{
		m_game_object = aeResource.Load<GameObject>(WINDOW_PREFAB_PATH, true);
		
		// 第二UIルートに配置
		m_handle_id = AppUIRootSecond.GetHandleID();
		// Places the window under the second UI root identified by the handle used for all camera
		// toggles.
		aeLayerManager.SetGameObjectToPanel( m_handle_id, m_game_object );
				
		Transform	ltrans = m_game_object.transform;
		// Position and scale are reset after parenting.
		ltrans.localPosition = Vector3.zero;
		ltrans.localScale = Vector3.one;
		
		AppItemTableComponent window_table = aeGameObject.GetComponent<AppItemTableComponent>(m_game_object);
		
		// OKボタン
		m_ok_button = aeGameObject.GetComponent<aeUIButtonComponent>(window_table.GetObjectFromKey(eWindowObjectID.OkButton.ToString()));
		m_ok_button.RegistrButtonActionEvent(OnOkButton);
		
		// お気に入りボタン
		GameObject fovariteButton = window_table.GetObjectFromKey(eWindowObjectID.FovariteButton.ToString());
		// On and off states are separate children; both call OnFavoriteButton, which decides by
		// the card's current state.
		m_fovarite_on_button = aeGameObject.GetObjectChild(fovariteButton, FAVORITE_ON);
		m_fovarite_off_button = aeGameObject.GetObjectChild(fovariteButton, FAVORITE_OUT);
		
		aeUIButtonComponent favorite_button = aeGameObject.GetComponent<aeUIButtonComponent>(m_fovarite_on_button);
		favorite_button.RegistrButtonActionEvent(OnFavoriteButton);
		favorite_button = aeGameObject.GetComponent<aeUIButtonComponent>(m_fovarite_off_button);
		favorite_button.RegistrButtonActionEvent(OnFavoriteButton);
		
		// ボイス再生ボタン
		m_voice_button_oobject = window_table.GetObjectFromKey(eWindowObjectID.VoiceButton.ToString());
		aeUIButtonComponent voice_button = aeGameObject.GetComponent<aeUIButtonComponent>(m_voice_button_oobject);
		voice_button.RegistrButtonActionEvent(OnVoiceButton);
		
		// 静止画拡大ボタン
		m_full_image_button = aeGameObject.GetComponent<aeUIButtonComponent>(window_table.GetObjectFromKey(eWindowObjectID.FullImageButton.ToString()));
		m_full_image_button.RegistrButtonActionEvent(OnFullImageButton);
		
		// 静止画拡大表示
		GameObject still_full = window_table.GetObjectFromKey(eWindowObjectID.StillFull.ToString());
		m_full_texture = aeGameObject.GetComponent<AppUITextureComponent>(still_full);
		
		// The close button is the parent of the enlarged still, so tapping the enlarged image
		// closes it.
		m_full_close_button = aeGameObject.GetComponent<aeUIButtonComponent>(still_full.transform.parent.gameObject);
		m_full_close_button.RegistrButtonActionEvent(OnFullImageCloseButton);
		// 拡大画像の読み込み中は閉じるボタンのコライダーを切るために保持
		m_still_collider = m_full_close_button.collider;
		
		m_full_image_animation_object = aeGameObject.GetComponent<aeUIAnimationComponent>(window_table.GetObjectFromKey(eWindowObjectID.FullImageAnimation.ToString()));
		// Alpha component whose value the animation callbacks set to 1 or 0.
		m_full_image_animation_alpha = aeGameObject.GetComponent<AppTweenAlpha>(m_full_image_animation_object.gameObject);
	}
	#endregion
	
	
	#region 通信応答
	/**
	 * 成功
	 */
	public void OnSuccess()
	{
		// A successful update closes the window the same way as the unchanged path.
		aeCoroutine.Execution(HiddenOnButtonAnimationEnd());
	}
	
	/**
	 * 失敗
	 */
	public void OnError(string error)
	{
		// On error only input is restored and the window stays open; the recorded protect state is
		// unchanged, so pressing OK again sends the request again.
		aeLayerManager.SetUICameraActive(m_handle_id, true);
	}
	#endregion
	
	/**
	 * 終了アクション型
	 */
	public delegate void OnOkButtonDelegate();
}

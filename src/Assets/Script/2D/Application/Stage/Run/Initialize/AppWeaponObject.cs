/*
 * Tracks one weapon slot's ammo, shot cooldown and timed refill, and drives that slot's button UI.
 * Initialize takes its stats from the card and fills ammo to the maximum, so it must run before
 * SetButtonGameObject. SetButtonGameObject calls IsRemineOut, which queries the skill manager, so
 * SetSkillManagerInterface must come before it. Execution is called each frame: it counts down the
 * cooldown, then refills ammo one ammo-count step per recovery period and updates the number, the
 * cooldown bar and the two-layer recovery gauge. ThrowBuble spends ammo and restarts the timers,
 * and Reload and ReloadMargin refill from outside.
 */
using System;
using UnityEngine;

/// <summary>
/// 武器のオブジェクト。
/// </summary>
public class AppWeaponObject : aeBase {
	/// <summary>ボタンステータス用。</summary>
	private enum eButtonIconStatus {
		Normal,
		Select,
		Off,
	}

	/// <summary>操作オブジェクト用。</summary>
	public enum eControlObjectID {
		Button,
		Num,
		Gauge,
		BubleIcon,
		RemineOut,
		Infinity,
		Name,
		SkillThumbnail,
	    Select,
		Recovery,
		SkillGauge,
	}

	/// <summary>回復ゲージ用のオブジェクト。</summary>
	private enum eRecoveryObjectID {
		RecoveryGauge,
		RankGage,
		RankFlame,
	}

	/// <summary>ボタンが押された時のイベント。</summary>
	/// <param name="select">どの武器のボタンが押されたか。</param>
	public delegate void OnSelectChangeDelegate(int select);

    /// <summary>
    /// Joined with the weapon's attack type name to pick the icon sprite in SetButtonGameObject.
    /// </summary>
    public const string ICON_SPRITE_FIRST_NAME = "Flame_";

	/// <summary>
	/// Joined with the card's attack type name to pick the sprite for the recovery gauge dividers.
	/// </summary>
	public const string RECOVERY_FLAME_FIRST_NAME = "GaugeLine_";

    /// <summary>
    /// Child under the prefab's "Button" object that Select shows or hides.
    /// </summary>
    private const string SELECT_FRAME_OBJECT = "SelectFlame";

	/// <summary>残弾数  </summary>
	private int m_remine_count;

	/// <summary>バブルの設定  </summary>
	private AppBubleData m_setting = null;

	/// <summary>投げた回数（※Dispose()で削除しないこと）  </summary>
	private int m_throw_count = 0;

	/// <summary>攻撃属性。 </summary>
	private AppSkillDataHelper.eBubleAttackType m_type = AppSkillDataHelper.eBubleAttackType.None;

	/// <summary>元になったカード。 </summary>
	private AppUserCard m_master_card = null;

	/// <summary>ボタンが押されたイベント。 </summary>
	private OnSelectChangeDelegate m_on_select_change = null;

	/// <summary>ボタンのコンポーネント。 </summary>
	private aeUIButtonComponent m_button = null;

	/// <summary>残弾数のテクスチャ表示オブジェクト。 </summary>
	private APP2DIndicativeComponent m_remine_count_object;

	/// <summary>無限大オブジェクト。 </summary>
	private GameObject m_infinity_object = null;

	/// <summary>弾切れのオブジェクト。 </summary>
	private GameObject m_remine_out_object;

	/// <summary>クールタイムのバー。 </summary>
	private aeUISliderComponent m_bar;

	/// <summary>クールタイムのタイマー。 </summary>
	private float m_reload_timer = 0;

	/// <summary>回復のタイマー。 </summary>
	private float m_recovery_timer = 0;

	/// <summary>回復ゲージ全体の中での割合。 </summary>
	private float m_recovery_scale = 0;
	/// <summary>回復　現在増加している割合。 </summary>
	private float m_recovery_gauge_value = 0;

	/// <summary>回復のゲージ。 </summary>
	private aeUISliderComponent m_recovery_gauge;

	/// <summary>今どれぐらい回復しているか。 </summary>
	private aeUISliderComponent m_recovery_rank_gauge;

	/// <summary>何番目の武器か。 </summary>
	private int m_index;

	/// <summary>スキルマネージャー。 </summary>
	private AppSkillManagerInterface m_skill_manager = null;

	/// <summary>武器の個人差。 </summary>
	private AppWeaponParameter m_parametor = null;
	
	/// <summary>武器の素のステータス。 </summary>
	private AppWeaponParameter m_weapon_status = null;

	/// <summary>回復時に発生するエフェクトのオブジェクト </summary>
	private GameObject m_recovery_animation_object;

    /// <summary>最大表示数。</summary>
    private int m_max_count;

    /// <summary>
    /// Found by position (index 3) in the button's item table; Pause and Resume resize and move it.
    /// </summary>
    private UISprite m_icon_sprite = null;

    private GameObject m_select_flame;

	/// <summary>
	/// 武器のボタンの作成。
	/// </summary>
	/// <param name="index">何番目の武器か。</param>
	/// <param name="type">武器の属性タイプ。</param>
	/// <param name="setting">武器の設定データ。</param>
	/// <param name="master_card">参照カード。</param>
	public void Initialize(int index, AppSkillDataHelper.eBubleAttackType type, AppBubleData setting, AppUserCard master_card)
	{
		m_type = type;
		m_setting = setting;
		m_master_card = master_card;

		// The slot index is what OnSkillSelect passes to the select delegate.
		m_index = index;

		// ステータス。
		m_parametor = AppWeaponParameter.GetWeaponParametor(m_master_card);
		// Below, the maximum ammo is ammo count × the card's recover-per-count, e.g. 10 × 3 = 30,
		// so the gauge fills in three steps of 10.
		m_weapon_status = AppWeaponParameter.GetWeaponStatus(m_master_card);
		// Attack and recovery rates are divided by 1000 here, e.g. 1500 becomes 1.5, because
		// ReloadExecution uses them directly as timer lengths against summed delta time.
		m_parametor.SetAttackRate(m_parametor.GetAttackRate() / 1000f);
		m_parametor.SetRecoveryRate(m_parametor.GetRecoveryRate() / 1000f);

		// 残弾数。
		m_remine_count = m_max_count = m_parametor.GetAmmoCount() * m_master_card.GetAmmoRecoverPercount();

		// リロード。
		m_reload_timer = 0f;
	}

	/// <summary>
	/// 武器の設定データ。
	/// </summary>
	/// <returns></returns>
	public AppBubleData GetSetting()
	{
		return m_setting;
	}

	/// <summary>
	/// 残弾数。
	/// </summary>
	/// <returns></returns>
	public int GetRemineCount()
	{
		return m_remine_count;
	}

	/// <summary>
	/// 撃てるかどうか。
	/// </summary>
	/// <returns></returns>
	public bool IsRemineOut()
	{
		// The weapon is out when less than one shot's consumption remains, e.g. 5 left with
		// consumption 10 gives true; with consumption 0 it is never out.
		return m_remine_count < m_skill_manager.GetAmmoConsumption();
	}

	/// <summary>
	/// リロード終了。
	/// </summary>
	public void Reload()
	{
        // Refills to the maximum, hides the out-of-ammo marker and snaps the rank gauge; the
        // cooldown set to 0 goes below zero on the next Execution.
        m_remine_count = m_max_count;
		if (m_remine_count_object != null)
		{
			m_remine_count_object.SetNum(m_remine_count);
		}
		// ボタンの設定。
		SwitchOutShootState(false);

		// 回復ゲージの設定。
		SetRecoveryRankGauge();

		m_reload_timer = 0f;
	}

	/// <summary>
	/// リロード（※倍率で加算、（1+無限勇気の倍率でのリロード））
	/// </summary>
	/// <param name="margin">（無限勇気）倍率。</param>
	public void ReloadMargin(float margin)
	{
		// Adds a share of the maximum, at least 1 and truncated: with max 30, margin 0.15 gives
		// 4.5, so +4, and margin 0.01 gives 0.3, so +1. The result is then clamped to the maximum.
		float temp = m_max_count * margin;
		m_remine_count += (int)(temp < 1f ? 1f : temp);

        if (m_max_count < m_remine_count)
        {
            m_remine_count = m_max_count;
        }

		if (m_remine_count_object != null)
		{
			m_remine_count_object.SetNum(m_remine_count);
		}

		// ボタンの設定。
		SwitchOutShootState(m_remine_count == 0);
		m_reload_timer = 0f;

		// 回復ゲージの設定。
		SetRecoveryRankGauge();
	}

	/// <summary>
	/// 回復しているランクを数値に反映させます。
	/// </summary>
	private void SetRecoveryRankGauge()
	{
		// Rounds the remaining ammo down to whole refill steps, e.g. ammo count 10 and 27 left
		// gives 20; with max 30 the rank gauge becomes 0.667, and the recovery gauge adds the
		// partial progress on top.
		int gauce_count = m_remine_count - (m_remine_count % m_parametor.GetAmmoCount());

		m_recovery_rank_gauge.value = (float)gauce_count/(float)m_max_count;
		m_recovery_gauge.value = m_recovery_rank_gauge.value + m_recovery_gauge_value;
	}

	/// <summary>
	/// ボタンのGameobjectを設定する。
	/// </summary>
	/// <param name="btn_obj">ボタンのプレハブ。</param>
	/// <param name="on_select_chage">ボタンが押された時のイベント。</param>
	public void SetButtonGameObject(GameObject btn_obj, OnSelectChangeDelegate on_select_chage)
	{
		// Child objects are found in the prefab's item table by the names of eControlObjectID,
		// except the icon and out marker, which are found by index.
		AppItemTableComponent component = aeGameObject.GetComponent<AppItemTableComponent>(btn_obj);
		m_on_select_change = on_select_chage;

		// ボタン。
		m_button = aeGameObject.GetComponent<aeUIButtonComponent>(component.GetObjectFromKey(eControlObjectID.Button.ToString()));

		// ナンバー。
		m_remine_count_object = aeGameObject.GetComponent<APP2DIndicativeComponent>(component.GetObjectFromKey(eControlObjectID.Num.ToString()));

		// 回復ゲージ。
		GameObject recovery_gauge = component.GetObjectFromKey(eControlObjectID.Recovery.ToString());

		// バー。
		m_bar = aeGameObject.GetComponent<aeUISliderComponent>(component.GetObjectFromKey(eControlObjectID.Gauge.ToString()));

        m_icon_sprite = aeGameObject.GetComponent<UISprite>(component.GetObjectFromIndex(3));
        m_icon_sprite.spriteName = ICON_SPRITE_FIRST_NAME + m_type.ToString();

		// 弾切れ。
		m_remine_out_object = component.GetObjectFromIndex(4);

		// ボタン。
		m_button.RegistrButtonActionEvent(OnSkillSelect);
		// The number is shown and set to the current ammo, which Initialize has already filled.
		m_remine_count_object.gameObject.SetActive(true);
		m_remine_count_object.SetNum(m_remine_count);

		// 回復ゲージ。
		InitializeRecoveryGauge(recovery_gauge);

		// ボタンの設定。
		SwitchOutShootState(IsRemineOut());

		// The "Light" object is the effect that OnOutToRecovery plays and then hides again.
		m_recovery_animation_object = component.GetObjectFromKey("Light");

        // The select frame sits under the prefab's "Button" child, not under the item table.
        m_select_flame = aeGameObject.GetObjectChild(aeGameObject.GetObjectChild(btn_obj, "Button"), SELECT_FRAME_OBJECT);
	}

	/// <summary>
	/// 回復ゲージの初期化。
	/// </summary>
	/// <param name="recovery">回復ゲージのプレハブ。</param>
	private void InitializeRecoveryGauge(GameObject recovery)
	{
		recovery.SetActive(true);

		AppItemTableComponent component = aeGameObject.GetComponent<AppItemTableComponent>(recovery);
		m_recovery_rank_gauge = aeGameObject.GetComponent<aeUISliderComponent>(component.GetObjectFromKey(eRecoveryObjectID.RankGage.ToString()));
		m_recovery_gauge = aeGameObject.GetComponent<aeUISliderComponent>(component.GetObjectFromKey(eRecoveryObjectID.RecoveryGauge.ToString()));

		// One step per refill plus the empty position, e.g. 3 refills give 4 steps: 0, 1/3, 2/3
		// and 1.
		m_recovery_rank_gauge.numberOfSteps = m_master_card.GetAmmoRecoverPercount() + 1;
		m_recovery_rank_gauge.value = 1f;
		// Share of the whole gauge that one refill fills, e.g. 1/3; ReloadExecution scales partial
		// progress by it.
		m_recovery_scale = 1f/m_master_card.GetAmmoRecoverPercount();


		// 回復のフレーム。
		GameObject flame_object = component.GetObjectFromKey(eRecoveryObjectID.RankFlame.ToString());

		UISprite sprite = aeGameObject.GetComponent<UISprite>(flame_object);
		// The first child of the frame object is the divider template, coloured by the card's
		// attack type.
		UISprite one_of_the_flame_sprite = aeGameObject.GetComponent<UISprite>(flame_object.transform.GetChild(0).gameObject);
		one_of_the_flame_sprite.spriteName = RECOVERY_FLAME_FIRST_NAME + m_master_card.GetAttackType().ToString();

		// フレームをコピー。
		GameObject[] flames = new GameObject[m_master_card.GetAmmoRecoverPercount()];
		
		if (flames.Length > 0)
		{
			flames[0] = one_of_the_flame_sprite.gameObject;
			if (flames.Length >= 2)
			{
				Transform parent = flames[0].transform.parent;
				
				// Copies the template so there is one divider per refill, puts each copy under the
				// same parent and resets its scale after copying.
				for (int i = 1; i < flames.Length; i++)
				{
					flames[i] = aeGameObject.Copy<GameObject>(flames[0]);
					flames[i].transform.parent = parent;
					flames[i].transform.localScale = Vector3.one; // コピー後にスケールを戻す。
				}
			}
		}
		
		// 配置。
		int width = sprite.width / m_master_card.GetAmmoRecoverPercount();
		Vector3 position = Vector3.zero;
		
		for (int i = 0; i < flames.Length; i++)
		{
			// x grows before each divider is placed, so with width 300 and 3 refills the dividers
			// sit at 100, 200 and 300.
			position.x += width;
			flames[i].transform.localPosition = position;
			
			UISprite one_of_the_flame_sprite2 = aeGameObject.GetComponent<UISprite>(flames[i]);
			one_of_the_flame_sprite2.enabled = true;
		}
	}

	/// <summary>
	/// このオブジェクトが持っているスクリプトの中で、バブルを作成して返す。
	/// </summary>
	/// <returns></returns>
	public AppBaseBuble SettingBubleInstance(GameObject buble_object, GameObject original_object, Camera camera, aeModel target_character)
	{
		// Builds an AppDirectBuble on the given object; both its growth size and its joint's base
		// scale are multiplied by the skill manager's size margin.
		AppBaseBuble buble = buble_object.AddComponent<AppDirectBuble>();
		buble.Initialize(m_setting.m_Param, original_object);
		buble.SetBiggerSize(m_parametor.GetChargeSize() * m_skill_manager.GetAmmoSizeMargin());
		buble.SetBiggerSpeed(m_parametor.GetChargeSpeed());
		buble.GetBubleJoint().ReSize(m_setting.m_Param.BASE_SCALE * m_skill_manager.GetAmmoSizeMargin());
		buble.SetCharacterModel(target_character);
		buble.SetActiveChildren(false);
		buble.SetCamera(camera);

		return buble;
	}

	/// <summary>
	/// 弾を投げる。
	/// </summary>
	public void ThrowBuble()
	{
		// The cooldown starts at the attack rate, and ReloadExecution refills nothing until it
		// drops below zero.
		m_throw_count++;

		// 武器でいうなら攻撃力。
		m_reload_timer = m_parametor.GetAttackRate();

		// 満タンだったら回復もリロード。
		if (m_remine_count == m_parametor.GetAmmoCount() * m_master_card.GetAmmoRecoverPercount())
		{
			// The recovery timer restarts only when shooting from full, so shots fired while
			// refilling do not reset refill progress.
			m_recovery_timer = m_parametor.GetRecoveryRate();
		}

		// 減らす
		m_remine_count -= m_skill_manager.GetAmmoConsumption();

		// The count may now be below one shot's cost; IsRemineOut then shows the out marker.
		m_remine_count_object.SetNum(m_remine_count);

		// ボタンの設定。
		SwitchOutShootState(IsRemineOut());

		// 回復ゲージの設定。
		SetRecoveryRankGauge();
	}

	/// <summary>
	/// 攻撃可能状態でボタンが押されたら。
	/// </summary>
	/// <param name="button"></param>
	private void OnSkillSelect(aeUIButtonComponent button)
	{
		// Needs the delegate given to SetButtonGameObject; it passes this slot's index.
		m_on_select_change(m_index);
	}

	/// <summary>
	/// 投げかた　　トグル　or 　プッシュ
	/// </summary>
	/// <returns></returns>
	public AppBubleData.eTHROU_MODE GetThrouMode()
	{
		return m_setting.m_Param.m_ThrowMode;
	}

	/// <summary>
	/// 弾切れ表示の切り替え。
	/// </summary>
	/// <param name="state"></param>
	protected void SwitchOutShootState(bool state)
	{
		if (m_remine_out_object != null)
		{
			m_remine_out_object.SetActive(state);
		}
	}
	
	/// <summary>
	/// skill button was pushed。
	/// </summary>
	/// <returns></returns>
	public bool IsButtonPress()
	{
		return (m_button != null && m_button.GetButtonState() == aeUIButtonComponent.eButtonStatus.Press);
	}

	/// <summary>
	/// クールタイム終了？
	/// </summary>
	/// <returns></returns>
	public bool IsIntervaled()
	{
		// Only machine-gun mode waits for the cooldown; every other throw mode is always ready.
		return (m_setting.m_Param.m_ThrowMode != AppBubleData.eTHROU_MODE.MACHINE_GUN  || m_reload_timer < 0);
	}

	/// <summary>
	/// 実行。
    /// </summary>
	public void Execution()
	{
		float time = aeUnityEngine.aeTime.GetDeltaTime();

		ReloadExecution(time);
	}

    /// <summary>
    /// 経過時間に応じて残弾リロード処理
    /// </summary>
	private void ReloadExecution(float delta)
	{
		// While the cooldown is zero or more it counts down. Once it is negative it stays there
		// until ThrowBuble sets it again. Only then does refilling run, with the recovery timer
		// falling at delta × the reload speed margin, so a margin of 2 halves the wait.
		if (m_reload_timer >= 0) // 撃ったあとの待ち時間。
		{
			m_reload_timer -= delta;
		}
		else if (m_remine_count < m_max_count) // 満タンでなければリロード。
		{
			// 回復する速さは無限勇気が関係。
			m_recovery_timer -= delta * m_skill_manager.GetReloadSpeedMargin();
			float recovery_rate = m_parametor.GetRecoveryRate();

            // リロードが完了。
			if (m_recovery_timer <= 0)
			{
				// 弾切れからの回復か。
				if (m_remine_count == 0)
				{
					// The recovery effect plays only when refilling from exactly zero.
					OnOutToRecovery();
				}

				// 回復。
                m_remine_count += m_parametor.GetAmmoCount();

                // Reaching the maximum clears partial progress so the gauge shows only the full
                // rank.
                if (m_remine_count >= m_max_count)
                {
                    m_remine_count = m_max_count;
                    m_recovery_gauge_value = 0f;
                }

				// Restarts the timer for the next refill step.
				m_recovery_timer = recovery_rate;

				// 弾切れ表示を消す。
				m_remine_out_object.SetActive(false);
                
				// 回復ゲージの設定。
				SetRecoveryRankGauge();
			}

			// Refreshed every frame while refilling, even when no step finished.
			m_remine_count_object.SetNum(m_remine_count);

			// 回復ゲージの設定
			m_recovery_gauge_value = (recovery_rate - m_recovery_timer)/recovery_rate * m_recovery_scale;
			
			// The partial progress computed above is (rate − timer) / rate × scale, e.g. rate 3, 1
			// s left and scale 1/3 give 0.222, drawn on top of the rank gauge.
			m_recovery_gauge.value = m_recovery_gauge_value + m_recovery_rank_gauge.value;
		}

		// ボタンのクールタイム制御。
		float button_reload_timer = m_reload_timer;
		
		// The bar shows the cooldown clamped to 0 through the attack rate and normalised, e.g.
		// rate 0.5 and timer 0.2 give 0.4; a negative timer gives 0.
		if (button_reload_timer > m_parametor.GetAttackRate())
		{
			button_reload_timer = m_parametor.GetAttackRate();
		}
		else if (button_reload_timer < 0)
		{
			button_reload_timer = 0;
		}
		
		button_reload_timer = button_reload_timer / m_parametor.GetAttackRate();
		
		// The slider is written only when its value changes.
		if (m_bar.value != button_reload_timer)
		{
			m_bar.SetValue(button_reload_timer);
		}
	}

    /// <summary>
    /// 弾切れからの回復演出。
    /// </summary>
	private void OnOutToRecovery()
	{
		// Plays the recovery sound, starts the Light object's default clip at once and hides the
		// object when the clip ends.
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_weaponrecovery);
		m_recovery_animation_object.SetActive(true);
		m_recovery_animation_object.animation.PlayQueued( m_recovery_animation_object.animation.clip.name, QueueMode.PlayNow);

		AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_recovery_animation_object, OnOutToRecoveryAnimationEnd);
	}

    /// <summary>
    /// リロードアニメーション終了コールバック
    /// </summary>
	private void OnOutToRecoveryAnimationEnd(GameObject obj)
	{
		// Animation end callback; it hides the effect object so it can be shown again next time.
		if (obj != null)
		{
			obj.SetActive(false);
		}
	}

    /// <summary>
    /// どの武器が選択されているか
    /// </summary>
    /// <param name="select"></param>
    public void Select(bool select)
    {
        // Shows or hides the frame that marks this weapon as selected.
        m_select_flame.SetActive(select);
    }

    /// <summary>
    /// 弾発射時の効果音
    /// </summary>
    public void PlayShootSoundSE()
    {
        aeSoundManager.GetSE().Play(m_setting.m_Param.SHOOT_SE_NAME);
    }

    /// <summary>
    /// スキルリセット
    /// </summary>
	public void ResetSkill()
	{
		// Unregisters the button handler, so presses no longer reach the select delegate, then
		// refills fully.
		m_button.DeleteButtonActionEvent(OnSkillSelect);
		Reload();
	}

    /// <summary>
    /// 武器が発射可能な状態かどうか
    /// </summary>
    /// <param name="created_count"></param>
    /// <returns></returns>
	public bool CanCreateBuble(int created_count)
	{
		// A bubble may be made while fewer than the weapon's max bubble count exist and either
		// ammo exceeds the count already made or shots are free, e.g. max 3, 2 left, 2 made gives
		// false.
		return (created_count < m_setting.m_Param.m_MaxBubleNum && (m_remine_count > created_count || (m_skill_manager.GetAmmoConsumption() == 0)) );
	}

	/// <summary>
	/// 武器の属性タイプ。
	/// </summary>
	/// <returns></returns>
	public AppSkillDataHelper.eBubleAttackType GetAttackType()
	{
		return m_type;
	}

	/// <summary>
	/// 攻撃力。		
	/// </summary>
	public int GetAttackPower()
	{
		return m_parametor.GetAttackPower();
	}

	/// <summary>
	/// 武器の素の攻撃力。
	/// </summary>
	/// <returns></returns>
	public int GetStatusAttackPower()
	{
		return m_weapon_status.GetAttackPower();
	}

    /// <summary>
    /// 関連スクリプトの取得
    /// </summary>
    /// <param name="skill_manager"></param>
	public void SetSkillManagerInterface(AppSkillManagerInterface skill_manager)
	{
		m_skill_manager = skill_manager;
	}

	/// <summary>
	/// OnDestroy.
	/// </summary>
	public override void Dispose()
	{
		m_setting = null;
		m_on_select_change = null;
		m_button = null;
		m_remine_count_object = null;
		m_remine_out_object = null;
		m_bar = null;
		m_weapon_status = null;
		m_parametor = null;
	}

    /// <summary>
    /// ポーズ時にアイコン表示を切り替え、ボタンを無効にする
    /// </summary>
	public void Pause()
	{
        // Pause and Resume use matching fixed values (y −53/12, height 264/134, sliced/simple), so
        // a change to one needs the other. Turning off the collider blocks presses.
        Vector3 temp = m_icon_sprite.transform.localPosition;
        temp.y = -53f;
        m_icon_sprite.transform.localPosition = temp;
        m_icon_sprite.type = UISprite.Type.Sliced;
        m_icon_sprite.height = 264;
		m_button.collider.enabled = false;
	}

    /// <summary>
    /// ポーズ終了時にアイコン表示を戻し、ボタンを有効にする
    /// </summary>
	public void Resume()
	{
        Vector3 temp = m_icon_sprite.transform.localPosition;
        temp.y = 12f;
        m_icon_sprite.transform.localPosition = temp;
        m_icon_sprite.type = UISprite.Type.Simple;
        m_icon_sprite.height = 134;
		m_button.collider.enabled = true;
	}
}

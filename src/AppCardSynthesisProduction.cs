/*
 * Runs a frame-by-frame card synthesis presentation. Material cards appear one at a time, ease
 * into the base card and vanish. A success effect then plays, its text joins, and an experience
 * gauge fills once per gained level before the final stats are written. Create must run first to
 * capture the material transforms, the effect list and the base card animation. SetProductionState
 * then reads that effect list and the status panel to prefill the old and new stats, and
 * StartProduction sets the status that Execution advances every frame. StopProduction can jump to
 * the final state at any point; both it and the natural end of the gauge finish through
 * SetFinalStatus.
 */
using System;
using UnityEngine;

/// <summary>
/// Derives from aeObjectTask, so its work happens in the Execution override. Release only drops
/// held references; it neither stops sounds nor deletes objects.
/// </summary>
public class AppCardSynthesisProduction : aeObjectTask
{
	// 変数宣言↓---------------------------------------------------------------

	//下に引っ込むまでにかかる時間(秒)
	protected const float PLAY_TIME = 0.35f;

	//下に引っ込むまでの時間差(秒)
	protected const float PLAY_TIME_DIFF = -0.3f;
	//経験値ゲージ上昇アニメーションにかかる時間(秒)
	protected const float EXP_GAUGE_ANIMATION_TIME = 1.0f;
	//喰われてるアニメーション名
	protected const string EAT_MATERIAL_ANIMATION = "UIA_CardSynthesis_BaseLoop";
	//喰われて性格になるアニメーション名
	protected const string EAT_END_MATERIAL_ANIMATION = "UIA_CardSynthesis_Base";
	//レベルアップアニメーション名
	private const string LEVEL_UP_ANIMATION = "UIA_SynthsisLevelUP";
	//おまけ：レベルアップアニメーション名
	private const string LEVEL_UP_NUM_ANIMATION = "UIA_CardSynthesis_LvCount";

	/// <summary>
	/// StopProduction forces the base card to this uniform scale, with its local position at zero,
	/// so an interrupted animation still leaves it at its final size.
	/// </summary>
	private const float BASE_CARD_LAST_SCALE = 0.75f;

	//素材カードを順に表示させる間隔(秒)
	private const float SHOW_ANIMATION_INTERVAL = 0.2f;
	//素材カードの表示アニメーション終了までの待ち時間(秒)
	private const float SHOW_ANIMATION_WAIT_TIME = 1.0f;

	//【演出の種類】↓
	public enum eEffectType
	{
		/// <summary>
		/// The members also serve as indexes into m_effect_objects. Only RimitBrake is used that
		/// way here; entries 0, 1 and 2 are read with literal indexes.
		/// </summary>
		LevelUp,		// レベルアップ
		NormalEffect,	// 通常時演出
		SpecialEffect,	// 特別演出
		RimitBrake,		// 限界突破演出
	}

	/// <summary>
	/// Normal order is ShowAnimations, ShowAnimationWait, ResorbMaterials,
	/// ResorbMaterialsToTextJoin, TextJoinAction, TextJoinWait, EffectStatusUp and finally back to
	/// None.
	/// </summary>
	public enum eStatus
	{
		/// <summary>
		/// Idle state: Execution does nothing here, and IsPlaying returns false only in this state.
		/// </summary>
		None,

		ShowAnimations,
		ShowAnimationWait,

		ResorbMaterials,

		ResorbMaterialsToTextJoin, //テキストの結合直前

		TextJoinAction,    //テキストのジョインアクション発動
		TextJoinActionWait, //↑の処理待ち
		/// <summary>
		/// Execution has no work in this state; it is left only by the animation-end callback
		/// registered in TextJoinAction.
		/// </summary>
		TextJoinWait,      //ジョインアクション終了待ち

		EffectStatusUp, //経験値ゲージを増加させる
	}

	protected eStatus m_status;

	//素材カードのTransformと
	//対象の下に引っ込むまでの時間差が入ったデータが入ってる
	protected stSynthesisProgress[] m_move_objects;
	/// <summary>
	/// Per-material state for ResorbMaterials. The two flags make the hide step and the start sound
	/// happen once per card, even though the loop visits every card on every frame.
	/// </summary>
	protected struct stSynthesisProgress
	{
		public Transform TRANS;
		/// <summary>
		/// Set to PLAY_TIME_DIFF times the card index, giving 0, -0.3 and -0.6 for three cards.
		/// Card 1 therefore starts moving at m_timer 0.3 and arrives at 0.65, because PLAY_TIME is
		/// 0.35.
		/// </summary>
		public float TIMER_DIFF;
		public bool IS_EATED;
		public bool IS_SOUND_ACTIONED;
		public aeUIAnimationComponent UI_ANIMATION;
	}

	//アニメーションを停止させる為に初期位置を記憶させておく
	protected Vector3[] m_start_positions;

	//基礎カードに引っ込む目標の位置
	protected Vector3 m_move_to;

	//引っ込む演出に使うタイマー
	protected float m_timer;

	//最後に出すエフェクトのリスト [SerializeField]の順番で入る
	//【 0:時間切れ成功 / 1:ノーマル成功 / 2:スペシャル成功 / 3:限界突破演出 】
	protected GameObject[] m_effect_objects;
	//素材カードに付いてた経験値などを表示してる場所
	protected GameObject m_status_object;

	//最後に出現するエフェクトの内、終了後停止させるものを控えておく
	protected GameObject m_sucess_effect_object;

	//レベルアップする回数
	protected int m_up_level;
	//レベルアップアニメーションの合計表示する回数
	protected int m_up_level_real_time;
	//レベルアップアニメーションの残り表示回数
	protected int m_up_level_counter;

	//経験値ゲージの終了位置
	protected float m_gauge_end;
	// 現在の経験値ゲージの進行度合い
	protected float m_gauge_timer;
	//経験値ゲージ計算用スライダー
	protected aeUISliderComponent m_exp_slider;

	//最後に出すエフェクトのTextオブジェクトを控えておく
	protected GameObject m_insert_text_object;

	//最後に出すエフェクトの基本カード持ってるアニメーションを控えておく
	protected Animation m_base_card_animation;

	//演出中止に成る前のレベル
	private int m_prev_level;
	//剣の全パラメータ
	private AppItemTableComponent m_after_status;
	//剣のマスターデータ
	private AppMasterCard m_master_card;
	//合成後の最大レベル
	private int m_after_max_level;

	//終了しちまった合図
	private aeFlag m_flag;

	//終了のフラグ
	private enum eFlag
	{
		/// <summary>
		/// These are bit indexes for m_flag, set in SetProductionState and read by TextJoinAction
		/// and StopProduction.
		/// </summary>
		GreatSucsess,
		LimitBreak,
	}

	//------------------------↓

	protected static readonly Color UPPER_COLLOR = new Color(1f, 0.125f, 0.125f);
	/// <summary>
	/// The status object is moved here when the gauge phase begins, and also on stop.
	/// </summary>
	private static readonly Vector3 NEW_STATUS_SHOW_POS = new Vector3(0,-256,0);

	/// <summary>
	/// ShowAnimations resets this to zero after each reveal, including the last one.
	/// ShowAnimationWait then keeps adding to it, so its wait is measured from the final reveal.
	/// </summary>
	private float m_show_animation_timer;
	private int m_show_animation_index;

	private int m_after_level; //合成完了後のレベル

	/// <summary>
	/// One AppNumberLevelUpAnimation per object listed under the after-status Level entry. Each one
	/// is started once per gained level and disabled in SetFinalStatus.
	/// </summary>
	private AppNumberLevelUpAnimation[] m_lv_up_animation;


	/// <summary>
	/// A value of -1 means the sound was never played, and StopSE skips it. Each handle keeps only
	/// the latest play; the assemble sound plays once per card, but only the last card's handle is
	/// stored.
	/// </summary>
	long m_se_gosei_light_handle_id = -1;
	long m_se_gosei_assemble_handle_id = -1;
	long m_se_gosei_end_handle_id = -1;
	long m_se_gosei_success_handle_id = -1;
	long m_se_gosei_gaugeup_handle_id = -1;
	long m_se_gosei_levelup_handle_id = -1;
	long m_se_gosei_limitbreak_handle_id = -1;

	/// <summary>
	/// Registers with aeObjectTaskManager on construction, passing 100. With the status at None,
	/// Execution stays idle until StartProduction.
	/// </summary>
	public AppCardSynthesisProduction()
	{
		//他のタスクにない特殊な処理(他のも取ってかれるかもしれんし)
		aeObjectTaskManager.GetInstance().RegistTask(this, 100);

		m_status = eStatus.None;
		m_flag = new aeFlag();
	}

	//変数宣言↑---------------------------------------------------------------

	//実行処理↓---------------------------------------------------------------
	public override void Execution()
	{
		// The base task processing runs before this frame's step.
		base.Execution();

		// Exactly one step method runs per frame. Each step decides for itself when to move
		// m_status on.
		switch (m_status)
		{
			case AppCardSynthesisProduction.eStatus.None:
				break;

			case AppCardSynthesisProduction.eStatus.ShowAnimations:
				ShowAnimations();
				break;

			case AppCardSynthesisProduction.eStatus.ShowAnimationWait:
				ShowAnimationWait();
				break;

			case AppCardSynthesisProduction.eStatus.ResorbMaterials:
				ResorbMaterials();
				break;

			case AppCardSynthesisProduction.eStatus.ResorbMaterialsToTextJoin:
				ResorbMaterialsToTextJoin();
				break;

			case AppCardSynthesisProduction.eStatus.TextJoinAction:
				TextJoinAction();
				break;

			case AppCardSynthesisProduction.eStatus.TextJoinWait:
				break;

			case AppCardSynthesisProduction.eStatus.TextJoinActionWait:
				TextJoinActionWait();
				break;

			case AppCardSynthesisProduction.eStatus.EffectStatusUp:
				EffectStatusUp();
				break;
		}
	}

	//カードを表示させるアニメーション
	private void ShowAnimations()
	{
		// Needs at least one material card, because the index is used before the length check
		// further down.
		m_show_animation_timer += aeUnityEngine.aeTime.GetDeltaTime();

		// The comparison is strict: with a 0.2 s interval, each card is revealed on the first
		// frame after 0.2 s has passed since the previous reveal.
		if (m_show_animation_timer > SHOW_ANIMATION_INTERVAL)
		{
			m_move_objects[m_show_animation_index].UI_ANIMATION.SetActiveAnimation(true, OnAnimationEnd);
			m_show_animation_index++;
			m_show_animation_timer = 0;

			//終了
			if (m_show_animation_index >= m_move_objects.Length)
			{
				m_status = eStatus.ShowAnimationWait;
			}
		}
	}

	//アニメーション再生直前に呼ばれるコールバック
	private void OnAnimationEnd(aeUIAnimationComponent ui_animation)
	{
		// Assumes the animated object has a child named "Icon"; it is activated only if it is
		// currently inactive.
		GameObject icon = aeGameObject.GetObjectChild(ui_animation.gameObject, "Icon");
		if (!icon.activeSelf)
			icon.SetActive(true);
	}

	//アニメーションが終わるまで待つ
	private void ShowAnimationWait()
	{
		m_show_animation_timer += aeUnityEngine.aeTime.GetDeltaTime();

		// Moves on once more than one second has passed since the last card was revealed.
		if (m_show_animation_timer > SHOW_ANIMATION_WAIT_TIME)
		{
			m_status = eStatus.ResorbMaterials;
		}
	}

	//テキストが結合する前に基本カードの状態が終わるまで待つ
	private void ResorbMaterialsToTextJoin()
	{
		// Waits for the queued EAT_END_MATERIAL_ANIMATION on the base card to finish before the
		// text join starts.
		if (!m_base_card_animation.isPlaying)
			m_status = eStatus.TextJoinAction;
	}

	//経験値が加算されていくだけの演出
	protected void EffectStatusUp()
	{
		//ゲージ進行
		m_gauge_timer += aeUnityEngine.aeTime.GetDeltaTime();

		// The gauge time is one second, so the fill equals elapsed seconds. SetProductionState
		// starts the timer at start_gauge seconds, so the fill begins at the slider's initial
		// value. Example: start 0.4, end 0.7, no level-up; the gauge stops after about 0.3 s.
		float percent = (m_gauge_timer / EXP_GAUGE_ANIMATION_TIME);
		m_exp_slider.value = percent;

		//レベルアップ演出なんてありゃしないぜ
		if (m_up_level_counter == 0)
		{
			//とまる時はここでいいよ
			if (percent > m_gauge_end)
			{
				// The status is set to None before SetFinalStatus, so IsPlaying already reports
				// false while the final values are written.
				m_status = eStatus.None;
				SetFinalStatus();
			}
		}
		else if (percent > 1)  //毎回ここを通って スライドを 0%に戻してるよ
		{
			//レベルアップ音の再生
			m_se_gosei_levelup_handle_id = aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gosei_levelup);
			
			//ナ、ナンダッテー！、レベルアップフラグ移行
			m_up_level_counter--;
			// Any overshoot past 1 is discarded, so each new level's fill starts again from
			// exactly zero.
			m_exp_slider.value = 0;
			m_gauge_timer = 0;

			//レベルアップ表示アニメーションの再生
			m_effect_objects[0].animation.PlayQueued(LEVEL_UP_ANIMATION , QueueMode.PlayNow );

			//「上昇後現在レベル(止め絵と同じ)」の計算
			int prev_level = m_prev_level + m_up_level - m_up_level_counter;

			//ステータスをレベルに合わせて引き上げる
			SetParametor( m_after_status, prev_level, m_after_max_level,
				AppWeaponParameter.GetWeaponStatus( m_master_card, prev_level ));

			//レベルアニメーションを1回再生
			for (int i = 0; i < m_lv_up_animation.Length; i++)
			{
				// Every digit animation advances once per wrap of the gauge. Example: levels 5 to
				// 7 give two wraps, which display level 6 and then level 7; after that the gauge
				// fills only to m_gauge_end.
				m_lv_up_animation[i].AnimationStart();
			}
		}
	}

	//実行処理↑---------------------------------------------------------------


	//セットアップ処理↓-------------------------------------------------------

	//セットアップ
	public void Create(Vector3 move_to, GameObject[] move_objects, GameObject effect_object,
		GameObject status_object, Animation base_card_animation)
	{
		//吸い込まれる対象を保存
		m_move_objects = new stSynthesisProgress[move_objects.Length];

		// The array order decides the timing: card i starts moving 0.3 s times i later than card
		// 0.
		for (int i = 0; i < m_move_objects.Length; i++)
		{
			m_move_objects[i] = new stSynthesisProgress();
			m_move_objects[i].TRANS = move_objects[i].transform;
			// Each material object must carry an aeUIAnimationComponent, because ShowAnimations
			// calls it without a null check.
			m_move_objects[i].UI_ANIMATION = aeGameObject.GetComponent<aeUIAnimationComponent>(move_objects[i]);
			m_move_objects[i].TIMER_DIFF = PLAY_TIME_DIFF * i;
			m_move_objects[i].IS_EATED = false;
			m_move_objects[i].IS_SOUND_ACTIONED = false;
		}

		//初期位置を取得しておく
		m_start_positions = Array.ConvertAll(m_move_objects, obj => obj.TRANS.localPosition);
		//目標地点セット
		m_move_to = move_to;

		//タイマーをセット
		m_timer = 0;

		//最後に出すエフェクトのTable内容を返してもらいましょう
		AppItemTableComponent effect_table = aeGameObject.GetComponent<AppItemTableComponent>(effect_object);
		// The effect table must list its objects in fixed order. Entry 0 plays the level-up
		// animation, entry 1 or 2 becomes the success effect, and entry 3 is the limit-break
		// effect.
		m_effect_objects = Array.ConvertAll(effect_table.OBJECT_LIST, data => data.OBJECT);

		//撃ち落とされるステータス一覧（食われたか→基本ステータス表示OBJの順に確定する）
		m_status_object = status_object;

		//アニメーションも貰っておく
		m_base_card_animation = base_card_animation;
	}

	//最後に出すプロダクションの情報を入れておく
	public void SetProductionState(
		bool is_special, bool is_limit_break, AppWeaponParameter prev_parametor, AppMasterCard master_card,
		float start_gauge, float end_gauge,
		int prev_level, int after_level, int prev_max_level, int after_max_level)
	{
		//パラメータオブジェを計算するぜ
		AppWeaponParameter after_weapon_parameter = AppWeaponParameter.GetWeaponStatus( master_card, after_level );

		// Kept so that EffectStatusUp and SetFinalStatus can recompute weapon stats for the
		// intermediate levels and the final level. This method requires Create to have run first.
		m_master_card = master_card;
		//スペシャルフラグが終了合図になる
		if (is_special)
		{
			// The special case uses entry 2 and sets GreatSucsess, which later chooses the
			// great-success sound.
			m_sucess_effect_object = m_effect_objects[2];
			m_flag.On((int)eFlag.GreatSucsess);
		}
		else
		{
			//通常成功であっても止めるのはこちら
			m_sucess_effect_object = m_effect_objects[1];
		}
		//限界突破演出が存在する事をフラグで指定する
		if (is_limit_break)
		{
			m_flag.On((int)eFlag.LimitBreak);
		}


		//終了時に発生するステータス表示Objectを返してもらいましょう
		AppItemTableComponent status_table = aeGameObject.GetComponent<AppItemTableComponent>(m_status_object);
		//止めた処理の時に表示する「もともとのステータス」をセット
		SetParametor(aeGameObject.GetComponent<AppItemTableComponent>(status_table.OBJECT_LIST[0].OBJECT), prev_level, prev_max_level, prev_parametor);
		//上昇した値は経験値が満たされるまでを戦闘とする
		m_after_status = aeGameObject.GetComponent<AppItemTableComponent>(status_table.OBJECT_LIST[1].OBJECT);
		//上昇後の値に該当する状態の数字をセット
		SetParametor(m_after_status, prev_level, after_max_level, prev_parametor);
		//もしあげた値があれば色を塗っておく
		SetColorRed(m_after_status, prev_level, prev_max_level, prev_parametor, after_level, after_max_level, after_weapon_parameter);
		//進化により加算されるレベルアップが滑らかに動くプロダクション
		GameObject weapon_lv_object = m_after_status.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Level.ToString());
		// At this point the after-status panel shows the old level and old stats with the new
		// maximum level, already coloured red wherever a value will change. Its Level entry holds
		// its own table of digit objects.
		AppItemTableComponent weapon_lv_component = aeGameObject.GetComponent<AppItemTableComponent>(weapon_lv_object);

		m_lv_up_animation = Array.ConvertAll(weapon_lv_component.OBJECT_LIST, dat => aeGameObject.GetComponent<AppNumberLevelUpAnimation>(dat.OBJECT) );

		// The third entry of the status table must carry the slider that EffectStatusUp drives.
		m_exp_slider = aeGameObject.GetComponent<aeUISliderComponent>(status_table.OBJECT_LIST[2].OBJECT);
		m_exp_slider.value = start_gauge; //始まる場所をスライダーに反映だ

		m_prev_level = prev_level;

		m_after_max_level = after_max_level;
		// Together with m_after_max_level, this decides whether SetFinalStatus leaves the slider
		// full or at the end gauge.
		m_after_level = after_level;

		//アニメーションの再生回数(レベルアップが起こる回数)
		m_up_level_counter = m_up_level = after_level - prev_level;
		//経験値ゲージの終了地点
		m_gauge_end = end_gauge;
		//タイマーは始まるゲージに合わせて1曽祖しておくでござる
		m_gauge_timer = EXP_GAUGE_ANIMATION_TIME * start_gauge;
	}

	//ステータスによってはそれまでのレベル時の値が変則的になる可能性を考え残します。
	//比較したレベルが同じ状態の時には即SetColorRedを行うように。違うならば作為的。
	protected void SetColorRed(AppItemTableComponent item,
	                           int prev_level, int prev_max_level, AppWeaponParameter prev_parametor,
	                           int after_level, int after_max_level, AppWeaponParameter after_parametor)
	{
		// Colours only the keys Level, Attack and Recover, and ignores every other key. The labels
		// are looked up by key name rather than through the loop entry.
		for (int i = 0; i < item.OBJECT_LIST.Length; i++)
		{
			switch (item.OBJECT_LIST[i].KEY)
			{
				case "Level":
					AppNumberComponent num = aeGameObject.GetComponent<AppNumberComponent>(item.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Level.ToString()));
					// The current-level digits and the max-level digits are coloured
					// independently, so an evolution that changes only the maximum colours only
					// that number.
					if(prev_level != after_level){
						num.SetNumberCollor(AppDeckHelper.EXPANDABLED_COLLOR);
					}
					if (prev_max_level != after_max_level)
						num.SetCommonNumberColor(AppDeckHelper.EXPANDABLED_COLLOR);
					break;
				case "Attack":
					GameObject attack_obj = item.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Attack.ToString());
					UILabel attack_label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(attack_obj, "Value"));
					// Compares the attack computed for the old level with the attack for the new
					// level, not each intermediate level.
					if (prev_parametor.GetAttackPower() != after_parametor.GetAttackPower())
						attack_label.color = UPPER_COLLOR;
					break;
				case "Recover":
					GameObject recover_obj = item.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Recover.ToString());
					UILabel recover_label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(recover_obj, "Value"));
					if (prev_parametor.GetRecoveryRate() != after_parametor.GetRecoveryRate())
						recover_label.color = UPPER_COLLOR;
					break;
			}
		}
	}

	//ステータス表記に数字を表記する
	protected void SetParametor(AppItemTableComponent item, int now_level, int max_level, AppWeaponParameter parametor)
	{
		// Writes the level and max level plus comma-formatted attack and recovery values. Missing
		// Value labels are skipped for Attack and Recover, but not for Level.
		for (int i = 0; i < item.OBJECT_LIST.Length; i++)
		{
			switch (item.OBJECT_LIST[i].KEY)
			{
				case "Level":
					AppNumberComponent num = aeGameObject.GetComponent<AppNumberComponent>(item.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Level.ToString()));
					num.SetNumber(now_level);
					num.SetCommonNumber(max_level);
					break;
				case "Attack":
					GameObject attack_obj = item.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Attack.ToString());
					UILabel attack_label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(attack_obj, "Value"));
					if (attack_label != null)
						attack_label.text = AppNumber.NumToCommaString(parametor.GetAttackPower());
					break;
				case "Recover":
					GameObject recover_obj = item.GetObjectFromKey(AppCardDetailsWindow.eDetailsObjectID.Recover.ToString());
					UILabel recover_label = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(recover_obj, "Value"));
					// Recovery rate is cast to int before formatting, which drops any fraction;
					// 12.9 would show as 12.
					if (recover_label != null)
						recover_label.text = AppNumber.NumToCommaString((int)parametor.GetRecoveryRate());
					break;
			}
		}
	}

	//最後に表示される状態(止めた時にセットする物
	protected void SetFinalStatus()
	{
		//ゲージ効果音止め
		if( m_se_gosei_gaugeup_handle_id != -1 ) aeSoundManager.GetSE().Stop(m_se_gosei_gaugeup_handle_id);

		// Disabling the digit animations stops any level count still running, so the numbers
		// written below are not overwritten.
		for (int i = 0; i < m_lv_up_animation.Length; i++)
		{
			m_lv_up_animation[i].enabled = false;
		}

		//レベルアップ演出をしてない場合、表示する
		if (m_up_level > 0)
		{
			// The level-up animation is started only if it is not already playing. The final
			// level's stats are written even when a stop interrupted the level-up cycles partway.
			Animation up_level_animation = m_effect_objects[0].animation;
			if (!up_level_animation.isPlaying)
				up_level_animation.PlayQueued(LEVEL_UP_ANIMATION, QueueMode.PlayNow);

			// After this, the slider is set full when the new level equals the new maximum, and
			// set to m_gauge_end otherwise.
			SetParametor(m_after_status, m_prev_level + m_up_level,
				m_after_max_level, AppWeaponParameter.GetWeaponStatus(m_master_card, m_prev_level + m_up_level));
		}

		//もしや Max地点での演出時は押しちゃうと初期化する問題が
		m_exp_slider.value = m_after_level == m_after_max_level ? 1f : m_gauge_end;

		// Makes sure the status panel is visible after either a stop or the natural end of the
		// gauge.
		if (!m_status_object.activeSelf)
			m_status_object.SetActive(true);
	}
	//セットアップ処理↑-------------------------------------------------------


	//外部命令処理↓-----------------------------------------------------------

	//演出開始
	public void StartProduction()
	{
		// Requires Create and SetProductionState to have run, because later steps read the arrays
		// and objects they fill.
		m_status = eStatus.ShowAnimations;

		m_show_animation_timer = 0;
		m_show_animation_index = 0;
	}

	//素材カードが小さくなって吸い込まれる処理
	protected void ResorbMaterials()
	{
		m_timer += aeUnityEngine.aeTime.GetDeltaTime();

		// After the loop this holds the last card's progress, and that card has the most negative
		// offset. Example with three cards: the end check passes once m_timer exceeds 0.95.
		float progress = 1;
		for(int i = 0 ; i < m_move_objects.Length; i++)
		{
			// Progress is negative while a card is still waiting its turn, and reaches 1 when the
			// card arrives.
			progress = (m_timer + m_move_objects[i].TIMER_DIFF) / PLAY_TIME;

			// The assemble sound fires once per card, on the first frame that card starts moving.
			if( progress >= 0.0f && !m_move_objects[i].IS_SOUND_ACTIONED )
			{
				m_se_gosei_assemble_handle_id = aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gosei_assemble );
				m_move_objects[i].IS_SOUND_ACTIONED = true;
			}

			//吸収 OneShot
			if (progress >= 1f && !m_move_objects[i].IS_EATED)
			{
				// On arrival the card is hidden and the base card restarts its being-eaten loop.
				// Continue skips repositioning an object that is now inactive.
				m_se_gosei_light_handle_id = aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gosei_light);

				m_move_objects[i].TRANS.gameObject.SetActive(false);
				m_move_objects[i].IS_EATED = true;

				m_base_card_animation.PlayQueued(EAT_MATERIAL_ANIMATION, QueueMode.PlayNow);
				continue;
			}
		
			//進行度の二乗で滑らかに寄せる
			float t = (progress > 1)? 1 : ( progress < 0 )? 0 : progress ;
			// The squared progress eases in: at progress 0.5 a card has covered only 25 percent of
			// the distance.
			Vector3 move_vector = Vector3.Lerp( m_start_positions[i], m_move_to, t*t );

			m_move_objects[i].TRANS.localPosition = move_vector;
		}

		//吸い込みが終わったらカードが吸い込まれていた枚数分終了まで待つそして移行
		if (progress > 1)
		{
			m_se_gosei_end_handle_id = aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gosei_end);

			//吸い込みの終了
			m_status = eStatus.ResorbMaterialsToTextJoin;

			//基本カードのアニメーションも終わらせてイイでしょ
			m_base_card_animation.PlayQueued(EAT_END_MATERIAL_ANIMATION, QueueMode.CompleteOthers);

			//素材カードの全消し
			for (int i = 0; i < m_move_objects.Length; i++)
			{
				// The material objects are deleted here, but their transforms remain referenced in
				// m_move_objects until Release.
				aeGameObject.Delete(m_move_objects[i].TRANS.gameObject);
			}

			//終了演出の出現
			m_sucess_effect_object.SetActive(true);

			//次の演出で必要なものをゲット
			m_insert_text_object = aeGameObject.GetObjectChild(m_sucess_effect_object, "Text");
		}
	}

	//止めた時用処理↓
	//テキストの結合アクションの発動が終わってるなら早足チケット発動
	protected void TextJoinActionWait()
	{
		// Moves on to TextJoinAction once the success effect's Text child is active.
		if (m_insert_text_object.activeSelf)
			m_status = eStatus.TextJoinAction;
	}

	//テキストをくっつけ合わす
	protected void TextJoinAction()
	{
		//スペシャルじゃないか判定してSEを再生
		m_se_gosei_success_handle_id = aeSoundManager.GetSE().Play(m_flag.IsOn((int)eFlag.GreatSucsess) ?
			aeSoundFileName.eList.se_gosei_greatsuccess : aeSoundFileName.eList.se_gosei_success);

		//文字を押し引き
		m_status = eStatus.TextJoinWait;
		// The callback acts only if the status is still TextJoinWait. If StopProduction has
		// already set None, a late animation end changes nothing.
		AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd(m_insert_text_object,
			delegate(GameObject obj)
			{
				//現在止めたフレームが終了・始了フレーム以外なら処理を行わない
				if(m_status == eStatus.TextJoinWait)
				{
					//限界突破演出がある場合、Alpha0から始まる演出を再生させる
					if (m_flag.IsOn((int)eFlag.LimitBreak))
					{
						// The limit-break effect is activated together with its sound, before the
						// gauge phase starts.
						m_effect_objects[(int)eEffectType.RimitBrake].SetActive(true);
						m_se_gosei_limitbreak_handle_id = aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gosei_limitbreak);
					}

					//多分使わんだろけども
					m_status_object.transform.localPosition = NEW_STATUS_SHOW_POS;

					// The gauge sound started below is stopped in SetFinalStatus, both at the
					// natural end and on stop.
					m_status = eStatus.EffectStatusUp;
					
					//ゲージ効果音
					m_se_gosei_gaugeup_handle_id = aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_gosei_gaugeup);
				}
			});
	}
	//止めた時用処理↑

	//演出中ならtrue 終わってる(演出なしの状態)ならfalse
	public bool IsPlaying()
	{
		// Reports true from StartProduction until the gauge finishes or StopProduction runs.
		return (m_status != eStatus.None);
	}

	//演出を止めて最終状態に移行
	public void StopProduction()
	{
		//基本カードアニメーションを最後まで終わらせる
		//テキストが動くアニメーション中にとめると文字が置いてかれて激しく微妙
		if (m_base_card_animation.isPlaying)
		{
			// Stopping the base card animation leaves its transform wherever it was, so the two
			// lines below reset it.
			m_base_card_animation.Stop();
		}

		//大きさなどがズレてたらいかんのじゃ
		Transform base_card_trans  = m_base_card_animation.transform;
		// The base card is reset to local position zero and a uniform 0.75 scale.
		base_card_trans.localPosition = Vector3.zero;
		base_card_trans.localScale = Vector3.one * BASE_CARD_LAST_SCALE;

		//エフェクトが動いてる最中なら止めちまえと言っておるのだ
		m_sucess_effect_object.SetActive(true);
		// The success effect is shown with its Animation disabled, so it freezes instead of
		// replaying from the start.
		m_sucess_effect_object.animation.enabled = false;

		//限界突破演出見せて良し
		if (m_flag.IsOn((int)eFlag.LimitBreak))
		{
			m_effect_objects[(int)eEffectType.RimitBrake].SetActive(true);
			// Scale is forced to one in case the limit-break effect had not finished scaling in.
			m_effect_objects[(int)eEffectType.RimitBrake].transform.localScale = Vector3.one;
		}

		Transform end_effect_trans = m_sucess_effect_object.transform;

		//エフェクト内の子オブジェクトを走査し表示状態と止め場所を制御する
		for (int i = 0; i < end_effect_trans.childCount; i++)
		{
			// Only children named Wh, Halo, Loop and Text are changed; any other child keeps its
			// current state. Text is also snapped to its end pose.
			GameObject node = end_effect_trans.GetChild(i).gameObject;

			switch (node.name)
			{
				//警告！剣と共に舞い上がる炎の表示がないよ！
				case "Wh":
					node.SetActive(false);
					break;
				case "Halo":
				case "Loop":
					node.SetActive(true);
					break;
				case "Text":
					node.SetActive(true);
					AnimationStopForLastState(node);
					break;
			}
		}

		//ステータスを撃ち込むぜぇ
		SetFinalStatus();

		//シェーデが回収出来て居なかったので居ずに置く
		m_status_object.transform.localPosition = NEW_STATUS_SHOW_POS;

		//開いてるSEのハンドルに対して停止命令を出してどうぞ…
		StopSE(m_se_gosei_light_handle_id);
		// Every stored handle gets a stop request, and StopSE skips any handle still at -1.
		StopSE(m_se_gosei_assemble_handle_id);
		StopSE(m_se_gosei_end_handle_id);
		StopSE(m_se_gosei_success_handle_id);
		StopSE(m_se_gosei_gaugeup_handle_id);
		StopSE(m_se_gosei_levelup_handle_id);
		StopSE(m_se_gosei_limitbreak_handle_id);

		// With the status at None, Execution idles and a pending text callback is ignored.
		m_status = eStatus.None;
	}

	//テキスト表示系のアニメーションが終了してくれないと後続の表示系もアレがアレなのでここが肝です。
	//オブジェクトを任意の状態が止まる地点へ移動させるそして任意の表示状態にさせる処理です。
	protected void AnimationStopForLastState(GameObject game_object)
	{
		// Assumes the Text object has at least one child and uses only its first child.
		Transform  text_object = game_object.transform.GetChild(0);

		//Text_0を残しているなら表示させてアニメーション止められる地点に移動
		if (!text_object.gameObject.activeSelf)
		{
			text_object.gameObject.SetActive(true);
			text_object.gameObject.animation.enabled = false;
		}

		//Text_0のアニメーションを終了地点に移動させる
		for (int i = 0; i < text_object.childCount; i++)
		{
			// For each child, its animation is disabled and the child is reactivated; then each
			// grandchild is reset below.
			Transform node = text_object.GetChild(i);
			//子要素1つしか見てません
			if (node.animation != null)
			{
				//アニメーションを終了させる
				node.animation.enabled = false;
				//トルネコ本歌舞伎とかで消されてるかもしれないので
				if (!node.gameObject.activeSelf)
				{
					node.gameObject.SetActive(true);
				}
			}

			//手始めに位置と回転と拡大を直しおわしますのじゃ
			for (int j = 0; j < node.childCount; j++)
			{
				Transform node_node = node.GetChild(j);

				//Alphaが合成txtオブジェだけ変わってないかもなので
				if (node_node.animation != null)
				{
					node_node.animation.enabled = false;
				}

				AppTweenAlpha alpha = node_node.GetComponent<AppTweenAlpha>();

				//スパルタ的TweenAlpha位置修正
				if (alpha != null)
				{
					// Alpha is forced to fully opaque for any grandchild that carries an
					// AppTweenAlpha.
					alpha.ALPTHA = 1;
				}

				//文字の表示位置を直す
				node_node.localPosition = Vector3.zero;
				// eulerAngles sets the world rotation, unlike the local position and scale set on
				// the lines around it.
				node_node.eulerAngles = Vector3.zero;
				node_node.localScale = Vector3.one;
			}
		}
	}

	//SE止めるデス
	void StopSE(long handle)
	{
		// A handle of -1 marks a sound that never played, so no stop request is sent for it.
		if( handle != -1 ) aeSoundManager.GetSE().Stop(handle);
	}

	//外部命令処理↑-----------------------------------------------------------


	//ガベッジ処理↓-----------------------------------------------------------
	public override void Release()
	{
		// The base release runs first; afterwards only references are dropped, and no sounds or
		// objects are touched.
		base.Release();

		m_move_objects = null;
		m_start_positions = null;
		m_effect_objects = null;
		m_status_object = null;
		m_sucess_effect_object = null;
		m_exp_slider = null;
		m_insert_text_object = null;
	}

	//変数宣言↓---------------------------------------------------------------
}

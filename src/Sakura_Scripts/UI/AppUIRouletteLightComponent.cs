/*
 * Runs a skill roulette over button entries: the highlight steps from entry to entry, crossfading
 * each entry's Select and Black sprites, until the player taps or a timeout stops it. Create
 * builds the per-entry arrays once, StartRoulette fades the panel in, and Update drives an eState
 * machine. After a stop, on_select reports the index, and StartDecideAnimation or
 * StartDecideAllAnimation plays the flame effect for one or all entries. After two timed waits,
 * the closing animation plays and on_animation_end receives this GameObject.
 */
using System;
using UnityEngine;

public class AppUIRouletteLightComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// Create copies this prefab once per entry.
	/// </summary>
	protected const string DECIDE_ANIMATION_PREFAB_PATH = "2D/UI/Prefab/UIP_Roulette_AppryFlame";
	private const string ACTIVE_ANIMATION_NAME = "UIA_Roulette_Active";
	private const string NON_ACTIVE_ANIMATION_NAME = "UIA_Roulette_NonActive";
	private const string DECIDE_ANIMATION_NAME = "UIA_RouletteAppryFlame";

	private UISprite[] m_selects;
	private UISprite[] m_non_selects;
	private Transform[] m_buttons_trans;
	private GameObject[] m_decide_animation_object;
	/// <summary>
	/// Closing animation on the "pos" child; its clip is held at time 0 with speed 0 until
	/// DecideWait restores the saved speed.
	/// </summary>
	private aeUIAnimationComponent m_delete_animation;
	private AnimationState m_delete_animation_state;
	/// <summary>
	/// Index of the highlighted entry; StartDecideAllAnimation sets it to -1 to mean every entry
	/// was decided.
	/// </summary>
	private int m_now_select;
	private eState m_state;
	private OnSelectDelegate m_on_select;
	private float m_roulette_timer;
	private float m_effect_stop_timer;
	private float m_alpha_timer;
	private float m_input_wait_timer;
	private AppAnimationHelper.OnCameraAnimationEndDelegate m_on_animation_end;
	private UIPanel m_panel;
	/// <summary>
	/// Entry fading out during the current step, or -1 before the first step.
	/// </summary>
	private int m_prev_select;
	private float m_delete_animation_speed;
	private GameObject[] m_skill_active_objects;
	private GameObject m_tap_to_start;
	private GameObject m_black;
	private AppMasterCardSkill[] m_skills;
	private UILabel m_skill_title;
	private GameObject m_skill_title_parent;
	private Action m_on_appry_start;

	/// <summary>
	/// Seconds per step, and the divisor for the crossfade rate in SelectEffect.
	/// </summary>
	public float CHANGE_TIME = 0.3f;
	public float DECIDE_EFFECT_TIME = 2f;
	public float DECIDE_EFFECT_WAIT_TIME = 1f;
	public float ALPHA_IN_TIME = 1f;
	/// <summary>
	/// Seconds in Rotate before the roulette stops itself as if tapped.
	/// </summary>
	public float MAX_WAIT_TIME = 5f;

	public delegate void OnSelectDelegate(int index);

	public enum eState
	{
		Rotate = 0,
		RotateToStop = 1,
		StopWait = 2,
		AlphaOut = 3,
		AlphaIn = 4,
		EffectStopWait = 5,
		DecideWait = 6,
	}

	/// <summary>
	/// user_cards and skills must have at least one element per button entry.
	/// </summary>
	public void Create(AppUserCard[] user_cards, AppMasterCardSkill[] skills, Action on_appry_start)
	{
		m_on_appry_start = on_appry_start;
		AppItemTableComponent item_table = GetComponent<AppItemTableComponent>();
		// The last item-table entry is not a roulette entry, so five entries give four buttons.
		int button_count = item_table.OBJECT_LIST.Length - 1;
		m_selects = new UISprite[button_count];
		m_non_selects = new UISprite[button_count];
		m_buttons_trans = new Transform[button_count];
		m_skill_active_objects = new GameObject[button_count];
		m_decide_animation_object = new GameObject[button_count];
		m_skills = skills;

		GameObject decide_prefab = aeResource.Load<GameObject>(DECIDE_ANIMATION_PREFAB_PATH);
		AppItemTableComponent button_table = null;
		for (int i = 0; i < button_count; i++)
		{
			button_table = aeGameObject.GetComponent<AppItemTableComponent>(item_table.OBJECT_LIST[i].OBJECT);
			m_buttons_trans[i] = item_table.OBJECT_LIST[i].OBJECT.transform;
			GameObject main_object = aeGameObject.GetObjectChild(item_table.OBJECT_LIST[i].OBJECT, "Main");

			m_decide_animation_object[i] = aeGameObject.Copy<GameObject>(decide_prefab);
			m_decide_animation_object[i].SetActive(false);
			Transform decide_trans = m_decide_animation_object[i].transform;
			decide_trans.parent = main_object.transform;
			decide_trans.localScale = Vector3.one;
			decide_trans.localPosition = Vector3.zero;

			m_skill_active_objects[i] = aeGameObject.GetObjectChild(main_object, "SkillActive");

			UITexture thumbnail = aeGameObject.GetComponent<UITexture>(button_table.GetObjectFromKey("SkillThumbnail"));
			AppCardMaterialManager.GetInstance().SetCardTexture(thumbnail, user_cards[i].GetResourceID(), AppCardAssetManager.eCardSize.Weapon);

			UISprite bubble_icon = aeGameObject.GetComponent<UISprite>(button_table.GetObjectFromKey("BubleIcon").transform.GetChild(0).gameObject);
			bubble_icon.spriteName = "Flame_" + user_cards[i].GetAttackType().ToString();

			UILabel name_label = aeGameObject.GetComponent<UILabel>(button_table.GetObjectFromKey("Name"));
			name_label.text = m_skills[i].GetTitle();

			m_selects[i] = button_table.GetObjectFromKey("Select").GetComponentInChildren<UISprite>();
			m_non_selects[i] = button_table.GetObjectFromKey("Black").GetComponentInChildren<UISprite>();
		}

		m_delete_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(aeGameObject.GetObjectChild(gameObject, "pos"));
		Animation delete_anim = m_delete_animation.animation;
		// Holds the closing animation on its first frame; the original speed is kept so DecideWait
		// can play it.
		m_delete_animation_state = delete_anim[delete_anim.clip.name];
		m_delete_animation_state.time = 0f;
		m_delete_animation_speed = m_delete_animation_state.speed;
		m_delete_animation_state.speed = 0f;

		m_tap_to_start = aeGameObject.GetObjectChild(gameObject, "TapToStop");
		m_black = aeGameObject.GetObjectChild(gameObject, "Black");
		m_panel = GetComponent<UIPanel>();
		m_skill_title = aeGameObject.GetComponent<UILabel>(item_table.GetObjectFromKey("SkillValue"));
		m_skill_title_parent = m_skill_title.transform.parent.gameObject;
	}

	/// <summary>
	/// status needs one flag per entry. The tap collider stays off until the fade-in ends, so taps
	/// during AlphaIn are ignored.
	/// </summary>
	public void StartRoulette(OnSelectDelegate on_select, bool[] status)
	{
		m_skill_title_parent.SetActive(false);
		for (int i = 0; i < m_skill_active_objects.Length; i++)
		{
			if (m_skill_active_objects[i].activeSelf != status[i])
			{
				m_skill_active_objects[i].SetActive(status[i]);
			}
		}
		collider.enabled = false;
		for (int i = 0; i < m_decide_animation_object.Length; i++)
		{
			m_decide_animation_object[i].SetActive(false);
		}
		for (int i = 0; i < m_buttons_trans.Length; i++)
		{
			m_buttons_trans[i].gameObject.SetActive(true);
		}
		enabled = true;
		m_alpha_timer = 0f;
		GetGameObject().SetActive(true);
		m_black.SetActive(true);
		m_on_select = on_select;
		m_state = eState.AlphaIn;
		m_panel.alpha = 0f;
		m_now_select = 0;
		m_prev_select = -1;
		m_roulette_timer = 0f;
		if (!m_tap_to_start.activeSelf)
		{
			m_tap_to_start.SetActive(true);
		}
		SelectEffect();
	}

	private void Update()
	{
		switch (m_state)
		{
		// Fades the panel in: 0.5 s into a 1 s ALPHA_IN_TIME gives alpha 0.5. The roulette already
		// steps during the fade.
		case eState.AlphaIn:
			m_alpha_timer += aeUnityEngine.aeTime.GetDeltaTime();
			if (m_alpha_timer > ALPHA_IN_TIME)
			{
				m_panel.alpha = 1f;
				collider.enabled = true;
				m_state = eState.Rotate;
				// Restarts the timeout so MAX_WAIT_TIME counts from when taps become possible.
				m_input_wait_timer = 0f;
			}
			else
			{
				m_panel.alpha = m_alpha_timer / ALPHA_IN_TIME;
				RouletteRoulette();
			}
			break;
		case eState.Rotate:
			m_input_wait_timer += aeUnityEngine.aeTime.GetDeltaTime();
			if (m_input_wait_timer > MAX_WAIT_TIME)
			{
				Stop();
			}
			else
			{
				RouletteRoulette();
			}
			break;
		// One tick after Stop, the index is reported. StopWait then idles until
		// StartDecideAnimation, StartDecideAllAnimation or StartRoulette changes the state.
		case eState.RotateToStop:
			m_state = eState.StopWait;
			if (m_on_select != null)
			{
				m_on_select(m_now_select);
			}
			break;
		case eState.StopWait:
			break;
		case eState.AlphaOut:
			break;
		case eState.EffectStopWait:
			EffectStopWait();
			break;
		case eState.DecideWait:
			DecideWait();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Steps once the timer passes CHANGE_TIME, wrapping with modulo: with four entries, index 3
	/// goes to 0. The timer resets before SelectEffect, so the rate stays between 0 and 1.
	/// </summary>
	private void RouletteRoulette()
	{
		m_roulette_timer += aeUnityEngine.aeTime.GetDeltaTime();
		if (m_roulette_timer > CHANGE_TIME)
		{
			aeSoundManager.GetSE().Play(aeSoundFileName.eList.SE_Roulette);
			m_roulette_timer = 0f;
			m_prev_select = m_now_select;
			m_selects[m_now_select].alpha = 0f;
			m_non_selects[m_now_select].alpha = 1f;
			m_now_select = (m_now_select + 1) % m_buttons_trans.Length;
		}
		SelectEffect();
	}

	/// <summary>
	/// After DECIDE_EFFECT_TIME, hides every other entry (all stay when the index is -1), shows the
	/// chosen skill text, and resets the timer for DecideWait.
	/// </summary>
	private void EffectStopWait()
	{
		m_effect_stop_timer += aeUnityEngine.aeTime.GetDeltaTime();
		if (m_effect_stop_timer > DECIDE_EFFECT_TIME)
		{
			if (m_now_select != -1)
			{
				for (int i = 0; i < m_buttons_trans.Length; i++)
				{
					if (m_now_select != i)
					{
						m_buttons_trans[i].gameObject.SetActive(false);
					}
				}
			}
			m_black.SetActive(false);
			m_tap_to_start.SetActive(false);
			m_state = eState.DecideWait;
			m_effect_stop_timer = 0f;
			if (m_now_select == -1)
			{
				m_skill_title_parent.SetActive(false);
			}
			else
			{
				m_skill_title.text = m_skills[m_now_select].GetDesc();
				m_skill_title_parent.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Waits a further DECIDE_EFFECT_WAIT_TIME, 3 s after a decide call with the defaults.
	/// Disabling the component stops Update, so this body runs only once.
	/// </summary>
	private void DecideWait()
	{
		m_effect_stop_timer += aeUnityEngine.aeTime.GetDeltaTime();
		if (m_effect_stop_timer > DECIDE_EFFECT_WAIT_TIME)
		{
			aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skillflight);
			enabled = false;
			m_delete_animation_state.speed = m_delete_animation_speed;
			m_on_appry_start();
			m_delete_animation.SetActiveAnimation(false, (aeUIAnimationComponent anim) =>
			{
				// Holds the closing animation at its first frame again so the next run starts from
				// the same pose.
				m_delete_animation_state.time = 0f;
				m_delete_animation_state.speed = 0f;
				anim.gameObject.SetActive(true);
				gameObject.SetActive(false);
				aeSoundManager.GetSE().Play(aeSoundFileName.eList.se_game_skillset);
				m_on_animation_end(gameObject);
			});
		}
	}

	protected void OnClick()
	{
		if (m_state == eState.Rotate)
		{
			Stop();
		}
	}

	/// <summary>
	/// Snaps the partial crossfade so only the current entry shows its Select sprite.
	/// </summary>
	private void Stop()
	{
		m_state = eState.RotateToStop;
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.SE_RouletteStop);
		for (int i = 0; i < m_selects.Length; i++)
		{
			if (i == m_now_select)
			{
				m_selects[i].alpha = 1f;
				m_non_selects[i].alpha = 0f;
			}
			else
			{
				m_selects[i].alpha = 0f;
				m_non_selects[i].alpha = 1f;
			}
		}
	}

	/// <summary>
	/// Crossfades by elapsed fraction: 0.15 s of a 0.3 s step gives rate 0.5, so the current and
	/// previous entries each show Select and Black at half alpha.
	/// </summary>
	private void SelectEffect()
	{
		float rate = m_roulette_timer / CHANGE_TIME;
		m_selects[m_now_select].alpha = rate;
		m_non_selects[m_now_select].alpha = 1f - rate;
		if (m_prev_select != -1)
		{
			m_selects[m_prev_select].alpha = 1f - rate;
			m_non_selects[m_prev_select].alpha = rate;
		}
	}

	/// <summary>
	/// num must be a valid entry index; the flame plays at once and EffectStopWait starts timing.
	/// </summary>
	public void StartDecideAnimation(int num, AppAnimationHelper.OnCameraAnimationEndDelegate on_animation_end)
	{
		m_decide_animation_object[num].SetActive(true);
		m_decide_animation_object[num].animation.PlayQueued(DECIDE_ANIMATION_NAME, QueueMode.PlayNow);
		m_state = eState.EffectStopWait;
		m_on_animation_end = on_animation_end;
		m_effect_stop_timer = 0f;
	}

	/// <summary>
	/// Every entry is shown fully selected with its flame playing, and m_now_select -1 later keeps
	/// all entries visible and hides the skill text.
	/// </summary>
	public void StartDecideAllAnimation(AppAnimationHelper.OnCameraAnimationEndDelegate on_animation_end)
	{
		m_tap_to_start.SetActive(false);
		m_skill_title_parent.SetActive(false);
		for (int i = 0; i < m_decide_animation_object.Length; i++)
		{
			m_buttons_trans[i].gameObject.SetActive(true);
			m_decide_animation_object[i].SetActive(true);
			m_decide_animation_object[i].animation.PlayQueued(DECIDE_ANIMATION_NAME, QueueMode.PlayNow);
			aeSoundManager.GetSE().Play(aeSoundFileName.eList.SE_RouletteStop);
			m_non_selects[i].alpha = 0f;
			m_selects[i].alpha = 1f;
		}
		collider.enabled = false;
		enabled = true;
		GetGameObject().SetActive(true);
		m_panel.alpha = 1f;
		m_now_select = -1;
		m_state = eState.EffectStopWait;
		m_on_animation_end = on_animation_end;
		m_black.SetActive(true);
		m_effect_stop_timer = 0f;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_selects = null;
		m_non_selects = null;
		m_buttons_trans = null;
		m_decide_animation_object = null;
		m_on_select = null;
		m_on_animation_end = null;
		m_panel = null;
		m_delete_animation = null;
		m_delete_animation_state = null;
		m_skill_active_objects = null;
		m_tap_to_start = null;
		m_black = null;
	}
}

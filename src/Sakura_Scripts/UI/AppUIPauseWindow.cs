/*
 * Drives the in-game pause overlay as a per-frame state machine: the object registers itself as a
 * task when constructed, and Execution advances m_status on each tick. The button handlers hooked
 * up by InitializeWindow never switch panels directly. They start a close animation whose
 * completion callback sets ButtonAnimation, and once the pressed button's Animation stops,
 * Execution moves to the stored next status. Pausing raises the pause layer's camera depth to 91
 * and resuming lowers it to 89. InitializeWindow must run before any button or SetPause is used.
 */
using UnityEngine;

public class AppUIPauseWindow : aeObjectTask
{
	/// <summary>
	/// Written into the subtitle label by OnExit after the window has closed, so the confirmation
	/// panel opens showing it in place of the stage title.
	/// </summary>
	private const string EXIT_MESSAGE = "出現したアイテムや\nポイントは入手できません。\n\n本当にあきらめますか？";

	private ePauseStatus m_status;
	private aeUIButtonComponent m_pause_button;
	private aeUIButtonComponent m_resume_button;
	private aeUIButtonComponent m_exit_button;
	private aeUIAnimationComponent m_animation_window;
	private aeUIAnimationComponent m_animation_white;
	private UILabel m_sub_title_label;
	private aeUIButtonComponent m_confirmation_yes;
	private aeUIButtonComponent m_confirmation_no;
	private GameObject m_pause_show_object;
	private GameObject m_confirmation_show_object;
	/// <summary>
	/// Run as soon as resume or Yes is pressed; it may be null, and in that case the weapon list
	/// also stays visible.
	/// </summary>
	private aeUIButtonComponent.OnButtonAction m_resume_first_call_back;
	/// <summary>
	/// Called without a null check from ResumeAction and ConfirmationExitToGameOver, so
	/// InitializeWindow must receive a non-null delegate.
	/// </summary>
	private aeUIButtonComponent.OnButtonAction m_resume_second_call_back;
	private aeUIButtonComponent.OnButtonAction m_pause_call_back;
	private OnExitDelegate m_exit_call_back;
	/// <summary>
	/// The pressed button's Animation; ButtonAnimation polls it and applies m_next_status once it
	/// stops playing.
	/// </summary>
	private Animation m_animation_button;
	private ePauseStatus m_next_status;
	private GameObject m_weapons;
	private bool m_is_tutorial;
	private AppWeaponManagerInterface m_weapon_manager;
	private long m_handle_id;
	/// <summary>
	/// Field initializers run before the constructor body, so RegistTask receives 100.
	/// </summary>
	private int PRIORITY = 100;

	public delegate void OnExitDelegate();

	/// <summary>
	/// Indices into the pause window's AppItemTableComponent, so the table's entries must stay in
	/// this order.
	/// </summary>
	private enum eObjectID
	{
		PauseButton = 0,
		ResumeButton = 1,
		ExitButton = 2,
		Window = 3,
		SubTitle = 4,
		ConfirmationYes = 5,
		ConfirmationNo = 6,
		Pause = 7,
		Confirmation = 8,
		White = 9,
		Weapon = 10,
	}

	private enum ePauseStatus
	{
		None = 0,
		PauseWait = 1,
		PauseToConfirmationExit = 2,
		PauseToConfirmationExitWait = 3,
		ConfirmationExitWait = 4,
		ConfirmationExitToPause = 5,
		ConfirmationExitToGameOver = 6,
		ConfirmationExitToGameOverWait = 7,
		ResumeAction = 8,
		ResumeWait = 9,
		ButtonAnimation = 10,
		WindowOff = 11,
		PauseShow = 12,
	}

	/// <summary>
	/// Status None keeps Execution idle from registration until OnPause.
	/// </summary>
	public AppUIPauseWindow()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, PRIORITY);
		m_status = ePauseStatus.None;
		m_handle_id = GetHandleID();
	}

	public override void Release()
	{
		base.Release();
		m_pause_button = null;
		m_resume_button = null;
		m_exit_button = null;
		m_animation_window = null;
		m_animation_white = null;
		m_sub_title_label = null;
		m_confirmation_yes = null;
		m_confirmation_no = null;
		m_pause_show_object = null;
		m_confirmation_show_object = null;
		m_resume_first_call_back = null;
		m_resume_second_call_back = null;
		m_pause_call_back = null;
		m_exit_call_back = null;
		m_animation_button = null;
		m_weapons = null;
	}

	public override void Execution()
	{
		base.Execution();
		switch (m_status)
		{
		case ePauseStatus.None:
			break;
		// Resume and exit colliders are enabled only when the show animation completes.
		case ePauseStatus.PauseShow:
			m_pause_show_object.SetActive(true);
			m_animation_window.gameObject.SetActive(true);
			m_animation_window.SetActiveAnimation(true, (aeUIAnimationComponent anim) =>
			{
				SetSelectionButtonEnabled(true);
				// SetSelectionButtonEnabled skips the exit collider in tutorial, and the exit
				// button is given its disabled look and state again here.
				if (m_is_tutorial)
				{
					AppButtonHelper.SetButtonDisableStatus(m_exit_button.gameObject);
					m_exit_button.SetButtonEnabled(false);
				}
			});
			m_animation_white.SetActiveAnimation(true, null);
			m_weapons.SetActive(true);
			m_status = ePauseStatus.PauseWait;
			break;
		case ePauseStatus.PauseWait:
			break;
		// Reached after OnExit's close animation and the exit button's animation; reopens the
		// window with the confirmation panel, and Yes and No become usable once it has opened.
		case ePauseStatus.PauseToConfirmationExit:
			m_pause_show_object.SetActive(false);
			m_confirmation_show_object.SetActive(true);
			m_animation_window.SetActiveAnimation(true, (aeUIAnimationComponent anim) =>
			{
				m_status = ePauseStatus.ConfirmationExitWait;
				SetYesNoButtonEnabled(true);
			});
			m_status = ePauseStatus.PauseToConfirmationExitWait;
			break;
		case ePauseStatus.PauseToConfirmationExitWait:
			break;
		case ePauseStatus.ConfirmationExitWait:
			break;
		// Reached after No; reopens the window with the pause panel and returns to PauseWait when
		// the open animation ends.
		case ePauseStatus.ConfirmationExitToPause:
			m_pause_show_object.SetActive(true);
			m_confirmation_show_object.SetActive(false);
			m_animation_window.SetActiveAnimation(true, (aeUIAnimationComponent anim) =>
			{
				m_status = ePauseStatus.PauseWait;
				SetSelectionButtonEnabled(true);
			});
			m_status = ePauseStatus.PauseToConfirmationExitWait;
			break;
		// The pause collider, disabled in OnResume, is re-enabled so the game can be paused again.
		case ePauseStatus.ResumeAction:
			m_resume_second_call_back(m_resume_button);
			m_status = ePauseStatus.ResumeWait;
			m_pause_button.collider.enabled = true;
			break;
		// Stays here until the next OnPause, deactivating the window on every tick.
		case ePauseStatus.ResumeWait:
			m_animation_window.gameObject.SetActive(false);
			break;
		// Reached after Yes; the second resume callback and then the exit callback run within the
		// same tick.
		case ePauseStatus.ConfirmationExitToGameOver:
			SetSelectionButtonEnabled(false);
			SetYesNoButtonEnabled(false);
			m_pause_button.collider.enabled = true;
			m_resume_second_call_back(m_resume_button);
			m_exit_call_back();
			m_status = ePauseStatus.ConfirmationExitToGameOverWait;
			break;
		case ePauseStatus.ConfirmationExitToGameOverWait:
			m_status = ePauseStatus.WindowOff;
			break;
		case ePauseStatus.ButtonAnimation:
			if (!m_animation_button.isPlaying)
			{
				m_animation_button.Stop();
				m_status = m_next_status;
			}
			break;
		case ePauseStatus.WindowOff:
			// If the window is already inactive, the status stays WindowOff.
			if (m_animation_window.gameObject.activeSelf)
			{
				m_animation_window.gameObject.SetActive(false);
				m_status = ePauseStatus.None;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Resolves every child by eObjectID index, hooks the five button handlers, fills the stage
	/// subtitle and skill texts, and leaves the window hidden.
	/// </summary>
	public void InitializeWindow(aeUIObject pause_window, aeUIButtonComponent.OnButtonAction pause_call_back, aeUIButtonComponent.OnButtonAction resume_first_call_back, aeUIButtonComponent.OnButtonAction resume_second_call_back, OnExitDelegate exit_call_back, bool is_tutorial)
	{
		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(pause_window.GetGameObject());
		m_resume_first_call_back = resume_first_call_back;
		m_resume_second_call_back = resume_second_call_back;
		m_exit_call_back = exit_call_back;
		m_pause_call_back = pause_call_back;
		m_pause_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromIndex((int)eObjectID.PauseButton));
		m_resume_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromIndex((int)eObjectID.ResumeButton));
		m_exit_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromIndex((int)eObjectID.ExitButton));
		m_animation_window = aeGameObject.GetComponent<aeUIAnimationComponent>(item_table.GetObjectFromIndex((int)eObjectID.Window));
		m_sub_title_label = aeGameObject.GetComponent<UILabel>(item_table.GetObjectFromIndex((int)eObjectID.SubTitle));
		m_confirmation_yes = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromIndex((int)eObjectID.ConfirmationYes));
		m_confirmation_no = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromIndex((int)eObjectID.ConfirmationNo));
		m_pause_show_object = item_table.GetObjectFromIndex((int)eObjectID.Pause);
		m_confirmation_show_object = item_table.GetObjectFromIndex((int)eObjectID.Confirmation);
		m_animation_white = aeGameObject.GetComponent<aeUIAnimationComponent>(item_table.GetObjectFromIndex((int)eObjectID.White));
		m_weapons = item_table.GetObjectFromIndex((int)eObjectID.Weapon);

		m_pause_button.RegistrButtonActionEvent(OnPause);
		m_resume_button.RegistrButtonActionEvent(OnResume);
		m_exit_button.RegistrButtonActionEvent(OnExit);
		m_confirmation_yes.RegistrButtonActionEvent(OnConfirmationYes);
		m_confirmation_no.RegistrButtonActionEvent(OnConfirmationNo);

		AppMasterStage stage = AppStageSelectHelper.GetInstance().GetActiveData();
		AppMasterArea area = AppAreaDataHelper.GetInstance().GetAreaDataFromID(stage.GetAreaId());
		// Example: area note "A", stage note "B" and name "C" give "A  B\nC".
		m_sub_title_label.text = area.GetNote() + "  " + stage.GetNote() + "\n" + stage.GetName();
		// Asks the dynamic font to put the label's characters into its texture ahead of time.
		m_sub_title_label.trueTypeFont.RequestCharactersInTexture(m_sub_title_label.text);

		InitializeSkillView();

		m_is_tutorial = is_tutorial;
		if (m_is_tutorial)
		{
			AppButtonHelper.SetButtonDisableStatus(m_exit_button.gameObject);
			m_exit_button.SetButtonEnabled(false);
		}
		m_animation_window.gameObject.SetActive(false);
	}

	public void SetWeaponManagerInterface(AppWeaponManagerInterface weapon_manager)
	{
		m_weapon_manager = weapon_manager;
	}

	private void InitializeSkillView()
	{
		// m_weapons needs at least as many children as there are skills, and each child needs an
		// item-table entry keyed "SkillValue".
		AppMasterCardSkill[] skills = AppDeckHelper.GetUserSkill();
		for (int i = 0; i < skills.Length; i++)
		{
			GameObject weapon = m_weapons.transform.GetChild(i).gameObject;
			AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(weapon);
			UILabel skill_label = aeGameObject.GetComponent<UILabel>(item_table.GetObjectFromKey("SkillValue"));
			skill_label.text = skills[i].GetDesc();
			skill_label.trueTypeFont.RequestCharactersInTexture(skill_label.text);
		}
	}

	private void OnPause(aeUIButtonComponent button)
	{
		m_pause_call_back(button);
		m_confirmation_show_object.SetActive(false);
		SetSelectionButtonEnabled(false);
		SetYesNoButtonEnabled(false);
		// Stops the pause button from being pressed again while paused; ResumeAction or
		// ConfirmationExitToGameOver re-enables it.
		button.collider.enabled = false;
		if (m_is_tutorial)
		{
			// SetWeaponManagerInterface must have been called first. -1 shows every weapon entry;
			// any other index shows only that child, e.g. 2 with four children shows only child 2.
			int active_index = m_weapon_manager.GetActiveButtonIndex();
			Transform weapons_trans = m_weapons.transform;
			if (active_index != -1)
			{
				for (int i = 0; i < weapons_trans.childCount; i++)
				{
					weapons_trans.GetChild(i).gameObject.SetActive(i == active_index);
				}
			}
			else
			{
				for (int i = 0; i < weapons_trans.childCount; i++)
				{
					weapons_trans.GetChild(i).gameObject.SetActive(true);
				}
			}
		}
		m_status = ePauseStatus.PauseShow;
		// Lifts the pause camera above the depth 89 it holds while not paused.
		aeLayerManager.SetCameraDepth(m_handle_id, 91f);
	}

	private void OnResume(aeUIButtonComponent button)
	{
		m_pause_button.collider.enabled = false;
		m_animation_window.SetActiveAnimation(false, (aeUIAnimationComponent anim) =>
		{
			m_status = ePauseStatus.ButtonAnimation;
			m_animation_button = button.animation;
			m_next_status = ePauseStatus.ResumeAction;
		});
		m_animation_white.SetActiveAnimation(false, null);
		SetYesNoButtonEnabled(false);
		SetSelectionButtonEnabled(false);
		if (m_resume_first_call_back != null)
		{
			m_resume_first_call_back(button);
			m_weapons.SetActive(false);
		}
		aeLayerManager.SetCameraDepth(m_handle_id, 89f);
	}

	private void OnExit(aeUIButtonComponent button)
	{
		m_animation_window.ChangeStateImidate();
		SetYesNoButtonEnabled(false);
		SetSelectionButtonEnabled(false);
		m_animation_window.ChangeStateImidate();
		m_animation_window.SetActiveAnimation(false, (aeUIAnimationComponent anim) =>
		{
			// Swapped while the window is hidden, so the text change is not seen until it reopens.
			m_sub_title_label.text = EXIT_MESSAGE;
			m_status = ePauseStatus.ButtonAnimation;
			m_animation_button = button.animation;
			m_next_status = ePauseStatus.PauseToConfirmationExit;
		});
	}

	private void OnConfirmationYes(aeUIButtonComponent button)
	{
		m_animation_window.ChangeStateImidate();
		m_animation_window.SetActiveAnimation(false, (aeUIAnimationComponent anim) =>
		{
			m_status = ePauseStatus.ButtonAnimation;
			m_animation_button = button.animation;
			m_next_status = ePauseStatus.ConfirmationExitToGameOver;
		});
		m_animation_white.SetActiveAnimation(false, null);
		// The first resume callback runs at once, while the exit callback waits for
		// ConfirmationExitToGameOver.
		if (m_resume_first_call_back != null)
		{
			m_resume_first_call_back(button);
			m_weapons.SetActive(false);
		}
	}

	private void OnConfirmationNo(aeUIButtonComponent button)
	{
		SetYesNoButtonEnabled(false);
		SetSelectionButtonEnabled(false);
		m_animation_window.ChangeStateImidate();
		m_animation_window.SetActiveAnimation(false, (aeUIAnimationComponent anim) =>
		{
			m_status = ePauseStatus.ButtonAnimation;
			m_animation_button = button.animation;
			m_next_status = ePauseStatus.ConfirmationExitToPause;
		});
	}

	/// <summary>
	/// In tutorial the exit collider is left untouched.
	/// </summary>
	private void SetSelectionButtonEnabled(bool active)
	{
		m_resume_button.collider.enabled = active;
		if (!m_is_tutorial)
		{
			m_exit_button.collider.enabled = active;
		}
	}

	private void SetYesNoButtonEnabled(bool active)
	{
		m_confirmation_yes.collider.enabled = active;
		m_confirmation_no.collider.enabled = active;
	}

	/// <summary>
	/// Removes the handlers added in InitializeWindow.
	/// </summary>
	public void ResetEvents()
	{
		m_pause_button.DeleteButtonActionEvent(OnPause);
		m_resume_button.DeleteButtonActionEvent(OnResume);
		m_exit_button.DeleteButtonActionEvent(OnExit);
		m_confirmation_yes.DeleteButtonActionEvent(OnConfirmationYes);
		m_confirmation_no.DeleteButtonActionEvent(OnConfirmationNo);
	}

	/// <summary>
	/// Registers the pause UI's own layer with its camera at depth 89 and its root at the pause
	/// root position; the constructor stores the handle.
	/// </summary>
	public static long GetHandleID()
	{
		long handle_id = aeLayerManager.Regist("__aeUIGamePause", "__aeUIGamePauseCamera2D", "__aeUIGamePausePanel");
		aeLayerManager.SetCameraDepth(handle_id, 89f);
		aeLayerManager.SetRootPosition(handle_id, AppLayerSetting.GAME_PAUSE_ROOT_POSITION);
		return handle_id;
	}

	/// <summary>
	/// Takes the same path as a tap on the pause button.
	/// </summary>
	public void SetPause()
	{
		OnPause(m_pause_button);
	}
}

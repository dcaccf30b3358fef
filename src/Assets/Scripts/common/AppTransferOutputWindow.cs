/*
 * Popup built on AppPopUpWindow that shows the issued transfer ID and lets the user mail it,
 * leave, or cancel the transfer. While it is shown, other UI cameras are off, and each exit path
 * turns them back on. The right button closes the popup in TitleScene and goes to the title scene
 * everywhere else. Cancel closes the popup and opens a Yes/No confirmation, built once and reused.
 * Yes sends an AppRequestTransferCancel answered by OnSuccess or OnError, and No reopens this
 * popup.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////
//	データ引継ぎ用出力ウィンドウ
///////////////////////////////////////////////////////////////////////////////////////
public class AppTransferOutputWindow : AppPopUpWindow, AppRequestTransferCancel.ResponseTransferCancel
{
	public delegate void OnTransferCancelSuccessDelegate();
	public delegate void OnCloseDelegate();

	enum eObjectID
	{
		Wh,
		Animation,
		RightBtn,
		Cancel,
		ID,
		MailBtn,
	}

	private const string 	TRANSFER_INPUT_WINDOW_PATH  = "2D/UI/Prefab/UIP_TransferOutputPopup";

	/// <summary>
	/// These are the body and title of the cancel confirmation popup.
	/// </summary>
	private string		TRANSFER_CANCEL_MAIN_TEXT	= "引き継ぎのキャンセルを行うと\n発行されている引き継ぎIDは\n無効になります。\n\nキャンセルを行いますか？";
	private string		TRANSFER_CANCEL_TITLE_TEXT	= "引き継ぎをキャンセル";


	private OnTransferCancelSuccessDelegate	m_on_transfer_cancel_success;
	private OnCloseDelegate					m_on_cancel;

	private UIInput							m_id_input;
	
	private aeUIButtonComponent	   			m_right_button;
	private aeUIButtonComponent	   			m_cancel_button;
	private aeUIButtonComponent	   			m_mail_button;
	private aeUIAnimationComponent			m_animation;

	private long  							m_handle_id;
	private GameObject						m_window_object;
	private string							m_transfer_id;

	AppPopUpWindow							m_transfer_cancel_popup;

	Transform								m_main_transform;

	public void Create( string transfer_id, OnTransferCancelSuccessDelegate on_transfer_cancel_success,OnCloseDelegate on_cancel )
	{
		m_transfer_id = transfer_id;
		m_on_transfer_cancel_success = on_transfer_cancel_success;
		m_on_cancel = on_cancel;

		m_handle_id = AppPopUpWindow.GetHandleID();
		m_window_object = aeResource.Load<GameObject>( TRANSFER_INPUT_WINDOW_PATH,true );

		aeLayerManager.SetGameObjectToPanel(m_handle_id,m_window_object);

		Transform transform =  m_window_object.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(m_window_object);

		m_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(item_table.GetObjectFromKey(eObjectID.Animation.ToString()));

		m_cancel_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eObjectID.Cancel.ToString()).transform.GetChild(0).gameObject);
		m_cancel_button.RegistrButtonActionEvent(OnCancelButton);

		GameObject announce_parent = item_table.GetObjectFromKey(eObjectID.RightBtn.ToString());

		// The enum value concatenates as its name, so this loads the button prefab whose path ends
		// in UIP_WinBtn_Red. It is then attached under the RightBtn slot.
		GameObject announce_object = aeResource.Load<GameObject>( "2D/PopUpWindow/Button/UIP_WinBtn_" + eButtonCollor.Red,true );

		m_right_button = aeGameObject.GetComponent<aeUIButtonComponent>(announce_object);

		// The inherited button arrays hold just this one button and its sound component, and they
		// are set before the inherited SetButtonType and SetButtonStatus calls below.
		m_buttons = new aeUIButtonComponent[]{m_right_button};
		m_button_sounds = new aeUIPlaySoundComponent[]{aeGameObject.GetComponent<aeUIPlaySoundComponent>(announce_object)};

		// Inside TitleScene the button only closes the popup, since going to the title would gain
		// nothing there.
		if(aeUnityEngine.aeApplication.GetLoadedLevelName() == "TitleScene")
		{
			SetButtonType( eButtonType.Close);
			m_right_button.RegistrButtonActionEvent(OnCloseButton);
		}
		else
		{
			SetButtonType(eButtonType.Title);
			m_right_button.RegistrButtonActionEvent(OnTitleButton);
		} 

		SetButtonStatus(0);

		
		aeGameObject.AddChild( announce_parent,announce_object );
		announce_object.transform.localScale = Vector3.one;
		announce_object.transform.localPosition = Vector3.zero;

		m_id_input =  aeGameObject.GetComponent<UIInput>(item_table.GetObjectFromKey(eObjectID.ID.ToString()));
		// Every edit resets the field to the stored ID, so the text can be seen or selected but
		// never changed.
		m_id_input.onChange.Add( new EventDelegate( OnInputChange ));

		m_mail_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eObjectID.MailBtn.ToString()));
		m_mail_button.RegistrButtonActionEvent(OnMailButton);

		GameObject window_object = aeGameObject.GetObjectChild(m_window_object, AppPopUpWindow.MAIN_OBJECT_NAME);

		m_main_transform = window_object.transform;

		m_window_object.SetActive(false);
	}

	void OnInputChange()
	{
		m_id_input.value = m_transfer_id;
	}

	public override void Show()
	{		

		m_right_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;
		// Setting the ID here means it is shown again each time the popup reopens after a
		// confirmation or an error.
		m_id_input.value = m_transfer_id;

		// Other UI cameras stay off until OnTitleButton, OnCloseButton or OnCancelButton turns
		// them back on.
		aeLayerManager.SetOtherUICameraActive(m_handle_id,false);

		m_animation.SetActiveAnimation(true,(aeUIAnimationComponent anim)=>
		{
			m_main_transform.localScale = Vector3.one;
			m_right_button.collider.enabled = true;
			m_cancel_button.collider.enabled = true;
		});
	}
	
	void OnTitleButton( aeUIButtonComponent button)
	{
		m_right_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;

		aeLayerManager.SetOtherUICameraActive(m_handle_id,true);

		// The scene changes with no close animation, and the colliders are left off.
		aeSceneManager.GetInstance().MoveToTitleScene();
	}

	void OnCloseButton( aeUIButtonComponent button)
	{
		m_right_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;
		
		
		m_animation.SetActiveAnimation(false,(aeUIAnimationComponent anim)=>
		{
			aeLayerManager.SetOtherUICameraActive(m_handle_id,true);
			
			m_cancel_button.collider.enabled = true;
			m_right_button.collider.enabled = true;

			if(m_on_cancel != null) m_on_cancel();
		});	
	}
	
	void OnCancelButton( aeUIButtonComponent button)
	{
		m_right_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;


		m_animation.SetActiveAnimation(false,(aeUIAnimationComponent anim)=>
		{
			aeLayerManager.SetOtherUICameraActive(m_handle_id,true);


			// The confirmation popup is built on first use and reused afterwards. Dispose disposes
			// it along with this window.
			if(m_transfer_cancel_popup == null )
			{
				CreateTransferCancelPopUp();
			}
			else
			{
				m_transfer_cancel_popup.Show();
			}
		});	
	}

	void OnMailButton( aeUIButtonComponent button)
	{
		// The ID is passed to AppGlobal.GetTransferMailText, and the returned string is opened
		// with Application.OpenURL. The popup stays open.
		Application.OpenURL(AppGlobal.GetTransferMailText(m_transfer_id));
	}

	void CreateTransferCancelPopUp()
	{
		m_transfer_cancel_popup = new AppPopUpWindow();

		
		m_transfer_cancel_popup.SetButtonCount(2);
		// Colors, types and the delegates below pair by position: the first button is Blue and No
		// and calls OnCancelNo, the second is Red and Yes and calls OnCancelYes.
		m_transfer_cancel_popup.SetButtonCollor(eButtonCollor.Blue, eButtonCollor.Red);
		m_transfer_cancel_popup.SetButtonType(eButtonType.No, eButtonType.Yes);


		m_transfer_cancel_popup.SetTitleText(TRANSFER_CANCEL_TITLE_TEXT);
		m_transfer_cancel_popup.SetMainText(TRANSFER_CANCEL_MAIN_TEXT);


		m_transfer_cancel_popup.SetButtonDelegate(OnCancelNo,OnCancelYes);

		m_transfer_cancel_popup.Create( true );
	}

	void OnCancelNo( AppPopUpWindow window,aeUIButtonComponent button)
	{
		// Declining hides the confirmation and then reopens this popup through Show.
		window.Hidden((AppPopUpWindow hidden)=>{Show();});
	}

	void OnCancelYes( AppPopUpWindow window,aeUIButtonComponent button)
	{
		// The request is sent only once the confirmation has finished hiding. This window receives
		// the reply.
		window.Hidden((AppPopUpWindow hidden)=>
		{
			AppRequestTransferCancel request = new AppRequestTransferCancel( this );
			request.Request(m_transfer_id);
		});			
	}

	public void OnSuccess()
	{
		// Success only notifies the caller; this popup stays hidden.
		if(m_on_transfer_cancel_success != null ) m_on_transfer_cancel_success(); 
	}
	
	public void OnError( string error )
	{
		// The error text is ignored; reopening lets the user try the cancel again or leave.
		Show();
	}
	
	public override void Dispose()
	{
		base.Dispose();
		
		if(m_window_object != null)
		{
			aeGameObject.Delete( m_window_object );
			m_window_object = null;
		}

		// The confirmation popup belongs to this window, so it is disposed here too.
		if(m_transfer_cancel_popup != null)
		{
			m_transfer_cancel_popup.Dispose();
			m_transfer_cancel_popup = null;
		}

		m_on_transfer_cancel_success = null;
		m_on_cancel = null;

		m_id_input = null;
		
		m_right_button = null;
		m_cancel_button = null;
		m_animation = null;
		m_main_transform = null;
	}
}

/*
 * Shows a popup where the user types a 16-character transfer ID and sends it to the server. Create
 * must run first: it loads the prefab, finds its parts through the item table and leaves the
 * window hidden. Show plays the open animation. OK plays the close animation and then sends an
 * AppRequestTransfer, with this window receiving OnSuccess or OnError. Success opens a one-button
 * confirmation popup before calling the success delegate. Error reopens the input window so the
 * user can try again. Cancel closes the window and calls the cancel delegate.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////
//	データ引継ぎ用入力ウィンドウ
///////////////////////////////////////////////////////////////////////////////////////
public class AppTransferInputWindow : aeBase, AppRequestTransfer.ResponseTransfer
{
	public delegate void OnTransferSuccessDelegate();
	public delegate void OnCancelDelegate();

	/// <summary>
	/// Each name, turned to a string, is looked up as a key in the prefab's AppItemTableComponent,
	/// so it must match a key there.
	/// </summary>
	enum eObjectID
	{
		Wh,
		Animation,
		OK,
		Cancel,
		ID,
	}

	private const string 	TRANSFER_INPUT_WINDOW_PATH  = "2D/UI/Prefab/UIP_TransferInputPopup";

	private const string	SUCCESS_WINDOW_TITLE		= "引き継ぎ実行";
	private const string	SUCCESS_WINDOW_MAIN_TEXT	= "データ引き継ぎを行いました。\n使用した引き継ぎIDは、\nこれ以降無効になります。";

	private OnTransferSuccessDelegate	m_on_transfer_input;
	private OnCancelDelegate			m_on_cancel;

	private UIInput						m_id_input;
	
	private aeUIButtonComponent	   		m_ok_button;
	private aeUIButtonComponent	   		m_cancel_button;
	private aeUIAnimationComponent		m_animation;

	private long  						m_handle_id;
	private GameObject					m_window_object;

	UISprite[] 							m_ok_button_sprites;

	Transform 							m_main_transform;

	public void Create( OnTransferSuccessDelegate on_transfer_input,OnCancelDelegate on_cancel )
	{
		m_on_transfer_input = on_transfer_input;
		m_on_cancel = on_cancel;

		// The handle places the loaded prefab into a UI panel through aeLayerManager.
		m_handle_id = AppPopUpWindow.GetHandleID();
		m_window_object = aeResource.Load<GameObject>( TRANSFER_INPUT_WINDOW_PATH,true );

		aeLayerManager.SetGameObjectToPanel(m_handle_id,m_window_object);

		Transform transform =  m_window_object.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(m_window_object);

		m_animation = aeGameObject.GetComponent<aeUIAnimationComponent>(item_table.GetObjectFromKey(eObjectID.Animation.ToString()));
	

		// The button component sits on the first child of the keyed object, not on the object
		// itself.
		m_cancel_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eObjectID.Cancel.ToString()).transform.GetChild(0).gameObject);
		m_cancel_button.RegistrButtonActionEvent(OnCancelButton);

		m_ok_button = aeGameObject.GetComponent<aeUIButtonComponent>(item_table.GetObjectFromKey(eObjectID.OK.ToString()).transform.GetChild(0).gameObject);
		m_ok_button.RegistrButtonActionEvent(OnOkButton);

		// These sprites are kept so ChangeButtonStateEnable can dim the whole OK button.
		m_ok_button_sprites = m_ok_button.GetComponentsInChildren<UISprite>();

		m_id_input =  aeGameObject.GetComponent<UIInput>(item_table.GetObjectFromKey(eObjectID.ID.ToString()));
		// Every edit to the field runs ChangeButtonStateEnable, which trims the text and updates
		// the OK button.
		m_id_input.onChange.Add( new EventDelegate(ChangeButtonStateEnable));

		GameObject window_object = aeGameObject.GetObjectChild(m_window_object, "Main");

		m_main_transform = window_object.transform;

		// This runs once on the starting text, so an empty field begins with OK disabled at half
		// alpha.
		ChangeButtonStateEnable();

		m_window_object.SetActive(false);
	}

	public void Show()
	{		
		// Both colliders stay off while the animation plays. Afterwards Cancel is always turned
		// back on, and OK only when the input holds exactly 16 characters.
		m_ok_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;


		m_animation.SetActiveAnimation(true,(aeUIAnimationComponent anim)=>
		{
			m_main_transform.localScale = Vector3.one;

			if(IsInputValueEnable() == true) m_ok_button.collider.enabled = true;
			m_cancel_button.collider.enabled = true;
		});
	}

	void ChangeButtonStateEnable()
	{
		string value = m_id_input.value;

		// Pasting 18 characters keeps the first 16 and writes them back to both the value and the
		// label, so what is shown matches what is sent.
		if(value.Length > AppTransferID.MAX_DIGITS)
		{
			value = value.Substring(0,AppTransferID.MAX_DIGITS);
			m_id_input.value = m_id_input.label.text = value;
		}

		bool result = IsInputValueEnable();
		m_ok_button.SetButtonEnabled(result);

		float alpha = result ? 1.0f : 0.5f;

		for(int i = 0; i < m_ok_button_sprites.Length; ++i) m_ok_button_sprites[i].alpha = alpha;
	}

	void OnOkButton( aeUIButtonComponent button)
	{
		m_ok_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;


		// The request is sent only after the close animation ends and only if the input is still
		// valid. Passing this window makes it the target for OnSuccess or OnError.
		m_animation.SetActiveAnimation(false,(aeUIAnimationComponent anim)=>
		{
			m_cancel_button.collider.enabled = true;
			if(IsInputValueEnable() == true)
			{
				m_ok_button.collider.enabled = true;

				AppRequestTransfer request = new AppRequestTransfer( this );
				request.Request(m_id_input.value);
			}
		});
	}
	
	void OnCancelButton( aeUIButtonComponent button)
	{
		m_ok_button.collider.enabled = false;
		m_cancel_button.collider.enabled = false;


		m_animation.SetActiveAnimation(false,(aeUIAnimationComponent anim)=>
		{
			if(IsInputValueEnable() == true) m_ok_button.collider.enabled = true;
			m_cancel_button.collider.enabled = true;

			// The cancel delegate runs after the animation, so the window is already closed when
			// the caller reacts.
			if(m_on_cancel != null) m_on_cancel();
		});	
	}

	/// <summary>
	/// The success delegate runs only after the confirmation popup is hidden and disposed. The
	/// input window itself stays closed.
	/// </summary>
	public void OnSuccess()
	{
		AppPopUpWindow pop_up = new AppPopUpWindow();

		pop_up.SetButtonCount(1);
		pop_up.SetButtonCollor(AppPopUpWindow.eButtonCollor.Red);
		pop_up.SetButtonType(AppPopUpWindow.eButtonType.Confirmation);
		pop_up.SetWindowSize(AppPopUpWindow.eWindowSize.S);

		pop_up.SetMainText(SUCCESS_WINDOW_MAIN_TEXT);
		pop_up.SetTitleText(SUCCESS_WINDOW_TITLE);

		pop_up.SetButtonDelegate((AppPopUpWindow window,aeUIButtonComponent button)=>
		{
			window.Hidden((AppPopUpWindow hidden)=>
			{
				hidden.Dispose();

				if(m_on_transfer_input != null ) m_on_transfer_input(); 
			});
		});

		pop_up.Create( true );
	}

	private bool IsInputValueEnable()
	{
		// A valid input is exactly AppTransferID.MAX_DIGITS characters, 16 in total.
		return (m_id_input.value.Length == AppTransferID.MAX_DIGITS);
	}
	
	/// <summary>
	/// The error text is not used; reopening keeps the typed ID so the user can send it again.
	/// </summary>
	public void OnError( string error )
	{
		Show();
	}
	
	/// <summary>
	/// Deletes the window object and drops all references, so neither delegate can be called
	/// afterwards.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		
		if(m_window_object != null)
		{
			aeGameObject.Delete( m_window_object );
			m_window_object = null;
		}
		
		m_on_transfer_input = null;
		m_on_cancel = null;

		m_id_input = null;
		
		m_ok_button = null;
		m_cancel_button = null;
		m_animation = null;
		m_ok_button_sprites = null;

		m_main_transform = null;
	}
}

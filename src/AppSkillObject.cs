/*
 * Wraps one skill button. SetButtonGameObject finds the button's parts in its item table and
 * subscribes to its state changes. A release triggers the skill only while the Active flag is on,
 * the skill manager waits for skill input, and the first touch lies above the screen's bottom
 * band. The trigger sets a second flag that IsSkillActionEnable reports until SetSkillEnableOff or
 * ResetSkill clears it. A separate timer adds up frame time each time CountTimer is called.
 */
using UnityEngine;

public class AppSkillObject : aeBase
{
	public const string SKILL_ACTIVE_OBJECT_NAME = "SkillActive";
	public const string SKILL_NAME_FIRST_NAME = "Skill_";
	/// <summary>
	/// Height of the bottom band in which a release does not trigger the skill, in the units of
	/// aeViewPort.GetScreenHeight.
	/// </summary>
	const float BUTTON_UI_HEIGHT = 144.0f;
	
	private aeUIButtonComponent m_button;
	
	private UnityEngine.GameObject m_parent_object;

	private UnityEngine.GameObject m_skill_active_object;
	
	/// <summary>
	/// フラグ
	/// </summary>
	private aeFlag m_flag;
	private enum eFlag
	{
		Active		= 0,
        SKillActive     = 1,
    }
	
	private float m_skill_timer;
	
	private UITexture	m_still_thumbnail;
	private UILabel m_skill_name;
	
	private aeUISliderComponent m_skill_slider;
	
	private Vector2 m_tap_start_pos;
	private float m_up_height;
	
	private AppSkillManagerInterface m_manager_interface;
	private GameObject m_recovery_object;
	private Camera m_camera;
	
	public AppSkillObject(AppSkillManagerInterface manager_interface)
	{
		m_manager_interface = manager_interface;
		m_flag = new aeFlag();
	}
	
	public void SetButtonGameObject( GameObject btn_obj, AppUserCard user_card, string skill_name , Camera camera )
	{
		GameObject ui_object = aeGameObject.GetObjectChild( btn_obj, "Button" );
		m_skill_active_object = aeGameObject.GetObjectChild( ui_object, SKILL_ACTIVE_OBJECT_NAME );
		
		m_parent_object = btn_obj;
		
		// Item table keys are AppWeaponObject.eControlObjectID names, so the button needs entries
		// for Button, SkillThumbnail, Name, SkillGauge and Recovery.
		AppItemTableComponent item_table 
				= aeGameObject.GetComponent<AppItemTableComponent>( btn_obj );
		m_button = aeGameObject.GetComponent<aeUIButtonComponent>(
			item_table.GetObjectFromKey( AppWeaponObject.eControlObjectID.Button.ToString() )
		);
		
		// サムネイル画像
		m_still_thumbnail = aeGameObject.GetComponent<UITexture>(
			item_table.GetObjectFromKey( AppWeaponObject.eControlObjectID.SkillThumbnail.ToString() )
		);
		// 武器の名前
		m_skill_name = aeGameObject.GetComponent<UILabel>(
			item_table.GetObjectFromKey( AppWeaponObject.eControlObjectID.Name.ToString() )
		);
		
		m_skill_slider = aeGameObject.GetComponent<aeUISliderComponent>(
			item_table.GetObjectFromKey( AppWeaponObject.eControlObjectID.SkillGauge.ToString() )
		);
		m_skill_slider.gameObject.SetActive( false );
		m_skill_name.gameObject.SetActive( true );
		
		m_recovery_object = item_table.GetObjectFromKey( AppWeaponObject.eControlObjectID.Recovery.ToString() );
		
		m_skill_name.text = skill_name;
		m_skill_name.MakePixelPerfect();
		
		AppCardMaterialManager.GetInstance().SetCardTexture( 
			m_still_thumbnail, 
			user_card.GetResourceID(), 
			AppCardAssetManager.eCardSize.Weapon
		);
		
		m_button.RegistrStateChangeEvent( new aeUIButtonComponent.OnButtonStateChangeDelegate( OnButtonStateChange ) );
		// Threshold measured from the screen's vertical center, negative below it: with a screen
		// height of 1136 it is -(568 - 144) = -424.
		m_up_height = -( aeViewPort.GetScreenHeight() / 2.0f - BUTTON_UI_HEIGHT );
		m_camera = camera;
	}
	
	void OnButtonStateChange( aeUIButtonComponent.eButtonStatus stat )
	{
		switch( stat )
		{
		case aeUIButtonComponent.eButtonStatus.Release:
			if( m_flag.IsOn( (int)eFlag.Active ) == false )
			{
				return;
			}
			
			if( m_manager_interface.GetStatus() != AppSkillManager.eSkillStatus.SkillInputWait )
			{
				return;
			}
			
			// Converts the first touch to viewport space (0 at bottom, 1 at top), then to pixels
			// from the center: viewport y 0.25 on a 1136 screen gives -284, which is above -424,
			// so the skill triggers.
			Vector3 tap_pos = m_camera.ScreenToViewportPoint( aeInput.aeTouch.GetTouches()[ 0 ].position );
			float tap_height = ( tap_pos.y - 0.5f ) * aeViewPort.GetScreenHeight();
	
			if( m_up_height < tap_height )
			{
				m_flag.On( (int)eFlag.SKillActive );
			}
		
			break;
		}
	}
	
	public bool IsSkillActionEnable()
	{
		return m_flag.IsOn( (int)eFlag.SKillActive );
	}
	
	public void SetSkillEnableOff()
	{
		m_flag.Off( (int)eFlag.SKillActive );
	}

	public GameObject GetButtonParent()
	{
		return m_parent_object;
	}
	
	/// <summary>
	/// Also shows or hides the SkillActive child found under the Button child.
	/// </summary>
	public void SetSkillActive( bool active )
	{
		if( active )
		{
			m_flag.On( (int)eFlag.Active );
		}
		else
		{
			m_flag.Off( (int)eFlag.Active );
		}
			
		m_skill_active_object.SetActive( active );
	}
	
	public bool IsActive()
	{
		return m_flag.IsOn( (int)eFlag.Active );
	}
	
	public void SetButtonEnabled( bool enabled )
	{
		m_button.SetButtonEnabled( enabled );
	}
	
	public void CountTimer()
	{
		m_skill_timer += aeUnityEngine.aeTime.GetDeltaTime();
	}
	
	public float GetTimerValue()
	{
		return m_skill_timer;
	}
	
	public void ResetTimer()
	{
		m_skill_timer = 0.0f;
	}
	
	/// <summary>
	/// Clear drops every flag, including a pending trigger, after SetSkillActive(false) has hidden
	/// the active marker.
	/// </summary>
	public void ResetSkill()
	{
		SetSkillActive( false );
		m_flag.Clear();
	}

	/// <summary>
	/// After Dispose m_flag is null, so the flag methods must not be called again.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		
		m_button 					= null;
		m_parent_object 			= null;
		m_skill_active_object 		= null;
		m_flag 						= null;
		m_still_thumbnail			= null;
		m_skill_slider				= null;
		m_skill_name				= null;
		m_recovery_object			= null;
		m_camera					= null;
	}
	
	public aeUISliderComponent GetGauge()
	{
		return m_skill_slider;
	}
	
	public UILabel GetSkillNameLabel()
	{
		return m_skill_name;
	}
	
	public void PlayEffectRecovery( GameObject effect )
	{
		GameObject effect_object = aeGameObject.Copy<GameObject>( effect );
		aeGameObject.AddChild( m_recovery_object, effect_object );
		
		Transform transform = effect_object.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		
		// Each call adds its own copy under the recovery object, and aeGameObject.Delete removes
		// it after a delay of 1.5.
		aeGameObject.Delete( effect_object , 1.5f );
	}
}

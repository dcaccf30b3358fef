/*
 * Shows a weapon-change banner. Show plays a sound, picks the sprite by attack type, activates the
 * UI object and restarts its animation. Execution runs each update and hides the object once the
 * animation stops. SetUIObject must come before Show, because Show uses the sprite and animation
 * that SetUIObject caches.
 */
using UnityEngine;

public class AppWeaponChangeUIShow : aeBase
{
    #region Flag
    protected enum eFlag
    {
        Showing		                    = 0,
    }
    #endregion

	protected aeUIObject 				m_ui_object;
	
	private UISprite					m_sprite;
	private Animation					m_animation;
	
	protected aeFlag					m_flag = new aeFlag();
	
	public AppWeaponChangeUIShow()
	{
		m_flag.Off( (int)eFlag.Showing );
	}
	
	public aeUIObject GetUIObject()
	{
		return m_ui_object;
	}
	
	public void SetUIObject( aeUIObject ui_object )
	{
		m_ui_object = ui_object;
        // The sprite comes from the UI object's first child, so the object needs at least one
        // child.
        GameObject parent_object = m_ui_object.GetGameObject().transform.GetChild(0).gameObject;
        m_sprite = aeGameObject.GetComponent<UISprite>(parent_object);
		m_animation = m_ui_object.GetGameObject().animation;
	}
	
	public void Show( AppSkillDataHelper.eBubleAttackType type )
	{
		aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_weaponchange );

		// The sprite name is "Change_" plus the enum value's name: a value named X gives
		// "Change_X".
		m_sprite.spriteName = "Change_" + type.ToString();
		
		if( m_ui_object != null )
		{
			GameObject game_object = m_ui_object.GetGameObject();
			if( game_object != null )
			{
				game_object.SetActive( true );
				// PlayNow starts the clip at once, even if it is still playing from an earlier
				// Show.
				m_animation.PlayQueued(m_animation.clip.name, QueueMode.PlayNow);
				m_flag.On( (int)eFlag.Showing );
			}
		}
	}
	
	public void Execution()
	{
		if( m_flag.IsOn( (int)eFlag.Showing ) == true )
		{
			// The banner stays up as long as its animation plays.
			if( m_animation != null && m_animation.isPlaying == true )
			{
				return;
			}
			m_flag.Off( (int)eFlag.Showing );
			GameObject game_object = m_ui_object.GetGameObject();
			if( game_object != null )
			{
				game_object.SetActive( false );
			}
		}
	}
}

/*
 * Shows a warning UI object once and hides it again after its animation stops. Show activates the
 * object and sets the Showing flag. Execution runs each update: it waits while the object's legacy
 * animation plays, then clears the flag and deactivates the object.
 */
using UnityEngine;

public class AppBubleWarnningUIShow : aeBase
{
    #region Flag
    protected enum eFlag
    {
        Showing		                    = 0,
    }
    #endregion

	protected aeUIObject 				m_ui_object;
	
	protected aeFlag					m_flag = new aeFlag();
	
	public AppBubleWarnningUIShow()
	{
		m_flag.Off((int)eFlag.Showing);
	}
	
	public aeUIObject GetUIObject()
	{
		return m_ui_object;
	}
	
	public void SetUIObject( aeUIObject ui_object )
	{
		m_ui_object = ui_object;
	}
	
	public void Show()
	{
		// A call while already showing does nothing, and so does a call before SetUIObject.
		if( m_flag.IsOn( (int)eFlag.Showing ) == false
			&& m_ui_object != null )
		{
			GameObject game_object = m_ui_object.GetGameObject();
			if( game_object != null )
			{
				game_object.SetActive( true );
				m_flag.On( (int)eFlag.Showing );
			}
		}
	}
	
	virtual public void Execution()
	{
		if( m_flag.IsOn( (int)eFlag.Showing ) == true )
		{
			GameObject game_object = ( m_ui_object != null ) ? m_ui_object.GetGameObject() : null;
			if( game_object != null && game_object.animation.isPlaying == true )
			{
				return;
			}
			m_flag.Off( (int)eFlag.Showing );
			if( game_object != null )
			{
				game_object.SetActive( false );
			}
		}
	}
}

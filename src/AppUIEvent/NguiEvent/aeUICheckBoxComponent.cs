/*
 * A toggle that flips its value on click and reports the new state to a single registered
 * callback, unless SetPauseStatus has paused it.
 */
using UnityEngine;

public class aeUICheckBoxComponent : UIToggle, aeUIComponent 
{

    public delegate void OnCheckStateChange( aeUICheckBoxComponent check_box,bool check_stat );

    protected OnCheckStateChange m_on_check_state_change;

    protected enum eFlag
    {
        Pause,
    }


    protected aeFlag m_flag = new aeFlag();

    protected void RegistrOnCheckStateChange( OnCheckStateChange add_delegate )
    {
        // Assignment replaces any earlier callback, so only one listener is kept.
        m_on_check_state_change = add_delegate;
    }


    protected void OnClick()
    {
        // While paused, clicks are ignored entirely and the value stays unchanged.
        if( m_flag.IsOn( (int)eFlag.Pause ) )
        {
            return;
        }


        if( this.enabled )
        {
            // The value is flipped before the callback runs, so the callback gets the new state: a
            // false toggle becomes true and true is passed.
            value = !value;
            if( m_on_check_state_change != null )
            {
                m_on_check_state_change( this, value );
            }
            
        }
    }

    protected void OnDestroy()
    {
        m_on_check_state_change = null;
        m_flag.Clear();
        m_flag = null;
    }
    public void SetPauseStatus( bool pause )
    {
        if( pause )
        {
            m_flag.On( (int)eFlag.Pause );
        }
        else
        {
            m_flag.Off( (int)eFlag.Pause );
        }
    }
}

/*
 * Plays a sound effect through aeSoundManager on the one input or enable trigger chosen in
 * TRIGGER. When SOUND_ID is null or empty, the default ID is played instead.
 */
using UnityEngine;

public class aeUIPlaySoundComponent : UIPlaySound 
{
    private const string DEFAULT_SOUND = "SeEnter";


    public enum eTrigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnActive,
    }

    public eTrigger TRIGGER;

    public string SOUND_ID = DEFAULT_SOUND; //!< 再生SE（aeSoundManagerで事前に登録したもの、デフォルトでSeEnter）

    protected void PlaySound()
    {
        if( SOUND_ID != null && SOUND_ID != string.Empty )
        {
            aeSoundManager.GetSE().Play( SOUND_ID );
        }
        else
        {
            aeSoundManager.GetSE().Play( DEFAULT_SOUND );
        }
    }


    protected void OnEnable()
    {
        // OnActive plays each time the component is enabled, including the first activation.
        if( TRIGGER == eTrigger.OnActive )
        {
            PlaySound();
        }
    }

    protected void OnHover( bool isOver )
    {
        if( base.enabled )
        {
            // One hover handler covers both directions: entering matches OnMouseOver and leaving
            // matches OnMouseOut.
            if( isOver && TRIGGER == eTrigger.OnMouseOver ||
                        !isOver && TRIGGER == eTrigger.OnMouseOut )
            {
                PlaySound();
            }
        }
    }

    protected void OnPress( bool isPressed )
    {
        if( base.enabled )
        {
            // Press down matches OnPress and release matches OnRelease.
            if( isPressed && TRIGGER == eTrigger.OnPress ||
                        !isPressed && TRIGGER == eTrigger.OnRelease )
            {
                PlaySound();
            }
        }
    }

    protected void OnClick()
    {
        if( base.enabled && TRIGGER == eTrigger.OnClick )
        {
            PlaySound();
        }
    }

    protected void OnDestroy()
    {
        audioClip = null;
    }
}

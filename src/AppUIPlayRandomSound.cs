/*
 * Plays one sound ID picked at random from SOUND_ID_LIST when the configured trigger (activation,
 * hover, press, release or click) occurs. Only one sound plays at a time: m_playing_sound holds
 * the handle from the voice player, and new triggers are ignored until the end callback clears it.
 * The sound is stopped when the component is disabled or destroyed.
 */
using System;
using UnityEngine;
using aeUnityEngine;

public class AppUIPlayRandomSound : aeUIPlaySoundComponent
{
    public string[]         SOUND_ID_LIST;          //再生SoundIdリスト

    /// <summary>
    /// -1 means no sound is playing; it is set from Play's return value and reset in OnSoundEnd.
    /// </summary>
    private long            m_playing_sound = -1;   //再生中サウンド

    /// <summary>
    /// 始まり
    /// </summary>
    protected void OnEnable()
    {
        if(this.TRIGGER == eTrigger.OnActive)
        {
            this.PlaySound();
        }
    }

    /// <summary>
    /// 終わり
    /// </summary>
    private void OnDisable()
    {
        this.StopSound();
    }

    /// <summary>
    /// カーソル当てた/外した時のイベント引数
    /// </summary>
    protected void OnHover( bool isOver )
    {
        // Disabled components ignore hover, press and click events; OnEnable has no such check
        // because it fires only on activation.
        if( this.enabled )
        {
            if( ( isOver && this.TRIGGER == eTrigger.OnMouseOver ) ||
                ( !isOver && this.TRIGGER == eTrigger.OnMouseOut ) )
            {
                this.PlaySound();
            }
        }
    }

    /// <summary>
    /// 押された/離された時のイベント引数
    /// </summary>
    protected void OnPress( bool isPressed )
    {
        if( this.enabled )
        {
            if( ( isPressed && this.TRIGGER == eTrigger.OnPress ) ||
                ( !isPressed && this.TRIGGER == eTrigger.OnRelease ) )
            {
                this.PlaySound();
            }
        }
    }

    /// <summary>
    /// クリックされた時
    /// </summary>
    protected void OnClick()
    {
        if( this.enabled && this.TRIGGER == eTrigger.OnClick )
        {
            this.PlaySound();
        }
    }

    /// <summary>
    /// 削除
    /// </summary>
    protected void OnDestroy()
    {
        this.StopSound();
        audioClip = null;
    }

    /// <summary>
    /// 再生
    /// </summary>
    private void PlaySound()
    {
        // A trigger that arrives while a sound is still playing is dropped, not queued.
        if( m_playing_sound == -1 )
        {
            m_playing_sound = aeSoundManager.GetVoice().Play(this.RandomSounsChoise(),
                                                             Vector3.zero,
                                                             this.OnSoundEnd);
        }
    }

    /// <summary>
    /// サウンド終了
    /// </summary>
    private void OnSoundEnd()
    {
        m_playing_sound = -1;
    }

    /// <summary>
    /// サウンド止める
    /// </summary>
    private void StopSound()
    {
        if( m_playing_sound != -1 )
        {
            aeSoundManager.GetVoice().Stop( m_playing_sound );
        }
    }

    /// <summary>
    /// 再生SoundID抽選
    /// </summary>
    /// <returns>再生SoundID</returns>
    private string RandomSounsChoise()
    {
        // The random index is drawn from the range 0 to SOUND_ID_LIST.Length, so the list must be
        // non-empty.
        int index = aeRandom.Range( 0, SOUND_ID_LIST.Length );

        return SOUND_ID_LIST[ index ];
    }
}

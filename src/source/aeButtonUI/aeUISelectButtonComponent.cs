/*
 * Adds the pseudo-button select flag to the image button. When selected, it uses SPRITE_NAMES;
 * when not, NON_SELECT_SPRITE_NAMES, both indexed by button state. It listens to both the state
 * and select events and sends each through a private overload that combines the current state with
 * the flag, so either change redraws the sprite the same way.
 */
using UnityEngine;  //■ UnityEngineを使用する

//■ ボタンの状態や疑似ボタンの選択状態に応じたスプライトへの変更及びサイズ最適化を行うクラス
public class aeUISelectButtonComponent : aeUIImageButtonComponent
{
	// ==============================================================================
	// ■　メンバ変数
	// ==============================================================================
    public string[] NON_SELECT_SPRITE_NAMES = new string[(int)aeUIButtonComponent.eButtonStatus.All];   // 標準状態時の各状態に対応するスプライトの名前   

    //--------------------------------------
    // ● 有効時に呼ばれる
    //--------------------------------------
    protected override void OnEnable()
    {
        // The base subscribes to state changes and applies the current state through the override
        // below, before the select event is subscribed.
        base.OnEnable();

        // ボタンクラスを取得できていれば
        if ( m_button != null )
        {
            // 疑似ボタンの選択状態が変わった際に実行するデリゲートに自分の関数を登録
            m_button.RegistrSelectChangeEvent( OnSelectChange );

            // 今の状態を取得
            aeUIButtonComponent.eButtonStatus status = m_button.GetButtonState();

            // 今の疑似ボタン選択状態に応じたスプライトにセットし直し
            bool sel = m_button.GetButtonSelect();
            // The sprite is set again from the current state and select flag. Unlike the state
            // handler, this path always resizes, whatever MAKE_PIXEL_PERFECT_FLAG says.
            TARGET_SPRITE.spriteName = sel ? SPRITE_NAMES[(int)status] : NON_SELECT_SPRITE_NAMES[(int)status];

            // サイズ設定
            TARGET_SPRITE.MakePixelPerfect();
        }
    }   

    //--------------------------------------
    // ● 無効時に呼ばれる
    //--------------------------------------
    protected override void OnDisable()
    {
        // The base removes the state listener; the select listener is removed below.
        base.OnDisable();

        // ボタンクラスが存在すれば
        if ( m_button != null )
        {
            // 疑似ボタンの選択状態が変わった際に実行するデリゲートから自分の関数を解除
            m_button.DeleteSelectChangeEvent( OnSelectChange );
        }
    }

    //--------------------------------------
    // ● 疑似ボタンの選択状態が変わった際に実行
    //--------------------------------------
    protected virtual void OnSelectChange( bool select )
    {
        // ボタンが存在しないなら
        if ( m_button == null )
        {
            // Without a button, there is no state to pair with the new selection.
            return;
        }

        // スプライトの変更
        OnStateChange( m_button.GetButtonState(), select );
    }
    
    //--------------------------------------
    // ● 押し下げ状態が変わった際に実行
    //--------------------------------------
    protected override void OnStateChange( aeUIButtonComponent.eButtonStatus state )
    {
        // ボタンクラスが無いなら
        if ( m_button == null )
        {
            // The base OnEnable assigns m_button before calling this override, so the check only
            // fails when there is no button component.
            return;
        }

        // スプライトの変更
        OnStateChange( state, m_button.GetButtonSelect() );
    }

    //--------------------------------------
    // ● 押し下げ状態と標準状態への移行が変わった際に実行
    //--------------------------------------
    private void OnStateChange( aeUIButtonComponent.eButtonStatus state, bool select )
    {
        // 標準状態に応じたスプライトに変更
        TARGET_SPRITE.spriteName = select ? SPRITE_NAMES[(int)state] : NON_SELECT_SPRITE_NAMES[(int)state];

        // 変更後サイズ調整をするなら
        if ( MAKE_PIXEL_PERFECT_FLAG[(int)state] )
        {
            // UISprite の MakePixelPerfect でサイズを最適化
            TARGET_SPRITE.MakePixelPerfect();
        }
    }

    //--------------------------------------
    // ● 解放される時に
    //--------------------------------------
    public override void OnDestroy()
    {
        // Cleared before the base teardown.
        NON_SELECT_SPRITE_NAMES = null;
        base.OnDestroy();
    }
}

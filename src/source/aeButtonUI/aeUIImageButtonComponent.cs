/*
 * Swaps a UISprite's sprite to match the state of the aeUIButtonComponent on the same object,
 * optionally resizing it to the sprite's pixel size. It subscribes to the state-change event while
 * enabled, applies the current state at once on enable, and unsubscribes on disable.
 */
using UnityEngine;  //■ UnityEngineを使用する

//■ ボタンの設定に合わせてスプライトの変化及びサイズを最適にするクラス
public class aeUIImageButtonComponent : aeMonoBehaviourBase
{   
    //==============================================================================
    // ■　メンバ変数
    //==============================================================================
    public UISprite TARGET_SPRITE;  // 変更を行うUISpriteオブジェクト
    
    /// <summary>
    /// Indexed by the state's integer value, from Idle 0 to Disabled 4.
    /// </summary>
    public string[] SPRITE_NAMES = new string[(int)aeUIButtonComponent.eButtonStatus.All];  // 各状態に対応するスプライトの名前
    /// <summary>
    /// Same indexing; an entry set to true calls MakePixelPerfect after that state's sprite is set.
    /// </summary>
    public bool[] MAKE_PIXEL_PERFECT_FLAG = new bool[(int)aeUIButtonComponent.eButtonStatus.All];    // スプライトに合わせてサイズを変更するかどうかのフラグ

    protected aeUIButtonComponent m_button; // ボタンクラス


    //--------------------------------------
    // ● 有効時に呼ばれる
    //--------------------------------------
    protected virtual void OnEnable()
    {
        // ボタンクラスを取得し存在すれば
        m_button = GetComponent<aeUIButtonComponent>();
        // Without a button component, nothing is subscribed and the sprite stays as it is.
        if ( m_button != null )
        {
            // 押下状態が変更された時に実行されるデリゲートに自分の関数を登録
            m_button.RegistrStateChangeEvent( OnStateChange );

            // The sprite is set for the current state right away instead of waiting for the next
            // change.
            OnStateChange( m_button.GetButtonState() );
        }
    }

    //--------------------------------------
    // ● 無効時に呼ばれる
    //--------------------------------------
    protected virtual void OnDisable()
    {
        // ボタンクラスが存在すれば
        if ( m_button != null )
        {
            // 押下状態が変更された時に実行されるデリゲートから自分の関数を削除
            m_button.DeleteStateChangeEvent( OnStateChange );
        }
    }

    //--------------------------------------
    // ● 状態変化した時に実行
    //--------------------------------------
    protected virtual void OnStateChange( aeUIButtonComponent.eButtonStatus state )
    {
        // The name is written as given, even if that state's entry is empty, and TARGET_SPRITE
        // must be assigned.
        TARGET_SPRITE.spriteName = SPRITE_NAMES[(int)state];

        // 変更後サイズ調整をするなら
        if ( MAKE_PIXEL_PERFECT_FLAG[(int)state] )
        {
            // UISprite の MakePixelPerfectでサイズを最適化
            TARGET_SPRITE.MakePixelPerfect();
        }
    }

    //--------------------------------------
    // ● 解放される時に
    //--------------------------------------
    public override void OnDestroy()
    {
        base.OnDestroy();
        m_button = null;
    }
}

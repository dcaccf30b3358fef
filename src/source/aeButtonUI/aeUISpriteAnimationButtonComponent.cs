/*
 * For each button state, either plays a sprite flip-book through the required
 * aeAnimationSpriteComponent or shows a still sprite through the image-button logic. On the first
 * enable, it points the animation component at TARGET_SPRITE and remembers the sprite's atlas. The
 * animation switches atlases, so when a state has no animation, the animation is disabled and the
 * remembered atlas restored before the still sprite is set.
 */
using UnityEngine;  //■ UnityEngineを使用する

//■ ボタンの状態に合わせてスプライトアニメーションの変化を行うクラス
[RequireComponent ( typeof ( aeAnimationSpriteComponent ) )]
public class aeUISpriteAnimationButtonComponent : aeUIImageButtonComponent
{
    // ==============================================================================
    // ■　メンバ変数
    // ==============================================================================
    public aeNGUIAnimationSpriteData[] ANIME_DATA_LIST = new aeNGUIAnimationSpriteData[( int )aeUIButtonComponent.eButtonStatus.All];  // アニメーション情報
    /// <summary>
    /// Indexed by state; an entry set to true plays that state's entry in ANIME_DATA_LIST instead
    /// of a still sprite.
    /// </summary>
    public bool[] USE_SPRITEANIME = new bool[( int )aeUIButtonComponent.eButtonStatus.All];  // スプライトアニメしているかの判定

    protected aeAnimationSpriteComponent m_animation_sprite_component;     // アニメーションスプライト
    /// <summary>
    /// The atlas the sprite had before any animation switched it.
    /// </summary>
    protected UIAtlas m_old_atlas; // 前のUIAtlas

    //--------------------------------------
    // ● 解放される時に
    //--------------------------------------
    public override void OnDestroy()
    {
        ANIME_DATA_LIST = null;
        USE_SPRITEANIME = null;
        m_old_atlas = null;
        base.OnDestroy();
    }

    //--------------------------------------
    // ● 有効時に呼ばれる
    //--------------------------------------
    protected override void OnEnable()
    {
        // コンポーネントを取得
        if ( m_animation_sprite_component == null )
        {
            // The component is looked up only once and told to draw on TARGET_SPRITE.
            m_animation_sprite_component = aeGameObject.GetComponent<aeAnimationSpriteComponent>( gameObject );
            m_animation_sprite_component.TARGET_UI_SPRITE = TARGET_SPRITE;
        }
        // The animation component is re-enabled on each enable. If the current state uses a still
        // sprite, the base call below disables it again.
        m_animation_sprite_component.enabled = true;

        // 最初だけ前のアトラスを今のアトラスで初期化
        if( m_old_atlas == null )
        {
            // The atlas is captured only while the field is null, so an atlas changed later is not
            // picked up.
            m_old_atlas = m_animation_sprite_component.TARGET_UI_SPRITE.atlas;
        }

        // The base runs last, so the animation component is ready when the base applies the
        // current state through the override below.
        base.OnEnable();
    }

    //--------------------------------------
    // ● 状態変化した時に実行
    //--------------------------------------
    protected override void OnStateChange( aeUIButtonComponent.eButtonStatus state )
    {
        // 状態に応じたアニメを再生するかどうか
        if ( USE_SPRITEANIME[ ( int )state ] )
        {
            // アニメを再生する
            m_animation_sprite_component.enabled = true;
            // ChangeAnimationData restarts from frame 0 on every change into an animated state.
            m_animation_sprite_component.ChangeAnimationData( ANIME_DATA_LIST[ ( int )state ] );
        }
        else
        {
            // アニメをやめる
            m_animation_sprite_component.enabled = false;
            // The original atlas must be restored first, because the still sprite names refer to
            // it and not to the animation's atlas.
            TARGET_SPRITE.atlas = m_old_atlas;
            // The base sets the still sprite and resizes it according to that state's flag.
            base.OnStateChange( state );
        }
    }
}

/*
 * Singleton that owns one scene-transition effect object. The object is loaded from a resource
 * path, parented to a layer panel and kept alive across scene loads. Play calls store the caller's
 * callback and pass the component a handler of this class, which relays the callback when the
 * animation ends. With no component loaded, the callback runs at once. Dispose deletes the object
 * and clears the instance, so the next GetInstance builds a fresh one.
 */
using UnityEngine;

public class AppSceneChangeEffect : aeBase
{
    // パス
    private const string SCENE_CHANGE_EFFECT_BASE_PATH = "2D/SceneChange/";

    private static AppSceneChangeEffect m_instance;
    private GameObject m_game_object;
    private AppSceneChangeEffectCompornent m_effect_compornent;
    private AppSceneChangeEffectCompornent.OnSceneCloseEnded m_close_end_callabck;
    private AppSceneChangeEffectCompornent.OnSceneOpenEnded m_open_end_callabck;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AppSceneChangeEffect()
    {
    }

    /// <summary>
    /// インスタンスゲット
    /// </summary>
    static public AppSceneChangeEffect GetInstance()
    {
        if( m_instance == null )
        {
            m_instance = new AppSceneChangeEffect();
        }
        return m_instance;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    override public void Dispose()
    {
        m_close_end_callabck = null;
        m_open_end_callabck = null;
        aeGameObject.Delete( m_game_object );
        m_game_object = null;
        m_effect_compornent = null;
        // Clearing the static field lets GetInstance create a new instance after disposal.
        m_instance = null;
        base.Dispose();
    }

    /// <summary>
    /// SceneChangeで動かすエフェクトを設定する
    /// </summary>
    public void SetEffectName( string effect_name, long layer_id )
    {
        string path = SCENE_CHANGE_EFFECT_BASE_PATH + effect_name;

        // リソース取得
        var prefab = aeResource.Load<GameObject>( aeResource.eTag.Effect, path, true );
        // If loading fails, the previous effect object and component are kept.
        if( prefab != null )
        {
            // The old effect is deleted before the new one replaces it.
            aeGameObject.Delete( m_game_object );
            m_game_object = null;

            m_game_object = prefab;
            aeLayerManager.SetGameObjectToPanel( layer_id, m_game_object );
            aeGameObject.SetLocalPosition( m_game_object, Vector3.zero );
            aeGameObject.SetLocalScale( m_game_object, Vector3.one );

            // 再生に必要な情報を取得
            m_effect_compornent = aeGameObject.GetComponent<AppSceneChangeEffectCompornent>( m_game_object );

            // 勝手に消されんようにする
            aeGameObject.DontDeleteOnLoad( m_game_object );
        }
    }    

    /// <summary>
    /// エフェクト再生
    /// </summary>
    public void PlayCloseAnimation( AppSceneChangeEffectCompornent.OnSceneCloseEnded callback )
    {
        if( m_effect_compornent != null )
        {
            // Stored here and relayed by OnCloseEnded, instead of being handed to the component
            // directly.
            m_close_end_callabck = callback;

            // 再生
            m_effect_compornent.PlayCloseAnimation( new AppSceneChangeEffectCompornent.OnSceneCloseEnded( OnCloseEnded ) );
        }
        else
        {
            // 再生できない状態
            callback.Invoke();
        }
    }

    /// <summary>
    /// シーンが閉じる演出が終わった後に呼ばれる 
    /// </summary>
    public void OnCloseEnded()
    {
        // Tolerates a call before any close has been requested.
        if( m_close_end_callabck != null )
        {
            m_close_end_callabck.Invoke();
        }
    }

    /// <summary>
    /// エフェクト再生
    /// </summary>
    public void PlayOpenAnimation( AppSceneChangeEffectCompornent.OnSceneOpenEnded callback )
    {
        if( m_effect_compornent != null )
        {
            // Stored here and relayed by OnOpenEnded.
            m_open_end_callabck = callback;

            // 再生
            m_effect_compornent.PlayOpenAnimation( new AppSceneChangeEffectCompornent.OnSceneOpenEnded( OnOpenEnded ) );
        }
        else
        {
            // 再生できない状態
            callback.Invoke();
        }
    }

    /// <summary>
    /// シーンが開く演出が終わった後に呼ばれる
    /// </summary>
    public void OnOpenEnded()
    {
        if( m_open_end_callabck != null )
        {
            m_open_end_callabck.Invoke();
        }
    }
}

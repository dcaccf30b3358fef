/**
 * @brief エフェクト管理
 * @date 2013/06/27
 */
 
using UnityEngine ;
using System.IO ;
using System.Xml.XPath;

/**
 * @brief エフェクト管理クラス
 */
public class aeEffectManager : aeObjectTask
{
    /**
     * @brief 生成数
     */
    private const uint CREATE_COUNT = 100 ;

    /**
     * @brief 定義インスタンス
     */
    private static aeEffectManager m_instance = null ;

    /**
     * @brief エフェクトを管理するクラス
     */
    private aeEffect.aeEffectController m_controller ;

    /**
     * @brief コンストラクタ
     */
    private aeEffectManager()
    {
        // Registers this task with the value 60000 before the controller exists. Execution and the
        // pause callbacks are driven from that task manager.
        aeObjectTaskManager.GetInstance().RegistTask( this, 60000 ) ;

        SetAutoDeleteFlg( false ) ;

        // Allocates CREATE_COUNT + 2 slots, which is 102, so at most 100 effects play at once.
        m_controller = new aeEffect.aeEffectController( CREATE_COUNT ) ;
    }

    /**
     * @brief インスタンスの取得
     */
    private static aeEffectManager GetInstance()
    {
        // Created lazily. The first static call of any kind registers the task and allocates all
        // slots.
        if( m_instance == null )
        {
            m_instance = new aeEffectManager() ;
        }
        return m_instance ;
    }

    /**
     * @brief コントローラの取得
     */
    private static aeEffect.aeEffectController GetController()
    {
        return GetInstance().m_controller ;
    }
        

    /**
     * @brief 破棄
     */
    public override void Release()
    {
        base.Release() ;
        
        GetController().Dispose() ;

        if( m_controller != null )
        {
            m_controller = null ;
        }

        // Once cleared, the next static call builds a new manager and controller. Handles issued
        // before this Release refer to nothing afterwards.
        if( m_instance != null )
        {
            m_instance = null ;
        }
    }

    /**
     * @brief エフェクトの再生中の数を取得
     * @return 再生中の数
     */
    public static int GetActiveCount()
    {
        return GetController().GetActiveCount() ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する(Sample Down用)
     * @param[in] file_name ファイル名
     * @return エフェクトのハンドルID
     */
    public static long Regist( aeEffectFileName.eList file_name )
    {
        // The enum's name, via ToString, is the file name looked up. This uses no parent, zero
        // offset and rotation, unit scale, and no callback. It returns the handle, or -1 when the
        // file is unknown or no slot can be had.
        return GetController().Create( file_name.ToString(), null, Vector3.zero, Vector3.zero, Vector3.one, null ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する(Sample Down用)
     * @param[in] file_name ファイル名
     * @param[in] root_object 親オブジェクト
     * @return エフェクトのハンドルID
     */
    public static long Regist( aeEffectFileName.eList file_name, GameObject root_object )
    {
        // With a root given, the data's attach name decides which child the effect attaches to or
        // offsets from.
        return GetController().Create( file_name.ToString(), root_object, Vector3.zero, Vector3.zero, Vector3.one, null ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する(Sample Down用)
     * @param[in] file_name ファイル名
     * @param[in] position 座標
     * @param[in] rotation 回転値
     * @param[in] scale 拡縮値
     * @return エフェクトのハンドルID
     */
    public static long Regist( aeEffectFileName.eList file_name, Vector3 position, Vector3 rotation, Vector3 scale )
    {
        return GetController().Create( file_name.ToString(), null, position, rotation, scale, null ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する(Sample Down用)
     * @param[in] file_name ファイル名
     * @param[in] root_object 親オブジェクト
     * @param[in] release_call_back 再生終了のコールバック
     * @return エフェクトのハンドルID
     */
    public static long Regist( aeEffectFileName.eList file_name, GameObject root_object, aeEffect.aeEffectObject.CallBack release_call_back )
    {
        // The callback runs whenever the slot is released: at end of life, at the end of a
        // fade-out, on Delete, on eviction by a lower-priority effect, or on scene change.
        return GetController().Create( file_name.ToString(), root_object, Vector3.zero, Vector3.zero, Vector3.one, release_call_back ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する(Sample Down用)
     * @param[in] file_name ファイル名
     * @param[in] position 座標
     * @param[in] rotation 回転値
     * @param[in] scale 拡縮値
     * @param[in] release_call_back 再生終了のコールバック
     * @return エフェクトのハンドルID
     */
    public static long Regist( aeEffectFileName.eList file_name, Vector3 position, Vector3 rotation, Vector3 scale, aeEffect.aeEffectObject.CallBack release_call_back )
    {
        return GetController().Create( file_name.ToString(), null, position, rotation, scale, release_call_back ) ;
    }


    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する
     * @param[in] file_name ファイル名
     * @return エフェクトのハンドルID
     */
    public static long Regist( string file_name )
    {
        // Same as the enum overloads, but with the file name passed directly.
        return GetController().Create( file_name, null, Vector3.zero, Vector3.zero, Vector3.one, null ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する
     * @param[in] file_name ファイル名
     * @param[in] root_object 親オブジェクト
     * @return エフェクトのハンドルID
     */
    public static long Regist( string file_name, GameObject root_object )
    {
        return GetController().Create( file_name, root_object, Vector3.zero, Vector3.zero, Vector3.one, null ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する
     * @param[in] file_name ファイル名
     * @param[in] position 座標
     * @param[in] rotation 回転値
     * @param[in] scale 拡縮値
     * @return エフェクトのハンドルID
     */
    public static long Regist( string file_name, Vector3 position, Vector3 rotation, Vector3 scale )
    {
        return GetController().Create( file_name, null, position, rotation, scale, null ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する
     * @param[in] file_name ファイル名
     * @param[in] root_object 親オブジェクト
     * @param[in] release_call_back 再生終了のコールバック
     * @return エフェクトのハンドルID
     */
    public static long Regist( string file_name, GameObject root_object, aeEffect.aeEffectObject.CallBack release_call_back )
    {
        return GetController().Create( file_name, root_object, Vector3.zero, Vector3.zero, Vector3.one, release_call_back ) ;
    }

    /**
     * @brief ScriptableObjectファイルにエフェクトを登録する
     * @param[in] file_name ファイル名
     * @param[in] position 座標
     * @param[in] rotation 回転値
     * @param[in] scale 拡縮値
     * @param[in] release_call_back 再生終了のコールバック
     * @return エフェクトのハンドルID
     */
    public static long Regist( string file_name, Vector3 position, Vector3 rotation, Vector3 scale, aeEffect.aeEffectObject.CallBack release_call_back )
    {
        return GetController().Create( file_name, null, position, rotation, scale, release_call_back ) ;
    }

    /**
     * @brief 指定したエフェクトを削除する
     * @param[in] handle_id エフェクトのハンドルID
     */
    public static void Delete( long handle_id )
    {
        // An unknown handle is ignored.
        GetController().Delete( handle_id ) ;
    }

    /**
     * @brief 登録されているエフェクトを削除する
     */
    public static void Delete()
    {
        GetController().Delete() ;
    }

    /**
     * @brief シーン遷移時に呼ぶ
     */
    public static void OnChangeScene()
    {
        // Call this on every scene change. It removes auto-delete effects and drops cached
        // billboard objects from the old scene.
        GetController().OnChangeScene() ;
    }

    /**
     * @brief パーティクルの実行処理
     */
    public override void Execution()
    {
        base.Execution() ;

        // Runs once per frame and removes effects that have expired or finished fading out.
        GetController().Execution() ;
    }

    /**
     * @brief ポーズ中のパーティクルの実行処理
     */
    public override void PauseExecution()
    {
        base.PauseExecution() ;

        // Effects still update while paused, so those whose pause level keeps them running go on
        // playing. Paused ones run at speed 0 with their life timer frozen.
        GetController().Execution() ;
    }

    /**
     * @brief 初期化処理
     */
    public override void InitializeProcess()
    {
        base.InitializeProcess() ;
    }

    /**
     * @brief ポーズ時の初期化処理
     */
    public override void PauseInitializeProcess()
    {
        base.PauseInitializeProcess() ;

        // Marks pause only on effects whose pause level is below the current pause.
        GetController().PauseInitializeProcess() ;
    }

    /**
     * @brief ポーズ時の終了処理
     */
    public override void PauseTerminateProcess()
    {
        base.PauseTerminateProcess() ;

        // Clears pause on every active effect, whatever its level.
        GetController().PauseTerminateProcess() ;
    }

    /**
     * @brief エフェクトの色を設定
     * @details すべてのマテリアルに適応する
     * @param[in] handle_id ハンドルID
     * @param[in] color 色
     */
    public static void SetColor( long handle_id, Color color )
    {
        SetColor( handle_id, color, string.Empty ) ;
    }

    /**
     * @brief エフェクトの色を設定
     * @param[in] handle_id ハンドルID
     * @param[in] color 色
     * @param[in] serch_material_name 探索するマテリアル名のキーワード
     */
    public static void SetColor( long handle_id, Color color, string serch_material_name )
    {
        GetController().SetColor( handle_id, color, serch_material_name ) ;
    }

    /**
     * @brief 半透明率取得
     * @param[in] handle_id ハンドルID
     * @return 半透明率
     */
    public static float GetAlpha( long handle_id )
    {
        // An unknown handle reads as 0.0.
        return GetAlpha( handle_id, string.Empty ) ;
    }

    /**
     * @brief 半透明率取得
     * @param[in] handle_id ハンドルID
     * @param[in] serch_material_name 探索するマテリアル名のキーワード
     * @return 半透明率
     */
    public static float GetAlpha( long handle_id, string serch_material_name )
    {
        return GetController().GetAlpha( handle_id, serch_material_name ) ;
    }

    /**
     * @brief 半透明率設定
     * @details 指定したエフェクトの指定したマテリアルの半透明率を変更する
     * @param[in] handle_id ハンドルID
     * @param[in] alpha 半透明率
     */
    public static void SetAlpha( long handle_id, float alpha )
    {
        SetAlpha( handle_id, alpha, string.Empty ) ;
    }

    /**
     * @brief 半透明率設定
     * @details 指定したエフェクトの指定したマテリアルの半透明率を変更する
     * @param[in] handle_id ハンドルID
     * @param[in] alpha 半透明率
     * @param[in] serch_material_name 探索するマテリアル名のキーワード
     */
    public static void SetAlpha( long handle_id, float alpha, string serch_material_name )
    {
        GetController().SetAlpha( handle_id, alpha, serch_material_name ) ;
    }

    /**
     * @brief フェードイン開始設定
     * @details 指定されたエフェクトの指定したマテリアルの半透明率を変化させる。
     * @param[in] handle_id ハンドルID
     * @param[in] time 半透明率を変化させる時間
     * @param[in] start_alpha 開始時の半透明率
     * @param[in] end_alpha 終了時の半透明率
     */
    public static void FadeIn( long handle_id, float time, float start_alpha, float end_alpha )
    {
        // If start_alpha is above end_alpha, it is lowered to end_alpha, so a fade-in never
        // reduces alpha.
        FadeIn( handle_id, time, start_alpha, end_alpha, string.Empty ) ;
    }

    /**
     * @brief フェードイン開始設定
     * @details 指定されたエフェクトの指定したマテリアルの半透明率を変化させる。
     * @param[in] handle_id ハンドルID
     * @param[in] time 半透明率を変化させる時間
     * @param[in] start_alpha 開始時の半透明率
     * @param[in] end_alpha 終了時の半透明率
     * @param[in] serch_material_name 探索するマテリアル名のキーワード
     */
    public static void FadeIn( long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name )
    {
        GetController().FadeIn( handle_id, time, start_alpha, end_alpha, serch_material_name ) ;
    }

    /**
     * @brief フェードアウト開始設定
     * @details 指定されたエフェクトの指定したマテリアルの半透明率を変化させる。
     * @param[in] handle_id ハンドルID
     * @param[in] time 半透明率を変化させる時間
     * @param[in] start_alpha 開始時の半透明率
     * @param[in] end_alpha 終了時の半透明率
     */
    public static void FadeOut( long handle_id, float time, float start_alpha, float end_alpha )
    {
        // When the fade-out time elapses, the effect is released, not just made transparent.
        FadeOut( handle_id, time, start_alpha, end_alpha, string.Empty ) ;
    }

    /**
     * @brief フェードアウト開始設定
     * @details 指定されたエフェクトの指定したマテリアルの半透明率を変化させる。
     * @param[in] handle_id ハンドルID
     * @param[in] time 半透明率を変化させる時間
     * @param[in] start_alpha 開始時の半透明率
     * @param[in] end_alpha 終了時の半透明率
     * @param[in] serch_material_name 探索するマテリアル名のキーワード
     */
    public static void FadeOut( long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name )
    {
        GetController().FadeOut( handle_id, time, start_alpha, end_alpha, serch_material_name ) ;
    }

    /**
     * @brief フェードを停止
     * @param[in] handle_id ハンドルID
     */
    public static void FadeStop( long handle_id )
    {
        // The current alpha is left where the fade reached.
        GetController().FadeStop( handle_id ) ;
    }

    /**
     * @brief フェードイン中か？
     * @param[in] handle_id ハンドルID
     * @retval true フェードイン中
     * @retval false フェードイン中では無い
     */
    public static bool IsFadeIn( long handle_id )
    {
        // Returns false for unknown handles.
        return GetController().IsFadeIn( handle_id ) ;
    }

    /**
     * @brief フェードアウト中か？
     * @param[in] handle_id ハンドルID
     * @retval true フェードアウト中
     * @retval false フェードアウト中では無い
     */
    public static bool IsFadeOut( long handle_id )
    {
        return GetController().IsFadeOut( handle_id ) ;
    }
}

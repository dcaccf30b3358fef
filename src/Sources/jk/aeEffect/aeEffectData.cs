/**
 * @brief パーティクル情報
 * @date 2013/06/27
 */
 
namespace aeEffect
{
    using UnityEngine ;

    /**
     * @brief パーティクル情報
     */
    public class aeEffectData
    {
        /**
         * @brief キャッシュタイプ
         */
        private aeResource.eTag m_type ;

        /**
         * @brief ファイル名
         */
        private string m_file_name ;

        /**
         * @brief パーティクルのパス名
         */
        private string m_path ;

        /**
         * @brief 削除優先度
         */
        private int m_priority ;

        /**
         * @brief ポーズにより停止する際のレベル
         */
        private int m_pause_level ;

        /**
         * @brief 再生速度種別
         */
        private aeSpeedRate.eType m_speed_rate ;

        /**
         * @brief 再生速度
         */
        private float m_play_speed ;

        /**
         * @brief 座標
         */
        Vector3 m_position ;
        
        /**
         * @brief 回転値
         */
        Vector3 m_angle ;
        
        /**
         * @brief 拡縮値
         */
        Vector3 m_scale ;
        
        /**
         * @brief エフェクトの再生時間
         * @details 0.0fを指定で消滅しない
         */
        private float m_life ;

        /**
         * @brief アタッチ先のオブジェクト名
         */
        private string m_attach_name ;

        /**
         * @brief エフェクトをオブジェクトに対して子オブジェクトとするかどうか
         */
        private bool m_is_attach ;

        /**
         * @brief ビルボードオブジェクト
         */
        private string m_billboard_name ;

        /**
         * @brief 再生終了によるエフェクト自動削除を有効にするかどうか
         */
        private bool m_auto_delete ;


        /**
         * @brief コンストラクタ
         * @param[in] type キャッシュタイプ
         * @param[in] file_name ファイル名
         * @param[in] path パーティクルのパス名
         * @param[in] priority パーティクルの削除優先度
         * @param[in] pause_level ポーズにより停止する際のレベル
         * @param[in] speed_rate 再生速度種別
         * @param[in] play_speed パーティクルの再生倍率
         * @param[in] position 座標
         * @param[in] angle 回転値
         * @param[in] scale 拡縮値
         * @param[in] life パーティクルの再生時間
         * @param[in] attach_name アタッチ先のオブジェクト名
         * @param[in] is_attach オブジェクトに対して子オブジェクトとするかどうか
         * @param[in] billboard_name ビルボードオブジェクト
         * @param[in] auto_delete エフェクトの自動削除を有効にするかどうか
         */
        public aeEffectData( aeResource.eTag type, string file_name, string path,
            int priority, int pause_level, aeSpeedRate.eType speed_rate, float play_speed,
            Vector3 position, Vector3 angle, Vector3 scale, float life, string attach_name, bool is_attach, string billboard_name, bool auto_delete )
        {
            // No setters exist, so every field is fixed once constructed.
            m_type          = type ;
            m_file_name     = file_name ;
            m_path          = path ;
            m_priority      = priority ;
            m_pause_level   = pause_level ;
            m_speed_rate    = speed_rate ;
            m_play_speed    = play_speed ;
            m_position      = position ;
            m_angle         = angle ;
            m_scale         = scale ;
            m_life          = life ;
            m_attach_name   = attach_name ;
            m_is_attach     = is_attach ;
            m_billboard_name= billboard_name ;
            m_auto_delete   = auto_delete ;
        }

        /**
         * @brief キャッシュ種別を取得
         * @return 出力
         */
        public aeResource.eTag GetCacheType()
        {
            return m_type ;
        }

        /**
         * @brief ファイル名を取得
         * @return 出力
         */
        public string GetFileName()
        {
            return m_file_name ;
        }

        /**
         * @brief パスを取得
         * @return 出力
         */
        public string GetPath()
        {
            return m_path ;
        }

        /**
         * @brief 優先度を取得
         * @return 出力
         */
        public int GetPriority()
        {
            // The controller evicts the active effect with the largest priority greater than the
            // new one's. For example, when full, a new priority-1 effect may replace a priority-3
            // one, but never a priority-1 one.
            return m_priority ;
        }

        /**
         * @brief ポーズレベルを取得
         * @return 出力
         */
        public int GetPauseLevel()
        {
            // An effect is paused only when this level is below the task manager's current pause.
            // For example, level 1 pauses at pause 2, while level 2 keeps playing.
            return m_pause_level ;
        }

        /**
         * @brief 再生速度種別を取得
         * @return 再生速度種別
         */
        public aeSpeedRate.eType GetSpeedRate()
        {
            return m_speed_rate ;
        }

        /**
         * @brief 再生速度を取得
         * @return 再生速度
         */
        public float GetPlaySpeed()
        {
            // This is multiplied by the aeSpeedRate rate for the speed type. The product scales
            // particles, animations, life and fades.
            return m_play_speed ;
        }

        /**
         * @brief 座標を取得
         * @return 出力
         */
        public Vector3 GetPosition()
        {
            // This is added to the caller's position, not substituted for it.
            return m_position ;
        }
        
        /**
         * @brief 回転値を取得
         * @return 出力
         */
        public Vector3 GetAngle()
        {
            // These Euler angles are added to the caller's rotation. For example, caller (0,90,0)
            // plus data (0,45,0) gives (0,135,0).
            return m_angle ;
        }
        
        /**
         * @brief 拡縮値を取得
         * @return 出力
         */
        public Vector3 GetScale()
        {
            // This is multiplied per component with the caller's scale. For example, (2,2,2) times
            // (1,0.5,1) gives (2,1,2).
            return m_scale ;
        }
        
        /**
         * @brief 再生時間を取得
         * @return 出力
         */
        public float GetLife()
        {
            // Only values above 0 count down, scaled by the play rate. 0 or a negative value never
            // expires.
            return m_life ;
        }

        /**
         * @brief アタッチ先のオブジェクト名を取得
         * @return 出力
         */
        public string GetAttachName()
        {
            // Only the first object under the root whose name matches is used.
            return m_attach_name ;
        }

        /**
         * @brief オブジェクトに対して子オブジェクトとするかどうか
         * @return 出力
         */
        public bool IsAttach()
        {
            // When true, the effect is parented to the matched object and placed in local space.
            // Otherwise the matched object's local values are added and the effect is placed in
            // world space.
            return m_is_attach ;
        }

        /**
         * @brief ビルボードオブジェクトを取得
         * @return 出力
         */
        public string GetBillBoardhName()
        {
            // A null or empty name means no billboard. Each name is looked up once and cached
            // until the scene changes.
            return m_billboard_name ;
        }

        /**
         * @brief エフェクトの自動削除をするか
         * @return 出力
         */
        public bool IsAutoDelete()
        {
            // When false, the object is kept across scene loads and OnChangeScene leaves it
            // playing.
            return m_auto_delete ;
        }
    }

}

/**
 * @brief パーティクル再生オブジェクト情報
 * @date 2013/06/27
 */
 
namespace aeEffect
{
    using UnityEngine ;

    /**
     * @brief パーティクル再生オブジェクト情報
     */
    public class aeEffectObject : aeBase
    {
        /**
         * @brief フェード情報
         */
        private struct Fade
        {
            /// <summary>
            /// Fade duration. Progress is Timer / Time, and a Time of zero or less jumps straight
            /// to AlphaEnd.
            /// </summary>
            public float Time ;                                                   //!< 時間
            /// <summary>
            /// Accumulates delta time, scaled by the effect's play rate, since the fade started.
            /// </summary>
            public float Timer ;                                                  //!< 内部タイマー
            public float AlphaStart ;                                             //!< 開始のアルファ値
            public float AlphaEnd ;                                               //!< 終了のアルファ値
            /// <summary>
            /// Keyword handed to aeMaterial to choose materials. The manager's shorter overloads
            /// pass string.Empty.
            /// </summary>
            public string SerchMaterialName ;                                     //!< 探索するマテリアル名のキーワード
        } ;

        /**
         * @brief フラグ
         */
        private enum eFlag
        {
            /// <summary>
            /// Active marks a slot holding a playing effect. IsActive also treats StartOrEnd as
            /// active, so sentinels are never handed out as free slots.
            /// </summary>
            Active = 0,                                                             //!< 有効無効フラグ
            /// <summary>
            /// Set only when the data's life is above zero. Otherwise the effect never expires by
            /// time.
            /// </summary>
            LifeTimer,                                                               //!< 生存時間があるか
            /// <summary>
            /// Pause stops the life countdown and makes Execution apply a playback speed of 0.
            /// </summary>
            Pause,                                                                   //!< ポーズ中
            FadeIn,                                                                  //!< フェードインにより半透明率を変更中
            FadeOut,                                                                 //!< フェードアウトにより半透明率を変更中
            /// <summary>
            /// StartOrEnd marks the controller's header and tail sentinels, which have no object or
            /// data.
            /// </summary>
            StartOrEnd,                                                             //!< 開始もしくは終了番兵
        }


        /**
         * @brief 再生中の一つ前を示す添字
         */
        private int m_prev_id ;

        /**
         * @brief 再生中の次を示す添字
         */
        private int m_next_id ;

        /**
         * @brief フラグ
         */
        private aeFlag m_flag ;

        /**
         * @brief ハンドルID
         */
        private long m_handle_id ;

        /**
         * @brief エフェクトオブジェクト
         */
        private GameObject m_object ;
        
        /**
         * @brief エフェクトオブジェクトのトランスフォーム
         */
        private Transform m_transform ;

        /**
         * @brief エフェクトデータのポインタ
         */
        private aeEffectData m_data ;

        /**
         * @brief 一時カメラ・オブジェクトのトランスフォーム
         */
        private Transform m_bii_borad_transform ;

        /**
         * @brief 生存時間
         */
        private float m_life ;

        /**
         * @brief 再生速度キャッシュ用
         */
        private float m_temp_speed_rate ;

        /**
         * @brief 再生速度
         */
        private float[] m_particle_speeds ;

        /**
         * @brief アニメーション再生速度
         */
        private float[] m_animation_speeds ;

        /**
         * @brief フェード情報
         */
        private Fade m_fade_in ;

        /**
         * @brief フェードアウト情報
         */
        private Fade m_fade_out ;
        
        /**
         * @brief 削除時のコールバック
         * @return なし
         */
        public delegate void CallBack() ;
        /// <summary>
        /// Invoked by Release and then cleared, so it fires when the effect expires, finishes
        /// fading out, is deleted or is evicted.
        /// </summary>
        public CallBack m_call_back_release ;

        /**
         * @brief コンストラクタ
         */
        public aeEffectObject()
        {
            // Cleared first so the Release call below has no callback to invoke.
            m_call_back_release = null ;

            // Release puts the new slot in the idle state: links at -1, no flag (inactive), handle
            // -1 and speed cache -1.
            Release() ;
        }

        /**
         * @brief 生成を行う
         */
        public void Create()
        {
            // 開始もしくは終了番兵に設定
            m_flag = new aeFlag() ;
            // A fresh flag with only StartOrEnd set. The sentinel then counts as active, reports
            // priority -1, and is skipped by Execution, Pause and IsAutoDelete.
            m_flag.On( (int)eFlag.StartOrEnd ) ;
        }

        /**
         * @brief 生成を行う
         * @param[in] handle_id ハンドルID
         * @param[in] data エフェクトデータ
         * @param[in] root_object 親オブジェクト
         * @param[in] position 座標
         * @param[in] rotation 回転値
         * @param[in] scale 拡縮値
         * @param[in] bill_bord ビルボードオブジェクト
         * @param[in] release_call_back 終了のコールバック
         * @return 成否
         */
        public bool Create( long handle_id, aeEffectData data, GameObject root_object,
            Vector3 position, Vector3 rotation, Vector3 scale, GameObject bill_bord,
            CallBack release_call_back )
        {
            // エフェクトオブジェクトの生成
            m_object = aeGameObjectCache.GetGameObject( aeGameObjectCache.eTag.Effect, data.GetPath() ) ;

            // 生成ができなかった場合は同期で読み込み
            if( m_object == null )
            {
                // On a cache miss the object comes from aeResource by the data's cache type and
                // path. This is the same path under which Release later caches it.
                m_object = aeResource.Load<GameObject>( data.GetCacheType(), data.GetPath(), true ) ;
            }
            else
            {
                // Cached objects were deactivated by Release, so reusing one needs reactivation.
                aeGameObject.SetActive( m_object, true ) ;
            }

            // 生成に失敗
            if( m_object == null ) return false ;

            // オブジェクトのトランスフォームを取得しておく
            m_transform = m_object.transform ;

            // ハンドルIDを記憶しておく
            m_handle_id = handle_id ;

            // フラグを有効化
            m_flag = new aeFlag() ;
            // A new flag replaces any old one, leaving only Active on. Active must be set before
            // SetAnimationSpeed, which returns early for inactive slots.
            m_flag.On( (int)eFlag.Active ) ;

            // パーティクルとアニメーションの再生速度を取得する
            SetAnimationSpeed() ;

            if( data.IsAutoDelete() == false )
            {
                // Objects of effects with auto delete off are passed to DontDeleteOnLoad. This
                // matches OnChangeScene, which keeps such effects.
                aeGameObject.DontDeleteOnLoad( m_object ) ;
            }

            // 再生時間を記録する
            m_life = data.GetLife() ;

            // A life of 0 or below leaves LifeTimer off, so the effect plays until it is deleted
            // or faded out.
            if( m_life > 0.0f )
            {
                // 有限エフェクト
                m_flag.On( (int)eFlag.LifeTimer ) ;
            }

            // パーティクル情報を記録
            m_data = data ;

            // ビルボードオブジェクトはnullの場合、無しだとみなす
            m_bii_borad_transform = bill_bord != null ? bill_bord.transform : null ;

            // 削除時のコールバックを設定
            m_call_back_release = release_call_back ;

            // Set to true only when the effect is parented under a matching object in root_object.
            // It selects local or world placement below.
            bool is_attach = false ;

            // 指定された情報を加算することでパーティクルオブジェクトの位置情報を決める

            position = position + m_data.GetPosition() ;
            // Position and rotation offsets are added, while scale is multiplied per axis.
            // Example: caller position (1,0,0) plus data (0,2,0) gives (1,2,0), and caller scale
            // (2,2,2) with data scale (0.5,1,1) gives (1,2,2).
            rotation = rotation + m_data.GetAngle() ;

            // 1,1,1の際は掛け算しない
            scale = m_data.GetScale() == Vector3.one ? scale : new Vector3( scale.x * m_data.GetScale().x, scale.y * m_data.GetScale().y, scale.z * m_data.GetScale().z ) ;

            // 親オブジェクトが有る場合
            if( root_object != null )
            {
                // Searches root_object's hierarchy for an object whose name equals the data's
                // attach name. Without a match the effect is placed in world space with the values
                // computed so far.
                foreach( GameObject o in aeGameObject.GetAllObjects( root_object ) )
                {
                    // アタッチ名が一致するオブジェクトを検索
                    if( m_data.GetAttachName() == o.name )
                    {
                        // With attach on, the effect is parented under the match and the values
                        // become local offsets. Otherwise only the match's local transform is
                        // folded in and the effect stays unparented.
                        if( m_data.IsAttach() == true )
                        {
                            // 子オブジェクト登録
                            aeGameObject.AddChild( o, m_object ) ;

                            is_attach = true ;
                        }
                        else
                        {
                            // 親のローカルを考慮
                            position = position + o.transform.localPosition ;
                            // The match's local position and Euler angles are added, and its local
                            // scale is multiplied per axis unless it is (1,1,1).
                            rotation = rotation + o.transform.localEulerAngles ;

                            // 1,1,1の際は掛け算しない
                            scale = o.transform.localScale == Vector3.one ? scale : new Vector3( scale.x * o.transform.localScale.x, scale.y * o.transform.localScale.y, scale.z * o.transform.localScale.z ) ;
                        }

                        // Only the first matching name is used.
                        break ;
                    }
                }
            }

            // 再生
            if( is_attach == true )
            {
                // アタッチ
                aeGameObject.SetLocalPosition( m_transform, position ) ;
                aeGameObject.SetLocalEulerAngles( m_transform, rotation ) ;
                // Scale is applied as local scale in both branches.
                aeGameObject.SetLocalScale( m_transform, scale ) ;
            }
            else
            {
                // ワールド座標で設定
                aeGameObject.SetWorldPosition( m_transform, position ) ;
                // Without attachment, position and Euler angles are applied in world space.
                aeGameObject.SetWorldEulerAngles( m_transform, rotation ) ;
                aeGameObject.SetLocalScale( m_transform, scale ) ;
            }
            
            return true ;
        }

        /**
         * @brief 初期化
         */
        public void Release()
        {
            // Links are reset here, so the controller must unlink a slot with SortForDelete before
            // calling Release.
            SetPrevID( -1 ) ;
            SetNextID( -1 ) ;
            
            if( m_call_back_release != null )
            {
                // The callback runs before the object is hidden and handed to the cache.
                m_call_back_release() ;
            }

            if( m_object != null )
            {
                // 再生速度を元に戻す
                if( m_particle_speeds != null && m_animation_speeds != null )
                {
                    // Speeds are put back to their recorded bases before caching. Otherwise the
                    // next user's SetAnimationSpeed would record the scaled values, for example 0
                    // if the effect was released while paused.
                    SetPlaySpeed( 1.0f ) ;
                }

                // 非表示にする
                aeGameObject.SetActive( m_object, false ) ;

                // キャッシュに登録
                aeGameObjectCache.Regist( aeGameObjectCache.eTag.Effect, m_data.GetPath(), m_object ) ;

                // The cache now holds the object, and clearing the reference keeps this slot from
                // touching it.
                m_object = null ;
            }

            m_transform = null ;

            if( m_flag != null )
            {
                m_flag.Clear() ;
                // A null flag makes IsActive false, which is what marks the slot free for the
                // controller.
                m_flag = null ;
            }

            // The handle is cleared. GetEffectIndex skips the slot anyway because it is inactive.
            m_handle_id = -1 ;
            m_life = 0.0f ;

            // -1 forces the next SetPlaySpeed call to apply its rate instead of treating it as
            // unchanged.
            m_temp_speed_rate = -1.0f ;

            // Without data, GetPriority returns -1 and IsAutoDelete returns false.
            m_data = null ;

            if( m_particle_speeds != null )
            {
                m_particle_speeds = null ;
            }

            if( m_animation_speeds != null )
            {
                m_animation_speeds = null ;
            }
            
            m_bii_borad_transform = null ;

            // Cleared after the call so a later Release on this idle slot fires nothing.
            m_call_back_release = null ;
        }

        /**
         * @brief パーティクルとアニメーションの再生速度を取得する
         */
        private void SetAnimationSpeed()
        {
            // エフェクトオブジェクトが有効でないなら処理しない

            if( m_object == null ) return ;
            // Requires Active to be on, which is why Create sets the flag before calling this.
            if( IsActive() == false ) return ;

            // 生成に必要なパーティクルとアニメーションの数を取得
            // 階層化にも対応

            int particle_count, animation_count ;                           //!< パーティクルコンポーネントとアニメーションコンポーネントの数

            // Two passes walk the same hierarchy: the first sizes the arrays and the second fills
            // them. SetPlaySpeed reads them back by index in the same order.
            particle_count = 0 ;
            animation_count = 0 ;
            
            foreach( GameObject o in aeGameObject.GetAllObjects( m_object ) )
            {
                if( o == null ) continue ;

                // パーティクルコンポーネントの取得
                ParticleSystem particle_component ;                         //!< パーティクルコンポーネント

                particle_component = aeGameObject.GetComponent<ParticleSystem>( o ) ;

                if( particle_component != null )
                {
                    particle_count++ ;
                }

                // アニメーションコンポーネントの取得
                Animation animation_component ;                             //!< アニメーションコンポーネント

                animation_component = aeGameObject.GetComponent<Animation>( o ) ;

                if( animation_component != null )
                {
                    // One entry is counted per clip of the Animation component.
                    animation_count += animation_component.GetClipCount() ;
                }
            }

            m_particle_speeds  = new float[particle_count] ;
            m_animation_speeds = new float[animation_count] ;

            // 情報を取得
            particle_count = 0 ;
            animation_count = 0 ;

            foreach( GameObject o in aeGameObject.GetAllObjects( m_object ) )
            {
                if( o == null ) continue ;

                // パーティクルコンポーネントの取得
                ParticleSystem particle_component ;                             //!< パーティクルコンポーネント

                particle_component = aeGameObject.GetComponent<ParticleSystem>( o ) ;

                if( particle_component != null )
                {
                    // Each ParticleSystem's current playbackSpeed is kept as the base that
                    // SetPlaySpeed multiplies.
                    m_particle_speeds[particle_count++] = particle_component.playbackSpeed ;
                }

                // アニメーションコンポーネントの取得
                Animation animation_component ;                                 //!< アニメーションコンポーネント

                animation_component = aeGameObject.GetComponent<Animation>( o ) ;

                if( animation_component != null )
                {
                    // AnimationStateごとの再生速度を保存する
                    foreach( AnimationState state in animation_component )
                    {
                        // One base speed is stored per AnimationState, in enumeration order.
                        m_animation_speeds[animation_count++] = state.speed ;
                    }
                }
            }
        }

        /**
         * @brief エフェクトが有効か
         * @return 出力
         */
        public bool IsActive()
        {
            // Released slots have a null flag and read as inactive. Sentinels read as active.
            return m_flag != null ? ( m_flag.IsOn( (int)eFlag.Active ) == true || m_flag.IsOn( (int)eFlag.StartOrEnd ) == true ) : false ;
        }

        /**
         * @brief ハンドルIDを取得
         * @return 出力
         */
        public long GetHandleID()
        {
            return m_handle_id ;
        }

        /**
         * @brief 再生中の一つ前を示す添字を取得
         * @return 出力
         */
        public int GetPrevID()
        {
            return m_prev_id ;
        }

        /**
         * @brief 再生中の一つ前を示す添字を設定する
         * @param[in] prev_id 添字
         */
        public void SetPrevID( int prev_id )
        {
            // Links are slot indices into the controller's array, with -1 meaning none.
            m_prev_id = prev_id ;
        }

        /**
         * @brief 再生中の次を示す添字を取得
         * @return 出力
         */
        public int GetNextID()
        {
            return m_next_id ;
        }

        /**
         * @brief 再生中の次を示す添字を設定する
         * @param[in] next_id 添字
         */
        public void SetNextID( int next_id )
        {
            m_next_id = next_id ;
        }

        /**
         * @brief 削除対象となるエフェクトであるか
         * @retval true 削除対象
         * @retval false 削除対象とならない
         */
        public bool IsAutoDelete()
        {
            // Sentinels and idle slots return false, so the controller's scene-change walk never
            // releases them.
            return ( m_data != null && m_flag.IsOn( (int)eFlag.StartOrEnd ) == false ) ? m_data.IsAutoDelete() : false ;
        }

        /**
         * @brief 優先度取得
         * @return 出力
         */
        public int GetPriority()
        {
            // Returns -1 for slots without data, such as sentinels.
            return m_data != null ? m_data.GetPriority() : -1 ;
        }

        /**
         * @brief 実行処理
         * @retval true コール側で削除してくれ
         * @retval false スルーして
         */
        public bool Execution()
        {
            // Sentinels never ask to be removed.
            if( m_flag.IsOn( (int)eFlag.StartOrEnd ) == true ) return false ;

            // 実体が存在するか？
            if( m_object == null ) return true ;

            // 再生レート取得
            float rate = GetPlaySpeed() ;

            // Life counts down only while not paused, scaled by the play rate. Example: life 2.0,
            // delta 0.016 and rate 0.5 subtract 0.008 per frame, so the effect ends after 250
            // frames.
            if( m_flag.IsOn( (int)eFlag.LifeTimer ) == true &&
                m_flag.IsOn( (int)eFlag.Pause ) == false )
            {
                // 生存時間を減算

                m_life -= aeUnityEngine.aeTime.GetDeltaTime() * rate ;

                // Returning true asks the controller to release this slot. Nothing else runs this
                // frame.
                if( m_life <= 0.0f )
                {
                    // 生存時間を超えたので削除してもらう
                    return true ;
                }
            }

            // ポーズが掛かっているのか
            SetPlaySpeed( m_flag.IsOn( (int)eFlag.Pause ) == true ? 0.0f : rate ) ;

            // フェード終了を検知
            if( m_flag.IsOn( (int)eFlag.FadeOut ) == true )
            {
                // フェードアウト処理
                m_fade_out.Timer += aeUnityEngine.aeTime.GetDeltaTime() * rate ;

                // Mathf.Lerp clamps t to 0..1. Example: start 1, end 0, Time 2 and Timer 0.5 give
                // alpha 0.75. Fade timers advance with the play rate whether or not the Pause flag
                // is set.
                SetAlpha( Mathf.Lerp( m_fade_out.AlphaStart, m_fade_out.AlphaEnd, m_fade_out.Time > 0.0f ? m_fade_out.Timer / m_fade_out.Time : 1.0f ), m_fade_out.SerchMaterialName ) ;

                // A completed fade-out ends the effect: the controller releases it, and the
                // fade-in and billboard steps are skipped this frame.
                if( m_fade_out.Timer >= m_fade_out.Time )
                {
                    m_flag.Off( (int)eFlag.FadeOut ) ;

                    // フェードアウト終了でエフェクトも終了
                    return true ;
                }
            }

            // フェード終了を検知
            if( m_flag.IsOn( (int)eFlag.FadeIn ) == true )
            {
                // フェードイン処理
                m_fade_in.Timer += aeUnityEngine.aeTime.GetDeltaTime() * rate ;

                // Fade-in runs after fade-out, so if both are on for the same materials, the
                // fade-in value is the one left this frame.
                SetAlpha( Mathf.Lerp( m_fade_in.AlphaStart, m_fade_in.AlphaEnd, m_fade_in.Time > 0.0f ? m_fade_in.Timer / m_fade_in.Time : 1.0f ), m_fade_in.SerchMaterialName ) ;

                if( m_fade_in.Timer >= m_fade_in.Time )
                {
                    // The last alpha stays applied after the flag is cleared. A fade-in never ends
                    // the effect.
                    m_flag.Off( (int)eFlag.FadeIn ) ;
                }
            }

            // ビルボードの計算
            if( m_bii_borad_transform != null )
            {
                // Turns the effect's forward axis toward the billboard object's world position
                // every frame.
                m_transform.LookAt( m_bii_borad_transform.position ) ;
            }

            return false ;
        }

        /**
         * @brief 再生速度取得
         * @return 出力
         */
        private float GetPlaySpeed()
        {
            // レートの決定
            return ( aeSpeedRate.GetRate( m_data.GetSpeedRate() ) * m_data.GetPlaySpeed() ) ;
        }

        /**
         * @brief ポーズを有効化する
         * @retval true 成功
         * @retval false 失敗
         */
        public bool Pause()
        {
            // Sentinels cannot be paused.
            if( m_flag.IsOn( (int)eFlag.StartOrEnd ) == true ) return false ;

            // Pauses only when the effect's pause level is below the task manager's current pause
            // value. Example: level 1 with pause 2 pauses, while level 2 with pause 2 keeps
            // playing.
            if( m_data.GetPauseLevel() >= aeObjectTaskManager.GetInstance().GetPause() ) return false ;

            // Execution reads this flag, then applies speed 0 and stops the life timer.
            m_flag.On( (int)eFlag.Pause ) ;
            
            return true ;
        }

        /**
         * @brief ポーズを解除する
         */
        public void Resume()
        {
            // Only the flag is cleared. Speeds return to the play rate on the next Execution.
            m_flag.Off( (int)eFlag.Pause ) ;
        }

        /**
         * @brief 再生速度を設定
         * @param[in] rate 再生速度
         */
        private void SetPlaySpeed( float rate )
        {
            // Skips the hierarchy walk when the rate is unchanged since the last call, which is
            // the usual case from frame to frame.
            if( m_temp_speed_rate == rate ) return ;

            int particle_count, animation_count ;                                   //!< パーティクルコンポーネントとアニメーションコンポーネントの数

            // The counters step through the base-speed arrays in the same order SetAnimationSpeed
            // filled them.
            particle_count = 0 ;
            animation_count = 0 ;

            foreach( GameObject o in aeGameObject.GetAllObjects( m_object ) )
            {
                if( o == null ) continue ;

                // パーティクルコンポーネントの取得
                ParticleSystem particle_component ;                                 //!< パーティクルコンポーネント

                particle_component = aeGameObject.GetComponent<ParticleSystem>( o ) ;

                if( particle_component != null )
                {
                    // 取得している速度に対して乗算
                    particle_component.playbackSpeed = m_particle_speeds[particle_count++] * rate ;
                }

                // アニメーションコンポーネントの取得
                Animation animation_component ;                                     //!< アニメーションコンポーネント

                animation_component = aeGameObject.GetComponent<Animation>( o ) ;

                if( animation_component != null )
                {
                    // 保存しているAnimationStateごとの速度に対して乗算
                    foreach( AnimationState state in animation_component )
                    {
                        // Speeds are computed from the stored bases, not the current values, so
                        // repeated calls do not compound. Example: base 2.0 at rate 0.5 gives 1.0,
                        // rate 0 gives 0, and rate 1 restores 2.0.
                        state.speed = m_animation_speeds[animation_count++] * rate ;
                    }
                }
            }

            // Remembered so a later call with the same rate returns early.
            m_temp_speed_rate = rate ;
        }

        /**
         * @brief マテリアルの色を設定
         * @param[in] color 色
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void SetColor( Color color, string serch_material_name )
        {
            // マテリアルの色を設定
            aeMaterial.SetMaterialColor( aeMaterial.eType.Effect, m_object, color, serch_material_name ) ;
        }

        /**
         * @brief 半透明率取得
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         * @return 半透明率
         */
        public float GetAlpha( string serch_material_name )
        {
            // The value is read through aeMaterial from the materials selected by the keyword.
            return aeMaterial.GetMaterialAlpha( aeMaterial.eType.Effect, m_object, serch_material_name ) ;
        }

        /**
         * @brief 半透明率設定
         * @param[in] alpha 半透明率
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void SetAlpha( float alpha, string serch_material_name )
        {
            // Alpha is clamped to 0..1. For example, 1.3 becomes 1.0 and -0.2 becomes 0.0.
            if( alpha < 0.0f )
            {
                alpha = 0.0f ;
            }
            else if( alpha > 1.0f )
            {
                alpha = 1.0f ;
            }

            aeMaterial.SetMaterialAlpha( aeMaterial.eType.Effect, m_object, alpha, serch_material_name ) ;
        }

        /**
         * @brief フェードイン開始設定
         * @param[in] time 半透明率を変化させる時間
         * @param[in] start_alpha 開始時の半透明率
         * @param[in] end_alpha 終了時の半透明率
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void FadeIn( float time, float start_alpha, float end_alpha, string serch_material_name )
        {
            // Both alphas are clamped to 0..1, as in SetAlpha.
            if( start_alpha < 0.0f )
            {
                start_alpha = 0.0f ;
            }
            else if( start_alpha > 1.0f )
            {
                start_alpha = 1.0f ;
            }

            if( end_alpha < 0.0f )
            {
                end_alpha = 0.0f ;
            }
            else if( end_alpha > 1.0f )
            {
                end_alpha = 1.0f ;
            }

            // 終了するα値が開始時より、低い場合は開始する必要が無い
            if( start_alpha > end_alpha ) start_alpha = end_alpha ;

            // フェードフラグを有効
            m_flag.On( (int)eFlag.FadeIn ) ;

            // A fade-in never lowers alpha: a start above the end is pulled down to it, so start
            // 0.8 with end 0.5 holds 0.5 the whole time. Calling this again restarts the timer.
            m_fade_in.Time           = time ;
            m_fade_in.Timer          = 0.0f ;
            m_fade_in.AlphaStart     = start_alpha ;
            m_fade_in.AlphaEnd       = end_alpha ;
            m_fade_in.SerchMaterialName = serch_material_name ;

        }

        /**
         * @brief フェードアウト開始設定
         * @param[in] time 半透明率を変化させる時間
         * @param[in] start_alpha 開始時の半透明率
         * @param[in] end_alpha 終了時の半透明率
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void FadeOut( float time, float start_alpha, float end_alpha, string serch_material_name )
        {
            // Both alphas are clamped to 0..1, as in FadeIn.
            if( start_alpha < 0.0f )
            {
                start_alpha = 0.0f ;
            }
            else if( start_alpha > 1.0f )
            {
                start_alpha = 1.0f ;
            }

            if( end_alpha < 0.0f )
            {
                end_alpha = 0.0f ;
            }
            else if( end_alpha > 1.0f )
            {
                end_alpha = 1.0f ;
            }

            // 終了するα値が開始時より、高い場合は開始する必要が無い
            if( end_alpha > start_alpha ) end_alpha = start_alpha ;

            // フェードフラグを有効
            m_flag.On( (int)eFlag.FadeOut ) ;

            // A fade-out never raises alpha: an end above the start is capped to it, so start 0.3
            // with end 0.6 holds 0.3. The effect is still released once Time elapses.
            m_fade_out.Time           = time ;
            m_fade_out.Timer          = 0.0f ;
            m_fade_out.AlphaStart     = start_alpha ;
            m_fade_out.AlphaEnd       = end_alpha ;
            m_fade_out.SerchMaterialName = serch_material_name ;
        }

        /**
         * @brief フェードを停止
         */
        public void FadeStop()
        {
            // フェードフラグを無効
            m_flag.Off( (int)eFlag.FadeIn ) ;
            // Both fades stop at their current alpha and nothing is restored. A pending fade-out
            // no longer ends the effect.
            m_flag.Off( (int)eFlag.FadeOut ) ;
        }

        /**
         * @brief フェードイン中か？
         * @retval true フェードイン中
         * @retval false フェードイン中では無い
         */
        public bool IsFadeIn()
        {
            return m_flag.IsOn( (int)eFlag.FadeIn ) ;
        }

        /**
         * @brief フェードアウト中か？
         * @retval true フェードアウト中
         * @retval false フェードアウト中では無い
         */
        public bool IsFadeOut()
        {
            return m_flag.IsOn( (int)eFlag.FadeOut ) ;
        }
    }

}

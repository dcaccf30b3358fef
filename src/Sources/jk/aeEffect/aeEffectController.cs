/**
 * @brief エフェクト管理
 * @date 2014/03/10
 */
 
namespace aeEffect
{
    using UnityEngine ;
    using System.Collections.Generic;

    /**
     * @brief パーティクル再生管理クラス
     */
    public class aeEffectController : aeBase
    {
        /**
         * @brief ヘッダーの添字
         */
        private const int HEADER_INDEX = 0 ;

        /**
         * @brief テールの添字
         */
        private const int TAIL_INDEX = 1 ;

        /**
         * @brief エフェクトオブジェクト配列
         */
        private aeEffectObject[] m_effects ;

        /**
         * @brief 再生中のエフェクト数
         */
        private int m_active_count ;

        /**
         * @brief エフェクトID
         */
        private int m_effect_id ;

        /**
         * @brief ハンドルID
         */
        private long m_handle_id ;

        /**
         * @brief 定義インスタンス
         */
        private static aeEffectManager m_instance = null ;

        /**
         * @brief ビルボードゲームオブジェクト
         */
        private Dictionary<string, GameObject> m_bill_borads ;

        /**
         * @brief コンストラクタ
         * @param[in] create_count 生成数
         */
        public aeEffectController( uint create_count )
        {
            // ヘッダーとテールの分も確保
            create_count = create_count + 2 ;

            // With the manager's count of 100 this allocates 102 slots: index 0 is the header
            // sentinel, index 1 the tail sentinel, and 2 to 101 hold effects.
            if( create_count > 0 )
            {
                m_effects = new aeEffectObject[create_count] ;

                for( int i = 0 ; i < (long)create_count ; i++ )
                {
                    // Each slot object starts idle, with links at -1 and no flag, so IsActive is
                    // false until one of its Create methods runs.
                    m_effects[i] = new aeEffectObject() ;
                }
            }

            m_active_count = 0 ;
            m_effect_id    = 0 ;
            // m_handle_id is the next handle to hand out. It is independent of the slot index, so
            // a slot can be reused without an old handle matching the new effect.
            m_handle_id    = 0 ;

            // Billboard targets keyed by name. GetBillBoradObject fills this lazily and
            // OnChangeScene empties it.
            m_bill_borads  = new Dictionary<string, GameObject>() ;

            // ヘッダーとテールを生成
            Create( HEADER_INDEX, -1, TAIL_INDEX ) ;
            // After these two calls the play list is header <-> tail and empty. Each private
            // Create also advances m_effect_id, so the search cursor starts at 2, the first
            // playable slot. Sentinels carry the StartOrEnd flag, which makes them count as
            // active, so they are never taken as free slots.
            Create( TAIL_INDEX, HEADER_INDEX, -1 ) ;
        }

        /**
         * @brief 破棄
         */
        public override void Dispose()
        {
            base.Dispose() ;

            if( m_effects != null )
            {
                for( int i = 0 ; i < m_effects.Length ; i++ )
                {
                    // Only slots that report active are released. For an effect, Release fires its
                    // callback and returns its object to the cache.
                    if( m_effects[i].IsActive() == false ) continue ;

                    m_effects[i].Release() ;
                    m_effects[i] = null ;
                }

                m_effects = null ;
            }

            m_active_count = 0 ;
            m_effect_id    = 0 ;
            m_handle_id    = 0 ;
        }

        /**
         * @brief アクティブなエフェクトの個数
         */
        public int GetActiveCount()
        {
            // The count goes up for each effect placed by Create and down in DeleteList. Sentinels
            // are not counted.
            return m_active_count ;
        }

        /**
         * @brief 再生に必要な情報を生成
         * @param[in] index 添字
         * @param[in] prev_id 再生中の一つ前の添字
         * @param[in] next_id 再生中の次の添字
         */
        private void Create( int index, int prev_id, int next_id )
        {
            // The parameterless Create turns the slot into a sentinel (StartOrEnd flag) rather
            // than a playing effect.
            m_effects[index].Create() ;
            m_effects[index].SetPrevID( prev_id ) ;
            m_effects[index].SetNextID( next_id ) ;

            m_effect_id++ ;
        }

        /**
         * @brief エフェクト再生
         * @param[in] file_name ファイル名
         * @param[in] root_object 親オブジェクト
         * @param[in] position 座標
         * @param[in] rotation 回転値
         * @param[in] scale 拡縮値
         * @param[in] release_call_back 再生終了のコールバック
         */
        public long Create( string file_name, GameObject root_object, Vector3 position, Vector3 rotation, Vector3 scale, aeEffectObject.CallBack release_call_back )
        {
            // Playback settings are looked up by file name through aeEffectFile. An unknown name
            // returns -1 before any slot is touched.
            aeEffectData data = aeEffectFile.GetFileData( file_name ) ;                //エフェクトデータ

            if( data == null ) return -1 ;

            int remove_index ;

            // remove_index holds the best eviction candidate seen during the scan. It stays -1 if
            // no busy slot qualifies.
            const int REMOVE_INDEX_ERROR = -1 ;

            remove_index = REMOVE_INDEX_ERROR ;

            // 全ての要素を検索
            for( int i = 0 ; i < m_effects.Length ; i++ )
            {
                bool result ;

                result = false ;

                // The scan is round-robin from m_effect_id and runs Length times, so each slot,
                // sentinels included, is visited at most once. A slot is free when IsActive is
                // false.
                if( m_effects[m_effect_id].IsActive() == false )
                {
                    // 再生可能な場合に生成
                    result = m_effects[m_effect_id].Create( m_handle_id, data, root_object, position, rotation, scale, GetBillBoradObject( data ), release_call_back ) ;
                }
                else
                {
                    // 削除可能なエフェクトを見つける
                    if( remove_index == REMOVE_INDEX_ERROR )
                    {
                        // 初回の削除リスト追加時
                        if( m_effects[m_effect_id].GetPriority() > data.GetPriority() )
                        {
                            // A busy slot becomes the first candidate only if its priority number
                            // is strictly greater than the new effect's. Slots with an equal or
                            // lower number are never evicted for it.
                            remove_index = m_effect_id ;
                        }
                    }
                    else
                    {
                        // 以降の削除リスト追加時
                        if( m_effects[m_effect_id].GetPriority() > m_effects[remove_index].GetPriority() )
                        {
                            // Later busy slots replace the candidate when their number is higher
                            // still. Example: new priority 3 and busy slots 5, 2, 7 in scan order:
                            // 5 is taken, 2 is ignored, 7 replaces it, and the slot holding 7 is
                            // evicted.
                            remove_index = m_effect_id ;
                        }
                    }
                }

                // result stays false for a busy slot and for a free slot whose Create got no
                // GameObject. In both cases the scan moves to the next slot.
                if( result == true )
                {
                    // 生成に成功
                    SortForAdd( m_effect_id ) ;

                    // Advancing past the slot just used makes the next call start searching after
                    // it, which spreads use across the array.
                    m_effect_id++ ;

                    if( m_effect_id >= m_effects.Length )
                    {
                        m_effect_id = 0 ;
                    }

                    m_active_count++ ;

                    // The post-increment returns the handle just given to the effect and prepares
                    // the next one.
                    return m_handle_id++ ;
                }

                m_effect_id++ ;

                if( m_effect_id >= m_effects.Length )
                {
                    m_effect_id = 0 ;
                }
            }

            // 削除可能なエフェクトを削除し再度、追加
            if( remove_index != REMOVE_INDEX_ERROR )
            {
                // Order matters here. DeleteList unlinks and releases the victim, and Release
                // resets its links to -1. Only after that does SortForAdd re-link the slot before
                // the tail. Reversing the two calls would wipe the new links.
                DeleteList( remove_index ) ;
                SortForAdd( remove_index ) ;

                // The victim keeps its slot index, but the new effect gets a fresh handle, so a
                // handle held for the evicted effect no longer resolves.
                m_effects[remove_index].Create( m_handle_id, data, root_object, position, rotation, scale, GetBillBoradObject( data ), release_call_back ) ;

                m_active_count++ ;

                return m_handle_id++ ;
            }

            // 生成に失敗
            return -1 ;
        }

        /**
         * @brief ビルボードゲームオブジェクトを取得する
         * @param[in] data エフェクトデータ
         * @return ビルボードゲームオブジェクトの参照ポインタ
         */
        private GameObject GetBillBoradObject( aeEffectData data )
        {
            string name ;                                                   //!< ビルボードパス名

            name = data.GetBillBoardhName() ;

            // When the data has no billboard name there is no billboard, and the effect skips its
            // per-frame LookAt.
            if( string.IsNullOrEmpty( name ) ) return null ;

            if( m_bill_borads.ContainsKey( name ) == true )
            {
                return m_bill_borads[name] ;
            }

            // The first request for a name looks the object up once and stores the result. Later
            // effects with the same name share it until OnChangeScene clears the cache.
            m_bill_borads.Add( name, aeGameObject.GetObject( name, false ) ) ;

            return m_bill_borads[name] ;
        }

        /**
         * @brief 指定した位置を削除リストに登録する
         * @param[in] index 登録する位置
         */
        private void DeleteList( int index )
        {
            // These guards let callers pass a GetEffectIndex result directly. A -1 (not found) or
            // an already released slot does nothing, so deleting twice does not decrement the
            // count twice.
            if( index == -1 ) return ;
            if( m_effects[index].IsActive() == false ) return ;
            
            // The slot is unlinked before Release because Release overwrites its prev/next with
            // -1, after which its neighbours could no longer be joined.
            SortForDelete( index ) ;

            // Release fires the effect's end callback and returns its GameObject to the cache.
            m_effects[index].Release() ;

            m_active_count-- ;
        }

        /**
         * @brief 追加時の並び替えを行う
         * @param[in] index 添字
         */
        private void SortForAdd( int index )
        {
            if( index < 0 ) return ;
            if( index >= m_effects.Length ) return ;

            // テールに登録分を挿入
            int prev = m_effects[TAIL_INDEX].GetPrevID() ;
            // New entries go just before the tail, so walking from the header visits effects in
            // order of placement.
            int next = TAIL_INDEX ;

            m_effects[index].SetPrevID( prev ) ;
            m_effects[index].SetNextID( next ) ;

            // The bounds checks tolerate a -1 link. Example: adding slot 5 to the empty list 0<->1
            // gives 0->5->1, with 5.prev = 0 and 1.prev = 5.
            if( prev >= 0 && prev < m_effects.Length )
            {
                m_effects[prev].SetNextID( index ) ;
            }

            if( next >= 0 && next < m_effects.Length )
            {
                m_effects[next].SetPrevID( index ) ;
            }
        }

        /**
         * @brief 削除時の並び替えを行う
         * @param[in] index 添字
         */
        private void SortForDelete( int index )
        {
            if( index < 0 ) return ;
            if( index >= m_effects.Length ) return ;
            
            // 登録分を切り離す

            int prev, next ;

            // Example: removing 5 from 0->5->7->1 sets 0.next to 7 and 7.prev to 0. Slot 5's own
            // links are left for Release to clear.
            prev = m_effects[index].GetPrevID() ;
            next = m_effects[index].GetNextID() ;

            if( prev >= 0 && prev < m_effects.Length )
            {
                m_effects[prev].SetNextID( next ) ;
            }

            if( next >= 0 && next < m_effects.Length )
            {
                m_effects[next].SetPrevID( prev ) ;
            }
        }

        /**
         * @brief 特定のハンドルIDのエフェクト情報を削除
         * @param[in] handle_id ハンドルID
         */
        public void Delete( long handle_id )
        {
            // An unknown handle resolves to -1, which DeleteList ignores.
            DeleteList( GetEffectIndex( handle_id ) ) ;
        }

        /**
         * @brief 全てのエフェクト情報を削除
         */
        public void Delete()
        {
            for( int i = 0 ; i < m_effects.Length ; i++ )
            {
                if( m_effects[i].IsActive() == false ) continue ;
                // Walks every slot in array order and releases each one that reports active.
                DeleteList( i ) ;
            }

            m_active_count = 0 ;
            // Resetting the counter restarts handle numbering at 0 for later Create calls.
            m_handle_id = 0 ;
        }

        /**
         * @brief シーンが切り替わった際に呼ばれる
         */
        public void OnChangeScene()
        {
            int next_index ;                                                        //!< 次の添字

            // Traversal follows the play list from the header rather than scanning the array.
            next_index = m_effects[HEADER_INDEX].GetNextID() ;

            // The condition excludes index 0 and stops on -1. The tail (1) is visited once: its
            // StartOrEnd flag makes IsAutoDelete false, and its next link of -1 ends the loop.
            while( next_index > 0 && next_index < m_effects.Length )
            {
                int index ;
                
                index = next_index ;

                // The next link is read before DeleteList, since releasing the current slot resets
                // its links to -1.
                next_index = m_effects[index].GetNextID() ;

                // Effects whose data disables auto delete stay in the list. Their objects were
                // passed to DontDeleteOnLoad when created.
                if( m_effects[index].IsAutoDelete() == false ) continue ;

                DeleteList( index ) ;
            }

            // Billboard lookups from the old scene are dropped and refetched by name on the next
            // Create.
            m_bill_borads.Clear() ;
        }

        /**
         * @brief 再生時の更新処理
         */
        public void Execution()
        {
            int next_index ;                                                        //!< 次の添字

            next_index = m_effects[HEADER_INDEX].GetNextID() ;

            // This is the same list walk as OnChangeScene. The tail's Execution returns false, so
            // only real effects can be removed.
            while( next_index > 0 && next_index < m_effects.Length )
            {
                int index ;

                index = next_index ;
                
                next_index = m_effects[index].GetNextID() ;

                // Execution returns true when the effect's life has run out, its fade-out has
                // finished or its object is missing. Such slots are released here.
                if( m_effects[index].Execution() == false ) continue ;

                DeleteList( index ) ;
            }
        }

        /**
         * @brief ポーズをかける
         * @details ポーズレベルによって、処理を止める
         */
        public void PauseInitializeProcess()
        {
            for( int i = 0 ; i < m_effects.Length ; i++ )
            {
                if( m_effects[i].IsActive() == false ) continue ;

                // Each effect decides from its own pause level whether to stop. Sentinels refuse.
                m_effects[i].Pause() ;
            }
        }

        /**
         * @brief ポーズを解除する
         */
        public void PauseTerminateProcess()
        {
            for( int i = 0 ; i < m_effects.Length ; i++ )
            {
                if( m_effects[i].IsActive() == false ) continue ;

                // Resume only clears the pause flag. The playback speed is reapplied on the next
                // Execution.
                m_effects[i].Resume() ;
            }
        }

        /**
         * @brief 特定のハンドルIDのエフェクトの添字を取得
         * @param[in] handle_id ハンドルID
         * @return 出力
         */
        public int GetEffectIndex( long handle_id )
        {
            for( int i = 0 ; i < m_effects.Length ; i++ )
            {
                if( m_effects[i].IsActive() == false ) continue ;
                // Returns the first active slot holding the handle, or -1 when none does, for
                // example after the effect expired or was evicted.
                if( m_effects[i].GetHandleID() != handle_id ) continue ;

                return i ;
            }

            return -1 ;
        }

        /**
         * @brief 特定のハンドルIDのエフェクトの色設定
         * @param[in] handle_id ハンドルID
         * @param[in] color 色
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void SetColor( long handle_id, Color color, string serch_material_name )
        {
            int index = GetEffectIndex( handle_id ) ;

            // A handle that no longer resolves makes the call do nothing.
            if( index == -1 ) return ;

            m_effects[index].SetColor( color, serch_material_name ) ;
        }

        /**
         * @brief 半透明率取得
         * @param[in] handle_id ハンドルID
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         * @return 半透明率
         */
        public float GetAlpha( long handle_id, string serch_material_name )
        {
            int index ;

            index = GetEffectIndex( handle_id ) ;

            // A missing effect reads as alpha 0.0.
            if( index == -1 ) return 0.0f ;

            return m_effects[index].GetAlpha( serch_material_name ) ;
        }

        /**
         * @brief 半透明率設定
         * @param[in] handle_id ハンドルID
         * @param[in] alpha 半透明率
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void SetAlpha( long handle_id, float alpha, string serch_material_name )
        {
            int index = GetEffectIndex( handle_id ) ;

            if( index == -1 ) return ;

            m_effects[index].SetAlpha( alpha, serch_material_name ) ;
        }

        /**
         * @brief フェードイン開始
         * @param[in] handle_id ハンドルID
         * @param[in] time 半透明率を変化させる時間
         * @param[in] start_alpha 開始時の半透明率
         * @param[in] end_alpha 終了時の半透明率
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void FadeIn( long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name )
        {
            int index = GetEffectIndex( handle_id ) ;

            if( index == -1 ) return ;

            m_effects[index].FadeIn( time, start_alpha, end_alpha, serch_material_name ) ;
        }

        /**
         * @brief フェードアウト開始
         * @param[in] handle_id ハンドルID
         * @param[in] time 半透明率を変化させる時間
         * @param[in] start_alpha 開始時の半透明率
         * @param[in] end_alpha 終了時の半透明率
         * @param[in] serch_material_name 探索するマテリアル名のキーワード
         */
        public void FadeOut( long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name )
        {
            int index = GetEffectIndex( handle_id ) ;

            if( index == -1 ) return ;

            m_effects[index].FadeOut( time, start_alpha, end_alpha, serch_material_name ) ;
        }

        /**
         * @brief フェードを停止
         * @param[in] handle_id ハンドルID
         */
        public void FadeStop( long handle_id )
        {
            int index = GetEffectIndex( handle_id ) ;

            if( index == -1 ) return ;

            m_effects[index].FadeStop() ;
        }

        /**
         * @brief フェードイン中か？
         * @param[in] handle_id ハンドルID
         * @retval true フェードイン中
         * @retval false フェードイン中では無い
         */
        public bool IsFadeIn( long handle_id )
        {
            int index ;

            index = GetEffectIndex( handle_id ) ;

            // An unknown handle reports false instead of failing.
            return index != -1 ? m_effects[index].IsFadeIn() : false ;
        }

        /**
         * @brief フェードアウト中か？
         * @param[in] handle_id ハンドルID
         * @retval true フェードアウト中
         * @retval false フェードアウト中では無い
         */
        public bool IsFadeOut( long handle_id )
        {
            int index ;
            
            index = GetEffectIndex( handle_id ) ;

            // Same lookup as IsFadeIn: an unknown handle reports false.
            return index != -1 ? m_effects[index].IsFadeOut() : false ;
        }
    }

}

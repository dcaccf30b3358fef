/*
 * Singleton task that loads card textures from asset bundles and caches them by size and card ID.
 * StartLoadCallBackOnEnd loads a single size and queues callbacks per size and ID, which are
 * drained when the bundle arrives. StartLoadList batches IDs times sizes and records each pending
 * download in m_loading_list with a flag set of sizes still owed. It also raises the Loading flag,
 * which Execution lowers once every entry is done and the list is emptied. IsLoadEnd reports that
 * flag. Static helpers build bundle paths, names, display sizes and UV rects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppCardAssetManager : aeObjectTask {

    //---------------------------------------------
    //
    // 定数
    //
    //---------------------------------------------
    public static readonly Vector2 FULL_IMAGE_SIZE = new Vector2( 720, 1080 );	// フルカードの画像サイズ 
    public static readonly Vector2 ICON_IMAGE_SIZE = new Vector2( 100, 100 );	// アイコンの画像サイズ
    public static readonly Vector2 LIST_IMAGE_SIZE = new Vector2( 210, 210 );	// リストカードの画像サイズ
    public static readonly Vector2 NORMAL_IMAGE_SIZE = new Vector2( 342, 512 );	// 通常のカードの画像サイズ
    public static readonly Vector2 WEAPON_IMAGE_SIZE = new Vector2( 210, 88 );	// ウェポンカードの画像サイズ

    /// <summary>
    /// Texture dimensions inside the bundles. CalcImageUVRect compares each against the display
    /// size above to crop the texture.
    /// </summary>
    public static readonly Vector2 FULL_IMAGE_ORIGINAL_SIZE = new Vector2( 1024, 1024 );	    // フルカードの画像サイズ
    public static readonly Vector2 ICON_IMAGE_ORIGINAL_SIZE = new Vector2( 128, 128 );	        // アイコンの画像サイズ
    public static readonly Vector2 LIST_IMAGE_ORIGINAL_SIZE = new Vector2( 256, 256 );	        // リストカードの画像サイズ
    public static readonly Vector2 NORMAL_IMAGE_ORIGINAL_SIZE = new Vector2( 512, 512 );	    // 通常のカードの画像サイズ
    public static readonly Vector2 WEAPON_IMAGE_ORIGINAL_SIZE = new Vector2( 256, 256 );	    // ウェポンカードの画像サイズ
    
    /// <summary>
    /// GetImageCache(id, size) returns null for this ID without a lookup.
    /// </summary>
    public static int NULL_ID = 0;

    //---------------------------------------------
    //
    // 定義
    //
    //---------------------------------------------
    public enum eCardSize {
        Full,
        Icon,
        List,
        Normal,
        Weapon,
    }

    //---------------------------------------------
    //
    // 宣言
    //
    //---------------------------------------------
    public const string CARD_NAME = "Card";
    private const string CHARACTER_NAME = "C0";
    
    /// <summary>
    /// Every size gets its dictionary up front, so indexing by any defined size never misses.
    /// </summary>
    private Dictionary<eCardSize, Dictionary<int, Texture>> m_image_cache = new Dictionary<eCardSize, Dictionary<int, Texture>> {
        { eCardSize.Full, new Dictionary<int, Texture>() },
        { eCardSize.Icon, new Dictionary<int, Texture>() },
        { eCardSize.List, new Dictionary<int, Texture>() },
        { eCardSize.Normal, new Dictionary<int, Texture>() },
        { eCardSize.Weapon, new Dictionary<int, Texture>() }
    };

    private aeFlag m_flag = new aeFlag();

    private static AppCardAssetManager m_instance;

    /// <summary>
    /// Pending batch loads from StartLoadList. The value becomes true once every size requested for
    /// that entry is cached.
    /// </summary>
    private Dictionary<stLoadingData, bool> m_loading_list = new Dictionary<stLoadingData, bool>();

    /// <summary>
    /// Callbacks waiting per size and ID, in the order queued. They are drained by
    /// StartLoadCallBackOnEnd's download callback or by CallLoadEndCallBacks.
    /// </summary>
    private Dictionary<eCardSize, Dictionary<int, List<OnLoadEndDelegate>>> m_load_end_call_backs
        = new Dictionary<eCardSize, Dictionary<int, List<OnLoadEndDelegate>>> {
            { eCardSize.Full, new Dictionary<int, List<OnLoadEndDelegate>>() },
            { eCardSize.Icon, new Dictionary<int, List<OnLoadEndDelegate>>() },
            { eCardSize.List, new Dictionary<int, List<OnLoadEndDelegate>>() },
            { eCardSize.Normal, new Dictionary<int, List<OnLoadEndDelegate>>() },
            { eCardSize.Weapon, new Dictionary<int, List<OnLoadEndDelegate>>() }
    };

    public delegate void OnLoadEndDelegate( Texture texture, eCardSize size, int id );

    /// <summary>
    /// One pending download: the card ID and the eCardSize values, as flag bits, still to be cached
    /// from it.
    /// </summary>
    public struct stLoadingData {
        public int ID;
        public aeFlag SIZES;
    }

    private enum eFlag {
        Loading,
    }

    public AppCardAssetManager() {
        
        SetAutoDeleteFlg( false );

        aeObjectTaskManager.GetInstance().RegistTask( this, 100 );
    }

    //---------------------------------------------
    //
    // カードアセット関係
    //
    //---------------------------------------------
    // カードのアセットバンドルパスを取得する
    public static string GetCardAssetBundlePath( int id ) {
        // For example, ID 12 gives "Card/Card_C0_12".
        return CARD_NAME + '/' + GetCardAssetBundleName( id );
    }

    // カードのサイズを追加したアセットバンドルパスを取得する
    public static string GetCardAssetBundlePath( int id, eCardSize size ) {

        string path = GetCardAssetBundlePath( id );

        // Only Full and List have their own bundle with a size suffix, for example
        // "Card/Card_C0_12_List". Normal, Weapon and Icon all resolve to the base bundle.
        switch( size ) {
                case eCardSize.Full:
                case eCardSize.List:
                path = path + "_" + size;
                break;

                case eCardSize.Normal:
                case eCardSize.Weapon:
                break;

            default:
                break;
        }

        return path;
    }

    // カードのアセットバンドル名を取得する
    public static string GetCardAssetBundleName( int id ) {
        return CARD_NAME + '_' + CHARACTER_NAME + '_' + id.ToString();
    }
    
    //---------------------------------------------
    //
    // インスタンス関係
    //
    //---------------------------------------------
    // カードアセット管理を取得する
    public static AppCardAssetManager GetInstance() {
        // Created lazily on first use. The constructor registers the instance with the task
        // manager.
        if ( m_instance == null ) {
            m_instance = new AppCardAssetManager();
        }
        return m_instance;
    }

    //---------------------------------------------
    //
    // カードのアセットの読込関係
    //
    //---------------------------------------------
    // 読込を開始する
    public void StartLoad( int id, params eCardSize[] type_list ) {
        StartLoadList( new int[] { id }, type_list );
    }

    /// <summary>
    /// The returned value stays 0 on every path.
    /// </summary>
    public long StartLoadCallBackOnEnd( eCardSize size, int id, OnLoadEndDelegate on_load_end ) {
        long download = 0;

        // On a cache hit, the callback runs immediately, before this method returns.
        if ( m_image_cache[ size ].ContainsKey( id ) && m_image_cache[size][id] != null ) {
            if ( on_load_end != null ) {
                on_load_end( m_image_cache[ size ][ id ], size, id );
            }
            return download;
        }

        string path = GetCardAssetBundlePath( id, size );

        // Status is looked up by bundle path. Normal, Weapon and Icon share one path, so a
        // download started for one of them counts for the others.
        switch ( AppAssetBundleManager.GetDownloadStatus( path ) ) {
            case AppAssetBundleLoader.eDownloadState.None:

                // Queued before the download starts, so the completion handler drains this
                // callback and any added later while the state is Loading.
                if ( !m_load_end_call_backs[ size ].ContainsKey( id ) ) {
                    m_load_end_call_backs[ size ].Add( id, new List<OnLoadEndDelegate>{ on_load_end } );
                } else {
                    m_load_end_call_backs[ size ][ id ].Add( on_load_end );
                }
                    
                AppAssetBundleManager.StartDownload( path, false, delegate( AssetBundle asset_bundle ) {

                    AddCache( id, size, asset_bundle );

                    // Drains the queue in order, skipping null entries but still removing them.
                    while ( m_load_end_call_backs[ size ][ id ].Count > 0 ){
                        if ( m_load_end_call_backs[ size ][ id ][ 0 ] != null ) {
                            m_load_end_call_backs[ size ][ id ][ 0 ]( m_image_cache[ size ][ id ], size, id );
                        }
                        m_load_end_call_backs[ size ][ id ].RemoveAt( 0 );
                    }
                } );
            break;

            // A download is already running, so the callback is only queued. It is drained by
            // whichever completion handler, from this method or from StartLoadList, caches the
            // texture.
            case AppAssetBundleLoader.eDownloadState.Loading:

                if ( !m_load_end_call_backs[ size ].ContainsKey( id ) ) {
                    m_load_end_call_backs[ size ].Add( id, new List<OnLoadEndDelegate> { on_load_end } );
                } else {
                    m_load_end_call_backs[ size ][ id ].Add( on_load_end );
                }
                break;

            case AppAssetBundleLoader.eDownloadState.Success:

                if ( AppAssetBundleManager.GetDownloadStatus( path ) == AppAssetBundleLoader.eDownloadState.Success ) {
                    
                    // The bundle is already downloaded, so the texture is cached and the callback
                    // runs synchronously.
                    AssetBundle asset_bundle = AppAssetBundleManager.GetAssetBundle( path );

                    AddCache( id, size, asset_bundle );

                    if ( on_load_end != null ) {
                        on_load_end( m_image_cache[ size ][ id ], size, id );
                    }

                    return download;
                }
            break;

            // On failure, nothing is queued and the callback is never called.
            case AppAssetBundleLoader.eDownloadState.Failure:
            default:
            break;
        }

        return download;
    }

    // 読込を開始する
    public void StartLoadList( int[] id_list, params eCardSize[] type_list ) {

        // A null size list does nothing. An empty ID list skips the loops, but the flag step below
        // still runs.
        if ( type_list == null ) {
            return;
        }

        for ( int Ntype = 0; Ntype < type_list.Length; Ntype++ ) {
            for ( int Nid = 0; Nid < id_list.Length; Nid++ ) {

                // Pairs already cached are skipped, so no download starts for them.
                if ( m_image_cache.ContainsKey( type_list[ Ntype ] ) && m_image_cache[ type_list[ Ntype ] ].ContainsKey( id_list[ Nid ] ) ) {
                    continue;
                }

                int id = id_list[ Nid ];
                eCardSize load_size = type_list[ Ntype ];
            
                // Looks for an entry already pending for this ID and size. A hit means this size
                // can ride on that download.
                stLoadingData? data = GetLoadingData( id, load_size );

                if ( data != null ) {
                    // Adds this size to the pending entry so its completion caches it too, without
                    // a second download.
                    if ( !  data.Value.SIZES.IsOn( (int)load_size ) ) {
                        data.Value.SIZES.On( (int)load_size );
                    }
                } else {          
                    stLoadingData loaded = new stLoadingData();
                    string path = GetCardAssetBundlePath( id, load_size );
                    
                    loaded.ID = id;
                    loaded.SIZES = new aeFlag();
                    loaded.SIZES.On( (int)load_size );
                    
                    // Registered before the download starts so the completion handler can find the
                    // entry.
                    m_loading_list.Add( loaded, false );
                    
                    AppAssetBundleManager.StartDownload( path, false, delegate( AssetBundle asset_bundle ) {

                        // Looks the entry up again when the bundle arrives. If ClearLoadingStatus
                        // removed it meanwhile, nothing is cached.
                        stLoadingData? loading = GetLoadingData( id, load_size );

                        if( loading != null ){
                            // The bundle name decides the size. A "_Full" or "_List" bundle caches
                            // only that size. Any other bundle caches every size still flagged on
                            // the entry from the same bundle.
                            if ( asset_bundle.name.Contains( "_" + eCardSize.Full ) ) {
                                AddCache( loading.Value.ID, eCardSize.Full, asset_bundle );
                                loading.Value.SIZES.Off( (int)eCardSize.Full );
                            } else if ( asset_bundle.name.Contains( "_" + eCardSize.List ) ) {
                                AddCache( loading.Value.ID, eCardSize.List, asset_bundle );
                                loading.Value.SIZES.Off( (int)eCardSize.List );
                            } else {
                                AddCache( loading.Value, asset_bundle );
                            }

                            // No size bits left means the entry is complete, which Execution waits
                            // for.
                            if ( loading.Value.SIZES.GetEntity() == 0 ) {
                                    m_loading_list[ loading.Value ] = true;
                            }

                            // Flushes queued callbacks for every size of this ID, including ones
                            // StartLoadCallBackOnEnd queued while this download ran.
                            foreach ( eCardSize size in Enum.GetValues( typeof( eCardSize ) ) ) {
                                CallLoadEndCallBacks( loading.Value.ID, size );
                            }
                        }

                    } );
                }
            }
        }

        // Raised whenever any entry is pending, including entries left from earlier calls.
        if ( m_loading_list.Count != 0 ) {
            m_flag.On( (int)eFlag.Loading );
        }
    }

    /// <summary>
    /// Full and List match only an entry with the same ID that has that size bit set. Other sizes
    /// match an entry with the same ID that has neither Full nor List set and is not finished. As a
    /// result, Normal, Weapon and Icon of one ID share a download.
    /// </summary>
    private stLoadingData? GetLoadingData( int id, eCardSize card_size ) {

        foreach ( stLoadingData key in m_loading_list.Keys ) {
                    
            if ( key.ID == id ) {
                if ( card_size == eCardSize.Full || card_size == eCardSize.List ) {                    
                    if ( key.SIZES.IsOn( (int)card_size ) ) {
                        return key;
                    }
                } else if ( !key.SIZES.IsOn( (int)eCardSize.Full ) && !key.SIZES.IsOn( (int)eCardSize.List ) && !m_loading_list[ key ] ) {
                    return key;
                }
            }          
        }
            
        return null;
    }

    private void CallLoadEndCallBacks( int id, eCardSize size ) {
        // If either the queue or the texture is missing, nothing runs and queued callbacks stay
        // waiting.
        if ( !m_load_end_call_backs[ size ].ContainsKey( id ) || !m_image_cache[ size ].ContainsKey( id ) ) {
            return;
        }
        while ( m_load_end_call_backs[ size ][ id ].Count > 0 ) {
            // Taken off the queue before it runs, so the queue is consumed in order and null
            // entries are simply dropped.
            OnLoadEndDelegate call_back = m_load_end_call_backs[ size ][ id ][ 0 ];
            m_load_end_call_backs[ size ][ id ].RemoveAt( 0 );
            if ( call_back != null ) {
                call_back( m_image_cache[ size ][ id ], size, id );
            }
        }
    }
        
    private void AddCache( stLoadingData loaded, AssetBundle asset_bundle ) {

        // Clears each size bit as it is cached, leaving the entry's flags empty so the caller can
        // mark it done.
        eCardSize[] enum_list = Enum.GetValues( typeof( eCardSize ) ) as eCardSize[];

        for ( int i = 0; i < enum_list.Length; ++i ) {
            if ( loaded.SIZES.IsOn( (int)enum_list[ i ] ) ) {
                AddCache( loaded.ID, enum_list[ i ], asset_bundle );
                loaded.SIZES.Off( (int)enum_list[ i ] );
            }
        }
    }

    private void AddCache( int id, eCardSize card_size, AssetBundle asset_bundle ) {

        // The first texture cached for an ID and size is kept, and later loads do not replace it.
        // The asset name adds the size, for example "Card_C0_12_Normal".
        if( !m_image_cache[ card_size ].ContainsKey( id ) ) {
            string cache_path = GetCardAssetBundleName( id ) + "_" + card_size;
            m_image_cache[ card_size ].Add( id, aeGameObject.Copy<Texture>( asset_bundle.Load( cache_path ) ) );
        }
    }
        
    public override void Execution() {

        base.Execution();

        // Lowers the flag in two passes. If any entry is unfinished, it returns. Once all are
        // done, the list is cleared, and the next call sees it empty and lowers the flag. So
        // IsLoadEnd turns true one Execution after the last entry completes.
        if( m_flag.IsOn( (int)eFlag.Loading ) ) {

            if( m_loading_list.Count == 0 ) {
                m_flag.Off( (int)eFlag.Loading );
                return;
            }

            // 読み込んだDataを削除するため、なれないループを使用
            foreach ( stLoadingData key in m_loading_list.Keys ) {
                
                if ( m_loading_list[ key ] == false ) {
                    return;
                }
            }

            m_loading_list.Clear();
        }
    }

    //読み込みが終わったかどうか
    public bool IsLoadEnd(){
        // True while no batch load is pending. Loads started by StartLoadCallBackOnEnd do not
        // affect it.
        return (m_flag.IsOn( (int)eFlag.Loading ) == false);
    }

    //---------------------------------------------
    //
    // カードのアセットバンドル関係
    //
    //---------------------------------------------
    // アセットバンドルのキャッシュを取得する
    public Dictionary<int, Texture> GetImageCache( eCardSize size ) {
        return m_image_cache[ size ];
    }

    // アセットバンドルのキャッシュを取得する
    public Texture GetImageCache( int id, eCardSize size ) {
        // NULL_ID short-circuits to null.
        if ( id == NULL_ID ) {
            return null;
        }

        Dictionary<int, Texture> dictionary = GetImageCache( size );
        if ( dictionary.ContainsKey( id ) ) {
            return dictionary[ id ];
        }
        
        return null;
    }

    // アセットバンドルのキャッシュを破棄する
    public void ClearImageCache( eCardSize size ) {
        // Destroys every texture of this size. After Clear, lookups for that size return null
        // until reloaded.
        foreach ( int key in m_image_cache[ size ].Keys ) {

            if ( m_image_cache[ size ][ key ] != null ) {
                UnityEngine.Object.Destroy( m_image_cache[ size ][ key ] );
            }
        }
        m_image_cache[ size ].Clear();
    }

    public void ClearImageCache( int id, eCardSize size ) {
        if ( m_image_cache[ size ].ContainsKey( id ) ) {
            UnityEngine.Object.Destroy( m_image_cache[ size ][ id ] );
            m_image_cache[ size ].Remove( id );
        }
    }

    /// <summary>
    /// Crops the texture to the display aspect. Full: x = 720/1024 = 0.703 and y = 1080/1024,
    /// clamped to 1. Since 1080 &gt; 1024, x becomes 0.703 × 1024/1080 = 0.667, giving Rect(0, 0,
    /// 0.667, 1). Weapon gives Rect(0, 0.656, 0.820, 0.344). Starting at 1 - y keeps the rect at
    /// the top of the texture.
    /// </summary>
    public static Rect CalcImageUVRect( eCardSize card_size ) {

        Vector2 now_size = GetCardSize( card_size );
        Vector2 original_size = GetCardOriginalSize( card_size );

        float x = now_size.x / original_size.x;
        float y = now_size.y / original_size.y;

        if ( x > 1.0f ) {
            x = 1.0f;
        }

        if ( y > 1.0f ) {
            y = 1.0f;
        }

        if ( now_size.y > original_size.y ) {
            x *= original_size.y / now_size.y;
        }

        if ( now_size.x > original_size.x ) {
            y *= original_size.x / now_size.x;
        }

        return new Rect( 0, 1 - y, x, y );
    }

    // カードのサイズを取得する
    public static Vector2 GetCardSize( eCardSize card_size ) {
        switch ( card_size ) {
            case eCardSize.Full:
                return FULL_IMAGE_SIZE;
            case eCardSize.Icon:
                return ICON_IMAGE_SIZE;
            case eCardSize.List:
                return LIST_IMAGE_SIZE;
            case eCardSize.Normal:
                return NORMAL_IMAGE_SIZE;
            case eCardSize.Weapon:
                return WEAPON_IMAGE_SIZE;
            default:
                return Vector2.zero;
        }
    }

    // カードのサイズを取得する
    public static Vector2 GetCardOriginalSize( eCardSize card_size ) {
        switch ( card_size ) {
            case eCardSize.Full:
                return FULL_IMAGE_ORIGINAL_SIZE;
            case eCardSize.Icon:
                return ICON_IMAGE_ORIGINAL_SIZE;
            case eCardSize.List:
                return LIST_IMAGE_ORIGINAL_SIZE;
            case eCardSize.Normal:
                return NORMAL_IMAGE_ORIGINAL_SIZE;
            case eCardSize.Weapon:
                return WEAPON_IMAGE_ORIGINAL_SIZE;
            default:
                return Vector2.zero;
        }
    }

    public void ClearLoadingStatus() {
        // Drops pending entries and every flag, including Loading. Downloads still in flight then
        // find no entry and cache nothing.
        m_loading_list.Clear();
        m_flag.Clear();
    }
}

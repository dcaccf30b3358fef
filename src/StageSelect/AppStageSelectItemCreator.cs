/*
 * Builds and animates the rows of a stage-select table view, one row per AppMasterStage in
 * m_data_list. The table component calls GetTableItemCount, GetTableItemSize and
 * GetTableItemObject, and each open stage's row is filled from its stage entry and the matching
 * progress record. Callers set the stage data, stage type, newly opened stage IDs and newly earned
 * rewards before SetStageListOnTableView, because row creation reads m_data_list,
 * m_new_stage_id_list and m_new_drop_items. While rows are built, newly opened rows, new clear
 * badges and new reward icons are hidden and their animations collected. StartClearAnimation and
 * StartInsertAnimation later reveal them in sequence and then fire their end callbacks.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージ選択画面のTable生成クラス
/// </summary>
public class AppStageSelectItemCreator : aeMonoBehaviourBase , aeTableViewDataInterface , aeUIComponent
{
    /// <summary>
    /// フラグの種類
    /// </summary>
    protected enum eFlag
    {
        Pause = 0 ,                 // ポーズ状態
        /// <summary>
        /// Cleared at the start of every SetStageListOnTableView call.
        /// </summary>
        HasNoClearStage = 1 ,       // クリアしてないクエストがあるかどうかのフラグ
    }

    /// <summary>
    /// オブジェクトの見つけるのに必要な名前
    /// </summary>
    private enum eObjectID
    {
        /// <summary>
        /// Member names are used as lookup keys through ToString, and ScreenOut's ordinal is used
        /// as a list index in the details-window methods, so renaming or reordering members changes
        /// which child object is found.
        /// </summary>
        StartButton = 0 ,     // ステージ開始ボタン
        StageTitle ,          // ステージ名
        Stamina ,             // スタミナ
        Wave ,                // Wave数
        Difficulty ,          // 難易度
        StageState ,          // ステージ状態
        ScreenOut ,           // 画面外に出した時の
        Icon ,                // 報酬
        StageNumber ,         // ステージ番号
        Base ,                // ベース
    }

    /// <summary>
    /// Name of the empty placeholder created for locked stages, so m_list keeps one entry per
    /// stage.
    /// </summary>
    const string DUMMY_OBJECT_NAME = "__AppDummyObject";

    /// <summary>
    /// Child name searched under each reward slot to reach the icon whose image and count are set.
    /// </summary>
    const string DROPITEM_ICON_OBJECT_NAME = "Icon";

    // アニメーション名
    const string NEW_OPEN_ANIMATION_CLIP_NAME = "UIA_ScreenIn_toLeft";
    /// <summary>
    /// Played on each newly earned drop-item slot, one slot at a time, by DropAnimationLoop.
    /// </summary>
    const string NEW_DROP_ITEM_ANIMATION_CLIP_NORMAL_NAME = "UIA_StageListItemOpenNormal";
    /// <summary>
    /// Played on the completion-reward slot by StartCompitemAnimationCoroutine.
    /// </summary>
    const string NEW_DROP_ITEM_ANIMATION_CLIP_COMP_NAME = "UIA_StageListItemOpen";

    /// <summary>
    /// Seconds waited before the completion-reward clip starts, and after it stops, before m_on_end
    /// is called.
    /// </summary>
    const float COMP_ITEM_ANIMATION_WAIT_TIME_BEFORE = 0.5f;
    const float COMP_ITEM_ANIMATION_WAIT_TIME_AFTER = 1f;

    // エフェクト
    const string STAGE_ADD_EFFECT = "2D/Effect/Prefab/EF_StageAdd";


    /// <summary>
    /// Copied once for every open stage row; Awake also measures its bounds to get the row size.
    /// </summary>
    [SerializeField] public GameObject STAGE_SELECT_TEMPLATE = null;

    /// <summary>
    /// Bits are indexed by the eFlag values.
    /// </summary>
    protected aeFlag m_flag = new aeFlag();
    /// <summary>
    /// Row index i everywhere in this class means m_data_list[i]; m_list and m_stage_progress are
    /// kept parallel to it.
    /// </summary>
    private AppMasterStage[] m_data_list = null;

    private AppStageSelectItemCreator.OnStageSelectDelegate m_onstage_select = null;
    /// <summary>
    /// Fixed duration in seconds of MoveToPositionCoroutine, whatever the distance moved.
    /// </summary>
    private float MOVE_TIME = 0.2f;

    // TableViewで保持する要素一つあたりの大きさ
    private Vector2 m_contents_size;

    private aeUITableViewComponent m_table_view = null;

    /// <summary>
    /// Saved by OnDetailsWindowIn and sprung back to by OnDetailsWindowOut.
    /// </summary>
    private Vector3 m_before_slide_position = Vector3.zero;

    /// <summary>
    /// Row objects in m_data_list order; an entry stays null until the table asks for that row.
    /// </summary>
    GameObject[] m_list = null;

    /// <summary>
    /// Progress record per row, matched by stage ID; an entry is null when the area's progress list
    /// has no record for that stage.
    /// </summary>
    AppMasterStageProgress[] m_stage_progress = null;

    // 表示するステージの種類（通常、イベント）
    private AppStageSelectScene.eStageType m_show_stage_type;

    // ベースのファイル名
    private string m_base_name;
    // スタミナの倍率（クエスト補正値によって変わる）
    private float m_stamina_margin;

    // 新しくステージ選択一覧に追加されるステージのID
    private List<int> m_new_stage_id_list;
    // 追加演出を行うステージのGameObjectのDictionary<ステージID , GameObject>
    private Dictionary<int , GameObject> m_new_stage_animation_object_list;

    /// <summary>
    /// Clear-badge animation of the stage just cleared, captured in SettingNew and used once by
    /// StartClearAnimation.
    /// </summary>
    private aeUIAnimationComponent m_new_clear_animation;
    /// <summary>
    /// Keyed by stage ID; values are reward slot numbers, 1 to 4 for drop items and 5 for the
    /// completion reward. Entries are removed as their rows are built.
    /// </summary>
    private Dictionary<int , List<int>> m_new_drop_items;

    /// <summary>
    /// Queue of reward-slot animations, consumed front first by DropAnimationLoop.
    /// </summary>
    private List<Animation> m_new_drop_item_animation;

    private Animation m_comp_animation;

    private OnClearAnimationEnd m_on_end;

    private OnInsertAnimationEnd m_on_insert_end;

    /// <summary>
    /// Found by name in SetStageListOnTableView; StartInsertAnimation moves it and searches it, so
    /// that method must run after the list is set.
    /// </summary>
    private GameObject m_scroll_object;

    /// <summary>
    /// Loaded once here and copied for each insert sequence in StartInsertAnimationLoop.
    /// </summary>
    private GameObject m_add_effect_prefab;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Cached so the size, scroll and details methods can reach the table and its panel.
        m_table_view = aeGameObject.GetComponent<aeUITableViewComponent>( gameObject );

        // 要素のサイズを取得
        Bounds mask_bounds = NGUIMath.CalculateRelativeWidgetBounds( this.m_table_view.transform , this.STAGE_SELECT_TEMPLATE.transform , true );
        // Extents are half the bounds, so extents * 4 is twice the row size, divided by screen
        // height. Example: bounds 600 x 160 give extents 300 x 80, times 4 is 1200 x 320, over a
        // screen height of 640 gives 1.875 x 0.5.
        this.m_contents_size = ( mask_bounds.extents * 4 ) / aeViewPort.GetScreenHeight();

        m_new_stage_animation_object_list = new Dictionary<int , GameObject>();

        this.m_new_drop_item_animation = new List<Animation>();

        this.m_add_effect_prefab = aeResource.Load<GameObject>( STAGE_ADD_EFFECT );
    }

    /// <summary>
    /// ステージ情報設定
    /// </summary>
    public void SetStageListOnTableView()
    {
        // Destroys rows from any earlier build so the table is rebuilt from scratch.
        this.DeleteList();

        m_flag.Off( (int)AppStageSelectItemCreator.eFlag.HasNoClearStage );

        // 生成アイテムリストの領域を確保
        m_list              = new GameObject[m_data_list.Length];
        // The first stage's area is used for the stamina margin and the progress lookup of every
        // row; an empty m_data_list throws here.
        int areaId          = m_data_list[ 0 ].GetAreaId();
        m_stamina_margin    = AppAreaBonusHelper.GetRequementStaminaMargin( areaId );

        // 進行状況を取得
        AppMasterStageProgress[] list = AppMaster.GetStagesProgress()[ areaId ].ToArray();
        // Linear search per stage for the progress record with the same stage ID; a missing match
        // yields null for that row.
        m_stage_progress              = Array.ConvertAll<AppMasterStage , AppMasterStageProgress>( m_data_list , ( stage ) =>
        {

            for( int i = 0 ; i < list.Length ; i++ )
            {
                if( list[ i ].GetStageID() == stage.GetId() )
                {
                    return list[ i ];
                }
            }
            return null;
        } );

        aeUITableViewComponent table_view   = aeGameObject.GetComponent<aeUITableViewComponent>( gameObject );

        // ベースを決める
        this.m_base_name = ( m_show_stage_type == AppStageSelectScene.eStageType.NormalStage ) ? "ChapterListBase_Normal" : "ChapterListBase_Event";

        // リスト生成
        table_view.Initialize( this );

        // panelが設定されていない時は通らない
        if( table_view.panel != null )
        {
            // Offsets the clip so the panel and scroll object are centred on each other. Example:
            // panel height 800 and scroll height 600 give a clip offset y of -100.
            table_view.panel.clipOffset = new Vector2( 0 , -( table_view.panel.height - table_view.GetScrollObjectHeight() ) / 2f );
            table_view.panel.IsVisible( Vector3.zero );
            table_view.MoveRelative( Vector3.zero );
        }


        // The scroll object is shifted here for pending insert animations and lerped back by
        // StartInsertAnimation.
        m_scroll_object = aeGameObject.GetObjectChild( table_view.gameObject , "__aeScrollObject" );

        System.Action _action = null;
        // ステージ一覧に今戻ってきた場合の処理
        int clear_stage_id = AppStageSelectScene.GetClearStage();
        // Reset right after reading, so the return-from-clear handling runs once per return.
        AppStageSelectScene.SetClearStage( -1 );
        if( clear_stage_id != -1 )
        {
            // クリアしたステージ名からステージ情報を検索
            int find_index = Array.FindIndex<AppMasterStage>( m_data_list , ( AppMasterStage serch_stage ) =>
            {
                return ( clear_stage_id == serch_stage.GetId() );
            } );

            // SettingNew compares each row with GetNewClearStage while it is built, so this reset
            // only affects rows built after this point.
            AppStageSelectScene.SetNewClearStage( -1 );
            // New-stage entries exist only if rows registered them during Initialize. The scroll
            // object is then pushed down one row height, and the insert animation later lerps it
            // back to zero.
            if( m_new_stage_animation_object_list.Keys.Count > 0 )
            {
                m_scroll_object.transform.localPosition = new Vector3( 0 , this.m_contents_size.y , 0 );
            }
            else if( find_index != -1 && find_index >= 2 )
            {
                // Otherwise, a cleared stage at index 2 or later (the third row onward) makes the
                // list scroll to its bottom.
                _action = new Action( this.MoveToDowner );
            }
        }

        // nullでなければアクションを起こす
        if( _action != null )
        {
            // Runs at once, after the panel and scroll object have been set up above.
            _action();
        }
    }

    /// <summary>
    /// TableViewObjectの取得
    /// </summary>
    /// <param name="index"></param>
    /// <param name="table_view"></param>
    /// <returns></returns>
    public GameObject GetTableItemObject( int index , aeUITableViewComponent table_view )
    {
        // Every row, open or locked, is created through CreateNormal.
        return this.CreateNormal( index );
    }

    /// <summary>
    /// 通常時のステージを生成
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    GameObject CreateNormal( int index )
    {
        // ロックされてるか？
        if( AppStageProgressHelper.IsStageOpen( m_data_list[ index ].GetAreaId() , m_data_list[ index ].GetId() ) == false )
        {
            // Locked stage: an empty object keeps m_list aligned with m_data_list, and
            // GetTableItemSize gives it zero height.
            m_list[ index ] = aeGameObject.Create( DUMMY_OBJECT_NAME );
            return m_list[ index ];
        }

        // Each open row is a fresh copy of the template; the setters below fill the children found
        // by eObjectID key.
        GameObject select_object                = aeGameObject.Copy<GameObject>( STAGE_SELECT_TEMPLATE );
        AppItemTableComponent item_table        = aeGameObject.GetComponent<AppItemTableComponent>( select_object );
        this.SettingStartButton( item_table.GetObjectFromKey( eObjectID.StartButton.ToString() ) , index );
        this.SettingStageTitle( item_table.GetObjectFromKey( eObjectID.StageTitle.ToString() ) , index );
        this.SettingStamina( item_table.GetObjectFromKey( eObjectID.Stamina.ToString() ) , index );
        this.SettingDifficulty( item_table.GetObjectFromKey( eObjectID.Difficulty.ToString() ) , index );
        this.SettingWaveNum( item_table.GetObjectFromKey( eObjectID.Wave.ToString() ) , index );
        this.SettingNew( item_table.GetObjectFromKey( eObjectID.StageState.ToString() ) , index , AppStageProgressHelper.GetClearStatus( m_data_list[ index ].GetAreaId() , m_data_list[ index ].GetId() ) );
        this.SettingGetItemList( item_table.GetObjectFromKey( eObjectID.Icon.ToString() ) , index );

        UILabel stage_number_label =
            aeGameObject.GetComponent<UILabel>( item_table.GetObjectFromKey( eObjectID.StageNumber.ToString() ) );
        stage_number_label.text = m_data_list[ index ].GetNote();

        UISprite base_sprite                    = aeGameObject.GetComponent<UISprite>( item_table.GetObjectFromKey( eObjectID.Base.ToString() ) );
        base_sprite.spriteName                  = m_base_name;

        // Stored before the new-stage check so PlayNextInsertAnimation can find this row by index
        // later.
        m_list[index] = select_object;

        // 新しく開放されたステージの場合は表示させない＆追加演出用の情報を登録
        if( m_new_stage_id_list.Contains( this.m_data_list[ index ].GetId() ) )
        {
            // The ID is removed so the row is registered for the insert animation only once. A
            // second Add with the same key would throw.
            this.m_new_stage_id_list.Remove( this.m_data_list[ index ].GetId() );
            this.m_new_stage_animation_object_list.Add( this.m_data_list[ index ].GetId() , aeGameObject.GetObjectChild( select_object , "Animation" ) );
            // The row stays hidden until PlayNextInsertAnimation activates it.
            select_object.SetActive( false );
        }

        return select_object;
    }

    /// <summary>
    /// ステージ所得
    /// </summary>
    /// <param name="onstage_select"></param>
    public void SetStageSelectCallBack( OnStageSelectDelegate onstage_select )
    {
        // Read when a button is clicked, not when it is built, so a callback set later still
        // reaches buttons that already exist.
        m_onstage_select = onstage_select;
    }


    /// <summary>
    /// TableViewObjectの大きさを取得
    /// </summary>
    /// <returns></returns>
    public Vector2 GetTableItemSize( int index , aeUITableViewComponent table_view )
    {
        // Locked rows keep the width but take no vertical space, matching the empty dummy object.
        if( AppStageProgressHelper.IsStageOpen( this.m_data_list[ index ].GetAreaId() , this.m_data_list[ index ].GetId() ) == false )
        {
            return new Vector2( this.m_contents_size.x , 0 );
        }

        return m_contents_size;
    }

    /// <summary>
    /// TableViewObject数の取得
    /// </summary>
    /// <returns></returns>
    public int GetTableItemCount( aeUITableViewComponent table_view )
    {
        // Null data gives an empty table.
        return m_data_list != null ? m_data_list.Length : 0;
    }

    /// <summary>
    /// リストの変更
    /// </summary>
    public void SetStageData( AppMasterStage[] data_list )
    {
        // Only stores the array; the rows change only when SetStageListOnTableView rebuilds them.
        m_data_list = data_list;
    }

    /// <summary>
    /// リストの取得
    /// </summary>
    public AppMasterStage[] GetStageData()
    {
        return m_data_list;
    }

    /// <summary>
    /// スタート時の設定
    /// </summary>
    /// <param name="start_button"></param>
    /// <param name="index"></param>
    private void SettingStartButton( GameObject start_button , int index )
    {
        if( start_button != null )
        {
            aeUIButtonComponent bt_c = aeGameObject.GetComponent<aeUIButtonComponent>( start_button );
            if( bt_c != null )
            {
                // The lambda captures index, so each button reports its own row to
                // m_onstage_select.
                bt_c.RegistrButtonActionEvent( ( aeUIButtonComponent btn ) =>
                {
                    if( m_onstage_select != null )
                    {
                        m_onstage_select( btn , index );
                    }
                } );
            }

            aeUIEventButtonComponent e_bt_c = aeGameObject.GetComponent<aeUIEventButtonComponent>( start_button );
            if( e_bt_c != null )
            {
                // Points the event button at the preparation scene.
                e_bt_c.EVENT_DATA.SCENE_NAME = "UI_StagePreparationScene";
            }
        }
    }

    /// <summary>
    /// ステージタイトルの設定
    /// </summary>
    /// <param name="stage_title"></param>
    /// <param name="index"></param>
    private void SettingStageTitle( GameObject stage_title , int index )
    {
        if( stage_title != null )
        {
            UILabel stage_name = aeGameObject.GetComponent<UILabel>( stage_title );
            if( stage_name != null )
            {
                stage_name.text = m_data_list[index].GetName();
            }
        }
    }

    /// <summary>
    /// スタミナの設定
    /// </summary>
    /// <param name="stamina"></param>
    /// <param name="index"></param>
    private void SettingStamina( GameObject stamina , int index )
    {
        if( stamina != null )
        {
            AppNumberComponent nc = aeGameObject.GetComponent<AppNumberComponent>( stamina );
            if( nc != null )
            {
                // Cost scaled by the area margin and truncated toward zero. Example: stamina 7
                // with margin 0.5 gives 3.5, shown as 3; stamina 10 with margin 1.5 shows 15.
                nc.SetNumber( ( int )( this.m_data_list[ index ].GetStamina() * this.m_stamina_margin ) );
            }
        }
    }

    /// <summary>
    /// ウェーブ数の設定
    /// </summary>
    /// <param name="wave"></param>
    /// <param name="index"></param>
    private void SettingWaveNum( GameObject wave , int index )
    {
        if( wave != null )
        {
            AppNumberComponent nc = aeGameObject.GetComponent<AppNumberComponent>( wave );
            if( nc != null )
            {
                nc.SetNumber( m_data_list[index].GetWaveNum() );
            }
        }
    }

    /// <summary>
    /// 難易度の設定
    /// </summary>
    /// <param name="difficulty"></param>
    /// <param name="index"></param>
    private void SettingDifficulty( GameObject difficulty , int index )
    {
        if( difficulty != null )
        {
            AppNumberComponent nc = aeGameObject.GetComponent<AppNumberComponent>( difficulty );
            if( nc != null )
            {
                nc.SetNumber( m_data_list[index].GetDifficulty() );
            }
        }
    }

    /// <summary>
    /// ステージの進行状態
    /// </summary>
    /// <param name="new_obj"></param>
    /// <param name="index"></param>
    private void SettingNew( GameObject new_obj , int index , AppMasterStageProgress.eStageClearStatus status )
    {
        // New shows the "New" child, Clear and Complete share the "Clear" child, and Lock and None
        // leave both children as the template has them.
        AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>( new_obj );
        GameObject table_status = null;
        switch( status )
        {
            case AppMasterStageProgress.eStageClearStatus.Lock:
                break;
            case AppMasterStageProgress.eStageClearStatus.New:
                table_status = item_table.GetObjectFromKey( "New" );
                table_status.SetActive( true );
                break;
            case AppMasterStageProgress.eStageClearStatus.None:
                break;
            case AppMasterStageProgress.eStageClearStatus.Clear:
            case AppMasterStageProgress.eStageClearStatus.Complete:
                table_status = item_table.GetObjectFromKey( "Clear" );
                // The just-cleared stage's badge is hidden and its animation kept for
                // StartClearAnimation to reveal.
                if( this.m_data_list[ index ].GetId() == AppStageSelectScene.GetNewClearStage() )
                {
                    this.m_new_clear_animation = aeGameObject.GetComponent<aeUIAnimationComponent>( table_status );
                    table_status.SetActive( false );
                }
                else
                {
                    table_status.SetActive( true );
                }
                break;
        }
    }

    /// <summary>
    /// アイテムリストの設定
    /// </summary>
    /// <param name="drop_object"></param>
    /// <param name="index"></param>
    private void SettingGetItemList( GameObject drop_object , int index )
    {
        // Drop slot i pairs with drop_table.OBJECT_LIST[i], and the last OBJECT_LIST entry is the
        // completion-reward slot.
        AppMasterStage.stDropItem[] drop_items = m_data_list[ index ].GetDropItems();
        AppMasterStage.stDropItem comp_item    = m_data_list[ index ].GetCompItem();

        GameObject icon_object;
        AppUITextureComponent texture_component;

        AppItemTableComponent drop_table             = aeGameObject.GetComponent<AppItemTableComponent>( drop_object );

        // 報酬の新規取得報酬情報を取得
        List<int> new_drop_items = null;
        // This stage's new-reward entry is taken and removed, so it drives the animations only
        // once.
        if( this.m_new_drop_items.ContainsKey( m_stage_progress[ index ].GetStageID() ) )
        {
            new_drop_items = this.m_new_drop_items[ m_stage_progress[ index ].GetStageID() ];
            this.m_new_drop_items.Remove( this.m_stage_progress[ index ].GetStageID() );
        }

        for( int i = 0 ; i < drop_items.Length ; i++ )
        {
            icon_object = aeGameObject.GetObjectChild( drop_table.OBJECT_LIST[ i ].OBJECT , DROPITEM_ICON_OBJECT_NAME );
            // An INVALID category hides the whole slot, not just its icon.
            if( drop_items[ i ].ItemCategory == AppMasterStage.DROPITEM_CATEGORY.INVALID )
            {
                drop_table.OBJECT_LIST[i].OBJECT.SetActive( false );
                continue;
            }

            int get_item = 0;
            int drop_num = -1;
            // Slot i reads progress drop item i + 1, and drop_num uses the same numbering as
            // m_new_drop_items. For i above 3, get_item stays 0 and the icon is hidden.
            switch( i )
            {
                case 0:
                    get_item = m_stage_progress[index].GetDropItem1();
                    drop_num = 1;
                    break;
                case 1:
                    get_item = m_stage_progress[index].GetDropItem2();
                    drop_num = 2;
                    break;
                case 2:
                    get_item = m_stage_progress[index].GetDropItem3();
                    drop_num = 3;
                    break;
                case 3:
                    get_item = m_stage_progress[index].GetDropItem4();
                    drop_num = 4;
                    break;
                default:
                    break;
            }
            // Zero means the reward is not yet obtained: the slot frame stays and only the icon is
            // hidden.
            if( get_item == 0 )
            {
                icon_object.SetActive( false );
                continue;
            }

            // アイコンの設定
            if( new_drop_items != null && new_drop_items.Contains( drop_num ) )
            {
                icon_object.SetActive( false );
                this.m_new_drop_item_animation.Add( drop_table.OBJECT_LIST[ i ].OBJECT.animation );
            }
            else
            {
                icon_object.SetActive( true );
            }
            
            texture_component = aeGameObject.GetComponent<AppUITextureComponent>( icon_object );
            texture_component.ChangeImage( drop_items[ i ].ItemCategory , drop_items[ i ].ItemId , null );

            // The icon's first child holds the count number, shown only when the count is
            // positive.
            AppNumberComponent n = aeGameObject.GetComponent<AppNumberComponent>( texture_component.gameObject.transform.GetChild( 0 ).gameObject );

            if( drop_items[ i ].ItemCount > 0 )
            {
                n.SetActive( true );
                n.SetNumber( drop_items[ i ].ItemCount );
            }
            else
            {
                n.SetActive( false );
            }
        }

        // The last slot is the completion reward; its new-reward marker is slot number 5.
        icon_object = aeGameObject.GetObjectChild( drop_table.OBJECT_LIST[ drop_table.OBJECT_LIST.Length - 1 ].OBJECT , DROPITEM_ICON_OBJECT_NAME );
        if( comp_item.ItemCategory == AppMasterStage.DROPITEM_CATEGORY.INVALID )
        {
            drop_table.OBJECT_LIST[ drop_table.OBJECT_LIST.Length - 1 ].OBJECT.SetActive( false );
            return;
        }

        // The completion reward is not obtained yet, so its icon is hidden.
        if( m_stage_progress[ index ].GetCompItem() == 0 )
        {
            icon_object.SetActive( false );
        }
        else
        {
            if( new_drop_items != null && new_drop_items.Contains( 5 ) )
            {
                icon_object.SetActive( false );
                // Kept for StartCompitemAnimationCoroutine, which runs after all drop-slot
                // animations.
                this.m_comp_animation = drop_table.OBJECT_LIST[ drop_table.OBJECT_LIST.Length - 1 ].OBJECT.animation;
            }
            else
            {
                icon_object.SetActive( true );
            }

            texture_component = aeGameObject.GetComponent<AppUITextureComponent>( icon_object );
            texture_component.ChangeImage( comp_item.ItemCategory , comp_item.ItemId , null );

            AppNumberComponent num = aeGameObject.GetComponent<AppNumberComponent>( texture_component.gameObject.transform.GetChild( 0 ).gameObject );

            if( comp_item.ItemCount > 0 )
            {
                num.SetActive( true );
                num.SetNumber( comp_item.ItemCount );
            }
            else
            {
                num.SetActive( false );
            }
        }
    }

    /// <summary>
    /// 最後に呼ばれます
    /// </summary>
    public override void OnDestroy()
    {
        // Destroys the built rows the same way DeleteList does.
        base.OnDestroy();
        STAGE_SELECT_TEMPLATE   = null;
        m_data_list             = null;
        m_table_view            = null;
        m_onstage_select        = null;
        m_flag                  = null;

        if( m_list != null )
        {
            for( int i = 0 ; i < m_list.Length ; i++ )
            {
                if( m_list[ i ] != null )
                {
                    aeGameObject.Delete( m_list[ i ] );
                }
            }
            m_list = null;
        }
    }

    /// <summary>
    /// 詳細が押された時の関数
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="is_details_active"></param>
    private void OnDetailsButtonAction( aeUIButtonComponent btn , bool is_details_active , int index )
    {
        // 一時的にColliderを落とす
        if( btn.collider != null )
        {
            // Disabled before the window moves in or out; this method does not enable it again.
            btn.collider.enabled = false;
        }

        if( is_details_active == true )
        {
            this.OnDetailsWindowIn( btn , index );
        }
        else
        {
            this.OnDetailsWindowOut( btn , index );
        }
    }

    /// <summary>
    /// リスト内のColliderの有効状態を切り替える
    /// </summary>
    private void SwitchScrollColliderState( bool active )
    {
        // Only direct children of the table view transform are switched.
        int list_num = this.m_table_view.transform.childCount;
        Transform child_transform;
        for( int i = 0 ; i < list_num ; i++ )
        {
            child_transform = this.m_table_view.transform.GetChild( i );
            if( child_transform.collider != null )
            {
                child_transform.collider.enabled = active;
            }
        }
    }

    /// <summary>
    /// 詳細ログの表示
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="index"></param>
    private void OnDetailsWindowIn( aeUIButtonComponent btn , int index )
    {
        // 現在の位置を取得
        this.m_before_slide_position = this.m_table_view.gameObject.transform.localPosition;

        // 次の位置
        Vector3 new_position = new Vector3( 0f , this.m_contents_size.y * index , 0f );

        // Springs the table so the chosen row's offset is row height * index. Example: index 3
        // with a row height of 0.5 gives y 1.5.
        SpringPanel.Begin( this.m_table_view.gameObject , new_position , 13f );

        for( int i = 0 ; i < this.m_list.Length ; i++ )
        {
            // Skips the selected row and rows the table has not built yet.
            if( index == i || this.m_list[ i ] == null )
            {
                continue;
            }

            AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>( this.m_list[ i ] );
            // ScreenOut is looked up by its ordinal, not by name.
            aeUIAnimationComponent ani_c = aeGameObject.GetComponent<aeUIAnimationComponent>( item_table.GetObjectFromIndex( ( int )eObjectID.ScreenOut ) );
            // Animates the other rows out, then resets the animated object to its local origin
            // when done.
            ani_c.SetActiveAnimation( false , ( aeUIAnimationComponent ani ) =>
            {
                ani.transform.localPosition = Vector3.zero;
            } );
        }
    }

    /// <summary>
    /// 詳細ログの終了
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="index"></param>
    private void OnDetailsWindowOut( aeUIButtonComponent btn , int index )
    {
        // 前の位置
        SpringPanel.Begin( this.m_table_view.gameObject , this.m_before_slide_position , 13f );

        // Same skip rule as OnDetailsWindowIn; plays the rows back in and resets their positions.
        for( int i = 0 ; i < this.m_list.Length ; i++ )
        {
            if( index == i || this.m_list[ i ] == null )
            {
                continue;
            }

            AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>( this.m_list[ i ] );
            aeUIAnimationComponent ani_c = aeGameObject.GetComponent<aeUIAnimationComponent>( item_table.GetObjectFromIndex( ( int )eObjectID.ScreenOut ) );
            ani_c.SetActiveAnimation( true , ( aeUIAnimationComponent ani ) =>
            {
                ani.transform.localPosition = Vector3.zero;
            } );
        }
    }

    /// <summary>
    /// リストの削除
    /// </summary>
    private void DeleteList()
    {
        // Locked-stage dummies are destroyed along with the real rows.
        if( m_list != null )
        {
            for( int i = 0 ; i < m_list.Length ; i++ )
            {
                if( m_list[ i ] != null )
                {
                    aeGameObject.Delete( m_list[ i ] );
                }
            }
            m_list = null;
        }
    }

    /// <summary>
    /// ポーズ状態のセッター
    /// </summary>
    /// <param name="pause"></param>
    public virtual void SetPauseStatus( bool pause )
    {
        // Only sets or clears the Pause bit.
        if( pause == true )
        {
            m_flag.On( (int)AppStageSelectItemCreator.eFlag.Pause );
        }
        else
        {
            m_flag.Off( (int)AppStageSelectItemCreator.eFlag.Pause );
        }
    }

    /// <summary>
    /// 指定したIndex位置を取得
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Vector3 GetPositionIndex( int index )
    {
        // Reads the row built for this index by GetTableItemObject.
        return this.m_list[ index ].transform.localPosition;
    }

    /// <summary>
    /// スクロールできる領域に収まる最も上のコンテンツの座標
    /// </summary>
    /// <returns></returns>
    public Vector3 GetTopContentsPosition()
    {
        // Nothing has been built yet, so the origin is returned.
        if( m_list == null )
        {
            return Vector3.zero;
        }

        Vector3 ret = this.m_list[ 0 ].transform.localPosition;

        // A locked first row is a zero-height dummy, so the position moves by half a row.
        if( !AppStageProgressHelper.IsStageOpen( m_data_list[ 0 ].GetAreaId() , m_data_list[ 0 ].GetId() ) )
        {
            ret.y -= ( this.m_contents_size.y / 2f );
        }

        // 新規ステージが開放されたら位置を上げる
        if( this.m_new_stage_animation_object_list.Keys.Count > 0 )
        {
            // Pending inserted rows push the list down one more row. Example: with a row height of
            // 0.5, a locked first row and a pending insert, y drops by 0.25 and then by 0.5.
            ret.y -= this.m_contents_size.y;
        }

        return ret;
    }

    /// <summary>
    /// ステージリストのタイプのsetter
    /// </summary>
    /// <param name="show_stage_type"></param>
    public void SetStageType( AppStageSelectScene.eStageType show_stage_type )
    {
        this.m_show_stage_type = show_stage_type;
    }

    /// <summary>
    /// 新規開放ステージのセット
    /// </summary>
    /// <param name="new_stage_id_list"></param>
    public void SetNewOpenStageList( List<int> new_stage_id_list )
    {
        // Keeps only the IDs found in the current data list, in data-list order, and removes them
        // from the caller's list, so stage data must be set first. Remove drops only the first
        // copy of a duplicated ID.
        this.m_new_stage_id_list = new List<int>();
        int list_num = this.m_data_list.Length;
        for( int i = 0 ; i < list_num ; i++ )
        {
            if( new_stage_id_list.Contains( this.m_data_list[ i ].GetId() ) )
            {
                this.m_new_stage_id_list.Add( this.m_data_list[ i ].GetId() );
                new_stage_id_list.Remove( this.m_data_list[ i ].GetId() );
            }
        }
    }

    private IEnumerator MoveToPositionCoroutine( Transform target , Vector3 position )
    {
        // Timer-based, so the move always takes MOVE_TIME.
        float timer = MOVE_TIME;
        Vector3 start_pos = target.localPosition;

        while( timer > 0f )
        {
            timer -= aeUnityEngine.aeTime.GetDeltaTime();
            // On the last frame the timer is below zero and t exceeds 1; Vector3.Lerp clamps t, so
            // the target ends exactly at position. Example: MOVE_TIME 0.2 with frames of 0.05
            // gives t 0.25, 0.5, 0.75 and 1.
            target.localPosition = Vector3.Lerp( start_pos , position , ( MOVE_TIME - timer ) / MOVE_TIME );
            yield return 0;
        }
    }

    /// <summary>
    /// クリアした時のアニメーションを再生（クリアした情報、新規開放情報がなければ表示させない）
    /// </summary>
    public void StartClearAnimation( OnClearAnimationEnd on_end )
    {
        // Stored for the whole chain: badge, then drop items, then the completion reward, then the
        // callback.
        this.m_on_end = on_end;

        if( this.m_new_clear_animation != null )
        {
            // The clear badge plays first and starts the drop chain when it finishes; the field is
            // cleared so it plays only once.
            this.m_new_clear_animation.SetActiveAnimation( true , this.StartOpenDropItemAnimation );
            this.m_new_clear_animation = null;
        }
        else
        {
            this.StartOpenDropItemAnimation( null );
        }
    }

    private void StartOpenDropItemAnimation( aeUIAnimationComponent anim )
    {
        // With no queued drop animations, the callback runs at once.
        if( this.m_new_drop_item_animation.Count > 0 )
        {
            this.DropAnimationLoop();
        }
        else if( m_on_end != null )
        {
            this.m_on_end();
        }
    }

    private void DropAnimationLoop()
    {
        if( this.m_new_drop_item_animation.Count > 0 )
        {
            // Plays the front slot, and its end callback calls back into this method, so slots
            // play one after another until the queue is empty.
            Animation anim = this.m_new_drop_item_animation[ 0 ];
            anim.PlayQueued( NEW_DROP_ITEM_ANIMATION_CLIP_NORMAL_NAME , QueueMode.CompleteOthers );
            AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd( anim.gameObject , ( GameObject obj ) =>
            {
                this.DropAnimationLoop();
            } );
            this.m_new_drop_item_animation.RemoveAt( 0 );
        }
        else if( this.m_comp_animation != null )
        {
            // クリアアイテムは若干の間をあけてからステータス上昇のアニメーションを実行
            aeCoroutine.Execution( StartCompitemAnimationCoroutine() );
        }
        else if( this.m_on_end != null )
        {
            this.m_on_end();
        }
    }

    private IEnumerator StartCompitemAnimationCoroutine()
    {
        // Runs after every drop-slot animation has finished.
        yield return new WaitForSeconds( COMP_ITEM_ANIMATION_WAIT_TIME_BEFORE );
        this.m_comp_animation.PlayQueued( NEW_DROP_ITEM_ANIMATION_CLIP_COMP_NAME , QueueMode.CompleteOthers );
        // Polls each frame until the completion clip stops playing.
        while( true )
        {
            if( this.m_comp_animation.isPlaying )
            {
                yield return 0;
            }
            else
            {
                break;
            }
        }

        yield return new WaitForSeconds( COMP_ITEM_ANIMATION_WAIT_TIME_AFTER );

        if( this.m_on_end != null )
        {
            this.m_on_end();
        }
    }

    /// <summary>
    /// 新規開放ステージの開放アニメーションを再生
    /// </summary>
    public void StartInsertAnimation( OnInsertAnimationEnd on_insert_end )
    {
        // Stored for StartInsertAnimationLoop to call after the last inserted row.
        this.m_on_insert_end = on_insert_end;

        // スクロール中に動いても見た目が早くならないように時間を固定
        aeCoroutine.Execution( this.MoveToPositionCoroutine( this.m_scroll_object.transform , Vector3.zero ) );

        // Searched under the scroll object, which SetStageListOnTableView must have set.
        GameObject special_object = aeGameObject.GetObjectChild( this.m_scroll_object , "__StageSelectListSpecial" );
        if( special_object != null )
        {
            Transform special_transform = special_object.transform;
            Vector3 move_pos = special_transform.localPosition;

            //一覧の移動しない部分の為必要
            move_pos.y += this.m_contents_size.y;
            aeCoroutine.Execution( this.MoveToPositionCoroutine( special_transform , move_pos ) );
        }

        // Runs alongside the two position coroutines started above.
        aeCoroutine.Execution( this.StartInsertAnimationLoop() );
    }

    /// <summary>
    /// Plays the pending inserted rows one after another, checking isPlaying each frame, then adds
    /// one effect and calls the end callback.
    /// </summary>
    private IEnumerator StartInsertAnimationLoop()
    {
        // 最初のフレームがなんか変なのでアニメーションの初回だけ起こす
        Animation anim = this.PlayNextInsertAnimation();

        GameObject anim_parent = null;

        if( anim != null )
        {
            // The effect is attached under the parent of the first inserted row's animation object
            // only.
            anim_parent = anim.transform.parent.gameObject;
        }

        while( anim != null )
        {
            if( !anim.isPlaying )
            {
                anim = this.PlayNextInsertAnimation();
                //一つも解放されたステージを再生していなければ
                if( anim == null )
                {
                    break;
                }
            }

            yield return null;
        }

        if( anim_parent != null )
        {
            GameObject add_effect = aeGameObject.Copy<GameObject>( m_add_effect_prefab );
            aeGameObject.AddChild( anim_parent , add_effect );
            Transform add_effect_trans = add_effect.transform;
            add_effect_trans.localScale = Vector3.one;
            add_effect_trans.localPosition = Vector3.zero;
            // The effect copy is deleted after one second.
            aeGameObject.Delete( add_effect , 1f );
        }

        // アニメーションに使っているオブジェクトを削除
        this.m_new_stage_animation_object_list.Clear();
        // PlayNextInsertAnimation has already emptied the object list; clearing the ID list also
        // drops IDs whose rows were never built.
        this.m_new_stage_id_list.Clear();

        if( m_on_insert_end != null )
        {
            this.m_on_insert_end();
        }
    }

    /// <summary>
    /// Target y = clip centre + (content height - clip height) / 2. Example: clip y 0, content 1400
    /// and clip 800 give 300, rounded to whole units and sprung with strength 13.
    /// </summary>
    public void MoveToDowner()
    {
        Bounds table_bounds = this.m_table_view.bounds;
        //最後のリストが移動する一番した座標
        Vector3 new_position = new Vector3( 0f , this.m_table_view.panel.baseClipRegion.y + ( table_bounds.size.y - this.m_table_view.panel.baseClipRegion.w ) / 2f );
        new_position.x = Mathf.Round( new_position.x );
        new_position.y = Mathf.Round( new_position.y );

        SpringPanel.Begin( this.m_table_view.panel.gameObject , new_position , 13f );
    }

    /// <summary>
    /// Mirror of MoveToDowner: the same example gives y -300.
    /// </summary>
    public void MoveToUpper()
    {
        Bounds table_bounds = this.m_table_view.bounds;
        //最後のリストが移動する一番した座標
        Vector3 new_position = new Vector3( 0f , this.m_table_view.panel.baseClipRegion.y - ( table_bounds.size.y - this.m_table_view.panel.baseClipRegion.w ) / 2f );
        new_position.x = Mathf.Round( new_position.x );
        new_position.y = Mathf.Round( new_position.y );

        SpringPanel.Begin( this.m_table_view.panel.gameObject , new_position , 13f );
    }

    /// <summary>
    /// Takes one pending entry, plays the sound, shows its row, registers the row with the table
    /// and starts its clip. The entry is then removed, so each new stage plays once. Returns null
    /// when none are left.
    /// </summary>
    private Animation PlayNextInsertAnimation()
    {
        if( this.m_new_stage_animation_object_list.Keys.Count > 0 )
        {
            aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_stagelist_stageaddition );
            KeyValuePair<int , GameObject> pair = m_new_stage_animation_object_list.First();

            int find_index = Array.FindIndex<AppMasterStage>( this.m_data_list , ( AppMasterStage st ) =>
            {
                return ( st.GetId() == pair.Key );
            } );
            // The parent of the stored "Animation" child is activated, undoing the
            // SetActive(false) done in CreateNormal.
            GameObject object_ = this.m_new_stage_animation_object_list[ pair.Key ].transform.parent.gameObject;
            object_.SetActive( true );
            m_table_view.AddViewObject( this.m_list[ find_index ] );
            this.m_new_stage_animation_object_list[ pair.Key ].animation.PlayQueued( AppStageSelectItemCreator.NEW_OPEN_ANIMATION_CLIP_NAME , QueueMode.CompleteOthers );
            Animation next_anim = this.m_new_stage_animation_object_list[ pair.Key ].animation;
            this.m_new_stage_animation_object_list.Remove( pair.Key );
            return next_anim;
        }
        return null;
    }

    /// <summary>
    /// 新規で入手したアイテム情報設定
    /// </summary>
    /// <param name="new_drop_items"></param>
    public void SetNewDropItems( Dictionary<int , List<int>> new_drop_items )
    {
        // Held by reference; SettingGetItemList removes entries as rows are built, so the caller's
        // dictionary shrinks too.
        this.m_new_drop_items = new_drop_items;
    }

    /// <summary>
    /// ステージ選択Delegate
    /// </summary>
    /// <param name="button"></param>
    public delegate void OnClearAnimationEnd();
    public delegate void OnInsertAnimationEnd();
    /// <summary>
    /// index is the row index into m_data_list, captured when the start button was set up.
    /// </summary>
    public delegate void OnStageSelectDelegate( aeUIButtonComponent button , int index );
}

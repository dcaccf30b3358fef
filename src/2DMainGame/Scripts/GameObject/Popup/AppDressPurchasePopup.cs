/*
 * Runs a modal popup for buying one dress-up gallery item with stones or gallery points.
 * Show(item) starts loading the icon and screenshots, fills the description text and lays out
 * prices and buttons. Each frame, Execution moves a small state machine from LoadWait to
 * ScreenShotCreateWait to None, finishing once the assets and the open animation are done. Shared
 * state lives in the aeFlag bits and in m_local_param, which holds the per-currency price that the
 * confirmation text and the unlock request read. A buy button opens a yes/no window, and Yes sends
 * AppRequestUnLockGalleryItem, whose OnSuccess or OnError reply closes the popup and calls the
 * matching delegate. While open, the countdowns are refreshed about once per targetFrameRate
 * frames, expiry queues a notice whose dismissal rebuilds the display, and the object also feeds
 * the screenshot table view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
//********************************************************************************************
//** きせかえ購入ポップアップ
//********************************************************************************************
*/
public class AppDressPurchasePopup : aeObjectTask, AppRequestUnLockGalleryItem.ResponseUnLockItem, aeTableViewDataInterface
{

    #region [enum 定義]
    /// <summary>
    /// Phase that Execution dispatches on. Show(item) sets LoadWait, LoadWait moves to
    /// ScreenShotCreateWait once the icon has arrived, and that phase returns to None when the
    /// screenshots and the open animation are both finished. CreateEndedDisplay and HiddenWindow
    /// also force None.
    /// </summary>
    enum eStatus : int
    {
        None,           //< なんでもない
        LoadWait,
        ScreenShotCreateWait,

    }

    /// <summary>
    /// 使用しているオブジェクトのID
    /// </summary>
    enum eObjectID : int
    {
        /// <summary>
        /// Member names are turned into strings with ToString() and used as lookup keys in the
        /// prefab's AppItemTableComponent, so renaming a member changes the key and must match the
        /// prefab.
        /// </summary>
        ScrollText = 0,
        Title,
        
        Wh,
        Animation,
        ItemIcon,
        ItemName,
        ItemLimit,
        Screenshot,
        Price,
        UserJewel,

        Unlocked,
        Button,

        ItemNormal,
        Arrow,
    }

    /// <summary>
    /// 価格表示のオブジェクトのID
    /// </summary>
    enum ePriceContents : int
    {
        /// <summary>
        /// These values index m_price_contents and, through ToString(), act as keys in the Price
        /// table. Limit is the sale countdown object: it is looked up by key but falls outside the
        /// four-slot array, so it is not stored there.
        /// </summary>
        Jewel = 0,
        JewelSale,
        Point,
        PointSale,
        Limit,
    }

    /// <summary>
    /// 使用しているフラグID
    /// </summary>
    enum eFlag : int
    {
        /// <summary>
        /// Bit indexes for m_flag. The asset callbacks set IconLoaded and ScreenShotLoaded, and the
        /// end of the open animation sets ShowEnded. The two TimeLimitActive bits decide which
        /// countdowns Execution polls. ShowActive gates the countdown and arrow checks and is
        /// cleared when the close animation finishes.
        /// </summary>
        IconLoaded = 0,
        ScreenShotLoaded,
        ShowEnded,
        SaleTimeLimitActive,
        BuyTimeLimitActive,

        ShowActive,
    }
    #endregion

    #region [定数 定義]

    /// <summary>
    /// Loaded in CreateWindow. The list prefab is the template that GetTableItemObject copies for
    /// every screenshot cell.
    /// </summary>
    private const string PREFAB_PATH = "2D/UI/Prefab/UIP_DressPurchasePopup";
    private const string LIST_PATH = "2D/UI/Prefab/UIP_DressPurchasePopup_List";

    private const string PROGRESS_PATH = "2D/UI/Prefab/UIP_Progress";

    /// <summary>
    /// Prefix joined with the item's screenshot ID to form the asset bundle path that
    /// CreateScreenShot downloads on a cache miss.
    /// </summary>
    private const string SCREEN_SHOT_PATH = "Gallery/CharacterViewer/ScreenShot/";

    private const string LIMIT_DATE = "購入期限：$date$まで";

    //＝＝＝ 購入確認ウインドウのテキスト ＝＝＝//
    private const string CONFIRMATION_BUY_TITLE = "きせかえ購入";
    /// <summary>
    /// CreateConfirmationWindowText replaces $item$, $use_item$, $use_count$ and $use_unit$ with
    /// the item name, the currency name, the stored price and the currency unit.
    /// </summary>
    private const string CONFIRMATION_BUY_MAIN_TEXT = "$item$を\n$use_item$　$use_count$$use_unit$で\n購入しますか？";

    //＝＝＝ 購入成功ウインドウのテキスト ＝＝＝//
    private const string BUY_SUCESS_TITLE = "きせかえ購入";
    private const string BUY_SUCESS_MAIN_TEXT = "購入しました。";

    //＝＝＝ 購入期限切れウインドウのテキスト ＝＝＝//

    private const string SALE_ENDED_TITLE = "セール終了";
    /// <summary>
    /// These title and body pairs go to ShowTimeLimitedWindow when Execution finds that a sale
    /// countdown or a sale-period countdown has run out.
    /// </summary>
    private const string SALE_ENDED_MAIN_TEXT = "このアイテムのセール期間が\n終了しました。";

    private const string BUY_ENDED_TITLE = "購入期限切れ";
    private const string BUY_ENDED_MAIN_TEXT = "このアイテムの販売期間が\n終了しました。";

    //＝＝＝ 表示項目のポジション ＝＝＝//

    private const float TWO_PATTERN_PRICE_POSITION = 10f;
    /// <summary>
    /// Local y positions for the price rows. When both currencies are offered, stone rows go to 10
    /// and point rows to -80; with one currency, every row uses -80. TWO_PATTERN_OWN_POSITION is
    /// the x of the owned-points label in the two-currency layout.
    /// </summary>
    private const float ONE_PATTERN_PRICE_POSITION = -80f;
    private const float TWO_PATTERN_OWN_POSITION = 132f;

    /// <summary>
    /// Button x offsets. Three buttons sit at -230, 0 and +230; two buttons sit at -140 and +140.
    /// </summary>
    private const float THREE_BUTTONS_POSITION = 230f;
    private const float TWO_BUTTONS_POSITION = 140f;

    /// <summary>
    /// Sale countdown x positions: -74 when the item also shows a sale-period countdown, -224 when
    /// it has no period. ARROW_DISAPPER_DISTANCE is the threshold Execution compares against to
    /// hide a scroll arrow.
    /// </summary>
    private const float NORMAL_ITEM_SALE_POSITION = -224f;
    private const float LIMIT_ITEM_SALE_POSITION = -74f;
    private const float ARROW_DISAPPER_DISTANCE = -150f;


    //＝＝＝ 使用するストーンidの配列 Index ＝＝＝/
    private enum eUseItemType : int
    {
        /// <summary>
        /// Shared index for the two-element per-currency arrays and for the ID stored on each buy
        /// button. OnBuyButton casts that ID back to choose the currency.
        /// </summary>
        Jewel = 0,  //< ストーン
        Point,      //< ギャラリーポイント
    }
    #endregion

    #region [Delegate 定義]

    /// <summary>
    /// デリゲート定義：正常終了時のコールバック
    /// </summary>
    public delegate void OnBuySucessDelegate();

    /// <summary>
    /// デリゲート定義：失敗時のコールバック
    /// </summary>
    public delegate void OnBuyFailedDelegate();

    #endregion

    #region [メンバー変数 定義]
    aeFlag m_flag;
    long m_handle_id;               //< 描画システムに登録したハンドルID
    GameObject m_object;            //< パネルのトップオブジェクト
    GameObject m_main_object;       //< アニメーションをするオブジェクト

    //＝＝＝ 画像解説 ＝＝＝//
    UILabel m_scroll_text;
    /// <summary>
    /// Collider and scroll view around the description label. When the open animation completes,
    /// the collider is resized to the label's height so the whole text can be dragged.
    /// </summary>
    BoxCollider m_scroll_text_collider;
    UIScrollView m_scroll_text_view;

    aeUIAnimationComponent m_animation;     //< アニメーションコンポーネント

    //＝＝＝ ここから下が解放済みと 未解放で分かれる ＝＝＝//

    AppUITextureComponent m_item_icon;      //< 画像アイコン
    UILabel m_item_name;                    //< アイテム名
    CountDownObject m_limit_date;           //< きせかえの販売期限クラス

    GameObject m_normal_sell_item;          //< 期間が設定されていない商品に表示する購入期間

    //＝＝＝ スクリーンショット ＝＝＝//
    aeUITableViewComponent m_screen_shot_view;  //< 画像解説
    Transform m_screen_shot_view_transform;                  //< スクリーンショットのコンポーネント
    GameObject m_loading_object;                //< ロード中オブジェクト

    UILabel[] m_user_jewels;                  //< プレイヤーが持っているジュエル数
    /// <summary>
    /// In these four arrays, index 0 is the stone variant and index 1 the point variant, following
    /// eUseItemType.
    /// </summary>
    UILabel[] m_use_jewels;                   //< 使うジュエルの数
    UILabel[] m_sale_jewels_before;           //< セール前のジュエルの数
    UILabel[] m_sale_jewels_after;            //< セール後のジュエルの数
    CountDownObject m_sale_count_down;        //< セール期限

    aeUIButtonComponent m_buy_button;           //< 購入ボタン
    aeUIButtonComponent m_buy_point_button;     //< 購入ボタン(ギャラリーポイント用)
    aeUIButtonComponent m_cancel_button;        //< キャンセルボタン

    AppGCVMasterItem m_item;                    //< アイテムのマスターデータ    

    eStatus m_status;                           //< 内部挙動のステータス

    AppPopUpWindow m_confirmation_buy_window;   //< 購入確認ウインドウ

    /// <summary>
    /// Currency chosen by the last buy button press. Both the confirmation text and the unlock
    /// request read it, so OnBuyButton sets it before either can run.
    /// </summary>
    AppItemCategory.eItemCategoryID m_use_category_id;

    /// <summary>
    /// CreateNormalDisplay fills this with the sale price while a sale is running and the list
    /// price otherwise. It is zero for a currency the item is not sold for.
    /// </summary>
    int[] m_local_param;                        //< [0] 使うジュエルの数 [1] 使うポイントの数


    OnBuySucessDelegate m_on_sucess;            //< 正常終了時のイベント
    OnBuyFailedDelegate m_on_failed;            //< 失敗時のイベント

    /// <summary>
    /// OnScreenShotTextureLoaded adds entries keyed by asset bundle name; CreateScreenShot looks
    /// them up by screenshot ID. On a hit, the download is skipped.
    /// </summary>
    Dictionary<string, Texture[]> m_screen_shot_cache;      //<アイテム別スクリーンショットキャッシュ

    /// <summary>
    /// The textures the table view shows. This is null while a download is pending.
    /// </summary>
    Texture[] m_screen_shots;

    /// <summary>
    /// Computed once in Initialize for the normal card size and applied to every screenshot cell.
    /// </summary>
    Rect m_screen_shot_uv;

    /// <summary>
    /// Four price rows indexed by ePriceContents: a plain and a sale variant for stones, and the
    /// same for points.
    /// </summary>
    GameObject[] m_price_contents;

    GameObject m_unlocked_object;                   //< 購入済フラグ

    GameObject m_list_object;                       //< オブジェクトのプレファブ保管場所

    /// <summary>
    /// Queue of expiry notices. The first is created in its shown form; later ones wait until the
    /// one in front is dismissed.
    /// </summary>
    List<AppPopUpWindow> m_time_limited_windws;     //< 購入商品の期間がない事を伝えるウインドウ

    /// <summary>
    /// Only the y and z of this default are reused; SetSaleTimeLimit replaces x according to the
    /// layout.
    /// </summary>
    Vector3 m_sale_default_position;                //< セールのデフォルトポジション

    /// <summary>
    /// Captured before any layout moves the stone row, so both price layouts keep the prefab's x
    /// coordinate.
    /// </summary>
    Vector3 m_jewel_position;                       //< ジュエルのポジションを記録しておく変数

    /// <summary>
    /// Offset used by Execution's arrow test. It equals half the screenshot strip width minus half
    /// the screen width and is set when the screenshots are ready.
    /// </summary>
    float m_center_line;
    GameObject m_right_arrow;
    GameObject m_left_arrow;
    #endregion

    #region [コンストラクター デストラクター]
    /// <summary>
    /// コンストラクター
    /// </summary>
    /// <param name="on_sucess"></param>
    /// <param name="on_failed"></param>
    public AppDressPurchasePopup( OnBuySucessDelegate on_sucess , OnBuyFailedDelegate on_failed )
    {
        
        // Registering with the task manager is what drives Execution. Both delegates are stored
        // before Initialize builds the window.
        aeObjectTaskManager.GetInstance().RegistTask( this , 100 );

        m_on_sucess = on_sucess;
        m_on_failed = on_failed;

        Initialize();
    }
    #endregion

    #region [メンバー関数 定義]

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {        
        base.Initialize();

        m_flag = new aeFlag();
        
        m_status = eStatus.None;

        //描画システムにレイヤー登録
        m_handle_id = aeLayerManager.Regist( "__aeUIRootSecond" , "__aeCamera2D" , "__aeUIPanel" );
        // The popup gets its own UI root, 2D camera and panel. This handle is used later to switch
        // other UI cameras off while the popup is open and back on when it closes.
        aeLayerManager.SetRootPosition( m_handle_id, AppLayerSetting.UIROOT_SECOND_POSITION);
        aeLayerManager.SetCameraDepth( m_handle_id , 70f );

        m_screen_shot_cache = new Dictionary<string, Texture[]>();

        // Two slots, indexed by eUseItemType: the stone price and the point price.
        m_local_param = new int[2];

        m_screen_shot_uv = AppCardAssetManager.CalcImageUVRect( AppCardAssetManager.eCardSize.Normal );

        m_time_limited_windws = new List<AppPopUpWindow>();

        //ウィンドウ作成
        CreateWindow();
    }
    
    //ウィンドウ作成
    private void CreateWindow()
    {
        //アッセットバンドルから取ってくるための変数
        m_object = aeResource.Load< GameObject >( PREFAB_PATH , true );
        // Unlike the main prefab, the list prefab is loaded only as a template and is never placed
        // in the scene itself.
        m_list_object = aeResource.Load<GameObject>(LIST_PATH);
        
        // Main is the child the animation works on. Show's callback sets its scale to one, and
        // HiddenWindow's callback sets it to zero.
        m_main_object = aeGameObject.GetObjectChild( m_object , "Main" );
        
        aeLayerManager.SetGameObjectToPanel( m_handle_id, m_object);
        
        Transform t = m_object.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;

        //コンポーネントを取得して値の設定
        AppItemTableComponent preset = aeGameObject.GetComponent<AppItemTableComponent>( m_object );

        #region [画像解説の設定]

        // The scroll view is the label's parent. Both CreateScrollText and Show's animation
        // callback reset that parent's position so the text starts at the top.
        m_scroll_text = aeGameObject.GetComponent<UILabel>(preset.GetObjectFromKey(eObjectID.ScrollText.ToString()));
        m_scroll_text_collider = aeGameObject.GetComponent<BoxCollider>(m_scroll_text.gameObject);
        m_scroll_text_view = aeGameObject.GetComponent<UIScrollView>(m_scroll_text.transform.parent.gameObject);

        #endregion

        //アニメーション切り替え
        m_animation =aeGameObject.GetComponent<aeUIAnimationComponent>( preset.GetObjectFromKey( eObjectID.Animation.ToString() ) );   


        m_item_icon = aeGameObject.GetComponent<AppUITextureComponent>(preset.GetObjectFromKey(eObjectID.ItemIcon.ToString()));
        m_item_name = aeGameObject.GetComponent<UILabel>(preset.GetObjectFromKey(eObjectID.ItemName.ToString()));
        m_limit_date = new CountDownObject(preset.GetObjectFromKey(eObjectID.ItemLimit.ToString()));

        m_normal_sell_item = preset.GetObjectFromKey(eObjectID.ItemNormal.ToString());

        m_screen_shot_view = aeGameObject.GetComponent<aeUITableViewComponent>(preset.GetObjectFromKey(eObjectID.Screenshot.ToString()));
        m_screen_shot_view_transform = m_screen_shot_view.transform;

        m_unlocked_object = preset.GetObjectFromKey(eObjectID.Unlocked.ToString());


        #region [ジュエルに関わる変数]

        // The balance labels sit under a nested table keyed by the eUseItemType names. The layouts
        // show, hide and move the labels' parents, not the labels themselves.
        m_user_jewels = new UILabel[2];
        AppItemTableComponent buy_user_jewels = aeGameObject.GetComponent<AppItemTableComponent>(preset.GetObjectFromKey(eObjectID.UserJewel.ToString()));
        m_user_jewels[(int)eUseItemType.Jewel] = aeGameObject.GetComponent<UILabel>(buy_user_jewels.GetObjectFromKey(eUseItemType.Jewel.ToString()));
        m_user_jewels[(int)eUseItemType.Point] = aeGameObject.GetComponent<UILabel>(buy_user_jewels.GetObjectFromKey(eUseItemType.Point.ToString()));

        // The arrows are children of one parent. Execution toggles them separately from the
        // screenshot strip's scroll position.
        GameObject arrow_parent_obj = preset.GetObjectFromKey(eObjectID.Arrow.ToString());
        m_right_arrow = aeGameObject.GetObjectChild(arrow_parent_obj, "Right");
        m_left_arrow = aeGameObject.GetObjectChild(arrow_parent_obj, "Left");

        ///////////////////
        m_price_contents = new GameObject[4];
        
        // The price area is its own AppItemTableComponent, holding the four price rows plus the
        // sale countdown under the Limit key.
        AppItemTableComponent price = aeGameObject.GetComponent<AppItemTableComponent>(preset.GetObjectFromKey(eObjectID.Price.ToString()));

        m_price_contents[(int)ePriceContents.Jewel] =     price.GetObjectFromKey(ePriceContents.Jewel.ToString());
        m_price_contents[(int)ePriceContents.JewelSale] = price.GetObjectFromKey(ePriceContents.JewelSale.ToString());

        m_price_contents[(int)ePriceContents.Point]       = price.GetObjectFromKey(ePriceContents.Point.ToString());
        m_price_contents[(int)ePriceContents.PointSale] = price.GetObjectFromKey(ePriceContents.PointSale.ToString());

        // Read before any layout moves the row, so every later layout keeps this x coordinate.
        m_jewel_position = m_price_contents[(int)ePriceContents.Jewel].transform.localPosition;

        m_use_jewels = new UILabel[2];
        m_sale_jewels_before = new UILabel[2];
        m_sale_jewels_after = new UILabel[2];

        // Plain price labels: index 0 is the Price child of the Jewel row and index 1 the Price
        // child of the Point row.
        m_use_jewels[0] = aeGameObject.GetComponent<UILabel>(aeGameObject.GetComponent<AppItemTableComponent>(m_price_contents[(int)ePriceContents.Jewel]).GetObjectFromKey("Price"));
        m_use_jewels[1] = aeGameObject.GetComponent<UILabel>(aeGameObject.GetComponent<AppItemTableComponent>(m_price_contents[(int)ePriceContents.Point]).GetObjectFromKey("Price"));

        AppItemTableComponent jewel_sale = aeGameObject.GetComponent<AppItemTableComponent>(m_price_contents[(int)ePriceContents.JewelSale]);
        AppItemTableComponent point_sale = aeGameObject.GetComponent<AppItemTableComponent>(m_price_contents[(int)ePriceContents.PointSale]);

        // Each sale row carries two labels: Price shows the list price and SalePrice the
        // discounted one.
        m_sale_jewels_before[0] = aeGameObject.GetComponent<UILabel>(jewel_sale.GetObjectFromKey("Price"));
        m_sale_jewels_before[1] = aeGameObject.GetComponent<UILabel>(point_sale.GetObjectFromKey("Price"));
        m_sale_jewels_after[0] = aeGameObject.GetComponent<UILabel>(jewel_sale.GetObjectFromKey("SalePrice"));
        m_sale_jewels_after[1] = aeGameObject.GetComponent<UILabel>(point_sale.GetObjectFromKey("SalePrice"));

        GameObject count_down_objeect = price.GetObjectFromKey( ePriceContents.Limit.ToString() );
        // The countdown's prefab position is kept so that SetSaleTimeLimit can move it
        // horizontally and keep its y and z.
        m_sale_default_position = count_down_objeect.transform.localPosition;
        m_sale_count_down = new CountDownObject(count_down_objeect);

        #endregion

        GameObject button = preset.GetObjectFromKey(eObjectID.Button.ToString());
        AppItemTableComponent buttons = aeGameObject.GetComponent<AppItemTableComponent>(button);


        // Each button component sits on the first child of its slot, and the layouts move and
        // toggle the slot (the component's parent). button1 cancels, button2 buys with stones and
        // button3 buys with points.
        m_cancel_button = aeGameObject.GetComponent<aeUIButtonComponent>(buttons.GetObjectFromKey("button1").transform.GetChild(0).gameObject);
        m_cancel_button.RegistrButtonActionEvent(OnCancelButton);
        
        m_buy_button =aeGameObject.GetComponent<aeUIButtonComponent>( buttons.GetObjectFromKey("button2").transform.GetChild(0).gameObject );
        m_buy_button.RegistrButtonActionEvent(OnBuyButton);
        // Both buy buttons share OnBuyButton, which reads this ID to tell them apart.
        m_buy_button.SetID((int)eUseItemType.Jewel);

        m_buy_point_button = aeGameObject.GetComponent<aeUIButtonComponent>(buttons.GetObjectFromKey("button3").transform.GetChild(0).gameObject);
        m_buy_point_button.RegistrButtonActionEvent(OnBuyButton);
        m_buy_point_button.SetID((int)eUseItemType.Point);

        // The progress indicator is placed under the popup's parent rather than inside it.
        // CreateScreenShot shows it, and ScreenShotCreateWait, CreateEndedDisplay and HiddenWindow
        // hide it.
        m_loading_object = aeResource.Load<GameObject>(PROGRESS_PATH, true);

        Transform prog = m_loading_object.transform;
        prog.parent = m_object.transform.parent;
        prog.localPosition = Vector3.zero;
        prog.localScale = Vector3.one;
        m_loading_object.SetActive(false);

        m_object.SetActive(false);
    }
        
    /// <summary>
    /// 実行
    /// </summary>
    public override void Execution()
    {
        base.Execution();

        // The load sequence that Show(item) starts advances here once per frame until the status
        // returns to None.
        switch( m_status )
        {
        case eStatus.None:
            break;

        case eStatus.LoadWait:
            LoadWait();
            break;
        case eStatus.ScreenShotCreateWait:
            ScreenShotCreateWait();
            break;

        default:
            break;
        }

        // The countdown and arrow checks run only while ShowActive is on, from the end of the open
        // animation to the end of the close animation. Countdowns refresh when Time.frameCount is
        // a multiple of Application.targetFrameRate; with a target of 60, that is frames 60, 120
        // and 180, roughly once a second.
        if( m_flag.IsOn( (int)eFlag.ShowActive ) )
        {
            //フレーム数毎に期限を確認 FPS
            if( Time.frameCount % Application.targetFrameRate == 0 )
            {
                DateTime now = AppMasterConfig.GetServerTime();

                if( m_flag.IsOn( (int)eFlag.SaleTimeLimitActive ) )
                {                
                    if( m_sale_count_down.Update( now ) == false )
                    {
                        // The flag is cleared before the notice is queued so the same expiry
                        // cannot queue another notice at the next check. Dismissing the notice
                        // calls CreateDisplay, which rebuilds the prices without the finished
                        // sale.
                        m_flag.Off( (int)eFlag.SaleTimeLimitActive );

                        ShowTimeLimitedWindow(SALE_ENDED_TITLE, SALE_ENDED_MAIN_TEXT ,CreateDisplay);
                    }
                }

                if( m_flag.IsOn( (int)eFlag.BuyTimeLimitActive ) )
                {
                    if( m_limit_date.Update( now ) == false )
                    {
                        // The same pattern applies to the sale period. When the rebuild runs,
                        // CreateDisplay sees an end date earlier than now and takes the ended
                        // path, which closes the popup.
                        m_flag.Off( (int)eFlag.BuyTimeLimitActive );

                        ShowTimeLimitedWindow(BUY_ENDED_TITLE, BUY_ENDED_MAIN_TEXT ,CreateDisplay);
                    }
                }
            }

            // Arrows are recomputed only when the strip has moved and the table view is enabled.
            // hasChanged is reset so that later frames react only to new movement.
            if( m_screen_shot_view_transform.hasChanged && m_screen_shot_view.enabled )
            {
                m_screen_shot_view_transform.hasChanged = false;

                float screen_shot_x = m_screen_shot_view_transform.localPosition.x;

                // With center line c and strip offset x, the left arrow shows while c - x > -150
                // and the right arrow while c + x > -150. For example, c = 100 and x = 300 give
                // left -200 (hidden) and right 400 (shown).
                float left  = m_center_line - screen_shot_x;
                float right = m_center_line + screen_shot_x;

                m_left_arrow.SetActive( left > ARROW_DISAPPER_DISTANCE );
                m_right_arrow.SetActive( right > ARROW_DISAPPER_DISTANCE );


            }
        }
    }

    /// <summary>
    /// スクリーンショット読み込み待ち
    /// </summary>
    private void LoadWait()
    {
        // The window opens only after the icon callback has fired. Screenshots may still be
        // loading, which the next phase waits for.
        if( m_flag.IsOn( (int)eFlag.IconLoaded ) )
        {
            Show();
            m_status = eStatus.ScreenShotCreateWait;
        }
    }

    /// <summary>
    /// スクリーンショット生成待ち
    /// </summary>
    private void ScreenShotCreateWait()
    {
        // Building the table view reads m_screen_shots, so it waits until the screenshots have
        // arrived and the open animation has finished.
        if( m_flag.IsOn( (int)eFlag.ScreenShotLoaded ) &&
            m_flag.IsOn( (int)eFlag.ShowEnded )
        )
        {
            m_status = eStatus.None;

            m_loading_object.SetActive( false );
            // This object is passed to the table view as its aeTableViewDataInterface, and its
            // GetTableItem methods supply the cell count, sizes and objects.
            m_screen_shot_view.Initialize( this );

            // The strip is one image width per screenshot plus a 10-unit gap between neighbours.
            // For example, 3 images of width 200 give 200*3 + 10*2 = 620; on a 640-wide screen the
            // center line is 310 - 320 = -10.
            float data_count = (AppCardAssetManager.NORMAL_IMAGE_SIZE.x * m_screen_shots.Length + 10f * (m_screen_shots.Length - 1) );

            m_center_line = data_count / 2f - aeViewPort.GetScreenWidth() / 2f;

        }
    }

    
    /// <summary>
    /// 表示
    /// </summary>
    private void Show()
    {
        // ShowEnded is cleared so that ScreenShotCreateWait waits for this animation to finish.
        m_flag.Off( (int)eFlag.ShowEnded );


        // Other UI cameras are switched off while the popup is up; HiddenWindow's callback
        // switches them back on.
        aeLayerManager.SetOtherUICameraActive( m_handle_id, false);

        // The buttons cannot be pressed during the animation; the completion callback re-enables
        // them.
        m_buy_button.collider.enabled = false;
        m_cancel_button.collider.enabled = false;
        m_buy_point_button.collider.enabled = false;

        m_animation.SetActiveAnimation( true, delegate(aeUIAnimationComponent anim)
        {
            m_main_object.transform.localScale = Vector3.one;
            m_buy_button.collider.enabled = true;
            m_buy_point_button.collider.enabled = true;
            m_cancel_button.collider.enabled = true;

            // The description scroll is reset, and its collider is stretched to the label height,
            // hanging down from the top. A 300-high label gives size.y 300 and center.y -150.
            m_scroll_text_view.ResetPosition();
            m_scroll_text_view.transform.localPosition = Vector3.zero;
            Vector3 scroll_size = m_scroll_text_collider.size;
            Vector3 center = m_scroll_text_collider.center;

            scroll_size.y = m_scroll_text.height;
            center.y = -scroll_size.y / 2f;

            m_scroll_text_collider.size = scroll_size;
            m_scroll_text_collider.center = center;


            // ShowEnded releases ScreenShotCreateWait, and ShowActive starts the countdown and
            // arrow checks in Execution.
            m_flag.On( (int)eFlag.ShowEnded );

            m_flag.On((int)eFlag.ShowActive);

        });
    }
    
    /// <summary>
    /// Opens the popup for an item and can be called again on the same instance for another item,
    /// reusing the screenshot cache. The icon and screenshots load asynchronously, while the texts
    /// and prices are filled at once. Setting LoadWait lets Execution open the window when the icon
    /// arrives.
    /// </summary>
    public void Show(AppGCVMasterItem item)
    {
        m_item = item;


        // Cleared before the icon is requested, because LoadWait opens the window as soon as this
        // bit is on.
        m_flag.Off((int)eFlag.IconLoaded);

        AppGCVIcon.GetInstance().GetIcon(m_item.GetIconID(), OnIconTextureLoaded);
        CreateScreenShot();

        m_user_jewels[(int)eUseItemType.Jewel].text = AppNumber.NumToCommaString(AppUser.GetUser().GetAllStone());
        m_user_jewels[(int)eUseItemType.Point].text = "XXX,XXX";


        m_status = eStatus.LoadWait;
        CreateScrollText();

        // All four price rows start hidden, and CreateNormalDisplay shows only the ones the item's
        // sell conditions call for.
        for( int i = 0 ; i < m_price_contents.Length; i++ )
        {
            m_price_contents[i].SetActive(false);
        }

        CreateDisplay();

    }

    /// <summary>
    /// 購入ボタンとか値段とか表示するいつもの処理
    /// </summary>
    private void CreateDisplay()
    {

        // The sale countdown is reset on every rebuild, and SetSaleTimeLimit turns it back on only
        // if a running sale is still found. This is how a finished sale disappears after its
        // notice is dismissed.
        m_sale_count_down.SetActive(false);
        m_flag.Off((int)eFlag.SaleTimeLimitActive);

        DateTime end_date = m_item.GetEndDate();
        DateTime start_date = m_item.GetStartDate();
        DateTime cur_time = AppMasterConfig.GetServerTime();

        //期間がない商品
        if( AppGCVConst.UNLIMITED_DATE == end_date && AppGCVConst.UNLIMITED_DATE_START == start_date)
        {
            // When both dates equal the unlimited markers, the item has no sale period: the
            // countdown is hidden and the fixed-period label is shown. Any other pair of dates
            // gets a live countdown to end_date.
            m_limit_date.SetActive( false );
            m_normal_sell_item.SetActive( true );

            m_flag.Off( (int)eFlag.BuyTimeLimitActive );
        }
        else
        {
            m_limit_date.SetActive( true );
            m_limit_date.TIME_LIMIT = end_date;
            m_limit_date.Update( cur_time );

            // This must be set before CreateNormalDisplay runs, because SetSaleTimeLimit reads it
            // to position the sale countdown.
            m_flag.On( (int)eFlag.BuyTimeLimitActive );

            m_normal_sell_item.SetActive( false );


            
        }

        //期間外
        if( end_date < cur_time)
        {
            // The period check comes before the unlock check, so an expired item takes the ended
            // path even if it is already unlocked. Unlocked items show the purchased mark; all
            // others get prices and buttons.
            CreateEndedDisplay();
        }
        else if(m_item.IsUnLock()) //購入済みの商品
        {
            CreateUnlockedDisplay();
        }
        else
        {
            CreateNormalDisplay();
        }
            


    }
    
    /// <summary>
    /// 期間外の商品の表示を作る
    /// </summary>
    private void CreateEndedDisplay()
    {
        aeDebug.Warning( "期間外の商品" );

        // When the popup is not open yet, ShowActive is off and nothing is hidden. Setting the
        // status to None below then keeps LoadWait from opening the window when the icon arrives.
        if( m_flag.IsOn( (int)eFlag.ShowActive ))
            HiddenWindow( null );

        if(  m_loading_object.activeSelf )
           m_loading_object.SetActive( false );

        
        m_status = eStatus.None;
    }

    /// <summary>
    /// 購入済みの商品の表示を作る
    /// </summary>
    private void CreateUnlockedDisplay()
    {
        aeDebug.Warning( "購入済みの商品" );

        //購入に関わるアイテムを非表示に
        SetBuyContentsNonActive();

        // The purchased mark replaces all price rows, balances and buy buttons, leaving only a
        // centered cancel button.
        m_unlocked_object.SetActive(true);
    }

    /// <summary>
    /// ノーマル状態の表示を作る
    /// </summary>
    private void CreateNormalDisplay()
    {

        int item_id = m_item.GetItemID();
        
        m_unlocked_object.SetActive( false );

        AppGCV.eUnlockType unlock_type = m_item.GetUnlockType();

        // Only the Purchase unlock type gets prices and buy buttons. Any other type hides them and
        // keeps only a centered cancel button.
        switch( unlock_type )
        {
        case AppGCV.eUnlockType.Purchase:
            ////////// -----------購入できるようにしたい-------------------////// 
            {
                bool is_jewel = false;
                bool is_point = false;
                // Both prices reset to zero so that a currency missing from this item's conditions
                // does not keep an earlier item's price.
                m_local_param[(int)eUseItemType.Jewel] = 0;
                m_local_param[(int)eUseItemType.Point] = 0;

                List<AppGCVMasterSellCondition> sell_conditions = AppGCVMasterData.GetInstance().GetSellDataFromItemID(item_id);

                if (sell_conditions.Count > 0)
                {
                    for (int i = 0; i < sell_conditions.Count; i++)
                    {
                        // The condition ID is also the key for a sale record. With no record, or
                        // outside its sale time, the list price is used.
                        AppGCVMasterSale sale_data = AppGCVMasterData.GetInstance().GetSale(sell_conditions[i].GetConditionID());
                        bool is_sale = sale_data == null ? false : sale_data.IsSaleTime();

                        switch( sell_conditions[i].GetPurchaseType() )
                        {
                        case AppGCV.ePurchaseType.Stone:
                            is_jewel = true;

                            m_price_contents[(int)ePriceContents.Jewel].SetActive(!is_sale);
                            m_price_contents[(int)ePriceContents.JewelSale].SetActive(is_sale);
                            if( is_sale )
                            {
                                // During a sale, the charged amount is the sale price, and both
                                // the list price and the sale price are shown. For example, a list
                                // price of 500 with a sale price of 300 stores 300 in
                                // m_local_param.
                                m_local_param[(int)eUseItemType.Jewel] = sale_data.GetPrice();

                                m_sale_jewels_before[(int)eUseItemType.Jewel].text = AppNumber.NumToCommaString(sell_conditions[i].GetPrice());
                                m_sale_jewels_after[(int)eUseItemType.Jewel].text = AppNumber.NumToCommaString(sale_data.GetPrice());
                                // This can run once for each currency; when both are on sale, the
                                // countdown keeps the later end date.
                                SetSaleTimeLimit( sale_data.GetEndDate() );
                            }
                            else
                            {
                                m_use_jewels[(int)eUseItemType.Jewel].text = AppNumber.NumToCommaString(sell_conditions[i].GetPrice());
                                m_local_param[(int)eUseItemType.Jewel] = sell_conditions[i].GetPrice();
                            }
                            break;


                        case AppGCV.ePurchaseType.GalleryPoint:
                            is_point = true;

                            m_price_contents[(int)ePriceContents.Point].SetActive(!is_sale);
                            m_price_contents[(int)ePriceContents.PointSale].SetActive(is_sale);
                            if( is_sale )
                            {
                                m_local_param[(int)eUseItemType.Point] = sale_data.GetPrice();

                                m_sale_jewels_before[(int)eUseItemType.Point].text = AppNumber.NumToCommaString(sell_conditions[i].GetPrice());
                                m_sale_jewels_after[(int)eUseItemType.Point].text = AppNumber.NumToCommaString(sale_data.GetPrice());
                                SetSaleTimeLimit( sale_data.GetEndDate() );
                            }
                            else
                            {
                                m_use_jewels[(int)eUseItemType.Point].text = AppNumber.NumToCommaString(sell_conditions[i].GetPrice());
                                m_local_param[(int)eUseItemType.Point] = sell_conditions[i].GetPrice();
                            }
                            break;

                        default:
                            break;

                        }
                    }

                    // Refreshes the sale label text once after all conditions are applied. It runs
                    // even when no sale was found, in which case the countdown stays hidden.
                    m_sale_count_down.Update( AppMasterConfig.GetServerTime() );

                }

                // A currency's buy slot and balance label are shown only if at least one condition
                // offered that currency.
                m_buy_button.GetTransform().parent.gameObject.SetActive(is_jewel);
                m_buy_point_button.GetTransform().parent.gameObject.SetActive(is_point);
                m_user_jewels[(int)eUseItemType.Jewel].transform.parent.gameObject.SetActive(is_jewel);
                m_user_jewels[(int)eUseItemType.Point].transform.parent.gameObject.SetActive(is_point);


                if (is_jewel && is_point)
                {
                    // Two-currency layout: stone rows move to y 10 and point rows to y -80, both
                    // at the jewel row's x. The balance labels go to x -132 and 132, and the
                    // buttons are cancel at -230, stones at 0 and points at 230.
                    Vector3 price_pos01 = new Vector3(m_jewel_position.x, ONE_PATTERN_PRICE_POSITION, 0);
                    Vector3 price_pos02 = new Vector3(m_jewel_position.x, TWO_PATTERN_PRICE_POSITION, 0);

                    for (int i = 0; i < m_price_contents.Length; i++)
                    {
                        switch( (ePriceContents)i )
                        {
                        case ePriceContents.Jewel:
                        case ePriceContents.JewelSale:
                            m_price_contents[i].transform.localPosition = price_pos02;
                            break;

                        case ePriceContents.Point:
                        case ePriceContents.PointSale:
                            m_price_contents[i].transform.localPosition = price_pos01;
                            break;

                        default:
                            break;
                        }
                    }

                    m_user_jewels[(int)eUseItemType.Jewel].transform.parent.localPosition = new Vector3(-132f, 0);
                    m_user_jewels[(int)eUseItemType.Point].transform.parent.localPosition = new Vector3(TWO_PATTERN_OWN_POSITION, 0);

                    m_cancel_button.GetTransform().parent.localPosition = new Vector3(-THREE_BUTTONS_POSITION, 0);
                    m_buy_button.GetTransform().parent.localPosition = Vector3.zero;
                    m_buy_point_button.GetTransform().parent.localPosition = new Vector3(THREE_BUTTONS_POSITION, 0);
                }
                else if (is_jewel || is_point)
                {

                    // One-currency layout: every price row, hidden ones included, moves to y -80,
                    // and both balance parents are centered. Cancel sits at -140 and the remaining
                    // buy button at 140.
                    Vector3 price_pos = new Vector3(m_jewel_position.x, ONE_PATTERN_PRICE_POSITION, 0);

                    for (int i = 0; i < m_price_contents.Length; i++)
                    {
                        m_price_contents[i].transform.localPosition = price_pos;
                    }

                    m_user_jewels[(int)eUseItemType.Jewel].transform.parent.localPosition =
                        m_user_jewels[(int)eUseItemType.Point].transform.parent.localPosition = Vector3.zero;

                    aeUIButtonComponent buy_button = is_jewel ? m_buy_button : m_buy_point_button;

                    m_cancel_button.GetTransform().parent.localPosition = new Vector3( -TWO_BUTTONS_POSITION, 0);
                    buy_button.GetTransform().parent.localPosition = new Vector3(TWO_BUTTONS_POSITION, 0);
                }
                else
                {
                    // No sell condition was found, so there is nothing to buy and only a centered
                    // cancel button remains.
                    SetBuyContentsNonActive();

                    m_cancel_button.GetTransform().parent.localPosition = Vector3.zero;
                }

            }

            break;

        default: 
            ////////// -----------現在は未対応で進める-------------------////// 

            SetBuyContentsNonActive();
            break;
        }

    }

    /// <summary>
    /// スクロールテキスト作成
    /// </summary>
    private void CreateScrollText()
    {

        int item_id = m_item.GetItemID();

        string scroll_text = "【入手内容】\n";

        string item_name = string.Empty;

        // A set lists each non-null member on its own line as its type name in brackets followed
        // by its name; a single item lists itself the same way. In both cases the header label
        // gets the item's own bracketed type name and name.
        if( m_item.GetItemType() == AppGCV.eItemType.Set )
        {
            // The set's data ID is parsed with int.Parse to find its members, so a non-numeric ID
            // throws FormatException at this point.
            List<AppGCVMasterItem> list = AppGCVMasterData.GetInstance().GetSellSetList(int.Parse(m_item.GetDataID())); 

            if(list != null)
            {
                for( int i = 0 ; i < list.Count; i++ )
                {
                    if( list[i] != null )
                        scroll_text += "【" + AppGCVConst.GetItemTypeName( list[i].GetItemType() ) + "】" + list[i].GetName() + "\n";
                }
            }

            item_name = "【"  + AppGCVConst.GetItemTypeName( m_item.GetItemType() ) + "】" + m_item.GetName();
        }
        else
        {
            item_name = "【" + AppGCVConst.GetItemTypeName( m_item.GetItemType() ) + "】" + m_item.GetName();
            scroll_text += item_name;
             
        }

        // Resetting the label's parent scrolls the description back to the top for the new item.
        m_scroll_text.transform.parent.localPosition = Vector3.zero;
        m_scroll_text.text = scroll_text;

        m_item_name.text = item_name;
    }
    /// <summary>
    /// スクリーンショット作成
    /// </summary>
    private void CreateScreenShot()
    {
        string file_name = m_item.GetScreenshotID();

        // A cache hit sets ScreenShotLoaded at once. A miss clears the flag and m_screen_shots
        // until OnScreenShotTextureLoaded fills them.
        if( m_screen_shot_cache.ContainsKey( file_name )  )
        {
            m_flag.On((int)eFlag.ScreenShotLoaded);
            m_screen_shots = m_screen_shot_cache[ file_name ];
        }
        else
        {
            m_flag.Off((int)eFlag.ScreenShotLoaded);

            m_screen_shots = null;

            AppAssetBundleManager.StartDownloadAndCache(SCREEN_SHOT_PATH + file_name, false , OnScreenShotTextureLoaded);
        }

        // The progress indicator is shown, and the table view is reset and disabled; while it is
        // disabled, Execution skips the arrow update. ScreenShotCreateWait initializes the view
        // again later.
        m_loading_object.SetActive( true );
        m_screen_shot_view.Reset();

        m_screen_shot_view.enabled = false;

    }

    /// <summary>
    /// 期限を設定
    /// </summary>
    /// <param name="end_date"></param>
    private void SetSaleTimeLimit( DateTime end_date )    
    {
        // The first sale found shows the countdown, and later sales extend it only if they end
        // later. For example, a stone sale ending on day 5 followed by a point sale ending on day
        // 3 keeps day 5.
        if( m_flag.IsOn((int)eFlag.SaleTimeLimitActive) )
        {
            if( end_date > m_sale_count_down.TIME_LIMIT)
            {
                m_sale_count_down.TIME_LIMIT = end_date;
            }
        }
        else
        {
            m_flag.On( (int)eFlag.SaleTimeLimitActive );
            m_sale_count_down.SetActive( true );
            m_sale_count_down.TIME_LIMIT = end_date;
            // The x position depends on whether the sale-period countdown is also visible: -74
            // beside it, or -224 when the item has no period. The y and z come from the prefab.
            m_sale_count_down.SetLocalPosition(new Vector3( m_flag.IsOn( (int)eFlag.BuyTimeLimitActive ) ? LIMIT_ITEM_SALE_POSITION : NORMAL_ITEM_SALE_POSITION , m_sale_default_position.y , m_sale_default_position.z ));
            m_sale_count_down.Update( AppMasterConfig.GetServerTime() );

        }
    }

    /// <summary>
    /// 購入に関わるものを見えなくする
    /// </summary>
    private void SetBuyContentsNonActive()
    {
        // This hides both balances, all price rows and both buy slots, then centers the cancel
        // button, so the popup can still be closed.
        m_user_jewels[(int)eUseItemType.Jewel].transform.parent.gameObject.SetActive(false);
        m_user_jewels[(int)eUseItemType.Point].transform.parent.gameObject.SetActive(false);

        for (int i = 0; i < m_price_contents.Length; i++)
        {
            m_price_contents[i].SetActive(false);
        }

        m_buy_button.GetTransform().parent.gameObject.SetActive(false);
        m_buy_point_button.GetTransform().parent.gameObject.SetActive(false);

        m_cancel_button.GetTransform().parent.localPosition = Vector3.zero;
    }

    /// <summary>
    /// アイコンテクスチャー取得コールバック
    /// </summary>
    /// <param name="icon"></param>
    private void OnIconTextureLoaded(Texture icon)
    {
        // Setting IconLoaded lets LoadWait open the popup on the next Execution.
        m_flag.On( (int)eFlag.IconLoaded );

        m_item_icon.mainTexture = icon;
    }
    
    
    /// <summary>
    /// スクリーンショット取得コールバック
    /// </summary>
    /// <param name="bundle"></param>
    private void OnScreenShotTextureLoaded( AssetBundle bundle )
    {
        m_flag.On( (int)eFlag.ScreenShotLoaded );
        
        // Every Texture asset in the bundle becomes a screenshot, in the order LoadAll returns
        // them.
        UnityEngine.Object[] textures = bundle.LoadAll( typeof(Texture) );

        m_screen_shots = Array.ConvertAll( textures, input => input as Texture );

        // Dictionary.Add throws ArgumentException if the bundle name is already a key.
        m_screen_shot_cache.Add( bundle.name , m_screen_shots );
     }

    /// <summary>
    /// 購入ボタンを押したときのコールバック
    /// </summary>
    private void OnBuyButton( aeUIButtonComponent button )
    {
        // The shared popup-window layer's camera is enabled and the other UI cameras are disabled
        // before the confirmation or shortage handling runs.
        aeLayerManager.SetUICameraActive( AppPopUpWindow.GetHandleID() , true );
        aeLayerManager.SetOtherUICameraActive( AppPopUpWindow.GetHandleID() , false );

        switch(  (eUseItemType)button.GetID() )
        {
        case eUseItemType.Jewel:
            // For stones, the stored price is checked first. If AppStoneLessCheck reports a
            // shortfall, the method returns before any confirmation window is created or updated.
            bool is_stone_less = AppStoneLessCheck.IsStoneLess(
                m_local_param[(int)eUseItemType.Jewel]
                );

            if (is_stone_less)
            {
                return;
            }

            m_use_category_id = AppItemCategory.eItemCategoryID.Stone;
            break;
        case eUseItemType.Point:
            m_use_category_id = AppItemCategory.eItemCategoryID.GalleryItem;
            break;

        default:
            break;
        }

        
        // The confirmation window is built on first use with No (blue) and Yes (red). Later
        // presses reuse it and rebuild only its text before showing it.
        if ( m_confirmation_buy_window == null )
        {
            m_confirmation_buy_window = new AppPopUpWindow();
            m_confirmation_buy_window.SetButtonCount( 2 );
            m_confirmation_buy_window.SetWindowSize(AppPopUpWindow.eWindowSize.S);
            m_confirmation_buy_window.SetButtonCollor(new AppPopUpWindow.eButtonCollor[]
            {   
                    AppPopUpWindow.eButtonCollor.Blue , 
                    AppPopUpWindow.eButtonCollor.Red 
            }
            );
            m_confirmation_buy_window.SetButtonType(new AppPopUpWindow.eButtonType[] 
            {   
                    AppPopUpWindow.eButtonType.No , 
                    AppPopUpWindow.eButtonType.Yes
            }
            );
            m_confirmation_buy_window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] 
                { 
                    OnBuyWindowNo , 
                    OnBuyWindowOk
                }
            );

            CreateConfirmationWindowText();

            m_confirmation_buy_window.Create( true );

        }
        else
        {
            CreateConfirmationWindowText();

            m_confirmation_buy_window.Show();
        }
    }

    /// <summary>
    /// 購入確認ウインドウのテキスト作成
    /// </summary>
    private void CreateConfirmationWindowText()
    {
        m_confirmation_buy_window.SetTitleText( CONFIRMATION_BUY_TITLE );

        string use_count = string.Empty;

        // Any category other than Stone reads the point price. For example, a point price of 1200
        // gives use_count "1200"; no comma formatting is applied here, unlike the price labels.
        switch( m_use_category_id )
        {
        case AppItemCategory.eItemCategoryID.Stone:
            use_count = m_local_param[(int)eUseItemType.Jewel].ToString();
            break;

        default:
            use_count = m_local_param[(int)eUseItemType.Point].ToString();
            break;
        }

        m_confirmation_buy_window.SetMainText( CONFIRMATION_BUY_MAIN_TEXT
            .Replace( "$item$" , m_item.GetName() )
            .Replace( "$use_item$" , AppItemCategory.GetItemCategoryName( m_use_category_id ) )
            .Replace( "$use_count$" , use_count )
            .Replace( "$use_unit$" , AppItemCategory.GetItemCategoryUnitName( m_use_category_id ) )
        );
    }
    
    /// <summary>
    /// メインウインドウのOKボタン
    /// </summary>
    /// <param name="window"></param>
    private void OnBuyWindowOk( AppPopUpWindow window , aeUIButtonComponent button)
    {
        // The request is sent only after the window finishes hiding. The popup passes itself as
        // the response handler, so the reply arrives in OnSuccess or OnError.
        window.Hidden( delegate( AppPopUpWindow hidden)
        {
            AppRequestUnLockGalleryItem request = new AppRequestUnLockGalleryItem( this );
            int use_count = 0;

            // This uses the same currency choice as the confirmation text, so the amount sent
            // matches the amount the player saw.
            switch( m_use_category_id )
            {
            case AppItemCategory.eItemCategoryID.Stone:
                use_count = m_local_param[(int)eUseItemType.Jewel];
                break;

            default:
                use_count = m_local_param[(int)eUseItemType.Point];
                break;
            }

            request.Request(m_item.GetItemID(), use_count, (int)m_use_category_id);
        } );
        
    }

    /// <summary>
    /// メインウインドウのNOボタン
    /// </summary>
    /// <param name="window"></param>
    private void OnBuyWindowNo( AppPopUpWindow window , aeUIButtonComponent button)
    {
        window.Hidden();
    }

    /// <summary>
    /// キャンセルボタンを押したときのコールバック
    /// </summary>
    private void OnCancelButton( aeUIButtonComponent button )
    {
        // Cancel closes the popup without calling either delegate.
        HiddenWindow( null );
    }

    /// <summary>
    /// ウインドウを非表示にする
    /// </summary>
    /// <param name="hiddened_action">非表示後に行う処理</param>
    private void HiddenWindow( Action hiddened_action )
    {
        // Setting the status to None also stops a pending load sequence from reopening the window.
        m_buy_button.collider.enabled = false;
        m_cancel_button.collider.enabled = false;
        m_buy_point_button.collider.enabled = false;

        m_status = eStatus.None;

        // When the close animation ends, Main is scaled to zero, the buttons are re-enabled for
        // the next opening and other UI cameras are restored. The caller's action runs next, and
        // ShowActive is cleared only after it.
        m_animation.SetActiveAnimation( false, delegate(aeUIAnimationComponent anim)
        {
            m_main_object.transform.localScale = Vector3.zero;
            m_buy_button.collider.enabled = true;
            m_buy_point_button.collider.enabled = true;
            m_cancel_button.collider.enabled = true;

            aeLayerManager.SetOtherUICameraActive( m_handle_id, true);

            if (hiddened_action != null)
            {
                hiddened_action();
            }


            m_flag.Off( (int)eFlag.ShowActive );

            if ( m_loading_object != null && m_loading_object.activeSelf )
            {
                m_loading_object.SetActive( false );
            }
        });
    }

    /// <summary>
    /// 期限によって呼ばれるアレ
    /// </summary>
    private void ShowTimeLimitedWindow(string title_text , string main_text , Action hiddened_action)
    {

        // Each expiry gets a new one-button notice, which disposes itself when it is dismissed.
        AppPopUpWindow window = new AppPopUpWindow();
        window.SetButtonCount(1);
        window.SetWindowSize(AppPopUpWindow.eWindowSize.S);
        window.SetButtonCollor(
            new AppPopUpWindow.eButtonCollor[] 
            { 
                AppPopUpWindow.eButtonCollor.Red
            } 
        );
        window.SetButtonType(
            new AppPopUpWindow.eButtonType[] 
            {   
                AppPopUpWindow.eButtonType.Confirmation
            } 
        );
        window.SetTitleText(title_text);
        window.SetMainText(main_text);
        window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]{
                delegate( AppPopUpWindow show_window , aeUIButtonComponent button )
                {
                    // On dismissal, the notice is removed from the queue and disposed, and the
                    // rebuild action runs. The next queued notice, now at index 0, is then shown.
                    show_window.Hidden( delegate( AppPopUpWindow hidden )
                    {
                        if (m_time_limited_windws.Contains(hidden))
                        {
                            m_time_limited_windws.Remove(hidden);
                        }

                        hidden.Dispose();

                        if (hiddened_action != null)
                        {
                            hiddened_action();
                        }

                        if( m_time_limited_windws.Count > 0 )
                        {
                            m_time_limited_windws[0].Show();
                        }

                    } );
                }
            }
        );

        // Create(true) is used only when no other notice is queued. Otherwise Create() is called,
        // and the dismissal handler shows the notice later.
        if (m_time_limited_windws.Count > 0)
        {
            window.Create();
        }
        else
        {
            window.Create( true );
        }

        m_time_limited_windws.Add( window );
    }

    /// <summary>
    /// 正常に終了した時
    /// </summary>
    public void OnSuccess()
    {
        
        // The item is marked unlocked in the local master data right away, so a later Show(item)
        // takes the purchased path.
        AppGCVMasterData.GetInstance().Unlock(m_item.GetItemID());


        AppPopUpWindow window = new AppPopUpWindow();
        window.SetButtonCount( 1 );
        window.SetWindowSize(AppPopUpWindow.eWindowSize.S);
        window.SetButtonCollor(
            new AppPopUpWindow.eButtonCollor[] 
            { 
                AppPopUpWindow.eButtonCollor.Red
            } 
        );
        window.SetButtonType(
            new AppPopUpWindow.eButtonType[] 
            {   
                AppPopUpWindow.eButtonType.Confirmation
            } 
        );
        window.SetTitleText( BUY_SUCESS_TITLE );
        window.SetMainText( BUY_SUCESS_MAIN_TEXT );
        window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]{
                OnBuySucessWindowClose 
            }
        );

        window.Create( true );
    }

    /// <summary>
    /// 購入成功ウインドウを閉じたときのコールバック
    /// </summary>
    /// <param name="window"></param>
    private void OnBuySucessWindowClose( AppPopUpWindow window , aeUIButtonComponent button)
    {
        // The notice hides and is disposed first, then the popup closes, and the success delegate
        // is called only after the popup's close animation finishes.
        window.Hidden( delegate( AppPopUpWindow hidden)
        {
            hidden.Dispose();

            HiddenWindow( delegate()
            {
                //登録終了を通知
                if (m_on_sucess != null)
                {
                    m_on_sucess();
                }
            });

            
        } );
    }

    /// <summary>
    /// エラーが出たときのコールバック
    /// </summary>
    /// <param name="error"></param>
    public void OnError(string error)
    {
        // Any error string closes the popup and reports failure; the message itself is not
        // displayed here.
        HiddenWindow(delegate()
        {
            //失敗を通知
            if ( m_on_failed != null )
            {
                m_on_failed();
            }

        });//購入に失敗した

    }

    /// <summary>
    /// TableViewのアイテムを作る
    /// </summary>
    /// <param name="index"></param>
    /// <param name="table_view"></param>
    /// <returns></returns>
    public GameObject GetTableItemObject( int index , aeUITableViewComponent table_view )
    {
        // Each cell is a fresh copy of the list prefab, sized to the normal image and showing the
        // screenshot at index with the shared UV rect. The index comes from the table view within
        // the count that GetTableItemCount reports.
        GameObject obj = aeGameObject.Copy<GameObject>(m_list_object);
        
        AppUITextureComponent screen_shot = aeGameObject.GetComponent<AppUITextureComponent>(aeGameObject.GetObjectChild(obj, "ScreenShot"));

        screen_shot.width = (int)AppCardAssetManager.NORMAL_IMAGE_SIZE.x;
        screen_shot.height = (int)AppCardAssetManager.NORMAL_IMAGE_SIZE.y;

        screen_shot.uvRect = m_screen_shot_uv;
        screen_shot.mainTexture = m_screen_shots[index];

        return obj;
    }

    /// <summary>
    /// TableViewのアイテムのサイズはここで取る
    /// </summary>
    /// <param name="index"></param>
    /// <param name="table_view"></param>
    /// <returns></returns>
    public Vector2 GetTableItemSize( int index , aeUITableViewComponent table_view )
    {
        // Every cell has the same size, matching the image width used in ScreenShotCreateWait's
        // strip calculation.
        return AppCardAssetManager.NORMAL_IMAGE_SIZE;
    }


    /// <summary>
    /// TableViewの数はここで取る
    /// </summary>
    /// <param name="table_view"></param>
    /// <returns></returns>
    public int GetTableItemCount( aeUITableViewComponent table_view )
    {
        // This is read through the table view only after ScreenShotCreateWait, once m_screen_shots
        // has been set.
        return m_screen_shots.Length;
    }
    
    /// <summary>
    /// リリース
    /// </summary>
    public override void Release()
    {
        // Drops the held references and disposes the sale countdown.
        base.Release();
        
        m_flag = null;
        m_object = null;
        m_main_object = null;

        m_scroll_text = null;
        m_scroll_text_collider = null;

        m_animation = null;
        m_item_icon = null;
        m_item_name = null;
        m_limit_date = null;

        m_screen_shot_view = null;
        
        
        m_loading_object = null;

        m_user_jewels = null;
        m_use_jewels = null;
        m_sale_jewels_before = null;
        m_sale_jewels_after = null;


        if(m_sale_count_down != null)
        {
            m_sale_count_down.Dispose();
            m_sale_count_down = null;
        }

        m_buy_button = null;
        m_buy_point_button = null;
        m_cancel_button = null;

        m_item = null;
        m_confirmation_buy_window = null;
        m_local_param = null;
        m_on_sucess = null;
        m_on_failed = null;

        m_screen_shot_cache = null;
        m_screen_shots = null;

        m_price_contents = null;

        m_unlocked_object = null;

        m_list_object = null;
    }
    #endregion
    #region [挙動を作りやすくするカスタムクラス]

    /// <summary>
    /// Wraps a countdown object whose child named Limit holds the label. TIME_LIMIT is the deadline
    /// that Update measures against, and callers set it before calling Update.
    /// </summary>
    private class CountDownObject : aeBase
    {
        public DateTime TIME_LIMIT;

        private GameObject m_object;
        private UILabel m_time_limit;

        public CountDownObject( GameObject game_object )
        {
            m_object = game_object;
            m_time_limit = aeGameObject.GetComponent<UILabel>(aeGameObject.GetObjectChild(m_object , "Limit" ));
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="today"></param>
        public bool Update( DateTime today)
        {
            TimeSpan				use_time_span;

            // 現在時刻との差をとる
            use_time_span = TIME_LIMIT - today;

            // Shows the largest whole unit that is at least one, truncating toward zero: 2 days 5
            // hours shows 2 days, 3 hours 59 minutes shows 3 hours, and 45 seconds shows 45
            // seconds. With under one second left, or a negative span after the deadline, it shows
            // the ended text and returns false.
            if( (int)use_time_span.TotalDays > 0 )
            {
                m_time_limit.text = "あと" + ((int)use_time_span.TotalDays).ToString() + "日";
                return true;
            }
            else if( (int)use_time_span.TotalHours > 0 )
            {
                m_time_limit.text = "あと" + ((int)use_time_span.TotalHours).ToString() + "時間";
                return true;
            }
            else if ( (int)use_time_span.TotalMinutes > 0 )
            {
                m_time_limit.text = "あと" + ((int)use_time_span.TotalMinutes).ToString() + "分";
                return true;
            }
            else if( (int)use_time_span.TotalSeconds > 0 )
            {
                m_time_limit.text = "あと" + ((int)use_time_span.TotalSeconds).ToString() + "秒";
                return true;
            }

            m_time_limit.text = "終了";
            return false;

        }

        public void SetActive( bool active)
        {
            m_object.SetActive( active );
        }

        public override void Dispose()
        {
            base.Dispose();

            m_object = null;
            m_time_limit = null;
        }

        public void SetLocalPosition( Vector3 position )
        {
           m_object.transform.localPosition = position;
        }

    }
    #endregion
}

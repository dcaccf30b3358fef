/// <summary>
/// Coordinates stone purchases between the game server and the Soomla store. Initialize runs once:
/// it creates the shared buy request, hooks handlers onto the store events through AppPurchaseEvent
/// and starts the SDK. A purchase runs from BuyItem to a server reservation that returns a hash,
/// then to the SDK market purchase with that hash, and finally to the purchase-finished handler,
/// which sends the receipt and signature to the server. m_lock blocks new purchases until the store
/// has initialized and again while a purchase is in progress. If a purchase finishes before
/// m_is_initialized is set, or a restore finds a stored receipt, a popup lets the user resend it.
/// </summary>
public class AppStorePurchase
{
    public const string NOT_SUPPORT_TEXT = "お使いの端末設定では\n" +
                                           "聖石(有料アイテム)の購入に関して、\n" +
                                           "サポート対象外となります。\n\n" +
                                           "端末のアカウント設定の見直しにより\n" +
                                           "改善される場合がございます。";


    /// <summary>
    /// Guards Initialize so that the SDK setup and the event handlers happen only once.
    /// </summary>
    private static bool m_is_call_initialize;
    /// <summary>
    /// Set by CompleteInitialise, by the restore-finished handler, or after a recovered purchase is
    /// confirmed. It decides whether a finished purchase is sent at once or through the recovery
    /// popup.
    /// </summary>
    private static bool m_is_initialized;
    /// <summary>
    /// Starts true, so BuyItem does nothing until the store-initialized handler clears the lock.
    /// </summary>
    private static bool m_lock = true;
    /// <summary>
    /// Set by the first PurchaseRestore call and cleared only in Initialize, which runs once, so
    /// the recovery popup appears at most once per run.
    /// </summary>
    private static bool m_is_restore;

    /// <summary>
    /// One shared buy request serves every purchase, and its success callback is replaced before
    /// each send.
    /// </summary>
    private static AppRequestBuyStone m_buy_request;
    private static AppRequestBuyStone.SuccessCallBack m_buy_success;

    //サポートしているかどうか
    private static bool m_is_support;

    //エラー文コールバック
    private static System.Action m_not_support_event;
    private static System.Action m_cancel_event;

    public static void Initialize(AppStoreAssetBase[] item_list)
    {
        if(m_is_call_initialize) return;

        m_is_initialized = false;
        m_is_restore = false;

        m_buy_request = new AppRequestBuyStone();
        // A failed buy unlocks purchasing so the user can try again.
        m_buy_request.SetErrorCallBack(
            ()=>
            {
                m_lock = false;
                 AddLog("購入失敗");
            }
        );

        AddLog("イベント設定");
        EventSetting();
        AddLog("初期化開始");
        // The handlers are registered before SDK initialization, so the start-up events reach
        // them.
        Soomla.Store.SoomlaStore.Initialize(new AppStoreAssets(item_list));

        m_is_call_initialize = true;
    }

    public static void SetItemList(AppStoreAssetBase[] item_list)
    {
        // Replaces the SDK's asset set with new records without running Initialize again.
        Soomla.Store.StoreInfo.SetStoreAssets(new AppStoreAssets(item_list));
    }

    //========購入処理を始める========
    public static void BuyItem(string product_id)
    {
        // Ignored while locked, for example before initialization or while another purchase is in
        // progress.
        if(m_lock) return;

        AddLog("購入リクエスト開始 : " + product_id);

        AppRequestPurchaseReservation request = new AppRequestPurchaseReservation();
        request.Request(product_id);

        // The SDK purchase starts only after the server answers the reservation, and the returned
        // hash is passed as the purchase payload.
        request.SetSuccessCallBack(
            (string hash)=>
            {
                //サーバからハッシュキーを貰ったのでアプリ側のストア課金をする
                AddLog("購入リクエスト成功");
                Soomla.Store.SoomlaStore.BuyMarketItem(product_id,hash);
            }
        );

        // The lock is released later by the cancel, refund or buy-failure handler, by the buy
        // success callback, or when the error popup is dismissed.
        m_lock = true;
    }

    public static bool IsInitialized()
    {
        return m_is_initialized;
    }

    public static bool IsSupport()
    {
        return m_is_support;
    }

    /// <summary>
    /// Marks that finished purchases can be sent directly instead of through the recovery popup.
    /// </summary>
    public static void CompleteInitialise()
    {
        m_is_initialized = true;
    }

    //===================
    //コールバック設定関数
    //===================
    public static void SetSuccessCallbak(AppRequestBuyStone.SuccessCallBack success)
    {
        m_buy_success = success;
    }

    public static void SetNotSupportEvent(System.Action action)
    {
        m_not_support_event = action;
    }

    public static void SetCancelEvent(System.Action action)
    {
        m_cancel_event = action;
    }

    public static void AddLog(string log)
    {
        aeDebug.Log(log);
    }

    //イベント設定
    private static void EventSetting()
    {
        //初期化完了
        AppPurchaseEvent.RegistInitializedEvent(
            ()=>
            {
                // Initialization finishing is the first point at which BuyItem is allowed to run.
                m_lock = false;
                AddLog("初期化完了");

            }
        );

        //エラー
        AppPurchaseEvent.RegistPurchaseErrorEvent(
            (string error)=>
            {
                AddLog("エラー : " + error);

                // The error popup's only button hides it, and purchasing is unlocked only once
                // hiding finishes, so the lock holds until the user dismisses the popup.
                AppPopUpWindow popup = new AppPopUpWindow();
                popup.SetWindowSize(AppPopUpWindow.eWindowSize.S);
                popup.SetButtonCount(1);
                popup.SetButtonCollor(
                    new AppPopUpWindow.eButtonCollor[]{
                            AppPopUpWindow.eButtonCollor.Red
                    }
                );

                popup.SetButtonType(
                    new AppPopUpWindow.eButtonType[]{
                        AppPopUpWindow.eButtonType.Confirmation
                    }
                );

                popup.SetButtonDelegate(
                    new AppPopUpWindow.OnButtonDownDelegate[]{
                        (AppPopUpWindow window ,aeUIButtonComponent button)=>
                        {
                            popup.Hidden(
                                (AppPopUpWindow w)=>
                                {
                                    m_lock = false;
                                }
                            );
                        }
                    }
                );

                popup.SetTitleText("聖石購入");
                popup.SetMainText("ご購入の処理中にエラーが発生しました。");
                popup.Create(true);
            }
        );

        //サポート外
        AppPurchaseEvent.RegistNotSupportedEvent(
            ()=>
            {
                AddLog("サポートされていません");
                // m_is_support stays false until the supported event arrives. The caller's
                // not-supported hook also runs here.
                m_is_support = false;

                if(m_not_support_event != null)
                {
                    m_not_support_event();
                }
            }
        );

        //サポートされています
        AppPurchaseEvent.RegistSupportedEvent(
          ()=>
          {
            AddLog("サポートされています");
            m_is_support = true;

          }

        );

        //課金開始
        AppPurchaseEvent.RegistMarketPurchaseStartedEvent(
            (Soomla.Store.PurchasableVirtualItem item)=>
            {
                AddLog("ストア課金開始 : " + item.Name);
            }
        );

        //課金キャンセル
        AppPurchaseEvent.RegistMarketPurchaseCancelledEvent(
            (Soomla.Store.PurchasableVirtualItem item)=>
            {
                // A cancel releases the lock and notifies the caller's cancel hook.
                m_lock = false;
                AddLog("ストア課金キャンセル : " + item.Name);
                if(m_cancel_event!=null)
                {
                    m_cancel_event();
                }
            }
        );

        //返金
        AppPurchaseEvent.RegistMarketRefundEvent(
            (Soomla.Store.PurchasableVirtualItem item)=>
            {
                m_lock = false;
                AddLog("返金 : " + item.Name);

            }
        );

        //課金成功
        AppPurchaseEvent.RegistMarketPurchaseFinishedEvent(
            (Soomla.Store.PurchasableVirtualItem item, string payload, System.Collections.Generic.Dictionary<string,string> dic)=>
            {
                //課金成功
                AddLog("ストア課金成功 : " + item.Name);
                // The payload and dictionary are only logged. The data sent to the server comes
                // from AppAndroidPurchaseData.
                AddLog("payload : " + payload);

                foreach(System.Collections.Generic.KeyValuePair<string, string> data in dic)
                {
                    AddLog("key : " + data.Key);
                }

                //データ取得のタイミング(アプリを再起動したときに残っている場合があるのでマネージャから受け取る形にしています)
                string lreceipt = string.Empty;
                string lsignature = string.Empty;

                lreceipt = AppAndroidPurchaseData.GetReceipt();
                lsignature = AppAndroidPurchaseData.GetSignature();

                if(m_is_initialized)
                {
                    AddLog("購入開始");
                    m_buy_request.Request(lreceipt , lsignature);
                    // This success callback releases the lock and calls the caller's success hook.
                    // The recovery path in PurchaseRestore leaves m_lock unchanged.
                    m_buy_request.SetSuccessCallBack(
                        ()=>
                        {
                            m_lock = false;
                            AddLog("購入成功");
                            if(m_buy_success != null)
                            {
                                m_buy_success();
                            }
                        }
                    );
                }
                else
                {
                    //購入復旧を促すウィンドウを出す
                    PurchaseRestore(lreceipt, lsignature);
                }
            }
        );

        //復旧開始
        AppPurchaseEvent.RegistRestoreStartedEvent(
            ()=>
            {
                AddLog("復旧開始");
            }
        );

        //復旧完了
        AppPurchaseEvent.RegistRestoreFinishedEvent(
            (bool success)=>
            {
                // finish starts true, so a failed restore, or one with no stored receipt, still
                // marks initialization as done.
                bool finish = true;

                if(success)
                {
                    AddLog("復旧成功");
                    // Recovery is skipped while a buy request is in progress.
                    if(!m_buy_request.IsConnect())
                    {
                        string receipt = AppAndroidPurchaseData.GetReceipt();
                        string signature = AppAndroidPurchaseData.GetSignature();
                        // A non-empty stored receipt goes to the recovery popup, and
                        // m_is_initialized stays false until that purchase is confirmed.
                        if(receipt != string.Empty)
                        {
                            finish = false;
                            PurchaseRestore(receipt, signature);
                        }
                    }
                }
                else
                {
                    AddLog("復旧失敗");
                }

                m_is_initialized = finish;

            }
        );

        //アイテム価格変更
        AppPurchaseEvent.RegistMarketItemRefreshFinishedEvent(
            (System.Collections.Generic.List<Soomla.Store.MarketItem> item)=>
            {

            }
        );



    }

    //購入処理を復旧完了してからコールバックする
    //再度購入リクエストかける
    //成功したらポップアップ出してから購入成功する
    private static void PurchaseRestore(string receipt, string signature)
    {
        // Only the first call shows the popup; every later call returns here.
        if(m_is_restore) return;
        m_is_restore = true;

        AddLog("購入復旧");

        AppPopUpWindow popup = new AppPopUpWindow();
        popup.SetButtonCount(1);
        popup.SetButtonCollor(
            new AppPopUpWindow.eButtonCollor[]{
                    AppPopUpWindow.eButtonCollor.Red
            }
        );

        popup.SetButtonType(
            new AppPopUpWindow.eButtonType[]{
                AppPopUpWindow.eButtonType.Confirmation
            }
        );

        popup.SetButtonDelegate(
            new AppPopUpWindow.OnButtonDownDelegate[]{
                (AppPopUpWindow window ,aeUIButtonComponent button)=>
                {
                    // The first button press hides the popup and resends the receipt. On server
                    // success the same popup is reused, with a completion message and a new button
                    // handler.
                    popup.Hidden();
                    AddLog("購入開始");
                    m_buy_request.Request(receipt , signature);
                    m_buy_request.SetSuccessCallBack(
                        ()=>
                        {
                            AddLog("購入成功");
                            popup.SetMainText("購入完了しました。");
                            popup.SetButtonDelegate(
                                new AppPopUpWindow.OnButtonDownDelegate[]{
                                    (AppPopUpWindow window_2 ,aeUIButtonComponent button_2)=>
                                    {
                                        popup.Hidden();
                                        // Store initialization is treated as done only after the
                                        // user closes the completion message.
                                        m_is_initialized = true;
                                        //購入成功
                                    }
                                }
                            );
                            popup.Show();
                        }
                    );

                }
            }
        );

        popup.SetTitleText("聖石購入");
        popup.SetMainText("購入途中の聖石があります。");
        popup.SetWindowSize(AppPopUpWindow.eWindowSize.S);
        popup.Create (true);
    }
}

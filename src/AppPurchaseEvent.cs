//================================================================================
//==========================登録解除は同じ相手じゃ無いとできない=====================
//======================================================================================

public class AppPurchaseEvent
{
    //========マーケットアイテム更新開始========
    private static Soomla.Store.StoreEvents.Action m_market_items_refresh_started_event;
    /// <summary>
    /// Keeps at most one handler per SDK event. A non-null action replaces whatever this class
    /// attached earlier. A null action is ignored, so passing null cannot clear the slot; use the
    /// Delete method for that.
    /// </summary>
    public static void RegistMarketItemRefreshStartedEvent(Soomla.Store.StoreEvents.Action action)
    {
        if(action == null) return;
        // The stored delegate is detached first so that repeated calls replace the handler instead
        // of stacking extra ones. On the first call the field is null, and removing null from a C#
        // event does nothing.
        Soomla.Store.StoreEvents.OnMarketItemsRefreshStarted -= m_market_items_refresh_started_event;
        m_market_items_refresh_started_event = action;
        // The delegate subscribed here is the same instance kept in the field, because event
        // removal matches by delegate equality and the Delete method relies on that.
        Soomla.Store.StoreEvents.OnMarketItemsRefreshStarted += m_market_items_refresh_started_event;
    }

    /// <summary>
    /// Detaches only the handler this class attached. Handlers added to the same SDK event
    /// elsewhere stay attached. A second call after clearing stops at the null check.
    /// </summary>
    public static void DeleteMarketItemRefreshStartedEvent()
    {
        if(m_market_items_refresh_started_event == null) return;
        Soomla.Store.StoreEvents.OnMarketItemsRefreshStarted -= m_market_items_refresh_started_event;
        // Clearing the field makes a repeated Delete a no-op and lets the next registration start
        // from an empty slot.
        m_market_items_refresh_started_event = null;
    }

    //========マーケットアイテム更新完了========
    private static System.Action<System.Collections.Generic.List<Soomla.Store.MarketItem>> m_market_items_refresh_finished_event;
    /// <summary>
    /// Same replace-then-subscribe pattern, for the event whose handler receives the list of market
    /// items once a refresh ends.
    /// </summary>
    public static void RegistMarketItemRefreshFinishedEvent(System.Action<System.Collections.Generic.List<Soomla.Store.MarketItem>> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished -= m_market_items_refresh_finished_event;
        m_market_items_refresh_finished_event = action;
        Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished += m_market_items_refresh_finished_event;
    }

    /// <summary>
    /// Removes only the refresh-finished handler stored above.
    /// </summary>
    public static void DeleteMarketItemRefreshFinishedEvent()
    {
        if(m_market_items_refresh_finished_event == null) return;
        Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished -= m_market_items_refresh_finished_event;
        m_market_items_refresh_finished_event = null;
    }

    //========ビリングサポート========
    private static Soomla.Store.StoreEvents.Action m_billing_supported_event;
    /// <summary>
    /// Slot for the billing-supported event. The handler takes no arguments, and its counterpart
    /// below covers the not-supported case.
    /// </summary>
    public static void RegistSupportedEvent(Soomla.Store.StoreEvents.Action action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnBillingSupported -= m_billing_supported_event;
        m_billing_supported_event = action;
        Soomla.Store.StoreEvents.OnBillingSupported += m_billing_supported_event;
    }

    public static void DeleteSupportedEvent()
    {
        if(m_billing_supported_event == null) return;
        Soomla.Store.StoreEvents.OnBillingSupported -= m_billing_supported_event;
        m_billing_supported_event = null;
    }

    //========ビリングサポートしない========
    private static Soomla.Store.StoreEvents.Action m_billing_not_supported_event;
    /// <summary>
    /// The not-supported slot is kept separate from the supported slot, so each one can be replaced
    /// or removed on its own.
    /// </summary>
    public static void RegistNotSupportedEvent(Soomla.Store.StoreEvents.Action action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnBillingNotSupported -= m_billing_not_supported_event;
        m_billing_not_supported_event = action;
        Soomla.Store.StoreEvents.OnBillingNotSupported += m_billing_not_supported_event;
    }

    public static void DeleteNotSupportedEvent()
    {
        if(m_billing_not_supported_event == null) return;
        Soomla.Store.StoreEvents.OnBillingNotSupported -= m_billing_not_supported_event;
        m_billing_not_supported_event = null;
    }

    //========課金開始========
    private static System.Action<Soomla.Store.PurchasableVirtualItem> m_market_purchase_started_event;
    /// <summary>
    /// The handler receives the item the store has begun buying.
    /// </summary>
    public static void RegistMarketPurchaseStartedEvent(System.Action<Soomla.Store.PurchasableVirtualItem> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnMarketPurchaseStarted -= m_market_purchase_started_event;
        m_market_purchase_started_event = action;
        Soomla.Store.StoreEvents.OnMarketPurchaseStarted += m_market_purchase_started_event;
    }

    public static void DeleteMarketPurchaseStartedEvent()
    {
        if(m_market_purchase_started_event == null) return;
        Soomla.Store.StoreEvents.OnMarketPurchaseStarted -= m_market_purchase_started_event;
        m_market_purchase_started_event = null;
    }

    //========課金成功========
    private static System.Action<Soomla.Store.PurchasableVirtualItem, string, System.Collections.Generic.Dictionary<string,string>> m_market_purchase_finished_event;
    /// <summary>
    /// Wraps OnMarketPurchase. The handler receives the purchased item, a payload string and a
    /// string-to-string dictionary supplied by the SDK.
    /// </summary>
    public static void RegistMarketPurchaseFinishedEvent(System.Action<Soomla.Store.PurchasableVirtualItem, string, System.Collections.Generic.Dictionary<string,string>> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnMarketPurchase -= m_market_purchase_finished_event;
        m_market_purchase_finished_event = action;
        Soomla.Store.StoreEvents.OnMarketPurchase += m_market_purchase_finished_event;
    }

    /// <summary>
    /// Removes the handler stored by RegistMarketPurchaseFinishedEvent; both methods share the same
    /// field even though this name is shorter.
    /// </summary>
    public static void DeleteMarketPurchaseEvent()
    {
        if(m_market_purchase_finished_event == null) return;
        Soomla.Store.StoreEvents.OnMarketPurchase -= m_market_purchase_finished_event;
        m_market_purchase_finished_event = null;
    }

    //========課金キャンセル========
    private static System.Action<Soomla.Store.PurchasableVirtualItem> m_market_purchase_cancelled_event;
    /// <summary>
    /// The cancel handler receives the item whose purchase was cancelled.
    /// </summary>
    public static void RegistMarketPurchaseCancelledEvent(System.Action<Soomla.Store.PurchasableVirtualItem> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= m_market_purchase_cancelled_event;
        m_market_purchase_cancelled_event = action;
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += m_market_purchase_cancelled_event;
    }

    public static void DeleteMarketPurchaseCancelledEvent()
    {
        if(m_market_purchase_cancelled_event == null) return;
        Soomla.Store.StoreEvents.OnMarketPurchaseCancelled -= m_market_purchase_cancelled_event;
        m_market_purchase_cancelled_event = null;
    }

    //========返金========
    private static System.Action<Soomla.Store.PurchasableVirtualItem> m_market_refund_event;
    /// <summary>
    /// The refund handler receives the refunded item.
    /// </summary>
    public static void RegistMarketRefundEvent(System.Action<Soomla.Store.PurchasableVirtualItem> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnMarketRefund -= m_market_refund_event;
        m_market_refund_event = action;
        Soomla.Store.StoreEvents.OnMarketRefund += m_market_refund_event;
    }

    public static void DeleteMarketRefundEvent()
    {
        if(m_market_refund_event == null) return;
        Soomla.Store.StoreEvents.OnMarketRefund -= m_market_refund_event;
        m_market_refund_event = null;
    }

    //========課金時にエラー========
    private static System.Action<string> m_purchase_error_event;
    /// <summary>
    /// Tied to the SDK's unexpected-store-error event, which passes only a message string.
    /// </summary>
    public static void RegistPurchaseErrorEvent(System.Action<string> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnUnexpectedErrorInStore -= m_purchase_error_event;
        m_purchase_error_event = action;
        Soomla.Store.StoreEvents.OnUnexpectedErrorInStore += m_purchase_error_event;
    }

    public static void DeletePurchaseErrorEvent()
    {
        if(m_purchase_error_event == null) return;
        Soomla.Store.StoreEvents.OnUnexpectedErrorInStore -= m_purchase_error_event;
        m_purchase_error_event = null;
    }

    //========復旧開始========
    private static Soomla.Store.StoreEvents.Action m_restore_started_event;
    /// <summary>
    /// Handler for the start of transaction restore; it takes no arguments.
    /// </summary>
    public static void RegistRestoreStartedEvent(Soomla.Store.StoreEvents.Action action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnRestoreTransactionsStarted -= m_restore_started_event;
        m_restore_started_event = action;
        Soomla.Store.StoreEvents.OnRestoreTransactionsStarted += m_restore_started_event;
    }

    public static void DeleteRestoreStartedEvent()
    {
        if(m_restore_started_event == null) return;
        Soomla.Store.StoreEvents.OnRestoreTransactionsStarted -= m_restore_started_event;
        m_restore_started_event = null;
    }

    //========復旧成功or失敗========
    private static System.Action<bool> m_restore_finished_event;
    /// <summary>
    /// The restore-finished handler receives a bool that reports whether the restore succeeded.
    /// </summary>
    public static void RegistRestoreFinishedEvent(System.Action<bool> action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnRestoreTransactionsFinished -= m_restore_finished_event;
        m_restore_finished_event = action;
        Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += m_restore_finished_event;
    }

    public static void DeleteRestoreFinishedEvent()
    {
        if(m_restore_finished_event == null) return;
        Soomla.Store.StoreEvents.OnRestoreTransactionsFinished -= m_restore_finished_event;
        m_restore_finished_event = null;
    }

    //========ストア初期化========
    private static Soomla.Store.StoreEvents.Action m_initialized_event = null;
    /// <summary>
    /// As with every slot, the handler sees the initialized event only if it is registered before
    /// the SDK raises that event.
    /// </summary>
    public static void RegistInitializedEvent(Soomla.Store.StoreEvents.Action action)
    {
        if(action == null) return;
        Soomla.Store.StoreEvents.OnSoomlaStoreInitialized -= m_initialized_event;
        m_initialized_event = action;
        Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += m_initialized_event;
    }

    /// <summary>
    /// Clears the initialized slot in the same way as the other Delete methods.
    /// </summary>
    public static void DeleteInitializedEvent()
    {
        if(m_initialized_event == null) return;
        Soomla.Store.StoreEvents.OnSoomlaStoreInitialized -= m_initialized_event;
        m_initialized_event = null;
    }

}

/*
 * Keeps static popups shared by the shop, each built on demand: a one-button message popup and a
 * two-button prompt for buying stones. It also keeps an AppOpenPurchasePopupComponent on a created
 * PurchasePopup object, which opens the store when the prompt's Yes is pressed. Each Show method
 * builds its popup on the first call and calls Create(true). On later calls it only updates the
 * text it sets and calls Show. Release disposes both popups and clears all three references, so
 * the next call builds them again.
 */
using UnityEngine;

/**
 * AppShopPopup の責任と義務
 * @~japanese
 * @class AppShopPopup
 * @brief ショップポップアップ管理クラス
 */
public class AppShopPopup
{
    // ログポップアップ
    private static AppPopUpWindow m_log_popup = null;
    
    // アイテム購入ポップアップ
    private static AppPopUpWindow m_buy_purchase_popup = null;

    private static AppOpenPurchasePopupComponent m_purchase;

    // ログポップアップを表示
    public static void ShowLogPopup(string title, string text)
    {
        ShowLogPopup(title, text, null);
    }
    
    public static void ShowLogPopup(string title, string text, System.Action action)
    {
        // initialized marks a first call, which must use Create(true) instead of Show after the
        // text is set.
        bool initialized = false;
        if (m_log_popup == null)
        {
            initialized = true;
            m_log_popup = new AppPopUpWindow();

            // ボタンの数を設定する
            m_log_popup.SetButtonCount(1);
            // ボタンの色を設定する
            m_log_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] {
                                                            AppPopUpWindow.eButtonCollor.Red });
            // ボタンの種類を設定する
            m_log_popup.SetButtonType(new AppPopUpWindow.eButtonType[] {
                                           AppPopUpWindow.eButtonType.Confirmation});
            // ボタンが押されたときにポップアップを消すようにする
            m_log_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
                                                (a, b) =>
                                                {
                                                    // The button hides the window and, once hidden, runs
                                                    // the action captured when this popup was built, if
                                                    // it is not null.
                                                    m_log_popup.Hidden((c) =>
                                                                       {
                                                        if (action != null)
                                                        {
                                                            action();
                                                        }
                                                    });
                                                }});
        }
        // Title and text are set on every call, before Create or Show.
        m_log_popup.SetTitleText(title);
        m_log_popup.SetMainText(text);
        if (initialized == true)
        {
            m_log_popup.Create(true);
        }
        else
        {
            m_log_popup.Show();
        }
    }

    // 無課金で足りないポップアップを表示
    public static void ShowBuyPurchasePopup(AppPurchasePopupComponent.Callback success, AppPurchasePopupComponent.Callback cancel)
    {
        bool initialized = false;
        if (m_buy_purchase_popup == null)
        {
            initialized = true;
            m_buy_purchase_popup = new AppPopUpWindow();

            // ボタンの数を設定する
            m_buy_purchase_popup.SetButtonCount(2);
            // ボタンの色を設定する
            m_buy_purchase_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] {
                                                            AppPopUpWindow.eButtonCollor.Blue,
                                                            AppPopUpWindow.eButtonCollor.Red});
            // ボタンの種類を設定する
            m_buy_purchase_popup.SetButtonType(new AppPopUpWindow.eButtonType[] {                                                            
                                           AppPopUpWindow.eButtonType.No,
                                           AppPopUpWindow.eButtonType.Yes});
            // ボタンが押されたときにポップアップを消すようにする
            m_buy_purchase_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] {
                                                (popup_window, popup_button) =>
                                                {
                                                    // No hides the prompt, then runs cancel if one was
                                                    // given.
                                                    popup_window.Hidden((a) =>
                                                                        {
                                                        if (cancel != null)
                                                        {
                                                            cancel();
                                                        }
                                                    });
                                                },
                                                (popup_window, popup_button) =>
                                                {
                                                    // Yes hides the prompt, then opens the store; the
                                                    // component's object is created once and reused.
                                                    popup_window.Hidden((a) =>
                                                                        {
                                                        if (m_purchase == null)
                                                        {
                                                            m_purchase = aeGameObject.Create("PurchasePopup").AddComponent<AppOpenPurchasePopupComponent>();
                                                        }
                                                        // ShowPopup must come first, because it creates the
                                                        // popup's object on first use and
                                                        // SetBuySuccessCallback reads a component from that
                                                        // object.
                                                        m_purchase.ShowPopup();
                                                        m_purchase.SetBuySuccessCallback(success);
                                                        // cancel also serves as the store's close callback,
                                                        // so closing the store runs it too.
                                                        m_purchase.SetCloseCallback(cancel);
                                                    });
                                                }});
            // Title and text are set only when the prompt is built, and both name the stone
            // category.
            m_buy_purchase_popup.SetTitleText(AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone) + "が足りません");
            m_buy_purchase_popup.SetMainText(AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone) + "を購入しますか？");
        }
        if (initialized == true)
        {
            m_buy_purchase_popup.Create(true);
        }
        else
        {
            // Later calls reuse the existing prompt and its delegates.
            m_buy_purchase_popup.Show();
        }
    }
    
    // ポップアップを消す
    public static void HiddenPopup(AppPopUpWindow popup_window, aeUIButtonComponent popup_button)
    {
        popup_window.Hidden();
    }
    
    // ポップアップのメモリ解放
    public static void Release()
    {
        if (m_log_popup != null)
        {
            m_log_popup.Dispose();
        }
        if (m_buy_purchase_popup != null)
        {
            m_buy_purchase_popup.Dispose();
        }
        // The references are cleared after disposal, so each Show method rebuilds its popup and a
        // new PurchasePopup component is created on the next Yes.
        m_log_popup = null;
        m_buy_purchase_popup = null;
        m_purchase = null;
    }
}

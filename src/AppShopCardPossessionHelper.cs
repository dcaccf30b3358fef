/*
 * Shows a yes/no confirmation for buying extra card slots with stones, and drives the purchase.
 * OpenPopup stores the caller's success and error callbacks in static fields and reuses one static
 * window, rebuilding only its text on later opens. Tapping No, or tapping Yes without enough
 * stones, ends in the error callback. Tapping Yes with enough stones sends the buy request, hides
 * the window and then calls the success callback. ReleasePopup disposes the window and clears both
 * callbacks.
 */
using UnityEngine;

/// <summary>
/// カード所持枠を聖石で追加するか聞くポップアップ
/// </summary>
public class AppShopCardPossessionHelper : aeBase
{
    private const string CARD_POSSESSION_ADD_TITLE = "カード所持枠追加";
    /// <summary>
    /// OpenPopup fills the $item$, $price$, $unit$, $add$ and $user_own$ placeholders. $item$ and
    /// $unit$ each appear twice, and String.Replace substitutes every occurrence.
    /// </summary>
    private const string CARD_POSSESSION_ADD_MAIN_TEXT = "$item$$price$$unit$で\nカード所持枠を$add$枠\n追加しますか？\n\n所持$item$ $user_own$$unit$";

    /// <summary>
    /// Shared across calls. It is created by the first OpenPopup and kept until ReleasePopup.
    /// </summary>
    private static AppPopUpWindow m_popup;
    private static AppShopCardPossession.AppRequestBuyCardPossession.SuccessCallBack m_on_success;
    private static System.Action m_on_error;

    /// <summary>
    /// カード所持枠の追加ポップアップを開く
    /// </summary>
    public static void OpenPopup(AppShopCardPossession.AppRequestBuyCardPossession.SuccessCallBack on_success, System.Action on_error)
    {
        // Each call overwrites the stored callbacks, so only the most recent caller is notified.
        m_on_success = on_success;
        m_on_error = on_error;

        // The price and the add count come from AppMasterConfig through ToString. The owned total
        // from GetAllStone goes through NumToCommaString.
        string main_text = CARD_POSSESSION_ADD_MAIN_TEXT
            .Replace("$item$", AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone))
            .Replace("$unit$", AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone))
            .Replace("$price$", AppMasterConfig.GetCardPossessionPrice().ToString())
            .Replace("$add$", AppMasterConfig.GetCardPossessionAddCount().ToString())
            .Replace("$user_own$", AppNumber.NumToCommaString(AppUser.GetUser().GetAllStone()));

        // The button arrays line up by index: position 0 is a blue No bound to OnNoButton, and
        // position 1 is a red Yes bound to OnYesButton. Later opens only swap the text and show
        // the existing window, so the owned stone count is refreshed each time.
        if (m_popup == null)
        {
            m_popup = new AppPopUpWindow();
            m_popup.SetButtonCount(2);
            m_popup.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] { AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red });
            m_popup.SetButtonType(new AppPopUpWindow.eButtonType[] { AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes });
            m_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { OnNoButton, OnYesButton });
            m_popup.SetTitleText(CARD_POSSESSION_ADD_TITLE);
            m_popup.SetMainText(main_text);
            m_popup.Create(true);
        }
        else
        {
            m_popup.SetMainText(main_text);
            m_popup.Show();
        }
    }

    /// <summary>
    /// ポップアップの解放
    /// </summary>
    public static void ReleasePopup()
    {
        if (m_popup != null)
        {
            m_popup.Dispose();
            m_popup = null;
        }
        m_on_success = null;
        m_on_error = null;
    }

    /// <summary>
    /// 追加しない
    /// </summary>
    private static void OnNoButton(AppPopUpWindow window, aeUIButtonComponent button)
    {
        window.Hidden((AppPopUpWindow hidden) =>
        {
            OnError();
        });
    }

    /// <summary>
    /// 追加する
    /// </summary>
    private static void OnYesButton(AppPopUpWindow window, aeUIButtonComponent button)
    {
        // The buttons are disabled at once, so repeated taps cannot start a second purchase while
        // this one is pending.
        window.SetButtonEnable(false);

        // 聖石が足りない時は追加をやめて、聖石の購入を勧める
        if (AppUser.GetUser().GetAllStone() < AppMasterConfig.GetCardPossessionPrice())
        {
            // Hiding first and running the callbacks in the hide completion means the shortage
            // flow starts only after this window is gone. The error callback runs before the
            // shortage check is given the full price.
            window.Hidden((AppPopUpWindow hidden) =>
            {
                OnError();
                AppStoneLessCheck.IsStoneLess(AppMasterConfig.GetCardPossessionPrice());
            });
            return;
        }

        AppShopCardPossession.AppRequestBuyCardPossession request = new AppShopCardPossession.AppRequestBuyCardPossession();
        // On success this window hides first, and the stored success callback runs in the hide
        // completion. On a request error OnError is invoked by the request itself, and this code
        // does not hide the window.
        request.SetSuccessCallBack(() =>
        {
            window.Hidden((AppPopUpWindow hidden) =>
            {
                if (m_on_success != null)
                {
                    m_on_success();
                }
            });
        });
        request.SetErrorCallBack(OnError);
        request.Request();
    }

    /// <summary>
    /// A null check lets every failure path report the same way, whether or not the caller supplied
    /// an error callback.
    /// </summary>
    private static void OnError()
    {
        if (m_on_error != null)
        {
            m_on_error();
        }
    }
}

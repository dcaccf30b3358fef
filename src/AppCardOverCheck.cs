/*
 * Checks whether the user's card count exceeds their possession limit. When it does, it drives a
 * chain of popups: first a two-button warning, then either a move to the card scene or a
 * limit-expansion purchase. The caller's success and error callbacks are parked in two static
 * fields because the popups answer through static handlers, so a later call overwrites the
 * callbacks of an earlier pending one. After a successful purchase the check runs again, so the
 * success callback fires only once the count fits the new limit.
 */
using UnityEngine;

public class AppCardOverCheck : aeBase
{
    private const string CARD_POSSESSION_OVER_TITLE = "カード所持枠がいっぱいです。";
    private const string CARD_POSSESSION_OVER_MAIN_TEXT = "所持数 $user_own$/$max$\n\nカード所持枠の追加\nカードの合成・売却\nを行ってください。";
    private const string CARD_POSSESSION_LIMIT_TITLE = "カード所持枠追加";
    private const string CARD_POSSESSION_LIMIT_MAIN_TEXT = "カード所持枠は\nこれ以上追加できません。";
    /// <summary>
    /// Stored only when a check finds the limit exceeded; invoked and cleared by
    /// OnCardPossessionAddSuccess once a recheck passes.
    /// </summary>
    private static AppShopCardPossession.AppRequestBuyCardPossession.SuccessCallBack m_sucess_action;
    /// <summary>
    /// Invoked and cleared when the hard-limit notice closes, and also cleared after a successful
    /// recheck.
    /// </summary>
    private static System.Action m_error_action;

    /// <summary>
    /// カード所持枠が満杯かを調べる。
    /// </summary>
    /// <returns>true:超過 false:超過しない</returns>
    public static bool IsCardPossessionMaxOver(AppShopCardPossession.AppRequestBuyCardPossession.SuccessCallBack sucsess, System.Action error)
    {
        // 現在のカード所持数と最大まで持てるカード数がオーバーしてるか！？（・_・；
        if (AppUserCardManager.GetInstance().GetCardList().Count > AppUser.GetUser().GetCardPossession())
        {
            // Reached only when the count is strictly greater than the limit, so 100 cards with a
            // limit of 100 returns false and shows nothing.
            m_sucess_action = sucsess;
            m_error_action = error;

            AppPopUpWindow window = new AppPopUpWindow();
            window.SetButtonCount(2);
            // Button order matters: index 0 (blue) is the card-scene button and index 1 (red) is
            // the expansion button, matching the type and delegate arrays below.
            window.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] { AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red });
            window.SetTitleText(CARD_POSSESSION_OVER_TITLE);

            // 数字の部分を本当の数に入れ替える。
            string main_text = CARD_POSSESSION_OVER_MAIN_TEXT.Replace("$user_own$", AppUserCardManager.GetInstance().GetCardList().Count.ToString());
            // For example, 105 owned cards and a limit of 100 turn the count line into 105/100.
            main_text = main_text.Replace("$max$", AppUser.GetUser().GetCardPossession().ToString());
            window.SetMainText(main_text);

            window.SetButtonType(new AppPopUpWindow.eButtonType[] { AppPopUpWindow.eButtonType.SynSell, AppPopUpWindow.eButtonType.AddPossessionMax });

            window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { 
                OnCardSynSellButton,
                (AppPopUpWindow pressed_window, aeUIButtonComponent pressed_button) => {
                    // The lambda adapts the two-argument button delegate to OnCardPossessionAdd
                    // and carries the callbacks along as captured values.
                    OnCardPossessionAdd(pressed_window, pressed_button, sucsess, error);
                }
            });

            window.Create(true);
            // True tells the caller that the flow has been handed over to the popup and its
            // callbacks.
            return true;
        }

        return false;
    }

    /// <summary>
    /// 上限エラーウィンドウを閉じた時に
    /// </summary>
    private static void OnLimitWindowClose(AppPopUpWindow window, aeUIButtonComponent button)
    {
        // The work runs in the hide-complete callback, so the window is disposed only after it has
        // finished hiding.
        window.Hidden((AppPopUpWindow hidden) =>
        {
            // ウィンドウの開放
            hidden.Dispose();

            if (m_error_action != null)
            {
                m_error_action();
            }
            // Cleared after use so the same stored callback runs at most once.
            m_error_action = null;
        });
    }

    /// <summary>
    /// カード合成売却選択画面へボタン押した時に
    /// </summary>
    private static void OnCardSynSellButton(AppPopUpWindow window, aeUIButtonComponent button)
    {
        // Neither stored callback is invoked on this path; both stay in the static fields until a
        // later check overwrites them.
        window.Hidden((AppPopUpWindow hidden) =>
        {
            // ウィンドウの開放
            hidden.Dispose();

            // カード合成売却選択画面へ
            aeSceneManager.GetInstance().ChangeScene("UI_CardTopScene");
        });
    }

    /// <summary>
    /// 拡張ボタンを押した時に
    /// </summary>
    private static void OnCardPossessionAdd(AppPopUpWindow window, aeUIButtonComponent button, AppShopCardPossession.AppRequestBuyCardPossession.SuccessCallBack sucsess, System.Action error)
    {
        window.Hidden((AppPopUpWindow hidden) =>
        {
            // ウィンドウの開放
            hidden.Dispose();

            // At or above the master maximum, expansion is refused with a one-button notice whose
            // close runs the error callback; below it, the purchase popup opens.
            if (AppUser.GetUser().GetCardPossession() >= AppMasterConfig.GetMaxCardCount())
            {
                // 最大値を超えるときのエラー表示
                AppPopUpWindow ok_window = new AppPopUpWindow();
                ok_window.SetButtonCount(1);
                ok_window.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] { AppPopUpWindow.eButtonCollor.Red });
                ok_window.SetButtonType(new AppPopUpWindow.eButtonType[] { AppPopUpWindow.eButtonType.Confirmation });
                ok_window.SetTitleText(CARD_POSSESSION_LIMIT_TITLE);
                ok_window.SetMainText(CARD_POSSESSION_LIMIT_MAIN_TEXT);

                ok_window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { 
                OnLimitWindowClose
                });

                ok_window.Create(true);
            }
            else
            {
                // The success handler reads the static callbacks, while the error callback is
                // passed straight through to the purchase popup.
                AppShopCardPossessionHelper.OpenPopup(OnCardPossessionAddSuccess, error);
            }

        });
    }

    /// <summary>
    /// 拡張成功時
    /// </summary>
    private static void OnCardPossessionAddSuccess()
    {
        // 拡張成功後、再度枠が満杯かを調べる。
        if (IsCardPossessionMaxOver(m_sucess_action, m_error_action) == false)
        {
            // 成功時の処理が入っていたら処理を実行する。
            if (m_sucess_action != null)
            {
                // Runs only when the recheck returns false. If the count still exceeds the new
                // limit, the recheck shows the warning again and re-stores the same callbacks.
                m_sucess_action();
                m_sucess_action = null;
            }

            // 失敗時入ってないかも知れないので、入っていたら開放する。
            m_error_action = null;
        }
    }

  
}

/// <summary>
/// Shows a "not enough stones" prompt when the user's total stones are below a required amount, and
/// reports whether it did. The prompt's No button hides and disposes it, then calls on_no. Its Yes
/// button hides it and, once hiding ends, opens a purchase popup that receives the buy-success,
/// buy-failure and close callbacks.
/// </summary>
public class AppStoneLessCheck : aeBase
{
	private const string STONE_LESS_TITLE = "聖石が足りません";
	private const string STONE_LESS_MAIN_TEXT = "聖石を購入しますか？";

	public static bool IsStoneLess(
		int enough, AppPurchasePopupComponent.Callback on_buy_sucess = null, AppPurchasePopupComponent.Callback on_buy_faild = null, AppPurchasePopupComponent.Callback on_no = null, AppPurchasePopupComponent.Callback on_close = null)
	{
		// The check is strictly less-than, so holding exactly the required amount (100 of 100)
		// returns false and shows nothing.
		if (AppUser.GetUser().GetAllStone() < enough)
		{
			var window = new AppPopUpWindow();
			// Slot order matters: slot 0 becomes a Blue No button and slot 1 a Red Yes button, and
			// the two delegates below are matched to slots by the same index.
			window.SetButtonCount(2);
			window.SetButtonCollor(AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red);
			window.SetTitleText(STONE_LESS_TITLE);
			window.SetMainText(STONE_LESS_MAIN_TEXT);
			window.SetButtonType(AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes);
			window.SetButtonDelegate(
			(hidden_show, hidden_show_button) =>
			{
				OnNoButton(hidden_show, hidden_show_button);
				if(on_no != null)
				{
					on_no();
				}
			}
			,
			(hidden_show, hidden_show_button) =>
			{
				// The purchase popup is opened only from the hide-finished callback, so it appears
				// after the prompt's close animation.
				hidden_show.Hidden((hidden_show_hidden) => { CreatePurchasePopup(hidden_show, enough, hidden_show_button, on_buy_sucess, on_buy_faild, on_close); });
			});
			window.Create(true);
			return true;
		}
		return false;
	}

	static void CreatePurchasePopup(AppPopUpWindow hidden_window, int enough, aeUIButtonComponent button, AppPurchasePopupComponent.Callback on_buy_sucess, AppPurchasePopupComponent.Callback on_buy_failed, AppPurchasePopupComponent.Callback on_close)
	{
		button.SetButtonEnabled(true);
		AppOpenPurchasePopup popup = new AppOpenPurchasePopup();
		popup.Create(on_buy_sucess, on_buy_failed, on_close);
		popup.Show();
	}

	/// <summary>
	/// Disposal waits until the hide animation has finished, because disposing first would delete
	/// the UI object that the animation runs on.
	/// </summary>
	static void OnNoButton(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden((hiddened) =>
		{
			window.Dispose();
		});
	}
}

/*
 * Runs the card synthesis confirmation screen as a per-frame state machine: Execution dispatches
 * on m_status, and button, popup and request callbacks move it between states. StartExecution
 * clears a base card already at its expandable level cap, passes the distinct material resource
 * IDs to AppUICardSynthesisTopHelper for loading, and builds a yes/no popup and a one-button
 * notice popup. LoadWait waits for the helper and both popups before it accepts input. The
 * synthesis button shows the cost prompt. Yes rechecks the level cap and money, then
 * SynthesisAction sends AppRequestCardSynthesis with this scene as the receiver of OnSuccess or
 * OnError.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AppCardSynthesisTopScene : aeSceneBase , AppRequestCardSynthesis.ResponseCardSynthesis
{    
    private AppUICardSynthesisTopHelper m_helper = null;
    private string CONFIRMATION_TITLE        = "[000000]合成を行ってよろしいですか？\n";
    private string CONFIRMATION_MESSAGE_RARE = "[ff0000]R以上のカードが含まれます。[-]";
    /// <summary>
    /// "$money$" is replaced with the currency category name before this title is shown in
    /// OnCardSynthesisYes.
    /// </summary>
    private string NOT_HAVE_MONEY_TITLE      = "$money$が足りません";
    private string NOT_HAVE_MONEY_MESSAGE    = "合成できません";
    private string LEVEL_MAX_TITLE           = "ベースカードのレベルが最大です";
    private string LEVEL_MAX_MESSAGE         = "合成できません";

    /// <summary>
    /// シーンのステータス状態
    /// </summary>
    private enum eSceneStatus
    {
        /// <summary>
        /// InputWait, ConfirmationWait and SynthesisWait do no work per frame. Only button, popup
        /// or request callbacks move the scene out of them.
        /// </summary>
        LoadWait = 0,     /// ロード待ち
        InputWait = 1,       /// タッチ待ち
        ConfirmationAction = 2, /// 確認ウィンドウ表示
        ConfirmationWait = 3,   /// 確認ウィンドウ閉じ待ち
        SynthesisAction = 4, /// 合成中
        SynthesisWait = 5, /// 合成閉じ待ち
        End  = 6,         /// 終了
    }
    
    // 現在のステータス
    private eSceneStatus m_status;

    /// <summary>
    /// Yes/no prompt that shows the synthesis cost and, when needed, the rare-material warning.
    /// </summary>
    private AppPopUpWindow m_yes_no_popup;
    /// <summary>
    /// One-button notice for the level-cap and not-enough-money cases. Dismissing it returns the
    /// scene to InputWait through OnConfirmation.
    /// </summary>
    private AppPopUpWindow m_confirmation_popup;

    /// <summary>
    /// 開始
    /// </summary>
    public override void StartExecution()
    {
        base.StartExecution();

        AppUserCard base_card = AppCardSynthesisHelper.GetInstance().GetBaseCard();

        // If the base card's level is already at or above its expandable maximum, synthesis could
        // not raise it. The card is cleared so the screen opens asking for a new base card.
        if (base_card != null && base_card.GetLevel() >= base_card.GetLevelExpandableMax())
        {
            AppCardSynthesisHelper.GetInstance().SetBaseCard(null);
        }

        AppUserCard[] material_cards = AppCardSynthesisHelper.GetInstance().GetCardList();

        // Holds each material resource ID once. For example, materials with IDs 5, 5, 7 give [5,
        // 7]. A null material array gives an empty list, and the helper then starts no icon
        // creation.
        List<int> m_card_id_list = new List<int>();

        if (material_cards != null)
        {
            for (int i = 0; i < material_cards.Length; i++)
            {
                if (!m_card_id_list.Contains(material_cards[i].GetResourceID()))
                {
                    m_card_id_list.Add(material_cards[i].GetResourceID());
                }
            }
        }

        m_helper = new AppUICardSynthesisTopHelper(m_card_id_list);
        // The helper's synthesis button only forwards to this scene's OnSynthesisButton.
        m_helper.SetOnSynthesisButton(OnSynthesisButton);

        // Input is not handled until LoadWait sees the helper and both popups ready.
        m_status = eSceneStatus.LoadWait;

        //はいいいえ
        m_yes_no_popup = new AppPopUpWindow();
        m_yes_no_popup.SetButtonCount(2);
        // The type, colour and delegate arrays all list No first and Yes second.
        m_yes_no_popup.SetButtonType(
            new AppPopUpWindow.eButtonType[]{
            AppPopUpWindow.eButtonType.No,
            AppPopUpWindow.eButtonType.Yes
        });
        m_yes_no_popup.SetButtonCollor(
            new AppPopUpWindow.eButtonCollor[] {
            AppPopUpWindow.eButtonCollor.Blue,
            AppPopUpWindow.eButtonCollor.Red
        });
        m_yes_no_popup.SetMainTextColor(Color.white);
        m_yes_no_popup.SetButtonDelegate(
            new AppPopUpWindow.OnButtonDownDelegate[] {
            OnCardSynthesisNo ,
            OnCardSynthesisYes
          });
        // Creation may finish on a later frame, which is why LoadWait polls IsCreated.
        m_yes_no_popup.Create();


        //確認
        m_confirmation_popup = new AppPopUpWindow();
        m_confirmation_popup.SetButtonCount(1);
        m_confirmation_popup.SetButtonType(
            new AppPopUpWindow.eButtonType[]{
            AppPopUpWindow.eButtonType.Confirmation
        });
        m_confirmation_popup.SetButtonCollor(
            new AppPopUpWindow.eButtonCollor[] {
            AppPopUpWindow.eButtonCollor.Red
        });
        m_confirmation_popup.SetButtonDelegate(
            new AppPopUpWindow.OnButtonDownDelegate[] {
            OnConfirmation
          });
        m_confirmation_popup.Create();
    }
    
    /// <summary>
    /// 終了
    /// </summary>
    public override void EndExecution()
    {
        base.EndExecution();
        m_helper = null;

        // Both popups are disposed and nulled before the scene disposes itself.
        if (m_yes_no_popup != null) {
            m_yes_no_popup.Dispose();
            m_yes_no_popup = null;
        }
        if(m_confirmation_popup != null){
            m_confirmation_popup.Dispose ();
            m_confirmation_popup = null;
        }

        Dispose();
    }
    
    /// <summary>
    /// 実行
    /// </summary>
    public override void Execution()
    {
        base.Execution();

        // ConfirmationAction and SynthesisAction are one-shot states. Each switches to its Wait
        // state on entry, so the prompt or request happens only once.
        switch (m_status)
        {
		case eSceneStatus.LoadWait:
			LoadWait();
			break;
		case eSceneStatus.InputWait:
			break;
		case eSceneStatus.SynthesisAction:
			SynthesisAction();
			break;
		case eSceneStatus.SynthesisWait:
			break;
		case eSceneStatus.End:
			break;
        case eSceneStatus.ConfirmationAction:
            ConfirmationAction ();
            break;
        case eSceneStatus.ConfirmationWait:
            break;
		default:
			break;
        }
    }

    private void OnSynthesisButton(aeUIButtonComponent button)
    {
        // Only locks the screen and queues ConfirmationAction. The popup itself appears on the
        // next Execution.
        m_helper.SetSceneContentsActive(false);
        m_status = eSceneStatus.ConfirmationAction;
    }


    #region ステータス関係

    /// <summary>
    /// 読み込み待ち
    /// </summary>
    private void LoadWait()
    {
        // All three loads must be finished before InitializeSetting, because it reads UI objects
        // the helper has loaded.
        if (m_helper.HasLoaded() && m_yes_no_popup.IsCreated() && m_confirmation_popup.IsCreated())
        {
            m_helper.InitializeSetting();
            m_status = eSceneStatus.InputWait;
            // The tutorial call runs in the callback given to the scene change effect, so
            // FirstShow is requested only after that effect opens.
            aeSceneManager.GetInstance().OpenSceneCahngeEffect(delegate
                {
                    AppTutorialHelper.FirstShow(
                        AppTutorialDataHelper.eTutorialType.CardSynthesis, null, null
                    );
                });
        }
    }
    
    /// <summary>
    /// 合成実行
    /// </summary>
    private void SynthesisAction()
    {
        // The selection is read again when the request is sent, not taken from the prompt.
        AppUserCard base_card = AppCardSynthesisHelper.GetInstance().GetBaseCard();
        AppUserCard[] material_cards = AppCardSynthesisHelper.GetInstance().GetCardList();
        
        // The card as it is before synthesis, and its weapon status, are handed to the result
        // scene before the request is sent.
        AppCardSynthesisResultScene.SetPreviousCard(
            base_card,
            AppWeaponParameter.GetWeaponStatus(base_card)
            );
        
        // Uses the same test as the helper's limit-over marker: any expandable count above zero
        // flags a limit break for the result scene.
        if(AppDeckHelper.GetExpanableCount(base_card, material_cards) > 0){
            AppCardSynthesisResultScene.SetLimitBreak();
        }
        
        AppRequestCardSynthesis request = new AppRequestCardSynthesis(this);
        // This scene is the response receiver, so the request ends in OnSuccess or OnError.
        request.Request(base_card, material_cards);
        
        // SynthesisWait stops Execution from sending a second request while this one is pending.
        m_status = eSceneStatus.SynthesisWait;
    }

    private void ConfirmationAction()
    {
        // Status changes first so the next frame does not show the popup again.
        m_status = eSceneStatus.ConfirmationWait;
        m_helper.SetSceneContentsActive(false);
        // The footer stays disabled until No, OnConfirmation or OnError enables it again.
        AppFooterUI.GetInstance().SetButtonActive (false);

        AppCardSynthesisHelper helper = AppCardSynthesisHelper.GetInstance();

        int money = AppDeckHelper.GetSynthsisMoney(helper.GetBaseCard(), helper.GetCardList());
        // Joins the title, the required currency name, the comma-formatted cost and the unit. The
        // rare warning is appended only when the helper reports a rare material.
        string main_message = CONFIRMATION_TITLE + "\n必要 " + AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money) + AppNumber.NumToCommaString(money) + AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Money)
                + ( helper.MaterialsContainsRareCard() ? "\n\n" + CONFIRMATION_MESSAGE_RARE : string.Empty);

        m_yes_no_popup.SetMainText(main_message);
        m_yes_no_popup.Show();
    }

    private void OnCardSynthesisYes(AppPopUpWindow window, aeUIButtonComponent button)
    {
        // The checks run after the popup has finished hiding, against the selection at that
        // moment.
        window.Hidden(delegate(AppPopUpWindow hiddened_window)
                      {
                          AppCardSynthesisHelper helper = AppCardSynthesisHelper.GetInstance();
                          AppUserCard base_card = helper.GetBaseCard();
                          AppUserCard[] add_cards = helper.GetCardList();
                          int money = AppDeckHelper.GetSynthsisMoney(base_card, add_cards);
                          int exp = AppDeckHelper.GetSynthsisExp(base_card, add_cards);
                          // exp_level is the highest level the base card can reach with these
                          // materials and this exp. If the card is already there, synthesis gains
                          // nothing. The level check comes first, so when both checks fail only
                          // the level message is shown.
                          int exp_level = AppDeckHelper.GetExpanabledLevelMaxSynthesised(base_card, add_cards, exp);
                          
                          if (base_card.GetLevel() >= exp_level)
                          {
                              // In both failure branches the status stays ConfirmationWait until
                              // the notice is dismissed.
                              m_confirmation_popup.SetTitleText(LEVEL_MAX_TITLE);
                              m_confirmation_popup.SetMainText(LEVEL_MAX_MESSAGE);
                              m_confirmation_popup.Show();
                          }
                          else if (money > AppUser.GetUser().GetMoney())
                          {
                              m_confirmation_popup.SetTitleText(NOT_HAVE_MONEY_TITLE.Replace("$money$", AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money)));
                              m_confirmation_popup.SetMainText(NOT_HAVE_MONEY_MESSAGE);
                              m_confirmation_popup.Show();
                          }
                          else
                          {
                              // SynthesisAction sends the request on the next Execution. The
                              // screen and footer stay locked.
                              m_status = eSceneStatus.SynthesisAction;
                              m_helper.SetSceneContentsActive(false);
                          }
                      });
    }

    void OnCardSynthesisNo (AppPopUpWindow window, aeUIButtonComponent button)
    {
        window.Hidden (delegate(AppPopUpWindow hiddened_window)
                       {
                           // Undoes the lock set by OnSynthesisButton and ConfirmationAction.
                           AppFooterUI.GetInstance().SetButtonActive (true);
                           m_status = eSceneStatus.InputWait;
                           m_helper.SetSceneContentsActive (true);
                       });
    }

    private void OnConfirmation(AppPopUpWindow window, aeUIButtonComponent button)
    {
        // The button is disabled while the window hides and enabled again in the hide callback.
        button.SetButtonEnabled (false);
        window.Hidden(delegate(AppPopUpWindow hiddened_window)
                      {
                          button.SetButtonEnabled (true);
                          AppFooterUI.GetInstance ().SetButtonActive (true);
                          m_status = eSceneStatus.InputWait;
                          m_helper.SetSceneContentsActive(true);
                      });
    }

    /// <summary>
    /// 成功
    /// </summary>
    public void OnSuccess()
    {
        // SynthesisWait ends here by moving to the result scene.
        aeSceneManager.GetInstance().ChangeScene("UI_CardSynthesisResultScene");
    }

    /// <summary>
    /// 失敗
    /// </summary>
    /// <param name="error"></param>
    public void OnError(string error)
    {
        // Restores the same input state as dismissing the prompt.
        AppFooterUI.GetInstance().SetButtonActive(true);
        m_status = eSceneStatus.InputWait;
        m_helper.SetSceneContentsActive(true);
    }
    #endregion

    /// <summary>
    /// 解放
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
    }
}

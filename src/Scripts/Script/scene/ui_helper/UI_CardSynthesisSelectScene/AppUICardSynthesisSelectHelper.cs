/*
 * Sets up and drives the synthesis card selection screen for both list modes. Initialize looks up
 * the table view, decide, cancel and message objects, resizes and moves the list for the mode,
 * sets the subtitle and fills the card count and money labels. InitializeSetting wires and places
 * the buttons; CreateCreator builds the synthesis list creator and hooks its tap and message
 * callbacks to this helper. In base mode a tap on a selectable card commits at once; in material
 * mode the decide button commits and UpdateMessage shows the projected level, experience and cost.
 * Committing writes the base card and material list to the shared synthesis helper and returns to
 * the synthesis top scene.
 */
using UnityEngine;
using System;
//==============================================================================
/**
 @file    AppUICardSynthesisSelectHelper.cs
 */
//==============================================================================
//==============================================================================
/**
 @brief 合成カードを選択するシーンのヘルパー
 */
//==============================================================================
public class AppUICardSynthesisSelectHelper : AppBaseCardSelectHelper
{

    //==========================================================================
    /**
     @name Define
     @{
     */
    //==========================================================================
    /// <  コンテンツの中にあるオブジェクト名
    private enum eContentsObject
    {
        /// < テーブルビュー
        TableView = 0,

        /// < 決定ボタン
        DesideButton,

        /// < 選択解除ボタン
        CancelButton,

        /// < メッセージ
        Message
    };

    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @name 定数
     @{
     */
    //==========================================================================
    /// < 素材選択時のテーブルビューの高さ
    private const float MATERIAL_VIEW_HEIGHT = 1020.0f;
    /// < ﾍﾞｰｽカード選択時のテーブルビューの高さ
    private const float BASE_CARD_VIEW_HEIGHT = 1110.0f;

    /// < ベースカードを選択時のタイトル
    private const string BASE_CARD_SELECT_TITLE  = "ベースカード選択";

    /// < 素材カードを選択時のタイトル
    private const string MATERIAL_CARD_SELECT_TITLE = "素材カード選択";

    /// <  素材選択時のテーブルビューの平行移動
    private static readonly Vector3 MATERIAL_VIEW_POSITION = new Vector3(0.0f, -40.0f, 0.0f);

    /// < ベースカードを選択時のテーブルビューの平行移動
    private static readonly Vector3 BASE_CARD_VIEW_POSITION= new Vector3(0.0f,8.0f,0.0f);
    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @name 変数
     @{
     */
    //==========================================================================
    /// < 選択解除ボタン
    private aeUIButtonComponent m_cancel_button;
    
    //==========================================================================
    /**
     @}
     */
    //==========================================================================

    //==========================================================================
    /**
     @brief 初期化
     */
    public override void Initialize()
    {
        // The base initialization runs first, and the objects below are then taken from the keyed
        // contents table by enum name.
        base.Initialize();
        GameObject contents_object = FindUnderPanelObject(CONTENTS_OBJECT_NAME);
        AppItemTableComponent table_component = aeGameObject.GetComponent<AppItemTableComponent>(contents_object);

        m_table_view = aeGameObject.GetComponent<AppCardListViewComponent>(
            table_component.GetObjectFromKey(eContentsObject.TableView.ToString()));

        m_button = aeGameObject.GetComponent<aeUIButtonComponent>(
            table_component.GetObjectFromKey(eContentsObject.DesideButton.ToString()));

        m_cancel_button= aeGameObject.GetComponent<aeUIButtonComponent>(
            table_component.GetObjectFromKey(eContentsObject.CancelButton.ToString()));

        AppItemTableComponent message_object = aeGameObject.GetComponent<AppItemTableComponent>(
            table_component.GetObjectFromKey(eContentsObject.Message.ToString()));

        // An NGUI clip region holds the centre in x and y and the size in z and w, so setting w
        // changes only the visible height of the list.
        UIPanel panel = m_table_view.panel;
        Vector4 bounds = panel.baseClipRegion;
         
        // Base mode gets a taller list (1110) moved to y 8 with the message block hidden; material
        // mode gets 1020 moved to y -40 and keeps the messages for UpdateMessage.
        switch (AppCardSynthesisSelectScene.GetListType())
        {
            case AppCardSynthesisSelectScene.eListType.BaseCard:
                // 色々調整
                bounds.w = BASE_CARD_VIEW_HEIGHT;
                panel.baseClipRegion = bounds;
                m_table_view.transform.parent.localPosition = BASE_CARD_VIEW_POSITION;
                message_object.gameObject.SetActive(false);

                AppSubTitleObject.Initialize(BASE_CARD_SELECT_TITLE);
                break;

            case AppCardSynthesisSelectScene.eListType.MaterialCard:
                // 色々調整
                bounds.w = MATERIAL_VIEW_HEIGHT;
                panel.baseClipRegion = bounds;
                m_table_view.transform.parent.localPosition = MATERIAL_VIEW_POSITION;
                // Labels are collected in OBJECT_LIST order, and UpdateMessage casts each index to
                // eMassageObject, so that order decides which label shows the level and which
                // shows the cost.
                m_message = Array.ConvertAll(message_object.OBJECT_LIST, 
                    data => aeGameObject.GetComponent<UILabel>(data.OBJECT));

                AppSubTitleObject.Initialize(MATERIAL_CARD_SELECT_TITLE);
                break;

            default:
                break;
        }

        // Both count labels are filled in either mode, even when the message block is hidden;
        // [404040] is an NGUI colour tag.
        UILabel mt = aeGameObject.GetComponent<UILabel>(message_object.GetObjectFromKey(eMassageObject.HavedCard.ToString()));
        int card_count = AppUserCardManager.GetInstance().GetCardList().Count;
        // For example, 42 cards with a possession limit of 100 gives "所持数 42/100".
        mt.text = "[404040]所持数 " + card_count + '/' + AppUser.GetUser().GetCardPossession();

        UILabel ml = aeGameObject.GetComponent<UILabel>(message_object.GetObjectFromKey(eMassageObject.HavedCoin.ToString()));
        ml.text = "[404040]所持" + AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money) + ": " + AppNumber.NumToCommaString(AppUser.GetUser().GetMoney()) + AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Money);
    }

    //==========================================================================
    /**
     @brief 初期化設定
     */
    public override void InitializeSetting()
    {
        base.InitializeSetting();
        // Handlers are registered here rather than in Initialize, after the scene has seen the
        // helper loaded.
        m_cancel_button.RegistrButtonActionEvent(OnCancelButton);
        m_button.RegistrButtonActionEvent(OnButton);
        switch (AppCardSynthesisSelectScene.GetListType())
        {
            case AppCardSynthesisSelectScene.eListType.BaseCard:

                // There is no decide button in base mode, because a tap on a card commits it
                // directly.
                m_button.SetActive(false);

                break;
            case AppCardSynthesisSelectScene.eListType.MaterialCard:
                
                //画面Xサイズ/4 右寄せ
                Vector3 buttonpos = m_cancel_button.transform.parent.localPosition;
                // Both buttons take the y of the cancel button's parent; on a screen 640 wide,
                // decide goes to x 160 and cancel to x -160.
                buttonpos.x = aeViewPort.GetScreenWidth() / 4.0f;
                m_button.transform.parent.localPosition = buttonpos;

                buttonpos.x *= -1.0f;
                m_cancel_button.transform.parent.localPosition = buttonpos;
                break;
            default:
                break;
        }
    }

    //==========================================================================
    /**
     @brief リストビューのアイテムをタップしたときのデリゲート
     @param button[in] ボタンのデータ
     */
    protected override void OnCardTaped(aeUIButtonComponent button)
    {

        switch (AppCardSynthesisSelectScene.GetListType())
        {
            case AppCardSynthesisSelectScene.eListType.BaseCard:
                // The list creator forwards only taps on selectable cards, after storing the new
                // base, so this commits that card.
                OnButton(button);
                break;
            case AppCardSynthesisSelectScene.eListType.MaterialCard:
                base.OnCardTaped(button);
                break;
            default:
                break;
        }

    }

    //==========================================================================
    /**
     @brief 決定ボタン
     */
    protected override void OnButton(aeUIButtonComponent button)
    {
        base.OnButton(button);

        // The casts rely on CreateCreator having built an AppCardSynthesisSelectListCreator; its
        // base card and current selection replace the shared helper's values.
        AppCardSynthesisHelper.GetInstance().SetBaseCard(((AppCardSynthesisSelectListCreator)(m_card_list_creator)).GetBaseCard());
        AppCardSynthesisHelper.GetInstance().SetCardList(((AppCardSynthesisSelectListCreator)(m_card_list_creator)).GetCardList());
        // Both modes leave for the synthesis top scene after committing.
        aeSceneManager.GetInstance().ChangeScene("UI_CardSynthesisTopScene");
    }

    //==========================================================================
    /**
     @brief 選択解除ボタン
     */
    protected void OnCancelButton(aeUIButtonComponent button)
    {
        // Leaves without writing anything, so the shared helper keeps the base card and materials
        // it held before this screen.
        button.SetButtonEnabled(false);
          aeSceneManager.GetInstance().ChangeScene("UI_CardSynthesisTopScene");
    }

    //==========================================================================
    /**
     @brief ラベルの更新
     */
    protected override void UpdateMessage()
    {
        // Base mode hides the message block, so there is nothing to update.
        if (AppCardSynthesisSelectScene.GetListType() == AppCardSynthesisSelectScene.eListType.BaseCard)
        {
            return;
        }

        AppUserCard[] cards = ((AppCardSynthesisSelectListCreator)(m_card_list_creator)).GetCardList();
        AppUserCard base_card = ((AppCardSynthesisSelectListCreator)(m_card_list_creator)).GetBaseCard();

        // Cost and experience are computed for the current selection on every update.
        int synthesis_money = AppDeckHelper.GetSynthsisMoney(base_card, cards);
        int synthesis_exp = AppDeckHelper.GetSynthsisExp(base_card, cards);
        string nstr = string.Empty;
        // With no base card the level text stays empty, and the label reads only "レベル: ".
        if (base_card != null)
        {
            int max_level = AppDeckHelper.GetExpanabledLevelMaxSynthesised(base_card, cards, synthesis_exp);
            int next_level = AppDeckHelper.GetLevel(base_card.GetExp() + synthesis_exp);
            // The next level comes from total experience and is capped at the expandable maximum;
            // current level 5, a projected 9 and a cap of 8 show 8.
            if (next_level > max_level)
            {
                next_level = max_level;
            }
            // Grey when the level would not change, red when it rises; [-] ends the colour before
            // the experience gained is appended.
            string color = base_card.GetLevel() == next_level ? "[404040]" : "[ff0000]";
            nstr = base_card.GetLevel().ToString() + "→" + color + next_level.ToString() + "[-](EXP+" + AppNumber.NumToCommaString(synthesis_exp) + ")";
        }

        for (int i = 0; i < m_message.Length; ++i)
        {
            switch ((eMassageObject)i)
            {
                case eMassageObject.Select:
                    m_message[i].text = "[404040]レベル: " + nstr;
                    break;
                case eMassageObject.GetCoin:
                    {
                        // The cost is grey only when money is strictly greater than it, so equal
                        // or lower money shows red.
                        string moneytxt = (AppUser.GetUser().GetMoney() > synthesis_money ? "[404040]" : "[ff0000]") + AppNumber.NumToCommaString(synthesis_money);
                        m_message[i].text = "[404040]必要" + AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Money) + ": " + moneytxt + AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Money);
                        break;
                    }
                default:
                    break;
            }
        }
    }

    //==========================================================================
    /**
     @brief リストビュークリエイターの作成
     */
    protected override void CreateCreator()
    {
        // The creator reads the list mode and shared selection in its own constructor, then gets
        // this helper's table view, callbacks and deck.
        m_card_list_creator = new AppCardSynthesisSelectListCreator();
        m_card_list_creator.SetTableView(m_table_view);
        m_card_list_creator.SetOnCardTaped(this.OnCardTaped);
        m_card_list_creator.SetUpdateMessage(this.UpdateMessage);
        m_card_list_creator.SetDeck(AppUserCardManager.GetInstance().GetDeck());
    }

    //==========================================================================
    /**
     @brief 開放
     */
    public override void Release()
    {
        base.Release();
    }

    //==========================================================================
    /**
     @brief 使えるかどうか
     */
    public override  void SetSceneContentsActive(bool active)
    {
        // 選択解除ボタンの有効状態を切り替える
        if (m_cancel_button != null)
        {
            // The cancel button is toggled here because the base handling covers only its own
            // contents; the null check covers calls made before Initialize.
            m_cancel_button.SetButtonEnabled(active);
        }

        base.SetSceneContentsActive(active);
    }

}

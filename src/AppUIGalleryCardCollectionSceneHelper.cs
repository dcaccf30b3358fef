/*
 * Builds the gallery's card list and its counter from master card data, and applies the
 * narrow-down filter. CreateCreator keeps only cards whose gallery display date lies before the
 * server time and hands them to the list creator. The filter window is created at load time. When
 * its decide callback reports a real change, the cards are queried again and either shown or
 * replaced by the no-cards object.
 */
using System;
using UnityEngine;

public class AppUIGalleryCardCollectionSceneHelper : AppBaseCardSelectHelper
{

    /// <summary>
    /// Member names are keys into the contents table; Num names the owned/total counter.
    /// </summary>
    private enum eContentsObject
    {
        TableView,
        CloselButton,
        NoCards,

        Num,

    }

    private AppNarrowDownWindow m_narrow_down_window;
    private GameObject m_no_cards_object;

    private AppNumberComponent m_card_num;

    public AppUIGalleryCardCollectionSceneHelper()
    {

    }

    protected override void LoadInitialize()
    {
        // The creator is set up before the filter window, whose callback calls into the creator.
        CreateCreator();
        m_narrow_down_window = new AppNarrowDownWindow(OnNarrowDowned);
    }

    public override void Initialize()
    {
        base.Initialize();
        GameObject contents_parent = FindUnderPanelObject(CONTENTS_OBJECT_NAME);

        AppItemTableComponent contents_object = aeGameObject.GetComponent<AppItemTableComponent>(contents_parent);

        m_table_view = aeGameObject.GetComponent<AppCardListViewComponent>(contents_object.GetObjectFromKey(eContentsObject.TableView.ToString()));
        m_button = aeGameObject.GetComponent<aeUIButtonComponent>(contents_object.GetObjectFromKey(eContentsObject.CloselButton.ToString()));
        m_no_cards_object = contents_object.GetObjectFromKey(eContentsObject.NoCards.ToString());
        m_card_num = aeGameObject.GetComponent<AppNumberComponent>(contents_object.GetObjectFromKey(eContentsObject.Num.ToString()));
    }

    protected override void CreateCreator()
    {
        AppMasterCard[] master_cards = AppMaster.GetCard();
        DateTime today = AppMasterConfig.GetServerTime();

        // The comparison is strict, so a card whose display date equals the server time is left
        // out.
        master_cards = Array.FindAll(master_cards, serch => serch.GetGalleryDisplayDate() < today);

        m_card_list_creator = new AppCardPictureBookListCreator(master_cards);
        m_card_list_creator.SetTableView(m_table_view);
        m_card_list_creator.SetTrigger(AppCardDetailsComponent.eTrigger.Click);

        UpDateCardsNum(master_cards);
    }

    private void OnNarrowDowned()
    {
        // HasChanged also records the new state, so repeated decide taps with no change do
        // nothing.
        if (m_narrow_down_window.HasChanged())
        {
            AppCardDataInterface[] cards = AppDeckHelper.RefineCards(m_narrow_down_window.IsAll(), m_narrow_down_window.GetRarityes(), m_narrow_down_window.GetWeaponTypes());
            // With a null or empty result the list is hidden and both counter numbers are set to
            // 0.
            if (cards != null && cards.Length > 0)
            {
                m_table_view.gameObject.SetActive(true);
                m_no_cards_object.SetActive(false);
                (m_card_list_creator as AppCardPictureBookListCreator).OnNarrowDowned(cards);
                UpDateCardsNum(cards);
            }
            else
            {
                m_table_view.gameObject.SetActive(false);
                m_no_cards_object.SetActive(true);
                m_card_num.SetNumber(0);
                m_card_num.SetCommonNumber(0);
            }
        }
    }

    /// <summary>
    /// Shows owned over total: the count starts at the total and drops by one for each card the
    /// user has no record of, so 10 cards with 3 unowned show 7 and 10.
    /// </summary>
    private void UpDateCardsNum(AppCardDataInterface[] cards)
    {
        int all_count = cards.Length;
        int possess_count = all_count;

        AppUserCardManager user_cards = AppUserCardManager.GetInstance();
        for (int i = 0; i < cards.Length; i++)
        {
            if (!user_cards.HasRecord(cards[i].GetMasterID()))
            {
                possess_count--;
            }
        }

        m_card_num.SetNumber(possess_count);
        m_card_num.SetCommonNumber(all_count);
    }

    public override void Release()
    {
        base.Release();
        // The filter window is disposed and the field cleared, so a second Release skips this
        // step.
        if (m_narrow_down_window != null)
        {
            m_narrow_down_window.Dispose();
            m_narrow_down_window = null;
        }
        m_no_cards_object = null;
        m_card_num = null;
    }
}

/*
 * Builds the card list for synthesis in one of two modes, read from the select scene: choosing a
 * base card or choosing material cards. In base mode it greys out the current base card and any
 * card that is material-only, at its expandable level cap, or already in the material list. A tap
 * on a selectable card there records it as the new base and forwards the tap to the callback. In
 * material mode the base class handles selection and taps, with a limit of ten and the base card
 * still blocked. The starting base card and material list come from the shared synthesis helper.
 */
using System.Collections.Generic;
using UnityEngine;

//==============================================================================
/**
 @file    AppCardSynthesisSelectListCreator.cs
 @brief   このスクリプトは合成カード選択のリストを管理します。
 */
//==============================================================================
//==============================================================================
/**
 @brief  合成カード選択のリストクリエイター
 */
//==============================================================================
public class AppCardSynthesisSelectListCreator : AppBaseCardSelectListCreator
{
    //==========================================================================
    /**
     @name 傳んフ
     @{
     */
    //==========================================================================
    /// < リスト種別
    private AppCardSynthesisSelectScene.eListType m_list_type;

    /// < ベースカード
    private AppUserCard m_base_card;
    //==========================================================================
    /**
     @}
     */
    //==========================================================================
    //==========================================================================
    /**
     @brief 合成カード選択のリストクリエイターコンストラクタ
     */
    public AppCardSynthesisSelectListCreator()
    {
        // The mode is read once, at construction, so SetListType has to be called before the list
        // is built.
        m_list_type = AppCardSynthesisSelectScene.GetListType();

        AppUserCard[] cards = AppCardSynthesisHelper.GetInstance().GetCardList();
        // A null list from the helper becomes an empty list; otherwise the array is copied into a
        // new list, so changes here reach the helper only when written back.
        m_card_list = cards != null ? new List<AppUserCard>(cards) : new List<AppUserCard>();
        m_base_card = AppCardSynthesisHelper.GetInstance().GetBaseCard();
    }

    //==========================================================================
    /**
     @brief 初期化
     */
    public override void Initialize()
    {
        // The limit of ten also appears as the denominator of the order label in base mode.
        m_max_select_num = 10;
        base.Initialize();
    }

    //==========================================================================
    /**
     @brief カードの状態を更新する
     */
    protected override void SetSelectState(int index)
    {
        // Each call first resets the cell to None, so an earlier disabled look does not carry
        // over.
        AppDeckHelper.SetDisableState(m_cached_objects[index], AppDeckHelper.eDisableState.None);

        AppUserCard card = m_cards[index] as AppUserCard;
        // The cast to object makes this a reference comparison, so only the exact base card
        // instance is matched.
        if ((object)m_cards[index] == (object)m_base_card)
        {
            // ベースカード自身を選択した場合グレーアウトする。
            AppDeckHelper.SetDisableState(m_cached_objects[index], AppDeckHelper.eDisableState.SelectBase);
            m_is_select_state[index] = false;
            return;
        }
        
        switch (m_list_type)
        {
            case AppCardSynthesisSelectScene.eListType.BaseCard:
                // Material-only cards cannot be chosen as a base.
                if (m_cards[index].GetMaterial() == 1)
                {
                    AppDeckHelper.SetDisableState(m_cached_objects[index], AppDeckHelper.eDisableState.MaterialOnly);
                    m_is_select_state[index] = false;
                    return;
                }
                // Cards at or above their expandable level cap are marked max level and blocked.
                if (card.GetLevel() >= card.GetLevelExpandableMax())
                {
                    AppDeckHelper.SetDisableState(m_cached_objects[index], AppDeckHelper.eDisableState.MaxLevel);
                    m_is_select_state[index] = false;
                    return;
                }

                // A card already chosen as a material is blocked as a base and labelled with its
                // order; the third material, for example, gets "(3/10)" appended.
                if (m_card_list.Contains(card))
                {
                    UILabel info_label= AppDeckHelper.SetDisableState(m_cached_objects[index], AppDeckHelper.eDisableState.Select);
                    m_is_select_state[index] = false;

                    info_label.text += "\n(" + (m_card_list.IndexOf(card) + 1) + "/" + m_max_select_num + ")";
                }
                break;
            case AppCardSynthesisSelectScene.eListType.MaterialCard:
                base.SetSelectState(index);
                break;
            default:
                break;
        }
    }

    //==========================================================================
    /**
     @brief カードをタップした時
     */
    protected override void OnCardTaped(aeUIButtonComponent button)
    {
        switch (m_list_type)
        {
            case AppCardSynthesisSelectScene.eListType.BaseCard:
                // Taps on blocked cards are ignored; only selectable cards play the sound and
                // replace the base card.
                if (m_is_select_state[button.GetID()])
                {
                    aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeEnter);
                    // The base card is stored before the callback runs, so the handler can read it
                    // through GetBaseCard.
                    m_base_card = m_cards[button.GetID()] as AppUserCard;
                    if (m_card_taped != null)
                    {
                        m_card_taped(button);
                    }
                }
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
     @brief ベースカードを取得する
     */
    public AppUserCard GetBaseCard()
    {
        return m_base_card;
    }

    //==========================================================================
    /**
     @brief 開放
     */
    public override void Release()
    {
        base.Release();
        // The base card reference is dropped after the base release runs.
        m_base_card = null;
    }

}

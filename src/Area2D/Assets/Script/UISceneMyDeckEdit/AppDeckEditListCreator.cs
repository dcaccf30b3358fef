/*
 * Lists the user's non-material cards for replacing the card in the deck slot being edited.
 * SetSelectState checks each list item against the deck and the free cost and marks it as disabled
 * or selectable. Already-deployed cards are marked as swap targets. On a tap, a selectable card
 * triggers either the swap callback with a deck slot index or the change callback with a card ID.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class AppDeckEditListCreator : AppCardListCreator
{
	public delegate void OnCardChangeDelegate(int id);
	private int						m_cost_space;		// 使用可能コスト
	private OnCardChangeDelegate	m_on_card_change;
	private OnCardChangeDelegate	m_on_card_swap;
	protected bool[]				m_is_select_state;
	private List<int>				m_swap_index_list;

	/// <summary>
	/// Each user card is cast to the card-data interface that the base list works with.
	/// </summary>
	public AppDeckEditListCreator(int cost_space) : base(AppUserCardManager.GetInstance().GetNonMaterialCards().ConvertAll<AppCardDataInterface>((AppUserCard input) => { return input as AppCardDataInterface; }))
	{
		m_cost_space = cost_space;
		m_swap_index_list = new List<int>();
	}

	override public void Initialize()
	{
		base.Initialize();
		// Sized after base Initialize, so there is one flag per entry in m_cards, indexed by list
		// position.
		m_is_select_state = new bool[m_cards.Count];
	}

	/*
	 * アピアランスを設定する
	 * @param	index			表示を行いたいカードの配列インデックス
	 */
	override protected void SetAppearance(int index)
	{
		base.SetAppearance(index);

		// Every shown item starts as selectable; SetSelectState clears the flag when an exclusion
		// rule matches.
		m_is_select_state[index] = true;

		SetSelectState(index);
	}

	override public GameObject GetTableItemObject(int index, AppCardListViewComponent table_view)
	{
		// クリック時の効果音を鳴らさない
		base.GetTableItemObject(index, table_view);
		// The button's own click sound is switched off; OnCardTaped plays the enter sound itself,
		// and only for selectable cards.
		aeUIPlaySoundComponent component = aeGameObject.GetComponent<aeUIPlaySoundComponent>(m_buttons[index].gameObject);
		component.enabled = false;

		return m_cached_objects[index];
	}

	protected virtual void SetSelectState(int index)
	{
		// selected is the card ID currently in the slot being edited.
		int selected = m_deck[AppDeckEditHelper.GetSelectIndex()];

		// The state is reset to None first so a cached object does not keep a state from an
		// earlier check.
		AppDeckHelper.SetDisableState(
			m_cached_objects[index],
			AppDeckHelper.eDisableState.None
			);

		AppUserCard user_card = m_cards[index] as AppUserCard;

		// 選択除外条件
		if (user_card.GetID() == selected)
		{
			AppDeckHelper.SetDisableState(
				m_cached_objects[index],
				AppDeckHelper.eDisableState.Changeing
				);

			m_is_select_state[index] = false;
			return;
		}

		if (m_cards[index].GetMaterial() > 0)
		{
			AppDeckHelper.SetDisableState(
				m_cached_objects[index],
				AppDeckHelper.eDisableState.MaterialOnly
				);

			m_is_select_state[index] = false;
			return;
		}

		for (int i = 0; i < m_deck.Length; ++i)
		{
			// 他の枠に別カードIDで同じマスターIDのカードがある場合
			if (i == AppDeckEditHelper.GetSelectIndex()) { continue; }

			AppUserCard user_card2 = AppUserCardManager.GetInstance().GetCardData(m_deck[i]);
			// A card sharing a master ID with a card in another slot is blocked unless it is that
			// same card.
			if (user_card2.GetMasterID() == m_cards[index].GetMasterID() && !user_card2.Equals((object)m_cards[index]))
			{
				AppDeckHelper.SetDisableState(
					m_cached_objects[index],
					AppDeckHelper.eDisableState.SameCardSelected
					);

				m_is_select_state[index] = false;
				return;
			}
		}

		//  空きスペース以上のコストの場合
		if (m_cards[index].GetCost() > m_cost_space)
		{
			AppDeckHelper.SetDisableState(
				m_cached_objects[index],
				AppDeckHelper.eDisableState.CostOver
				);

			m_is_select_state[index] = false;
			return;
		}

		int user_card_id = user_card.GetID();
		for (int i = 0; i < m_deck.Length; ++i)
		{
			// 既にデッキに編成されているカードの場合
			if (m_deck[i] == user_card_id && user_card_id != selected)
			{
				// 交換対象になる
				AppDeckHelper.SetDisableState(
					m_cached_objects[index],
					AppDeckHelper.eDisableState.Change
					);

				// The Contains check keeps a redrawn item from being added twice.
				if (!m_swap_index_list.Contains(index))
				{
					m_swap_index_list.Add(index);
				}
			}
		}
	}

	protected override void OnCardTaped(aeUIButtonComponent button)
	{
		// The button ID is the item's list index, which is also used for m_is_select_state and
		// m_cards.
		if (!m_is_select_state[button.GetID()])
		{
			return;
		}

		AppUserCard user_card = m_cards[button.GetID()] as AppUserCard;
		aeSoundManager.GetSE().Play(aeSoundFileName.eList.SeEnter);

		// 交換対象カードの場合
		if (m_swap_index_list.Contains(button.GetID()))
		{
			// The swap callback receives the deck slot holding this card, while the change
			// callback below receives a card ID.
			int index = Array.IndexOf(m_deck, user_card.GetID());

			if (null != m_on_card_swap)
			{
				m_on_card_swap(index);
			}
		}
		// 通常差し替えの場合
		else
		{
			if (null != m_on_card_change)
			{
				m_on_card_change(user_card.GetID());
			}
		}
	}

	public void SetOnCardChange(OnCardChangeDelegate on_card_change)
	{
		m_on_card_change = on_card_change;
	}

	public void SetOnCardSwap(OnCardChangeDelegate on_card_swap)
	{
		m_on_card_swap = on_card_swap;
	}
}

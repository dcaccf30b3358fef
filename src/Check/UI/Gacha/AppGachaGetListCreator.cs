/*
 * Drives the card list for the gacha result screen. SetCardList stores the cards, their "new"
 * flags and the row count. SetAppearance styles each cached row and switches its New marker on or
 * off from the flag at the same index. m_is_new is static, so every instance shares the most
 * recent flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppGachaGetListCreator : AppCardListCreator {
	static bool[] m_is_new = null;

	public void SetCardList( AppUserCard[] cards, bool[] is_new ){
		m_cards = new List<AppUserCard>(cards).ConvertAll(card => card as AppCardDataInterface);
		m_is_new = is_new ;
		m_contents_count = cards.Length;
	}

	protected override void SetAppearance(int index){
		AppDeckHelper.AppearanceSetting(m_cards[index], m_cached_objects[index], m_deck,
			AppDeckHelper.eCardListStatus.Status,
			AppDeckHelper.eCardListStatus.Set
		);

	var items = aeGameObject.GetComponent<AppItemTableComponent>(m_cached_objects[index]);
        var new_text = items.GetObjectFromKey(AppDeckHelper.eCardListStatus.New.ToString());
		// An index beyond the flags array leaves the marker as it is.
		if( index >= 0 && index < m_is_new.Length ) {
			if( m_is_new[index] ){
				new_text.SetActive(true);	
			} else {
				new_text.SetActive(false);
			}
		}
	}
}

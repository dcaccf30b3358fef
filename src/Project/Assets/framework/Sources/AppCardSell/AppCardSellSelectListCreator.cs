/*
 * Builds the selectable card list for selling from the cards held by AppCardSellHelper. It allows
 * up to 10 selections and applies the status-style appearance to each cached card object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppCardSellSelectListCreator : AppBaseCardSelectListCreator
{
	#region methods
	public AppCardSellSelectListCreator()
	{
		AppUserCard[] card_list = AppCardSellHelper.GetInstance().GetCardList();
		// A null array from the helper becomes an empty list, so the base always has a list to
		// work with.
		m_card_list = (card_list != null) ? new List<AppUserCard>( card_list ) : new List<AppUserCard>();
	}
	protected override void SetAppearance( int index )
	{
		base.SetAppearance( index );
		AppDeckHelper.AppearanceSetting( m_cards[index], m_cached_objects[index], AppDeckHelper.eCardListStatus.Status );
	}
	#region オーバーライド

	public override void Initialize()
	{
		m_max_select_num = 10;
		base.Initialize();
	}

	public override void Release()
	{
		base.Release();
	}

	#endregion
	#endregion
}

/*
 * Snapshots the user's coin, exp, rank and the exp thresholds around that rank, plus the level and
 * exp of each deck card, at construction, before clear results are applied. The snapshot copies
 * are then advanced step by step through AddExp and AddCoin, while GetRewordExp compares the live
 * user exp with the stored value. SetGrowData fills each card's after values from the response's
 * deck_cards, in deck order.
 */
using UnityEngine;
using System;

//表情アニメがあるのでレスポンスで一次保存しておく
public class AppUserStageClear : aeBase
{
    //! カードごとの成長データ
    public class CardGrowData
    {
        public int USER_CARD_ID;
        public int RESOURCE_ID;
        public AppSkillDataHelper.eBubleAttackType BUBLE_ATTACK_TYPE;
        public string   SKILL_NAME;
        public int      MAX_LEVEL;	//!< 最大レベル

        public int      PREVIOUS_LEVEL; //!< 成長前のレベル
        public int      PREVIOUS_EXP; //!< 成長前の経験値

        public int      AFTER_LEVEL;  //!< 成長後のレベル
        public int      AFTER_EXP;    //!< 成長後の経験値
    }


	private int m_previous_coin;
	private int m_previous_exp;
	private int m_previous_rank;
	private int m_previous_requement_exp;
    private int m_previous_cleard_exp;
    private CardGrowData[] m_card_grow_data;

	public AppUserStageClear( aeJson.aeJsonData json )
	{
		// ユーザー情報を記録しておく
		m_previous_coin = AppUser.GetUser().GetMoney();
		m_previous_exp  = AppUser.GetUser().GetExp();
		m_previous_rank = AppUser.GetUser().GetRank();
		// The threshold for the current rank is the target, and the one for rank-1 is the start of
		// the current band; GetNowExpProgress measures between them.
		m_previous_requement_exp = AppPlayerStatusHelper.GetRankUpExp( AppUser.GetUser().GetRank() );
        m_previous_cleard_exp = AppPlayerStatusHelper.GetRankUpExp( AppUser.GetUser().GetRank() - 1 );

        // 現在のデッキの情報をリストアップ
        int[] deck = AppUserCardManager.GetInstance().GetDeck();
        // One entry per deck slot, in the same order as the deck. Every deck ID must resolve to a
        // card in the manager.
        m_card_grow_data = Array.ConvertAll( deck, ( int card_id )=> {

            CardGrowData data = new CardGrowData();

            // 共通の情報
            AppUserCard user_card = AppUserCardManager.GetInstance().GetCardData( card_id );

            data.USER_CARD_ID = user_card.GetID();
            data.PREVIOUS_LEVEL = user_card.GetLevel();
            data.PREVIOUS_EXP = user_card.GetExp();
            data.RESOURCE_ID = user_card.GetResourceID();
            data.BUBLE_ATTACK_TYPE = user_card.GetAttackType();

            AppMasterCardSkill skill = AppDeckHelper.GetCardSkill( user_card );
            data.SKILL_NAME = skill.GetTitle();
            data.MAX_LEVEL = user_card.GetLevelMax();
        
            return data;
        } );
	}
	
	override public void Dispose()
	{					
		base.Dispose();
	}
	
	public int GetPreviousCoin()
	{
		return m_previous_coin;
	}
	
	public int GetPreviousRank()
	{
		return m_previous_rank;
	}
	
	public int GetRewordExp()
	{
		// AddExp raises m_previous_exp, so once exp has been added this returns only the part not
		// yet added.
		return (AppUser.GetUser().GetExp() - m_previous_exp);
	}
	
	public float GetPrevExpProgress()
	{
		return AppPlayerStatusHelper.GetExpGaugeValue( m_previous_rank, m_previous_exp );
	}
	
	public float GetNowExpProgress()
	{
        // For example, with a band from 100 to 250 and exp 175, the result is (175-100)/(250-100)
        // = 0.5. The float cast keeps the division from truncating to 0.
        return ( (float)m_previous_exp - m_previous_cleard_exp) / ( m_previous_requement_exp - m_previous_cleard_exp);
	}
	
    /// <summary>
    /// 経験値を加算し、ランクアップしたら true を返す
    /// </summary>
	public bool AddExp( int add_exp )
	{
		m_previous_exp += add_exp;
		// At most one rank-up per call. With a threshold of 250, adding 400 to 100 reaches 500,
		// advances one rank, and moves the band start to 250.
		if( m_previous_exp >= m_previous_requement_exp )
		{
			m_previous_rank++;
            m_previous_cleard_exp = m_previous_requement_exp;
            m_previous_requement_exp = AppPlayerStatusHelper.GetRankUpExp( m_previous_rank );

            return true;
        }
        return false;
	}

    /// <summary>
    /// 更新後のデッキの成長データをセットする
    /// </summary>
    public void SetGrowData( aeJson.aeJsonData data )
    {
        for( int i = 0; i < m_card_grow_data.Length; ++i )
        {
            // Expects deck_cards in the same order and count as the deck captured at construction.
            m_card_grow_data[i].AFTER_EXP = (int)data["deck_cards"][i]["exp"];
            m_card_grow_data[i].AFTER_LEVEL = (int)data["deck_cards"][i]["level"];
        }
    }

    public void AddCoin( int add_coin )
    {
        m_previous_coin += add_coin; 
    }

    /// <summary>
    /// デッキカードの成長データを取得
    /// </summary>
    public CardGrowData[] GetCardStatus()
    {
        return m_card_grow_data;
    }
}

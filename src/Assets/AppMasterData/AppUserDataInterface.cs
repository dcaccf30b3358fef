/*
 * Holds the player's account state: rank, experience, stamina, currencies, tickets, deck cost and
 * card capacity. All of it is read from JSON in the constructor except the login-bonus flag. Plain
 * setters overwrite values afterwards. SetCurrentStamina is the only setter that changes its
 * input: it caps the value at the maximum stamina.
 */
using UnityEngine;

public class AppUserData
{
	// properties
	private int m_user_id;
	private int m_rank;
	private int m_exp;
	private int m_max_stamina;
	private int m_current_stamina;
	private System.DateTime m_stamina_recovery_time;
	private int m_stone;
	private int m_free_stone;
	private int m_money;
	private int m_free_gacha_point;
	private int m_gacha_ticket;
	private int m_deck_cost;
	private int m_continue_ticket;
	private int m_heal_ticket;
	private int m_card_possession_max;
	/// <summary>
	/// Not read from JSON, so it starts false until SetLoginBonusChecked is called.
	/// </summary>
	private bool m_has_login_bonus_checked;
	
	// public operator
	public AppUserData(aeJson.aeJsonData json)
	{
		m_user_id					= (int)json ["user_id"];
		m_rank						= (int)json ["rank"];
		m_exp						= (int)json ["exp"];
		m_max_stamina				= (int)json ["stamina_max"];
		m_current_stamina			= (int)json ["stamina_current"];
		// The value is turned into text and parsed with DateTime.Parse, which throws
		// FormatException on text it cannot read.
		m_stamina_recovery_time		= System.DateTime.Parse (json ["stamina_recovery_time"].ToString());
		m_stone						= (int)json ["stone"];
		m_free_stone				= (int)json ["free_stone"];
		m_money						= (int)json ["money"];
		m_free_gacha_point			= (int)json ["gacha_point"];
		m_gacha_ticket				= (int)json ["gacha_ticket"];
		m_deck_cost					= (int)json ["cost"];
		m_continue_ticket			= (int)json ["continue_ticket"];
		m_heal_ticket				= (int)json ["heal_ticket"];
		m_card_possession_max		= (int)json ["card_possession_max"];
	}
	public int GetUserID()
	{
		return m_user_id;
	}
	public int GetRank()
	{
		return m_rank;
	}
	public void SetRank(int rank)
	{
		m_rank = rank;
	}
	public int GetExp()
	{
		return m_exp;
	}
	public void SetExp(int exp)
	{
		m_exp = exp;
	}
	public int GetMaxStamina()
	{
		return m_max_stamina;
	}
	/// <summary>
	/// Lowering the maximum does not reduce a current stamina that is already above it.
	/// </summary>
	public void SetMaxStamina(int stamina)
	{
		m_max_stamina = stamina;
	}
	public int GetCurrentStamina()
	{
		return m_current_stamina;
	}
	/// <summary>
	/// Caps only at the top: with a maximum of 100, a value of 120 is stored as 100. Negative
	/// values are stored unchanged.
	/// </summary>
	public void SetCurrentStamina(int stamina)
	{
		if (stamina > m_max_stamina) {
			stamina = m_max_stamina;
		}
		m_current_stamina = stamina;
	}
	public System.DateTime GetStaminaRecoveryTime()
	{
		return m_stamina_recovery_time;
	}
	public void SetStaminaRecoveryTime(System.DateTime time)
	{
		m_stamina_recovery_time = time;
	}
	public int GetStone()
	{
		return m_stone;
	}
	public void SetStone(int stone)
	{
		m_stone = stone;
	}
	public int GetFreeStone()
	{
		return m_free_stone;
	}
	public void SetFreeStone(int free_stone)
	{
		m_free_stone = free_stone;
	}
	/// <summary>
	/// Adds paid and free stones, so 30 paid and 20 free give 50.
	/// </summary>
	public int GetAllStone()
	{
		return m_free_stone + m_stone;
	}
	public int GetMoney()
	{
		return m_money;
	}
	public void SetMoney(int money)
	{
		m_money = money;
	}
	public int GetFreeGachaPoint()
	{
		return m_free_gacha_point;
	}
	public void SetFreeGachaPoint(int free_gacha_point)
	{
		m_free_gacha_point = free_gacha_point;
	}
	public int GetGachaTicket()
	{
		return m_gacha_ticket;
	}
	public void SetGachaTicket(int gacha_ticket)
	{
		m_gacha_ticket = gacha_ticket;
	}
	public int GetDeckCost()
	{
		return m_deck_cost;
	}
	/// <summary>
	/// Sets the value that GetDeckCost returns.
	/// </summary>
	public void SetCost(int deck_cost)
	{
		m_deck_cost = deck_cost;
	}
	public int GetContinueTicket()
	{
		return m_continue_ticket;
	}
	public void SetContinueTicket(int continue_ticket)
	{
		m_continue_ticket = continue_ticket;
	}
	public int GetHealTicket()
	{
		return m_heal_ticket;
	}
	public void SetHealTicket(int count)
	{
		m_heal_ticket = count;
	}
	public bool HasLoginBonusChecked ()
	{
		return m_has_login_bonus_checked;
	}
	public void SetLoginBonusChecked(bool login_bonus_checked)
	{
		m_has_login_bonus_checked = login_bonus_checked;
	}
	/// <summary>
	/// Returns the card possession maximum loaded from "card_possession_max", not a count of cards
	/// owned.
	/// </summary>
	public int GetCardPossession()
	{
		return m_card_possession_max;
	}
	public void SetCardPossession(int card_possession)
	{
		m_card_possession_max = card_possession;
	}
}

/*
 * Keeps process-wide configuration in static fields, so every caller sees the last value set and
 * nothing is tied to an instance. Each group pairs static setters with getters; until a setter
 * runs, the numbers read 0 and the review flag false. The server clock is anchored to
 * Time.realtimeSinceStartup when set, and GetLocalTime adds the real time elapsed since then. The
 * gallery defaults come from one comma list split into four ids.
 */
using UnityEngine;
using System;

/// <summary>
/// ログイン時にサーバから受け取る設定値(上限値、強化・売却の係数など)とサーバ時間.
/// </summary>
public class AppMasterConfig : aeBase
{
	/// <summary>
	/// Before SetServerTime runs, this holds DateTime.Now taken when the class is first
	/// initialized, with set_at 0, so GetLocalTime adds the whole realtimeSinceStartup to it.
	/// </summary>
	private static DateTime	m_server_time			= DateTime.Now;		///< 最後に受け取ったサーバ時間
	private static float	m_server_time_set_at	= 0f;				///< サーバ時間を受け取った時の経過時間(realtimeSinceStartup)

	/// <summary>
	/// Filled only by SetDefaultGalleryData, all four ids at once.
	/// </summary>
	private static int		m_default_gallery_bg;						///< ギャラリー初期背景ID
	private static int		m_default_gallery_cloth;					///< ギャラリー初期衣装ID
	private static int		m_default_gallery_hair;						///< ギャラリー初期髪型ID
	private static int		m_default_gallery_possession;				///< ギャラリー初期所持品ID
	private static bool		m_inreview;									///< 審査用か

	private static int		m_healing_interval;							///< スタミナ回復間隔(秒)
	private static int		m_normal_synthesis_value;					///< 強化 N素材の経験値
	private static int		m_rare_synthesis_value;						///< 強化 R素材の経験値
	private static int		m_srare_synthesis_value;					///< 強化 SR素材の経験値
	private static int		m_exp_margin;								///< 強化 経験値の倍率
	private static int		m_normal_sell_value;						///< 売却 Nの売却額
	private static int		m_rare_sell_value;							///< 売却 Rの売却額
	private static int		m_srare_sell_value;							///< 売却 SRの売却額
	private static int		m_money_margin;								///< 売却 経験値の倍率
	private static int		m_material_bounus;							///< 強化 素材ボーナス(%)
	private static int		m_weapon_bounus;							///< 強化 属性一致ボーナス(%)
	private static int		m_same_card_bounus;							///< 強化 同カードボーナス(%)
	private static int		m_synthesis_fix_value1;						///< 強化 費用の固定値1
	private static int		m_synthesis_fix_value2;						///< 強化 費用の固定値2

	private static int		m_max_user_rank;							///< 上限 ユーザーランク
	private static int		m_max_stone;								///< 上限 聖石
	private static int		m_max_money;								///< 上限 コイン
	private static int		m_max_present_count;						///< 上限 プレゼント数
	private static int		m_max_card_count;							///< 上限 カード所持数
	private static int		m_max_stamina_item_count;					///< 上限 回復アイテム
	private static int		m_max_continue_item_count;					///< 上限 復活アイテム
	private static int		m_max_gacha_item_count;						///< 上限 ガチャチケ
	private static int		m_max_gacha_point;							///< 上限 ガチャコイン
	private static int		m_max_stamina;								///< 上限 スタミナ

	private static int		m_card_possession_price;					///< カード所持枠追加 聖石の数
	private static int		m_card_possession_add_count;				///< カード所持枠追加 追加される枠の数

#region Time
	/// <summary>
	/// サーバ時間の設定.
	/// </summary>
	/// <param name="server_time">サーバ時間("yyyy-MM-dd HH:mm:ss").</param>
	public static void SetServerTime( string server_time )
	{
		// Both fields are written together so the elapsed offset in GetLocalTime starts from zero
		// at the moment the server time is recorded.
		m_server_time = AppDateTime.DateParse( server_time );
		m_server_time_set_at = Time.realtimeSinceStartup;
	}
	/// <summary>
	/// 最後に受け取ったサーバ時間.
	/// </summary>
	public static DateTime GetServerTime()
	{
		// Returns the stored value only, without the elapsed offset GetLocalTime adds.
		return m_server_time;
	}
	/// <summary>
	/// 現在時間(サーバ時間を受け取ってからの経過時間を足したもの).
	/// </summary>
	public static DateTime GetLocalTime()
	{
		// Example: server time 12:00:00 set at realtime 30 s and read at realtime 95 s returns
		// 12:01:05; Time.timeScale does not affect it, since realtimeSinceStartup is unscaled.
		return m_server_time.AddSeconds( Time.realtimeSinceStartup - m_server_time_set_at );
	}
#endregion

#region Gallery
	/// <summary>
	/// ギャラリーの初期アイテムの設定.
	/// </summary>
	/// <param name="items">"背景ID,衣装ID,髪型ID,所持品ID".</param>
	public static void SetDefaultGalleryData( string items )
	{
		// Example: " 3, 5,7 ,9" splits into four parts that trim and parse to bg 3, cloth 5, hair
		// 7, possession 9. Fewer than four parts throws IndexOutOfRangeException, a non-integer
		// part throws FormatException, parts past the fourth are ignored, and a failure at one
		// part leaves the earlier fields already overwritten.
		string[] ids = items.Split( ',' );
		m_default_gallery_bg			= int.Parse( ids[0].Trim() );
		m_default_gallery_cloth			= int.Parse( ids[1].Trim() );
		m_default_gallery_hair			= int.Parse( ids[2].Trim() );
		m_default_gallery_possession	= int.Parse( ids[3].Trim() );
	}
	public static int GetDefaultGalleryBG()			{ return m_default_gallery_bg; }
	public static int GetDefaultGalleryCloth()		{ return m_default_gallery_cloth; }
	public static int GetDefaultGalleryHair()		{ return m_default_gallery_hair; }
	public static int GetDefaultGalleryPossession()	{ return m_default_gallery_possession; }
#endregion

#region Review
	public static void SetInreview( bool inreview )	{ m_inreview = inreview; }
	public static bool IsInreview()					{ return m_inreview; }
#endregion

#region Stamina
	/// <summary>
	/// Stored as given in seconds; a zero or negative value is not rejected here.
	/// </summary>
	public static void SetHealingInterval( int interval )	{ m_healing_interval = interval; }
	public static int GetHealingInterval()					{ return m_healing_interval; }
#endregion

#region Synthesis
	public static void SetNormalSynthesisValue( int value )	{ m_normal_synthesis_value = value; }
	public static void SetRareSynthesisValue( int value )	{ m_rare_synthesis_value = value; }
	public static void SetSrareSynthesisValue( int value )	{ m_srare_synthesis_value = value; }
	public static void SetExpMargin( int value )			{ m_exp_margin = value; }
	/// <summary>
	/// Bonus values are stored as the integer percent given, e.g. 10 for 10%, and handed back
	/// unconverted as 10f.
	/// </summary>
	public static void SetMaterialBounus( int value )		{ m_material_bounus = value; }
	public static void SetWeaponBounus( int value )			{ m_weapon_bounus = value; }
	public static void SetSameCardBounus( int value )		{ m_same_card_bounus = value; }
	public static void SetSynthesisFixValue1( int value )	{ m_synthesis_fix_value1 = value; }
	public static void SetSynthesisFixValue2( int value )	{ m_synthesis_fix_value2 = value; }

	/// <summary>
	/// These getters widen the stored int to float, so callers get whole-number floats, e.g. 150
	/// becomes 150f.
	/// </summary>
	public static float GetNormalSynthesisValue()	{ return m_normal_synthesis_value; }
	public static float GetRareSynthesisValue()		{ return m_rare_synthesis_value; }
	public static float GetSrareSynthesisValue()	{ return m_srare_synthesis_value; }
	/// <summary>
	/// Unlike the neighbouring getters this returns int, as do GetSynthesisFixValue1 and the sell
	/// getters.
	/// </summary>
	public static int GetExpMargin()				{ return m_exp_margin; }
	public static float GetMaterialBounus()			{ return m_material_bounus; }
	public static float GetWeaponBounus()			{ return m_weapon_bounus; }
	public static float GetSameCardBounus()			{ return m_same_card_bounus; }
	public static int GetSynthesisFixValue1()		{ return m_synthesis_fix_value1; }
#endregion

#region Sell
	public static void SetNormalSellValue( int value )	{ m_normal_sell_value = value; }
	public static void SetRareSellValue( int value )	{ m_rare_sell_value = value; }
	public static void SetSrareSellValue( int value )	{ m_srare_sell_value = value; }
	/// <summary>
	/// Stored and returned as the same int; no scaling is applied here.
	/// </summary>
	public static void SetMoneyMargin( int value )		{ m_money_margin = value; }

	public static int GetNormalSellValue()	{ return m_normal_sell_value; }
	public static int GetRareSellValue()	{ return m_rare_sell_value; }
	public static int GetSrareSellValue()	{ return m_srare_sell_value; }
	public static int GetMoneyMargin()		{ return m_money_margin; }
#endregion

#region Max
	/// <summary>
	/// Every cap setter overwrites unconditionally; the last call wins.
	/// </summary>
	public static void SetMaxUserRank( int value )			{ m_max_user_rank = value; }
	public static void SetMaxStone( int value )				{ m_max_stone = value; }
	public static void SetMaxMoney( int value )				{ m_max_money = value; }
	public static void SetMaxPresentCount( int value )		{ m_max_present_count = value; }
	public static void SetMaxCardCount( int value )			{ m_max_card_count = value; }
	public static void SetMaxStaminaItemCount( int value )	{ m_max_stamina_item_count = value; }
	public static void SetMaxContinueItemCount( int value )	{ m_max_continue_item_count = value; }
	public static void SetMaxGachaItemCount( int value )	{ m_max_gacha_item_count = value; }
	public static void SetMaxGachaPoint( int value )		{ m_max_gacha_point = value; }
	public static void SetMaxStamina( int value )			{ m_max_stamina = value; }

	/// <summary>
	/// Each cap is returned as set; nothing in this class clamps other values to it.
	/// </summary>
	public static int GetMaxStone()					{ return m_max_stone; }
	public static int GetMaxMoney()					{ return m_max_money; }
	public static int GetMaxCardCount()				{ return m_max_card_count; }
	public static int GetMaxStaminaItemCount()		{ return m_max_stamina_item_count; }
	public static int GetMaxContinueItemCount()		{ return m_max_continue_item_count; }
	public static int GetMaxGachaItemCount()		{ return m_max_gacha_item_count; }
	public static int GetMaxGachaPoint()			{ return m_max_gacha_point; }
#endregion

#region CardPossession
	/// <summary>
	/// Sets price and slot count together; there are no separate setters for them.
	/// </summary>
	public static void SetCardPossessionShop( int price, int add_count )	{ m_card_possession_price = price; m_card_possession_add_count = add_count; }

	/// <summary>
	/// Both return 0 until SetCardPossessionShop runs.
	/// </summary>
	public static int GetCardPossessionPrice()		{ return m_card_possession_price; }
	public static int GetCardPossessionAddCount()	{ return m_card_possession_add_count; }
#endregion
}

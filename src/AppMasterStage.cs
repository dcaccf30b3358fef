/*
 * Holds one stage definition built from a JSON row plus a separate wave-count table. The
 * constructor copies the scalar fields and combines three coordinates into a position. It then
 * fills four drop-reward slots and one completion reward through CreateDropItem. Last, it looks up
 * the wave count using the stage id as a string. Dispose clears the drop-item array after the base
 * cleanup, so GetDropItems returns null afterwards.
 */
using UnityEngine;

/// <summary>
/// ステージ一覧のマスター.
/// </summary>
public class AppMasterStage : aeBase
{
	/// <summary>
	/// The constructor reads exactly this many drop_item_N key groups, numbered from 1, so changing
	/// the value changes which keys are read.
	/// </summary>
	private const int DROP_ITEM_NUM = 4;							///< ドロップアイテムの枠数

	/// <summary>
	/// ドロップアイテム(報酬)の内容.
	/// </summary>
	public struct stDropItem
	{
		/// <summary>
		/// Resolved through AppItemCategory.GetItemCategory from the raw category_id integer.
		/// </summary>
		public AppItemCategory.eItemCategoryID	ItemCategory;	///< カテゴリ
		public int								ItemId;			///< アイテムID
		public int								ItemCount;		///< 個数
	}

	/// <summary>
	/// ドロップアイテムのカテゴリ: 設定なし.
	/// </summary>
	public static class DROPITEM_CATEGORY
	{
		/// <summary>
		/// This constant and eStageDropItemType.Non both equal eItemCategoryID.None, so comparisons
		/// against either behave the same.
		/// </summary>
		public const AppItemCategory.eItemCategoryID INVALID = AppItemCategory.eItemCategoryID.None;
	}

	/// <summary>
	/// ドロップアイテムの種類: 無し.
	/// </summary>
	public static class eStageDropItemType
	{
		public const AppItemCategory.eItemCategoryID Non = AppItemCategory.eItemCategoryID.None;
	}

	private int				m_id;						///< ステージID
	private int				m_area_id;					///< エリアID
	private int				m_release_id;				///< 解放条件のステージID(0:最初から解放)
	private string			m_name;						///< ステージ名
	private string			m_note;						///< ステージ番号などの表記
	private int				m_start_adv;				///< 開始前のシナリオID
	private int				m_end_adv;					///< クリア後のシナリオID
	/// <summary>
	/// This is not read from the stage row. The constructor fills it last from the separate wave
	/// table and defaults it to 0.
	/// </summary>
	private int				m_wave_num;					///< ウェーブ数
	private int				m_difficulty;				///< 難易度
	private int				m_stamina;					///< 消費スタミナ
	private int				m_money;					///< クリア報酬のコイン
	private int				m_gacha_point;				///< クリア報酬のガチャコイン
	private string			m_chara_model_id;			///< キャラクターの衣装モデル
	private string			m_chara_hair_model_id;		///< キャラクターの髪型モデル
	private string			m_chara_type;				///< キャラクターの配置タイプ
	private string			m_bg_model_id;				///< 背景モデル
	private int				m_bg_color;					///< 背景の時間帯(eTimeZone)
	private Vector3			m_position;					///< キャラクターの位置
	private float			m_angle_y;					///< キャラクターの向き
	private stDropItem[]	m_drop_items;				///< ドロップアイテム(1～4)
	private stDropItem		m_comp_item;				///< コンプリート報酬

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">ステージのJson データ</param>
	/// <param name="wave">ステージIDごとのウェーブ数(wave_list)</param>
	public AppMasterStage( aeJson.aeJsonData json, aeJson.aeJsonData wave )
	{
		m_id					= (int)json["id"];
		m_area_id				= (int)json["area_id"];
		m_release_id			= (int)json["release_id"];
		m_name					= (string)json["name"];
		m_note					= (string)json["note"];
		m_start_adv				= (int)json["start_adv"];
		m_end_adv				= (int)json["end_adv"];
		m_difficulty			= (int)json["difficulty"];
		m_stamina				= (int)json["stamina"];
		m_money					= (int)json["money"];
		m_gacha_point			= (int)json["gacha_point"];
		m_chara_model_id		= (string)json["chara_model_id"];
		m_chara_hair_model_id	= (string)json["chara_hair_model_id"];
		m_chara_type			= (string)json["chara_type"];
		m_bg_model_id			= (string)json["bg_model_id"];
		m_bg_color				= (int)json["bg_color"];
		// The three coordinates arrive as separate doubles and are narrowed into one Vector3.
		// angle_y is the only rotation stored.
		m_position				= new Vector3( (float)(double)json["position_x"], (float)(double)json["position_y"], (float)(double)json["position_z"] );
		m_angle_y				= (float)(double)json["angle_y"];

		// Slot i reads keys with suffix i + 1. Slot 0 uses drop_item_1_category_id,
		// drop_item_1_item_id and drop_item_1_count, and slot 3 uses the drop_item_4_ keys.
		m_drop_items = new stDropItem[ DROP_ITEM_NUM ];
		for( int i = 0; i < m_drop_items.Length; i++ )
		{
			m_drop_items[i] = CreateDropItem( json, "drop_item_" + ( i + 1 ) );
		}
		// The completion reward uses the same three-key layout with the prefix comp_item.
		m_comp_item = CreateDropItem( json, "comp_item" );

		// The wave table is keyed by the stage id as a string, so stage 1203 is looked up under
		// "1203". A null table or a missing key gives 0 waves instead of an error.
		string key = m_id.ToString();
		m_wave_num = ( wave != null && wave.IsExistProperty( key ) ) ? (int)wave[ key ] : 0;
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		// Only the array is cleared. m_comp_item is a struct held by value and stays as it is.
		m_drop_items = null;
	}

	/// <summary>
	/// 報酬の読み込み("[prefix]_category_id", "[prefix]_item_id", "[prefix]_count").
	/// </summary>
	private static stDropItem CreateDropItem( aeJson.aeJsonData json, string prefix )
	{
		// A new struct is built on each call and returned by value, so the slots never share
		// state.
		stDropItem item = new stDropItem();
		item.ItemCategory	= AppItemCategory.GetItemCategory( (int)json[ prefix + "_category_id" ] );
		item.ItemId			= (int)json[ prefix + "_item_id" ];
		item.ItemCount		= (int)json[ prefix + "_count" ];
		return item;
	}

	public int GetId()						{ return m_id; }
	public int GetAreaId()					{ return m_area_id; }
	public int GetReleaseId()				{ return m_release_id; }
	public string GetName()					{ return m_name; }
	public string GetNote()					{ return m_note; }
	public int GetStartAdv()				{ return m_start_adv; }
	public int GetEndAdv()					{ return m_end_adv; }
	public int GetWaveNum()					{ return m_wave_num; }
	public int GetDifficulty()				{ return m_difficulty; }
	public int GetStamina()					{ return m_stamina; }
	public int GetMoney()					{ return m_money; }
	public int GetGachaPoint()				{ return m_gacha_point; }
	public string GetCharaModelId()			{ return m_chara_model_id; }
	public string GetCharaHairModelId()		{ return m_chara_hair_model_id; }
	public string GetCharaType()			{ return m_chara_type; }
	public string GetBGModelId()			{ return m_bg_model_id; }
	public int GetBGColor()					{ return m_bg_color; }
	public Vector3 GetPosition()			{ return m_position; }
	public float GetAngleY()				{ return m_angle_y; }
	/// <summary>
	/// Returns the internal array itself, so a caller that writes into it changes this stage's drop
	/// items. It returns null after Dispose.
	/// </summary>
	public stDropItem[] GetDropItems()		{ return m_drop_items; }
	public stDropItem GetCompItem()			{ return m_comp_item; }
};

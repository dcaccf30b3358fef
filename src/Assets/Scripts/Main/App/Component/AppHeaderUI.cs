/*
 * Singleton header status bar showing rank, experience gauge, jewels, coins and stamina.
 * Initialize registers the header layer, creates the status prefab instance (the prefab is loaded
 * only once) and binds ten widgets, whose item-table indices are the eControlObjectID values. The
 * INIT flag is switched on only when the instance exists. AppryPlayerData pulls every value from
 * the current user and the experience master table, while the other Appry methods and
 * SetStaminaHealGaugeValues each push a single value. All of these dereference the bound widgets,
 * so InitializePlayerStatusObject has to succeed first.
 */
using UnityEngine;

/// <summary>
/// ヘッダUIをコントロールするクラス
/// </summary>
public class AppHeaderUI : AppBaseHederFooter
{
	/// <summary>
	/// The values 0 to 9 are read as item-table indices, so their order must match the prefab's
	/// table.
	/// </summary>
	private enum eControlObjectID
	{
		Rank		= 0,
		RankGauge	,
		Jewel		,
		Coin		,
		StaminaNow	,
		StaminaMax	,
		StaminaSec	,
		StaminaMin	,
		StaminaGauge,
		NextExp		,
	}

	private	const	string				STATUS_OBJECT_PATH	= "2D/UI/Prefab/UIP_Co_StatusBar";		// ステータスオブジェクトのパス

	// オブジェクト参照系
	private AppNumberComponent  		m_rank_level;
	private aeUISliderComponent 		m_rank_gauge;
	private AppNumberComponent  		m_jewel;
	private AppNumberComponent  		m_coin;
	private AppNumberComponent  		m_stamina_now;
	private AppNumberComponent  		m_stamina_max;
	private APP2DIndicativeComponent 	m_stamina_sec;
	private APP2DIndicativeComponent  	m_stamina_min;
	private aeUISliderComponent 		m_stamina_gauge;
	private AppNumberComponent  		m_next_exp;

	/// <summary> インスタンス </summary>
	private	static	AppHeaderUI			m_instance;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public	AppHeaderUI()
	{
	}

	public	override	void	Initialize()
	{
		this.Regist( "_AppHeaderRoot", "_AppHeaderCamera", "_AppHeaderPanel" );
		aeLayerManager.SetRootPosition( m_handle_id, AppLayerSetting.HEADER_ROOT_POSITION );

		// The instance must exist before its widgets can be looked up.
		CreateInstance();
		InitializePlayerStatusObject();

		base.Initialize();
	}

	protected override void CreateInstance()
	{
		if( m_prefab_cache == null )
		{
			// プレハブの読み込み
			m_prefab_cache	= aeResource.Load<GameObject>( STATUS_OBJECT_PATH );
		}

		base.CreateInstance();
	}

	/// <summary>
	/// インスタンスの取得
	/// </summary>
	public	static	AppHeaderUI		GetInstance()
	{
		if( m_instance == null )
		{
			m_instance	= new AppHeaderUI();
		}

		return	m_instance;
	}

	public	void	InitializePlayerStatusObject()
	{
		//	インスタンスがまだ生成されていなかったら処理しない
		if( this.m_game_object == null )
		{
			// If there is no instance yet, the INIT flag is cleared and no widgets are bound.
			m_flag.Off( AppBaseHederFooter.HUI_FLG.INIT );

			return;
		}

		//	スクリプト参照の取得
		AppItemTableComponent	items	= aeGameObject.GetComponent<AppItemTableComponent>( this.m_game_object );
		this.m_rank_level			= GetParamComponent<AppNumberComponent>		( items, eControlObjectID.Rank );
		this.m_rank_gauge			= GetParamComponent<aeUISliderComponent>	( items, eControlObjectID.RankGauge );
		this.m_jewel				= GetParamComponent<AppNumberComponent>		( items, eControlObjectID.Jewel );
		this.m_coin					= GetParamComponent<AppNumberComponent>		( items, eControlObjectID.Coin );
		this.m_stamina_now			= GetParamComponent<AppNumberComponent>		( items, eControlObjectID.StaminaNow );
		this.m_stamina_max			= GetParamComponent<AppNumberComponent>		( items, eControlObjectID.StaminaMax );
		this.m_stamina_sec			= GetParamComponent<APP2DIndicativeComponent> ( items, eControlObjectID.StaminaSec );
		this.m_stamina_min			= GetParamComponent<APP2DIndicativeComponent> ( items, eControlObjectID.StaminaMin );
		this.m_stamina_gauge		= GetParamComponent<aeUISliderComponent>	( items, eControlObjectID.StaminaGauge );
		this.m_next_exp				= GetParamComponent<AppNumberComponent>		( items, eControlObjectID.NextExp );

		m_flag.On( AppBaseHederFooter.HUI_FLG.INIT );
	}

	/// <summary> プレイヤーのデータで描画を更新 </summary>
	public	void	AppryPlayerData()
	{
		int			rank		= AppUser.GetUser().GetRank();
		m_rank_level.SetNumber( rank );
				
		// The rank of the last entry in the experience table is treated as the cap, so the table
		// must not be empty.
		AppMasterExp[]	exps	= AppMaster.GetExp();
		AppMasterExp	lastExp	= exps[ exps.Length-1 ];
		// At the cap, the gauge is drawn full and the remaining experience shown is 0.
		if (rank == lastExp.GetRank())
		{
			m_rank_gauge.SetValueZeroToOne( 1f );
			m_next_exp.SetNumber( 0 );
		}
		else
		{
			m_rank_gauge.SetValueZeroToOne( AppPlayerStatusHelper.GetExpGaugeValue() );
			m_next_exp.SetNumber( AppPlayerStatusHelper.GetNextExp() );
		}
	
		m_jewel.SetNumber( AppUser.GetUser().GetAllStone() );
		m_coin.SetNumber( AppUser.GetUser().GetMoney() );
		m_stamina_now.SetNumber( AppUser.GetUser().GetCurrentStamina() );
		m_stamina_max.SetNumber( AppUser.GetUser().GetMaxStamina() );
	}

	/// <summary>
	/// ランクレベルの設定
	/// </summary>
	public	void	AppryRankLevel( int level )
	{
		m_rank_level.SetNumber( level );
	}

	/// <summary>
	/// 経験値ゲージの設定
	/// </summary>
	public	void	AppryRankGauge( float value )
	{
		m_rank_gauge.SetValueZeroToOne( value );
	}

	/// <summary>
	/// ジュエリー個数の設定
	/// </summary>
	public	void	AppryJewelNum( int jewel )
	{
		m_jewel.SetNumber( jewel );
	}

	/// <summary>
	/// おひねり個数の設定
	/// </summary>
	public	void	AppryCoinNum( int coin )
	{
		m_coin.SetNumber( coin );
	}

	/// <summary>
	/// 現在のスタミナの設定
	/// </summary>
	public	void	AppryStaminaNow( int stamina_now )
	{
		m_stamina_now.SetNumber( stamina_now );
	}

	/// <summary>
	/// 最大スタミナの設定
	/// </summary>
	public	void	AppryStaminaMax( int stamina_max )
	{
		m_stamina_max.SetNumber( stamina_max );
	}

	/// <summary>
	/// gauge_value is a 0 to 1 fill ratio; minutes and seconds go to separate widgets, for example
	/// min 3 and sec 5.
	/// </summary>
	public	void	SetStaminaHealGaugeValues( float gauge_value, int min, int sec )
	{
		m_stamina_gauge.SetValueZeroToOne( gauge_value );
		m_stamina_min.SetNum( min );
		m_stamina_sec.SetNum( sec );
	}

	/*
	 * Private
	 */

	private	T	GetParamComponent<T>( AppItemTableComponent items, eControlObjectID id ) where T : UnityEngine.Component
	{
		// An index outside the table gives null with no log; an error is logged only when the
		// object exists but lacks component T.
		GameObject	object_from_index	= items.GetObjectFromIndex( (int)id );
		
		if( object_from_index != null )
		{
			T			component	            = aeGameObject.GetComponent<T>( object_from_index );
			if( component	== null )
			{
				aeDebug.Error( id.ToString() + "のステータスオブジェクトが取得できませんでした" );
			}
			
			return	component;
		}

		return	(T)((object)null);
	}

	/// <summary> 解放処理 </summary>
	public override void Release()
	{
		base.Release();
		m_instance = null;
	}
}

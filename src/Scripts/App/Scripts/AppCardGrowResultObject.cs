/*
 * One row of the experience result. It shows a card's name, icon, level and gained experience,
 * then drains the gained amount into the experience gauge over three seconds. A level-up animation
 * plays each time the gauge passes full. The row's state lives in an aeFlag: StandBy until
 * StartAnimation, NumberIn while the intro animation plays, LevelUp during a level-up, CountEnded
 * after the count and Ended once the final state is shown. Execution returns at once while the
 * flag value is non-zero, so these states double as pauses. The parent panel is told about each
 * transition so it can start or stop the shared experience SE.
 */
using aeUnityEngine;
using UnityEngine;

/// <summary>
/// カード経験値上昇のステータス
/// </summary>
public class AppCardGrowResultObject : aeBase
{
	/// <summary>
	///	カードの経験値列挙子の名前
	/// </summary>
	private enum eObjectID
	{
		Name                    ,
		SkillThumbnail          ,
		BubleIcon               ,
		Level                   ,
		CardExpNum              ,	//経験値上昇番号
		CardExpGauge            ,	//経験値上昇ゲージ
		CardExpParticle         ,	//経験値上昇バー回りパーティクル
		LevelUp					,
	}

	//フラグ
	private enum eFlag 
	{
		StandBy                 ,   //待機時間
		NumberIn                ,	//数字が入る動作中 時間三秒で行う
		CountEnded              ,	//動作終了時
		LevelUp					,	//レベルアップ演出中
		Ended					,
	}

	//ゲージ上昇時間
	private const float CONT_ENABLE_TIME			= 3.0f;

	//レベルアップアニメーションの名前
	private const string LEVEL_UP_ANIMATION			= "UIA_SynthsisLevelUP";

	//カードの経験値データ
	private AppUserStageClear.CardGrowData m_card_grow_data;
	
	//カードの経験値ステート
	private aeFlag m_flag;
	
	//上昇した経験値
	private int m_get_exp;
	
	//計測時間
	private float m_timer;

	private aeUIAnimationComponent	m_get_exp_animation;			//獲得経験値アニメーション
	private AppNumberComponent		m_level;						//レベルナンバー
	private AppNumberComponent		m_get_exp_component;			//獲得経験値ナンバー
	private aeUISliderComponent		m_exp_gauge;					//経験値ゲージ
	private GameObject				m_particle_object;				//経験値ゲージパーティクル
	/// <summary>
	/// With m_next_exp, this bounds the gauge: the gauge shows where m_now_exp lies between the
	/// threshold of the previous level and that of the next.
	/// </summary>
	private int						m_prev_comlete_exp;				//前レベルの必須経験値
	private int						m_next_exp;
	private int						m_now_exp;
	private int						m_now_level;
	private Animation				m_level_up_animation;			//レベルアップ演出アニメーション

	private AppCardGrowResult		m_grou_result_parent;

	public AppCardGrowResultObject( AppUserStageClear.CardGrowData card_grow_data , GameObject game_object , AppCardGrowResult grou_result_parent )
	{
		m_flag = new aeFlag();
		m_card_grow_data = card_grow_data;
		AppItemTableComponent table = aeGameObject.GetComponent<AppItemTableComponent>( game_object );

		m_grou_result_parent = grou_result_parent;
		
		//スキルの名前
		UILabel skill_name = aeGameObject.GetComponent<UILabel>( table.GetObjectFromKey( eObjectID.Name.ToString() ) );
		skill_name.text = m_card_grow_data.SKILL_NAME;

		//スキルのサムネイル画像
		AppUITextureComponent skill_icon = aeGameObject.GetComponent<AppUITextureComponent>( table.GetObjectFromKey(eObjectID.SkillThumbnail.ToString() ) );
		skill_icon.ChangeImage( AppItemCategory.eItemCategoryID.Card , card_grow_data.RESOURCE_ID , null );
									 				   
		//バブルのアイコン
		UISprite bubble_icon = aeGameObject.GetComponent<UISprite>( table.GetObjectFromKey(eObjectID.BubleIcon.ToString() ) );
		bubble_icon.spriteName = "Flame_" + m_card_grow_data.BUBLE_ATTACK_TYPE.ToString();
		
		//レベル
		m_level = aeGameObject.GetComponent<AppNumberComponent>( table.GetObjectFromKey( eObjectID.Level.ToString() ) );
		m_now_level = m_card_grow_data.PREVIOUS_LEVEL;

		m_level.SetNumber( m_now_level ) ;
		m_level.SetCommonNumber( m_card_grow_data.MAX_LEVEL );

		//取得経験値
		m_get_exp = m_card_grow_data.AFTER_EXP - m_card_grow_data.PREVIOUS_EXP;
		m_get_exp_component = aeGameObject.GetComponent<AppNumberComponent>( table.GetObjectFromKey( eObjectID.CardExpNum.ToString() ) );
		m_get_exp_component.SetNumber( m_get_exp );

		//経験値ゲージ
		m_exp_gauge = aeGameObject.GetComponent<aeUISliderComponent>( table.GetObjectFromKey( eObjectID.CardExpGauge.ToString() ) );
		// Thresholds for PREVIOUS_LEVEL-1 and PREVIOUS_LEVEL place the gauge at the card's
		// starting progress within its current level.
		m_prev_comlete_exp = AppDeckHelper.GetLevelUpExp( m_card_grow_data.PREVIOUS_LEVEL - 1 );
		m_next_exp = AppDeckHelper.GetLevelUpExp( m_card_grow_data.PREVIOUS_LEVEL );
		m_now_exp = m_card_grow_data.PREVIOUS_EXP;

		m_get_exp_animation = aeGameObject.GetComponent<aeUIAnimationComponent>( m_get_exp_component.gameObject );
		m_get_exp_animation.SetActive( false );
		SetGaugeValue();

		//経験値のパーティクル
		m_particle_object = table.GetObjectFromKey( eObjectID.CardExpParticle.ToString() );
		m_particle_object.SetActive( false );

		//レベルアップアニメーション
		m_level_up_animation = table.GetObjectFromKey(eObjectID.LevelUp.ToString() ).animation;


		m_timer = 0.0f;
		// With StandBy on, Execution does nothing until the parent calls StartAnimation.
		m_flag.On( (int)eFlag.StandBy );

		//終了時にフレーム飛ばしで飛んで来ちゃった場合終了状態にして終了
		SetLastStateOnExpandabledMax();
	}

	/// <summary>
	/// 経験値バーを上昇させる
	/// </summary>
	private float SetGaugeValue()
	{
		
		// Fraction of the current level reached. Example: thresholds 100 and 200 with 150
		// experience give 0.5. Any value above 1.0 tells Execution that a level was passed.
		float now_gauge = ( float )( ( m_now_exp - m_prev_comlete_exp ) / ( float )( m_next_exp - m_prev_comlete_exp ) );
		m_exp_gauge.value = now_gauge;
		return now_gauge;
	}

	/// <summary>
	/// アニメーションを開始させる。
	/// </summary>
	public void StartAnimation()
	{
		//飛ばされたかどうかの情報を無くす
		m_flag.Off( (int)eFlag.StandBy );
		//待機状態へ
		m_flag.On( (int)eFlag.NumberIn );
		//スキップくらってない場合演出を行う
		if( !m_flag.IsOn( (int)eFlag.Ended ) )
		{
			// The gauge starts moving only after the gained-number animation finishes, when this
			// callback clears NumberIn. If the row was ended in the meantime, NumberIn stays on
			// and particles and SE stay off.
			m_get_exp_animation.SetActiveAnimation( true , delegate( aeUIAnimationComponent anim ) 
			{	
				if( !m_flag.IsOn( (int)eFlag.Ended ) )
				{
					m_particle_object.SetActive( true ); 
					//オフ待機状態
					m_flag.Off( (int)eFlag.NumberIn );
					m_grou_result_parent.ResumeExpSe();
				}
				
			} );
		}
	}

	/// <summary>
	/// 終了か判断する
	/// </summary>
	public bool IsEnded()
	{
		return m_flag.IsOn( (int)eFlag.Ended );
	}
	
	public void Execution ()
	{
		// Blocks while in standby, the intro, a level-up, after the count or after the end. A
		// level-up callback turning LevelUp off lets counting resume.
		if( m_flag.GetEntity() != 0 )
		{
			return;
		}

		//タイムが経過
		m_timer += aeTime.GetDeltaTime();


		// The count is linear in time. Example: 300 gained and 1.5 s elapsed give 150, so the
		// label shows 150 left and m_now_exp is the previous total plus 150.
		int get_exp = ( int )( m_get_exp * m_timer / CONT_ENABLE_TIME );
		m_now_exp = m_card_grow_data.PREVIOUS_EXP + get_exp;
		m_get_exp_component.SetNumber( m_get_exp - get_exp );


		//上限突破
		if( SetGaugeValue() > 1.0f )
		{
			//SE
			aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_gosei_levelup );
			//レベルアップエフェクト
			m_particle_object.SetActive( false );
			//オフログ出力中だと演出をセットアップして止まる
			m_flag.On( (int)eFlag.LevelUp );

			//下記の処理を行う際の同期している処理
			m_grou_result_parent.StopExpSe();

			//経験値値をレベルアップ分進める
			m_now_level ++;
			// Shifts the gauge range up one level, so the next SetGaugeValue measures from the
			// threshold just passed.
			m_prev_comlete_exp = m_next_exp;
			m_next_exp = AppDeckHelper.GetLevelUpExp( m_now_level );
			/// レベルアップアニメーション開始
			m_level_up_animation.gameObject.SetActive( true );
			m_level_up_animation.PlayQueued( LEVEL_UP_ANIMATION , QueueMode.PlayNow );
			AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd( m_level_up_animation.gameObject , delegate( GameObject obj)
			{
				//ここで完成している場合は静止する。
				if( !SetLastStateOnExpandabledMax() && !m_flag.IsOn( (int)eFlag.Ended ) )
				{
					obj.SetActive( false );
					m_particle_object.SetActive( true );
					m_flag.Off( (int)eFlag.LevelUp );
					m_grou_result_parent.ResumeExpSe();
				}
			} );
			//レベル設定
			m_level.SetNumber( m_now_level );
		}

		//演出の終了し次第全体を終了する。
		if( m_timer > CONT_ENABLE_TIME )
		{
			m_get_exp_component.SetNumber( 0 );
			//ゲージを最終ゲージへ
			m_now_exp = m_card_grow_data.AFTER_EXP;
			SetGaugeValue();

			
			//経験値数が上がり切ったことを示す
			m_flag.On( (int)eFlag.CountEnded );
			//パーティクル消去
			m_particle_object.SetActive( false );
			//経験値が上がり切ったことを示す
			m_grou_result_parent.ExitExpSe();
			//終了アニメーションの再生
			m_get_exp_animation.SetActiveAnimation( false , delegate( aeUIAnimationComponent anim ) 
			{
					//呼ばれた段階で経験値為の動作フラグが立っていない場合現在の動作が無い場合は処理を行う。
					if ( !m_flag.IsOn( (int)eFlag.Ended ) )
					{
						SetLastState();
					}
			} );
		}
	}

	/// <summary>
	///	延長限界経験値だったら表示を更新して終了させる。
	/// </summary>
	private bool SetLastStateOnExpandabledMax()
	{
		//レベルマックス ( 延長限界限界＝レベル上限 )
		if( m_card_grow_data.MAX_LEVEL == m_now_level )
		{
			SetLastState();
			m_exp_gauge.value = 1.0f;
			return true;
		}
		return false;
	}

	/// <summary>
	///	レベルアップ演出中判定
	/// </summary>
	public bool IsLevelUping()
	{
		return m_flag.IsOn( (int)eFlag.LevelUp );
	}

	/// <summary>
	/// ゲージアップ判定
	/// </summary>
	public bool GaugeUpEnd()
	{
		return m_flag.IsOn( (int)eFlag.CountEnded );
	}

	/// <summary>
	/// 終了状態へ
	/// </summary>
	public void SetLastState()
	{
		m_flag.On( (int)eFlag.Ended );
		m_get_exp_component.gameObject.SetActive( false );
		if( m_get_exp_animation.gameObject.activeSelf )
		{	
			m_get_exp_animation.gameObject.SetActive( false );
		}
		// Final level and experience come from the grow data, not from the count, so a skipped row
		// shows the same result as one that played through.
		m_now_exp = m_card_grow_data.AFTER_EXP;
		m_now_level = m_card_grow_data.AFTER_LEVEL;
		m_level.SetNumber( m_now_level );

		//最後の分は絶対に入る。
		if( m_now_level == m_card_grow_data.MAX_LEVEL )
		{
			m_exp_gauge.value = 1.0f;
		}
		else
		{
			// Below max level the gauge is taken from the user's stored card data rather than from
			// AFTER_EXP.
			m_exp_gauge.value = AppDeckHelper.GetExpGaugeValue( AppUserCardManager.GetInstance().GetCardData( m_card_grow_data.USER_CARD_ID ) ) ;
		}
		//経験値が上がり切ったことを示す
		m_grou_result_parent.StopExpSe();
	}
}

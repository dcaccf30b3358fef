/*
 * Runs the stage-result screen as a state machine stepped by Execution. It loads the result prefab
 * asynchronously, then plays the clear animation and the card growth result. Next come the coin
 * and exp reveal with a bonus-coin insert, and a tick-by-tick transfer of exp and coins into the
 * player's totals. After that it shows an optional rank-up popup, a staggered drop-item reveal and
 * finally the OK button. Animation-end callbacks and button handlers advance m_status. A touch
 * during a counting state runs the current m_skip_action, which jumps ahead and sets m_is_skiped
 * so stale callbacks are ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Registers itself as a task in its own constructor, so it receives Execution calls from the
/// start; nothing happens until Create moves it out of eStatus.None.
/// </summary>
public class AppResultProductionHelper : aeObjectTask
{
	/* types */
	public delegate void OnProductionEndDelegate( AppResultProductionHelper result );
	public delegate void OnTutorialCallBackDelegate();
	public delegate void SkipActionDelegate();
	
	/// <summary>
	/// Popup text templates; CreateRankUpPopup replaces the $rank$, $prev$ and $next$ tokens with
	/// string.Replace, and each extra line begins with a newline so the pieces can simply be
	/// concatenated.
	/// </summary>
	private string RANKUP_TITLE_TEXT = "ランクアップ";
	private string RANKUP_MESSAGE = "ランクが$rank$になりました。\n";
	private string STAMINA_HEAL_MESSAGE = "\nスタミナが全回復";
	private string STAMINA_MAX_UP_MESSAGE = "\nスタミナ上限:$prev$⇒$next$";
	private string DECK_COST_UP_MESSAGE = "\nデッキコスト:$prev$⇒$next$";
	/// <summary>
	/// Seconds to pause after the bonus-coin banner has slid out before the coin countdown begins.
	/// </summary>
	private float BONUS_TO_PRIZE_WAIT_TIME = 1.5f;
	/// <summary>
	/// Seconds between revealing successive drop items; with three items they appear at about 0.2,
	/// 0.4 and 0.6 seconds.
	/// </summary>
	private float DROP_INTERVAL = 0.2f;
	/* constants */
	private const float ADD_TIME = 3f;			// スコアが加算される経過時間
	private const int PRIORITY = 1000;			// 優先順位
	/// <summary>
	/// Horizontal spacing between drop-item slots, also used to centre the row in
	/// DropItemAnimationAction.
	/// </summary>
	private const float DROP_ITEM_FLAME_WIDTH = 140f;
	private const string DROP_ITEM_PREFAB_PATH = "2D/UI/Prefab/UIP_Result_DropItem";
	/// <summary>
	/// Seconds after the bonus banner starts sliding in at which the bonus is added to the
	/// displayed coin amount.
	/// </summary>
	private const float ADD_BONUS_TIME = 1.2f;
	/* enums */
	private enum eControlObjectID
	{
		/// <summary>
		/// Members are used two ways: GetParamComponent looks objects up by the integer value,
		/// other lookups use the member name, so reordering or renaming members changes which
		/// prefab objects are found.
		/// </summary>
		Clear,
		Exp,
		Coin,
		OK,
		UserCoin,
		UserRank,
		EXPGauge,
		ExpParticle,
		CoinParticle,
		RankUp,
		DropItem,
		BonusCoin,
		RankCoin,
	}
	/// <summary>
	/// Names of children in the drop-item prefab, looked up by key.
	/// </summary>
	private enum eDropItemObjectID
	{
		Icon,
		Num,
		Drop,
	}
	/// <summary>
	/// Bit indices in m_flag: RankUped is set in ResourceLoad when the rank changed, AllDroped once
	/// every drop object is shown, TutorialStage by SetTutorialDelegate.
	/// </summary>
	private enum eFlag
	{
		RankUped,
		AllDroped,
		TutorialStage,
	}

	/// <summary>
	/// Several states (for example TutorialInputWait, RankUpPopUp, NextToExpCoinWait) do nothing in
	/// Execution and change only through callbacks or public methods.
	/// </summary>
	private enum eStatus
	{
		None,

		ResourceLoad,
		ClearAnimationAction,
		ClearAnimationWait,
		CardGrowResultAction,
		CardGrowResultWait,
		NextToExpCoinAction,
		NextToExpCoinWait,
		BounusAnimationInAction,
		PrizeAnimationAction,
		PrizeAnimationWait,
		BounusAnimationOutAction,
		BounusAnimationWait,
		BounusToPrizeWait,
		CoinInsertAction,
		CoinInsertWait,
		CoinAnimationAction,
		CoinAnimationWait,		
		ExpAnimationAction,
		ExpAnimationWait,
		RankUpAction,		
		RankUpWait,
		RankUpPopUpToNext,
		NextButtonActiveAction,
		NextButtonActiveWait,
		PrizeNonActiveAction,
		PrizeNonActiveWait,
		DropItemAnimationAction,
		DropItemAnimationWait,
		OkButtonActiveAction,
		OkButtonActiveWait,
		RankUpPopUp,
		TutorialInputWait,
		End,
	}

	
	/* objects */
	private aeUIAnimationComponent m_clear_animation;
	private AppNumberComponent m_exp;
	private AppNumberComponent m_coin;
	private aeUIAnimationComponent m_ok_button;
	private AppNumberComponent m_user_coin;
	private AppNumberComponent m_user_rank;
	private aeUISliderComponent m_exp_gauge;
	private ParticleSystem m_exp_particle;
	private ParticleSystem m_coin_particle;
	private aeUIAnimationComponent m_rank_up_anim;
	private AppNumberComponent m_bonus_coin;
	private aeUIAnimationComponent m_bonus_coin_anim;
	private GameObject m_drop_item_prefab;
	/// <summary>
	/// -1 means the sound has not been started, so SkipToNext only stops handles that were actually
	/// played.
	/// </summary>
	private long m_coin_handle_id = -1;
	private long m_exp_handle_id = -1;
		
	/* parameters */
	private AppResultProductionHelper.eStatus m_status;			// 状態		
	private int m_exp_num;						// 経験値
	private int m_coin_num;						// コイン
	private int m_bounus_coin_num;
	/// <summary>
	/// Amounts still to transfer during the countdowns; ExpAnimationAction fills both, and each
	/// countdown ends when its counter reaches zero.
	/// </summary>
	private int m_exp_num_dec;					// 経験値
	private int m_coin_num_dec;					// コイン
	private AppMasterDropItem[] m_drops;
	private aeUIButtonComponent.OnButtonAction m_on_ok_call_back;
	private GameObject m_drop_parent;
	private GameObject[] m_drop_item_objects;
	private float m_bonus_timer;
	/// <summary>
	/// Final coin total (previous + coin + bonus), shown when the coin countdown ends or is
	/// skipped.
	/// </summary>
	private int m_user_coin_num;
	private AppPopUpWindow m_rank_up_popup;
	/// <summary>
	/// Set by a skip so animation-end callbacks started before the skip do not overwrite m_status;
	/// OnNextToExpCoin clears it again.
	/// </summary>
	private bool m_is_skiped;
	/// <summary>
	/// Run by IsSkip; SkipToExpCoin during card growth, SkipToNext from the exp/coin step onward,
	/// SkipToOk during the drop reveal.
	/// </summary>
	private SkipActionDelegate m_skip_action;
	/// <summary>
	/// Coin and Rank children of the clear animation, deleted when moving on to the drop items.
	/// </summary>
	private GameObject[] m_delete_on_next;
	private float m_bonus_to_prize_timer;
	/// <summary>
	/// Index of the next drop object to reveal.
	/// </summary>
	private int m_drop_start_index;
	private aeFlag m_flag;
	private float m_drop_interval_timer;
	private AppUserStageClear m_stage_clear_data;
	private AppCardGrowResult m_card_grow_result;
	private GameObject m_rank_coin;
	private OnTutorialCallBackDelegate m_rank_up_tutorial_call_back;
	private OnTutorialCallBackDelegate m_drop_items_tutorial_call_back;
	private OnTutorialCallBackDelegate m_card_level_up_tutorial_call_back;
	private aeUIButtonComponent m_ok_button_component;
	private ResourceRequest m_load_request;
	/// <summary>
	/// Hidden once the clear animation finishes.
	/// </summary>
	private GameObject m_dummy_render;
	/* member methods */
	/** 初期化 */
	public AppResultProductionHelper() 
	{
		aeObjectTaskManager.GetInstance().RegistTask( this, PRIORITY );	// タスク登録
		m_flag = new aeFlag();
		// Loading starts here, so the prefab may already be available when Create switches to
		// ResourceLoad.
		m_load_request = Resources.LoadAsync( RESULT_UI_PATH );
		
		m_status = eStatus.None;
		
		Initialize();
	}
	
	/** 作成 */
	public void Create( aeUIButtonComponent.OnButtonAction on_ok_call_back )
	{		
		// Invoked by the final OK button, or directly by OnNextButton when there are no drops.
		m_on_ok_call_back = on_ok_call_back;

		// ResourceLoad reads the data from SetPrizeValue, so that must be called before the load
		// completes and the next Execution runs.
		m_status = eStatus.ResourceLoad;
	}
	
	/// チュートリアルのデリゲート設定
	public void SetTutorialDelegate( 	
									OnTutorialCallBackDelegate card_level_up,
									OnTutorialCallBackDelegate rank_up,
									OnTutorialCallBackDelegate drop_items )
	{
		m_card_level_up_tutorial_call_back = card_level_up;
		m_rank_up_tutorial_call_back = rank_up;
		m_drop_items_tutorial_call_back = drop_items;
		// With this flag on, NextToExpCoinAction, OnRankupOk and OkButtonActiveAction call these
		// delegates without a null check instead of continuing, so all three must be set.
		m_flag.On( (int)eFlag.TutorialStage );
	}

	/** パレメータ設定 */
	public void SetPrizeValue( AppUserStageClear stage_clear_data, int coin, int bounus_coin )
	{
		m_stage_clear_data = stage_clear_data;
		m_exp_num = stage_clear_data.GetRewordExp();
		m_coin_num = coin;
		m_bounus_coin_num = bounus_coin;
		// A fresh growth result is built from the card status; ResourceLoad later calls its Create
		// with the loaded UI.
		m_card_grow_result = new AppCardGrowResult();
		m_card_grow_result.SetCardStatus( stage_clear_data.GetCardStatus() );
		// Example: previous 1000, coin 200, bonus 50 gives a final total of 1250.
		m_user_coin_num = stage_clear_data.GetPreviousCoin() + coin + bounus_coin;
	}
	
	public void SetDropItem( AppMasterDropItem[] drops )
	{
		m_drops = drops;
	}
	
	/** プレハブから取得 */
	private T GetParamComponent<T>( AppItemTableComponent items, eControlObjectID id ) where T : Component
	{
		// Looks the object up by the enum's integer index; when the object or component is missing
		// it logs an error and returns null, so callers get null rather than an exception here.
		GameObject obj = items.GetObjectFromIndex( ( int )id );
		if( obj != null ) {
			T t = aeGameObject.GetComponent<T>( obj );
			if( t == null ) {
				aeDebug.Error( id.ToString() + "のコンポーネントが取得できませんでした" );
			}
			return t;
		}
		
		aeDebug.Error( id.ToString() + "のオブジェクトが取得できませんでした" );
		return null;
	}
	
	const string RESULT_UI_PATH = "2D/UI/Prefab/UIP_Ga_Result";
	
	/// <summary>
	/// Runs once per task tick: base work first, then the handler for the current state. Handlers
	/// usually set the next state before starting an animation, and that animation's end callback
	/// sets the one after.
	/// </summary>
	public override void Execution()
	{
		base.Execution();
		switch( m_status ) {
		case eStatus.ResourceLoad:
			ResourceLoad();
		break;
		case eStatus.ClearAnimationAction:
			ClearAnimationAction();
		break;	
		case eStatus.ClearAnimationWait:
			ClearAnimationWait();
		break;	
		case eStatus.CardGrowResultAction:
			CardGrowResultAction();
		break;		
		case eStatus.CardGrowResultWait:
			CardGrowResultWait();
		break;	
		case eStatus.NextToExpCoinAction:
			NextToExpCoinAction();
		break;	
		case eStatus.NextToExpCoinWait:
		break;	
		case eStatus.BounusAnimationInAction:
			BounusAnimationInAction();
		break;	
		case eStatus.BounusAnimationOutAction:
			BounusAnimationOutAction();
		break;	
		case eStatus.BounusAnimationWait:
			BounusAnimationWait();
		break;	
		case eStatus.BounusToPrizeWait:
			BounusToPrizeWait();
		break;	
		case eStatus.PrizeAnimationAction:
			PrizeAnimationAction();
		break;	
		case eStatus.CoinInsertAction:
			CoinInsertAction();
		break;
		case eStatus.CoinInsertWait:
			CoinInsertWait();
		break;
		case eStatus.CoinAnimationAction:
			CoinAnimationAction();
		break;	
		case eStatus.CoinAnimationWait:
			CoinAnimationWait();
		break;
		case eStatus.ExpAnimationAction:
			ExpAnimationAction();
		break;	
		case eStatus.ExpAnimationWait:
			ExpAnimationWait();
		break;
		case eStatus.RankUpAction:
			RankUpAction();
		break;
		case eStatus.RankUpWait:		
		break;
		case eStatus.RankUpPopUp:
		break;
		case eStatus.RankUpPopUpToNext:
			RankUpPopUpToNext();
		break;
		case eStatus.NextButtonActiveAction:
			NextButtonActiveAction();
		break;		
		case eStatus.NextButtonActiveWait:
		break;
		case eStatus.DropItemAnimationAction:
			DropItemAnimationAction();
		break;
		case eStatus.DropItemAnimationWait:
			DropItemAnimationWait();
		break;
		case eStatus.PrizeNonActiveAction:
			PrizeNonActiveAction();
		break;
		case eStatus.PrizeNonActiveWait:
			PrizeNonActiveWait();
		break;
		case eStatus.OkButtonActiveAction:
			OkButtonActiveAction();
		break;
		case eStatus.OkButtonActiveWait:
			OkButtonActiveWait();
		break;
		case eStatus.End:
			End();
		break;
		}	
	}
	private void ResourceLoad()
	{
		// Polls the async load each tick; nothing is built until it has finished.
		if( !m_load_request.isDone ) {
			return;
		}
		
		GameObject result_ui = aeGameObject.Copy<GameObject>( m_load_request.asset as GameObject );
		long ui_layer = aeLayerManager.Regist( "__aeUIRoot", "__aeCamera2D", "__aeUIPanel" );
		aeLayerManager.SetGameObjectToPanel( ui_layer, result_ui );
		Transform transform = result_ui.transform;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		
		// コンポーネント取得
		AppItemTableComponent items = aeGameObject.GetComponent<AppItemTableComponent>( result_ui );
		// Clear, DropItem, BonusCoin and RankCoin are fetched by key name, the rest by index
		// through GetParamComponent.
		GameObject clear = items.GetObjectFromKey( eControlObjectID.Clear.ToString() );
		m_clear_animation = aeGameObject.GetComponent<aeUIAnimationComponent>( clear );
		m_exp = GetParamComponent<AppNumberComponent>( items, eControlObjectID.Exp );
		m_coin = GetParamComponent<AppNumberComponent>( items, eControlObjectID.Coin );
		m_ok_button = GetParamComponent<aeUIAnimationComponent>( items, eControlObjectID.OK );
		// The clickable button is the first child of the OK animation object; it stays disabled
		// until an OK-button in-animation finishes.
		m_ok_button_component = aeGameObject.GetComponent<aeUIButtonComponent>( m_ok_button.transform.GetChild(0).gameObject );
		m_ok_button_component.SetButtonEnabled( false );
 		m_user_coin = GetParamComponent<AppNumberComponent>( items, eControlObjectID.UserCoin );
		m_user_rank = GetParamComponent<AppNumberComponent>( items, eControlObjectID.UserRank );
		m_exp_gauge = GetParamComponent<aeUISliderComponent>( items, eControlObjectID.EXPGauge );
		m_exp_particle = GetParamComponent<ParticleSystem>( items, eControlObjectID.ExpParticle );
		m_coin_particle = GetParamComponent<ParticleSystem>( items, eControlObjectID.CoinParticle );
		m_rank_up_anim = GetParamComponent<aeUIAnimationComponent>( items, eControlObjectID.RankUp );
		m_drop_parent = items.GetObjectFromKey( eControlObjectID.DropItem.ToString() );
		GameObject bonus_coin = items.GetObjectFromKey( eControlObjectID.BonusCoin.ToString() );
		m_bonus_coin = aeGameObject.GetComponent<AppNumberComponent>( bonus_coin );
		m_bonus_coin_anim = aeGameObject.GetComponent<aeUIAnimationComponent>( bonus_coin );
		m_rank_coin = items.GetObjectFromKey( eControlObjectID.RankCoin.ToString() );

		// Displays start at the pre-stage values; the countdowns later move them to the new
		// totals.
		m_user_coin.SetNumber( m_stage_clear_data.GetPreviousCoin() );
		m_user_rank.SetNumber( m_stage_clear_data.GetPreviousRank() );
		
		m_exp_gauge.SetValueZeroToOne( m_stage_clear_data.GetPrevExpProgress() );
		m_exp.SetNumber( m_exp_num );
		m_coin.SetNumber( m_coin_num );
		m_bonus_coin.SetNumber( m_bounus_coin_num );

		// Setting the next state before the rest of setup is harmless, since it is only read on
		// the next tick.
		m_status = eStatus.ClearAnimationAction;

		m_drop_item_prefab = aeResource.Load<GameObject>( DROP_ITEM_PREFAB_PATH );
		
		m_delete_on_next = new GameObject[2];
		m_delete_on_next[0] = aeGameObject.GetObjectChild( clear, "Coin" );
		m_delete_on_next[1] = aeGameObject.GetObjectChild( clear, "Rank" );

		// ランクアップポップアップ作成
		m_rank_up_popup = new AppPopUpWindow();
		m_rank_up_popup.SetButtonCount( 1 );
		m_rank_up_popup.SetButtonType( new AppPopUpWindow.eButtonType[]{ AppPopUpWindow.eButtonType.Confirmation } );
		m_rank_up_popup.SetButtonCollor( new AppPopUpWindow.eButtonCollor[]{ AppPopUpWindow.eButtonCollor.Red } );
		m_rank_up_popup.SetButtonDelegate( new AppPopUpWindow.OnButtonDownDelegate[]{ OnRankupOk } );
		m_rank_up_popup.SetTitleText( RANKUP_TITLE_TEXT );
		m_rank_up_popup.Create();
		// Rank-up is detected by comparing the stored previous rank with the user's current rank;
		// the popup text is built now but shown only in RankUpPopUpToNext.
		if( m_stage_clear_data.GetPreviousRank() != AppUser.GetUser().GetRank() ) {
			CreateRankUpPopup( m_stage_clear_data.GetPreviousRank(), AppUser.GetUser().GetRank() );
			m_flag.On( (int)eFlag.RankUped );
		}
		
		m_card_grow_result.Create( result_ui );
		
		m_dummy_render = AppSearch.ByName( m_clear_animation.transform, "DummyRender" ).gameObject;
	}
	
	/// <summary>
	/// Per-tick exp countdown. When the remainder reaches zero it stops the exp sound and hides the
	/// exp display, going on to the coin insert only if no skip happened meanwhile.
	/// </summary>
	private void ExpAnimationWait()
	{
		if( IsSkip() ) {
			return;
		}		
		
		// 終了
		if( m_exp_num_dec == 0 ) {
			m_status = eStatus.CoinInsertWait;
			aeUIAnimationComponent anim = aeGameObject.GetComponent<aeUIAnimationComponent>( m_exp.gameObject );
			aeSoundManager.GetSE().Stop( m_exp_handle_id );
			anim.SetActiveAnimation( false,
			(aeUIAnimationComponent exp_anim) => {
				if( m_is_skiped == false ) {
					m_status = eStatus.CoinInsertAction;
				}
			} );
			return;
		}
		float deltatime = aeUnityEngine.aeTime.GetDeltaTime();
		// Fraction of the total to move this tick; at 60 fps this is about 0.0056, so a total of
		// 900 exp moves 5 per tick.
		float add_parcentage = deltatime / ADD_TIME;
		int add_exp = CalcAddExp( add_parcentage );
		// ランクアップ確認
		if( m_stage_clear_data.AddExp( add_exp ) == true ) {
			m_status = eStatus.RankUpAction;
			m_exp_gauge.value = 1f;
			if( m_rank_up_anim.gameObject.activeSelf == true ) {
				m_rank_up_anim.ChangeStateImidate();
				m_rank_up_anim.gameObject.transform.localPosition = Vector3.zero;
				m_rank_up_anim.gameObject.transform.localScale = Vector3.one;
			}
		}
		else {
			m_exp_gauge.value = m_stage_clear_data.GetNowExpProgress();
		}		
		m_exp.SetNumber( m_exp_num_dec );	// 経験値
	}
	/// <summary>
	/// Fills both remaining counters, turns on the exp particles and starts the exp sound, keeping
	/// its handle for pause, resume and stop.
	/// </summary>
	private void ExpAnimationAction()
	{
		m_exp_num_dec = m_exp_num;
		m_coin_num_dec = m_coin_num;
		aeGameObject.SetActive( m_exp_particle.gameObject, true );
		m_status = eStatus.ExpAnimationWait;
		m_exp_handle_id = aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_result_exp );
	}
	
	private void CoinInsertWait()
	{			
	}
	/// <summary>
	/// Shows the coin amount; its end callback starts the bonus banner unless a skip happened.
	/// </summary>
	private void CoinInsertAction()
	{
		m_status = eStatus.CoinInsertWait;
		aeUIAnimationComponent anim = aeGameObject.GetComponent<aeUIAnimationComponent>( m_coin.gameObject );
		anim.SetActiveAnimation( true,
		(aeUIAnimationComponent ani) => {
			if( m_is_skiped == false ) {
				m_status = eStatus.BounusAnimationInAction;
			}
		} );
	}
	
	/// <summary>
	/// Starts the particles and the coin sound; CoinAnimationWait then counts down.
	/// </summary>
	private void CoinAnimationAction()
	{
		m_status = eStatus.CoinAnimationWait;
		aeGameObject.SetActive( m_coin_particle.gameObject, true );
		m_coin_handle_id = aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_result_coin );
	}
	/// <summary>
	/// Works like ExpAnimationWait for coins: each tick moves part of the remainder into the
	/// stage-clear data and shows the resulting held coins. At zero it shows the final total and
	/// moves on to hiding the prize display.
	/// </summary>
	private void CoinAnimationWait()
	{
		if( IsSkip() ) {
			return;
		}
		// 終了
		if( m_coin_num_dec == 0 ) {
			m_status = eStatus.PrizeNonActiveAction;
			m_coin.SetNumber( 0 );
			m_user_coin.SetNumber( m_user_coin_num );	// 所持コイン
			aeSoundManager.GetSE().Stop( m_coin_handle_id );
			return;
		}
		float deltatime = aeUnityEngine.aeTime.GetDeltaTime();
		float add_parcentage = deltatime / ADD_TIME;
		int add_coin = CalcAddCoin( add_parcentage );
		m_stage_clear_data.AddCoin( add_coin );
		m_user_coin.SetNumber( m_stage_clear_data.GetPreviousCoin() );	// 所持コイン
		m_coin.SetNumber( m_coin_num_dec );
	}
	
	// 演出スキップ確認
	private bool IsSkip()
	{
	 	// Any touch this tick counts as a skip; it returns true even when no skip action is set,
	 	// so the caller still does nothing this tick.
	 	int touch_count = 0;
		touch_count = aeInput.aeTouch.GetCount();
		if( touch_count != 0 ) {
			if( m_skip_action != null ) {
				m_skip_action();
			}
			return true;
		}
		return false;
	}

  	// 経験値・コインのアニメを飛ばして次へ
	private void SkipToExpCoin()
	{
		// Jumps the growth display to its final state and goes to the step that offers the next
		// button; OnNextToExpCoin resets m_is_skiped before the prize animations start.
		m_card_grow_result.SetLastState();
		m_is_skiped = true;
		m_status = eStatus.NextToExpCoinAction;
	}
	
	// リザルトをスキップして次へ
	private void SkipToNext()
	{
		// Shows every end value at once: the exp gauge from AppPlayerStatusHelper, final coins,
		// zero gained amounts and current rank. It also hides the gain displays.
		// PrizeNonActiveWait also calls this as the normal continuation after the coin countdown.
		m_exp_gauge.SetValueZeroToOne( AppPlayerStatusHelper.GetExpGaugeValue() );
		m_user_coin.SetNumber( m_user_coin_num );
		m_exp.SetNumber( 0 );
		m_coin.SetNumber( 0 );
		m_user_rank.SetNumber( AppUser.GetUser().GetRank() );
		
		m_coin.SetActive( false );
		m_exp.SetActive( false );
		m_bonus_coin_anim.SetActive( false );
		m_is_skiped = true;
		m_status = eStatus.RankUpPopUpToNext;
		if( m_coin_handle_id != -1 ) {
			aeSoundManager.GetSE().Stop( m_coin_handle_id );
		}
		if( m_exp_handle_id != -1 ) {
			aeSoundManager.GetSE().Stop( m_exp_handle_id );
		}
	}
	
	// リザルトをスキップして終了
	private void SkipToOk()
	{
		// Shows every drop object and freezes any playing legacy animation on its last frame
		// (normalizedTime 1, speed 0), so the row looks as if the reveal had completed.
		if( m_drop_item_objects != null ) {
			for( int i = 0; i < m_drop_item_objects.Length; i++ ) {
				if( m_drop_item_objects[i].activeSelf == false ) {
					m_drop_item_objects[i].SetActive( true );
				}
				if( m_drop_item_objects[i].animation.isPlaying ) {
					AnimationState anim_state = m_drop_item_objects[i].animation[m_drop_item_objects[i].animation.clip.name];
					anim_state.normalizedTime = 1.0f;
					anim_state.normalizedSpeed = 0.0f;
				}
			}		
		}
		m_coin.SetActive( false );
		m_exp.SetActive( false );
		m_status = eStatus.OkButtonActiveAction;
	}
		
	// クリアアニメーション開始
	private void ClearAnimationAction()
	{
		// ClearAnimationWait does nothing and checks no touches, so the skip action set here only
		// takes effect from the card growth step.
		m_status = eStatus.ClearAnimationWait;
		m_clear_animation.SetActiveAnimation( true,
		(aeUIAnimationComponent button) => {
			m_status = eStatus.CardGrowResultAction;
			m_dummy_render.SetActive( false );
		} );
		m_skip_action = SkipToExpCoin;
	}
	private void DropItemAnimationAction()
	{
		// Only slots whose category is not Non are counted for centring, but a prefab copy is
		// created for every slot.
		AppMasterStage.stDropItem[] drop_items = AppStageSelectHelper.GetInstance().GetActiveData().GetDropItems();
		int drop_num = 0;
		for( int i = 0; i < drop_items.Length; i++ ) {
			if( drop_items[i].ItemCategory != AppMasterStage.eStageDropItemType.Non ) {
				drop_num++;
			}			
		}
		// Offset that centres the row: with 3 drops it is 140, giving x = -140, 0 and 140.
		float item_interval = DROP_ITEM_FLAME_WIDTH / 2.0f * ( drop_num - 1 );
		List<GameObject> drop_obj_list = new List<GameObject>();
		
		Vector3 pos = Vector3.zero;
		for( int i = 0; i < drop_items.Length; i++ ) {
			GameObject drop_item_object = aeGameObject.Copy<GameObject>( m_drop_item_prefab );
			AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>( drop_item_object );
			AppNumberComponent num = aeGameObject.GetComponent<AppNumberComponent>( item_table.GetObjectFromKey( eDropItemObjectID.Num.ToString() ) );
			AppUITextureComponent icon = aeGameObject.GetComponent<AppUITextureComponent>( item_table.GetObjectFromKey( eDropItemObjectID.Icon.ToString() ) );
			// Each item sits under its own __position holder, which carries the slot offset while
			// the item stays at the holder's origin.
			GameObject drop_ui_position = aeGameObject.Create( "__position" );
			Transform position = drop_ui_position.transform; 
			aeGameObject.AddChild( m_drop_parent, drop_ui_position );
			position.localScale = Vector3.one;
			pos.x = -item_interval + i * DROP_ITEM_FLAME_WIDTH;

			position.localPosition = pos;
			aeGameObject.AddChild( drop_ui_position, drop_item_object );
			Transform transform = drop_item_object.transform;
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
			// Drop indices are 1-based, so slot i matches the drop whose GetDropIndex is i + 1;
			// slots without a match keep an empty prefab and are not revealed.
			AppMasterDropItem drop_data = GetDropedItem( m_drops, i + 1 );
			
			if( drop_data != null ) {
				num.SetNumber( drop_data.GetItemCount() );
				icon.ChangeImage( ( AppItemCategory.eItemCategoryID )drop_data.GetCategoryID(), drop_data.GetItemID() );

				drop_obj_list.Add( item_table.GetObjectFromKey( eDropItemObjectID.Drop.ToString() ) );
			}
		}
		// Only the Drop children of filled slots take part in the staged reveal.
		m_drop_item_objects = drop_obj_list.ToArray();
		
		m_flag.Off( (int)eFlag.AllDroped );
		
		
		m_status = eStatus.DropItemAnimationWait;
		m_drop_interval_timer = 0.0f;
		m_drop_start_index = 0;
	}
	/// <summary>
	/// Returns the first drop with the given index, or null when none matches.
	/// </summary>
	private AppMasterDropItem GetDropedItem( AppMasterDropItem[] drop_items, int drop_index )
	{
		AppMasterDropItem data = Array.Find<AppMasterDropItem>( drop_items,
		delegate( AppMasterDropItem serch ) {
			return serch.GetDropIndex() == drop_index;
		} );
		return data;
	}	
	private void DropItemAnimationWait()
	{
		if( IsSkip() ) {
			return;
		}
		
		// Reveals one item each time the timer passes DROP_INTERVAL and resets the timer, except
		// after the last item, when AllDroped is set instead.
		if( m_flag.IsOn( (int)eFlag.AllDroped ) == false ) {
			m_drop_interval_timer += aeUnityEngine.aeTime.GetDeltaTime();
			if( m_drop_interval_timer < DROP_INTERVAL ) {
				return;
			}
			m_drop_item_objects[m_drop_start_index].SetActive( true );
			m_drop_start_index++;
			
			if( m_drop_item_objects.Length == m_drop_start_index ) {
				m_flag.On( (int)eFlag.AllDroped );
			}
			else {
				m_drop_interval_timer = 0.0f;
			}
		}
		
		// The state advances only on a tick when no revealed item's legacy animation is playing.
		for( int i = 0; i < m_drop_item_objects.Length; i++ ) {
			if( m_drop_item_objects[i].animation.isPlaying ) {
				return;
			}
		}		
		m_status = eStatus.OkButtonActiveAction;
	}
		
	/// <summary>
	/// Without a rank change it goes straight to the next button; with one it shows the popup and
	/// waits in RankUpPopUp until OnRankupOk.
	/// </summary>
	private void RankUpPopUpToNext()
	{
		if( m_flag.IsOn( (int)eFlag.RankUped ) ) {
			m_rank_up_popup.Show();
			m_status = eStatus.RankUpPopUp;
		}
		else {
			m_status = eStatus.NextButtonActiveAction;
		}		
	}
	
	// 次へボタン演出開始
	private void NextButtonActiveAction()
	{
		// Resets the button's look before animating it in; it is enabled only when the
		// in-animation ends, so it cannot be pressed mid-animation.
		AppButtonHelper.SetButtonFirstStatus( m_ok_button.gameObject );
		m_ok_button.SetActiveAnimation( true,
		( aeUIAnimationComponent ani ) => {
			m_ok_button_component.SetButtonEnabled( true );
		} );
		m_ok_button_component.RegistrButtonActionEvent( OnNextButton );
		m_status = eStatus.NextButtonActiveWait;
	}
	/// <summary>
	/// From here touches run SkipToOk. With no drop items the outer OK callback is called at once.
	/// Otherwise the handler is removed so a second press cannot re-enter, and the clear panel's
	/// Coin and Rank parts are deleted before the drop reveal.
	/// </summary>
	private void OnNextButton( aeUIButtonComponent button )
	{
		m_rank_coin.SetActive( false );
		m_ok_button.SetActive( false );
		m_ok_button_component.SetButtonEnabled( false );
		m_skip_action = SkipToOk;
		if( m_drops.Length == 0 ) {
			if( m_on_ok_call_back != null ) {
				m_on_ok_call_back.Invoke( button );
			}
			m_status = eStatus.OkButtonActiveWait;
		}
		else {
			button.DeleteButtonActionEvent( OnNextButton );
			m_status = eStatus.DropItemAnimationAction;
			m_ok_button.SetActive( false );
			m_coin.SetActive( false );
			m_exp.SetActive( false );
			
			for( int i = 0; i < m_delete_on_next.Length; i++ ) {
				aeGameObject.Delete( m_delete_on_next[i] );
			}
		}
	}
	/// <summary>
	/// Starts the bonus banner and resets the timer BounusAnimationWait uses to add the bonus
	/// partway through.
	/// </summary>
	private void BounusAnimationInAction()
	{
		if( IsSkip() ) {
			return;
		}
		m_bonus_coin_anim.SetActiveAnimation( true,
			(aeUIAnimationComponent anim_ended) => {
			if( m_is_skiped == false ) {
				m_status = eStatus.BounusAnimationOutAction;
			}
		} );
		m_status = eStatus.BounusAnimationWait;
		m_bonus_timer = 0.0f;
	}
	private void BounusAnimationOutAction()
	{
		if( IsSkip() ) {
			return;
		}
		m_bonus_coin_anim.SetActiveAnimation( false,
			(aeUIAnimationComponent anim_ended) => {
			if( m_is_skiped == false ) {
				m_status = eStatus.BounusToPrizeWait;
				m_bonus_to_prize_timer = 0.0f;
			}
		} );		
		m_status = eStatus.BounusAnimationWait;
	}
	private void BounusAnimationWait()
	{
		if( IsSkip() ) {
			return;
		}
		// -1 marks the bonus as already added, so it is added once even though
		// BounusAnimationOutAction returns to this state. Example: coin 200 and bonus 50 show 250
		// after 1.2 seconds.
		if( m_bonus_timer != -1.0f ) {
			m_bonus_timer += aeUnityEngine.aeTime.GetDeltaTime();
			if( m_bonus_timer > ADD_BONUS_TIME ) {
				m_bonus_timer = -1.0f;
				m_coin_num += m_bounus_coin_num;
				m_coin.SetNumber( m_coin_num );
			}
		}
	}
	private void BounusToPrizeWait()
	{
		if( IsSkip() ) {
			return;
		}
		m_bonus_to_prize_timer += aeUnityEngine.aeTime.GetDeltaTime();
		if( m_bonus_to_prize_timer > BONUS_TO_PRIZE_WAIT_TIME ) {
			m_status = eStatus.CoinAnimationAction;
		}
	}
	
	private void CardGrowResultAction()
	{
		m_card_grow_result.StartCardGrowResutAnimation();
		m_status = eStatus.CardGrowResultWait;
	}
	private void CardGrowResultWait()
	{
		if( IsSkip() ) {
			return;
		}
		m_card_grow_result.Execution();
		if( m_card_grow_result.IsEnded() ) {
			m_status = eStatus.NextToExpCoinAction;
		}
	}
	
	private void NextToExpCoinAction()
	{
		if( m_flag.IsOn( (int)eFlag.TutorialStage ) ) {
			m_card_level_up_tutorial_call_back();
			m_status = eStatus.TutorialInputWait;
		}
		else {
			CardLevelUpToNext();
		}
	}
	/// <summary>
	/// Clears m_is_skiped so the prize animation callbacks can advance again, and makes SkipToNext
	/// the skip action. The growth result is deleted and the handler removed only after its hide
	/// animation ends.
	/// </summary>
	private void OnNextToExpCoin( aeUIButtonComponent button )
	{
		m_ok_button_component.SetButtonEnabled( false );
		m_ok_button.SetActive( false );
		m_skip_action = SkipToNext;
		m_is_skiped = false;
		m_card_grow_result.StartHidden(
			( aeUIAnimationComponent anim ) => {
				button.DeleteButtonActionEvent( OnNextToExpCoin );
				m_card_grow_result.Delete();
				m_status = eStatus.PrizeAnimationAction;
			} );
	}
	private void ClearAnimationWait()
	{
	}
	
	// 獲得アニメーション開始
	private void PrizeAnimationAction()
	{
		// Chains three steps through callbacks: the RankCoin panel animation, then the exp
		// display, then ExpAnimationAction if no skip occurred.
		m_status = eStatus.PrizeAnimationWait;
		m_rank_coin.SetActive( true );
		AppAnimationHelper.GetInstance().SetCallBackOnAnimationEnd( m_rank_coin,
		( GameObject obj ) => {
			// 経験値ここから
			aeUIAnimationComponent anim = aeGameObject.GetComponent<aeUIAnimationComponent>( m_exp.gameObject );
			anim.SetActiveAnimation( true,
			(aeUIAnimationComponent ani) => {
				if( m_is_skiped == false ) {
					m_status = eStatus.ExpAnimationAction;
				}
			} );
		} );  
	}
	
	// 獲得アニメーション完了
	private void PrizeAnimationWait()
	{
		if( IsSkip() ) {
			return;
		}
	}
	
	/********* プライベート *********/
	/** 経験値の加算経過を計算 */
	private int CalcAddExp( float time_rate )
	{
		// Moves time_rate of the original total, at least 1 and at most what remains. Example: a
		// total of 30 at rate 0.0056 gives 0, raised to 1, so it takes 30 ticks. It turns off the
		// particles when the remainder reaches zero.
		int add_exp =(int)( m_exp_num * time_rate );
		if( add_exp == 0 ) {
			add_exp = 1;
		}
		if( add_exp >= m_exp_num_dec ) {
			add_exp = m_exp_num_dec;
		}
		m_exp_num_dec -= add_exp;
		if( m_exp_num_dec == 0 ) {
			aeGameObject.SetActive( m_exp_particle.gameObject, false );
		}
		return add_exp;
	}
	
	/** コインの加算経過を計算 */
	private int CalcAddCoin( float time_rate )
	{
		// Same rounding and clamping as CalcAddExp, applied to the coin counters.
		int add_coin = (int)( m_coin_num * time_rate );
		if( add_coin == 0 ) {
			add_coin = 1;
		}
		if( add_coin >= m_coin_num_dec ) {
			add_coin = m_coin_num_dec;
		}
		
		m_coin_num_dec -= add_coin;
		if( m_coin_num_dec == 0 ) {
			aeGameObject.SetActive( m_coin_particle.gameObject, false );
		}
		return add_coin;
	}
	/// ランクアップ開始
	private void RankUpAction()
	{
		// Pauses the exp sound rather than stopping it, so it resumes after the rank-up animation.
		// The particles are hidden during the animation and turned back on in its end callback.
		m_status = eStatus.RankUpWait;
		aeSoundManager.GetSE().Pause( m_exp_handle_id );
		aeSoundManager.GetSE().Play( aeSoundFileName.eList.se_game_result_rankup );
		m_user_rank.SetNumber( m_stage_clear_data.GetPreviousRank() );
		m_rank_up_anim.SetActiveAnimation( true,
		( aeUIAnimationComponent anim ) => {
			if( m_is_skiped == false ) {
                aeSoundManager.GetSE().RePlay( m_exp_handle_id );
				aeGameObject.SetActive( m_exp_particle.gameObject, true );
				m_status = eStatus.ExpAnimationWait;
				m_rank_up_anim.SetActiveAnimation( false, null );
			}
		} );
		aeGameObject.SetActive( m_exp_particle.gameObject, false );
	}
	
	/** ランクアップのポップアップ作成 */
	private void CreateRankUpPopup( int previouss_rank, int now_rank )
	{
		// Looks up the exp master row of the previous rank for its stamina cap and deck cost. A
		// line is added for each only when the user's current value differs. Example: a cap of 50
		// before and 55 now appends the cap line with 50 and 55.
		AppMasterExp[] exp = AppMaster.GetExp();
		AppMasterExp prev_exp = Array.Find<AppMasterExp>( exp,
		delegate( AppMasterExp exp_serch ) {
			return exp_serch.GetRank() == previouss_rank;
		} );		
		
		string message = string.Empty;
		message += RANKUP_MESSAGE.Replace( "$rank$", now_rank.ToString() );
		message += STAMINA_HEAL_MESSAGE;
		int max = AppUser.GetUser().GetMaxStamina();
		int cost = AppUser.GetUser().GetDeckCost();
		if( max != prev_exp.GetStaminaMax() ) {
			message += STAMINA_MAX_UP_MESSAGE.Replace( "$prev$", prev_exp.GetStaminaMax().ToString() ).Replace( "$next$", max.ToString() );
		}
		if( cost != prev_exp.GetCost() ) {
			message += DECK_COST_UP_MESSAGE.Replace( "$prev$", prev_exp.GetCost().ToString() ).Replace( "$next$", cost.ToString() );
		}
		
		m_rank_up_popup.SetMainText( message );
	}
	
	/// ランクアップポップアップOKボタンのイベント
	private void OnRankupOk( AppPopUpWindow window, aeUIButtonComponent button )
	{
		// Waits for the popup to finish hiding, then goes either to the rank-up tutorial delegate
		// or to RankUpToNext.
		window.Hidden(
		( AppPopUpWindow hiddened ) => {
			if( m_flag.IsOn( (int)eFlag.TutorialStage ) ) {
				m_rank_up_tutorial_call_back();
			}
			else {
				RankUpToNext();
			}
		} );
	}
	
	/// <summary>
	/// Public so tutorial code can resume after the card level-up callback; it shows the button
	/// wired to OnNextToExpCoin and waits.
	/// </summary>
	public void CardLevelUpToNext()
	{
		m_ok_button.SetActiveAnimation( true,
		( aeUIAnimationComponent ani ) => {
			m_ok_button_component.SetButtonEnabled( true );
		} );
		m_ok_button_component.RegistrButtonActionEvent( OnNextToExpCoin );
		m_status = eStatus.NextToExpCoinWait;
	}
	/// <summary>
	/// Public resume point after the rank-up popup; it hides a still-shown rank-up animation and
	/// turns the exp particles back on.
	/// </summary>
	public void RankUpToNext()
	{
		m_status = eStatus.NextButtonActiveAction;
		aeGameObject.SetActive( m_exp_particle.gameObject, true );
		if( m_rank_up_anim.gameObject.activeSelf == true ) {
			m_rank_up_anim.gameObject.SetActive( false );
		}
	}
	
	// ドロップ時非表示演出開始
	private void PrizeNonActiveAction()
	{
		m_status = eStatus.PrizeNonActiveWait;
		aeUIAnimationComponent anim = aeGameObject.GetComponent<aeUIAnimationComponent>( m_coin.gameObject );
		anim.SetActiveAnimation( false,
		null );
	}
	// ドロップ時非表示演出完了
	private void PrizeNonActiveWait()
	{
		// Polls until both gain displays are inactive, then runs the current skip action
		// (SkipToNext here) to continue to the rank-up check.
		if( m_exp.gameObject.activeSelf == false && m_coin.gameObject.activeSelf == false ) {
			m_skip_action();
		}
	}
	
	/// OKボタン演出開始
	private void OkButtonActiveAction()
	{
		if( m_flag.IsOn( (int)eFlag.TutorialStage ) ) {
			m_drop_items_tutorial_call_back();
			m_status = eStatus.TutorialInputWait;
		}
		else {
			OkButtonShow();
		}
	}
	/// <summary>
	/// Wires the outer OK callback to the button; the state becomes End once the in-animation
	/// finishes and the button is enabled.
	/// </summary>
	public void OkButtonShow()
	{
		AppButtonHelper.SetButtonFirstStatus( m_ok_button.gameObject );
		m_ok_button.SetActiveAnimation( true,
		( aeUIAnimationComponent ani ) => {
			m_ok_button_component.SetButtonEnabled( true );
			m_status = eStatus.End;
		} );
		m_ok_button_component.RegistrButtonActionEvent( m_on_ok_call_back );
		m_status = eStatus.OkButtonActiveWait;
	}
	// OKボタン演出完了
	private void OkButtonActiveWait()
	{
	}
	// 終了
	private void End()
	{
	}
	/**
	 /// 内部破棄
	 
	 タスク中にオブジェクトが破棄されていた場合対応.
	 
	 */
	override public void Release()
	{
		// Base release runs first; the references to loaded UI objects and callbacks are then
		// cleared.
		base.Release();
		m_clear_animation = null;
		m_exp = null;
		m_coin = null;
		m_ok_button = null;
		m_user_coin = null;
		m_user_rank = null;
		m_exp_gauge = null;
		m_exp_particle = null;
		m_coin_particle = null;
		m_rank_up_anim = null;
		m_drops = null;
		m_on_ok_call_back = null;
		m_drop_parent = null;
		m_drop_item_objects = null;
		m_delete_on_next = null;
	}
}

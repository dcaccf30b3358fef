/*
 * Runs the game-over flow: once the game-over animation ends, a continue popup offers a retry paid
 * with a continue ticket if the user owns any, and with stones otherwise. Declining leads to a
 * retire popup whose button hands control to the map callback. CreateRetire opens the same retire
 * popup right after its own give-up animation, and CreateTutorial shows a single resume button
 * that calls the tutorial callback. m_map_callback holds whichever callback Create or CreateRetire
 * set last.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// ゲームオーバーウィンドウの管理を行う.
/// </summary>
public class AppUIGameOverWindow : aeBase
{
	public delegate void OnContinueDelegate( bool use_ticket );
	public delegate void OnContinueToTutorialDelegate(); // チュートリアル用
	
	/// <summary>
	/// ゲームオーバーに使用する.
	/// Unity型Inspectorから項目を取得する.
	/// </summary>
	public enum eGameOverButton {
		Animation, //アニメーション
	}

	private const string GAME_OVER_TITLE = "ゲームオーバー";
	private const string GAME_OVER_MAIN_TEXT = "$use_item$を1$unit$消費し、\nリトライを行いますか？\n\n所持数 $own_count$$unit$\n\nあきらめる場合、\n入手したアイテムは失われます。";
	private const string RETIRE_TITLE = "あきらめました";
	private const string RETIRE_MAIN_TEXT = "ステージをクリアできない場合は\n・攻撃タイプの変更\n・合成によるカード強化\nを行ってみましょう。";
	private const string TUTORIAL_GAMEOVER_TITLE = "ゲームオーバー";
	private const string TUTORIAL_GAMEOVER_MAIN_TEXT = "あぁ～失敗しちゃったねぇ。\n今回は特別に失敗前に戻してあげるよ。";	// チュートリアル用

	// UI
	private const string GIVE_UP_UI_PATH = "2D/UI/Prefab/UIP_game_GiveUp"; 

	// リトライコールバック
	private OnContinueDelegate m_retry_callback;
	// マップ画面に戻るコールバック
	private aeUIButtonComponent.OnButtonAction m_map_callback;
	// リトライチケット使用フラグ
	private bool m_use_ticket = false;
	// ゲームオーバー後のウィンドウ
	private AppPopUpWindow m_continue_popup;
	// チュートリアル用リトライコールバック
	private OnContinueToTutorialDelegate m_on_tutorial_continue = null;

	/// <summary>
	/// AppUIGameOverインスタンスを作成する.
	/// </summary>
	public void Create( aeUIObject game_over, OnContinueDelegate retry_callback, aeUIButtonComponent.OnButtonAction map_callback ) {
	
		AppItemTableComponent item_table = aeGameObject.GetComponent< AppItemTableComponent >( game_over.GetGameObject() );
		
		m_continue_popup = new AppPopUpWindow();
		
		m_retry_callback = retry_callback;
		m_map_callback = map_callback;
		
		// Set once here; the popup shown again after a failed purchase reuses this same choice.
		m_use_ticket = AppUser.GetUser().GetContinueTicket() > 0;
		
		// The text and buttons must be set before m_continue_popup.Create().
		InitializeContinuePopUp();
		
		m_continue_popup.Create();
		
		// [アニメーションオブジェクト] の取得
		GameObject animation_object = item_table.GetObjectFromKey( eGameOverButton.Animation.ToString() );
		if( animation_object != null ) {
			aeUIAnimationComponent ui_anim = aeGameObject.GetComponent< aeUIAnimationComponent > ( animation_object );
			// アニメーションが終了したらコールバック指定
			if( ui_anim != null ) {
				// アニメーションの実行
				ui_anim.SetActiveAnimation( true, (aeUIAnimationComponent ani) => {
					// ウィンドウの再生
					aeCoroutine.Execution( ShowWindowOnAnimationEnd( m_continue_popup ) ); 
				});
			}
		}
	}
	
	/// <summary>
	/// コンティニュー確認ポップアップを初期化する.
	/// </summary>
	private void InitializeContinuePopUp()
	{
		// Replace swaps every occurrence, so both $unit$ markers get the unit name; the owned
		// count comes from the ticket total or, for stones, from NumToCommaString of the stone
		// total.
		string main_text = GAME_OVER_MAIN_TEXT;
		if(m_use_ticket)
		{
			main_text = main_text.Replace( "$use_item$", AppItemCategory.GetItemCategoryName( AppItemCategory.eItemCategoryID.ContinueTicket ) );
			main_text = main_text.Replace( "$own_count$", AppUser.GetUser().GetContinueTicket().ToString());
			main_text = main_text.Replace( "$unit$", AppItemCategory.GetItemCategoryUnitName( AppItemCategory.eItemCategoryID.ContinueTicket) );
		}
		else
		{
			main_text = main_text.Replace( "$use_item$", AppItemCategory.GetItemCategoryName( AppItemCategory.eItemCategoryID.Stone ) );
			main_text = main_text.Replace( "$own_count$", AppNumber.NumToCommaString(AppUser.GetUser().GetAllStone()) );
			main_text = main_text.Replace( "$unit$", AppItemCategory.GetItemCategoryUnitName( AppItemCategory.eItemCategoryID.Stone ) );
		}
		
		//ポップアップに設定
		m_continue_popup.SetMainText( main_text );
		m_continue_popup.SetTitleText( GAME_OVER_TITLE );
		m_continue_popup.SetButtonCount( 2 );
		// The delegate order matches the button order: the first button retries and the second
		// declines.
		m_continue_popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { OnContinueYes, OnContinueNo });
		m_continue_popup.SetWindowWhiteActive( false );

	}
	
	/// <summary>
	/// 諦めボタンの初期化 チュートリアルで使用するので外に出しておく.
	/// </summary>
	public void CreateRetire(aeUIButtonComponent.OnButtonAction on_retire)
	{
		// The give-up UI goes into the same UI root, camera and panel layer names that the status
		// HUD registers.
		GameObject ui_object = aeResource.Load<GameObject>(GIVE_UP_UI_PATH, true);
		long ui_layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
		aeLayerManager.SetGameObjectToPanel(ui_layer_id, ui_object);

		var ui_object_trans = ui_object.transform;
		ui_object_trans.localPosition = Vector3.zero;
		ui_object_trans.localScale = Vector3.one;

		// Overwrites any map callback set by Create.
		m_map_callback = on_retire;

		AppItemTableComponent item_table = aeGameObject.GetComponent< AppItemTableComponent >( ui_object );

		// [アニメーションオブジェクト] の取得
		GameObject animation_object = item_table.GetObjectFromKey( eGameOverButton.Animation.ToString() );
		if( animation_object != null ) {
			aeUIAnimationComponent ui_anim = aeGameObject.GetComponent< aeUIAnimationComponent > ( animation_object );
			// アニメーションが終了したらコールバック指定
			if( ui_anim != null ) {
				// アニメーションの実行
				ui_anim.SetActiveAnimation( true, (aeUIAnimationComponent ani) => { 

					// 諦め確認ウィンドウを開く
					ShowRetireWindow();

				});
			}
		}
	}
	
	
	/// <summary>
	/// コンティニューの確認ではいボタン押下時.
	/// </summary>
	/// <param name='popuped'>
	/// Popuped.
	/// </param>
	/// <param name='button'>
	/// Button.
	/// </param>
	private void OnContinueYes( AppPopUpWindow popuped, aeUIButtonComponent button )
	{
		//ウィンドウを閉じる
		popuped.Hidden( null );
		// The ticket path skips the stone check and passes true to the retry callback.
		if(m_use_ticket)
		{
			// チケットでコンティニュー
			m_retry_callback( m_use_ticket );
			return;
		}

		//石が足りないならこの中で変更する
		bool show_shop = AppStoneLessCheck.IsStoneLess(1, null,
				()=> { // キャンセル
					m_map_callback(button);
				},
				()=> { // 購入後
					m_map_callback(button);
				},
				()=> { // 購入失敗後
					InitializeContinuePopUp();
					m_continue_popup.Show();
				}
		);
		
		// Enough stones: the retry happens at once with m_use_ticket false.
		if( !show_shop )
		{
			// コンティニュー
			m_retry_callback( m_use_ticket );
		}

	}
	
	/// <summary>
	/// コンティニュー確認のいいえボタン押下時.
	/// </summary>
	/// <param name='popuped'>
	/// Popuped.
	/// </param>
	/// <param name='button'>
	/// Button.
	/// </param>
	private void OnContinueNo( AppPopUpWindow popuped, aeUIButtonComponent button )
	{
		// Disabled so that a second press cannot start another hide.
		button.SetButtonEnabled(false);

		// The retire window opens only after the hide finishes and this popup is disposed.
		popuped.Hidden( (AppPopUpWindow hiddened) => { 
			hiddened.Dispose(); //生成しているPopUpの削除
			//諦め確認ウィンドウを開く
			ShowRetireWindow(); 
		});
	}
	
	/// <summary>
	/// 諦め確認ウィンドウを開く.
	/// </summary>
	private void ShowRetireWindow()
	{
		//諦めた場合の確認ポップアップ
		AppPopUpWindow popup = new AppPopUpWindow();
		//ポップアップに設定
		popup.SetMainText( RETIRE_MAIN_TEXT );
		popup.SetTitleText( RETIRE_TITLE );
		popup.SetButtonCount( 1 );
		popup.SetButtonType( new AppPopUpWindow.eButtonType[] { AppPopUpWindow.eButtonType.Confirmation } );
		popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { OnRetireButton });
		popup.SetWindowWhiteActive( false );
		popup.Create( true );
		
	}
	
	/// <summary>
	/// 諦める選択ボタン押下時.
	/// </summary>
	/// <param name='popuped'>
	/// Popuped.
	/// </param>
	/// <param name='button'>
	/// Button.
	/// </param>
	private void OnRetireButton( AppPopUpWindow popuped, aeUIButtonComponent button )
	{
		//マップに引き渡す処理
		m_map_callback( button );
		
		// The map callback runs before the popup is disposed.
		popuped.Dispose(); //生成しているPopUpの削除
	}

	// windowの表示を開始
	private static IEnumerator ShowWindowOnAnimationEnd( AppPopUpWindow popup ) {
		// Checks again after each yield until the popup is created, then calls Show once and ends.
		while( true ) {
			// 作成が終わっているので
			if( popup.IsCreated() ) {
				popup.Show();
				break;
			}
			yield return 1;
		}
	}
	
	// チュートリアル用
	public void CreateTutorial( aeUIObject game_over,  OnContinueToTutorialDelegate on_tutorial_continue ) {
		// Stored for OnTutorialContinue; if it is null, the button only closes the popup.
		m_on_tutorial_continue = on_tutorial_continue;
		
		AppItemTableComponent item_table = aeGameObject.GetComponent< AppItemTableComponent >( game_over.GetGameObject() );
		
		AppPopUpWindow popup = new AppPopUpWindow();
		
		//ポップアップに設定
		popup.SetMainText( TUTORIAL_GAMEOVER_MAIN_TEXT );
		popup.SetTitleText( GAME_OVER_TITLE );
		popup.SetButtonCount( 1 );
		popup.SetButtonType( new AppPopUpWindow.eButtonType[] {AppPopUpWindow.eButtonType.Resume} );
		popup.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { OnTutorialContinue });
		popup.SetWindowWhiteActive( false );
		
		popup.Create();
		
		// [アニメーションオブジェクト] の取得
		GameObject animation_object = item_table.GetObjectFromKey( eGameOverButton.Animation.ToString() );
		if( animation_object != null ) {
			aeUIAnimationComponent ui_anim = aeGameObject.GetComponent< aeUIAnimationComponent > ( animation_object );
			// アニメーションが終了したらコールバック指定
			if( ui_anim != null ) {
				// アニメーションの実行
				ui_anim.SetActiveAnimation( true, (aeUIAnimationComponent ani) => { 
					// ウィンドウの再生
					aeCoroutine.Execution( ShowWindowOnAnimationEnd( popup ) ); 
				});
			}
		}
	}
	
	// チュートリアルのゲームオーバーのはいボタン
	private void OnTutorialContinue( AppPopUpWindow popuped, aeUIButtonComponent button )
	{
		//ウィンドウを閉じる
		popuped.Hidden( (AppPopUpWindow hiddened) => { 
			hiddened.Dispose(); //生成しているPopUpの削除
		});

		// はいボタンが押されたことにする
		// 主にチュートリアル再挑戦用の関数
		if( m_on_tutorial_continue != null ) {
			m_on_tutorial_continue();
		}
	}
}

/*
 * Turns a command name and its string argument into one action. The action is a scene change, a
 * popup that is created on first use and reused afterwards, or opening a URL. Unknown commands and
 * WEB_POPUP do nothing. Stage-list and weekly-event commands go through ChangeStageFromListAreaID,
 * which records the chosen area before switching to the stage select scene.
 */
using UnityEngine;
using System;

public class AppMyPageCommandAction : aeBase
{
	public const string COMMAND_CHAPTER_LIST = "CHAPTER_LIST";
	public const string COMMAND_STAGE_LIST = "STAGE_LIST";
	public const string COMMAND_SHOP = "SHOP";
	public const string COMMAND_STONE = "STONE";
	public const string COMMAND_LIMITED_SHOP = "LIMITED_SHOP";
	public const string COMMAND_WEEKLY_EVENT = "WEEKLY_EVENT";
	public const string COMMAND_URL = "URL";
	public const string COMMAND_GACHA = "GACHA";
	public const string COMMAND_CARDSYNTHESIS = "CARD_SYNTHESIS";
	public const string COMMAND_WEB_POPUP = "WEB_POPUP";
	public const string COMMAND_GALLERY_ITEM_POPUP = "BUY_AVATAR";

	/// <summary>
	/// Both popups are created the first time their command arrives and are kept for later
	/// commands.
	/// </summary>
	private AppOpenPurchasePopup m_open_purchase_popup;
	private AppDressPurchasePopup m_dress_popup;

	/// <summary>
	/// Constructor
	/// </summary>
	public AppMyPageCommandAction()
	{

	}

	/// <summary>
	/// 指定された文字列に対応するコマンド処理を実行する
	/// </summary>
	/// <param name="command">Command.</param>
	/// <param name="command_arg">Command argument.</param>
	public void CommandExecution( string command, string command_arg )
	{
		switch (command)
		{
			case COMMAND_CHAPTER_LIST:
			{
				CommandChapterList( command_arg );
			}break;

			case COMMAND_STAGE_LIST:
			{
				CommandStageList( command_arg );
			}break;
			
			case COMMAND_SHOP:
			{
				CommandShop( command_arg );
			}break;

			case COMMAND_STONE:
			{
				CommandPurchasePopup( command_arg );
			}break;

			case COMMAND_LIMITED_SHOP:
			{
				CommandLimitedShop( command_arg );
			}break;

			case COMMAND_WEEKLY_EVENT:
			{
				CommandWeeklyEvent( command_arg );
			}break;

			case COMMAND_URL:
			{
				CommandURL( command_arg );
			}break;

			case COMMAND_GACHA:
			{
				CommandGacha();
			}break;

			case COMMAND_CARDSYNTHESIS:
			{
				CommandCardSynthesis();
			}break;

			case COMMAND_WEB_POPUP:
			{
				// 廃止
			}break;

			case COMMAND_GALLERY_ITEM_POPUP:
			{
				CommandGalleryPopup( command_arg );
			}break;
		}
	}

	/// <summary>
	/// チャプターリスト画面へのコマンド実行処理
	/// </summary>
	/// <param name="arg">Argument.</param>
	private void CommandChapterList( string arg )
	{
		// Only "0" and "1" are handled; any other argument leaves the scene unchanged.
		switch( arg )
		{
			case "0":
				// ノーマルチャプター
				AppStageSelectScene.SetShowStageType( AppStageSelectScene.eStageType.NormalStage );
				aeSceneManager.GetInstance().ChangeScene( "UI_StageSelectScene" );
			break;
			
			case "1":
				// イベントチャプター
				AppStageSelectScene.SetShowStageType( AppStageSelectScene.eStageType.EventStage );
				aeSceneManager.GetInstance().ChangeScene( "UI_StageSelectScene" );
			break;
		}
	}

	/// <summary>
	/// ステージリスト画面へのコマンド処理
	/// </summary>
	/// <param name="arg">Argument.</param>
	private void CommandStageList( string arg )
	{
		int area_id = 0;
		// 変換成功したならステージリスト
		if( int.TryParse( arg, out area_id ) )
		{
			ChangeStageFromListAreaID( area_id );
		}
	}
	
	/// <summary>
	/// ショップトップ画面へのコマンド処理
	/// </summary>
	/// <param name="arg">Argument.</param>
	private void CommandShop( string arg )
	{
		// The argument is ignored and the shop opens with whatever shop type is currently set.
		aeSceneManager.GetInstance().ChangeScene( "UI_ShopScene" );
	}

	/// <summary>
	/// 購入ポップアップを表示する
	/// </summary>
	/// <param name="command_arg">Command argument.</param>
	private void CommandPurchasePopup( string command_arg )
	{
		if( m_open_purchase_popup == null )
		{
			m_open_purchase_popup = new AppOpenPurchasePopup();
			m_open_purchase_popup.Create( null, null, null );
		}

		m_open_purchase_popup.Show();
	}

	/// <summary>
	/// ギャラリーポップアップオープンのイベント処理
	/// </summary>
	/// <param name="command_arg">Command argument.</param>
	private void CommandGalleryPopup( string command_arg )
	{
		if( m_dress_popup == null )
		{
			m_dress_popup = new AppDressPurchasePopup( null, null );
		}

		int id;
		// The popup is created even when the ID fails to parse or is not in the item list, but it
		// is shown only for a found item.
		bool is_success = int.TryParse( command_arg, out id );

		if( is_success )
		{
			AppGCVMasterItem item = Array.Find( AppGCVMasterData.GetInstance().GetItemList(), ( AppGCVMasterItem serch ) =>
			{
				return ( serch.GetItemID() == id );
			});

			if( item != null )
			{
				m_dress_popup.Show( item );
			}
		}
	}

	/// <summary>
	/// 限定ショップへの遷移コマンド
	/// </summary>
	/// <param name="command_arg">Command argument.</param>
	private void CommandLimitedShop( string command_arg )
	{
		// タイプを指定して遷移
		AppShopScene.SetShopType( AppShopScene.eShopType.SetItem );
		aeSceneManager.GetInstance().ChangeScene( "UI_ShopScene" );
	}

	/// <summary>
	/// 曜日ごとの特別イベントのバナーへのコマンド
	/// </summary>
	/// <param name="arg">Argument.</param>
	private void CommandWeeklyEvent( string arg )
	{
		// 今日の曜日と日付を取得し、
		AppMasterArea[] areas = AppMaster.GetAreas();
		
		DateTime now_date = AppMasterConfig.GetServerTime();
		
		AppMasterArea event_area = null;

		// On weekdays the area is matched by comparing integers: Wednesday is 3 in DayOfWeek, so
		// the area whose week type equals 3 is chosen. Saturday and Sunday both look for the
		// SaturdayAndSunday type.
		switch( now_date.DayOfWeek )
		{
		case DayOfWeek.Monday:
		case DayOfWeek.Tuesday:
		case DayOfWeek.Wednesday:
		case DayOfWeek.Thursday:
		case DayOfWeek.Friday:
			event_area = Array.Find( areas, ( AppMasterArea serch_area ) => { return ( (int)serch_area.GetWeekType() == (int)now_date.DayOfWeek ); } );
			break;
		case DayOfWeek.Sunday:
		case DayOfWeek.Saturday:
			event_area = Array.Find( areas, ( AppMasterArea serch_area ) => { return ( serch_area.GetWeekType() == AppEventType.eWeeklyEventType.SaturdayAndSunday ); } );
			break;
		default:
			break;
		}

		// Without a matching area nothing happens.
		if( event_area != null )
		{
			// そのエリアのステージリストへ遷移
			ChangeStageFromListAreaID( event_area.GetId() );
		}
	}

	/// <summary>
	/// WebViewを開く処理のコマンド
	/// </summary>
	/// <param name="command_arg">Command argument.</param>
	private void CommandURL( string command_arg )
	{
		// The argument is passed to the platform unchanged.
		Application.OpenURL( command_arg );
	}

	private void CommandGacha()
	{
		aeSceneManager.GetInstance().ChangeScene("UI_GachaScene");
	}

	private void CommandCardSynthesis()
	{
		aeSceneManager.GetInstance().ChangeScene("UI_CardSynthesisTopScene");
	}

	/// <summary>
	/// エリアIDからステージリスト画面へ遷移する
	/// </summary>
	/// <param name="area_id">Area identifier.</param>
	private void ChangeStageFromListAreaID( int area_id )
	{
		AppMasterArea area = AppAreaDataHelper.GetInstance().GetAreaDataFromID( area_id );

		// 整合性チェック
		if( area != null )
		{
			// The active chapter and the stage type are set only for a known area ID. The scene
			// still changes for an unknown ID, using the previous settings.
			AppAreaDataHelper.GetInstance().SetActiveChapterID( area_id );

			// A Normal event type maps to stage type value 1, and every other event type maps to
			// 0.
			AppStageSelectScene.SetShowStageType( (AppStageSelectScene.eStageType)( area.GetEventType() == AppEventType.eEventType.Normal ? 1 : 0 ) );
		}

		aeSceneManager.GetInstance().ChangeScene( "UI_StageSelectScene" );
	}

	/// <summary>
	/// マイページのＵＩを操作可能にする
	/// </summary>
	private void SetUIEnable()
	{
		// Requires m_open_purchase_popup, which exists only after a STONE command has run.
		aeLayerManager.SetOtherUICameraActive( m_open_purchase_popup.GetHandleID(), false );
	}

	/// <summary>
	/// マイページのＵＩを操作出来ない状態にする
	/// </summary>
	private void SetUIDisable()
	{
		aeLayerManager.SetOtherUICameraActive( m_open_purchase_popup.GetHandleID(), true );
	}
}

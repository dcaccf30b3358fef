/*
 * Logs the user in and rebuilds the client's state from the login response. Request releases the
 * held master data, then sends the asset revision, the scenario skip log, the tutorial show counts
 * and the download notice count. OnSuccess clears the logs that were sent, creates user and deck
 * data and loads the server's configuration values. It then calls AppMaster.CreateMaster with a
 * delegate that creates the remaining master tables, update dates, picture book and new-user cards
 * and notifies the listener. contact_id is stored after CreateMaster returns.
 */
using UnityEngine;
using aeJson;
using nortaRel;
using System.Collections.Generic;
using System;

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestLogin
//!
//! @brief  ログイン処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestLogin : aeHttpResponseBase
{
	public interface ResponseLogin {
		void OnError( string error );

		void OnSuccess();
	}

    private ResponseLogin	m_response;
    public AppRequestLogin( ResponseLogin response )
    {
        m_response = response;
    }
    
    public void Request()
    {
        //送信パラメータを作成
        int revision = AppAssetBundleVersion.GetLatestVersion();
        m_field = new Dictionary<string,object>();

        // The latest asset bundle version known locally, sent to the server.
        m_field.Add( "asset_revision", revision );

        m_field.Add( "skip_info", AppAdvScenarioSkipLog.GetInstance().GetLogList() );

        m_field.Add( "tutorial", AppTutorialDataHelper.GetShowCountData() );
       
        // ダウンロード画面で注意演出を呼び出したかどうか
        m_field.Add( "alldownload", AppAssetBundleAdd.GetUseCount() );

        //ここで　メモリから　マスターデータ解放
        AppMaster.Dispose();
        
        // Master data was disposed above before this send, so it stays released until the success
        // path rebuilds it.
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create( this, "login", m_field );
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        //送信したレスポンスと返ってきたレスポンスでシナリオスキップログ、チュートリアル表示カウンターを同期する
        AppAdvScenarioSkipLog.GetInstance().ClearLogList();
        // Cleared only after a successful response, so a retry still resends the same counts held
        // in m_field.
        AppTutorialDataHelper.ClearShowCountData();

        // User data is created first, before decks and configuration.
        AppUser.CreateUserData( data );

        AppUserCardManager.GetInstance().CreateDeck( data["decks"] );

        // From here to the card possession shop each value is cast from its key with no presence
        // check; only gallery_default_items is checked first in this block.
        AppMasterConfig.SetHealingInterval( (int)data["recover_second_time"] );
        
        //エンハンス
        AppMasterConfig.SetNormalSynthesisValue( (int)data["enhance_rarity_n_value"] );
        AppMasterConfig.SetRareSynthesisValue( (int)data["enhance_rarity_r_value"] );
        AppMasterConfig.SetSrareSynthesisValue( (int)data["enhance_rarity_sr_value"] );
        AppMasterConfig.SetExpMargin( (int)data["enhance_exp_mag_rate"] );

        //カード売却
        AppMasterConfig.SetNormalSellValue( (int)data["cell_rarity_n_value"] );
        AppMasterConfig.SetRareSellValue( (int)data["cell_rarity_r_value"] );
        AppMasterConfig.SetSrareSellValue( (int)data["cell_rarity_sr_value"] );
        AppMasterConfig.SetMoneyMargin( (int)data["cell_exp_mag_rate"] );
        

        AppMasterConfig.SetMaterialBounus( (int)data["enhance_m_bonus_mag"] );
        AppMasterConfig.SetWeaponBounus( (int)data["enhance_wp_bonus_mag"] );
        AppMasterConfig.SetSameCardBounus( (int)data["enhance_same_card_bonus_mag"] );
        AppMasterConfig.SetSynthesisFixValue1( (int)data["enhance_fix_value_1"] );
        AppMasterConfig.SetSynthesisFixValue2( (int)data["enhance_fix_value_2"] );
        
        //審査用かどうか
        AppMasterConfig.SetInreview ( (int)data["inreview"] == 1 );

        //上限値情報
        AppMasterConfig.SetMaxUserRank( (int)data["max_user_rank"] );
        AppMasterConfig.SetMaxStone( (int)data["max_stone"] );
        AppMasterConfig.SetMaxMoney( (int)data["max_money"] );
        AppMasterConfig.SetMaxPresentCount( (int)data["max_present_count"] );
        AppMasterConfig.SetMaxCardCount( (int)data["max_card_count"] );
        AppMasterConfig.SetMaxStaminaItemCount( (int)data["max_stamina_item_count"] );
        AppMasterConfig.SetMaxContinueItemCount( (int)data["max_continue_item_count"] );
        AppMasterConfig.SetMaxGachaItemCount( (int)data["max_gacha_item_count"] );
        AppMasterConfig.SetMaxGachaPoint( (int)data["max_gacha_point"] );
        AppMasterConfig.SetMaxStamina( (int)data["max_stamina"] );

        //カード所持枠の追加(聖石の数、追加される枠の数)
        AppMasterConfig.SetCardPossessionShop( (int)data["card_possession_shop"]["price"], (int)data["card_possession_shop"]["count"] );

        //ギャラリー追加情報
        if ( data.IsExistProperty( "gallery_default_items" ) ){
            AppMasterConfig.SetDefaultGalleryData( (string)data["gallery_default_items"] );
        }

        //アセットバンドルバージョン情報登録
        AppAssetBundleVersion.ApplyVersion( data );

        //マスターデータ読み終わったら　持っているデータ更新
        AppMaster.OnMasterDataCreatedDelegate nextmaster_data_created = delegate () {

            AppMaster.CreateInfomation( data );

            AppMaster.CreateLoginBonus( data["bonus"] );

            AppPresentDataList.SavePresentList(data);

            AppSetItemHistoryList.Create(data);

            AppStoneHistoryList.Create(data);

            //gacha
            AppMaster.CreateGacha( data );
            
            //events
            AppMaster.CreateEvents( data );

            //banner
            AppMaster.CreateBanner( data );

            //areabonus
            AppMaster.CreateAreaBonusInfo( data );

            //area
            AppMaster.CreateArea( data );

            //stage
            AppMaster.CreateStage( data, data["wave_list"] );

            //area進捗
            AppMaster.CreateStageProgress( data["stage_progress"] );

            //現在時間を登録
            DateTime date = AppMasterConfig.GetServerTime();
            // Three scenes get the server time as their last update, so IsNeedUpdate measures from
            // login for them; UI_GalleryTopScene is not set here and keeps its earlier date.
            AppMasterDataUpdateHelper.SetUpdateDate( "UI_MyPageScene", date );
            AppMasterDataUpdateHelper.SetUpdateDate( "UI_GachaScene", date );
            AppMasterDataUpdateHelper.SetUpdateDate( "UI_StageSelectScene", date );

            // Passes null when card_have_history is absent.
            AppUserCardManager.GetInstance().CreatePictureBookData( (data.IsExistProperty("card_have_history") )? data["card_have_history"] : null );

            //初回ログイン時は新カード登録
            if ( data.IsExistProperty( "init" ) ){
                OnNewUserLogin( data["init"] );
            }

            AppGCVMasterData.GetInstance().SetSale( data );

            // The listener is notified only inside this delegate, so success reaches it only when
            // CreateMaster invokes the delegate.
            m_response.OnSuccess();
        };

        aeDebug.Log("MasterGetFrom AssetBundle !!!!");
        // Receives the cards, the stage progress and the delegate defined above.
        AppMaster.CreateMaster( data["cards"], data["stage_progress"] , nextmaster_data_created );

        if ( data.IsExistProperty ("contact_id") ) {
            AppLocalUserData.SetContactID( (string)data["contact_id"] );
        }
    }

    //新規ユーザーログイン時は送られてくるカードを新規にする
    private void OnNewUserLogin( aeJsonData data )
    {
        // Collects the init cards array as ints and saves them as new masters; an empty array
        // saves an empty list.
        int init_cards_count = data["cards"].GetCount();
        List< int > new_card_list = new List< int >();
        for( int i = 0; i < init_cards_count; ++i ){
            new_card_list.Add( (int)data["cards"][i] );
        }
        AppUserCardManager.GetInstance().SaveNewMasters( new_card_list );
    }
    
    public override void OnError(string error)
    {
        base.OnError(error);
    }
    
    protected override void OnHiddenEnd()
    {
        base.OnHiddenEnd();
        
        m_response.OnError( m_error_code );
    }
    
    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "login" , m_field );
    }
}

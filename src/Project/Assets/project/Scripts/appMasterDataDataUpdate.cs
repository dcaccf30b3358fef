/*
 * Requests per-screen master-data refreshes from the server and applies each response to the app's
 * data stores before notifying a caller. The base class keeps a success delegate and an error
 * delegate. Each subclass sets m_scene_name in its constructor, sends its own endpoint in Request,
 * and applies the response in OnSuccess before calling base.OnSuccess, which forwards the data
 * with the scene name. Errors reach the caller only through OnHiddenEnd, which passes
 * m_error_code. Request sends null fields, while Retry resends the same endpoint with whatever
 * m_field holds.
 */
using UnityEngine;
using aeJson;
using nortaRel;

//---------------------------------------------------------------------------------------------------------
//! @class  AppBaseRequestMasterDataUpdate
//!
//! @brief  マスターデータの更新を実行する基底クラス
//---------------------------------------------------------------------------------------------------------
public class AppBaseRequestMasterDataUpdate : aeHttpResponseBase
{
    /// <summary>
    /// Receives the raw response together with the scene name set by the subclass, so one handler
    /// can serve every screen.
    /// </summary>
    public delegate void OnSuccessDelegate( aeJsonData data, string scene_name);
    public delegate void OnErrorDelegate( string error );

    /// <summary>
    /// Key of the screen whose data this request refreshes; it stays null in the base class and is
    /// set by each subclass constructor.
    /// </summary>
    protected string m_scene_name;
    protected OnSuccessDelegate m_on_success;
    protected OnErrorDelegate m_on_error;

    /// <summary>
    /// OnSuccess and OnHiddenEnd invoke both delegates directly, so callers must pass non-null
    /// delegates.
    /// </summary>
    public AppBaseRequestMasterDataUpdate( OnSuccessDelegate on_success, OnErrorDelegate on_error )
    {
        m_on_success    = on_success;
        m_on_error      = on_error;
    }

    /// <summary>
    /// Does nothing in the base class; each subclass overrides it to send its own endpoint.
    /// </summary>
    public virtual void Request()
    {
    }
    
    public override void OnSuccess(aeJsonData data)
    {
        base.OnSuccess(data);

        // Subclasses call this last, after applying the response, so the caller's delegate sees
        // the data already updated.
        m_on_success( data, m_scene_name );
    }
    
    /// <summary>
    /// Only forwards to the base; the caller's error delegate is deferred to OnHiddenEnd.
    /// </summary>
    public override void OnError(string error)
    {
        base.OnError(error);
    }

    protected override void OnHiddenEnd()
    {
        base.OnHiddenEnd();

        // Passes the error code held by the response base, not the error string that was given to
        // OnError.
        m_on_error( m_error_code );
    }
}

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestGachaUpdate
//!
//! @brief  マスターデータ（ガチャ画面）更新処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestGachaUpdate : AppBaseRequestMasterDataUpdate
{
    public AppRequestGachaUpdate( AppBaseRequestMasterDataUpdate.OnSuccessDelegate on_success, AppBaseRequestMasterDataUpdate.OnErrorDelegate on_error ) :
        base( on_success, on_error )
    {
        // Same key as one of the entries AppMasterDataUpdateHelper tracks for update timing.
        m_scene_name = "UI_GachaScene";
    }

    public override void Request()
    {
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "Gacha/update" , null );
    }

    public override void OnSuccess(aeJsonData data)
    {
        //新規ガチャデータ作成
        AppMaster.CreateGacha( data );

        base.OnSuccess(data);
    }

    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        // Same endpoint as Request, but sends m_field where Request sent null.
        request.Create(this, "Gacha/update" , m_field );
    }

}

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestGalleryUpdate
//!
//! @brief  マスターデータ（ギャラリー画面）更新処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestGalleryUpdate : AppBaseRequestMasterDataUpdate
{
    public AppRequestGalleryUpdate( AppBaseRequestMasterDataUpdate.OnSuccessDelegate on_success, AppBaseRequestMasterDataUpdate.OnErrorDelegate on_error ) :
        base( on_success, on_error )
    {
        m_scene_name = "UI_GalleryTopScene";
    }
    
    public override void Request()
    {
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "gallery/update" , null );
    }

    public override void OnSuccess(aeJsonData data)
    {
        // Sale data and user data are applied before the banner step.
        AppGCVMasterData.GetInstance().SetSale( data );
        AppGCVUserData.GetInstance().SetData( data );

        //バナー情報: 送られてこないときは　null
        if ( data.IsExistProperty( "gallery_banner" ) ){
            // Builds one banner per element of gallery_banner, in array order, then sorts them
            // with AppMaster.SortBanner before handing them to the gallery scene.
            AppMasterBanner[] banners = new AppMasterBanner[ data["gallery_banner"].GetCount() ];
            for ( int i = 0; i < banners.Length; ++i ){
                banners[i] = new AppMasterBanner( data["gallery_banner"][i] );
            }
            System.Array.Sort( banners , AppMaster.SortBanner );
            AppGalleryTopScene.SetBannerData( banners );
        }else{
            // A missing gallery_banner key sets the banner data to null instead of keeping the
            // previous list.
            AppGalleryTopScene.SetBannerData( null );
        }

        base.OnSuccess(data);
    }

    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "gallery/update" , m_field );
    }
}

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestMyPageUpdate
//!
//! @brief  マスターデータ（マイページ画面）更新処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestMyPageUpdate : AppBaseRequestMasterDataUpdate
{
    public AppRequestMyPageUpdate( AppBaseRequestMasterDataUpdate.OnSuccessDelegate on_success, AppBaseRequestMasterDataUpdate.OnErrorDelegate on_error ) :
        base( on_success, on_error )
    {
        m_scene_name = "UI_MyPageScene";
    }

    public override void Request()
    {
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "MyPage/update" , null );
    }

    public override void OnSuccess(aeJsonData data)
    {
        // Information, banners, presents, login bonus and events are all refreshed from this one
        // response; bonus is indexed without a presence check, so the response has to contain it.
        AppMaster.CreateInfomation( data );
        AppMaster.CreateBanner( data );
        AppPresentDataList.ReacquirePresentList( data );
        AppMaster.AddLoginBonus( data["bonus"] );

        //イベント情報の追加
        AppMaster.CreateEvents( data );

        base.OnSuccess(data);
    }
    
    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "MyPage/update" , m_field );
    }
}

//---------------------------------------------------------------------------------------------------------
//! @class  AppRequestStageListUpdate
//!
//! @brief  マスターデータ（エリア選択画面）更新処理
//---------------------------------------------------------------------------------------------------------
public class AppRequestStageListUpdate : AppBaseRequestMasterDataUpdate
{
    public AppRequestStageListUpdate( AppBaseRequestMasterDataUpdate.OnSuccessDelegate on_success, AppBaseRequestMasterDataUpdate.OnErrorDelegate on_error ) :
        base( on_success, on_error )
    {
        m_scene_name = "UI_StageSelectScene";
    }

    public override void Request()
    {
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "Stage/update" , null );
    }

    public override void OnSuccess(aeJsonData data)
    {
        // Order here is areas, then stages with their wave_list, then a progress update, then area
        // bonus info.
        AppMaster.CreateArea( data );

        AppMaster.CreateStage( data, data["wave_list"] );

        // Takes no argument; it runs after both create calls above.
        AppMaster.UpdateStageProgress();

        AppMaster.CreateAreaBonusInfo( data );

        base.OnSuccess(data);
    }
    
    protected override void Retry()
    {
        base.Retry();
        
        aeHttpRequestAuthBase request = new aeHttpRequestAuthBase();
        request.Create(this, "Stage/update" , m_field );
    }

}

/*
 * Drives the gallery top screen through a state machine polled each frame. StartExecution requests
 * a master data update, and its completion callback CreateBanner keeps only the statically stored
 * server banners that are active at server time, then queues their image sheets for download. Once
 * the download ends, Create shows "New" markers, wires or hides the banner button, and builds the
 * web popup that shows banner pages. When the popup reports it is created, the scene change effect
 * opens. EndExecution disposes the popup and clears all banner state, including the static list,
 * while the settings class registers a scene instance with the scene manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AppGalleryTopScene : aeSceneBase
{
    private const string CONTENTS_OBJECT_NAME = "GalleryTop";
		
    private enum eGalleryButtons
    {
        CharacterViewer,
        CardCollection,
        ScenarioAlbum,
        Banner,
    }

    private enum eSceneStatus
    {
        MasterUpdateWait,
        BannerImageLoadWait,
        CreateWait,
        InputWait,
    }

    private AppWebPopUpWindow m_banner_web_view;
    private eSceneStatus m_status;
    private AppUIMyPageBannerComponent m_banner;
    /// <summary>
    /// Static, so it must be set through SetBannerData before the update callback runs.
    /// EndExecution clears it, so each visit to the scene needs it set again.
    /// </summary>
    private static AppMasterBanner[] m_server_banner_list;
    /// <summary>
    /// Filled only by CreateBanner. If no server list was set it stays null, and Create then hides
    /// the banner button.
    /// </summary>
    private AppMasterBanner[] m_master_banner_list;

    // バナー設定
    public static void SetBannerData(AppMasterBanner[] banner)
    {
        m_server_banner_list = banner;
    }

    public override void StartExecution()
    {
        base.StartExecution();

        // The state stays here until the update callback CreateBanner advances it.
        m_status = eSceneStatus.MasterUpdateWait;

        // データベースの更新
        AppMasterDataUpdateHelper.RequestUpdate("UI_GalleryTopScene", CreateBanner);
    }

    public override void Execution()
    {
        base.Execution();

        switch(m_status)
        {
            // Nothing is polled here because the master update callback moves the state forward.
            case eSceneStatus.MasterUpdateWait:
                break;
            case eSceneStatus.BannerImageLoadWait:
                BannerImageLoadWait();
                break;
            case eSceneStatus.CreateWait:
                // Create assigns the popup before it sets CreateWait, so the popup is never null
                // in this branch.
                if(m_banner_web_view.IsCreated())
                {
	                aeSceneManager.GetInstance().OpenSceneCahngeEffect(OnSceneChanged);
	                // Moving to InputWait right away makes the scene change effect open only once.
	                m_status = eSceneStatus.InputWait;
                }
                break;
            //入力待ち
            case eSceneStatus.InputWait:
                break;
        }
    }

    // バナー生成
    private void CreateBanner()
    {
        if(m_server_banner_list != null)
        {
            List<AppMasterBanner> banner_list = new List<AppMasterBanner>();
            DateTime now = AppMasterConfig.GetServerTime();
            for(int idx = 0; idx < m_server_banner_list.Length; idx++)
            {
                // Both comparisons are strict. A banner that starts at 10:00 is excluded when the
                // server time is exactly 10:00, and so is one that ends at that moment.
                if(now > m_server_banner_list[idx].GetStartDate()
                && now < m_server_banner_list[idx].GetEndDate())
                {
                    banner_list.Add(m_server_banner_list[idx]);
                }
            }
            m_master_banner_list = banner_list.ToArray();

            // Downloadするsheetの重複をなくす
            List<string> sheets = new List<string>();
            for(int idx = 0; idx < m_master_banner_list.Length; idx++)
            {
                // Banners that share an image ID produce one entry, so each sheet is downloaded
                // once.
                if(!sheets.Contains(m_master_banner_list[idx].GetImageIDString()))
                {
                    sheets.Add(m_master_banner_list[idx].GetImageIDString());
                }
            }
            AppBannerImageAssetManager.GetInstance().StartDownLoadList(AppBannerImageAssetManager.eBannerType.Mypage, sheets.ToArray());
            // Execution now polls BannerImageLoadWait until the asset manager reports the load has
            // ended.
            m_status = eSceneStatus.BannerImageLoadWait;
        }
        else
        {
            // With no server list there is nothing to download, so the screen is built at once and
            // the banner stays hidden.
            Create();
        }
    }

    //バナー画像読み込み待ち
    private void BannerImageLoadWait()
    {
        //ロード終了してないならここで待つ
        if(!AppBannerImageAssetManager.GetInstance().IsLoadEnd())
        {
            return;       
        }
       
        //画像のロード終了したので作成
        Create();
    }

    private void Create()
    {
        //状態移動
        m_status = eSceneStatus.CreateWait;
        
        //本ギャラリートップオブジェクト取得
        GameObject top_object = aeGameObject.GetObject(CONTENTS_OBJECT_NAME);

        //ギャラリートップオブジェクトからテーブルコンポーネント取得
        AppItemTableComponent item_table = aeGameObject.GetComponent<AppItemTableComponent>(top_object);

        //NEWチェック
        if(AppUserCardManager.GetInstance().HasNewCards())
        {
            //！マーク表示
            GameObject card_collection_object = item_table.GetObjectFromKey(eGalleryButtons.CardCollection.ToString());
            // The "New" marker is looked up under the parent of the table entry, not under the
            // entry itself.
            GameObject new_object = aeGameObject.GetObjectChild(card_collection_object.transform.parent.gameObject,"New");
            new_object.SetActive(true);
        }

        // バナーボタン
        GameObject banner_button_object = item_table.GetObjectFromKey(eGalleryButtons.Banner.ToString());

        //NEWチェック
        if(AppGCVUserData.GetInstance().IsNewItem())
        {
            //！マーク表示
            GameObject gcv_object = item_table.GetObjectFromKey(eGalleryButtons.CharacterViewer.ToString());
            GameObject new_object = aeGameObject.GetObjectChild(gcv_object.transform.parent.gameObject,"New");
            new_object.SetActive(true);
        }

        // バナー
        if(m_master_banner_list != null && m_master_banner_list.Length > 0)
        {
            m_banner = banner_button_object.GetComponentInChildren<AppUIMyPageBannerComponent> ();
            // If no banner component is found, the button stays active but gets no handlers.
            if (m_banner != null) 
            {
                m_banner.SetOnBunnerTaped (OnBannerButtonTaped);
                m_banner.SetOnWebViewShow (OnWebPopupShow);
                m_banner.Initialize (m_master_banner_list);
            }
        }
        else
        {
            banner_button_object.SetActive (false);
        }

        // バナーのWebView
        m_banner_web_view = new AppWebPopUpWindow();
        // These setters configure one red confirmation button whose delegate, OnBannerWebView,
        // hides the window.
        m_banner_web_view.SetButtonCount(1);
        m_banner_web_view.SetButtonCollor(new AppPopUpWindow.eButtonCollor[]{ AppPopUpWindow.eButtonCollor.Red });
        m_banner_web_view.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]{ OnBannerWebView });
        m_banner_web_view.SetButtonType(new AppPopUpWindow.eButtonType[]{ AppPopUpWindow.eButtonType.Confirmation });
        m_banner_web_view.SetWindowSize(AppPopUpWindow.eWindowSize.L);
        // Execution waits on IsCreated before it opens the scene change effect.
        m_banner_web_view.Create();
    }

    /// <summary>
    /// シーン変更終了時
    /// </summary>
    private void OnSceneChanged()
    {
        // Runs as the callback of the scene change effect opened in Execution.
        AppTutorialHelper.FirstShow(AppTutorialDataHelper.eTutorialType.Gallery2);
    }

    /// <summary>
    /// バナーボタンが押されたとき
    /// </summary>
    private void OnBannerButtonTaped()
    {
        // Registered as the banner tap callback but does nothing. Web pages are opened through
        // OnWebPopupShow instead.
        return;
    }

    /// <summary>
    /// Webポップアップの表示
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="url">URL.</param>
    private void OnWebPopupShow(string title, string url)
    {
        // Reuses the single popup built in Create for every banner the component asks to show.
        m_banner_web_view.SetTitleText (title);
        m_banner_web_view.SetURL (url);
        m_banner_web_view.Show ();
    }

    /// <summary>
    /// 押された(ボタンデリゲート)
    /// </summary>
    /// <param name="window"></param>
    /// <param name="button"></param>
    private void OnBannerWebView(AppPopUpWindow window, aeUIButtonComponent button )
    {
        // The window is only hidden, so the same popup can be shown again. It is disposed in
        // EndExecution.
        window.Hidden();
    }

    public override void EndExecution()
    {
        base.EndExecution();

        if(m_banner_web_view != null)
        {
            m_banner_web_view.Dispose();
            m_banner_web_view = null;
        }

        m_banner = null;
        // Clearing the static list means banners appear on the next visit only if SetBannerData is
        // called again.
        m_server_banner_list = null;
        m_master_banner_list = null;
    }

}

public class AppGalleryTopSceneSetting : aeSceneSettingBase
{
    public AppGalleryTopSceneSetting()
    {
    }

    protected override void Initialize()
    {
        base.Initialize();

        // Each Initialize call registers a new scene instance with the scene manager.
        AppGalleryTopScene gallery_scene = new AppGalleryTopScene();
        aeSceneManager.GetInstance().RegistSceneClass(gallery_scene);

    }
}

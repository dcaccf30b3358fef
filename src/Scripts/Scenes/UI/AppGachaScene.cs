/*
 * Builds and runs the gacha selection screen. Start-up may first refresh master data, then keeps
 * only gachas whose window contains the server time and builds one banner prefab per gacha. Each
 * buy button gets a key into m_gacha_popup_data. A press stores the request to send in
 * m_gacha_action, checks card possession, and opens a Yes/No confirmation; Yes sends a free or
 * paid request. On success the drawn cards go to the effect scene and the scene changes. The table
 * view pulls the prebuilt prefabs back through the aeTableViewDataInterface methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using aeJson;

/// <summary>
/// Acts as the callback target of both gacha requests and as the data source of the scroll view's
/// table.
/// </summary>
public class AppGachaScene : aeSceneBase, AppRequestFreeGacha.ResponseFreeGacha ,  AppRequestPayGacha.ResponsePayGacha, aeTableViewDataInterface
{
    //確認ポップアップのタイトル
    private const string CONFIRMATION_WINDOW_TITLE = "ガチャ確認";
    
    //インスタンスの作成
    private AppRequestFreeGacha m_request_free_gacha;
    /// <summary>
    /// Created in Create with this scene as the response handler, so OnSuccess and OnError serve
    /// both free and paid draws.
    /// </summary>
    private AppRequestPayGacha m_request_pay_gacha;
    /// <summary>
    /// Single-button popup reused for every gacha's rate breakdown; its only button just hides it.
    /// </summary>
    private AppPopUpWindow m_popup_window;

    /// <summary>
    /// Filled by Create with only the gachas open at the server time; table indices and
    /// detail-button IDs index this array.
    /// </summary>
    private AppMasterGacha[] m_gacha_data;


    //layerのID
    private long m_layer_id;

    /// <summary>
    /// Shared between CreateUI and OnAssetBundleDownloadEnded; the coroutine spins until the
    /// callback sets it, one banner at a time.
    /// </summary>
    private bool m_asset_bundle_download_flg;


    /// <summary>
    /// Holds the request for the last pressed buy button and is run by OnGachaYes once the
    /// confirmation closes; each button press replaces it.
    /// </summary>
    private AppGachaScene.GachaActionDelegate m_gacha_action;
    private delegate void GachaActionDelegate();

    /// <summary>
    /// Two-button Yes/No popup; its text comes from the pressed button's GachaPopupData entry.
    /// </summary>
    private AppPopUpWindow m_confirmation_popup_window;    

    /// <summary>
    /// Everything the confirmation text and the request need for one buy button, stored per button
    /// rather than per gacha.
    /// </summary>
    private struct GachaPopupData
    {
        public int GACHA_ID;
        public string USE_ITEM_NAME;
        public string GACHA_NAME;
        public int CONSUMPTION_COUNT;
        public string UNIT_NAME;
        public int ACTION_COUNT;
        public int BG_ID;
    }

    /// <summary>
    /// Keyed by the IDs that CreateGachaPopUpData hands out and stored on each buy button with
    /// SetID.
    /// </summary>
    private Dictionary<int, GachaPopupData> m_gacha_popup_data;
    /// <summary>
    /// Last key handed out; pre-incremented, so keys start at 1 and keep rising, because OnError
    /// clears the dictionary but not this counter.
    /// </summary>
    private int m_gacha_data_count;
    /// <summary>
    /// Kept so OnCardPossessionSucess can reopen the confirmation for the same button after the
    /// possession popup.
    /// </summary>
    private aeUIButtonComponent m_confirmation_showed_button;

    /// <summary>
    /// Passed on to the effect scene; set inside the free and jewel actions before their request is
    /// sent.
    /// </summary>
    private bool m_is_free;
    
    /// <summary>
    /// Background ID of the gacha being drawn, copied into the effect scene on success.
    /// </summary>
    private int m_bg_id;
    

	/// <summary>
	/// Entry point from the scene manager; Create runs either now or as the callback after the
	/// master data update.
	/// </summary>
	public override void StartExecution()
	{
		base.StartExecution();

        if(AppMasterDataUpdateHelper.IsNeedUpdate("UI_GachaScene") == true)
        {
            // マスターデータ更新
            AppMasterDataUpdateHelper.RequestUpdate("UI_GachaScene", Create);
        }
        else
        {
            Create();
        }
    }


    /// <summary>
    /// Must run after master data is current, since it reads gacha masters and the server time.
    /// OnError calls it again after a re-update.
    /// </summary>
    private void Create()
    {
        m_request_free_gacha = new AppRequestFreeGacha(this);
        m_request_pay_gacha = new AppRequestPayGacha(this);
        //ポップアップの作成
        m_popup_window = new AppPopUpWindow();
        m_popup_window.SetButtonCount(1);
        m_popup_window.SetButtonType(new AppPopUpWindow.eButtonType[] { AppPopUpWindow.eButtonType.Confirmation });
        m_popup_window.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] { AppPopUpWindow.eButtonCollor.Red });
        m_popup_window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { OnPopupButtonTouched });
        m_popup_window.Create();

        //ガチャ確認用ポップアップの作成
        m_confirmation_popup_window = new AppPopUpWindow();
        m_confirmation_popup_window.SetButtonCount(2);
        m_confirmation_popup_window.SetButtonType(new AppPopUpWindow.eButtonType[] { AppPopUpWindow.eButtonType.No, AppPopUpWindow.eButtonType.Yes });
        m_confirmation_popup_window.SetButtonCollor(new AppPopUpWindow.eButtonCollor[] { AppPopUpWindow.eButtonCollor.Blue, AppPopUpWindow.eButtonCollor.Red });
        m_confirmation_popup_window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[] { OnGachaNo , OnGachaYes });
        m_confirmation_popup_window.Create();

        //ポップアップ用に使う値の入れ物
        m_gacha_popup_data = new Dictionary<int, GachaPopupData>();


        //全ガチャデータの初期化、引くことができないガチャを削除
        m_gacha_data = AppMaster.GetGachaData();
        // Filtering uses server time, not device time, so a wrong device clock does not change
        // which gachas appear.
        System.DateTime today = AppMasterConfig.GetServerTime();
        // Both bounds are strict: a gacha starting or ending exactly at the current server time is
        // dropped.
        m_gacha_data = System.Array.FindAll(m_gacha_data, serch => (serch.GetStartTime() < today && serch.GetEndTime() > today));


        // Banner downloads can take several frames, so the UI is built in a coroutine instead of
        // inline.
        aeCoroutine.Execution(CreateUI());
    }

    /// <summary>
    /// Gacha ID to draw count for its bulk button: the affordable count for free gachas, 1 for paid
    /// ones. Read by the 10-draw action.
    /// </summary>
    private Dictionary<int, int> m_now_max_gacha_count = new Dictionary<int, int>();
    /// <summary>
    /// One prebuilt prefab per entry of m_gacha_data, in the same order, handed to the table view
    /// on demand.
    /// </summary>
    private List<GameObject> m_gacha_object_list = new List<GameObject>();


    /// <summary>
    /// Builds every gacha panel in order, waiting for each missing banner bundle before its prefab
    /// is filled. Afterwards it hands itself to the table view and starts the scene-open effect.
    /// </summary>
    private IEnumerator CreateUI()
    {
    	aeDebug.Log("CreateUI");
        
         //レイヤーを作っておく
        m_layer_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");
        // The layer root is placed far off to the side, away from other layers' content.
        aeLayerManager.SetRootPosition(m_layer_id, new Vector3(10000, 0, 0));

        //シーン上のオブジェクトを取得する
        List<GameObject> object_list = aeLayerManager.GetAllChildObejctsOfPanel(m_layer_id);
         int obj_count = object_list.Count;

        //スクロールビューをシーン上から探す
        GameObject scroll_view = null;
        // Takes the first child named "ScrollView"; without one no panels are built and the open
        // effect never starts.
        for (int i = 0; i < obj_count; i++) 
        {
			if (object_list[i].name == "ScrollView")
            {
                scroll_view = object_list[i];
                break;
            }
        }
        //見つからなかったらるーぷに入らない
        if (scroll_view == null)
        {
			aeDebug.Warning("UIを追加するscroll_viewが見つかりません");
            yield break;
        }

        //取得したガチャデータの数だけループしてUIを作りだす
        int count = m_gacha_data.Length;

       // A second layer is registered only to hold the hidden prefabs until the table view asks
       // for them.
       long handle_id = aeLayerManager.Regist("__aeUIRoot", "__aeCamera2D", "__aeUIPanel");

	    for (int i = 0;i < count; i++)
        {
            //バナーの画像読み込んでいないと先に進まないようにします    
        	string resource_key = m_gacha_data[i].GetResourceKey();

            //ガチャバナーの名前は"banner_gacha_"で固定しています
            string resource_path = "Banner/Gacha/banner_gacha_" + resource_key;
            // A bundle already downloaded skips the wait below; any other state triggers a new
            // download.
            AppAssetBundleLoader.eDownloadState state = AppAssetBundleManager.GetDownloadStatus(resource_path);

            m_asset_bundle_download_flg = (state == AppAssetBundleLoader.eDownloadState.Success) ? true : false;
            if(m_asset_bundle_download_flg == false)
            {
            	// The loop polls the shared flag each frame; the completion callback sets it
            	// regardless of what bundle it gets.
            	AppAssetBundleManager.StartDownloadAndCache(resource_path, OnAssetBundleDownloadEnded);

            	//ダウンロード完了するまで待つ
            	while(m_asset_bundle_download_flg == false)
            	{
            		yield return 0;
            	}
            }

			//どっちのガチャかによってPrefabを変える
            GameObject gacha;
            // Free gachas use the point prefab with 1-draw and bulk buttons; every other category
            // uses the jewel/ticket prefab.
            if(m_gacha_data[i].GetCategoryID() == AppMasterGacha.GachaType.Free)
            {
                //Prefabの取得//Prefabからボタンの取得
                gacha = aeResource.Load<GameObject>( aeResource.eTag.None, "2D/UI/Prefab/UIP_PointGacha", true);

                AppItemTableComponent item = gacha.GetComponent<AppItemTableComponent>();
                GameObject button_1 = item.GetObjectFromKey("1Button");
                GameObject button_10 = item.GetObjectFromKey("10Button");
                GameObject user_point = item.GetObjectFromKey("UserPoint");
                GameObject banner = item.GetObjectFromKey("Banner");
                AssetBundle ab = AppAssetBundleManager.GetAssetBundle(resource_path);

                //バナー画像セット
                SetBannerTexture(banner, ab);

                //詳細ボタンを見つけてリスナー追加
                GameObject deteil_button_obj = item.GetObjectFromKey("ListButton");
                aeUIButtonComponent detail_button_compo = deteil_button_obj.GetComponent<aeUIButtonComponent>();
                // Detail buttons carry the array index i, not a popup-data key, because
                // OnDetailButtonTouched reads m_gacha_data directly.
                detail_button_compo.SetID(i);
                detail_button_compo.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnDetailButtonTouched));

                //ユーザーが保有しているフリーガチャポイント表示
                UILabel label_compo = user_point.GetComponent<UILabel>();
                label_compo.text = "" + AppNumber.NumToCommaString( AppUser.GetUser().GetFreeGachaPoint() );

                //所持フリーガチャポイントからガチャを引ける回数を算出
                int max = AppUser.GetUser().GetFreeGachaPoint() / m_gacha_data[i].GetUseCount();
                
                
                //回数制限まで
                if(max > m_gacha_data[i].GetLimitCount() )
                {
                    max = m_gacha_data[i].GetLimitCount();
                }

           
            	// Add throws on a repeated gacha ID, so each gacha ID can appear only once in
            	// m_gacha_data.
            	m_now_max_gacha_count.Add( m_gacha_data[i].GetID() , max );
            	//1回も引けない
            	if(max == 0)
            	{
                    // With no affordable draw the 1-draw button is centered, disabled and gets no
                    // handler, and the bulk button is hidden.
                    SetCenterPos(button_1);        
                    aeUIButtonComponent button1_compo = button_1.GetComponentInChildren<aeUIButtonComponent>();
                    button1_compo.SetButtonEnabled(false);
                    button1_compo.SetID( CreateGachaPopUpData(m_gacha_data[i], max , false));


                    aeUIButtonComponent button10_compo = button_10.GetComponentInChildren<aeUIButtonComponent>();
                    button10_compo.SetID( CreateGachaPopUpData(m_gacha_data[i], max , false));
                    button10_compo.SetActive(false);
            	}
            	//一回引ける
            	else if(max == 1)
            	{
                    // Exactly one draw: only the centered 1-draw button remains, and its popup
                    // data records one draw.
                    SetCenterPos(button_1);
                    
                    
                    aeUIButtonComponent button_compo = button_1.GetComponentInChildren<aeUIButtonComponent>();
                    button_compo.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnFree1GachaButtonTouched));
                    button_compo.SetID( CreateGachaPopUpData(m_gacha_data[i], max, false));

                    button_10.SetActive(false);
            	}
                else
                {
                    //数字を設定する
                    AppItemTableComponent button_item = button_1.GetComponent<AppItemTableComponent>();
                    GameObject button_1_num = button_item.GetObjectFromKey("Num");
                    AppNumberComponent button_1_num_comp = button_1_num.GetComponent<AppNumberComponent>();
                    button_1_num_comp.SetNumber( m_gacha_data[i].GetUseCount() );

                    aeUIButtonComponent button_compo2 = button_1.GetComponentInChildren<aeUIButtonComponent>();
                    button_compo2.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnFree1GachaButtonTouched));
                    // The 1-draw button always stores an action count of 1, even when more draws
                    // are affordable.
                    button_compo2.SetID( CreateGachaPopUpData(m_gacha_data[i], 1 , false));

                    button_item = button_10.GetComponent<AppItemTableComponent>();
                    GameObject button_10_num = button_item.GetObjectFromKey("PointNum");
                    AppNumberComponent button_10_num_comp = button_10_num.GetComponent<AppNumberComponent>();
                    // The bulk button shows the total cost and the count, e.g. 8 draws at 30
                    // points shows 240 and 8.
                    button_10_num_comp.SetNumber( max * m_gacha_data[i].GetUseCount() );

                    GameObject button_time_num = button_item.GetObjectFromKey("TimesNum");
                    AppNumberComponent button_time_num_comp = button_time_num.GetComponent<AppNumberComponent>();
                    button_time_num_comp.SetNumber( max );

                    //ボタンのイベント作成
                    aeUIButtonComponent button_10_compo = button_10.GetComponentInChildren<aeUIButtonComponent>();
                    button_10_compo.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnFree10GachaButtonTouched));
                    // The bulk button's popup data stores max as its action count, so the
                    // confirmation multiplies it by the per-draw cost.
                    button_10_compo.SetID( CreateGachaPopUpData(m_gacha_data[i], max , false));
                }
            }
            else
            {
                //Prefabの取得//Prefabからボタンの取得
                gacha = aeResource.Load<GameObject>( aeResource.eTag.None, "2D/UI/Prefab/UIP_JewelGacha", true);

                AppItemTableComponent item = gacha.GetComponent<AppItemTableComponent>();
                GameObject button_jewel = item.GetObjectFromKey("JewelButton");
                GameObject button_ticket = item.GetObjectFromKey("TicketButton");
                GameObject banner = item.GetObjectFromKey("Banner");
                AssetBundle ab = AppAssetBundleManager.GetAssetBundle(resource_path);
                
                //バナー画像セット
                SetBannerTexture(banner, ab);


                //詳細ボタンを見つけてリスナー追加
                GameObject deteil_button_obj = item.GetObjectFromKey("ListButton");
                aeUIButtonComponent detail_button_compo = deteil_button_obj.GetComponentInChildren<aeUIButtonComponent>();
                detail_button_compo.SetID(i);
                detail_button_compo.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnDetailButtonTouched));

                // Paid gachas always draw once per press, so their entry is fixed at 1.
                m_now_max_gacha_count.Add( m_gacha_data[i].GetID() , 1 );
                //チケットが使えるとき
                if(m_gacha_data[i].CanUseTicket() == true)
                {
                    //チケットが1枚以上あればボタン名を変更
                    if (AppUser.GetUser().GetGachaTicket() >= 1)
                    {
                        AppItemTableComponent button_ticket_item = button_ticket.GetComponent<AppItemTableComponent>();
                        GameObject ticket_num_obj = button_ticket_item.GetObjectFromKey("TicketNum");
                        UILabel label_compo = ticket_num_obj.GetComponent<UILabel>();
                        label_compo.text = "" + AppUser.GetUser().GetGachaTicket();

                        aeUIButtonComponent button_compo = button_ticket.GetComponentInChildren<aeUIButtonComponent>();
                        // Ticket popup data sets consumption to 1, so the confirmation shows one
                        // ticket for one draw.
                        button_compo.SetID( CreateGachaPopUpData(m_gacha_data[i], 1 , true));
                        button_compo.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnPayGachaTicketButtonTouched));
                    }
                    else
                    {
                        JewelGachaSetup(button_ticket, button_jewel, i);
                    }
                }
                else
                {
                    JewelGachaSetup(button_ticket, button_jewel, i);
                }
                          
            }


		    //プレハブを見えなくしておく
		    gacha.SetActive(false);
        	//プレハブをlayerに登録
        	aeLayerManager.SetGameObjectToPanel(handle_id, gacha);     
	        //listに追加
	        m_gacha_object_list.Add(gacha);   
        }
 
         //UITableComponenntを初期化する
         aeUITableViewComponent table_view = scroll_view.GetComponent<aeUITableViewComponent>();
         // Must follow the build loop, since the table view reads the count, sizes and objects
         // from m_gacha_object_list.
         table_view.Initialize(this);

        AppSceneChangeEffectCompornent.OnSceneOpenEnded decided_function = new AppSceneChangeEffectCompornent.OnSceneOpenEnded(OnSceneOpenEnd);
        aeSceneManager.GetInstance().OpenSceneCahngeEffect(decided_function);
    }

    /// <summary>
    /// Runs after the open effect so the first-time gacha tutorial appears on a fully shown screen.
    /// </summary>
    private void OnSceneOpenEnd()
    {
        AppTutorialHelper.FirstShow(AppTutorialDataHelper.eTutorialType.Gacha, null, null);
    }



    /// <summary>
    /// Fills the banner's "Left", "Center" and "Right" child textures from the bundle's assets
    /// named after the bundle with suffix _0, _1 and _2; other children are left alone.
    /// </summary>
    private void SetBannerTexture(GameObject banner_object, AssetBundle asset_bundle)
    {
        Transform parent_trans = banner_object.transform;
        int child_count = parent_trans.childCount;
        for(int j = 0; j < child_count ; j++)
        {
            Transform child_obj = parent_trans.GetChild(j);
            UITexture child_texture = child_obj.GetComponent<UITexture>(); 

            switch(child_obj.name)
            {
                case "Left":
                    Texture left_tex = asset_bundle.Load(asset_bundle.name + "_0") as Texture;  
                    child_texture.mainTexture = left_tex;
                break;

                case "Center":
                    Texture center_tex = asset_bundle.Load( asset_bundle.name + "_1") as Texture;  
                    child_texture.mainTexture = center_tex;
                break;

                case "Right":
                    Texture right_tex = asset_bundle.Load( asset_bundle.name + "_2") as Texture; 
                    child_texture.mainTexture = right_tex;
                break; 

                default: break;   
            }
        }
    }


    /// <summary>
    /// Only raises the shared flag; CreateUI later reads the bundle itself through GetAssetBundle.
    /// </summary>
    private void OnAssetBundleDownloadEnded(AssetBundle bundle)
    {
        m_asset_bundle_download_flg = true;
    }


    /// <summary>
    /// Hides the ticket button and wires the jewel button for one draw at the gacha's use count.
    /// </summary>
    private void JewelGachaSetup(GameObject button_ticket, GameObject button_jewel, int index)
    {
         button_ticket.SetActive(false);
         button_jewel.SetActive(true);

         AppItemTableComponent button_jewel_item = button_jewel.GetComponent<AppItemTableComponent>();
         GameObject jewel_num = button_jewel_item.GetObjectFromKey("Num");
         AppNumberComponent  jewel_num_comp = jewel_num.GetComponent<AppNumberComponent>();
         jewel_num_comp.SetNumber(m_gacha_data[index].GetUseCount());


         aeUIButtonComponent button_compo = button_jewel.GetComponentInChildren<aeUIButtonComponent>();
         button_compo.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(OnPayGachaJewelButtonTouched));

         button_compo.SetID( CreateGachaPopUpData(m_gacha_data[index], 1 , false) );
    }

    

    /// <summary>
    /// Closes the detail popup; it carries no action.
    /// </summary>
    private void OnPopupButtonTouched(AppPopUpWindow window, aeUIButtonComponent button)
    {
        m_popup_window.Hidden();
    }


    /// <summary>
    /// The stored action runs in the hide callback, so the request starts after the popup has
    /// closed.
    /// </summary>
    private void OnGachaYes(AppPopUpWindow window, aeUIButtonComponent button)
    {
        window.Hidden( (popup) => 
        {
            if (m_gacha_action != null)
            {
                m_gacha_action();
            }
        });
    }


    /// <summary>
    /// Closes the confirmation without running m_gacha_action, which stays set until the next
    /// button press.
    /// </summary>
    private void OnGachaNo(AppPopUpWindow window, aeUIButtonComponent button)
    {
        window.Hidden( null );
    }




    //有料ガチャ(チケットで引く)ボタン
    private void OnPayGachaTicketButtonTouched(aeUIButtonComponent button)
    {
        // The action captures the button, so its popup-data key is read when Yes is pressed.
        m_confirmation_showed_button = button;

        //確認イベントを作成
        m_gacha_action = () =>
        {
            aeDebug.Log("OnPayGachaTicketButtonTouched");
            aeDebug.Log("ID:" + m_gacha_popup_data[button.GetID()].GACHA_ID);

            //request
            m_bg_id = m_gacha_popup_data[button.GetID()].BG_ID;
            m_request_pay_gacha.Request(m_gacha_popup_data[button.GetID()].GACHA_ID, 1);
        };

        // When possession is over the limit, the confirmation is deferred to
        // OnCardPossessionSucess or dropped by OnCardPossessionError.
        if( AppCardOverCheck.IsCardPossessionMaxOver(OnCardPossessionSucess, OnCardPossessionError) == true )
        {
            return;
        }

        aeLayerManager.SetUICameraActive(m_layer_id, false);
        ShowConfirmationPopUp(button.GetID());
    }
    
    //有料ガチャ(ジュエルで引く)ボタン
    private void OnPayGachaJewelButtonTouched(aeUIButtonComponent button)
    {
        // Unlike the other buy handlers, the layer camera is turned off here before the possession
        // and jewel checks run.
        m_confirmation_showed_button = button;
        aeLayerManager.SetUICameraActive(m_layer_id, false);

        //確認イベントを作成
        m_gacha_action = () =>
        {
            aeDebug.Log("OnPayGachaJewelButtonTouched");
            aeDebug.Log("ID:" + m_gacha_popup_data[button.GetID()].GACHA_ID);

            //request
            m_is_free = false;
            m_bg_id = m_gacha_popup_data[button.GetID()].BG_ID;
            // The second request argument is 0 here and 1 in the ticket action.
            m_request_pay_gacha.Request(m_gacha_popup_data[button.GetID()].GACHA_ID, 0);
        };
        
        if( AppCardOverCheck.IsCardPossessionMaxOver(OnCardPossessionSucess, OnCardPossessionError) == true )
        {
            return;
        }

        //ジュエルが足りない場合確認ポップアップ出さない
        if(AppStoneLessCheck.IsStoneLess(m_gacha_popup_data[button.GetID()].CONSUMPTION_COUNT) == true)
        {
            m_confirmation_showed_button.enabled = true;
            return;
        }


        ShowConfirmationPopUp(button.GetID());
    }


    //無料ガチャ(1回)ボタン
    private void OnFree1GachaButtonTouched(aeUIButtonComponent button)
    {
        m_confirmation_showed_button = button;

        //確認イベントを作成
        m_gacha_action = () =>
        {
            aeDebug.Log("OnFree1GachaButtonTouched");
            aeDebug.Log("ID:" + m_gacha_popup_data[button.GetID()].GACHA_ID);

            //request
            m_is_free = true;
            m_bg_id = m_gacha_popup_data[button.GetID()].BG_ID;
            // Free requests take the gacha ID, 0 and the draw count; the 1-draw button always
            // sends 1.
            m_request_free_gacha.Request(m_gacha_popup_data[button.GetID()].GACHA_ID , 0, 1);
        };

        if( AppCardOverCheck.IsCardPossessionMaxOver(OnCardPossessionSucess, OnCardPossessionError) == true )
        {
            return;
        }
        
        aeLayerManager.SetUICameraActive(m_layer_id, false);
        
        ShowConfirmationPopUp(button.GetID());
    }



    //無料ガチャ(10回)ボタン
    private void OnFree10GachaButtonTouched(aeUIButtonComponent button)
    {
        m_confirmation_showed_button = button;

        //確認イベントを作成
        m_gacha_action = () =>
        {
            aeDebug.Log("OnFree10GachaButtonTouched");
            aeDebug.Log("ID:" + m_gacha_popup_data[button.GetID()].GACHA_ID);
            // The draw count is looked up by gacha ID in m_now_max_gacha_count when Yes is
            // pressed, not read from the popup entry.
            aeDebug.Log("CNT:" + m_now_max_gacha_count[ m_gacha_popup_data[button.GetID()].GACHA_ID]);

            //request
            m_is_free = true;
            m_bg_id = m_gacha_popup_data[button.GetID()].BG_ID;
            m_request_free_gacha.Request(m_gacha_popup_data[button.GetID()].GACHA_ID , 0, m_now_max_gacha_count[ m_gacha_popup_data[button.GetID()].GACHA_ID ]);
        };

        if( AppCardOverCheck.IsCardPossessionMaxOver(OnCardPossessionSucess, OnCardPossessionError) == true )
        {
            return;
        }
        
        aeLayerManager.SetUICameraActive(m_layer_id, false);
        
        ShowConfirmationPopUp(button.GetID());
    }




    //カード所持ポップアップが完了した後、確認ポップアップを表示
    private void OnCardPossessionSucess()
    {
        ShowConfirmationPopUp(m_confirmation_showed_button.GetID());
        AppShopCardPossessionHelper.ReleasePopup();
    }

    /// <summary>
    /// Only releases the possession popup; no confirmation is shown and no request is sent.
    /// </summary>
    private void OnCardPossessionError()
    {
        AppShopCardPossessionHelper.ReleasePopup();
    }



    //詳細ボタン
    private void OnDetailButtonTouched(aeUIButtonComponent button)
    {
        // The ID is the gacha's array index set during CreateUI.
        int id = button.GetID();
        string text = CreateText(id);
        m_popup_window.SetMainText(text);
        m_popup_window.SetTitleText(m_gacha_data[id].GetTitle() + "内訳");
        m_popup_window.Show();
    }



    //ボタンを中心に持ってくる
    private void SetCenterPos(GameObject obj)
    {
        obj.transform.position = new Vector3(0, obj.transform.position.y, obj.transform.position.z);
    }



    /// <summary>
    /// Lists the SR, R and N rates in that order, leaving out any rate that is exactly 0.
    /// </summary>
    private string CreateText(int index)
    {
        string text = "カード出現率\n\n";

        float sr = m_gacha_data[index].GetSRCardPercent();
        if(sr != 0.0f)
        {
            text = text + "SR:" + sr + "%\n";
        }

        float r  = m_gacha_data[index].GetRCardPercent();
        if(r != 0.0f)
        {
            text = text + "R:" + r  + "%\n";
        }

        float n  = m_gacha_data[index].GetNCardPercent();
        if(n != 0.0f)
        {
            text = text + "N:" + n  + "%\n";
        }

         
        return text;
    }



    /// <summary>
    /// Shared success handler for free and paid requests. It reads each entry of "item", stores its
    /// "data" in the card manager, and looks the card up again by its "id". The flags in "is_new"
    /// equal to 1 become true.
    /// </summary>
    public void OnSuccess(aeJson.aeJsonData data)
    {
        aeDebug.Log("OnSuccess!!!!!!!!!!!!!");

        aeJsonData card_data_array = data["item"];
        int count = card_data_array.GetCount();
        

        
        //ユーザーのカード情報を受け取る
        AppUserCard[] card_data_list = new AppUserCard[count];
        bool[] is_new_list = new bool[count];


        for(int i = 0; i < count; ++i)
        {
            aeJsonData one_data = card_data_array[i];
            aeJsonData card_data = one_data["data"];

            is_new_list[i] = ((int)one_data["is_new"] == 1) ? true : false;
            AppUserCardManager.GetInstance().AddCardData(card_data);
            card_data_list[i] = AppUserCardManager.GetInstance().GetCardData((int)card_data["id"]);
        }


        // Must run before the scene change so the effect scene finds the drawn cards, new flags,
        // free flag and background.
        AppGachaEffectScene.SetGachaEffectData(m_is_free,m_bg_id, card_data_list, is_new_list);      


        //シーンを遷移する
        aeSceneManager.GetInstance().ChangeScene("UI_GachaEffectScene");        
    }

    

    /// <summary>
    /// Only the code "E0067" is handled: both popups are disposed, the built data is cleared, and
    /// master data is re-requested so Create rebuilds the screen. Other codes are ignored here.
    /// </summary>
    public void OnError(string error)
    {
        switch(error)
        {
            case "E0067":
                m_popup_window.Dispose();
                m_confirmation_popup_window.Dispose();
                m_gacha_popup_data.Clear();
                m_gacha_data = null;
                m_now_max_gacha_count.Clear();
                m_gacha_object_list.Clear();
                AppMasterDataUpdateHelper.RequestUpdate("UI_GachaScene", Create);
                break;
        }
    }



    //テーブルビューに適応したスプライトデータを格納して返す
    public GameObject GetTableItemObject(int index, aeUITableViewComponent table_view)
    {
        if(m_gacha_object_list[index].activeSelf == false)
        {
            m_gacha_object_list[index].SetActive(true);
        }

        return m_gacha_object_list[index];
    }



    //個別のサイズを返す
    public Vector2 GetTableItemSize(int index, aeUITableViewComponent table_view)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_gacha_object_list[index].transform, m_gacha_object_list[index].transform, true);
        aeDebug.Log("GetTableItemSize x:" + bounds.size.x + "  y:" + bounds.size.y);
        return new Vector2(bounds.size.x, bounds.size.y);
    }




    //ガチャの数を返す
    public int GetTableItemCount(aeUITableViewComponent table_view)
    {
        aeDebug.Log("GetTableItemCount:" + m_gacha_data.Length);
        return m_gacha_data.Length;
    }



    //値を入れて入れ物に放り込む
    private int CreateGachaPopUpData(AppMasterGacha gacha_data, int action_count, bool use_ticket)
    {
        GachaPopupData data = new GachaPopupData();

        data.ACTION_COUNT = action_count;
        //タイプを取得してどうするか分かれる
        switch(gacha_data.GetCategoryID())
        {
            //フリーガチャ
            case AppMasterGacha.GachaType.Free:
                if(use_ticket){
                    data.USE_ITEM_NAME = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.GachaTicket);
                    data.UNIT_NAME = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.GachaTicket);
                    data.CONSUMPTION_COUNT = 1;
                }else{
                    data.USE_ITEM_NAME = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.GachaPoint);
                    data.UNIT_NAME = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.GachaPoint);
                    data.CONSUMPTION_COUNT = gacha_data.GetUseCount();
                }
            break;

            //有料ガチャ
            case AppMasterGacha.GachaType.Pay:
                if(use_ticket){
                    data.USE_ITEM_NAME = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.GachaTicket);
                    data.UNIT_NAME = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.GachaTicket);
                    data.CONSUMPTION_COUNT = 1;
                }else{
                    data.USE_ITEM_NAME = AppItemCategory.GetItemCategoryName(AppItemCategory.eItemCategoryID.Stone);
                    data.UNIT_NAME = AppItemCategory.GetItemCategoryUnitName(AppItemCategory.eItemCategoryID.Stone);
                    data.CONSUMPTION_COUNT = gacha_data.GetUseCount();
                }
            break;
        }


        //共通
        data.GACHA_NAME = gacha_data.GetTitle();
        data.GACHA_ID = gacha_data.GetID();
        data.BG_ID = gacha_data.GetBGID();


        // The counter is incremented before use, so the first entry gets key 1.
        m_gacha_popup_data.Add(m_gacha_data_count += 1, data);
        return m_gacha_data_count;
    }



    //確認ポップアップ表示
    private void ShowConfirmationPopUp(int id)
    {    
        GachaPopupData data = m_gacha_popup_data[id];
        int use_count = data.ACTION_COUNT * data.CONSUMPTION_COUNT;
        m_confirmation_popup_window.SetMainText(data.USE_ITEM_NAME + "を" + AppNumber.NumToCommaString(use_count) + data.UNIT_NAME + "使用し、\n【" + data.GACHA_NAME + "】を\n" + data.ACTION_COUNT + "回引きます。\nよろしいですか？");
        m_confirmation_popup_window.SetTitleText(data.GACHA_NAME);
        m_confirmation_popup_window.Show();
    }

    
    public override void Execution()
    {
        base.Execution();
    }

    
    /// <summary>
    /// Releases what the scene built; the confirmation popup is not disposed here.
    /// </summary>
    public override void EndExecution()
    {
        //ばらばらに放り込んだインスタンスたちを破棄
        m_request_free_gacha = null;
        m_request_pay_gacha = null;
        m_popup_window.Dispose();
        m_gacha_data = null;
        m_now_max_gacha_count.Clear();
        m_now_max_gacha_count = null;

        //親クラスのを呼ぶ
        base.EndExecution();
    }
}

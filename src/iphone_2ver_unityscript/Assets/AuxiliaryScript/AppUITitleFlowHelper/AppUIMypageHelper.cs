/*
 * Drives the my-page screen. It keeps the banners whose time window contains the server time,
 * loads one random deck card image and the banner images, then wires up the page's buttons, banner
 * carousel and card texture. LoadExecution returns early until both asset managers report done,
 * and only then calls LoadCompleted. InitializeSetting builds the contents from that loaded data.
 * SetWebPopUp must supply the popup before a web-popup banner is tapped. Button and banner taps
 * lock the page's inputs through SetSceneContentsActive, and closing the web popup unlocks them.
 */
using UnityEngine;
using System.Collections.Generic;
using aeUnityEngine;

public class AppUIMypageHelper : AppBaseUISceneHelper
{
	private const string MY_PAGE_OBJECT_NAME = "MyPage";
	
	public delegate void OnWebPopUpShowDelegate(string title, string url);
	
	/// <summary>
	/// Each value's ToString() is the key used to find its object in the MyPage item table.
	/// </summary>
	private enum eMyPageContentsID {
		Present,
		News,
		Story,
		Card,
		Banner,
		Event
	}
	
	private AppUIMyPageBannerComponent	m_banner;
	
	private aeUIButtonComponent	m_present_button;
	private aeUIButtonComponent	m_news_button;
	private aeUIButtonComponent	m_story_button;
	private aeUIButtonComponent	m_event_button;
	
	private AppMasterBanner[]	m_master_banner_list;
	
	/// <summary>
	/// Resource id of the deck card whose full-size image is loaded and shown.
	/// </summary>
	private int			m_choised_deck;
	
	private AppWebPopUpWindow	m_web_popup_window;

	public AppUIMypageHelper()
	{
		aeObjectTaskManager.GetInstance().RegistTask(this, 100, true);
		
		List<AppMasterBanner>   list    = new List<AppMasterBanner>();
		
		AppMasterBanner[]      all_banner   = AppMaster.GetBanner();
		
		System.DateTime        server_time = AppMasterConfig.GetServerTime();
		
		// Keeps only banners whose window strictly contains the server time, so a banner starting
		// or ending exactly at that time is left out.
		for (int i = 0; i < all_banner.Length; ++i)
		{
			if (  server_time > all_banner[i].GetStartDate() && 
					server_time < all_banner[i].GetEndDate() 
					)
			{
				list.Add(all_banner[i]);
			}
		}
		
		m_master_banner_list    = list.ToArray();
	}
	
	public override void LoadInitializeProcess()
	{
		base.LoadInitializeProcess();

		int[] deck_resource_id = AppDeckHelper.GetDeckResourceIDList();

		int rand = aeRandom.Range(0, deck_resource_id.Length);

		m_choised_deck = deck_resource_id[rand];
        AppCardAssetManager.GetInstance().StartLoadList(
                                                new int[] { m_choised_deck }, 
                                                new AppCardAssetManager.eCardSize[] 
						{ 
						AppCardAssetManager.eCardSize.Full 
						}
						);

		// Several banners may share an image. Duplicates are dropped so each id is requested once.
		List<string>  image_list    = new List<string>();
		
		for (int i = 0; i < m_master_banner_list.Length; ++i)
		{
			if ( !image_list.Contains( m_master_banner_list[i].GetImageIDString() ) )
			{
				image_list.Add( m_master_banner_list[i].GetImageIDString() );
			}
		}
		
		AppBannerImageAssetManager.GetInstance().StartDownLoadList(AppBannerImageAssetManager.eBannerType.Mypage,
		                                                           image_list.ToArray());
	}

	public override void LoadExecution()
	{
		base.LoadExecution();

		if ( AppCardAssetManager.GetInstance().IsLoadEnd() == false )
		{
			return;
		}

		if (AppBannerImageAssetManager.GetInstance().IsLoadEnd() == false)
		{
			return;
		}

		LoadCompleted();
	}

	public override void InitializeSetting()
	{
		base.InitializeSetting();

		InitializeMyPageContents();
	}
	
	/// <summary>
	/// Each Initialize method finds its object in the table by the enum name.
	/// </summary>
	private void InitializeMyPageContents()
	{
		GameObject                  obj     = FindUnderPanelObject(MY_PAGE_OBJECT_NAME);
		AppItemTableComponent		table	= aeGameObject.GetComponent<AppItemTableComponent> (obj);
		
		InitializePresent           ( table );
		InitializeNews              ( table );
		InitializeBanner            ( table );
		InitializeCard              ( table );
		InitializeStory             ( table );
		InitializeEvent             ( table );
	}
	
	private void InitializePresent(AppItemTableComponent item)
	{
		GameObject obj          = item.GetObjectFromKey(eMyPageContentsID.Present.ToString());
		
		int        presze_count = AppPresentDataList.GetPresentList().Count;
		
		m_present_button	    = obj.GetComponentInChildren<aeUIButtonComponent>();
		    
		// With no presents, no badge is created and the present button gets no handler.
		if (m_present_button != null && presze_count > 0)
		{
		    AppUIBadgeObject.Create(obj, presze_count);
		        
            m_present_button.RegistrButtonActionEvent(OnPreszentButton);
        }
	}
	
	private void InitializeNews(AppItemTableComponent item)
	{
		GameObject obj          = item.GetObjectFromKey(eMyPageContentsID.News.ToString());
		
		m_news_button		    = obj.GetComponentInChildren<aeUIButtonComponent>();
		if (m_news_button != null)
		{
		    m_news_button.RegistrButtonActionEvent(OnNewsButton);
		}
			
	}
	
	private void InitializeBanner(AppItemTableComponent item)
	{
		GameObject obj          = item.GetObjectFromKey(eMyPageContentsID.Banner.ToString());
		
		// With no live banners, the banner area is hidden and m_banner stays null, which
		// SetSceneContentsActive checks for.
		if (m_master_banner_list.Length > 0)
		{
            m_banner	        = obj.GetComponentInChildren<AppUIMyPageBannerComponent>();
            
            if (m_banner != null)
            {
                m_banner.SetOnBunnerTaped(OnBannerTaped);
                
                m_banner.SetOnWebViewShow(OnWebPopupShow);
                
                m_banner.Initialize(m_master_banner_list, 0);
            }
        }
        else
        {
            obj.SetActive(false);
        }
	}
	
	private void InitializeCard(AppItemTableComponent item)
	{
		GameObject obj          = item.GetObjectFromKey(eMyPageContentsID.Card.ToString());
		
		UITexture  tex          = aeGameObject.GetComponent<UITexture>(obj);
		// Reads the card image started in LoadInitializeProcess, so it needs that load to have
		// ended.
		tex.mainTexture         = AppCardAssetManager.GetInstance().GetImageCache(m_choised_deck, AppCardAssetManager.eCardSize.Full);
	}
	
	private void InitializeStory(AppItemTableComponent item)
	{
		GameObject obj          = item.GetObjectFromKey(eMyPageContentsID.Story.ToString());
		
		m_story_button		    = obj.GetComponentInChildren<aeUIButtonComponent>();
		
		if (m_story_button != null)
		{
		    m_story_button.RegistrButtonActionEvent(OnStoryButton);
        }
	}
	
	private void InitializeEvent(AppItemTableComponent item)
	{
		GameObject obj          = item.GetObjectFromKey(eMyPageContentsID.Event.ToString());
		
		m_event_button		    = obj.GetComponentInChildren<aeUIButtonComponent>();
		
		if (m_event_button != null)
		{    
		    m_event_button.RegistrButtonActionEvent(OnEventButton);
		}
	}
	
	private void OnBannerTaped()
	{
		SetSceneContentsActive(false);
	}
		
	private void OnNewsButton(aeUIButtonComponent button)
	{
		SetSceneContentsActive(false);
	}
	
	private void OnPreszentButton(aeUIButtonComponent button)
	{
		SetSceneContentsActive(false);
	}
	
	/// <summary>
	/// The story and event buttons choose the stage type and reset the active chapter to -1 before
	/// locking the page.
	/// </summary>
	private void OnStoryButton(aeUIButtonComponent button)
	{
		AppStageSelectScene.SetShowStageType(AppStageSelectScene.eStageType.NormalStage);
		AppAreaDataHelper.GetInstance().SetActiveChapterID(-1);
		SetSceneContentsActive(false);
	}
	
	private void OnEventButton(aeUIButtonComponent button)
	{
		AppStageSelectScene.SetShowStageType(AppStageSelectScene.eStageType.EventStage);
		AppAreaDataHelper.GetInstance().SetActiveChapterID(-1);
		SetSceneContentsActive(false);
	}
	
	/// <summary>
	/// Requires SetWebPopUp to have run. Showing the popup does not lock the page; its button
	/// unlocks the page when the popup is hidden.
	/// </summary>
	private void OnWebPopupShow(string title, string url)
	{
		m_web_popup_window.SetTitleText(title);
		m_web_popup_window.SetURL(url);
		m_web_popup_window.Show();
	}
	
	/// <summary>
	/// Inputs are restored only after the hide finishes, inside Hidden's callback.
	/// </summary>
	private void OnWebPopUpTaped(AppPopUpWindow window, aeUIButtonComponent button)
	{
		window.Hidden(
				(AppPopUpWindow hidden) =>
				{
					SetSceneContentsActive(true);
					return;
				}
			);
	}
	
	/// <summary>
	/// Turns the four buttons' colliders and the carousel's Update on or off together. The carousel
	/// is skipped when there are no banners.
	/// </summary>
	public override void SetSceneContentsActive(bool active)
	{
		m_present_button.collider.enabled   = active;
		m_news_button.collider.enabled      = active;
		m_story_button.collider.enabled     = active;
		m_event_button.collider.enabled     = active;

        if (m_banner != null)
        {
		    m_banner.enabled        	    = active;
        }
	}

	/// <summary>
	/// Create is called only after the button count, colour, type, delegate and window size are
	/// set.
	/// </summary>
	public void SetWebPopUp(AppWebPopUpWindow web_popup_window)
	{
		m_web_popup_window      = web_popup_window;
		
		m_web_popup_window.SetButtonCount(1);
		
		// このボタンに赤を設定する
		m_web_popup_window.SetButtonCollor(new AppPopUpWindow.eButtonCollor[]
			{
				AppPopUpWindow.eButtonCollor.Red
			});

        m_web_popup_window.SetButtonType(new AppPopUpWindow.eButtonType[]
            {
                AppPopUpWindow.eButtonType.Confirmation
            });
	        
		m_web_popup_window.SetButtonDelegate(new AppPopUpWindow.OnButtonDownDelegate[]
			{
				OnWebPopUpTaped
			});
        m_web_popup_window.SetWindowSize(AppPopUpWindow.eWindowSize.L);
		m_web_popup_window.Create();
	}

	/// <summary>
	/// Unregisters each handler added during initialization before dropping the references.
	/// </summary>
	public override void Release()
	{
		base.Release();

		m_master_banner_list	= null;

		if (null != m_banner)
		{
			m_banner.SetOnBunnerTaped(null);
			m_banner		= null;
		}

		if (null != m_present_button)
		{
			m_present_button.DeleteButtonActionEvent(OnPreszentButton);
			m_present_button	= null;
		}

		if (null != m_news_button)
		{
			m_news_button.DeleteButtonActionEvent(OnNewsButton);
			m_news_button	= null;
		}

		if (null != m_story_button)
		{
			m_story_button.DeleteButtonActionEvent(OnStoryButton);
			m_story_button	= null;
		}

		if (null != m_event_button)
		{
			m_event_button.DeleteButtonActionEvent(OnEventButton);
			m_event_button	= null;
		}

		m_web_popup_window	= null;
	}
}

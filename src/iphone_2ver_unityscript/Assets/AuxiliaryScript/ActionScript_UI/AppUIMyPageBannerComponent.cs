/*
 * Runs a looping horizontal banner carousel. Three UITexture slots show the previous, selected and
 * next banner, and a row of dot sprites marks the selection. An arrow tap, a drag past a threshold
 * or the idle timer changes m_select_id. The whole banner strip then slides one screen width using
 * the spring component added to BANNER_OBJECT. When the slide finishes, the centre texture is
 * swapped and input colliders return. A flag then makes the next Update refill the side slots and
 * snap the strip back to zero. Initialize must run before the component does anything, and OnClick
 * dispatches the selected banner's command.
 */
using UnityEngine;
using System.Collections.Generic;
using aeUnityEngine;

public class AppUIMyPageBannerComponent : aeMonoBehaviourBase
{
	/// <summary>
	/// Spacing in units between page dots. It is also the depth given to each banner texture.
	/// </summary>
	private const int   PAGE_INDEX_SIZE     = 30;
	private const float NON_SELECT_ALPHA    = 0.5f;
	/// <summary>
	/// A release counts as a flick only when the horizontal drag distance is beyond this value;
	/// otherwise the strip springs back.
	/// </summary>
	private const float BANNER_REAVE       = 30f;
	
	private const string LEFT_ARROW  = "ArrowLeft";
	private const string RIGHT_ARROW = "ArrowRight";
	
	/// <summary>
	/// Width of one banner slot. Slots are placed BUNNER_WIDTH + SPACE apart.
	/// </summary>
	private const int BUNNER_WIDTH  = 600;

	public GameObject 	ARROW_OBJECT;
	public GameObject 	PAGE_INDEX;
	public GameObject 	BANNER_OBJECT;
	
	
	/// <summary>
	/// Seconds without a flick before the carousel advances right on its own.
	/// </summary>
	public float 	    SCROLL_INTERVAL = 5f;
	public int	    	SPACE = 10;
	
	/// <summary>
	/// Initialized gates OnEnable. Pressing is set on press-down and cleared once no touches
	/// remain. ChangeLeftRight defers refilling the side slots to Update.
	/// </summary>
	private enum eFlag {
		Initialized,
		Pressing,
        ChangeLeftRight,
	}
	
	private aeFlag         m_flag           = new aeFlag();
	
	private GameObject[]   m_page_indexes;
	
	private AppMasterBanner[]       m_contents_data_list;
	
	private Dictionary<string,Texture>  m_image_cache;
	
	/// <summary>
	/// Index into m_contents_data_list of the banner in the centre slot. The modulo steps keep it
	/// in 0..Length-1.
	/// </summary>
	private int			    m_select_id;
	
	private float			m_update_timer;
	
	UIDragObject			m_drag_object;
	
	AppUIAlphaBannerLabelComponent m_banner_label;
	
	AppMyPageCommandAction  m_my_page_command;
	
	Collider[] m_arrow_collider;
	
	/// <summary>
	/// Slots 0, 1 and 2 hold the previous, selected and next banner, from left to right.
	/// </summary>
	UITexture[] m_bunner_images;
	
	public delegate void OnBannerTapedDelegate();
	
	OnBannerTapedDelegate    m_on_banner_taped;
	
	AppUIMypageHelper.OnWebPopUpShowDelegate    m_on_web_page_popup_show;

	/// <summary>
	/// Until Initialize runs, the component and its collider stay off, so Update never reads the
	/// unset fields.
	/// </summary>
	void OnEnable ()
	{
		if (false == m_flag.IsOn((int)eFlag.Initialized))
		{
			enabled		    = false;
			collider.enabled= false;
		}
	}

	/// <summary>
	/// select_id must be stored before CreatePageIndex, because CenterAlpha reads it. The slots and
	/// arrows must exist before ApprySelectedImageALL fills the textures.
	/// </summary>
	public void Initialize(AppMasterBanner[] contents_id_list, int select_id = 0)
	{
		m_contents_data_list    = contents_id_list;
		m_select_id	         	= select_id;
		
		CreatePageIndex(m_contents_data_list.Length);

		m_update_timer	        = 0f;
		m_drag_object           = aeGameObject.GetComponent<UIDragObject> (this.gameObject);
		m_drag_object.target    = BANNER_OBJECT.transform;
		m_drag_object.dragMovement = new Vector3(1, 0, 0);

		// Every banner's GetImageIDString must be a key here, or the texture lookups throw
		// KeyNotFoundException.
		m_image_cache           = AppBannerImageAssetManager.GetInstance().GetMyPageImage();

		m_flag.On((int)eFlag.Initialized);
		
		m_my_page_command       = new AppMyPageCommandAction();
		
		enabled     = true;
		collider.enabled = true;
		
		InitializeArrow();
		InitializeBunnerImage();
		
		ApprySelectedImageALL();
	}
	
	private void InitializeBunnerImage()
	{
		GameObject org = BANNER_OBJECT.transform.GetChild(0).gameObject;
		
		GameObject[] images = new GameObject[] 
		{
			org, aeGameObject.Copy(org), aeGameObject.Copy(org)
		};
		
		m_bunner_images	= new UITexture[ images.Length ];
		
		// With the default SPACE of 10, the slots land at x = -610, 0 and 610, so the strip at
		// zero shows the centre slot.
		int pos = -BUNNER_WIDTH - SPACE;
		
		Transform trans = null;
		
		// The spring component sits on BANNER_OBJECT itself, so moving it slides all three slots
		// together.
		m_banner_label  = aeGameObject.AddComponent<AppUIAlphaBannerLabelComponent>(BANNER_OBJECT.gameObject);

		for (int i = 0; i < images.Length; ++i)
		{
			trans = images[i].transform;
			
			trans.parent            = BANNER_OBJECT.transform;
			
			trans.localPosition     = new Vector3((float)pos, 0, 0);
			trans.localScale        = Vector3.one;
			
			pos                     += BUNNER_WIDTH + SPACE;
			
			m_bunner_images[i]      = aeGameObject.GetComponent<UITexture>(images[i]);
			
			m_bunner_images[i].depth    = PAGE_INDEX_SIZE;
			m_bunner_images[i].enabled  = true;
		}

	}

	private void InitializeArrow()
	{
		GameObject g                = aeGameObject.GetObjectChild(ARROW_OBJECT, RIGHT_ARROW);
		aeUIButtonComponent right   = aeGameObject.GetComponent<aeUIButtonComponent>( g );
		right.SetID((int)AppFlickEvent.eDirection.Right );
		right.RegistrButtonActionEvent(OnArrowTap);
		
		g                         = aeGameObject.GetObjectChild(ARROW_OBJECT, LEFT_ARROW);
		aeUIButtonComponent left  = aeGameObject.GetComponent<aeUIButtonComponent>(g);
		left.SetID((int)AppFlickEvent.eDirection.Left );
		left.RegistrButtonActionEvent(OnArrowTap);
		
		m_arrow_collider        = new Collider[] { left.collider, right.collider };
	}
	
	private void OnArrowTap(aeUIButtonComponent button)
	{
		OnFlick((AppFlickEvent.eDirection)button.GetID());
	}
	
	/// <summary>
	/// A single banner reuses the template dot as it stands. With more banners the template is
	/// cloned and the row is centred: for num = 4 the first dot sits at (3 * -30) / 2 = -45 and the
	/// others at -15, 15 and 45.
	/// </summary>
	private void CreatePageIndex(int num)
	{
		if (num == 1)
		{
			m_page_indexes = new GameObject[] { PAGE_INDEX.transform.GetChild(0).gameObject };
			return;
		}
		
		m_page_indexes    = new GameObject[num];
		
		m_page_indexes[0] = PAGE_INDEX.transform.GetChild(0).gameObject;
		
		Transform page_idx_table = PAGE_INDEX.transform;
		
		Transform trans    = m_page_indexes[0].transform;
		
		trans.localPosition= new Vector3( (float)((num - 1) * -PAGE_INDEX_SIZE / 2), 0, 0);
		
		for (int i = 1;  i < m_page_indexes.Length; ++i)
		{
			m_page_indexes[i] = aeGameObject.Copy(m_page_indexes[0]);
			
			Transform t = m_page_indexes[i].transform;
			
			t.parent             = page_idx_table;
			t.localScale         = Vector3.one;
			t.localPosition      = new Vector3(trans.localPosition.x + PAGE_INDEX_SIZE * i, 0, 0);
		}
		
		CenterAlpha();

	}
	
	private void CenterAlpha()
	{
		for (int i = 0; i < m_page_indexes.Length; ++i)
		{
			UISprite s      = aeGameObject.GetComponent<UISprite>( m_page_indexes[i] );
			s.alpha         = (i == m_select_id) ? 1f : NON_SELECT_ALPHA;
		}
	}
	
	/// <summary>
	/// The idle timer advances only while not pressing and while no slide or spring-back is
	/// running. OnFlick resets it.
	/// </summary>
	void Update()
	{
		if ( m_flag.IsOn((int)eFlag.Pressing))
		{
                // Release is detected by polling for zero touches, because OnPress ignores isDown
                // = false.
                if (aeInput.aeTouch.GetCount() == 0)
                {
                    OnRelease();
                    
                    m_flag.Off((int)eFlag.Pressing);
                }
		}
		else if ( !m_banner_label.enabled)
		{
			m_update_timer      += aeTime.GetDeltaTime();
			
			if (m_update_timer > SCROLL_INTERVAL)
			{
				OnFlick(AppFlickEvent.eDirection.Right);
			}
		}
		
		// Runs the refill on the Update after a slide's onFinished set the flag.
		if (m_flag.IsOn((int)eFlag.ChangeLeftRight))
		{
			ApprySelectedImageLeftRight();
			
			m_flag.Off((int)eFlag.ChangeLeftRight);
		}
	}
	
	
	protected void OnPress(bool isDown)
	{
		if (isDown)
		{
			m_flag.On((int)eFlag.Pressing);
		}
	}
	
	/// <summary>
	/// Example: a strip at x = -45 passes the 30-unit threshold and flicks. At x = 20 it springs
	/// back to zero.
	/// </summary>
	protected void OnRelease()
	{
		float pos = m_drag_object.target.localPosition.x;
		
		if ( Mathf.Abs(pos) > BANNER_REAVE )
		{                            //if pos > 0 then AppFlickEvent.eDirection.Left else Right
            OnFlick((AppFlickEvent.eDirection)( pos > 0f? 2 : 1 ));
        }
		else
		{
			m_banner_label.target = Vector3.zero;
			m_banner_label.Begin();
		}
	}
	
	/// <summary>
	/// Every flick, automatic or from input, restarts the idle timer and refreshes the dot alphas.
	/// </summary>
	public void OnFlick(AppFlickEvent.eDirection dir)
	{
		m_update_timer  = 0f;
		
		switch (dir)
		{
		case AppFlickEvent.eDirection.Right:
			OnRight();
			break;
		case AppFlickEvent.eDirection.Left:
			OnLeft();	
			break;
		}
		
		CenterAlpha();
	}
	
	/// <summary>
	/// Commands in the first group only report the tap to the helper. WEB_POPUP needs an argument
	/// of at least two comma-separated parts, used as title and URL. Every command, listed or not,
	/// is then passed with its raw argument to CommandExecution.
	/// </summary>
	private void OnClick()
	{
	    string command = m_contents_data_list[m_select_id].GetCommandString();
        switch (command)
        {
        case "CHAPTER_LIST":
        case "STAGE_LIST":
        case "SHOP":
        case "LIMITED_SHOP":
        case "WEEKLY_EVENT":
        case "GACHA"        :
        case "CARD_SYNTHESIS":
                                    if (m_on_banner_taped != null)
                                    {
                                        m_on_banner_taped();
                                    }
                                    break;
                                    
        case "STONE"        :       break;
        case "URL"          :       break;
        case "BUY_AVATAR"   :       break;
        
        case "WEB_POPUP"    :       if (m_on_web_page_popup_show != null)
                                    {
                                        string[] ar = m_contents_data_list[m_select_id].GetCommandArgument().Split(',');
                                        
                                        m_on_web_page_popup_show(ar[0],ar[1]);
                                    }
                                    break;
        default             :       break;
        }
        
		m_my_page_command.CommandExecution(command, m_contents_data_list[m_select_id].GetCommandArgument());
	}
	
	/// <summary>
	/// Advances with wrap-around: with 4 banners, index 3 gives (4 + 3 + 1) % 4 = 0. The strip
	/// restarts at zero and springs one screen width left to reveal the next slot.
	/// </summary>
	private void OnRight()
	{
		m_select_id          = (m_page_indexes.Length + m_select_id + 1) % m_page_indexes.Length;
		
		m_banner_label.transform.localPosition = Vector3.zero;
		
		m_banner_label.target= new Vector3(-aeViewPort.GetScreenWidth(), 0, 0);
		m_banner_label.Begin();
		
		// Drag and arrow input stay off during the slide, so no second flick can start before
		// onFinished restores them.
		collider.enabled     = false;
		SetArrowCollider(false);
		
		// onFinished is replaced on every slide, so only the handler for the latest direction
		// runs.
		m_banner_label.onFinished   = () =>
		{
			ApprySelectedImageCenter();
			
			collider.enabled            = true;
			SetArrowCollider(true);
			
			m_flag.On((int)eFlag.ChangeLeftRight);
		};
        
	}
	
	private void OnLeft()
	{
		// Adding Length keeps the operand non-negative: index 0 of 4 gives (4 + 0 - 1) % 4 = 3.
		m_select_id          = (m_page_indexes.Length + m_select_id - 1) % m_page_indexes.Length;
		
		m_banner_label.transform.localPosition   = Vector3.zero;
		
		m_banner_label.target= new Vector3(aeViewPort.GetScreenWidth(), 0, 0);
		
		m_banner_label.Begin();
		
		collider.enabled     = false;
		SetArrowCollider(false);
		
		m_banner_label.onFinished   = () =>
		{
            	ApprySelectedImageCenter();
			
			collider.enabled            = true;
			SetArrowCollider(true);
			
            m_flag.On((int)eFlag.ChangeLeftRight);
		};
	}

	private void SetArrowCollider(bool active)
	{
		for (int i = 0; i < m_arrow_collider.Length; ++i)
		{
			m_arrow_collider[i].enabled     = active;
		}
	}
	
	/// <summary>
	/// Once the side slots are refilled, the strip is snapped back to zero. There the centre slot,
	/// already updated by onFinished, shows the selection.
	/// </summary>
	private void ApprySelectedImageLeftRight()
	{
		int left            = (m_page_indexes.Length + m_select_id - 1) % m_page_indexes.Length;
		m_bunner_images[0].mainTexture = 
			m_image_cache[ m_contents_data_list[left].GetImageIDString() ];
		
		int right           = (m_page_indexes.Length + m_select_id + 1) % m_page_indexes.Length;
		m_bunner_images[2].mainTexture = 
			m_image_cache[ m_contents_data_list[right].GetImageIDString() ];
		
		BANNER_OBJECT.transform.localPosition   = Vector3.zero;
	}
	
	private void ApprySelectedImageCenter()
	{
		m_bunner_images[1].mainTexture =
			m_image_cache[ m_contents_data_list[m_select_id].GetImageIDString() ];
	}
	
	private void ApprySelectedImageALL()
	{
		ApprySelectedImageCenter();
		ApprySelectedImageLeftRight();
	}
	
	public void SetOnBunnerTaped(OnBannerTapedDelegate on_banner_taped)
	{
		m_on_banner_taped   = on_banner_taped;
	}
	
	public void SetOnWebViewShow(AppUIMypageHelper.OnWebPopUpShowDelegate on_web_page_popup_show)
	{
		m_on_web_page_popup_show    = on_web_page_popup_show;
	}
	
	/// <summary>
	/// Clears the image dictionary and disposes the command action before dropping the references.
	/// </summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		m_page_indexes		= null;

		m_contents_data_list	= null;

		if (null != m_image_cache)
		{
			m_image_cache.Clear();
			m_image_cache		= null;
		}

		m_flag			= null;

		m_drag_object		= null;

		m_banner_label		= null;

		if (null != m_my_page_command)
		{
			m_my_page_command.Dispose();
			m_my_page_command	= null;
		}

		m_arrow_collider	= null;

		m_bunner_images		= null;

		m_on_banner_taped	= null;
	}
}

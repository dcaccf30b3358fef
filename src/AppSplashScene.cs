/*
 * Runs the splash scene: shows a splash sprite, places a banner ad once shortly after start, and
 * moves to the title scene when the splash time runs out. Execution drives both timers from
 * m_show_start_time, and button handlers can also advance or leave early, each unregistering
 * itself after one use.
 */
using UnityEngine;

public class AppSplashScene : aeSceneBase
{
	private const float SPLASH_SHOW_TIME = 3f;
	private const float SHOW_ADVERTISEMENT_TIME = 0.5f;
	private const string SPLASH_PREFAB_PATH = "2D/UI/Prefab/UIP_Splash";

	private int m_splash_id;

	private float m_show_start_time;

	private aeUIButtonComponent m_button;

	private UISprite m_sprite;

    private string ADFURIKUN_APPID = "YOUR_ADFURIKUN_APP_ID";
    private string[] SPLASH_LIST = new string[]{"Test_Splash"};

	private AdfurikunUtility m_ad_compo;

	private bool m_has_advertisement_show_ended;

	public static UnityEngine.Vector2 GetAdfurikunPosition()
	{
		float num = 1f;
		UnityEngine.Vector2 result = default(UnityEngine.Vector2);
		result.x = (float)UnityEngine.Screen.width * aeViewPort.GetViewPortRect().x * num;
		// Left edge is the viewport's left offset in pixels; the top is the screen height minus a
		// band 50/320 of the viewport's pixel width, e.g. a 640x1136 screen with a full-width
		// viewport at x 0 gives (0, 1036).
		result.y = ((float)UnityEngine.Screen.height - (float)UnityEngine.Screen.width * aeViewPort.GetViewPortRect().width * 50f / 320f) * num;
		return result;
	}

	public override void StartExecution()
	{
		base.StartExecution();
		AppItemTableComponent component = aeResource.Load<UnityEngine.GameObject>("2D/UI/Prefab/UIP_Splash", true).GetComponent<AppItemTableComponent>();
		this.m_button = component.GetObjectFromKey("Button").GetComponent<aeUIButtonComponent>();
		this.m_sprite = component.GetObjectFromKey("Sprite").GetComponent<UISprite>();
		// Starts at 1 and is compared with SPLASH_LIST.Length; with the one-entry list the first
		// timeout goes straight to the title scene.
		this.m_splash_id = 1;
		this.m_show_start_time = UnityEngine.Time.time;
		// Runs while the ad flag is still false, so no handler is registered at this point.
		this.SetButtonAction();
		UnityEngine.GameObject gameObject = UnityEngine.GameObject.Find("AdfurikunUtility");
		if (gameObject != null)
		{
			this.m_ad_compo = gameObject.GetComponent<AdfurikunUtility>();
		}
	}

	public override void Execution()
	{
		base.Execution();
		// Fires once, half a second after start; the flag is set even when no ad component was
		// found, so it is not retried.
		if (!this.m_has_advertisement_show_ended && UnityEngine.Time.time > this.m_show_start_time + SHOW_ADVERTISEMENT_TIME)
		{
			if (this.m_ad_compo != null)
			{
				UnityEngine.Vector2 adfurikunPosition = AppSplashScene.GetAdfurikunPosition();
				float width = UnityEngine.Screen.width;
				float height = UnityEngine.Screen.height;
				// The ad spans the width between equal side margins and the height from the
				// computed top to the bottom edge plus one pixel.
				this.m_ad_compo.addCustomSizeAd(this.ADFURIKUN_APPID, adfurikunPosition.x, adfurikunPosition.y, AdfurikunUtility.AdSize.ADF_SIZE_SP_300x250, AdfurikunBannerAd.AndroidTransition.NULL, true, width - adfurikunPosition.x * 2f, height - adfurikunPosition.y + 1f);
			}
			this.m_has_advertisement_show_ended = true;
		}
		if (UnityEngine.Time.time > this.m_show_start_time + SPLASH_SHOW_TIME)
		{
			// Resetting the start time gives each splash its own full three seconds.
			this.m_show_start_time = UnityEngine.Time.time;
			if (this.m_splash_id < this.SPLASH_LIST.Length)
			{
				this.m_splash_id++;
				this.m_sprite.spriteName = this.SPLASH_LIST[this.m_splash_id];
			}
			else
			{
				aeSceneManager.GetInstance().ChangeScene("TitleScene");
			}
		}
	}

	public override void EndExecution()
	{
		base.EndExecution();
	}

	private void SetButtonAction()
	{
		if (!this.m_has_advertisement_show_ended)
		{
			return;
		}
		if (this.m_splash_id < this.SPLASH_LIST.Length)
		{
			this.m_button.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(this.NextSplash));
		}
		else
		{
			this.m_button.RegistrButtonActionEvent(new aeUIButtonComponent.OnButtonAction(this.ChangeTitle));
		}
	}

	public void NextSplash(aeUIButtonComponent button)
	{
		this.m_show_start_time = UnityEngine.Time.time;
		this.m_splash_id++;
		this.m_sprite.spriteName = this.SPLASH_LIST[this.m_splash_id];
		// Unregisters itself so one tap advances only one splash.
		this.m_button.DeleteButtonActionEvent(new aeUIButtonComponent.OnButtonAction(this.NextSplash));
	}

	public void ChangeTitle(aeUIButtonComponent button)
	{
		this.m_show_start_time = UnityEngine.Time.time;
		aeSceneManager.GetInstance().ChangeScene("TitleScene");
		this.m_button.DeleteButtonActionEvent(new aeUIButtonComponent.OnButtonAction(this.ChangeTitle));
	}
}

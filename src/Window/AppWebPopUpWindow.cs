/*
 * A popup window that shows a native web view inside its content area. Show loads the URL and
 * opens the base window only after a network check succeeds. A coroutine then waits for the open
 * animation to finish, shows a progress indicator and blocks the buttons until the page has
 * loaded. It then fits the web view to the window's content margins and makes it visible. Hiding
 * hides the web view at once.
 */
using UnityEngine;
using System.Collections;

public class AppWebPopUpWindow : AppPopUpWindow
{
	private delegate void OnWebViewActionDelegate(string action);
	private WebViewObject m_web_view_compornent;
	private string m_url;
	private OnWebViewActionDelegate m_web_action_delegate;
	private GameObject m_progress;
	private string PROGRESS_PREFAB_PATH = "2D/UI/Prefab/UIP_Progress";

	public AppWebPopUpWindow()
	{
		m_url = string.Empty;
		// Each instance creates its own "Webview" GameObject and registers OnWebViewAction as its
		// callback.
		m_web_view_compornent = aeGameObject.Create("Webview").AddComponent<WebViewObject>();
		m_web_view_compornent.Init(OnWebViewAction);
	}

	public void SetURL(string url)
	{
		m_url = url;
	}

	private void SetMargins(int left, int top, int right, int bottom)
	{
		m_web_view_compornent.SetMargins(left, top, right, bottom);
	}

	public void SetVisibility(bool visible)
	{
		m_web_view_compornent.SetVisibility(visible);
	}

	public void OnWebViewAction(string action_str)
	{
		
	}

	public bool IsLoaded()
	{
		return m_web_view_compornent.IsLoaded();
	}

	public bool IsError()
	{
		return m_web_view_compornent.IsError();
	}

	public override void Show()
	{
		// Nothing runs until the network check invokes the delegate; then the URL load, the window
		// show and the margin coroutine start together.
		AppNetWorkConnectCheck.TryNetWorkAction(delegate { m_web_view_compornent.LoadURL(m_url);  base.Show(); aeCoroutine.Execution(WaitMargine());});
	}

	public override void Hidden()
	{
		base.Hidden();
		m_web_view_compornent.SetVisibility(false);
	}

	public override void Hidden(OnHiddenEndDelegate on_hiden_end)
	{
		base.Hidden(on_hiden_end);
		m_web_view_compornent.SetVisibility(false);
	}

	IEnumerator WaitMargine()
	{
		// Hiddened is cleared only when the open animation ends, so layout waits until the window
		// is fully shown.
		while(IsHiddenEnded())
		{
			yield return null;
		}
		SetButtonEnable(false);
		SetProgressActive(true);
		while(m_web_view_compornent.IsLoaded() == false)
		{
			yield return null;
		}
		SetButtonEnable(true);
		SetProgressActive(false);
		Rect rect = GetDeviceContentsMargin();
		// Margins are truncated to whole pixels and passed as left, top, right and bottom.
		SetMargins((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
		m_web_view_compornent.SetVisibility(true);
	}

	/// <summary>
	/// Tolerates a missing button array, so it does nothing before creation.
	/// </summary>
	private void SetButtonEnable(bool enable)
	{
		if (m_buttons != null)
		{
			for (int i = 0; i < m_buttons.Length; ++i)
			{
				if (m_buttons[i] != null)
				{
					m_buttons[i].collider.enabled = enable;
				}
			}
		}
	}

	private void SetProgressActive(bool active)
	{
		// Uses Unity's object truth test: the prefab is loaded only on the first activate request,
		// and a deactivate request before that does nothing.
		if(m_progress == false)
		{
			if(active)
			{
				m_progress = aeResource.Load<GameObject>(PROGRESS_PREFAB_PATH, true); 
			}
		}else{
			m_progress.SetActive(active);
		}
		// Re-parents under the window's Main object on every call and resets position and scale,
		// so the indicator stays centered in the window.
		if(m_main_object && m_progress)
		{
			m_progress.transform.parent = m_main_object.transform;
			m_progress.transform.localPosition = Vector3.zero;
			m_progress.transform.localScale = Vector3.one;
		}
	}
}

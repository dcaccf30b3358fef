// Stand-in for the WebViewObject web view plug-in: loads nothing over the network and draws
// nothing; records the URL it was asked to show, the margins and the visibility.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private Action<string> m_callback;
	private bool m_loaded;

	// What the game asked for: the URLs in order, the last margins (left, top, right, bottom)
	// and whether the view is to be shown.
	public readonly List<string> RequestedURLs = new List<string>();
	public int[] Margins = new int[4];
	public bool Visible;

	public string URL { get { return RequestedURLs.Count == 0 ? null : RequestedURLs[RequestedURLs.Count - 1]; } }

	public void Init(Action<string> callback)
	{
		m_callback = callback;
	}

	// Nothing is fetched: the page counts as loaded at once.
	public void LoadURL(string url)
	{
		RequestedURLs.Add(url);
		m_loaded = true;
		Debug.Log("WebViewObject.LoadURL " + url);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		Margins = new int[] { left, top, right, bottom };
	}

	public void SetVisibility(bool visibility)
	{
		Visible = visibility;
	}

	public bool IsLoaded() { return m_loaded; }

	public bool IsError() { return false; }
}

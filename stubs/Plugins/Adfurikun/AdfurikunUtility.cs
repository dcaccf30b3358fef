// Stand-in for the Adfurikun ad plug-in (AdfurikunUtility, AdfurikunBannerAd): shows no ad,
// only records what ads it was asked to show.
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
	public enum AdSize { ADF_SIZE_SP_300x250 }

	// One ad the game asked for, with the arguments as given.
	public class AdRequest
	{
		public string AppId;
		public float X;
		public float Y;
		public AdSize Size;
		public AdfurikunBannerAd.AndroidTransition Transition;
		public bool Option;
		public float Width;
		public float Height;
	}

	// What ads the game asked to show, in order.
	public static readonly List<AdRequest> RequestedAds = new List<AdRequest>();

	public void addCustomSizeAd(string app_id, float x, float y, AdSize size, AdfurikunBannerAd.AndroidTransition transition, bool option, float width, float height)
	{
		AdRequest request = new AdRequest();
		request.AppId = app_id;
		request.X = x;
		request.Y = y;
		request.Size = size;
		request.Transition = transition;
		request.Option = option;
		request.Width = width;
		request.Height = height;
		RequestedAds.Add(request);
		Debug.Log("AdfurikunUtility.addCustomSizeAd " + app_id + " " + size + " (not shown)");
	}
}

public static class AdfurikunBannerAd
{
	public enum AndroidTransition { NULL }
}

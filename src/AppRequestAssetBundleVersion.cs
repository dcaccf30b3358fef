/*
 * Keeps one shared request object that sends an empty field set to the asset bundle revision
 * endpoint through the authenticated request helper. On success it passes the JSON to
 * AppAssetBundleVersion and then calls the stored callback. Retry resends with the fields kept
 * from the last Request call.
 */
using System.Collections.Generic;
using aeJson;

public class AppRequestAssetBundleVersion : aeHttpResponseBase
{
	private const string API_URL = "Master/assetBundleRevision";
	private System.Action m_success_callback = null;

	private static AppRequestAssetBundleVersion m_instance = null;
	private static AppRequestAssetBundleVersion GetInstance()
	{
		if (m_instance == null) {
			m_instance = new AppRequestAssetBundleVersion();
		}
		return m_instance;
	}

	public static void Request(System.Action callback)
	{
		var instance = GetInstance();
		// The instance is shared, so a second Request before the first completes replaces the
		// callback.
		instance.m_success_callback = callback;
		instance.m_field = new Dictionary<string, object>();
		aeHttpRequestAuthBase auth = new aeHttpRequestAuthBase();
		auth.Create(instance, API_URL, instance.m_field);
	}
	public override void OnSuccess(aeJsonData json)
	{
		base.OnSuccess(json);
		AppAssetBundleVersion.ReacquireVersion(json);
		// A null callback is allowed and skipped.
		if (m_success_callback != null) {
			m_success_callback();
		}
	}
	public override void OnError(string error)
	{
		base.OnError(error);
	}
	protected override void Retry()
	{
		base.Retry();

		aeHttpRequestAuthBase auth = new aeHttpRequestAuthBase();
		auth.Create(this, API_URL, m_field);
	}
}

// Stand-in for Unity: WWW, WWWForm and Caching, doing real HTTP through HttpClient.
// isDone waits for the answer the first time it is asked, so runs are repeatable.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler() { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(30) };
		/// <summary>
		/// Unlike Unity's cache, which keeps downloads on disk between runs, cached bytes here live
		/// only in this process's memory. They are keyed by URL and version, and an entry is stored
		/// only when isDone is read after a successful download.
		/// </summary>
		private static readonly Dictionary<string, byte[]> s_cache = new Dictionary<string, byte[]>();

		private Task m_task;
		private byte[] m_bytes;
		private string m_error;
		private Dictionary<string, string> m_response_headers = new Dictionary<string, string>();
		private AssetBundle m_asset_bundle;
		private string m_cache_key;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			Send(new HttpRequestMessage(HttpMethod.Get, url));
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
			request.Content = new ByteArrayContent(form.data);
			request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			foreach (KeyValuePair<string, string> header in form.headers) AddHeader(request, header.Key, header.Value);
			Send(request);
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers) AddHeader(request, header.Key, header.Value);
			}
			Send(request);
		}

		private WWW(string url, string cache_key, byte[] cached)
		{
			this.url = url;
			m_cache_key = cache_key;
			if (cached != null) { m_bytes = cached; m_task = Task.CompletedTask; }
			else Send(new HttpRequestMessage(HttpMethod.Get, url));
		}

		internal static bool IsCached(string key) { return s_cache.ContainsKey(key); }
		internal static void ClearCache() { s_cache.Clear(); }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			string key = url + "#" + version;
			byte[] cached;
			s_cache.TryGetValue(key, out cached);
			return new WWW(url, key, cached);
		}

		private static void AddHeader(HttpRequestMessage request, string name, string value)
		{
			if (request.Content != null && name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
			{
				request.Content.Headers.Remove(name);
				request.Content.Headers.TryAddWithoutValidation(name, value);
			}
			else request.Headers.TryAddWithoutValidation(name, value);
		}

		private void Send(HttpRequestMessage request)
		{
			m_task = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await s_client.SendAsync(request))
					{
						foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers) m_response_headers[header.Key.ToUpperInvariant()] = string.Join(",", header.Value);
						foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers) m_response_headers[header.Key.ToUpperInvariant()] = string.Join(",", header.Value);
						m_response_headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
						m_bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					m_error = e.Message;
				}
			});
		}

		public bool isDone
		{
			get
			{
				// Unity's isDone returns at once, but here reading it blocks for up to 30 seconds
				// waiting for the request. A request still running after that reads as not done.
				m_task.Wait(TimeSpan.FromSeconds(30));
				if (m_task.IsCompleted && m_cache_key != null && m_error == null && m_bytes != null) s_cache[m_cache_key] = m_bytes;
				return m_task.IsCompleted;
			}
		}

		/// <summary>
		/// Unity reports progress in between, but here progress jumps straight from 0 to 1.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { isDone.ToString(); return m_response_headers; } }

		public AssetBundle assetBundle
		{
			get
			{
				if (m_asset_bundle == null && isDone && m_error == null)
				{
					m_asset_bundle = new AssetBundle(m_bytes);
					m_asset_bundle.name = System.IO.Path.GetFileNameWithoutExtension(new System.Uri(url).AbsolutePath);	// the bundle's name: its file's
				}
				return m_asset_bundle;
			}
		}

		public void Dispose() { }
	}

	public sealed class WWWForm
	{
		private StringBuilder m_body = new StringBuilder();

		public Dictionary<string, string> headers { get; private set; }

		public WWWForm() { headers = new Dictionary<string, string>(); }

		public void AddField(string fieldName, string value)
		{
			if (m_body.Length > 0) m_body.Append('&');
			m_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(m_body.ToString()); } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get { return true; } set { } }

		public static bool IsVersionCached(string url, int version) { return WWW.IsCached(url + "#" + version); }
		public static bool CleanCache() { WWW.ClearCache(); return true; }
	}
}

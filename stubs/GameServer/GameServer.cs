// The game-server stand-in (not the real server): a plain stand-in so the client runs.
// It listens on http://127.0.0.1:<port>/WaterGirl/Public/ and answers the client's API (POST
// x-www-form-urlencoded, JSON answers in the envelope aeHttpResponseBase reads) from one JSON data
// file, data.json, which it updates in memory as the requests ask; it never writes the file back.
// Asset bundles are answered at <base>AssetBundle/Android/<revision>/<bundle path>.ab as zips:
// the master data bundle is made from data.json's "master_bundle", any other bundle from the
// folder bundles/<bundle path>/ beside the data file (empty when there is none: art is a placeholder).
// The API paths themselves are in GameServerApi.cs, one handler method each.
//
// data.json:
//   server          the stand-in's own settings: token_expires_in (seconds), master_interval (answered with every success),
//                   clock_offset (seconds added to the server_time it answers; none by default)
//   config          the settings "login" answers as they are (recover_second_time, enhance_*, cell_*, inreview, max_*, gallery_default_items)
//   asset_revision  [ { url: "<bundle path>.ab", revision } ]: "Master/assetBundleRevision", and "login"'s asset_ver
//   master_bundle   the master data bundle's JSON (cards, card_status, card_skill, card_exp, exp, gallery_*)
//   master          the masters the API answers (infomation, gacha, event, banner, area_bonus_info, area, stage, wave_list,
//                   gallery_sale, gallery_banner) and the server's own (gacha_card_list: { "<gacha id>": [card ids] })
//   users           [ { user_id, the AppUserData fields, contact_id, decks, cards, card_have_history, stage_progress,
//                   present, bonus (answered by the next login, then cleared), set_item_purchase, shop_purchase,
//                   gallery_items (the gallery items got: bought, presents) } ]
//   devices         { "<uuid>": user_id }: whom a device logs in as (an unseen device: the first user)
//   tokens          { "<token>": { uuid, kind: access/refresh, expires } }
//   takeover        [ { takeover_id (AppTransferID.MAX_DIGITS digits), user_id, used, local_data } ]
//                   (takeover/create adds ids; takeover/cancel sets cancelled: 1); while a user's id is neither used nor
//                   cancelled, that user's calls but the takeover paths answer E0059 with result.takeover_id
//   present_code    [ { code, title, items [ { category_id, item_id, count } ], used_by [user ids] } ]: "present/code"
//   next_error      { "<api path>": { result_code, text } }: the next request to that path answers the error (SetNextError)
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public partial class GameServer
{
	public const string BASE_PATH = "/WaterGirl/Public/";
	public const string BUNDLE_PATH = "AssetBundle/Android/";
	public const string MASTER_BUNDLE = "Master/MasterData/MasterData";		// AppMaster.MATHTER_DATA_PATH + '/' + MASTER_DATA_FILE_NAME
	public const string SUCCESS = "S0000";

	private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// One request as the handlers see it: the form fields, and (for the paths that need a token) the device and its user.
	public class Request
	{
		public Dictionary<string, string> FORM;
		public string UUID;
		public JsonObject USER;

		public string Get(string key)
		{
			string value;
			return FORM.TryGetValue(key, out value) ? value : null;
		}
	}

	// An error answer: result_code plus result.text (and the RESULT fields, when set).
	public class ApiError : Exception
	{
		public string CODE;
		public string TEXT;
		public JsonObject RESULT;

		public ApiError(string code, string text) : base(code + " " + text) { CODE = code; TEXT = text; }
	}

	private delegate JsonObject Handler(Request request);

	private class Route
	{
		public Handler HANDLER;
		public bool AUTH;		// needs access_token
	}

	private string m_data_path;
	private string m_bundle_root;
	private JsonObject m_data;
	private Dictionary<string, Route> m_routes = new Dictionary<string, Route>();
	private HttpListener m_listener;
	private Thread m_thread;
	private string m_url;
	private object m_lock = new object();

	public TextWriter Log;		// one line per request when set

	public GameServer() : this(null) { }

	public GameServer(string data_path)
	{
		m_data_path = data_path ?? Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "data.json");
		m_bundle_root = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(m_data_path)), "bundles");
		m_data = (JsonObject)JsonNode.Parse(File.ReadAllText(m_data_path));
		RegisterHandlers();
	}

	// The live data (this instance's own copy of the data file). Lock SyncRoot to change it while the server runs.
	public JsonObject Data { get { return m_data; } }
	public object SyncRoot { get { return m_lock; } }
	public string Url { get { return m_url; } }

	// Starts on a free loopback port; answers the base URL for WATERGIRL_SERVER_URL.
	public string Start() { return Start(0); }

	public string Start(int port)
	{
		for (int attempt = 0; ; attempt++)
		{
			int use_port = (port != 0) ? port : FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + use_port + BASE_PATH);
			try
			{
				listener.Start();
			}
			catch (HttpListenerException)
			{
				listener.Close();
				if (port != 0 || attempt >= 10) throw;
				continue;
			}
			m_listener = listener;
			m_url = "http://127.0.0.1:" + use_port + BASE_PATH;
			break;
		}
		m_thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
		m_thread.Start();
		return m_url;
	}

	public void Stop()
	{
		if (m_listener == null) return;
		HttpListener listener = m_listener;
		m_listener = null;
		try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
		if (m_thread != null && m_thread != Thread.CurrentThread) m_thread.Join(5000);
		m_thread = null;
	}

	// Test hook: the next request to api_path answers result_code (with result.text) instead of its data.
	public void SetNextError(string api_path, string result_code, string text = null)
	{
		lock (m_lock)
		{
			Section("next_error")[api_path] = new JsonObject { ["result_code"] = result_code, ["text"] = text ?? string.Empty };
		}
	}

	public JsonObject GetUser(int user_id)
	{
		foreach (JsonNode user in List("users"))
		{
			if (ToInt(user["user_id"]) == user_id) return (JsonObject)user;
		}
		return null;
	}

	private void Add(string api_path, Handler handler, bool auth)
	{
		m_routes[api_path] = new Route { HANDLER = handler, AUTH = auth };
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private void Listen()
	{
		while (true)
		{
			HttpListener listener = m_listener;
			if (listener == null) return;
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;		// stopped
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				WriteLog("error " + e);
				try { Write(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
			}
		}
	}

	private void Answer(HttpListenerContext context)
	{
		string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
		if (!path.StartsWith(BASE_PATH, StringComparison.Ordinal))
		{
			Write(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			return;
		}
		string api_path = path.Substring(BASE_PATH.Length);

		if (api_path.StartsWith(BUNDLE_PATH, StringComparison.Ordinal))
		{
			byte[] zip = Bundle(api_path.Substring(BUNDLE_PATH.Length));
			WriteLog(context.Request.HttpMethod + " " + api_path + (zip == null ? " -> 404" : " -> " + zip.Length + " bytes"));
			if (zip == null) Write(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			else Write(context, 200, "application/octet-stream", zip);
			return;
		}

		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		Dictionary<string, string> form = ParseForm(context.Request.Url.Query.TrimStart('?'));
		foreach (KeyValuePair<string, string> pair in ParseForm(body)) form[pair.Key] = pair.Value;

		int status;
		string text;
		lock (m_lock)
		{
			JsonObject answer = Call(api_path, form, out status);
			text = answer.ToJsonString(JSON_OPTIONS);
		}
		WriteLog(context.Request.HttpMethod + " " + api_path + " -> " + text.Substring(0, Math.Min(text.Length, 200)));
		Write(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(text));
	}

	// The envelope: result_code S0000 and server_time (and master_interval) around the handler's fields,
	// or result_code E.... with result { text }.
	private JsonObject Call(string api_path, Dictionary<string, string> form, out int status)
	{
		status = 200;
		try
		{
			Route route;
			if (!m_routes.TryGetValue(api_path, out route))
			{
				status = 404;
				throw new ApiError("E1003", "unknown api path " + api_path);
			}
			TakeNextError(api_path);
			Request request = new Request { FORM = form };
			if (route.AUTH) Authorize(request);
			if (route.AUTH && !api_path.StartsWith("takeover/", StringComparison.Ordinal)) HoldIssuedTakeover(request.USER);

			JsonObject fields = route.HANDLER(request) ?? new JsonObject();
			JsonObject answer = new JsonObject { ["result_code"] = SUCCESS, ["server_time"] = ServerTime() };
			JsonNode interval = Section("server")["master_interval"];
			if (interval != null) answer["master_interval"] = interval.DeepClone();
			foreach (string key in new List<string>(Keys(fields)))
			{
				JsonNode value = fields[key];
				fields.Remove(key);
				answer[key] = value;
			}
			return answer;
		}
		catch (ApiError error)
		{
			return new JsonObject {
				["result_code"] = error.CODE,
				["server_time"] = ServerTime(),
				["result"] = Result(error),
			};
		}
	}

	private static JsonObject Result(ApiError error)
	{
		JsonObject result = error.RESULT ?? new JsonObject();
		result["text"] = error.TEXT ?? string.Empty;
		return result;
	}

	private void TakeNextError(string api_path)
	{
		JsonObject next_error = Section("next_error");
		JsonNode error = next_error[api_path];
		if (error == null) return;
		next_error.Remove(api_path);
		throw new ApiError((string)error["result_code"], (string)error["text"]);
	}

	private string ServerTime()
	{
		return DateTime.Now.AddSeconds(ToInt(Section("server")["clock_offset"])).ToString("yyyy-MM-dd HH:mm:ss");
	}

	// ---- tokens: Data["tokens"] = { "<token>": { "uuid", "kind" (access/refresh), "expires" } }; Data["devices"] = { "<uuid>": user_id }

	private JsonObject IssueTokens(string uuid)
	{
		JsonObject tokens = Section("tokens");
		foreach (string key in new List<string>(Keys(tokens)))
		{
			if ((string)tokens[key]["uuid"] == uuid) tokens.Remove(key);
		}
		int expires_in = ToInt(Section("server")["token_expires_in"]);
		if (expires_in <= 0) expires_in = 3600;
		string access_token = Guid.NewGuid().ToString("N");
		string refresh_token = Guid.NewGuid().ToString("N");
		tokens[access_token] = new JsonObject { ["uuid"] = uuid, ["kind"] = "access", ["expires"] = DateTime.Now.AddSeconds(expires_in).ToString("yyyy-MM-dd HH:mm:ss") };
		tokens[refresh_token] = new JsonObject { ["uuid"] = uuid, ["kind"] = "refresh", ["expires"] = DateTime.Now.AddSeconds(expires_in * 2).ToString("yyyy-MM-dd HH:mm:ss") };
		return new JsonObject { ["access_token"] = access_token, ["refresh_token"] = refresh_token, ["expires_in"] = expires_in };
	}

	// The uuid of a valid token of that kind, or null.
	private string TokenOwner(string token, string kind)
	{
		if (string.IsNullOrEmpty(token)) return null;
		JsonNode entry = Section("tokens")[token];
		if (entry == null || (string)entry["kind"] != kind) return null;
		if (DateTime.Parse((string)entry["expires"]) < DateTime.Now) return null;
		return (string)entry["uuid"];
	}

	private void Authorize(Request request)
	{
		string uuid = TokenOwner(request.Get("access_token"), "access");
		if (uuid == null) throw new ApiError("E0002", "invalid access token");
		request.UUID = uuid;
		request.USER = UserOfDevice(uuid);
		if (request.USER == null) throw new ApiError("E0002", "no user");
	}

	// The user this device logs in as (the first user for a device the server has not seen).
	private JsonObject UserOfDevice(string uuid)
	{
		JsonNode user_id = Section("devices")[uuid];
		if (user_id != null) return GetUser(ToInt(user_id));
		JsonArray users = List("users");
		return users.Count > 0 ? (JsonObject)users[0] : null;
	}

	// ---- asset bundles: "<revision>/<bundle path>.ab"

	private byte[] Bundle(string name)
	{
		int slash = name.IndexOf('/');
		if (slash < 0 || name.Contains("..")) return null;
		string bundle = name.Substring(slash + 1);
		if (bundle.EndsWith(".ab", StringComparison.Ordinal)) bundle = bundle.Substring(0, bundle.Length - 3);

		MemoryStream memory = new MemoryStream();
		using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
		{
			if (bundle == MASTER_BUNDLE)
			{
				// the bundle's only asset: a TextAsset holding the master JSON
				string text;
				lock (m_lock) text = Section("master_bundle").ToJsonString(JSON_OPTIONS);
				AddEntry(zip, Path.GetFileName(MASTER_BUNDLE) + ".txt", Encoding.UTF8.GetBytes(text));
			}
			else
			{
				string folder = Path.Combine(m_bundle_root, bundle);
				if (Directory.Exists(folder))
				{
					foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
					{
						AddEntry(zip, Path.GetRelativePath(folder, file).Replace('\\', '/'), File.ReadAllBytes(file));
					}
				}
			}
		}
		return memory.ToArray();
	}

	private static void AddEntry(ZipArchive zip, string name, byte[] bytes)
	{
		using (Stream stream = zip.CreateEntry(name).Open()) stream.Write(bytes, 0, bytes.Length);
	}

	// ---- data helpers

	private JsonObject Section(string key)
	{
		JsonObject section = m_data[key] as JsonObject;
		if (section == null) m_data[key] = section = new JsonObject();
		return section;
	}

	private JsonArray List(string key)
	{
		JsonArray list = m_data[key] as JsonArray;
		if (list == null) m_data[key] = list = new JsonArray();
		return list;
	}

	private static IEnumerable<string> Keys(JsonObject obj)
	{
		foreach (KeyValuePair<string, JsonNode> pair in obj) yield return pair.Key;
	}

	private static JsonNode Clone(JsonNode node)
	{
		return node == null ? null : node.DeepClone();
	}

	public static int ToInt(JsonNode node)
	{
		JsonValue value = node as JsonValue;
		if (value == null) return 0;
		int int_value;
		double double_value;
		string string_value;
		if (value.TryGetValue(out int_value)) return int_value;
		if (value.TryGetValue(out double_value)) return (int)double_value;
		if (value.TryGetValue(out string_value) && int.TryParse(string_value, out int_value)) return int_value;
		return 0;
	}

	private static Dictionary<string, string> ParseForm(string body)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			if (pair.Length == 0) continue;
			int equal = pair.IndexOf('=');
			string key = Unescape(equal < 0 ? pair : pair.Substring(0, equal));
			form[key] = (equal < 0) ? string.Empty : Unescape(pair.Substring(equal + 1));
		}
		return form;
	}

	private static string Unescape(string text)
	{
		return Uri.UnescapeDataString(text.Replace('+', ' '));
	}

	private static void Write(HttpListenerContext context, int status, string content_type, byte[] bytes)
	{
		context.Response.StatusCode = status;
		context.Response.ContentType = content_type;
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private void WriteLog(string line)
	{
		TextWriter log = Log;
		if (log != null) lock (log) log.WriteLine("GameServer: " + line);
	}

	// The console program: --port N (default 8080), --data path; prints the URL and runs until killed or stdin closes.
	public static int Main(string[] args)
	{
		int port = 8080;
		string data_path = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
			else if (args[i] == "--data" && i + 1 < args.Length) data_path = args[++i];
			else
			{
				Console.Error.WriteLine("usage: GameServer [--port N] [--data path]");
				return 2;
			}
		}
		GameServer server = new GameServer(data_path);
		server.Log = Console.Out;
		string url = server.Start(port);
		Console.WriteLine(url);
		Console.Out.Flush();
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
		new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
		stop.WaitOne();
		server.Stop();
		return 0;
	}
}

// Stand-in for Unity: Time, Application, Screen, Debug, Input and Touch, PlayerPrefs, SystemInfo,
// QualitySettings and Handheld. Time runs on the frame clock (1 / targetFrameRate a frame), so
// runs are repeatable; nothing waits on the wall clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, A = 97, N = 110, P = 112 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Time
	{
		private static float s_time;
		private static float s_unscaled_time;
		private static int s_frame_count;
		private static float s_level_load_time;

		public static float timeScale = 1f;
		public static float maximumDeltaTime = 1f / 3f;
		public static float fixedDeltaTime = 0.02f;
		public static int captureFramerate;

		/// <summary>
		/// Each frame is exactly 1 / targetFrameRate (about 0.0333 s at the default 30), unlike
		/// Unity, which reports the measured frame time capped by maximumDeltaTime.
		/// </summary>
		public static float unscaledDeltaTime { get { return 1f / Application.targetFrameRate; } }
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
		/// <summary>
		/// There is no smoothing here, so this equals deltaTime, whereas Unity averages over recent
		/// frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get { return s_time; } }
		/// <summary>
		/// This reads the frame clock, unlike Unity's fixedTime, which advances in fixedDeltaTime
		/// steps.
		/// </summary>
		public static float fixedTime { get { return s_time; } }
		public static float unscaledTime { get { return s_unscaled_time; } }
		/// <summary>
		/// This is frame time, unlike Unity, which gives wall-clock time since start.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_unscaled_time; } }
		public static float timeSinceLevelLoad { get { return s_time - s_level_load_time; } }
		public static int frameCount { get { return s_frame_count; } }
		public static int renderedFrameCount { get { return s_frame_count; } }

		internal static void Advance()
		{
			s_time += deltaTime;
			s_unscaled_time += unscaledDeltaTime;
			s_frame_count++;
		}

		internal static void LevelLoaded() { s_level_load_time = s_time; }

		internal static void Reset()
		{
			s_time = 0f;
			s_unscaled_time = 0f;
			s_frame_count = 0;
			s_level_load_time = 0f;
			timeScale = 1f;
		}
	}

	public static class Application
	{
		private static int s_target_frame_rate = 30;
		private static string s_persistent_data_path;

		public static int targetFrameRate
		{
			get { return s_target_frame_rate; }
			// Zero or negative falls back to 30, whereas Unity accepts -1 as the platform default.
			set { s_target_frame_rate = value > 0 ? value : 30; }
		}

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		/// <summary>
		/// These are fixed answers (the Linux player, never the editor, always playing) whatever
		/// the real host, unlike Unity, which reports the actual platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
		public static int loadedLevel { get { return Engine.LoadedLevel; } }
		public static bool isLoadingLevel { get { return Engine.IsLoadingLevel; } }

		// The folder the Player sets (a temp folder in tests).
		public static string persistentDataPath
		{
			get
			{
				if (s_persistent_data_path == null) SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "WaterGirl"));
				return s_persistent_data_path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }

		public static void SetPersistentDataPath(string path)
		{
			Directory.CreateDirectory(path);
			s_persistent_data_path = path;
			PlayerPrefs.Reload();
		}

		// What OpenURL was asked to open, in order.
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>
		/// Nothing is opened, unlike Unity, which hands the URL to the system.
		/// </summary>
		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL " + url);
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, null); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, null); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(name, false, operation);
			return operation;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RequestLoad(name, true, operation);
			return operation;
		}

		/// <summary>
		/// Nothing stops here, unlike Unity, which quits the player; this only sends
		/// OnApplicationQuit through Engine.SendToAll.
		/// </summary>
		public static void Quit() { Engine.SendToAll("OnApplicationQuit", null); }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static int sleepTimeout;
		public static float dpi = 326f;
	}

	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		// Errors and exceptions logged so far (the Player and tests read it).
		public static readonly List<string> Errors = new List<string>();

		private static void Write(string kind, object message)
		{
			string text = kind + (message == null ? "Null" : message.ToString());
			if (kind == "Error: " || kind == "Exception: ") Errors.Add(text);
			Console.Out.WriteLine(text.Replace("\r", "").Replace("\n", " | "));
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Touches and the mouse come from the Player: a touch at a point begins on one frame and
	// ends on the next; a drag moves it a point a frame (Stationary where it stays on its point).
	public static class Input
	{
		private static List<Touch> s_touches = new List<Touch>();
		private static Queue<Vector2[]> s_pending = new Queue<Vector2[]>();
		private static Vector2[] s_stroke;
		private static int s_stroke_point;
		private static bool s_mouse_down;
		private static bool s_mouse_up;
		private static Vector2 s_last_position;
		private static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get { return s_last_position; } }
		public static int touchCount { get { return s_touches.Count; } }
		public static Touch[] touches { get { return s_touches.ToArray(); } }

		public static Touch GetTouch(int index) { return s_touches[index]; }

		/// <summary>
		/// Only button 0 is ever down or up here, while Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouse_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouse_up; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }

		// The Player's touch at a screen point.
		public static void AddTouch(Vector2 position) { s_pending.Enqueue(new Vector2[] { position }); }

		// The Player's drag: a touch that begins at the first point, moves to each next one a frame and ends at the last.
		public static void AddDrag(Vector2[] points) { s_pending.Enqueue(points); }

		// The Player's tap: a finger on that point in that phase while NGUI's press and release reach the tapped object
		// (no frame passes; the next frame drops it once Ended).
		public static void SetTapTouch(Vector2 position, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.position = position;
			touch.phase = phase;
			touch.tapCount = 1;
			s_touches = new List<Touch>() { touch };
		}

		// The Player's key press for one frame.
		public static void PressKey(KeyCode key) { s_keys.Add(key); }

		internal static void BeginFrame()
		{
			List<Touch> next = new List<Touch>();
			s_mouse_down = false;
			s_mouse_up = false;
			foreach (Touch touch in s_touches)
			{
				if (touch.phase == TouchPhase.Ended) continue;
				Touch moved = touch;
				moved.deltaPosition = Vector2.zero;
				if (++s_stroke_point < s_stroke.Length)
				{
					moved.position = s_stroke[s_stroke_point];
					moved.deltaPosition = moved.position - touch.position;
					moved.phase = moved.deltaPosition.magnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;	// held on the same point: Stationary, as in Unity
				}
				else
				{
					moved.phase = TouchPhase.Ended;
					s_mouse_up = true;
				}
				next.Add(moved);
				s_last_position = moved.position;
			}
			// A stroke starts only when no touch is held, so touchCount stays 0 or 1 and
			// multiTouchEnabled changes nothing, unlike Unity's several fingers.
			if (s_pending.Count > 0 && next.Count == 0)
			{
				Touch touch = new Touch();
				touch.fingerId = 0;
				s_stroke = s_pending.Dequeue();
				s_stroke_point = 0;
				touch.position = s_stroke[0];
				touch.phase = TouchPhase.Began;
				touch.tapCount = 1;
				touch.deltaTime = Time.deltaTime;
				next.Add(touch);
				s_last_position = touch.position;
				s_mouse_down = true;
			}
			s_touches = next;
		}

		internal static void EndFrame() { s_keys.Clear(); }
	}

	// Saved as a plain key = value file under persistentDataPath.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reload() { s_values = null; }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int split = line.IndexOf('\t');
						if (split > 0) s_values[line.Substring(0, split)] = Uri.UnescapeDataString(line.Substring(split + 1));
					}
				}
				return s_values;
			}
		}

		/// <summary>
		/// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or a normal quit.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + Uri.EscapeDataString(pair.Value));
			File.WriteAllLines(FilePath, lines);
		}
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These are fixed values rather than the host's: 2048 MB of memory and shader level 30.
		/// </summary>
		public static int systemMemorySize { get { return 2048; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsComputeShaders { get { return false; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "Player"; } }
		// one phone per data folder: the MD5 of its full path, the same at every start on that folder
		public static string deviceUniqueIdentifier { get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Path.TrimEndingDirectorySeparator(Path.GetFullPath(Application.persistentDataPath))))); } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// No profiler: the heap in use is what the .NET runtime reports.
	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public static class Handheld
	{
		/// <summary>
		/// These are empty, so no spinner shows, whereas Unity shows the device's activity
		/// indicator on iOS and Android.
		/// </summary>
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}
}

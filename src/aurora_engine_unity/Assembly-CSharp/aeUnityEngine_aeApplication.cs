/*
 * Provides static wrappers over UnityEngine.Application for scene loading, the persistent data
 * path, reachability, the target frame rate and opening URLs. Each one forwards to the matching
 * Application member.
 */
using UnityEngine;

namespace aeUnityEngine
{
	public class aeApplication
	{
		public static string GetLoadedLevelName()
		{
			return Application.loadedLevelName;
		}

		/// <summary>
		/// Returns the build index of the loaded scene.
		/// </summary>
		public static int GetLoadedLevel()
		{
			return Application.loadedLevel;
		}

		public static bool IsPlaying()
		{
			return Application.isPlaying;
		}

		public static void LoadLevel(string name)
		{
			Application.LoadLevel(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			// The caller gets the AsyncOperation to poll isDone or progress, and the additive
			// async load works the same way.
			return Application.LoadLevelAsync(name);
		}

		public static void LoadLevelAdditive(string name)
		{
			// Additive loading keeps the current scene's objects loaded.
			Application.LoadLevelAdditive(name);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			return Application.LoadLevelAdditiveAsync(name);
		}

		public static string GetPersistentDataPath()
		{
			return Application.persistentDataPath;
		}

		public static NetworkReachability GetInternetReachability()
		{
			return Application.internetReachability;
		}

		public static int GetTargetFrameRate()
		{
			return Application.targetFrameRate;
		}

		public static void SetTargetFrameRate(int frame_rate)
		{
			Application.targetFrameRate = frame_rate;
		}

		public static void OpenURL(string url)
		{
			Application.OpenURL(url);
		}
	}
}

/*
 * Static pass-through wrapper over UnityEngine.Time. Each getter returns the matching Time
 * property, and each setter assigns it directly with no clamping or caching, so values always
 * reflect Unity's state at the moment of the call.
 */
using UnityEngine;

namespace aeUnityEngine
{
	public class aeTime
	{
		public static int GetCaptureFramerate()
		{
			return Time.captureFramerate;
		}

		/// <summary>
		/// A value above zero makes Unity advance game time by 1/frame per rendered frame, whatever
		/// the real time; zero restores normal timing.
		/// </summary>
		public static void SetCaptureFramerate(int frame)
		{
			Time.captureFramerate = frame;
		}
		
		public static float GetDeltaTime()
		{
			return Time.deltaTime;
		}

		public static float GetFixedDeltaTime()
		{
			return Time.fixedDeltaTime;
		}		
		
		public static void SetFixedDeltaTime(float time)
		{
			Time.fixedDeltaTime = time;
		}
		
		public static float GetFixedTime()
		{
			return Time.fixedTime;
		}

		public static int GetFrameCount()
		{
			return Time.frameCount;
		}

		public static float GetMaximumDeltaTime()
		{
			return Time.maximumDeltaTime;
		}
		
		public static void SetMaximumDeltaTime(float time)
		{
			Time.maximumDeltaTime = time;
		}
		
		/// <summary>
		/// This value counts real seconds and is not affected by timeScale.
		/// </summary>
		public static float GetRealtimeSinceStartup()
		{
			return Time.realtimeSinceStartup;
		}

		public static int GetRenderedFrameCount()
		{
			return Time.renderedFrameCount;
		}

		public static float GetSmoothDeltaTime()
		{
			return Time.smoothDeltaTime;
		}

		public static float GetTime()
		{
			return Time.time;
		}

		public static float GetTimeScale()
		{
			return Time.timeScale;
		}
		
		/// <summary>
		/// A scale of 0 freezes deltaTime-driven updates and 1 is normal speed;
		/// realtimeSinceStartup keeps running either way.
		/// </summary>
		public static void SetTimeScale(float scale)
		{
			Time.timeScale = scale;
		}

		public static float GetTimeSinceLevelLoad()
		{
			return Time.timeSinceLevelLoad;
		}
	}
}

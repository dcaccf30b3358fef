/*
 * Forwards to UnityEngine.Random. The int Range excludes max, while the float Range includes it.
 */
using UnityEngine;

namespace aeUnityEngine
{
	public class aeRandom
	{
		public static int Range(int min, int max)
		{
			return Random.Range(min, max);
		}

		public static float Range(float min, float max)
		{
			return Random.Range(min, max);
		}

		public static float GetValue()
		{
			return Random.value;
		}
	}
}

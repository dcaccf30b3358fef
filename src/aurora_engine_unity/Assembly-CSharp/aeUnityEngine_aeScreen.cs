/*
 * Returns Unity's screen width and height in pixels as floats.
 */
using UnityEngine;

namespace aeUnityEngine
{
	public class aeScreen
	{
		public static float GetWidth()
		{
			return Screen.width;
		}

		public static float GetHeight()
		{
			return Screen.height;
		}
	}
}

/*
 * Unity runs Start as a coroutine that records the instance, starts the application, then calls
 * UpdateApplication once per frame.
 */
using UnityEngine;
using System.Collections;

public class aeAppMain : aeApplicationMain
{
	static aeAppMain mInstance = null;

	public static aeAppMain GetInstance()
	{
		return mInstance;
	}

	IEnumerator Start()
	{
		mInstance = this;

		StartApplication();

		while( true )
		{
			UpdateApplication();
			yield return null;
		}
	}
}

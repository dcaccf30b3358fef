/*
 * Captures the full screen after the frame has rendered and saves it as a timestamped PNG in a
 * ScreenShot folder under persistent storage. The result is then reported through the callbacks
 * set beforehand: the path and texture on success, or a failure call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// スクリーンショットを撮って保存する
/// </summary>
public class AppScreenShootHelper
{
	private const string SCREEN_SHOT_DIRECTORY	= "ScreenShot";
	private const string SCREEN_SHOT_FILE_NAME	= "ScreenShot_{0:yyyyMMddHHmmss}.png";

	private Action<string, Texture2D>	m_on_created;
	private Action						m_on_failed;

	public void SetOnScreenShotCreated( Action<string, Texture2D> on_created )
	{
		m_on_created = on_created;
	}

	public void SetOnScreenShotFailed( Action on_failed )
	{
		m_on_failed = on_failed;
	}

	/// <summary>
	/// 撮影開始(フレームの描画後に撮影して保存する)
	/// </summary>
	public void CaptureScreenShotStart()
	{
		aeCoroutine.Execution( CaptureScreenShot() );
	}

	private IEnumerator CaptureScreenShot()
	{
		// 描画が終わるのを待つ
		yield return new WaitForEndOfFrame();

		string path = null;
		Texture2D texture = null;
		try
		{
			// Runs after WaitForEndOfFrame so that ReadPixels sees the finished frame.
			texture = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
			texture.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 );
			texture.Apply();

			string directory = Path.Combine( aeUnityEngine.aeApplication.GetPersistentDataPath(), SCREEN_SHOT_DIRECTORY );
			Directory.CreateDirectory( directory );
			// The file name uses local time to the second, so two captures within the same second
			// get the same name.
			path = Path.Combine( directory, string.Format( SCREEN_SHOT_FILE_NAME, DateTime.Now ) );
			File.WriteAllBytes( path, texture.EncodeToPNG() );
		}
		catch( Exception e )
		{
			aeDebug.Warning( "ScreenShot Failed : " + e.Message );
			// Any exception, including one during the file write, is reported as a failure.
			// Clearing the path is what marks it.
			path = null;
		}

		if( path == null )
		{
			if( m_on_failed != null )
			{
				m_on_failed();
			}
		}
		else if( m_on_created != null )
		{
			m_on_created( path, texture );
		}
	}
}

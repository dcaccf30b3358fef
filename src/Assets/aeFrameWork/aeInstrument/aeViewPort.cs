using UnityEngine;

public class aeViewPort : aeBase
{
	private static Rect m_rect = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
	
	private static aeViewPortScriptable.AspectData[] m_aspcects = null;
		
	private static int m_index = -1;
	private static Vector2 m_default_aspcect = new Vector2();
	private static float m_screen_height = 0.0f;
	private static float m_screen_width = 0.0f;

	private static void Initialize()
	{
		SetViewPortType();
		SetViewPort();
	}

	private static void SetViewPortType()
	{
		if ( m_index != -1 ) return;

		aeViewPortScriptable scriptable = Resources.Load<aeViewPortScriptable>( "aeFrameWork/aeViewPort/aeViewPort" );
		m_aspcects = null;
		if ( scriptable != null )
		{
			#if UNITY_IPHONE
			m_aspcects = scriptable.GetAspects( aeViewPortScriptable.PlatForm.eType.eIOs );
			#elif UNITY_ANDROID
			m_aspcects = scriptable.GetAspects( aeViewPortScriptable.PlatForm.eType.eAndroid );
			#else
			m_aspcects = scriptable.GetAspects( aeViewPortScriptable.PlatForm.eType.eIOs );
			#endif
		}

		if ( m_aspcects != null && m_aspcects.Length > 0 )
		{
			var height = aeUnityEngine.aeScreen.GetHeight();
			int index = 0;
			for ( int i = 0; i < m_aspcects.Length; i++ )
			{
				float tmp_height = Mathf.Abs( aeUnityEngine.aeScreen.GetHeight() - m_aspcects[ i ].ASPECT.y );
				if ( tmp_height < height )
				{
					height = tmp_height;
					index = i;
				}

				if ( m_aspcects[ i ].DEFAULT )
				{
					m_default_aspcect = m_aspcects[ i ].ASPECT;
				}
			}
			m_index = index;
		}
	}

	private static void SetViewPort()
	{
		if ( m_index == -1 ) return;
		
		m_screen_width = m_aspcects[ m_index ].ASPECT.x;
		m_screen_height = m_aspcects[ m_index ].ASPECT.y;

		float screenRatioByWidth = aeUnityEngine.aeScreen.GetWidth() * m_screen_height;
		float screenRatioByHeight = aeUnityEngine.aeScreen.GetHeight() * m_screen_width;
		if ( screenRatioByWidth <= 0.0f || screenRatioByHeight <= 0.0f ) return;

		Rect r = new Rect( 0.0f, 0.0f, 1.0f, 1.0f );
		if ( screenRatioByWidth < screenRatioByHeight ) 
		{
			float normalizedWidth = screenRatioByWidth / screenRatioByHeight;
			float barWidth = ( 1.0f - normalizedWidth ) / 2.0f;

			r.x = r.x;
			r.y = ( r.y * normalizedWidth ) + barWidth;
			r.width = r.width;
			r.height = r.height * normalizedWidth;
		}
		else
		{
			float normalizedHeight = screenRatioByHeight / screenRatioByWidth;
			float barHeight = ( 1.0f - normalizedHeight ) / 2.0f;

			r.x = ( r.x * normalizedHeight ) + barHeight;
			r.y = r.y;
			r.width = r.width * normalizedHeight;
			r.height = r.height;
		}
		
		m_rect = r;
	}
	
	public static float GetDefaultScreenWidth()
	{
		if ( m_index == -1 ) Initialize();

		return m_default_aspcect.x;
	}

	public static float GetDefaultScreenHeight()
	{
		if ( m_index == -1 ) Initialize();

		return m_default_aspcect.y;
	}
	
	public static float GetScreenWidth()
	{
		if ( m_index == -1 ) Initialize();

		return m_screen_width;
	}
	
	public static float GetScreenHeight()
	{
		if ( m_index == -1 ) Initialize();
		
		return m_screen_height;
	}
	
	public static Rect GetViewPortRect()
	{
		if ( m_index == -1 ) Initialize();

		return m_rect;
	}
}

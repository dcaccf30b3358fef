/*
 * Applies ALPTHA to every UIRect under this object, at most once per frame and only when the value
 * has changed, so animating the field fades the whole hierarchy. Widgets are kept separately and
 * get FILL_GEOMETRY set once, when they are collected.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof( AppEnableUISpriteOnStartComponent ) )]
public class AppTweenAlpha : aeMonoBehaviourBase
{
	[Range( 0f, 1f )]
	public	float	ALPTHA = 1f;
	public	bool	FILL_GEOMETRY = true;
	
	private	UIRect[]	m_rect_list;
	private	UIWidget[]	m_widget_list;
	
	/// <summary>
	/// -1 lies outside the 0 to 1 range, so the first frame that is checked always applies ALPTHA.
	/// </summary>
	private	float		m_original_alpha	= -1f;
	private	int			m_frame_count;
	
	void	Awake()
	{
		// The hierarchy is scanned only once; objects added later are not included.
		if( m_rect_list == null )
		{
			List<UIRect>		rect_list		= new List<UIRect>();
			List<UIWidget>		widget_list		= new List<UIWidget>();
			
			List<GameObject>	objects			= aeGameObject.GetAllObjects( gameObject );
			UIRect				component		= null;
			
			for( int i = 0; i < objects.Count; i++ )
			{
				component	= aeGameObject.GetComponent<UIRect>( objects[ i ] );
				
				if( component != null )
				{
					if( component is UIWidget )
					{
						UIWidget	widget_component	= (UIWidget)component;
						widget_component.fillGeometry	= this.FILL_GEOMETRY;

						widget_list.Add( widget_component );
					}
					else
					{
						rect_list.Add( component );
					}
				}
			}

			m_rect_list		= rect_list.ToArray();
			m_widget_list	= widget_list.ToArray();
		}
		
		// Records the current frame, so a LateUpdate in the same frame as Awake does nothing.
		m_frame_count	= aeUnityEngine.aeTime.GetFrameCount();
	}

	void	LateUpdate()
	{
		// 自分の描画を制御するスクリプトが呼ばれた後の変更は届かないので、実行のタイミングを描画の前にする
		if ( this.m_frame_count != aeUnityEngine.aeTime.GetFrameCount() )
		{
			this.m_frame_count	= aeUnityEngine.aeTime.GetFrameCount();
			
			// 前回の値と違ったら
			if ( ALPTHA != m_original_alpha )
			{
				// 変更前のアルファにセットして保存する
				this.m_original_alpha	= ALPTHA;
				
				for( int i = 0; i < m_rect_list.Length; i++ )
				{
					this.m_rect_list[ i ].alpha	= this.m_original_alpha;
				}
				
				for( int i = 0; i < this.m_widget_list.Length; i++ )
				{
					this.m_widget_list[ i ].alpha	= this.m_original_alpha;
				}
			}
		}
	}
}

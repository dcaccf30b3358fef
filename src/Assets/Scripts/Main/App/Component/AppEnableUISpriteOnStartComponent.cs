/*
 * Turns off every enabled UIRect under this object in Awake and turns back on exactly those in
 * Start, so they stay hidden between the two. Rects that were already disabled stay untouched. The
 * behaviour then disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スタート時にUIRectのenableをtrueにする
/// </summary>
public class AppEnableUISpriteOnStartComponent : aeMonoBehaviourBase
{
	protected	UIRect[]	m_hidden_list;

	protected	void	Awake()
	{
		base.enabled	= true;

		List<UIRect>		hidden_list	= new List<UIRect>();
		UIRect[]			rects		= base.GetComponentsInChildren<UIRect>();

		for( int i = 0; i < rects.Length; i++ )
		{
			if( rects[ i ].enabled == true )
			{
				rects[ i ].enabled = false;
				hidden_list.Add( rects[ i ] );
			}
		}

		m_hidden_list	= hidden_list.ToArray();
	}
	
	protected	void	Start()
	{
		for( int i = 0; i < m_hidden_list.Length; i++ )
		{
			m_hidden_list[ i ].enabled = true;
		}

		base.enabled	= false;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		m_hidden_list	= null;
	}
}

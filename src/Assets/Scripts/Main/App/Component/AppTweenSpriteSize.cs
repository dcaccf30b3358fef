/*
 * Each LateUpdate copies WIDTH and HEIGHT into the sprite's size, dropping any fraction, so
 * animating these floats resizes the sprite.
 */
using UnityEngine;

[RequireComponent( typeof( UISprite ) )]
public class AppTweenSpriteSize : aeMonoBehaviourBase
{
	public	float	HEIGHT;
	public	float	WIDTH;

	UISprite	m_sprite;
	
	protected	void	OnEnable()
	{
		m_sprite	= aeGameObject.GetComponent<UISprite>( gameObject );
	}
	
	protected	void	LateUpdate()
	{
		// 幅が違ったら設定
		if( m_sprite.width != WIDTH )
		{
			m_sprite.width	= (int)WIDTH;
		}
		
		// 高さが違ったら設定
		if( m_sprite.height != HEIGHT )
		{
			m_sprite.height	= (int)HEIGHT;
		}
	}
}

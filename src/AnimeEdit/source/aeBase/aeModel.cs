/*
 * Wraps a Unity GameObject as a model. CreateEntity copies a source object, gives the copy the
 * source's name and passes it to Create. Create can also be called directly to wrap an existing
 * object. It caches the object's transform, its Animator components and the objects that carry a
 * Renderer. Most of the getters and setters hand the cached object or transform to aeGameObject or
 * aeMaterial helpers, so Create must run before any of them. Release drops the cached references
 * before the base release runs.
 */
using UnityEngine;  //■ UnityEngine を使用する

// ■ モデル
public class aeModel : aeObjectTask
{
	// ========================================================
	// ● メンバ変数
	// ========================================================
	protected GameObject	m_game_object;		// 本体
	protected Transform		m_transform;		// トランスフォーム
	protected Animator[]	m_animators;		// 使用しているアニメータ
	protected GameObject[]	m_render_objects;	// 以下の レンダーを持つオブジェクトを探して格納

	// ========================================================
	// ● メンバ関数
	// ========================================================

	// ● エンティティ作成
	public virtual void CreateEntity( GameObject obj )
	{
		// ゲームオブジェクトをコピー
		m_game_object = aeGameObject.Copy<GameObject>( obj );
		// The copy is named after the source object before Create caches its parts.
		aeGameObject.SetName( m_game_object, obj.name );
		Create( m_game_object );
	}

	// ● 作成
	public virtual void	Create( GameObject obj )
	{
		// When Create is called directly, the given object is wrapped as it is, without being
		// copied.
		m_game_object = obj;
		m_transform = m_game_object.transform;

		// 使用しているアニメータを探す
		m_animators = aeGameObject.GetComponents<Animator>( m_game_object );

		// Both component lists are gathered once, here. Animators or renderers added to the object
		// later are not seen by GetAnimator or by the renderer list.
		m_render_objects = aeGameObject.GetObjectsWithComponent<Renderer>( m_game_object );
	}

	// ● アニメータを取得
	public Animator GetAnimator( string name )
	{
		// This is a linear search by the animator's object name, and the first match wins. With
		// duplicate names, the later animators cannot be reached through it. It returns null when
		// nothing matches, and it needs Create to have filled m_animators.
		for ( int i = 0; i < m_animators.Length; i++ )
		{
			if ( m_animators[i].name == name )
			{
				return m_animators[i];
			}
		}
		return null;
	}

	// ● 色設定
	public void SetColor( Color color, string serch_material_name )
	{
		aeMaterial.SetMaterialColor( aeMaterial.eType.Model, m_game_object, color, serch_material_name );
	}

	// ● アルファ設定
	public void SetAlpha( float alpha, string serch_material_name )
	{
		// The alpha is clamped to the range 0 to 1 before it is passed on. For example, 1.5
		// becomes 1.0 and -0.2 becomes 0.
		if ( alpha < 0 ) alpha = 0.0f;
		else if ( alpha > 1.0f ) alpha = 1.0f;
		aeMaterial.SetMaterialAlpha( aeMaterial.eType.Model, m_game_object, alpha, serch_material_name );
	}

	// ● オブジェクトの有効無効の切り替え
	public void SetActive( bool flag )
	{
		aeGameObject.SetActive( m_game_object, flag );
	}

	// ● ワールドポジションを取得
	public Vector3 GetWorldPosition()
	{
		return	aeGameObject.GetWorldPosition( m_transform );
	}

	// ● ワールドポジションを設定
	public void SetWorldPosition( Vector3 position )
	{
		aeGameObject.SetWorldPosition( m_transform, position );
	}

	// ● ローカルポジションを取得
	public Vector3 GetLocalPosition()
	{
		return aeGameObject.GetLocalPosition( m_transform );
	}

	// ● ローカルポジションを設定
	public void SetLocalPosition( Vector3 position )
	{
		aeGameObject.SetLocalPosition( m_transform, position );
	}

	// ● ワールドオイラー角度を取得
	public Vector3 GetWorldEulerAngles()
	{
		return	aeGameObject.GetWorldEulerAngles( m_transform );
	}
	
	// ● ワールドオイラー角度を設定
	public void SetWorldEulerAngles( Vector3 rotate )
	{
		aeGameObject.SetWorldEulerAngles( m_transform, rotate );
	}
	
	// ● ローカルオイラー角度を取得
	public Vector3 GetLocalEulerAngles()
	{
		// This getter reads the transform directly, while the matching setter goes through
		// aeGameObject.
		return	m_transform.localEulerAngles;
	}
	
	// ● ローカルオイラー角度を設定
	public void SetLocalEulerAngles( Vector3 rotate )
	{
		aeGameObject.SetLocalEulerAngles( m_transform, rotate );
	}

	// ● ローカルスケールを取得
	public Vector3 GetLocalScale()
	{
		return aeGameObject.GetLocalScale( m_transform );
	}
	
	// ● ローカルスケールを設定
	public void SetLocalScale( Vector3 scale )
	{
		aeGameObject.SetLocalScale( m_transform, scale );
	}

	// ● 解放
	public override void Release()
	{
		// After Release, the accessors that depend on the cached transform or animators can no
		// longer be used until Create runs again.
		m_animators = null;
		m_render_objects = null;
		m_transform = null;
		base.Release();
	}

}

/*
 * Extends the animation effect so that animated locator objects drive a material. After base
 * initialization it scans the objects returned by aeGameObject.GetAllObjects. It keeps the
 * material of the last renderer found, and it looks for locators named after the object with
 * "_MOD" removed plus "_AL" or "_UV", recording where each locator starts. Each frame, how far
 * each locator has moved from its start sets the material's "_Alpha" float and its "_MainTex"
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppMaterialEffectComponent : AppAnimationEffectComponent
{
	/// <summary>
	/// ToString of these values becomes the locator name suffix, so AL looks for "&lt;base&gt;_AL"
	/// and UV for "&lt;base&gt;_UV".
	/// </summary>
	public enum eLocatorType
	{
		AL, // アルファ値
		UV, // UV座標
	}

	private Material m_material;

	private Transform m_alpha_locator;
	/// <summary>
	/// Baseline taken at Initialize, so Update reacts to movement away from the start position, not
	/// to the absolute position.
	/// </summary>
	private Vector3 m_def_alpha_pos;

	private Transform m_uv_locator;
	private Vector3 m_def_uv_pos;

	/// <summary>
	/// 初期化します
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();

		// ロケーターを取得します
		GameObject[] childs = aeGameObject.GetAllObjects( GetGameObject() ).ToArray();
		for ( int i = 0; i < childs.Length; ++i )
		{
			// Every renderer that has a material overwrites m_material, so the last one in the
			// list is the one driven.
			if ( childs[i].renderer )
			{
				Material mat = childs[i].renderer.material;
				if ( mat )
					m_material = mat;
			}

			if ( childs[i].name == GetLocatorName( eLocatorType.AL ) )
			{
				m_alpha_locator = childs[i].transform;
				m_def_alpha_pos = m_alpha_locator.localPosition;
			}

			if ( childs[i].name == GetLocatorName( eLocatorType.UV ) )
			{
				m_uv_locator = childs[i].transform;
				m_def_uv_pos = m_uv_locator.localPosition;
			}
		}
	}

	void Update()
	{
		// Without a material nothing is driven, even if the locators were found.
		if ( !m_material ) return;

		// The alpha is the negated x displacement: a locator that starts at x=0 and moves to
		// x=-0.3 sets _Alpha to 0.3.
		if ( m_alpha_locator )
			m_material.SetFloat("_Alpha", -GetPosition(m_alpha_locator, m_def_alpha_pos).x);

		// The Vector3 displacement is converted to a Vector2, so only x and y move the texture
		// offset and z is dropped.
		if ( m_uv_locator )
			m_material.SetTextureOffset( "_MainTex", GetPosition( m_uv_locator, m_def_uv_pos ) );
	}

	private Vector3 GetPosition( Transform locator, Vector3 default_pos )
	{
		return locator.localPosition - default_pos;
	}

	/// <summary>
	/// ロケーターの名前を取得します
	/// </summary>
	/// <param name="type">取得したいロケーターのタイプ指定</param>
	/// <returns>取得したいロケーターの名前</returns>
	private string GetLocatorName( eLocatorType type )
	{
		// Example: "Fire_MOD(Clone)" becomes "Fire_MOD", then "Fire", then "Fire_AL" or "Fire_UV".
		// Only the first "_MOD" is removed, and the name must contain it, because an index of -1
		// makes Remove throw.
		string name = GetObjectName();

		// モデルを削除します
		name = name.Remove( name.IndexOf( "_MOD" ), "_MOD".Length );

		name = name + "_" + type.ToString();

		return name;
	}
}

/*
 * Sets or reads colour, alpha and material slots across the Renderers that
 * aeGameObject.GetComponents returns for a GameObject, optionally limited to materials whose name
 * contains a given substring. Each method walks the renderers and their material slots and skips
 * any that fail the name test. An empty filter matches every material, and a null filter or null
 * object ends the call at once. For colour work the method looks up candidate shader property
 * names in a read-only per-type table and uses only the first one the material supports.
 */
using System.Collections.Generic;

public class aeMaterial
{
	public enum eType
	{
		Effect,
		Model,
	};
	/// <summary>
	/// Shader colour property names for each type, in priority order. For Model, a material that
	/// has both properties gets "_Color" and never "_MainColor". An eType value missing here makes
	/// the lookup throw KeyNotFoundException.
	/// </summary>
	static private readonly Dictionary< eType, string[] > m_color_property_names = new Dictionary< eType, string[] > {
		{ eType.Effect,	new string[]{
				"_Color"
			}
		},
		{ eType.Model,	new string[]{
				"_Color",
				"_MainColor"
			}
		},
	};

	/// <summary>
	/// A matching material that has none of the listed properties is left as it was, with no error.
	/// </summary>
	static public void SetMaterialColor( eType type, UnityEngine.GameObject obj, UnityEngine.Color color, string serch_material_name )
	{
		if( obj == null || serch_material_name == null )	return;
		var materials = aeGameObject.GetComponents<UnityEngine.Renderer>( obj );
		if( materials == null )	return;

		for( int m1 = 0; m1 < materials.Length; ++ m1 ) {
			if( materials[ m1 ].materials == null )	continue;

			for( int m2 = 0; m2 < materials[ m1 ].materials.Length; ++ m2 ) {
				// 指定されたマテリアル名の判定
				if( !( ( serch_material_name == string.Empty ) || ( materials[ m1 ].materials[ m2 ].name.IndexOf( serch_material_name ) != -1 ) ) ) continue;

				// The break after the first supported property means each material gets at most
				// one colour property written.
				for( int p = 0; p < m_color_property_names[ type ].Length; ++ p ) {
					if( materials[ m1 ].materials[ m2 ].HasProperty( m_color_property_names[ type ][ p ] ) == false )	continue;

					materials[ m1 ].materials[ m2 ].SetColor( m_color_property_names[ type ][ p ], color );
					break;
				}
			}
		}
	}
	/// <summary>
	/// RGB is kept and only alpha is replaced. For example, a colour of (1, 0.5, 0, 1) with alpha
	/// 0.3 becomes (1, 0.5, 0, 0.3).
	/// </summary>
	static public void SetMaterialAlpha( eType type, UnityEngine.GameObject obj, float alpha, string serch_material_name )
	{
		if( obj == null || serch_material_name == null )	return;
		var materials = aeGameObject.GetComponents<UnityEngine.Renderer>( obj );
		if( materials == null )	return;

		for( int m1 = 0; m1 < materials.Length; ++ m1 ) {
			if( materials[ m1 ].materials == null )	continue;

			for( int m2 = 0; m2 < materials[ m1 ].materials.Length; ++ m2 ) {
				// 指定されたマテリアル名の判定
				if( !( ( serch_material_name == string.Empty ) || ( materials[ m1 ].materials[ m2 ].name.IndexOf( serch_material_name ) != -1 ) ) ) continue;

				for( int p = 0; p < m_color_property_names[ type ].Length; ++ p ) {
					if( materials[ m1 ].materials[ m2 ].HasProperty( m_color_property_names[ type ][ p ] ) == false )	continue;

					UnityEngine.Color color = materials[ m1 ].materials[ m2 ].GetColor( m_color_property_names[ type ][ p ] );
					color.a = alpha;
					materials[ m1 ].materials[ m2 ].SetColor( m_color_property_names[ type ][ p ], color );
					break;
				}
			}
		}
	}
	/// <summary>
	/// Returns the alpha of the first matching material that has a listed property, in renderer
	/// order and then slot order. It returns 0 when nothing matches, and a caller cannot tell that
	/// apart from a real alpha of 0.
	/// </summary>
	static public float GetMaterialAlpha( eType type, UnityEngine.GameObject obj, string serch_material_name )
	{
		if( obj == null || serch_material_name == null )	return( 0f );
		var materials = aeGameObject.GetComponents<UnityEngine.Renderer>( obj );
		if( materials == null )	return( 0f );

		for( int m1 = 0; m1 < materials.Length; ++ m1 ) {
			if( materials[ m1 ].materials == null )	continue;

			for( int m2 = 0; m2 < materials[ m1 ].materials.Length; ++ m2 ) {
				// 指定されたマテリアル名の判定
				if( !( ( serch_material_name == string.Empty ) || ( materials[ m1 ].materials[ m2 ].name.IndexOf( serch_material_name ) != -1 ) ) ) continue;

				for( int p = 0; p < m_color_property_names[ type ].Length; ++ p ) {
					if( materials[ m1 ].materials[ m2 ].HasProperty( m_color_property_names[ type ][ p ] ) == false )	continue;

					return( materials[ m1 ].materials[ m2 ].GetColor( m_color_property_names[ type ][ p ] ).a );
				}
			}
		}
		return( 0f );
	}


	/// <summary>
	/// Only each renderer's primary material is tested against the filter and replaced. Any other
	/// material slots stay untouched.
	/// </summary>
	static public void SetMaterial( UnityEngine.GameObject obj, UnityEngine.Material material, string serch_material_name )
	{
		if( obj == null || material == null || serch_material_name == null )	return;
		var materials = aeGameObject.GetComponents<UnityEngine.Renderer>( obj );
		if( materials == null )	return;

		for( int m = 0; m < materials.Length; ++ m ) {
			// 指定されたマテリアル名の判定
			if( !( ( serch_material_name == string.Empty ) || ( materials[ m ].material.name.IndexOf( serch_material_name ) != -1 ) ) ) continue;

			materials[ m ].material = material;
		}
	}
	/// <summary>
	/// Every matching slot on every renderer is replaced with the same material. When texture is
	/// null, each slot keeps the main texture its old material had.
	/// </summary>
	static public void SetMaterialAndTexture( UnityEngine.GameObject obj, UnityEngine.Material material, UnityEngine.Texture texture, string serch_material_name )
	{
		if( obj == null || material == null || serch_material_name == null )	return;
		var materials = aeGameObject.GetComponents<UnityEngine.Renderer>( obj );
		if( materials == null )	return;

		for( int m1 = 0; m1 < materials.Length; ++ m1 ) {
			for( int m2 = 0; m2 < materials[ m1 ].materials.Length; ++ m2 ) {
				// 指定されたマテリアル名の判定
				if( !( ( serch_material_name == string.Empty ) || ( materials[ m1 ].materials[ m2 ].name.IndexOf( serch_material_name ) != -1 ) ) ) continue;

				// テクスチャーの指定がなければ既存のを使用
				UnityEngine.Texture tex = texture;
				// The old texture is read before the slot is swapped, because afterwards
				// mainTexture would come from the new material.
				if( tex == null ) {
					tex = materials[ m1 ].materials[ m2 ].mainTexture;
				}

				// Renderer.materials hands back an array, so the changed element takes effect only
				// when the array is assigned back to the renderer.
				UnityEngine.Material[] mats = materials[ m1 ].materials;
				mats[ m2 ] = material;
				materials[ m1 ].materials = mats;
				materials[ m1 ].materials[ m2 ].mainTexture = tex;
			}
		}
	}
}

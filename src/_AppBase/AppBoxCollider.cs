/*---------------------------------------------------
///////////////////////////////////////////
名称　：ボックスコライダー
処理概要：オブジェクトとの当たり判定確認
----------------------------------------------------*/
public class AppBoxCollider : UnityEngine.MonoBehaviour
{
////変数定義
	public UnityEngine.Vector3	m_point	=UnityEngine.Vector3.zero;
	/// <summary>
	/// m_point offsets the box center from the transform position along world axes; m_size is the
	/// full edge length, because Bounds takes a size, not half-extents.
	/// </summary>
	public UnityEngine.Vector3	m_size	=UnityEngine.Vector3.one;
    
////関数定義
//設定
    public UnityEngine.Vector3 GetPosition(){
		return this.transform.position + m_point;
	}
	public UnityEngine.Vector3 GetRadius(){
		return m_size;
	}
	/// <summary>
	/// Both boxes are axis-aligned, so the transform's rotation and scale are ignored, and boxes
	/// that only touch still count as a hit.
	/// </summary>
	public bool IsHit( UnityEngine.Vector3 pos, UnityEngine.Vector3 size ){
		
		var bound0 = new UnityEngine.Bounds( GetPosition(), GetRadius() );
		var bound1 = new UnityEngine.Bounds( pos, size );
		return bound0.Intersects( bound1 );
	}
	/// <summary>
	/// A float becomes a cube, so 2 tests against a box of size (2,2,2).
	/// </summary>
	public bool IsHit( UnityEngine.Vector3 pos, float size ){
		return IsHit( pos, UnityEngine.Vector3.one * size );
	}
}

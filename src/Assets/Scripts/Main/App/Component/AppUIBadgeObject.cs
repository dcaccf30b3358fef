/*
 * Creates notification badges. Create finds the BadgePostion child and places a copy of the badge
 * prefab under it; the prefab is loaded once and cached in a static field. The copy shows the
 * count and widens its base sprite to fit the number of digits.
 */
using UnityEngine;

/// <summary>
/// 通知数を扱うUIのオブジェクト
/// </summary>
public class AppUIBadgeObject : aeBase
{
	/// <summary>
	/// The names are used as item-table keys, "Num" and "BaseSize", not as indices.
	/// </summary>
	private	enum	eBadgeObjectID
	{
		Num					,
		BaseSize			,
	}

	private		const string	PREFAB_PATH			= "2D/UI/Prefab/UIP_Badge";			// プレハブのパス
	private		const string	BADGE_POSITION_NAME	= "BadgePostion";					// 配置場所を記した座標オブジェクトの名前
	private		const int		NUMBER_SIZE			= 18;								// 数字一文字のサイズ
	private		const int		BASE_SIZE			= 42;								// ベース部分のサイズ

	private		static	GameObject	m_prefab;											// プレハブオブジェクトを格納する

	/// <summary>
	/// バッジの生成
	/// </summary>
	/// <param name="game_object">配置場所を記した座標オブジェクトが存在する親</param>
	/// <param name="num">通知数</param>
	public	static	void	Create( GameObject game_object, int num )
	{
		GameObject	object_to_insert	= aeGameObject.GetObjectChild( game_object, BADGE_POSITION_NAME );

		if( object_to_insert != null )
		{
			CreateBadge( object_to_insert, num );
		}
	}

	/// <summary>
	/// バッジの生成
	/// </summary>
	/// <param name="parent_object">生成するゲームオブジェクトを格納するためのゲームオブジェクト</param>
	/// <param name="num">通知数</param>
	private	static	void	CreateBadge( GameObject parent_object, int num )
	{
		// 0は非表示
		if( num == 0 )
		{
			// A count of zero creates no badge.
			return;
		}

		if( m_prefab == null )
		{	
			m_prefab	= aeResource.Load<GameObject>( PREFAB_PATH );
		}

		GameObject	obj	= aeGameObject.Copy<GameObject>( m_prefab );
		aeGameObject.AddChild( parent_object, obj );

		// Set after parenting, so the badge sits exactly on the marker at unit scale.
		obj.transform.localScale	= Vector3.one;
		obj.transform.localPosition	= Vector3.zero;

		AppItemTableComponent	items	= aeGameObject.GetComponent<AppItemTableComponent>( obj );

		AppNumberComponent	number	= aeGameObject.GetComponent<AppNumberComponent>
			(
				items.GetObjectFromKey( eBadgeObjectID.Num.ToString() )
			);

		// 数字を設定する
		number.SetNumber( num );

		// 何桁あるか
		int					digit_num	= (int)Mathf.Log10( (float)num ) + 1;

		// ベースの大きさを変える
		UISprite			base_sp		= aeGameObject.GetComponent<UISprite>
			(
				items.GetObjectFromKey( eBadgeObjectID.BaseSize.ToString() )
			);
		// For example, 3 digits give (3 - 1) * 18 + 42 = 78, and 1 digit keeps the base at 42.
		base_sp.width					= ( digit_num - 1 ) * NUMBER_SIZE + BASE_SIZE;
	}
}

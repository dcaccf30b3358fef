/*
 * Works out which body region of a character a contact point hit. GetHitPlace converts the
 * world-space point into the body transform's local space and keeps the last entry of
 * render_objects whose tag equals the given tag. It parses that tag into eHitType. Face and Head
 * map directly, and the limbs split left or right by the sign of local x. The four clothing types
 * go to helpers that compare the point with the centre of the tagged object's renderer bounds. The
 * static m_old_hit remembers the previous result across every call until Clear resets it.
 */
using UnityEngine;

public class AppCharacterHitPlace
{
	/// <summary>
	/// Member names must match the collider tags exactly, because GetHitPlace turns the tag into
	/// this enum with Enum.Parse, which throws for a name that is not listed here.
	/// </summary>
	public enum eHitType
	{
		Face,
		Head,
		Arm,
		Thigh,
		Foot,
		Top,
		Bottom,
		TopAndBottom,
		BottomAndFoot,
	}

	/// <summary>
	/// Static, so one remembered hit is shared by every caller and every character, not kept per
	/// model.
	/// </summary>
	private static AppCharacterModel.eHitPlace m_old_hit = AppCharacterModel.eHitPlace.None;
	
	/// <summary>
	/// After this, the next GetHitPlace result is compared with None only, so a region hit just
	/// before the reset is not turned into a Multi result.
	/// </summary>
	public static void Clear()
	{
		m_old_hit = AppCharacterModel.eHitPlace.None;
	}

	public static AppCharacterModel.eHitPlace GetHitPlace( GameObject[] render_objects, Transform body, string tag, Vector3 pos )
	{
		// 接触位置をモデルのローカル座標系に変換
		Vector3 local_pos = body.InverseTransformPoint( pos );

		// 一致するオブジェクトを探す
		GameObject render_object = null;

		// If several objects carry the tag, the last one wins. If none does, render_object stays
		// null, so the Top, Bottom, TopAndBottom and BottomAndFoot tags need a matching entry
		// whose Renderer the helpers can read.
		for( int i=0; i<render_objects.Length; ++i )
		{
			if( render_objects[i].tag == tag )
			{
				render_object = render_objects[i];
			}
		}

		// 部位取得
		eHitType hit_type = (eHitType)System.Enum.Parse( typeof(eHitType), tag );

		// あたったポイントを特定
		AppCharacterModel.eHitPlace hit_place = AppCharacterModel.eHitPlace.None;
		
		// Limb sides use a strict comparison around the body origin. For example, local x of 0.2
		// gives RightArm, while 0 or -0.1 gives LeftArm.
		switch( hit_type )
		{
			case eHitType.Face : hit_place = AppCharacterModel.eHitPlace.Face;		break;
			case eHitType.Head : hit_place = AppCharacterModel.eHitPlace.Head;		break;
			case eHitType.Arm  : hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightArm : AppCharacterModel.eHitPlace.LeftArm;		break;
			case eHitType.Thigh: hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightThigh : AppCharacterModel.eHitPlace.LeftThigh;		break;
			case eHitType.Foot : hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightFoot : AppCharacterModel.eHitPlace.LeftFoot;		break;
			case eHitType.Top	: hit_place = GetTopPlace( render_object, body, local_pos );		break;
			case eHitType.Bottom: hit_place = GetBottomPlace( render_object, body, local_pos );		break;
			case eHitType.TopAndBottom: hit_place = GetTopAndBottomPlace( render_object, body, local_pos );		break;
			case eHitType.BottomAndFoot: hit_place = GetBottomAndFootPlace( render_object, body, local_pos );	break;
		}

		// 特定できないか直前の場所と一致したら胴体扱い
		if( hit_place == AppCharacterModel.eHitPlace.None || hit_place == m_old_hit )
		{
			// Worked example: three hits in a row that each resolve to Stomach. The second equals
			// m_old_hit and becomes RightMulti or LeftMulti by the sign of x. The third then
			// differs from the stored Multi value and returns Stomach again.
			hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightMulti : AppCharacterModel.eHitPlace.LeftMulti;
		}
		// The stored value is the final result, including a Multi substitution, so the next
		// comparison is against what was actually returned.
		m_old_hit = hit_place;
		
		return hit_place;
	}


	/// <summary>
	/// The renderer's world bounds centre is brought into body space so that front/back (z),
	/// up/down (y) and side (x) can be tested against it. Front and upper gives a chest side, split
	/// at the centre's x rather than 0. Front and lower gives Stomach. Anything not in front gives
	/// a back side, and height is not checked there.
	/// </summary>
	private static AppCharacterModel.eHitPlace GetTopPlace( GameObject render_object, Transform body, Vector3 local_pos )
	{
		Vector3 local_body_center = body.InverseTransformPoint( render_object.GetComponent<Renderer>().bounds.center );
		AppCharacterModel.eHitPlace hit_place = AppCharacterModel.eHitPlace.None;

		if( local_pos.z > local_body_center.z )
		{
			if( local_pos.y > local_body_center.y )
			{
				hit_place = local_pos.x > local_body_center.x ? AppCharacterModel.eHitPlace.RightChest : AppCharacterModel.eHitPlace.LeftChest;
			}
			else
			{
				hit_place = AppCharacterModel.eHitPlace.Stomach;
			}
		}
		else
		{
			hit_place = local_pos.x > local_body_center.x ? AppCharacterModel.eHitPlace.RightBack : AppCharacterModel.eHitPlace.LeftBack;
		}

		return hit_place;
	}
	
	
	/// <summary>
	/// Height is ignored here. In front of the bounds centre gives a thigh, with the side taken
	/// from the body origin (x &gt; 0), not from the bounds centre. At or behind the centre gives
	/// Butt.
	/// </summary>
	private static AppCharacterModel.eHitPlace GetBottomPlace( GameObject render_object, Transform body, Vector3 local_pos )
	{
		Vector3 local_body_center = body.InverseTransformPoint( render_object.GetComponent<Renderer>().bounds.center );
		AppCharacterModel.eHitPlace hit_place = AppCharacterModel.eHitPlace.None;

		if( local_pos.z > local_body_center.z )
		{
			hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightThigh : AppCharacterModel.eHitPlace.LeftThigh;
		}
		else
		{
			hit_place = AppCharacterModel.eHitPlace.Butt;
		}

		return hit_place;
	}
	
	
	private static AppCharacterModel.eHitPlace GetTopAndBottomPlace( GameObject render_object, Transform body, Vector3 local_pos )
	{
		Bounds bounds = render_object.GetComponent<Renderer>().bounds;
		Vector3 local_body_center = body.InverseTransformPoint( bounds.center );
		AppCharacterModel.eHitPlace hit_place = AppCharacterModel.eHitPlace.None;

		if( local_pos.z > local_body_center.z )
		{
			// The front is split into thirds of the bounds height, measured down from the top
			// edge. With centre y 1.0 and size.y 0.6, top is 1.3 and part is 0.2. So y above 1.1
			// is chest, above 0.9 is stomach, and lower is thigh.
			float top = local_body_center.y + bounds.size.y * 0.5f;
			float part = ( bounds.size.y ) / 3;

			if( local_pos.y > ( top - part  ) )
			{
				hit_place = local_pos.x > local_body_center.x ? AppCharacterModel.eHitPlace.RightChest : AppCharacterModel.eHitPlace.LeftChest;
			}
			else if( local_pos.y > ( top - part * 2  ) )
			{
				hit_place = AppCharacterModel.eHitPlace.Stomach;
			}
			else
			{
				hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightThigh : AppCharacterModel.eHitPlace.LeftThigh;
			}
			
		}
		else
		{
			// The back side uses only the centre height: above it is a back side split at the
			// centre's x, and at or below it is Butt.
			if( local_pos.y > local_body_center.y )
			{
				hit_place = local_pos.x > local_body_center.x ? AppCharacterModel.eHitPlace.RightBack : AppCharacterModel.eHitPlace.LeftBack;
			}
			else
			{
				hit_place = AppCharacterModel.eHitPlace.Butt;
			}
		}

		return hit_place;
	}


	/// <summary>
	/// Unlike the other helpers, the height thirds come first and front/back matters only in the
	/// top third. With centre y 0.5 and size.y 0.9, top is 0.95 and part is 0.3. A point at y 0.7
	/// is in the top third (thigh in front, Butt behind), y 0.4 gives a thigh, and y 0.2 gives a
	/// foot.
	/// </summary>
	private static AppCharacterModel.eHitPlace GetBottomAndFootPlace( GameObject render_object, Transform body, Vector3 local_pos )
	{
		Bounds bounds = render_object.GetComponent<Renderer>().bounds;
		Vector3 local_body_center = body.InverseTransformPoint( bounds.center );
		AppCharacterModel.eHitPlace hit_place = AppCharacterModel.eHitPlace.None;

		float top = local_body_center.y + bounds.size.y * 0.5f;
		float part = ( bounds.size.y ) / 3;
		if( local_pos.y > ( top - part  ) )
		{
			if( local_pos.z > local_body_center.z )
			{
				hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightThigh : AppCharacterModel.eHitPlace.LeftThigh;
			}
			else
			{
				hit_place = AppCharacterModel.eHitPlace.Butt;
			}
		}
		else if( local_pos.y > ( top - part * 2  ) )
		{
			hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightThigh : AppCharacterModel.eHitPlace.LeftThigh;
		}
		else
		{
			hit_place = local_pos.x > 0.0f ? AppCharacterModel.eHitPlace.RightFoot : AppCharacterModel.eHitPlace.LeftFoot;
		}
		
		return hit_place;
	}
}

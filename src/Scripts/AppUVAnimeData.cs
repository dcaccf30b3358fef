/*
 * Turns a GameObject's local displacement from a rest position into a UV offset, texture choice or
 * alpha on TARGET_OBJECT's material.
 */
using UnityEngine;

public class AppUVAnimeData : MonoBehaviour
{

	public GameObject TARGET_OBJECT;
	public Vector2	OFFSET_CELL = new Vector2( 2, 4 );
	
	Transform		m_transform;
	Vector3			m_def_pos;

	void Awake()
	{
		m_transform							= transform;
		// The rest position is captured at Awake; SetDefPos can capture it again later.
		m_def_pos							= m_transform.localPosition;
	}

	public void SetDefPos()
	{
		m_def_pos							= m_transform.localPosition;
	}

	public void ResetPosition()
	{
		m_transform.localPosition			= m_def_pos;
	}

	public Vector3 GetPosition()
	{
		Vector3 pos							= m_transform.localPosition - m_def_pos;
		if( OFFSET_CELL.x == 1 && OFFSET_CELL.y == 1 )
		{
			return pos;
		}
		// Snaps x and y to steps of 1/OFFSET_CELL. With cells (2, 4) and offset (0.3, 0.3), x
		// rounds 0.6 to 1 giving 0.5, and y rounds 1.2 to 1 giving 0.25; z is not snapped.
		Vector2 calc_pos					= new Vector2( Mathf.Round(pos.x * OFFSET_CELL.x), Mathf.Round(pos.y * OFFSET_CELL.y) );

		pos.x								= calc_pos.x / OFFSET_CELL.x;
		pos.y								= calc_pos.y / OFFSET_CELL.y;
		
		return new Vector3( calc_pos.x / OFFSET_CELL.x, calc_pos.y / OFFSET_CELL.y, pos.z );
	}

	public void SetPosition( Vector3 pos )
	{
		m_transform.localPosition			= pos + m_def_pos;
	}


	public void SetUVOffset( string parameter )
	{
		if( name.Equals("ctrl_eyeBlink_L") ) aeDebug.Log( GetPosition().y );
		Material mat						= TARGET_OBJECT.renderer.material;
		mat.SetTextureOffset( parameter, GetPosition() );
	}
	
	public void SetUVOffset( string parameter, Texture2D[] textures  )
	{
		Material mat						= TARGET_OBJECT.renderer.material;
		mat.SetTextureOffset( parameter, GetPosition() );
		// The rounded z picks the texture: a value below 0 uses index 0, and an index past the
		// array's end keeps the current texture.
		int index							= Mathf.RoundToInt( GetPosition().z );		
		if( index < 0 )
		{
			index							= 0;
		}

		if( index < textures.Length )
		{
			mat.SetTexture( parameter, textures[index] );
		}
	}
	
	public void SetUVOffset( string parameter, Vector3 offset, Texture2D[] textures  )
	{
		Material mat						= TARGET_OBJECT.renderer.material;
		mat.SetTextureOffset( parameter, offset );
		int index							= Mathf.RoundToInt( offset.z );		
		if( index < 0 )
		{
			index							= 0;
		}
		if( index < textures.Length )
		{
			mat.SetTexture( parameter, textures[index] );
		}
	}


	public void SetAlphaX()
	{
		// Alpha is the absolute displacement, so moving either way along the axis raises it.
		TARGET_OBJECT.renderer.material.SetFloat( "_Alpha", Mathf.Abs(GetPosition().x) );
	}

	public void SetAlphaY()
	{
		TARGET_OBJECT.renderer.material.SetFloat( "_Alpha", Mathf.Abs(GetPosition().y) );
	}


	public void SetAlphaZ()
	{
		TARGET_OBJECT.renderer.material.SetFloat( "_Alpha", Mathf.Abs(GetPosition().z) );
	}

}

/*
 * Traces a moving transform as a line. Begin builds a registered LineRenderer object, and Update
 * appends the target's current position as a new vertex each frame while the target exists.
 */
using UnityEngine;

public class AppDrawPath : MonoBehaviour
{
	public	Transform		m_Target;
	public	LineRenderer	m_Renderer;
	public	int				m_PointNum;
	
	
	/// <summary>
	/// パスの描画開始
	/// </summary>
	public static GameObject Begin( Transform _Target, Color _color )
	{
		GameObject	ret = new GameObject();
		AppDrawPath	path_c = ret.AddComponent< AppDrawPath >();
		AppDrawPathManager.Add( path_c );
		
		path_c.m_Target = _Target;
		// The count is taken after registering, so the first path is named Path1.
		ret.name = "Path" + AppDrawPathManager.PathList.Count;
		path_c.m_Renderer = ret.AddComponent< LineRenderer >();
		path_c.m_Renderer.material.color = _color;
		path_c.m_Renderer.SetWidth( 0.1f, 0.1f );
		// m_PointNum is the index of the last vertex, so the line starts with two vertices, both
		// at the target.
		path_c.m_PointNum = 1;	// MUST BE PLUS
		path_c.m_Renderer.SetPosition( 0, _Target.transform.position );
		path_c.m_Renderer.SetPosition( 1, _Target.transform.position );
		path_c.m_Renderer.SetVertexCount( path_c.m_PointNum + 1 );
		// ZTEST設定
		path_c.m_Renderer.material.shader = Shader.Find("GUI/Text Shader");
		path_c.m_Renderer.material.renderQueue += 30;
		
		return ret;
	}
	
	protected void Update()
	{
		if( m_Target != null )
		{
			m_PointNum++;
			
			m_Renderer.SetVertexCount( m_PointNum + 1 );
			m_Renderer.SetPosition( m_PointNum, m_Target.transform.position );
		}
	}
}

/*
 * Lazily creates one root object named Paths that parents every AppDrawPath and keeps them in
 * PathList. DeleteALL destroys the root and all paths under it; once Unity's null check reports it
 * gone, the next access builds a new root.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppDrawPathManager : MonoBehaviour
{
	public static GameObject	Instance
	{
		get{
			if( m_Instance == null )
			{
				m_Instance = new GameObject();
				m_Instance.name = "Paths";
				m_Instance.AddComponent< AppDrawPathManager >();
			}
			return m_Instance;
		}
	}
	protected static GameObject	m_Instance;
	
	
	public static List< AppDrawPath >	PathList
	{
		get{
			if( Instance.GetComponent< AppDrawPathManager >().m_PathList == null )
			{
				Instance.GetComponent< AppDrawPathManager >().m_PathList = new List< AppDrawPath >();
			}
			return Instance.GetComponent< AppDrawPathManager >().m_PathList;
		}
	}
	public List< AppDrawPath >	m_PathList;
	
	public static void	Add( AppDrawPath _path )
	{
		PathList.Add( _path );
		_path.gameObject.transform.parent = Instance.gameObject.transform;
	}
	
	public static void	DeleteALL()
	{
		Destroy( Instance.gameObject );
	}
}

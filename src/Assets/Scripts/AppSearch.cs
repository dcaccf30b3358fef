/*
 * Extension and static helpers that search a Transform hierarchy depth-first, checking a node
 * before its children and visiting children in index order. ByName and EndOfName stop at the first
 * match. EndOfNamesList collects every node whose name ends in a suffix by having
 * SerchSubNamesInTrasnfrom fill one shared list. FindComponentList does the same for a component
 * type given by name, but AddComponentList inspects only descendants and never the starting node.
 */
using UnityEngine;
using System.Collections.Generic;
public static class AppSearch
{
	/// <summary>
	/// The node itself is checked before its children, so a matching root is returned at once; null
	/// means nothing in the subtree matched.
	/// </summary>
	public static Transform ByName(this Transform _target, string _name)
	{		
		//名前が一致するかどうか
		if(_target.name == _name)
		{
			return _target;
		}
		
		//再帰
		for(int i=0;i<_target.childCount;++i)
		{
			Transform ans = ByName( _target.GetChild(i), _name );
			if(ans != null)
			{
				return ans;
			}
		}
		//なかった
		return null;
	}
	
	public static List<Transform> EndOfNamesList(this Transform _target, string _tailname)
	{
		List<Transform> list = new List<Transform>();
		SerchSubNamesInTrasnfrom(list,_target,_tailname);
		return list;
	}
	public static void SerchSubNamesInTrasnfrom(List<Transform> _list ,Transform _target, string _tailname)
	{
		// A name must be strictly longer than the suffix: with suffix "_R", "Arm_R" matches but
		// "_R" alone does not.
		if(_target.name.Length > _tailname.Length)
		{
			string checkName = _target.name.Substring(_target.name.Length-_tailname.Length,_tailname.Length);
			if (_tailname == checkName)
				_list.Add( _target );
		}
		for (int i = 0; i < _target.childCount; ++i)
		{
			SerchSubNamesInTrasnfrom(_list, _target.GetChild(i), _tailname);
		}
	}
	public static Transform EndOfName(Transform _target, string _tailname)
	{
		if(_target.name.Length > _tailname.Length)
		{
			string checkName = _target.name.Substring(_target.name.Length-_tailname.Length,_tailname.Length);
			if (_tailname == checkName)
				return _target;
		}
		for (int i = 0; i < _target.childCount; ++i)
		{
			Transform ans = EndOfName(_target.GetChild(i), _tailname);
			if (ans != null)
			{
				return ans;
			}
		}
		return null;
	}
	
	/// <summary>
	/// コンポーネント検索
	/// </summary>
	public static List<Transform> FindComponentList( Transform _Target, string _ComponentName )
	{
		List<Transform> list = new List<Transform>();
		AddComponentList( _Target, list, _ComponentName );
		return list;
	}

	/// <summary>
	/// コンポーネント検索
	/// </summary>
	public static void AddComponentList( Transform _Target, List<Transform> _List, string _ComponentName )
	{
		for( int i = 0; i < _Target.childCount; i++ )
		{
			Transform child = _Target.GetChild( i );
			// The child is added only when it has a component whose type has this name.
			if( child.GetComponent( _ComponentName ) )
			{
				_List.Add( child );
			}
			
			if( 0 < child.childCount )
			{
				AddComponentList( child, _List, _ComponentName );
			}
		}
	}

}

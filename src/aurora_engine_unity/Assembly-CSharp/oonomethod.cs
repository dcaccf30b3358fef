/*
 * Debug logging helpers that write each element of an array or dictionary as its own aeDebug.Log
 * call, plus a routine that logs a GameObject's transform path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Object=UnityEngine.Object;

public class oonomethod
{
	public static void DebugLogStrings(string[] strs)
	{
		for ( int i = 0; i < strs.Length; ++i )
		{
			aeDebug.Log(strs[i]);
		}
	}

	public static void DebugLogStrings(Object[] strs)
	{
		for ( int i = 0; i < strs.Length; ++i )
		{
			aeDebug.Log(strs[i].name);
		}
	}

	public static void DebugLogStrings(long[] strs)
	{
		for ( int i = 0; i < strs.Length; ++i )
		{
			aeDebug.Log(strs[i]);
		}
	}

	public static void DebugLogStrings(int[] m_die_index_list)
	{
		for ( int i = 0; i < m_die_index_list.Length; ++i )
		{
			aeDebug.Log(m_die_index_list[i]);
		}
	}

	public static void DebugLogStrings(Dictionary<string,object> fields)
	{
		foreach(string key in fields.Keys)
		{
			// Passes the key, a separator and the value as three arguments, converting each value
			// with ToString.
			aeDebug.Log(key.ToString(), "  :   ", fields[key].ToString());
		}
	}

	public static void PrintHierarchy(GameObject back_button)
	{
		string str = string.Empty;
		
		Transform objTrans = back_button.transform;
		
		// Walks from the object up to the root, prepending each name, so Child under Root logs as
		// Root\Child\ with a trailing backslash.
		do
		{
			str = objTrans.name + "\\" + str;
			objTrans = objTrans.parent;
			
		}while(objTrans != null);
		
		aeDebug.Log(str);
	}
}

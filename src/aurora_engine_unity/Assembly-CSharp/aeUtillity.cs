/*
 * Generic array helpers for merging, swapping neighbours and removing an element. ArrayMerge and
 * Delete build new arrays, while Up and Down swap entries in place and return the same array.
 */
using System;
using System.Collections.Generic;


public class aeUtillity
{
	public static Type[] ArrayMerge<Type>(Type[] source, Type[] copy)
	{
		Type[] newList = new Type[source.Length + copy.Length];
		Array.Copy(source, newList, source.Length);
		Array.Copy(copy, 0, newList, source.Length, copy.Length);
		return newList;
	}

	public static Type[] Up<Type>(int index, Type[] list)
	{
		// Null or index 0 returns the list unchanged; for example, index 2 swaps elements 1 and 2.
		if(list == null || index <= 0)
			return list;

		Type upper = list[index-1];
		Type current = list[index];
		list[index-1] = current;
		list[index] = upper;

		return list;
	}

	public static Type[] Down<Type>(int index, Type[] list)
	{
		// Null or the last index returns the list unchanged; index 0 swaps elements 0 and 1.
		if(list == null || index >= list.Length-1)
			return list;

		Type lower = list[index+1];
		Type current = list[index];
		list[index+1] = current;
		list[index] = lower;

		return list;
	}

	public static Type[] Delete<Type>(int index, Type[] list)
	{
		// An index at or past the end returns the original array, not a copy.
		if(list == null || list.Length <= index)
			return list;

		List<Type> temp_list = new List<Type>(list);
		temp_list.RemoveAt(index);
		return temp_list.ToArray();
	}
}

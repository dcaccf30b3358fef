/*
 * Formats a number with group separators, truncating a float toward zero first.
 */
using UnityEngine;

public class AppNumber : aeBase
{
	public static string NumToCommaString( float num )
	{
		return NumToCommaString( (int)num );
	}

	public static string NumToCommaString( int num )
	{
		return string.Format( "{0:#,0}", num );
	}	
}

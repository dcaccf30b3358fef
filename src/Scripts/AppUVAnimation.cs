/*
 * Each frame writes the object's cell-snapped offset into the material texture property named
 * PARAMETER.
 */
using UnityEngine;

public class AppUVAnimation :AppUVAnimeData
{
	public string PARAMETER = "_UVAnimeTex";

	void Update()
	{
		SetUVOffset( PARAMETER );
	}
}

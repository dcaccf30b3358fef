/*
 * A list of material names, each with a red, green and blue value stored as floats and no alpha.
 */
using UnityEngine;
using System.Collections.Generic;

// 時間帯別のマテリアル色（モデルのアセットバンドルの "DayTime" "Twilight" "Night"）
public class AppMaterialColorsSO : ScriptableObject
{
	public List<Param> param = new List<Param>();

	[System.SerializableAttribute]
	public class Param
	{
		public string Name;		// マテリアル名
		public float Red;
		public float Green;
		public float Blue;
	}
}

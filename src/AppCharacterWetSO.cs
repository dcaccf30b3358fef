/*
 * Serialized wet settings: each body spot is a collision tag, a named reference object and a local
 * offset from it, plus a hair count.
 */
using UnityEngine;
using System.Collections.Generic;

// キャラクターの濡れデータ（ScriptableData/Character/Wet/<名前> のメインアセット）
public class AppCharacterWetSO : ScriptableObject
{
	public List<BodyParam> Body = new List<BodyParam>();	// ボディの濡らす場所
	public int Hair;										// 髪を濡らす回数

	[System.SerializableAttribute]
	public class BodyParam
	{
		public string Tag;				// 当たり判定のタグ
		public string ObjectName;		// 基準のオブジェクト名
		public Vector3 LocalPosition;	// 基準からのローカル座標
	}
}

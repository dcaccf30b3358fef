/*
 * Unity asset listing attachments: each Param names a model and its parent object and gives local
 * position, angle and scale.
 */
using UnityEngine;
using System.Collections.Generic;

// 装備品の設定（Model/Attachment/<名前>_setting の <名前>）
public class AppAttachmentSO : ScriptableObject
{
	public List<Param> param = new List<Param>();

	[System.SerializableAttribute]
	public class Param
	{
		public string Name;				// 装備品のモデル名
		public string Parent;			// 付ける親オブジェクト名
		public Vector3 LocalPosition;
		public Vector3 LocalAngle;
		public Vector3 LocalScale;
	}
}

/*
 * Models a head part, such as a face or hair, that is attached to a character by moving its own
 * head bone under the character's head bone and parenting the model to the character root.
 */
using UnityEngine;

public class AppHeadModel : AppWetModel
{
	// 頭
	private Transform m_head;

	//=========================================================================
	///@brief	マージ
	//=========================================================================

	public void Marge(Transform character, Transform chara_head, string marge_bone_name)
	{
		var children = aeGameObject.GetAllChildObjects(m_game_object).ToArray();
		// The part must have a child with the given bone name; its transform is reset so it sits
		// exactly on the character's head bone.
		m_head = AppArray.FindObjectByName<GameObject>(children, marge_bone_name).transform;
		m_head.parent = chara_head;
		m_head.localPosition = Vector3.zero;
		m_head.localEulerAngles = Vector3.zero;

		SetParent(character);
	}

	//=========================================================================
	///@brief	削除
	//=========================================================================

	public override void Delete()
	{
		base.Delete();

		if(m_head)
		{
			// Marge moved m_head out of this model's hierarchy, so it is destroyed separately.
			aeGameObject.Delete(m_head.gameObject);
		}
	}
}

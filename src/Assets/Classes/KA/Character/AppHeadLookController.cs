/*
 * Turns a character's head toward lookTarget in each LateUpdate by bending one or more bone chains
 * after animation has posed them. Start collects each chain from tip to root and stores the
 * character's front relative to the chain root's parent. LateUpdate undoes last frame's bend
 * wherever animation did not overwrite it, bends every chain by a smoothed, limited yaw and pitch,
 * and puts freezeJoints back to their world rotation. The bent local rotations are kept so the
 * next frame can tell its own changes from animation's.
 */
using UnityEngine;
using System.Collections.Generic;

// 顔の挙動
// 根元から先端までの骨を少しずつ曲げて、頭をターゲットへ向ける。
// 角度の差が maxAngleDifference を超えた分だけ曲げ、maxBendingAngle で止める。
public class AppHeadLookController : MonoBehaviour
{
	// 曲げる骨のまとまり
	[System.Serializable]
	public class BendingData
	{
		public Transform firstTransform;	// 根元の骨
		public Transform lastTransform;		// 先端の骨
		public float maxAngleDifference;	// 曲げずに残す角度の差
		public float maxBendingAngle;		// 曲げられる最大の角度
	}

	// 曲がる速さ
	private const float RESPONSIVENESS = 5.0f;

	public BendingData[] bendingData = new BendingData[0];
	public Transform lookTarget;
	public Transform[] freezeJoints = new Transform[0];
	public Transform headJoint;

	// まとまりごとの先端から根元までの骨
	private Transform[][] m_joints;

	// まとまりごとの根元の親から見た正面の向き
	private Quaternion[] m_reference;

	// まとまりごとの今の角度（x : 左右、y : 上下）
	private Vector2[] m_angle;

	// 動かす骨と、曲げる前と曲げた後の角度
	private Transform[] m_moved_joints;
	/// <summary>
	/// Indexed like m_moved_joints: the pose before and after this frame's bending.
	/// </summary>
	private Quaternion[] m_base_rotation;
	private Quaternion[] m_bend_rotation;

	// 一時停止
	private bool m_pause;

	void Start()
	{
		m_joints = new Transform[bendingData.Length][];
		m_reference = new Quaternion[bendingData.Length];
		m_angle = new Vector2[bendingData.Length];

		List<Transform> moved_joints = new List<Transform>(freezeJoints);
		for(int i = 0; i < bendingData.Length; i++)
		{
			List<Transform> joints = new List<Transform>();
			// Walks up the parents from the tip and stops after firstTransform, or at the
			// hierarchy root if firstTransform is not an ancestor.
			for(Transform joint = bendingData[i].lastTransform; joint != null; joint = joint.parent)
			{
				joints.Add(joint);
				if(joint == bendingData[i].firstTransform)
					break;
			}
			m_joints[i] = joints.ToArray();
			// Freeze joints come first; a bone that is in two chains, or is also frozen, appears
			// more than once.
			moved_joints.AddRange(joints);

			// キャラクターの正面を根元の親の向きで覚えておく
			m_reference[i] = Quaternion.Inverse(GetParentRotation(i)) * Quaternion.LookRotation(transform.forward, transform.up);
		}

		m_moved_joints = moved_joints.ToArray();
		m_base_rotation = new Quaternion[m_moved_joints.Length];
		// m_bend_rotation starts as all-zero quaternions, which no real localRotation equals, so
		// the first RestorePose changes nothing.
		m_bend_rotation = new Quaternion[m_moved_joints.Length];
	}

	void LateUpdate()
	{
		// Start has not run yet.
		if(m_joints == null)
			return;

		// アニメーションが骨を書き換えていなければ、曲げる前の角度に戻す
		RestorePose();
		for(int i = 0; i < m_moved_joints.Length; i++)
		{
			// Taken after RestorePose, so this is the unbent pose even on frames where animation
			// left a bone alone.
			m_base_rotation[i] = m_moved_joints[i].localRotation;
		}

		// 動かさない骨の向きを覚えておく
		Quaternion[] freeze_rotation = new Quaternion[freezeJoints.Length];
		for(int i = 0; i < freezeJoints.Length; i++)
		{
			// World rotations, so writing them back undoes whatever the chain bends did to these
			// bones through their parents.
			freeze_rotation[i] = freezeJoints[i].rotation;
		}

		for(int i = 0; i < bendingData.Length; i++)
		{
			Bend(i);
		}

		for(int i = 0; i < freezeJoints.Length; i++)
		{
			freezeJoints[i].rotation = freeze_rotation[i];
		}

		for(int i = 0; i < m_moved_joints.Length; i++)
		{
			m_bend_rotation[i] = m_moved_joints[i].localRotation;
		}
	}

	void OnDisable()
	{
		if(m_joints != null)
		{
			// Leaves the bones unbent while the controller is disabled; as in LateUpdate, only
			// bones still at last frame's bent rotation are reset.
			RestorePose();
		}
	}

	//=========================================================================
	///@brief	まとまりを曲げる
	//=========================================================================

	private void Bend(int index)
	{
		BendingData data = bendingData[index];

		// 根元の親についた正面の向き
		Quaternion frame = GetParentRotation(index) * m_reference[index];

		// ターゲットへの左右と上下の角度
		Vector2 goal = Vector2.zero;
		// With no target the goal stays zero, so the chain eases back to the character's front.
		if(lookTarget != null)
		{
			Vector3 origin = headJoint != null ? headJoint.position : data.lastTransform.position;
			// The direction in the front frame: +z is ahead, +x to the right, +y up.
			Vector3 direction = Quaternion.Inverse(frame) * (lookTarget.position - origin);
			goal.x = LimitAngle(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, data);
			// The sign is flipped because a positive Euler x in Unity tips the forward axis down,
			// so a target above gives a negative pitch.
			goal.y = LimitAngle(-Mathf.Atan2(direction.y, Mathf.Sqrt(direction.x * direction.x + direction.z * direction.z)) * Mathf.Rad2Deg, data);
		}

		// While paused the angles hold, but the bend is still applied with them.
		if(!m_pause)
		{
			// At 60 fps the rate is about 0.083, so each frame closes about 8% of the gap;
			// Mathf.Lerp clamps the rate to 1 for frames of 0.2 s or longer.
			float rate = Time.deltaTime * RESPONSIVENESS;
			m_angle[index].x = Mathf.Lerp(m_angle[index].x, goal.x, rate);
			m_angle[index].y = Mathf.Lerp(m_angle[index].y, goal.y, rate);
		}

		// 骨の数で分けて先端から順に曲げる（先端は全部の角度だけ向く）
		Transform[] joints = m_joints[index];
		// Conjugated by frame, so yaw turns about the character's up axis and pitch about its side
		// axis, not the world axes.
		Quaternion bend = frame * Quaternion.Euler(m_angle[index].y / joints.Length, m_angle[index].x / joints.Length, 0.0f) * Quaternion.Inverse(frame);
		for(int i = 0; i < joints.Length; i++)
		{
			// Setting the tip first and each parent after it compounds the step down the chain:
			// with 3 joints and a yaw of 30°, the tip turns 30°, the middle 20° and the root 10°.
			joints[i].rotation = bend * joints[i].rotation;
		}
	}

	// 角度の差を超えた分だけ曲げ、最大の角度で止める
	private static float LimitAngle(float angle, BendingData data)
	{
		// With maxAngleDifference 10 and maxBendingAngle 30, 50° gives 30, -15° gives -5 and 5°
		// gives 0.
		float bend = Mathf.Min(Mathf.Max(0.0f, Mathf.Abs(angle) - data.maxAngleDifference), data.maxBendingAngle);
		return angle < 0.0f ? -bend : bend;
	}

	private Quaternion GetParentRotation(int index)
	{
		Transform parent = bendingData[index].firstTransform.parent;
		// A firstTransform at the root uses the world frame.
		return parent != null ? parent.rotation : Quaternion.identity;
	}

	// 前に曲げたままの骨を、曲げる前の角度に戻す
	private void RestorePose()
	{
		for(int i = 0; i < m_moved_joints.Length; i++)
		{
			Quaternion now = m_moved_joints[i].localRotation;
			Quaternion bend = m_bend_rotation[i];
			// An exact comparison: any change by animation, however small, means the bone has a
			// fresh pose and is left alone.
			if(now.x == bend.x && now.y == bend.y && now.z == bend.z && now.w == bend.w)
			{
				m_moved_joints[i].localRotation = m_base_rotation[i];
			}
		}
	}

	//=========================================================================
	///@brief	一時停止
	//=========================================================================

	public void Pause()
	{
		m_pause = true;
	}

	public void Resume()
	{
		m_pause = false;
	}
}

/*
 * Makes a bone swing toward its rest direction like a damped spring. LateUpdate resets the local
 * rotation to the value stored in Awake. It then moves a simulated tip point using its current and
 * previous positions plus a spring pull and damping, keeps the tip at the bone's length, pushes it
 * out of nearby colliders, and rotates the bone so its axis points at the tip. Start measures the
 * bone length to its only child and collects the colliders within reach. Pause and Resume switch
 * the per-frame update off and on.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppSwingJoint : aeMonoBehaviourBase
{
    //----------------------------------
    //	変数
    //----------------------------------
    public Vector3  BONE_AXIS   = new Vector3(0.0f, 0.0f, 1.0f);
	public float    BONE_RADIUS = 0.5f;
	public float    SPRING      = 0.1f;
	public float    DAMPER      = 0.1f;

    private float m_length;                 // 自身の根から子供の根までの距離
    private Quaternion m_default_rotation;  // デフォルト角度
    private Vector3 m_position;             // 現在位置
    private Vector3 m_prev_position;        // 直前の位置
    private bool m_pause;                  // 一時停止
    private List<AppSwingCollider> m_colliders = new List<AppSwingCollider>();  // 当たり判定を持つリスト

    //----------------------------------
    //	MonoBehaviour云々メソッド
    //----------------------------------
    void Awake()
    {
        // デフォルト角度記憶
        m_default_rotation = GetTransform().localRotation * Quaternion.identity;
    }

	void Start()
    {
        // 一時停止フラグリセット
        m_pause = false;

        // 子供がいた時は初期化
		if (GetTransform().childCount == 1)
		{
			// The length is measured only when there is exactly one child. With none or several it
			// is 0, and LateUpdate then does nothing.
			m_length = Vector3.Distance(GetTransform().position, GetTransform().GetChild(0).position);
		}
		else
		{
			m_length = 0.0f;
		}

        // 現段階の位置を記録
		m_position = GetTransform().position;
		m_prev_position = GetTransform().position;

        // 当たり判定自体の処理
        SetColliders();
    }

	void LateUpdate()
    {
        // 停止
        if (m_pause)
        {
            return;
        }

        // 子供までの距離がなければ処理しない
		if(m_length == 0){
			return;
		}

        float time_sq = Time.deltaTime * Time.deltaTime;
        // The squared frame time divides the force below. A zero delta, for example with time
        // stopped, would divide by zero, so the frame is skipped.
        if (time_sq <= 0.0f)
        {
            return;
        }

        // 自分の角度を記憶
		GetTransform().localRotation = m_default_rotation;

        // 力を出すために使うらしい
        Vector3 force = GetTransform().rotation * (BONE_AXIS * SPRING) / time_sq;

        // 方向調整
        force += (m_prev_position - m_position) * DAMPER / time_sq;

        Vector3 temp_position = m_position;
        // Position-based integration: new = pos + (pos − prev) + force × dt². Since force was
        // divided by dt², the added term is rotation × BONE_AXIS × SPRING + (prev − pos) × DAMPER.
        // With the defaults, the carried-over motion is cut by 10% and the tip is nudged 0.1 along
        // the rest axis, whatever the frame rate.
        m_position = m_position - m_prev_position + m_position + force * time_sq;

        // 距離調整
        m_position = ((m_position - GetTransform().position).normalized * m_length) + GetTransform().position;
     
		for(int i=0; i<m_colliders.Count; i++)
		{
			// If the tip is within BONE_RADIUS plus the collider radius of the collider centre, it
			// is moved onto that sphere's surface. It is then projected back onto the bone length
			// around the joint. Each collider is checked once, in list order.
			if(m_colliders[i] != null)
			{
				//押し戻し先の施工当たりを考慮
				if(Vector3.Distance(m_position, m_colliders[i].GetPosition()) <= (BONE_RADIUS + m_colliders[i].GetRadius())){
					Vector3 nomal = (m_position - m_colliders[i].GetPosition()).normalized;
					nomal *= BONE_RADIUS + m_colliders[i].GetRadius();
					m_position = m_colliders[i].GetPosition() + nomal;
					
					nomal = (m_position - GetTransform().position).normalized;
					nomal *= m_length;
					m_position = GetTransform().position + nomal;
				}
			}
		}

		// The previous position becomes the tip from before this frame's integration, so next
		// frame's motion includes this frame's length and collision corrections.
		m_prev_position = temp_position;

        Vector3 objective = GetTransform().TransformDirection(BONE_AXIS) ;
		// Rotates from the bone's current world axis to the direction of the tip. Multiplying on
		// the left applies the turn in world space.
		Quaternion sub = Quaternion.FromToRotation(objective, m_position - GetTransform().position);		
		GetTransform().rotation = sub * GetTransform().rotation ;
	}

    //----------------------------------
    //	当たり判定設定
    //----------------------------------
    public void SetColliders()
    {
        // Rebuilds the list from every AppSwingCollider in the scene. It keeps those whose
        // surface, measured from the object position without m_point, is at most twice the bone
        // length away. Example: length 1, BONE_RADIUS 0.5 and collider radius 2 keep colliders up
        // to 1 + 0.5 + 2 = 3.5 away. Call again when colliders have moved.
        m_colliders.Clear();
        AppSwingCollider[] field_colliders = FindObjectsOfType<AppSwingCollider>();
        for (int i = 0; i < field_colliders.Length; ++i)
        {
            float distance = Vector3.Distance(field_colliders[i].transform.position, GetTransform().position);
            float radius = BONE_RADIUS + field_colliders[i].GetRadius();
            if (distance - radius <= (m_length * 2f))
            {
                m_colliders.Add(field_colliders[i]);
            }
        }
    }

    //----------------------------------
    //	一時停止
    //----------------------------------
    public void Pause()
    {
        // While paused, the tip position is frozen. The transform keeps whatever rotation the last
        // update gave it.
        m_pause = true;
    }

    public void Resume()
    {
        m_pause = false;
    }
}

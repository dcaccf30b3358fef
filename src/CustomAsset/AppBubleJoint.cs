/*
 * Gives a bubble model a wobbling surface made of spring-jointed child bodies. Awake gathers every
 * SpringJoint below this object, records each one's starting local pose and disables the component
 * until AppBaseBuble enables it. While IsRandomAnimation is set, Update nudges each body along its
 * up axis. AddForceJoints and PullPoint push the bodies from outside, Reset restores the recorded
 * poses and ReSize rescales the anchors.
 */
using UnityEngine;
public class AppBubleJoint : MonoBehaviour
{
    protected Vector3[] m_FirstPositions;
    protected Vector3[] m_FirstRotations;
    public float m_ColliderSize;
    protected SpringJoint[] m_SpringJointList;
    protected Transform[] m_JointList;
    protected AppBaseBuble m_buble;

    private float m_joint_power_max;

    /// <summary>
    /// Small force added per frame along each body's up axis while idle.
    /// </summary>
    public float m_Scale = 0.001f;

    public bool IsRandomAnimation = true;

    private void Awake()
    {
        if (m_SpringJointList == null)
        {
            m_SpringJointList = GetComponentsInChildren<SpringJoint>();
        }

        if (m_JointList == null)
        {
            CreateJointList();
        }

        this.enabled = false;
    }

    public void SetJointMax(float joint_power_max)
    {
        m_joint_power_max = joint_power_max;
    }

    /// <summary>
    /// A body moving faster than m_joint_power_max has its velocity cut to that length instead of
    /// being pushed; max 1 turns (3,4,0) into (0.6,0.8,0). The limit is 0 until SetJointMax runs,
    /// which stops every moving body.
    /// </summary>
    protected virtual void Update()
    {
        if (IsRandomAnimation)
        {
            foreach (Transform t in m_JointList)
            {
                Rigidbody rb = t.rigidbody;
                float dist = Vector3.Distance(Vector3.zero, rb.velocity);
                if (dist > m_joint_power_max)
                {
                    Vector3 rot = Vector3.Normalize(rb.velocity) * m_joint_power_max;
                    rb.velocity = rot;
                }
                else
                {
                    rb.AddForce(t.up * m_Scale);
                }
            }
        }
    }

    /// <summary>
    /// Same speed clamp as Update, but pushes with the given force.
    /// </summary>
    public void AddForceJoints(Vector3 _power)
    {
        foreach (Transform t in m_JointList)
        {
            float dist = Vector3.Distance(Vector3.zero, t.rigidbody.velocity);
            if (dist > m_joint_power_max)
            {
                Vector3 rot = Vector3.Normalize(t.rigidbody.velocity) * m_joint_power_max;
                t.rigidbody.velocity = rot;
            }
            else
            {
                t.rigidbody.AddForce(_power);
            }
        }
    }

    /// <summary>
    /// Spring-like pull whose force grows with distance: 2 units away with power 100 gives a force
    /// of 200 toward the point. A body exactly on the point gets none.
    /// </summary>
    public void PullPoint(Vector3 _point, float _Power)
    {
        foreach (Transform t in m_JointList)
        {
            Rigidbody rb = t.rigidbody;
            Vector3 f = _point - t.position;
            f = Vector3.Normalize(f) * (_Power * Vector3.Distance(_point, t.position));
            rb.AddForce(f);
        }
    }

    /// <summary>
    /// Builds three arrays that share the spring-joint order, so Reset can match each index.
    /// </summary>
    protected void CreateJointList()
    {
        m_JointList = new Transform[m_SpringJointList.Length];
        m_FirstPositions = new Vector3[m_SpringJointList.Length];
        m_FirstRotations = new Vector3[m_SpringJointList.Length];

        for (int i = 0; i < m_JointList.Length; i++)
        {
            this.m_JointList[i] = m_SpringJointList[i].transform;
            this.m_FirstPositions[i] = this.m_JointList[i].localPosition;
            this.m_FirstRotations[i] = m_JointList[i].localRotation.eulerAngles;
        }
    }

    public void Reset()
    {
        if (m_JointList != null)
        {
            for (int i = 0; i < m_JointList.Length; i++)
            {
                m_JointList[i].transform.localPosition = m_FirstPositions[i];
                m_JointList[i].transform.localRotation = Quaternion.Euler(m_FirstRotations[i]);
            }

            foreach (Transform t in m_JointList)
            {
                t.rigidbody.velocity = Vector3.zero;
            }
        }

        // Disabling stops Update's idle nudging until AppBaseBuble enables the component again.
        this.enabled = false;
    }

    public void ReSize(float _size)
    {
        foreach (SpringJoint joint in m_SpringJointList)
        {
            // Keeps the anchor's direction and sets its length to the new size; a zero anchor
            // stays zero. The small up force that follows keeps the body moving.
            joint.connectedAnchor = Vector3.Normalize(joint.connectedAnchor) * _size;

            joint.rigidbody.AddForce(joint.transform.up);
        }
    }
}

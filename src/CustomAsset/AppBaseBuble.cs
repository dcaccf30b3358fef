/*
 * Moves a throwable bubble through its states: PosUpdateModeChange picks a per-frame delegate that
 * Update runs, placing the bubble below the camera in StandBy, following drags while caught,
 * growing while thrown and leaving flight to overridable hooks. It shares its jointed model's
 * AppBubleJoint, which it pulls during drags, rescales while growing and resets when flight
 * starts. Initialize must run before anything touches the collider or settings. SetCamera must run
 * before the first StandBy update or Catch. SetThrowBuble must run before Fly. Pause and Resume
 * save and restore child rigidbody velocities and particle playback, and are meant to alternate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//***************************************************
/// <summary>
/// バブルのステータス
/// </summary>
//***************************************************
public class AppBaseBuble : aeMonoBehaviourBase
{
    /// <summary>
    /// Capsule radius before scaling by BOUND_SCALE; the default BOUND_SCALE of 0.5 gives a radius
    /// of 0.25.
    /// </summary>
    public const float DEFAULT_RADIUS = 0.5f;
    protected AppBubleData.Param m_buble_setting;
    /// <summary>
    /// States chosen through PosUpdateModeChange; StandBy, Catch, Throw and Fly install a per-frame
    /// delegate, while Debug and Stop clear it.
    /// </summary>
    public enum eBubleStatus
    {
        StandBy = 0,
        Catch,
        Throw,
        Fly,
        Stop,
        Debug,
    }
    protected eBubleStatus m_update_mode;

    /// <summary>
    /// Seconds spent in Throw, reset to zero on entering Throw; it drives the growth in
    /// BiggerWithThrowTime.
    /// </summary>
    protected float m_throwing_time = 0f;

    protected float m_flying_time = 0f;

    protected float m_travelling_time = 0f;

    #region delegate
    protected delegate void PosUpdate();
    #endregion

    /// <summary>
    /// Per-frame behaviour of the current state; null in Debug and Stop, so Update then does
    /// nothing.
    /// </summary>
    protected PosUpdate PosUpdateDelegate;

    /// <summary>
    /// Separate model shown only once flying; SetActiveChildren leaves it alone and SwitchBuble
    /// swaps it in for the other children.
    /// </summary>
    protected GameObject m_throw_buble;

    /// <summary>
    /// Degrees added to half the camera's vertical field of view when aiming the StandBy position
    /// below the view centre.
    /// </summary>
    protected float m_stand_by_upper_angle = -6.0f;

    public Vector3 m_target_point = Vector3.zero;

    protected float m_TargetFar = 0f;

    protected Vector3 m_fly_start_pos;

    protected Vector3 m_flying_pos;

    protected bool m_isdone = false;

    protected CapsuleCollider m_collider;

    protected Vector2 m_move_start_pos;

    protected Vector2 m_release_pos;

    /// <summary>
    /// Cached bubble-to-target vector; a zero value makes GetToTargetVector recompute it.
    /// </summary>
    protected Vector3 m_to_target_vector = Vector3.zero;

    /// <summary>
    /// Camera-to-bubble offset taken on entering Catch; only its y is used, to hold the dragged
    /// bubble's height.
    /// </summary>
    protected Vector3 m_move_start_diff_pos;

    protected AppBubleJoint m_buble_joint;

    protected Camera m_camera;

    protected Transform m_camera_transform;

    protected aeModel m_character_model;

    protected bool m_ischaracter_hit = false;

    protected bool m_isdelete = false;

    /// <summary>
    /// Velocities saved by Pause, keyed by body, and restored and emptied by Resume.
    /// </summary>
    protected Dictionary<Rigidbody, Vector3> m_pause_rigidbody_values = new Dictionary<Rigidbody, Vector3>();
    protected ParticleSystem[] m_pause_particles;

    /// <summary>
    /// -1 marks "not yet computed"; once cached, later scale or radius changes are not reflected.
    /// </summary>
    protected float m_across = -1;

    protected float m_radius = -1;

    /// <summary>
    /// Resets the bubble to StandBy with zero velocity and target and builds a disabled trigger
    /// collider. Outside MACHINE_GUN mode it also parents the given model under this object and
    /// takes that model's AppBubleJoint. In MACHINE_GUN mode m_buble_joint stays unset unless
    /// GetBubleJoint fills it.
    /// </summary>
    public void Initialize(AppBubleData.Param setting, GameObject original)
    {
        m_buble_setting = setting;

        //コライダの設定
        this.CreateCollider(setting.BOUND_SCALE);
        this.SetColliderActive(false);

        //リジッドボディを調整
        m_update_mode = eBubleStatus.StandBy;
        this.PosUpdateDelegate = this.PosUpdateStandBy;

        m_target_point = Vector3.zero;
        m_TargetFar = 0f;
        m_to_target_vector = Vector3.zero;

        this.rigidbody.velocity = Vector3.zero;

        if (m_buble_setting.m_ThrowMode != AppBubleData.eTHROU_MODE.MACHINE_GUN)
        {
        	

	        //モデルの設定
	        aeGameObject.AddChild(gameObject, original);
	        Transform t = original.transform;
	        t.localScale = Vector3.one;
	        t.localPosition = Vector3.zero;
	        m_buble_joint = aeGameObject.GetComponent<AppBubleJoint>(original);

            m_buble_joint.SetJointMax(m_buble_setting.m_JointPowerMax);
    	}
    }

    /// <summary>
    /// Builds a trigger capsule along local z (direction 2) of length 2. Shifting the centre back
    /// by (1 - radius) puts the front cap's sphere centre on the origin: scale 0.5 gives radius
    /// 0.25, centre z -0.75, so the capsule spans z -1.75 to 0.25.
    /// </summary>
    private void CreateCollider(float scale)
    {
        m_collider = this.GetComponent<CapsuleCollider>();

        const float COLLIDER_LENGTH = 2f;

        m_collider.radius = DEFAULT_RADIUS * scale;
        m_collider.direction = 2;
        m_collider.height = COLLIDER_LENGTH;

        Vector3 center = m_collider.center;
        center.z = -(COLLIDER_LENGTH / 2 - m_collider.radius);
        m_collider.center = center;
        m_collider.isTrigger = true;
    }

    /// <summary>
    /// Shows or hides every child except the throw bubble and switches the joint component with
    /// them.
    /// </summary>
    public void SetActiveChildren(bool _active)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject go = transform.GetChild(i).gameObject;
            if (go == m_throw_buble)
            {
                continue;
            }
            go.SetActive(_active);
        }

        m_buble_joint.enabled = _active;
    }

    protected virtual void Update()
    {
        if (this.PosUpdateDelegate != null)
        {
            this.PosUpdateDelegate();
        }
    }

    /// <summary>
    /// Catch reads m_camera_transform, so SetCamera must come first. Fly turns on the collider and
    /// resets the joints. It then hides the jointed model for the throw bubble, sized to the scale
    /// reached while thrown, and only then calls CalcFlyPath. Stop deactivates the whole
    /// GameObject, so Update no longer runs until it is reactivated.
    /// </summary>
    public virtual void PosUpdateModeChange(eBubleStatus _upDateMode)
    {
        switch (_upDateMode)
        {
            case eBubleStatus.StandBy:
                {
                    m_update_mode = eBubleStatus.StandBy;
                    this.PosUpdateDelegate = this.PosUpdateStandBy;
                    this.rigidbody.velocity = Vector3.zero;
                    m_buble_joint.IsRandomAnimation = true;
                    break;
                }
            case eBubleStatus.Catch:
                {
                    m_update_mode = eBubleStatus.Catch;
                    // Offset recorded here lets MoveToDragPos keep the caught bubble at the same
                    // height relative to the camera.
                    m_move_start_diff_pos = this.transform.position - m_camera_transform.position;
                    this.PosUpdateDelegate = PosUpdateCatch;
                    this.rigidbody.velocity = Vector3.zero;
                    m_buble_joint.IsRandomAnimation = true;
                    this.SetActiveChildren(true);
                    break;
                }
            case eBubleStatus.Throw:
                {
                    m_update_mode = eBubleStatus.Throw;
                    this.PosUpdateDelegate = this.PosUpdateThrow;
                    m_throwing_time = 0f;
                    this.rigidbody.velocity = Vector3.zero;
                    m_buble_joint.IsRandomAnimation = false;
                    this.SetActiveChildren(true);
                    break;
                }
            case eBubleStatus.Fly:
                {
                    m_update_mode = eBubleStatus.Fly;
                    this.PosUpdateDelegate = this.PosUpdateFly;
                    this.SetColliderActive(true);
                    m_flying_time = 0f;
                    this.SpringSettingOff();
                    SwitchBuble();
                    this.rigidbody.velocity = Vector3.zero;
                    CalcFlyPath();
                    break;
                }
            case eBubleStatus.Debug:
                {
                    m_update_mode = eBubleStatus.Debug;
                    this.PosUpdateDelegate = null;
                    this.SetColliderActive(true);
                    break;
                }
            case eBubleStatus.Stop:
                {
                    m_update_mode = eBubleStatus.Stop;
                    this.PosUpdateDelegate = null;
                    this.SetColliderActive(false);
                    this.rigidbody.velocity = Vector3.zero;
                    this.rigidbody.useGravity = false;
                    this.gameObject.SetActive(false);
                    break;
                }
        }
    }

    #region 各キャラの更新
    /// <summary>
    /// Takes a point m_FirstPositionDistance ahead and pitches it down about x by fov/2 plus the
    /// upper angle. It then turns that point by the camera rotation and adds the camera position.
    /// With a 60° field of view this is 30 - 6 = 24° below the view direction, just above the
    /// bottom edge at 30°.
    /// </summary>
    protected virtual void PosUpdateStandBy()
    {
        Vector3 posFromCamera = new Vector3(0, 0, m_buble_setting.m_FirstPositionDistance);
        posFromCamera = Quaternion.Euler(m_camera.fieldOfView / 2 + m_stand_by_upper_angle, 0, 0) * posFromCamera;
        posFromCamera = m_camera_transform.rotation * posFromCamera;
        this.transform.position = posFromCamera + m_camera_transform.position;
    }

    protected virtual void PosUpdateCatch()
    {
    }

    /// <summary>
    /// Growth happens only when the setting allows it and the x scale is below m_max_bigger_size.
    /// </summary>
    protected virtual void PosUpdateThrow()
    {
        m_throwing_time += Time.deltaTime;

        if (m_buble_setting.m_IsBigger)
        {
            if (this.GetTransform().localScale.x < m_max_bigger_size)
            {
                BiggerWithThrowTime();
            }
        }
    }

    /// <summary>
    /// Size is BASE_SCALE plus elapsed throw time times speed, clamped to the cap. For example base
    /// 1, speed 0.5 and 2 s give 2, or 1.5 if the cap is 1.5. The joint anchors are resized to
    /// match.
    /// </summary>
    protected virtual void BiggerWithThrowTime()
    {
        float new_buble_size = m_buble_setting.BASE_SCALE + m_throwing_time * m_bigger_speed;
        if (new_buble_size >= m_max_bigger_size)
        {
            new_buble_size = m_max_bigger_size;
        }

        this.GetTransform().localScale = Vector3.one * new_buble_size;
        m_buble_joint.ReSize(new_buble_size);
    }

    protected virtual void PosUpdateFly()
    {
    }


    /// <summary>
    /// Projects the screen point to the StandBy depth, swaps its camera-relative height for the one
    /// recorded at Catch, then adds m_PutPositionDifference rotated by the camera's local rotation.
    /// </summary>
    public virtual void MoveToDragPos(Vector2 _MovePos)
    {
    	Vector3 cam_pos = m_camera_transform.position;

        Vector3 midpoint = new Vector3(_MovePos.x,
                                          _MovePos.y,
                                          m_buble_setting.m_FirstPositionDistance);
        midpoint = m_camera.ScreenToWorldPoint(midpoint);
        midpoint -= cam_pos;
        midpoint = new Vector3(midpoint.x, m_move_start_diff_pos.y,  midpoint.z);
        midpoint += cam_pos;
        // Must run before the position changes, because PullSurface measures the move from the old
        // position.
        PullSurface(midpoint);
        this.transform.position = midpoint;
        this.transform.position += m_camera.transform.localRotation * m_buble_setting.m_PutPositionDifference;
    }

    /// <summary>
    /// Pulls the joints toward a point behind the bubble, opposite its motion, so the surface
    /// trails the drag. Moving by (1,0,0) with m_PullValue 30 puts that point 30 units toward -x of
    /// the current position.
    /// </summary>
    protected void PullSurface(Vector3 _newpos)
    {
        Vector3 a = _newpos - this.transform.position;
        m_buble_joint.PullPoint(transform.position - a * m_buble_setting.m_PullValue, m_buble_setting.m_DragPower);
    }
    #endregion

    #region 座標計算系
    public virtual void CalcFlyPath()
    {
    }
    #endregion

    /// <summary>
    /// Parents the flight model under this bubble at unit scale and hides it until Fly.
    /// </summary>
    public virtual void SetThrowBuble(GameObject _buble)
    {
        m_throw_buble = _buble;
        Transform t = m_throw_buble.transform;
        t.parent = this.transform;
        t.localScale = Vector3.one;
        t.localPosition = Vector3.zero;
        m_throw_buble.SetActive(false);
    }

    /// <summary>
    /// Hides every active child, the jointed model included, then shows the throw bubble at the
    /// current size.
    /// </summary>
    private void SwitchBuble()
    {
        //modelを無効にする
        for (int i = 0; i < this.transform.childCount; i++)
        {
            if (this.transform.GetChild(i).gameObject != null)
            {
                if (this.transform.GetChild(i).gameObject.activeSelf == true)
                {
                    this.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        m_throw_buble.SetActive(true);

        ResizeThrowBuble();
    }

    /// <summary>
    /// Copies this object's local scale onto each throw-bubble child and multiplies any particle
    /// start size by the x scale.
    /// </summary>
    private void ResizeThrowBuble()
    {
        for (int i = 0; i < m_throw_buble.transform.childCount; i++)
        {
            Transform bubleChild = m_throw_buble.transform.GetChild(i);

            if (bubleChild != null)
            {
                //大きさを補正
                bubleChild.transform.localScale = this.transform.localScale;

                //パーティクルの大きさを補正
                if (bubleChild.particleSystem != null)
                {
                    bubleChild.particleSystem.startSize = bubleChild.particleSystem.startSize * this.transform.localScale.x;
                }
            }
        }
    }


    /// <summary>
    /// Skipped when no joint is set; otherwise the joint's Reset restores its poses and disables
    /// it.
    /// </summary>
    public void SpringSettingOff()
    {
        if (m_buble_joint != null)
        {
            m_buble_joint.Reset();
        }
    }

    #region getter
    public eBubleStatus GetStatus()
    {
        return m_update_mode;
    }

    public float GetTargetFar()
    {
        return m_TargetFar;
    }

    public void SetTargetFar(float far)
    {
        m_TargetFar = far;
    }

    public Vector3 GetFlyingPos()
    {
        return m_flying_pos;
    }

    public Vector3 GetTargetPoint()
    {
        return m_target_point;
    }

    public void SetTargetPoint(Vector3 target)
    {
        m_target_point = target;
        // Recomputed from the bubble's position at the moment the target is set.
        m_to_target_vector = m_target_point - this.transform.position;
    }

    public Vector3 GetToTargetVector()
    {
    	// Zero also results when the target equals the current position, in which case it is
    	// recomputed on every call.
    	if (m_to_target_vector == Vector3.zero)
    	{
    		m_to_target_vector = m_target_point - this.transform.position;
    	}
        return m_to_target_vector;
    }

    public AppBubleData.Param GetBubleSetting()
    {
        return m_buble_setting;
    }

    public bool GetColliderActive()
    {
        return m_collider.enabled;
    }

    public void SetColliderActive(bool flag)
    {
       m_collider.enabled = flag;
    }

    //************************************************
    /// <summary>
    ///  当たり判定の対角線の半分の距離を求めて返します。
    /// </summary>
    /// <returns>直線の長さ</returns>
    public float GetAcross()
    {
        // Length of the local scale vector times the collider diameter: scale (1,1,1) and radius
        // 0.25 give √3 × 0.5 ≈ 0.87.
        if (m_across == -1)
        {
            m_across = Vector3.Distance(Vector3.zero, gameObject.transform.localScale);
            m_across *= m_collider.radius * 2;
        }
        return m_across;
    }

    public float GetRadius()
    {
        if (m_radius == -1)
        {
            // X scale times collider radius, so scale 2 and radius 0.25 give 0.5; like GetAcross
            // it is cached on first use.
            m_radius = this.GetTransform().localScale.x * m_collider.radius;
        }
        return m_radius;
    }

    public Vector2 GetMoveStartPos()
    {
        return m_move_start_pos;
    }

    public void SetMoveStartPos(Vector2 move_start_pos)
    {
        m_move_start_pos = move_start_pos;
    }

    public Vector2 GetReleasePos()
    {
        return m_release_pos;
    }

    public void SetReleasePos(Vector2 release_pos)
    {
        m_release_pos = release_pos;
    }

    public Ray GetFlyingRay()
    {
        // If the target equals the position, Normalize yields a zero direction.
        Vector3 flying_dir = Vector3.Normalize(m_target_point - transform.position);
        Ray ray = new Ray(transform.position, flying_dir);
        return ray;
    }

    public AppBubleJoint GetBubleJoint()
    {
        // Looks only on this object, adding a new AppBubleJoint if none exists, and caches the
        // result.
        if (m_buble_joint == null)
        {
            AppBubleJoint j = GetComponent<AppBubleJoint>();

            if (j == null)
            {
                j = (AppBubleJoint)gameObject.AddComponent(typeof(AppBubleJoint));
            }

            m_buble_joint = j;
        }

        return m_buble_joint;
    }

    public void SetCamera(Camera camera)
    {
        m_camera = camera;
        m_camera_transform = m_camera.transform;
    }

    public aeModel GetCharacterTransform()
    {
        return m_character_model;
    }

    public void SetCharacterModel(aeModel character_model)
    {
        m_character_model = character_model;
    }

    public bool IsCharacterHit()
    {
        return m_ischaracter_hit;
    }

    public bool IsDelete()
    {
        return m_isdelete;
    }

    public bool IsWeted()
    {
        return m_isdone;
    }

    public void SetWeted(bool done)
    {
        m_isdone = done;
    }

    #endregion



    #region pause&resume
    public void Pause()
    {
        // Kinematic bodies are skipped. Dictionary.Add throws on a key already present, so Resume,
        // which clears the map, must run between two Pause calls.
        Rigidbody[] rigidbodyList = this.GetGameObject().GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < rigidbodyList.Length; i++)
        {
            if (rigidbodyList[i].isKinematic)
            {
                continue;
            }

            m_pause_rigidbody_values.Add(rigidbodyList[i], rigidbodyList[i].velocity);
            rigidbodyList[i].velocity = Vector3.zero;
        }

        ParticleSystem[] particleList = this.GetGameObject().GetComponentsInChildren<ParticleSystem>();
        if (particleList != null
           && particleList.Length > 0)
        {
            // Only particle systems whose own object is active are paused and remembered for
            // Resume.
            m_pause_particles = Array.FindAll<ParticleSystem>(particleList, delegate(ParticleSystem particle)
            {
                return (particle.gameObject.activeSelf);
            });

            for (int i = 0; i < m_pause_particles.Length; i++)
            {
                m_pause_particles[i].Pause(true);
            }
        }
    }

    public void Resume()
    {
        // Restores each saved velocity, then empties the map so the next Pause can add the same
        // bodies again.
        foreach (Rigidbody rig in m_pause_rigidbody_values.Keys)
        {
            rig.velocity = m_pause_rigidbody_values[rig];
        }
        m_pause_rigidbody_values.Clear();

        if (m_pause_particles != null)
        {
            for (int i = 0; i < m_pause_particles.Length; i++)
            {
                m_pause_particles[i].Play();
            }
        }
    }
    #endregion

    public override void OnDestroy()
    {
        base.OnDestroy();
        this.GetTransform().localScale = Vector3.one;
        // Detaches and hides the throw bubble and drops the reference.
        if (m_throw_buble != null)
        {
            m_throw_buble.transform.parent = null;
            m_throw_buble.SetActive(false);
            m_throw_buble = null;
        }

        m_pause_particles = null;

        if (m_pause_rigidbody_values != null)
        {
            m_pause_rigidbody_values.Clear();
            m_pause_rigidbody_values = null;
        }

        #region キャッシュ変数
        m_character_model = null;
        m_camera_transform = null;
        m_camera = null;
        m_buble_joint.enabled = false;
        m_buble_joint = null;
        PosUpdateDelegate = null;
        m_buble_setting = null;
        #endregion
    }

    public void SetDelete(bool del)
    {
        m_isdelete = del;
    }

    /// <summary>
    /// Growth cap set by SetBiggerSize; at its default of 0 the check in PosUpdateThrow fails for
    /// any positive scale, so no growth occurs.
    /// </summary>
    protected float m_max_bigger_size;

    protected float m_bigger_speed;

    public void SetBiggerSpeed(float bigger_speed)
    {
        m_bigger_speed = bigger_speed;
    }

    public void SetBiggerSize(float max_bigger_size)
    {
        m_max_bigger_size = max_bigger_size;
    }

    private int m_attack_power;

    /// <summary>
    /// Base power scaled by the current x scale: 10 at scale 1.5 gives 15.
    /// </summary>
    public float GetAttackPower()
    {
        return m_attack_power * GetTransform().localScale.x;
    }

    public void SetAttackPower(int attack_power)
    {
        m_attack_power = attack_power;
    }

    public GameObject GetThrowBuble()
    {
        return m_throw_buble;
    }
}

/*
 * Gathers an enemy's animation parts after CreateEnemy has built its hierarchy, and drives its
 * motions, pause state and fading. Initialize must run first. It finds the Animator on the
 * "_Model" object, the Animation on the "_Motion" object, the UV Animation on the E_MOD_1000
 * object and the ctrl_expression transform, then picks the damage and death face names. Update
 * times motions started through StartMotion against the current Animator state length, and
 * IsMotionEnd reports the result. Pause and Resume switch all three animation components together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using aeUnityEngine;

/// <summary>
/// エネミーが持つ情報をまとめたクラス
/// </summary>
public class AppEnemyComponent : aeMonoBehaviourBase
{
    public AppEnemyComponent()
    {
    }

    /// <summary>
    /// Bit indices into m_flag: MotionStart is on while a timed motion runs, and MotionEnded turns
    /// on once the motion has outlasted its state.
    /// </summary>
    private enum eFlag
    {
        MotionStart,
        MotionEnded,
        Pause,
    }

    public const string MOVE_ANIMATION_OBJECT_TAIL_NAME = "_Motion";
    public const string MODEL_ANIMATION_OBJECT_TAIL_NAME = "_Model";
    private const string IDLE_MOTION_NAME = "Idle";
    private const string DAMAGE_MOTION_NAME = "[Damage] Damage1";
    private const string ATTACK_MOTION_NAME = "[Attack] Turn Around";
    public const string UV_ANIMATION_OBJECT_NAME = "E_MOD_1000";

    [HideInInspector]
    public Transform m_character_head_transform;

    [HideInInspector]
    public Animation m_move_animation = null;

    [HideInInspector]
    public Animator m_model_animator = null;
    
    [HideInInspector]
    public Animation m_uv_animation = null;

    [HideInInspector]
    public SkinnedMeshRenderer m_skinned_mesh_renderer = null;

    [HideInInspector]
    public AppEnemyCollider[] m_enemy_collider_list = null;

    [HideInInspector]
    public string m_damage_face = string.Empty;

    [HideInInspector]
    public string m_deth_face = string.Empty;

    /// <summary>
    /// Seconds since the last StartMotion; the count advances only while not paused.
    /// </summary>
    private float m_motion_time = 0.0f;

    [HideInInspector]
    public GameObject m_face_controll_object = null;
    /// <summary>
    /// Recorded in FindControlers and restored in OnDisable.
    /// </summary>
    private Vector3 m_face_controll_object_first_pos;

    protected aeFlag m_flag = new aeFlag();
    
    public void Initialize()
    {
        FindControlers();
        m_skinned_mesh_renderer = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        SetUVAnimationNames();
    }

    protected void Update()
    {
        if (!m_flag.IsOn((int)eFlag.Pause) && m_flag.IsOn((int)eFlag.MotionStart))
        {
            // Uses layer 0 only; with a 1.5 s state, the motion ends on the first frame where the
            // accumulated time passes 1.5.
            AnimatorStateInfo info = m_model_animator.GetCurrentAnimatorStateInfo(0);
            m_motion_time += aeTime.GetDeltaTime();
            if (m_motion_time>info.length)
            {
                m_flag.Off((int)eFlag.MotionStart);
                m_flag.On((int)eFlag.MotionEnded);
            }
        }
    }

    /// <summary>
    /// Each time the object is disabled, the face controller is reset and idle starts, so a
    /// re-enabled enemy begins from idle with its animations on.
    /// </summary>
    void OnDisable()
    {
        // 顔コントローラーオブジェクトの位置を初期位置に戻す
        m_face_controll_object.transform.localPosition = m_face_controll_object_first_pos;

        // アニメーションを復活させる
        SetAnimationActive(true);

        PlayIdling();
    }

    /// <summary>
    /// 一時停止
    /// </summary>
    public void Pause()
    {
        // Pausing both stops the components and, through the flag, freezes the motion timer in
        // Update.
        SetAnimationActive(false);
        m_flag.On((int)eFlag.Pause);
    }

    /// <summary>
    /// 一時停止解除
    /// </summary>
    public void Resume()
    {
        SetAnimationActive(true);
        m_flag.Off((int)eFlag.Pause);
    }

    /// <summary>
    /// アニメーションの有効化無効化を行う
    /// </summary>
    private void SetAnimationActive(bool flag)
    {
        if (m_model_animator!=null)
        {
            m_model_animator.enabled = flag;
        }
        if (m_move_animation!=null)
        {
            m_move_animation.enabled = flag;
        }
        if (m_uv_animation!=null)
        {
            m_uv_animation.enabled = flag;
        }
    }

    /// <summary>
    /// アニメーションを制御するためのコンポーネントを取得する。
    /// </summary>
    protected void FindControlers()
    {
        m_uv_animation = FindUVAnimationObject();
        m_move_animation = FindControler<Animation>(MOVE_ANIMATION_OBJECT_TAIL_NAME);
        m_model_animator = FindControler<Animator>(MODEL_ANIMATION_OBJECT_TAIL_NAME);
        // Expects a "ctrl_expression" object in the hierarchy; its start position is stored for
        // OnDisable.
        m_face_controll_object = AppSearch.ByName(gameObject.transform, "ctrl_expression").gameObject;
        m_face_controll_object_first_pos = m_face_controll_object.transform.localPosition;
    }

    /// <summary>
    /// 回転カメラから見てエネミーの見てくれを回転させます。
    /// </summary>
    public void RotateEnemyFromCamera(Camera rotation_camera)
    {
        Vector3 angles = rotation_camera.transform.eulerAngles;
        // ゲームの前後の回転にしておく
        angles.y = 180 + angles.y;

        // The position is rotated about the world origin from its current value, then the enemy
        // takes the same orientation.
        transform.position = Quaternion.Euler(angles) * transform.position;
        transform.eulerAngles = angles;
    }

    /// <summary>
    /// モーションアニメーションコンポーネントの取得
    /// </summary>
    public Animation GetMoveAnimationComponent()
    {
        return m_move_animation;
    }

    /// <summary>
    /// アニメーターコンポーネントを取得
    /// </summary>
    public Animator GetModelAnimatorComponent()
    {
        return m_model_animator;
    }

    private T FindControler<T>(string tail_name) where T : Component
    {
        // Looks the object up by the ending of its name; when none is found, null is returned and
        // no component is added.
        Transform move_model_object = AppSearch.EndOfName(transform, tail_name);

        if (move_model_object == null)
        {
            return null;
        }

        T ret = aeGameObject.GetComponent<T>(move_model_object.gameObject);

        // コンポーネントを自身に追加
        if (ret == null)
        {
            ret = aeGameObject.AddComponent<T>(move_model_object.gameObject);
        }

        return ret;
    }

    private Animation FindUVAnimationObject()
    {
        GameObject[] child = aeGameObject.GetAllChildObjects(gameObject).ToArray();
        for (int i = 0; i < child.Length; i++)
        {
            // Needs an exact name match, and returns that object's legacy Animation, which may be
            // null.
            if (child[i].name == UV_ANIMATION_OBJECT_NAME)
            {
                return child[i].animation;
            }
        }
        return null;
    }

    public void StartAttackAnimation()
    {
        this.StartMotion(ATTACK_MOTION_NAME);
    }

    public AppEnemyCollider[] GetEnemyColliderList()
    {
        return m_enemy_collider_list;
    }

    public void SetEnemyColliderList(AppEnemyCollider[] enemy_collider_list)
    {
        m_enemy_collider_list = enemy_collider_list;
    }

    /// <summary>
    /// エネミーオブジェクトのアルファ値を減算回目します。
    /// 1つのレンダラーの中に複数のマテリアルが存在しないとダメです
    /// </summary>
    public void SubtractionAlpha(float diff_alpha)
    {
        // Each material's _MainColor alpha drops by diff_alpha per call, so 1.0 falls to 0.5 after
        // two calls of 0.25; this code does not clamp the value.
        foreach (Material material in m_skinned_mesh_renderer.materials)
        {
            Color color = material.GetColor("_MainColor");
            color.a -= diff_alpha;
            material.SetColor("_MainColor", color);
        }
    }

    public void PlayReaction()
    {
        if (m_uv_animation!=null)
        {
            m_uv_animation.Stop();
            // Any playing face clip is stopped before the damage face is queued, so the damage
            // face plays from its start.
            m_uv_animation.PlayQueued(m_damage_face);
        }

        m_model_animator.Play(DAMAGE_MOTION_NAME);
    }

    public void PlayIdling()
    {
        m_model_animator.Play(IDLE_MOTION_NAME);
    }

    public void SetUVAnimationNames()
    {
        List<string> name_list = new List<string>();

        if (m_uv_animation == null)
        {
            return;
        }
        // Enumerating an Animation yields its AnimationStates. The first becomes the damage face
        // and the second the death face; with a single clip, both use it.
        foreach (AnimationState state in m_uv_animation)
        {
            name_list.Add(state.name);
        }
        if (name_list.Count >= 2)
        {
            m_damage_face = name_list[0];
            m_deth_face = name_list[1];
        }
        else
        {
            m_deth_face = m_damage_face = name_list[0];
        }
    }

    public bool IsMotionEnd()
    {
        // Only StartMotion clears this flag and only Update sets it, so it tracks motions started
        // through StartAttackAnimation, not PlayReaction or PlayIdling.
        return m_flag.IsOn((int)eFlag.MotionEnded);
    }

    public void SetCharacterHeadTransform(Transform character_head_transform)
    {
        m_character_head_transform = character_head_transform;
    }

    public SkinnedMeshRenderer GetSkinnedMeshRenderer()
    {
        return m_skinned_mesh_renderer;
    }

    private void StartMotion(string motion)
    {
        // The timer and flags are reset so that Update measures this motion from zero.
        m_model_animator.Play(motion);
        m_flag.On((int)eFlag.MotionStart);
        m_flag.Off((int)eFlag.MotionEnded);
        m_motion_time = 0.0f;
    }

    public override void OnDestroy()
    {
        // Coroutines are stopped and references dropped so that nothing uses them after
        // destruction.
        StopAllCoroutines();
        base.OnDestroy();
        m_character_head_transform = null;
        m_move_animation = null;
        m_model_animator = null;
        m_uv_animation = null;
        m_skinned_mesh_renderer = null;
        m_enemy_collider_list = null;
    }
}

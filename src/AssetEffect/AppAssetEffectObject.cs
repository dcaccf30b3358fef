/*
 * One pool slot, which is either a sentinel carrying only the StartOrEnd flag or a live effect. A
 * live effect takes its GameObject from the effect cache or instantiates the prefab, then places
 * it relative to a parent or in world space. Each frame it counts down its life, runs fade-in and
 * fade-out, and turns toward a billboard target. Its list links are plain indices that the
 * controller sets. Release runs the release callback, deactivates the object and returns it to the
 * cache under the prefab name, then drops the flags so the slot reads as free.
 */
using UnityEngine;

public class AppAssetEffectObject : aeBase
{
    /// <summary>
    /// Index of the neighbouring slot in the controller's array, or -1 when unlinked; the same
    /// holds for m_next_id.
    /// </summary>
    private int m_prev_id;
    private int m_next_id;
    /// <summary>
    /// Null means a free slot; IsActive reads false.
    /// </summary>
    private aeFlag m_flag;
    private long m_handle_id;
    private GameObject m_object;
    private Transform m_transform;
    private AppEffectAsset.EffectAssetData m_data;
    private Transform m_bii_borad_transform;
    /// <summary>
    /// Remaining life, reduced by delta time scaled by play speed; only counted when the LifeTimer
    /// flag is on.
    /// </summary>
    private float m_life;
    private Fade m_fade_in;
    private Fade m_fade_out;

    /// <summary>
    /// Called once from Release and then cleared.
    /// </summary>
    public CallBack m_call_back_release;

    private enum eFlag
    {
        Active = 0,
        LifeTimer,
        Pause,
        FadeIn,
        FadeOut,
        /// <summary>
        /// Marks a sentinel: always active, never updated, paused or auto-deleted.
        /// </summary>
        StartOrEnd
    }

    struct Fade
    {
        public float Time;
        /// <summary>
        /// Elapsed time of the fade, compared against Time.
        /// </summary>
        public float Timer;
        public float AlphaStart;
        public float AlphaEnd;
        public string SerchMaterialName;
    }

    public AppAssetEffectObject()
    {
        m_call_back_release = null;
        // Puts a new slot into the freed state: handle -1, links -1 and no flags.
        Release();
    }

    public void Create()
    {
        // The sentinel keeps no data, so its priority reads -1.
        m_flag = new aeFlag();

        m_flag.On((int)eFlag.StartOrEnd);
    }

    public bool Create(long handle_id, AppEffectAsset.EffectAssetData data, GameObject root_object, Vector3 position, Vector3 rotation, Vector3 scale, GameObject bill_bord, CallBack release_call_back)
    {
        // キャッシュからこのエフェクトを持ってきて使う
        m_object = aeGameObjectCache.GetGameObject(aeGameObjectCache.eTag.Effect, data.Prefab.name);
        // A cache miss means a fresh instance. Only that path adds the animation component, so a
        // cached object keeps the one it got when first built.
        if (m_object == null)
        {
            // 生成
            m_object = aeGameObject.Copy(data.Prefab);
            AppAssetPrefabSetting.ResetShader(m_object);
            // The name must match the prefab, because Release files the object in the cache under
            // the prefab name.
            m_object.name = data.Prefab.name;

            // アニメーションをActiveにする
            switch (data.Type)
            {
                case eEffectAssetType.Material:
                    AppMaterialEffectComponent mat = m_object.AddComponent<AppMaterialEffectComponent>();
                    mat.PlayAnimation(data.Clip);
                    break;

                case eEffectAssetType.Model:
                    AppAnimationEffectComponent comp = m_object.AddComponent<AppAnimationEffectComponent>();
                    comp.PlayAnimation(data.Clip);
                    break;

                default: break;

            }
        }
        else
        {
            aeGameObject.SetActive(m_object, true);
        }

        // 生成できなかったら、無効
        if (m_object == null)
        {
            // The flag is not replaced on failure, so a free slot stays free.
            return false;
        }

        // Transformの参照
        m_transform = m_object.transform;

        // 変数の設定
        m_handle_id = handle_id;

        // フラグ
        m_flag = new aeFlag();
        // A fresh flag set drops any Pause, fade or timer state left from a previous use of the
        // slot.
        m_flag.On((int)eFlag.Active);
        if (!data.AutoDelete)
        {
            // Such objects survive scene loads, and IsAutoDelete keeps OnChangeScene from removing
            // them.
            aeGameObject.DontDeleteOnLoad(m_object);
        }

        // ライフ
        m_life = data.Life;
        // A life of 0 or less means no timer; the effect then lasts until deleted, evicted or
        // faded out.
        if (m_life > 0f)
        {
            m_flag.On((int)eFlag.LifeTimer);
        }

        m_data = data;

        m_bii_borad_transform = bill_bord != null ? bill_bord.transform : null;

        m_call_back_release = release_call_back;

        // 位置･回転･スケールの設定
        bool is_set_parent = false;
        // Data offsets are added to the requested values, and scale is multiplied per axis unless
        // the data scale is one. For example, (2,2,2) with a data scale of (1,0.5,1) gives
        // (2,1,2).
        position += m_data.Position;
        rotation += m_data.Angle;
        scale = m_data.Scale == Vector3.one ? scale : new Vector3(scale.x * m_data.Scale.x, scale.y * m_data.Scale.y, scale.z * m_data.Scale.z);

        if (root_object != null)
        {
            // 階層トラバースして、対象となる親を探す
            foreach (GameObject obj in aeGameObject.GetAllObjects(root_object))
            {
                // The first object named like AttachTarget in traversal order becomes the parent;
                // with no match, the effect is placed in world space.
                if (m_data.AttachTarget == obj.name)
                {
                    aeGameObject.AddChild(obj, m_object);
                    is_set_parent = true;
                    break;
                }
            }
        }

        if (is_set_parent) // 親がいる
        {
            aeGameObject.SetLocalPosition(m_transform, position);
            aeGameObject.SetLocalEulerAngles(m_transform, rotation);
            aeGameObject.SetLocalScale(m_transform, scale);
        }
        else // 親がいない
        {
            aeGameObject.SetWorldPosition(m_transform, position);
            aeGameObject.SetWorldEulerAngles(m_transform, rotation);
            // Scale is local in both branches.
            aeGameObject.SetLocalScale(m_transform, scale);
        }

        return true;
    }

    public void Release()
    {
        SetPrevID(-1);
        SetNextID(-1);

        // The callback runs before the object is deactivated and cached.
        if (m_call_back_release != null)
        {
            m_call_back_release();
        }

        // アタッチされているオブジェクトの始末
        if (m_object != null)
        {
            aeGameObject.SetActive(m_object, false);
            // m_data is not cleared here, so the slot keeps its last data after release.
            aeGameObjectCache.Regist(aeGameObjectCache.eTag.Effect, m_data.Prefab.name, m_object);

            m_object = null;
        }

        // 各変数
        m_transform = null;

        if (m_flag != null)
        {
            m_flag.Clear();
            m_flag = null;
        }
        m_handle_id = -1;
        m_life = 0;
        m_bii_borad_transform = null;
        m_call_back_release = null;
    }

    public bool IsActive()
    {
        // Sentinels count as active, which keeps the free-slot search off them.
        return m_flag != null ? (m_flag.IsOn((int)eFlag.Active) || m_flag.IsOn((int)eFlag.StartOrEnd)) : false;
    }

    public long GetHandleID()
    {
        return m_handle_id;
    }

    public int GetPrevID()
    {
        return m_prev_id;
    }

    public void SetPrevID(int prev_id)
    {
        m_prev_id = prev_id;
    }

    public int GetNextID()
    {
        return m_next_id;
    }

    public void SetNextID(int next_id)
    {
        m_next_id = next_id;
    }

    public bool IsAutoDelete()
    {
        // False for sentinels; otherwise it follows the effect data.
        return m_data != null && !m_flag.IsOn((int)eFlag.StartOrEnd) ? m_data.AutoDelete : false;
    }

    public int GetPriority()
    {
        return m_data != null ? m_data.Priority : -1;
    }

    public bool Execution()
    {
        // Sentinels never request deletion.
        if (m_flag.IsOn((int)eFlag.StartOrEnd)) return false;

        if (m_object == null)
        {
            // A missing object asks the controller to delete the slot.
            return true;
        }

        float play_speed = GetPlaySpeed();

        // The Pause flag only stops the life countdown; fades and billboarding keep running.
        if (m_flag.IsOn((int)eFlag.LifeTimer)
            && !m_flag.IsOn((int)eFlag.Pause))
        {
            m_life -= aeUnityEngine.aeTime.GetDeltaTime() * play_speed;
            if (m_life <= 0f)
            {
                return true;
            }
        }

        if (m_flag.IsOn((int)eFlag.FadeOut))
        {
            m_fade_out.Timer += aeUnityEngine.aeTime.GetDeltaTime() * play_speed;
            // For example, Time 2, AlphaStart 1, AlphaEnd 0 and Timer 0.5 give alpha 0.75. A Time
            // of 0 or less jumps straight to AlphaEnd and ends the fade in the same frame.
            SetAlpha(Mathf.Lerp(m_fade_out.AlphaStart, m_fade_out.AlphaEnd, m_fade_out.Time > 0 ? m_fade_out.Timer / m_fade_out.Time : 1.0f), m_fade_out.SerchMaterialName);

            if (m_fade_out.Timer >= m_fade_out.Time)
            {
                m_flag.Off((int)eFlag.FadeOut);
                // A finished fade-out ends the effect, unlike a finished fade-in.
                return true;
            }
        }

        if (m_flag.IsOn((int)eFlag.FadeIn))
        {
            m_fade_in.Timer += aeUnityEngine.aeTime.GetDeltaTime() * play_speed;
            // When both fades run, this fade-in value is written last and wins for the frame.
            SetAlpha(Mathf.Lerp(m_fade_in.AlphaStart, m_fade_in.AlphaEnd, m_fade_in.Time > 0 ? m_fade_in.Timer / m_fade_in.Time : 1.0f), m_fade_in.SerchMaterialName);

            if (m_fade_in.Timer >= m_fade_in.Time)
            {
                m_flag.Off((int)eFlag.FadeIn);
            }
        }

        // ビルボード
        if (m_bii_borad_transform != null)
            m_transform.LookAt(m_bii_borad_transform.position);

        return false;
    }

    private float GetPlaySpeed()
    {
        // The global rate for the data's speed category is multiplied by the data's own play
        // speed; both scale life and fade timing.
        return aeSpeedRate.GetRate(m_data.SpeedRate) * m_data.PlaySpeed;
    }

    public bool Pause()
    {
        // For example, a PauseLevel of 2 against a current pause of 1 leaves the effect running.
        // The controller ignores the result.
        if (m_flag.IsOn((int)eFlag.StartOrEnd) || m_data.PauseLevel >= aeObjectTaskManager.GetInstance().GetPause())
        {
            return false;
        }
        m_flag.On((int)eFlag.Pause);
        return true;
    }

    public void Resume()
    {
        m_flag.Off((int)eFlag.Pause);
    }

    /// <summary>
    /// Signature of the release callback, which takes no arguments.
    /// </summary>
    public delegate void CallBack();

    // マテリアルプロパティの色情報を設定
    public void SetColor(Color color, string serch_material_name)
    {
        aeMaterial.SetMaterialColor(aeMaterial.eType.Effect, m_object, color, serch_material_name);
    }

    // マテリアルプロパティのアルファ値を取得
    public float GetAlpha(string serch_material_name)
    {
        return aeMaterial.GetMaterialAlpha(aeMaterial.eType.Effect, m_object, serch_material_name);
    }

    // マテリアルプロパティーのアルファ値を設定
    public void SetAlpha(float alpha, string serch_material_name)
    {
        // Alpha is clamped to 0..1 before it reaches the material.
        if (alpha < 0f) alpha = 0f;
        else if (alpha > 1.0f) alpha = 1.0f;

        aeMaterial.SetMaterialAlpha(aeMaterial.eType.Effect, m_object, alpha, serch_material_name);
    }

    // エフェクトのフェードイン処理
    public void FadeIn(float time, float start_alpha, float end_alpha, string serch_material_name)
    {
        if (start_alpha < 0f) start_alpha = 0f;
        else if (start_alpha > 1.0f) start_alpha = 1.0f;

        if (end_alpha < 0f) end_alpha = 0f;
        else if (end_alpha > 1.0f) end_alpha = 1.0f;

        // The fade is kept non-decreasing. For example, start 0.8 and end 0.3 become 0.3 and 0.3,
        // so nothing visibly changes.
        if (start_alpha > end_alpha) start_alpha = end_alpha;

        m_flag.On((int)eFlag.FadeIn);
        m_fade_in.Time = time;
        // Calling again restarts the fade from Timer 0 with the new values.
        m_fade_in.Timer = 0f;
        m_fade_in.AlphaStart = start_alpha;
        m_fade_in.AlphaEnd = end_alpha;
        m_fade_in.SerchMaterialName = serch_material_name;
    }

    // エフェクトのフェードアウト処理
    public void FadeOut(float time, float start_alpha, float end_alpha, string serch_material_name)
    {
        if (start_alpha < 0f) start_alpha = 0f;
        else if (start_alpha > 1.0f) start_alpha = 1.0f;

        if (end_alpha < 0f) end_alpha = 0f;
        else if (end_alpha > 1.0f) end_alpha = 1.0f;

        // The fade is kept non-increasing by lowering the end to the start.
        if (end_alpha > start_alpha) end_alpha = start_alpha;

        m_flag.On((int)eFlag.FadeOut);
        m_fade_out.Time = time;
        m_fade_out.Timer = 0f;
        m_fade_out.AlphaStart = start_alpha;
        m_fade_out.AlphaEnd = end_alpha;
        m_fade_out.SerchMaterialName = serch_material_name;
    }

    // エフェクトのフェード処理を強制停止
    public void FadeStop()
    {
        // Alpha stays at whatever value the last frame set; an active fade-out will no longer end
        // the effect.
        m_flag.Off((int)eFlag.FadeIn);
        m_flag.Off((int)eFlag.FadeOut);
    }

    // エフェクトのフェードイン処理が実行中かどうか調べる
    public bool IsFadeIn()
    {
        return m_flag.IsOn((int)eFlag.FadeIn);
    }

    // エフェクトのフェードアウト処理が実行中かどうか調べる
    public bool IsFadeOut()
    {
        return m_flag.IsOn((int)eFlag.FadeOut);
    }
}

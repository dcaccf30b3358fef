/*
 * Component that gives its own object the render queue another object, TARGET_OBJECT, currently
 * uses. Awake first records this object's defaults through the base class, then TargetSetting
 * captures the target's materials, or its widget and panel start. SetRenderQueue() reads the
 * target's present value and applies it through the inherited Set path; Awake does not run it, and
 * OnDestroy restores this object's defaults.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("RenderQueue/Copy")]
[ExecuteInEditMode]
public class AppRenderQueueCopy : AppBaseRenderQueue {
    /// <summary>
    /// 用途に直に関係する変数
    /// </summary>
    public GameObject TARGET_OBJECT;
    public int TARGET_MATERIAL_ID;
    //ターゲットオブジェクトのタイプ
    eObjectType m_target_object_type;
    //描画順を代入するためにターゲットのマテリアルを保存
    Material[] m_target_materials;
    //描画順を代入するためにターゲットのUIを保存
    KeyValuePair<int, UIWidget> m_target_ui_data;

    protected override void Awake()
    {
        base.Awake();
        // If TARGET_OBJECT is still null here the target type stays None, and a target assigned
        // later has no effect until TargetSetting is called again.
        TargetSetting();
    }

    public override void OnDestroy()
    {
        ResetRenderQueue();
    }
    //RenderQueueCopyからコールしてください
    /// <summary>
    /// 格納してあるターゲットのRenderQueueを取得して、
    /// データをコピー先に代入します
    /// </summary>
    public void SetRenderQueue()
    {
        if (TARGET_OBJECT == null)
            return;

        switch (m_target_object_type)
        {
            case eObjectType.None:
                break;
            case eObjectType.Material:
                if (TARGET_MATERIAL_ID < 0)
                {
                    TARGET_MATERIAL_ID = 0;
                }
                if (TARGET_MATERIAL_ID >= m_target_materials.Length)
                {
                    TARGET_MATERIAL_ID = m_target_materials.Length - 1;
                }
                // The material's current renderQueue is read, so target changes after
                // TargetSetting are picked up; with no target materials the clamp leaves index -1.
                SETTING_RENDER_QUEUE = m_target_materials[TARGET_MATERIAL_ID].renderQueue ;
                SetRenderQueue(SETTING_RENDER_QUEUE);
                break;
            case eObjectType.UI:
                // Same sum the base class uses for its own widget: the panel start stored by
                // TargetSetting plus the widget's current depth.
                SETTING_RENDER_QUEUE = m_target_ui_data.Key + m_target_ui_data.Value.depth;
                SetRenderQueue(SETTING_RENDER_QUEUE);
                break;
        }
    }
    //RenderQueueCopyからコールしてください

    /// <summary>
    /// ターゲットの情報を取得(ターゲットを代入してから呼んでください)
    /// </summary>
    public void TargetSetting()
    {
        if (TARGET_OBJECT == null)
            return;
        if (TARGET_OBJECT.GetComponent<Renderer>())
        {
            m_target_object_type = eObjectType.Material;
            Material[] materials;
            if (Application.isPlaying)
                materials = TARGET_OBJECT.renderer.materials;
            else
                materials = TARGET_OBJECT.renderer.sharedMaterials;
            //マテリアルすべての情報を保存
            m_target_materials = new Material[materials.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                m_target_materials[i] = materials[i];
            }
        }
        else if (TARGET_OBJECT.GetComponent<UIWidget>())
        {
            m_target_object_type = eObjectType.UI;
            UIWidget widget = TARGET_OBJECT.GetComponent<UIWidget>() ;
            UIPanel panel = GetPanel(widget.transform);
            //今現在のUIデータ保存
            m_target_ui_data = new KeyValuePair<int, UIWidget>(panel.startingRenderQueue, widget);
        }
        else
        {
            m_target_object_type = eObjectType.None;
        }
    }
}

/*
 * Base component that records a GameObject's default render order in Awake and lets subclasses
 * set, offset or restore it. Awake sorts the object into one of three kinds: a Renderer whose
 * materials are handled one by one, a UIWidget whose order is its panel's starting render queue
 * plus its depth, or an unsupported object on which the change methods do nothing. Defaults stay
 * fixed in m_def_render_queue, m_set_render_queue holds the values last applied, and
 * SETTING_RENDER_QUEUE mirrors the selected entry. The change methods act only once Awake has
 * classified the object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class AppBaseRenderQueue : aeMonoBehaviourBase
{
    /// <summary>
    /// 用途に直に関係する変数
    /// </summary>
    public int SETTING_RENDER_QUEUE;
    /// <summary>
    /// Index of the material that Set and Add change; FitMaterialRange clamps it before each use,
    /// which can overwrite a value set in the inspector.
    /// </summary>
    public int MATERIAL_ID;
    /// <summary>
    /// 対象オブジェクトのタイプ
    /// </summary>
    public enum eObjectType
    {
        None,
        //マテリアルが対象
        Material,
        //UIが対象
        UI,
        
    };

    //描画オブジェクトタイプ
    eObjectType m_object_type;
    //変更前データ
    int[] m_def_render_queue;
    //変更済みデータ
    int[] m_set_render_queue;
    //マテリアルデータ
    Material[] m_materials;
    //UIデータ
    KeyValuePair<int, UIWidget> m_ui_data;


    protected virtual void Awake()
    {
        //マテリアル
        if (GetComponent<Renderer>())
        {
            m_object_type = eObjectType.Material;
            Material[] materials;
            // In play mode the renderer's own material instances are edited, so other objects
            // sharing the asset keep their order; in the editor the shared assets are edited
            // directly.
            if (Application.isPlaying)
                materials = renderer.materials;
            else
                materials = renderer.sharedMaterials;
            //マテリアル保存
            m_materials = new Material[materials.Length];
            m_def_render_queue = new int[materials.Length];
            //変更済みデータ保存
            m_set_render_queue = new int[materials.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                m_materials[i] = materials[i];
                //描画順に使うデータを保存
                SETTING_RENDER_QUEUE = m_materials[i].shader.renderQueue;
                m_def_render_queue[i] = SETTING_RENDER_QUEUE;

                m_set_render_queue[i] = SETTING_RENDER_QUEUE;
            }
        }
        //UI
        else if(GetComponent<UIWidget>())
        {
            m_object_type = eObjectType.UI;
            UIWidget widget = GetComponent<UIWidget>();
            // A UIPanel ancestor is required, since a null panel is dereferenced on the next line.
            UIPanel panel = GetPanel(widget.transform);
            //今現在のUIデータ保存
            m_ui_data = new KeyValuePair<int, UIWidget>(panel.startingRenderQueue, widget);
            //UIで使われるパネルのRenderQueueのオフセット値にdepth値を足したもの
            SETTING_RENDER_QUEUE = m_ui_data.Key + m_ui_data.Value.depth;
            //UIを扱うので配列は一つ
            m_def_render_queue = new int[] { SETTING_RENDER_QUEUE };
            //データ保存
            m_set_render_queue = new int[] { SETTING_RENDER_QUEUE };
        }
        //未対応オブジェクト
        else
        {
            m_object_type = eObjectType.None;
        }
    
    }
    protected UIPanel GetPanel(Transform obj)
    {
        // The search starts at the parent, so a panel on the object itself is not returned.
        Transform parent = obj.transform.parent;
        if (parent)
        {
            UIPanel panel = parent.GetComponent<UIPanel>();
            if (panel)
                return panel;

            return GetPanel(parent);
        }

        return null;
    }
    //RenderQueueSettingからコールしてください
    /// <summary>
    /// 設定するデータを受け取り、値を変更します
    /// </summary>
    /// <param name="render_queue"></param>
    public void SetRenderQueue(int render_queue)
    {
        switch (m_object_type)
        {
            case eObjectType.None:
                break;
            case eObjectType.Material:
                FitMaterialRange();
                //選択した物だけ書き換える
                for (int i = 0; i < m_materials.Length; i++)
                {
                    // Every material except the selected one goes back to its default, e.g.
                    // defaults {2000, 3000}, MATERIAL_ID 1 and 3100 give {2000, 3100}.
                    int set_queue = m_def_render_queue[i];
                    if (i == MATERIAL_ID)
                        set_queue = render_queue;
                    m_materials[i].renderQueue = set_queue;

                    m_set_render_queue[i] = set_queue;
                }
                SETTING_RENDER_QUEUE = render_queue;
                break;
            case eObjectType.UI:
                // Depth is chosen so that panel start plus depth equals the requested queue: key
                // 3000 and 3005 give depth 5.
                m_ui_data.Value.depth = render_queue - m_ui_data.Key;

                m_set_render_queue[0] = render_queue;
                SETTING_RENDER_QUEUE = render_queue;
                break;
        }
    }
    //RenderQueueSettingからコールしてください
    /// <summary>
    /// 加算するデータを受け取り、描画順の値を加算します
    /// </summary>
    /// <param name="render_queue"></param>
    public void AddRenderQueue(int render_queue)
    {
        switch (m_object_type)
        {
            case eObjectType.None:
                break;
            case eObjectType.Material:
                FitMaterialRange();
                //選択した物だけ書き換える
                for (int i = 0; i < m_materials.Length; i++)
                {
                    int set_queue = m_def_render_queue[i];
                    if (i == MATERIAL_ID)
                    {
                        //デフォルトの値に加算
                        SETTING_RENDER_QUEUE = m_def_render_queue[i] + render_queue;
                        set_queue = SETTING_RENDER_QUEUE;
                    }
                    m_materials[i].renderQueue =  set_queue;

                    m_set_render_queue[i] = set_queue;
                }
                break;
            case eObjectType.UI:
                SETTING_RENDER_QUEUE = m_def_render_queue[0] + render_queue;
                m_ui_data.Value.depth = SETTING_RENDER_QUEUE - m_ui_data.Key;
                m_set_render_queue[0] = SETTING_RENDER_QUEUE;
                break;
        }
    }
    //RenderQueueSettingからコールしてください
    /// <summary>
    /// マテリアルデータ、UIのデータの変更をクリアします
    /// </summary>
    public void ResetRenderQueue()
    {
        switch (m_object_type)
        {
            case eObjectType.None:
                break;
            case eObjectType.Material:
                FitMaterialRange();
                for (int i = 0; i < m_materials.Length; i++)
                {
                    if (i == MATERIAL_ID)
                        SETTING_RENDER_QUEUE = m_def_render_queue[i];
                    m_materials[i].renderQueue = m_def_render_queue[i];

                    m_set_render_queue[i] = m_def_render_queue[i];
                }
                break;
            case eObjectType.UI:
                // Depth returns to its Awake value, computed as the default minus the stored panel
                // start.
                m_ui_data.Value.depth = m_def_render_queue[0] - m_ui_data.Key;
                SETTING_RENDER_QUEUE = m_def_render_queue[0];
                m_set_render_queue[0] = SETTING_RENDER_QUEUE;
                break;
        }
    }
    /// <summary>
    /// Returns the stored array itself, so changes by the caller alter it; Awake leaves it
    /// unassigned for objects of type None.
    /// </summary>
    public int[] GetRenderQueue()
    {
        return m_set_render_queue;
    }
    public int GetRenderObjectCount()
    {
        switch (m_object_type)
        {
            default:
            case eObjectType.None:
                break;
            case eObjectType.Material:
                return m_materials.Length;
            case eObjectType.UI:
                return 1;
        }
        return 0;

    }
    public Object GetSelectObject()
    {
        switch (m_object_type)
        {
            default:
            case eObjectType.None:
                break;
            case eObjectType.Material:
                FitMaterialRange();
                return m_materials[MATERIAL_ID];
            case eObjectType.UI:
                return m_ui_data.Value;
        }
        return null;

    }
    public eObjectType GetObjectType()
    {
        return m_object_type;
    }
    /// <summary>
    /// Clamps MATERIAL_ID into 0..Length-1, so 5 with two materials becomes 1; with no materials it
    /// ends at -1.
    /// </summary>
    void FitMaterialRange()
    {
        if (MATERIAL_ID < 0)
        {
            MATERIAL_ID = 0;
        }
        if (MATERIAL_ID>= m_materials.Length)
        {
            MATERIAL_ID = m_materials.Length - 1;
        }
    }
}

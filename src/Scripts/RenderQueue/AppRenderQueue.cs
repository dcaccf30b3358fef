/*
 * Component that, when Start runs, either adds RENDER_QUEUE to the object's default render queue
 * or sets it outright, as SETTING_TYPE selects, and restores the defaults when destroyed.
 */
using UnityEngine;

[AddComponentMenu("RenderQueue/Setting")]
[ExecuteInEditMode]
public class AppRenderQueue : AppBaseRenderQueue
{
    public enum eSettingType
    {
        Add,
        Set,
    }


    public eSettingType SETTING_TYPE;
    public int RENDER_QUEUE;

    void Start ()
    {
        SetRenderQueue();
    }
    public override void OnDestroy()
    {
        ResetRenderQueue();
    }
    public void SetRenderQueue()
    {
        switch (SETTING_TYPE)
        {
            case eSettingType.Add:
                AddRenderQueue(RENDER_QUEUE);
                break;
            case eSettingType.Set:
                SetRenderQueue(RENDER_QUEUE);
                break;
        }
    }
}

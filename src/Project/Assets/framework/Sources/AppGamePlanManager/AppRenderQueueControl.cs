/*
 * Lazily created singleton component that orders registered objects for rendering. AddGameObject
 * stores each root with the object list returned for it at that moment. Each UpdateRenderQueue
 * call ranks every root by its camera distance weighted by the average _MainColor alpha. It then
 * adds rank × m_queue_value to every material's base render queue under that root. Without a
 * camera, every rank is 0.
 */
using UnityEngine;
using System.Collections.Generic;

//RenderQueue制御
public class AppRenderQueueControl : MonoBehaviour
{
    #region member

    static AppRenderQueueControl m_instance = null;

    Transform m_camera = null;
    
    Dictionary<GameObject, List<GameObject>> m_object_list = new Dictionary<GameObject, List<GameObject>>();
    List<GameObject> m_root_list = new List<GameObject>();

    //RenderQueue数
    int m_queue_value = 100;
    #endregion

    #region this class methods

    //インスタンス取得
    private static AppRenderQueueControl GetInstance()
    {
        // Unity's bool conversion also treats a destroyed instance as missing, so a new object is
        // created in that case.
        if (!m_instance)
        {
            GameObject game_object = aeGameObject.Create("__AppRenderQueueControl");
            m_instance = game_object.AddComponent<AppRenderQueueControl>();
        }
        return m_instance;
    }

    //ゲームオブジェクトを追加
    public static void AddGameObject(GameObject game_object)
    {
        // Adding the same root twice has no effect.
        if (GetInstance().m_root_list.Contains(game_object)) return;
        GetInstance().m_root_list.Add(game_object);
        // The list returned here is kept and never queried again by UpdateRenderQueue.
        GetInstance().m_object_list.Add(game_object, aeGameObject.GetAllObjects(game_object));
    }

    //ゲームオブジェクトを削除
    public static void RemoveGameObject(GameObject game_object)
    {
        if (!GetInstance().m_root_list.Contains(game_object)) return;
        GetInstance().m_root_list.Remove(game_object);
        GetInstance().m_object_list.Remove(game_object);
    }

    //カメラを設定
    public static void SetCamera(Transform camera)
    {
        GetInstance().m_camera = camera;
    }

    //RenderQueueを設定
    public static void SetRenderQueueValue( int value )
    {
        GetInstance().m_queue_value = value;
    }

    //更新
    public static void UpdateRenderQueue()
    {
        if (GetInstance().m_root_list.Count > 0)
        {
            foreach (KeyValuePair<GameObject, List<GameObject>> obj in GetInstance().m_object_list)
            {
                int render_queue = GetQueueValue(obj.Key, GetInstance().m_root_list);
                SetRenderQueue(render_queue, obj.Value);
            }
        }
    }

    //RenderQueue設定
    private static void SetRenderQueue(int queue, List<GameObject> objects)
    {
        foreach (GameObject obj in objects)
        {
            if (obj.renderer)
            {
                // Unity's renderer.materials returns per-renderer material instances, so the
                // changed queues affect only this renderer.
                Material[] mtrs = obj.renderer.materials;
                if (mtrs.Length > 0)
                {
                    for (int m_index = 0; m_index < mtrs.Length; m_index++)
                    {
                        // The base is the shader's queue unless an AppRenderQueue component whose
                        // MATERIAL_ID equals this index supplies a stored value. For example, a
                        // base of 3000 with rank 2 and m_queue_value 100 gives 3200.
                        int default_queue = mtrs[m_index].shader.renderQueue;
                        //RenderQueueが指定されていた場合は保存されている値に。
                        if (obj.GetComponent<AppRenderQueue>())
                        {
                            AppRenderQueue[] all_change_queue = obj.GetComponents<AppRenderQueue>();
                            foreach (AppRenderQueue change_queue in all_change_queue)
                            {
                                if (change_queue.MATERIAL_ID == m_index)
                                {
                                    // The stored queue array is indexed by the material's position
                                    // as well.
                                    default_queue = change_queue.GetRenderQueue()[m_index];
                                }
                            }
                        }
                       
                        mtrs[m_index].renderQueue = default_queue + queue;
                    }
                }
            }
        }
    }

    //アルファ値取得
    private static float GetAlpha(List<GameObject> objects)
    {
        float alpha = 0.0f;
        int alpha_count = 0;

        foreach (GameObject obj in objects)
        {
            if( obj.renderer ) {
                Material[] mtrs = obj.renderer.materials;
                if (mtrs.Length > 0)
                {
                    for( int i=0; i<mtrs.Length; i++ ) {
                        alpha += mtrs[i].GetColor( "_MainColor" ).a;
                        alpha_count++;
                    }
                }
            }
        } 

        // Objects with no materials count as alpha 1, so their plain distance is used.
        if( alpha_count > 0 ) {
            return alpha / alpha_count;
        }
        return 1.0f;
    }

    //RenderQueueの値を設定
    private static int GetQueueValue( GameObject target, List<GameObject> list )
    {
        // With no camera set, the offset is 0 and the materials return to their base queues.
        if( !GetInstance().m_camera ) return 0;

        float z = Vector3.Distance( target.transform.position, GetInstance().m_camera.position ) * GetAlpha( m_instance.m_object_list[target] );
        int value = 0;

        for (int i = 0; i < list.Count; i++)
        {
            GameObject list_object = list[i];
            if( list_object == target ) continue;
            
            float list_z = Vector3.Distance(list_object.transform.position, GetInstance().m_camera.position) * GetAlpha(m_instance.m_object_list[list_object]);

            // The rank counts the other roots that are strictly farther by weighted distance. For
            // weighted distances of 5, 10 and 20, the ranks are 2, 1 and 0, so nearer roots get
            // higher queues, and equal distances get equal ranks.
            if (z < list_z)
            {
                value++;
            }
        }

        return value * GetInstance().m_queue_value;
    }

    #endregion
}

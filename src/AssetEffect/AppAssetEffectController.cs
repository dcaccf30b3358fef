/*
 * Manages a fixed pool of AppAssetEffectObject slots, chained into a doubly linked list by array
 * index. Slot 0 is the head sentinel and slot 1 the tail sentinel, and live effects are linked
 * between them in the order they were added. Create scans round-robin from a cursor for a free
 * slot. When the pool is full, it evicts the active effect with the largest Priority number,
 * provided that number is above the new effect's. Execution and OnChangeScene walk the list from
 * the head, while handle-based calls find their slot by a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppAssetEffectController : aeBase
{
    private const int HEADER_INDEX = 0;
    private const int TAIL_INDEX = 1;

    private AppAssetEffectObject[] m_effects;
    private int m_active_count;
    /// <summary>
    /// Round-robin cursor where the next free-slot search starts; it carries over between calls.
    /// </summary>
    private int m_effect_id;
    /// <summary>
    /// Next handle to hand out; it grows by one per successful Create.
    /// </summary>
    private long m_handle_id;
    /// <summary>
    /// Billboard targets cached by name until OnChangeScene clears them.
    /// </summary>
    private Dictionary<string, GameObject> m_bill_borads;

    public AppAssetEffectController(uint create_count)
    {
        // The two extra slots are the head and tail sentinels, so usable capacity equals
        // create_count.
        create_count += 2; // 先頭と最後を作成

        if (create_count > 0)
        {
            m_effects = new AppAssetEffectObject[create_count];
            for (int i = 0; i < create_count; i++)
            {
                m_effects[i] = new AppAssetEffectObject();
            }
        }
        m_active_count = 0;
        m_effect_id = 0;
        m_handle_id = 0;
        m_bill_borads = new Dictionary<string, GameObject>();
        // The head links to the tail and the tail back to the head, which makes an empty list. A
        // sentinel's prev or next of -1 marks the list ends.
        Create(HEADER_INDEX, -1, TAIL_INDEX);
        Create(TAIL_INDEX, HEADER_INDEX, -1);
    }

    public override void Dispose()
    {
        base.Dispose();

        if (m_effects != null)
        {
            for (int i = 0; i < m_effects.Length; i++)
            {
                // Active slots include the sentinels, so they are released here too. Inactive
                // slots were already released when they were deleted.
                if (m_effects[i].IsActive())
                {
                    m_effects[i].Release();
                    m_effects[i] = null;
                }
            }
            m_effects = null;
        }
        m_active_count = 0;
        m_effect_id = 0;
        m_handle_id = 0;
    }

    public int GetActiveCount()
    {
        return m_active_count;
    }

    private void Create(int index, int prev_id, int next_id)
    {
        m_effects[index].Create();
        m_effects[index].SetPrevID(prev_id);
        m_effects[index].SetNextID(next_id);

        // Each sentinel setup advances the cursor, so after the constructor the first search
        // starts at slot 2.
        m_effect_id++;
    }

    public long Create(AppEffectAsset.EffectAssetData data, GameObject root_object, Vector3 position, Vector3 rotation, Vector3 scale, AppAssetEffectObject.CallBack release_call_back)
    {
        // A missing effect asset gives -1 without touching the pool.
        if (data == null) return -1;

        // Eviction candidate: the first active slot whose Priority number exceeds the new one's,
        // replaced later only by a strictly larger number. For example, with a full pool holding
        // 3, 5, 5 and a new effect of 4, the first 5 met from the cursor is chosen. A new effect
        // of 5 finds no candidate.
        int priority_id = -1;
        for (int i = 0; i < m_effects.Length; i++)
        {
            bool is_regist = false;
            // Sentinels count as active and report priority -1, so they are never filled here.
            if (!m_effects[m_effect_id].IsActive()) // 以下に記述する条件は、使ってないものがあったら関係ない
            {
                is_regist = m_effects[m_effect_id].Create(m_handle_id, data, root_object, position, rotation, scale, GetBillBoradObject(data.BillboardTarget), release_call_back);

            }
            else if (priority_id == -1)
            {
                if (m_effects[m_effect_id].GetPriority() > data.Priority) priority_id = m_effect_id;
            }
            else if (m_effects[m_effect_id].GetPriority() > m_effects[priority_id].GetPriority()) priority_id = m_effect_id;

            // The new slot goes to the list tail, and the cursor moves past it so the next search
            // begins with the following slot.
            if (is_regist)
            {
                SortForAdd(m_effect_id);

                m_effect_id++;
                if (m_effect_id >= m_effects.Length) m_effect_id = 0;

                m_active_count++;
                long handle_id = m_handle_id++;

                return handle_id;
            }

            // The cursor wraps to 0 after the last slot; one full lap visits every slot once.
            m_effect_id++;
            if (m_effect_id >= m_effects.Length) m_effect_id = 0;
        }

        // もう空きがなくて、優先順位が高いものがあるか確認
        if (priority_id != -1)
        {
            // 古くて優先順位の低いものを削除
            DeleteList(priority_id);

            // 末尾に追加
            SortForAdd(priority_id);

            // 生成登録
            m_effects[priority_id].Create(m_handle_id, data, root_object, position, rotation, scale, GetBillBoradObject(data.BillboardTarget), release_call_back);
            // The eviction above already decremented the count, so the count stays unchanged
            // overall.
            m_active_count++;
            long handle_id = m_handle_id++;

            return handle_id;
        }

        return -1; // もう作れないよ
    }

    /**
    * get bill borad object
    */
    private GameObject GetBillBoradObject(string name)
    {
        // Null or empty names mean no billboard.
        if (string.IsNullOrEmpty(name)) return null;
        if (m_bill_borads.ContainsKey(name))
        {
            return m_bill_borads[name];
        }
        else
        {
            // A lookup that finds nothing is cached as null as well, so it is not retried until
            // OnChangeScene.
            m_bill_borads.Add(name, aeGameObject.GetObject(name, false));
            return m_bill_borads[name];
        }
    }

    private void DeleteList(int index)
    {
        // Unlinking must come before Release, because Release resets the slot's own prev and next
        // to -1.
        if (index != -1 && m_effects[index].IsActive())
        {
            // ソート
            SortForDelete(index);

            // 解放
            m_effects[index].Release();

            m_active_count--;
        }
    }

    /// <summary>
    /// Appends just before the tail. For example, with H&lt;-&gt;A&lt;-&gt;T, adding B sets
    /// B.prev=A, B.next=T, A.next=B and T.prev=B.
    /// </summary>
    private void SortForAdd(int index)
    {
        if (index >= 0 && index < m_effects.Length)
        {
            int prev_id = m_effects[TAIL_INDEX].GetPrevID();
            int next_id = TAIL_INDEX;

            m_effects[index].SetPrevID(prev_id);
            m_effects[index].SetNextID(next_id);

            if (prev_id >= 0 && prev_id < m_effects.Length)
            {
                m_effects[prev_id].SetNextID(index);
            }

            if (next_id >= 0 && next_id < m_effects.Length)
            {
                m_effects[next_id].SetPrevID(index);
            }
        }
    }

    /// <summary>
    /// Joins the slot's neighbours to each other; the slot's own links are left for Release to
    /// clear.
    /// </summary>
    private void SortForDelete(int index)
    {
        if (index >= 0 && index < m_effects.Length)
        {
            int prev_id = m_effects[index].GetPrevID();
            int next_id = m_effects[index].GetNextID();

            if (prev_id >= 0 && prev_id < m_effects.Length)
            {
                m_effects[prev_id].SetNextID(next_id);
            }

            if (next_id >= 0 && next_id < m_effects.Length)
            {
                m_effects[next_id].SetPrevID(prev_id);
            }
        }
    }

    public void Delete(long handle_id)
    {
        DeleteList(GetEffectIndex(handle_id));
    }

    public void Delete()
    {
        for (int i = 0; i < m_effects.Length; i++)
        {
            if (!m_effects[i].IsActive()) continue;
            DeleteList(i);
        }
        m_active_count = 0;
        // Handles restart at 0 after this call, so a handle kept from before can match a later
        // effect.
        m_handle_id = 0;
    }

    public void OnChangeScene()
    {
        // The walk follows next links from the head and stops once the index leaves 1..Length-1.
        // That happens after the tail, whose next is -1, has been visited, and the tail itself
        // does nothing here.
        int index = m_effects[HEADER_INDEX].GetNextID();

        while ((index > HEADER_INDEX || index < TAIL_INDEX)
             && (index > 0 && index < m_effects.Length))
        {
            // The next index is read before any deletion, because DeleteList clears this slot's
            // links.
            int next_index = m_effects[index].GetNextID();

            // Only effects whose data asks for auto delete are removed; the others stay linked
            // across the scene change.
            if (m_effects[index].IsAutoDelete())
            {
                DeleteList(index);
            }
            index = next_index;
        }
        // Cached billboard objects may belong to the old scene, so the next lookups search again.
        m_bill_borads.Clear();
    }

    public void Execution()
    {
        int index = m_effects[HEADER_INDEX].GetNextID();

        while ((index > HEADER_INDEX || index < TAIL_INDEX)
             && (index > 0 && index < m_effects.Length))
        {
            int next_index = m_effects[index].GetNextID();

            // A true result means the life ran out, a fade-out finished or the object is gone, and
            // the slot is freed at once.
            if (m_effects[index].Execution())
            {
                DeleteList(index);
            }
            index = next_index;
        }
    }

    public void PauseInitializeProcess()
    {
        for (int i = 0; i < m_effects.Length; i++)
        {
            if (!m_effects[i].IsActive()) continue;
            // Each effect decides for itself whether to pause, based on its pause level.
            m_effects[i].Pause();
        }
    }

    public void PauseTerminateProcess()
    {
        for (int i = 0; i < m_effects.Length; i++)
        {
            if (!m_effects[i].IsActive()) continue;
            m_effects[i].Resume();
        }
    }

    /// <summary>
    /// Linear scan over all slots that returns the first active slot holding the handle, or -1 when
    /// none does.
    /// </summary>
    public int GetEffectIndex(long handle_id)
    {
        for (int i = 0; i < m_effects.Length; i++)
        {
            if (m_effects[i].IsActive() && m_effects[i].GetHandleID() == handle_id) return i;
        }
        return -1;
    }

    public void SetColor(long handle_id, Color color, string serch_material_name)
    {
        int id = GetEffectIndex(handle_id);
        if (id != -1)
        {
            m_effects[id].SetColor(color, serch_material_name);
        }
    }

    public float GetAlpha(long handle_id, string serch_material_name)
    {
        int id = GetEffectIndex(handle_id);
        // An unknown handle reads as alpha 0.
        if (id == -1) return 0;

        return m_effects[id].GetAlpha(serch_material_name);
    }

    public void SetAlpha(long handle_id, float alpha, string serch_material_name)
    {
        int id = GetEffectIndex(handle_id);
        // Unknown handles are ignored silently here and in the other per-handle setters.
        if (id != -1)
        {
            m_effects[id].SetAlpha(alpha, serch_material_name);
        }
    }

    public void FadeIn(long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name)
    {
        int id = GetEffectIndex(handle_id);
        if (id != -1)
        {
            m_effects[id].FadeIn(time, start_alpha, end_alpha, serch_material_name);
        }
    }

    public void FadeOut(long handle_id, float time, float start_alpha, float end_alpha, string serch_material_name)
    {
        int id = GetEffectIndex(handle_id);
        if (id != -1)
        {
            m_effects[id].FadeOut(time, start_alpha, end_alpha, serch_material_name);
        }
    }

    public void FadeStop(long handle_id)
    {
        int id = GetEffectIndex(handle_id);
        if (id != -1)
        {
            m_effects[id].FadeStop();
        }
    }

    public bool IsFadeIn(long handle_id)
    {
        int id = GetEffectIndex(handle_id);
        return id != -1 ? m_effects[id].IsFadeIn() : false;
    }

    public bool IsFadeOut(long handle_id)
    {
        int id = GetEffectIndex(handle_id);
        return id != -1 ? m_effects[id].IsFadeOut() : false;
    }
}

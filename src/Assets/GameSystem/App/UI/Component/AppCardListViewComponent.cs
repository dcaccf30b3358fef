/*
 * A scroll view that lays out card items in a fixed grid and keeps GameObjects only for slots near
 * the visible area. It asks an AppCardListCreator for items and hands released slots back to it.
 * Initialize sizes a scroll widget for the whole grid, computes each slot's local position,
 * instantiates the first screenful plus a buffer, and positions the content. SetDragAmount and
 * MoveRelative keep a view rectangle in step with the content position. When a drag ends, Complete
 * finds the new first or last visible index, releases far slots and fills nearby ones through
 * CheckObject. The component stays disabled until Initialize has run, and DeleteObject removes one
 * slot by shifting later items forward.
 */
using System;
using UnityEngine;

/// <summary>
/// getIndex
/// getObject
/// settingObject
/// を引っ張ってくる
/// </summary>
public class AppCardListViewComponent : aeUIScrollViewComponent
{
    #region Define
    /// <summary>
    /// One grid slot: its fixed local position in the scroll object and the item currently placed
    /// there, or null when it has none.
    /// </summary>
    public class TableViewData
    {
        public Vector3 LOCAL_POSITION;
        public GameObject INSTANCE;

        /// <summary>
        /// 矩形内にいるかどうか.
        /// </summary>
        public bool IsInBounds(Bounds bounds)
        {
            // The comparison is strict, so a slot exactly on the edge of the view rectangle counts
            // as outside; only x and y are compared.
            return Mathf.Abs(bounds.center.x - LOCAL_POSITION.x) < bounds.extents.x
            && Mathf.Abs(bounds.center.y - LOCAL_POSITION.y) < bounds.extents.y;
        }

        /// <summary>
        /// コンテンツを表示する場合.
        /// </summary>
        public void SetInstanceInTransform(GameObject instance)
        {
            INSTANCE = instance;
            // Scale is reset to one and the item is moved to this slot's position, because pooled
            // items arrive from other slots or from under the table view.
            INSTANCE.transform.localScale = Vector3.one;
            INSTANCE.transform.localPosition = LOCAL_POSITION;
        }

        /// <summary>
        /// コンテンツを表示しない場合.
        /// </summary>
        public void ReleaseInstance()
        {
            // Only deactivates and forgets the item; returning it to the pool is done by the
            // creator's OnInstanceReleased.
            if (INSTANCE != null)
            {
                INSTANCE.SetActive(false);
                INSTANCE = null;
            }
        }
    }
    #endregion

    #region Variables
    /// <summary>
    /// In order: the gap between cells, cells per row when scrolling vertically, extra slots kept
    /// instantiated beyond the visible ones, and the size of one cell.
    /// </summary>
    public Vector2 SPACING_SIZE = Vector2.zero;
    public int LINE_COUNT = 3;
    public int BUFFER_COUNT = 15;
    public Vector2 RECT_SIZE = new Vector2(240f, 240f);
    #endregion

    #region Local Variables
    private bool m_is_initialized = false;
    protected TableViewData[] m_table_view_data;
    /// <summary>
    /// The number of slots Complete assumes lie between the first and last visible index.
    /// </summary>
    private int VIEW_COUNT = 12;
    protected int m_view_first_index;
    protected int m_view_last_index;
    private int m_row_count;
    /// <summary>
    /// The view rectangle in scroll-content space, centered on the negated content position and
    /// sized to the panel.
    /// </summary>
    protected Bounds m_view_bounds;
    protected AppCardListCreator m_target;
    private Transform m_trans;
    /// <summary>
    /// The last drag or move amount along the scroll axis, set by SetDragAmount and MoveRelative.
    /// </summary>
    protected float m_delta_move;
    /// <summary>
    /// The content position at the end of the previous handled drag; OnScrollEnd compares against
    /// it to get the scroll direction.
    /// </summary>
    private Vector3 m_drag_before_pos;
    #endregion

    protected override void OnEnable()
    {
        // Enabling before Initialize turns the component back off, so scrolling logic never runs
        // without slot data.
        if (!m_is_initialized)
        {
            this.enabled = false;
            return;
        }

        base.OnEnable();
    }

    /// <summary>
    /// リセット.
    /// </summary>
    public void Reset()
    {
        // Requires that Initialize has run at least once, since m_trans is only assigned there.
        if (m_scroll_object != null)
        {
            aeGameObject.Delete(m_scroll_object);
        }

        m_scroll_object = null;
        m_view_first_index = 0;
        m_view_last_index = 0;
        m_trans.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(AppCardListCreator target)
    {
        if (target == null)
        {
            this.enabled = false;
            return;
        }

        m_target = target;
        m_trans = transform;
        int length = target.GetTableItemCount(this);
        // Rounds up, so 10 items with LINE_COUNT 3 give 4 rows.
        m_row_count = (length + LINE_COUNT - 1) / LINE_COUNT;

        // TableViewData初期化.
        m_table_view_data = new TableViewData[length];

        for (int i = 0; i < m_table_view_data.Length; i++)
        {
            m_table_view_data[i] = new TableViewData();
        }

        // スクロールオブジェクト生成.
        InitializeTableArea();

        // TableViewData設定.
        InitializeTableItems();

        // 上から作成.
        InitializeTableView();

        // The component is marked initialized before it is enabled, so OnEnable passes through
        // instead of disabling it again.
        m_is_initialized = true;

        if (!this.enabled)
        {
            this.enabled = true;
        }

        // スクロールバーの更新.
        UpdateScrollbars(true);
        // Sets content y to half the panel height minus half the scroll widget height; for
        // example, heights 720 and 1000 give 360 - 500 = -140. The scroll bars and the transform
        // both get this value.
        SetDragAmount(m_trans.localPosition.x, (panel.height / 2f) - (m_scroll_widget.height / 2f), true);
        m_trans.localPosition = new Vector3(m_trans.localPosition.x, (panel.height / 2f) - (m_scroll_widget.height / 2f), 0);
        SetScrollWidgetDepthLowValue();
        // Recorded so the first OnScrollEnd measures from this position.
        m_drag_before_pos = m_trans.localPosition;
    }

    /// <summary>
    /// Tableの領域の初期化.
    /// </summary>
    protected void InitializeTableArea()
    {
        // Along the scroll axis the size counts rows, across it LINE_COUNT cells, plus the margin
        // constants. Vertical scrolling with zero spacing, 240-pixel cells, 3 per row and 4 rows
        // gives 720 plus the left and right margins wide, and 960 plus the top and bottom margins
        // high.
        int width = (int)((movement == UIScrollView.Movement.Vertical ? ((int)SPACING_SIZE.x * (LINE_COUNT - 1)) : ((int)SPACING_SIZE.x * (m_row_count - 1))) + (RIGHT_DIFFERENCE + LEFT_DIFFERENCE));
        int height = (movement == UIScrollView.Movement.Vertical ? ((int)SPACING_SIZE.y * (m_row_count - 1)) : ((int)SPACING_SIZE.y * (LINE_COUNT - 1))) + (TOP_DIFFERENCE + DOWN_DIFFERENCE);

        width += movement == UIScrollView.Movement.Vertical ? (int)(RECT_SIZE.x * LINE_COUNT) : (int)(RECT_SIZE.x * m_row_count);
        height += movement == UIScrollView.Movement.Vertical ? (int)(RECT_SIZE.y * m_row_count) : (int)(RECT_SIZE.y * LINE_COUNT);

        CreateScrollObject(width, height);
    }

    /// <summary>
    /// スクロールオブジェクトの生成.
    /// </summary>
    private void CreateScrollObject(int width, int height)
    {
        // An existing scroll object is reused; Reset deletes it, so the next Initialize creates a
        // new one.
        if (m_scroll_object == null)
        {
            m_scroll_object = aeGameObject.Create(SCROLL_OBJECT_NAME);
            m_scroll_object.transform.parent = m_trans;
            m_scroll_object.transform.localScale = Vector3.one;
            m_scroll_object.transform.localPosition = Vector3.zero;
            m_scroll_widget = aeGameObject.AddComponent<UIWidget>(m_scroll_object);
        }

        // The widget is never smaller than the panel clip region, so the drag collider covers the
        // whole visible area even for short lists.
        m_scroll_widget.height = panel.baseClipRegion.w > height ? (int)panel.baseClipRegion.w : height;
        m_scroll_widget.width = panel.baseClipRegion.z > width ? (int)panel.baseClipRegion.z : width;

        BoxCollider collider = m_scroll_object.GetComponent<BoxCollider>();

        if (collider == null)
        {
            collider = m_scroll_object.AddComponent<BoxCollider>();
        }

        collider.size = new Vector3(m_scroll_widget.width, m_scroll_widget.height, 0);

        // DragComponent追加.
        UIDragScrollView drag = m_scroll_object.GetComponent<UIDragScrollView>();

        if (drag == null)
        {
            drag = m_scroll_object.AddComponent<UIDragScrollView>();
        }

        drag.scrollView = this;
        // Drag end is routed to OnScrollEnd, which moves slots in and out after scrolling.
        onDragFinished = OnScrollEnd;
    }

    /// <summary>
    /// Tableに格納する要素の初期化.
    /// </summary>
    protected void InitializeTableItems()
    {
        Transform scroll_trans = m_scroll_object.transform;
        Bounds scroll_region = NGUIMath.CalculateRelativeWidgetBounds(scroll_trans, scroll_trans);
        m_view_bounds = new Bounds();
        // Starts at the region's left edge plus LEFT_DIFFERENCE with y lowered by TOP_DIFFERENCE,
        // then offsets by half a cell so each stored position is a cell center.
        Vector3 local_position = scroll_region.extents - scroll_region.center;
        local_position.x *= -1;
        local_position.x += LEFT_DIFFERENCE;
        local_position.y -= TOP_DIFFERENCE;

        Vector3 local_value = local_position;

        local_position.y -= RECT_SIZE.y / 2;
        local_position.x += RECT_SIZE.x / 2;

        for (int i = 0; i < m_table_view_data.Length; i++)
        {
            m_table_view_data[i].LOCAL_POSITION = local_position;

            // Slots fill row by row. After the last cell in a row (for example i = 2 with
            // LINE_COUNT 3), y steps down one cell plus spacing and x returns to the first column;
            // otherwise x steps right.
            if ((i % LINE_COUNT) + 1 == LINE_COUNT)
            {
                local_position.y -= RECT_SIZE.y + SPACING_SIZE.y;
                local_position.x = local_value.x + (RECT_SIZE.x / 2);
            }
            else
            {
                local_position.x += RECT_SIZE.x + SPACING_SIZE.x;
            }
        }
    }

    /// <summary>
    /// Tableの作成.
    /// </summary>
    protected void InitializeTableView()
    {
        // Creates items for each row that fits in the view length. From the first item of the
        // first row that does not fit, it creates items up to that index plus BUFFER_COUNT.
        m_view_first_index = 0;
        UpdateViewRect();
        float bound_len = movement == UIScrollView.Movement.Vertical ? m_view_bounds.size.y : m_view_bounds.size.x;
        float view_len = 0.0f;

        for (int i = 0; i < m_table_view_data.Length; i++)
        {
            if (i % LINE_COUNT == 0)
            {
                // view_len grows by one cell per new row. With 240-pixel cells, a 720-high view
                // and 3 per row, rows give 240, 480 and 720: items 0 to 5 are created in the first
                // branch, index 6 becomes m_view_last_index, and items 6 to 21 come from the inner
                // loop.
                view_len += movement == UIScrollView.Movement.Vertical ? RECT_SIZE.y : RECT_SIZE.x;
            }

            if (bound_len > view_len)
            {
                CheckObject(i);
                continue;
            }

            m_view_last_index = i;

            // The inner loop runs through the remaining indices, skipping those past
            // m_view_last_index + BUFFER_COUNT, and the outer loop ends after it.
            for (; i < m_table_view_data.Length; i++)
            {
                if ((m_view_last_index + BUFFER_COUNT) < i)
                {
                    continue;
                }

                CheckObject(i);
            }

            break;
        }
    }

    /// <summary>
    /// ドラッグの設定.
    /// </summary>
    /// <param name="x"> x. </param>
    /// <param name="y"> y. </param>
    /// <param name="updateScrollbars"> updateScrollbars. </param>
    public override void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        base.SetDragAmount(x, y, updateScrollbars);

        // Records the amount along the scroll axis and refreshes the view rectangle after the base
        // class has moved the content.
        if (movement == UIScrollView.Movement.Vertical)
        {
            m_delta_move = y;
        }
        else
        {
            m_delta_move = x;
        }

        UpdateViewRect();
    }

    /// <summary>
    /// 移動.
    /// </summary>
    /// <param name="relative"> relative. </param>
    public override void MoveRelative(Vector3 relative)
    {
        base.MoveRelative(relative);

        // Same bookkeeping as SetDragAmount, using the relative offset.
        if (movement == UIScrollView.Movement.Vertical)
        {
            m_delta_move = relative.y;
        }
        else
        {
            m_delta_move = relative.x;
        }

        UpdateViewRect();
    }

    /// <summary>
    /// Scrollが終点に行った時の処理.
    /// </summary>
    private void OnScrollEnd()
    {
        // Nothing happens while IsSpringPanelEnable reports true, and m_drag_before_pos is left
        // unchanged, so the next handled drag end measures from the older position.
        if (IsSpringPanelEnable())
            return;

        // Only the y difference is used. A positive value makes Complete search forward for the
        // first visible slot; otherwise it searches backward for the last one.
        float diff = m_trans.localPosition.y - m_drag_before_pos.y;
        Complete(diff);
        m_drag_before_pos = m_trans.localPosition;
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    private void Complete(float scroll_diff)
    {
        int length = m_table_view_data.Length;
        int before_index = 0;

        if (scroll_diff > 0)
        {
            // Scrolling forward: find the first slot inside the view rectangle, starting from the
            // current first index; if it has not changed, there is nothing to update.
            if (m_view_first_index == length - 1)
            {
                return;
            }
            before_index = m_view_first_index;

            for (; m_view_first_index < length; m_view_first_index++)
            {
                if (m_table_view_data[m_view_first_index].IsInBounds(m_view_bounds))
                {
                    break;
                }
            }

            if (before_index == m_view_first_index)
            {
                return;
            }

            // The last index is VIEW_COUNT past the first, clamped to the end: a first index of 30
            // with 40 slots gives min(42, 39) = 39.
            int view_last_index = m_view_first_index + VIEW_COUNT;
            m_view_last_index = (view_last_index <= length - 1) ? view_last_index : length - 1;

            // Instance解放.
            int start_buffer_index = (m_view_first_index - BUFFER_COUNT) >= 0 ? m_view_first_index - BUFFER_COUNT : 0;

            // Slots from BUFFER_COUNT before the first index down to 0 are released, so a first
            // index of 30 releases slots 15 through 0. When that start is 0, nothing is released.
            if (start_buffer_index != 0)
            {
                for (int j = start_buffer_index; j >= 0; j--)
                {
                    m_table_view_data[j].ReleaseInstance();
                    m_target.OnInstanceReleased(j);
                }
            }

            // Next, slots from the last index to BUFFER_COUNT beyond it are filled, and then slots
            // back from the first index, BUFFER_COUNT in all; CheckObject skips slots that already
            // have an item.
            int last_buffer_index = (m_view_last_index + BUFFER_COUNT) < length ? m_view_last_index + BUFFER_COUNT : length - 1;

            for (int j = m_view_last_index; j <= last_buffer_index; j++)
            {
                CheckObject(j);
            }

            for (int j = m_view_first_index; j > m_view_first_index - BUFFER_COUNT && j >= 0; j--)
            {
                CheckObject(j);
            }
        }
        else
        {
            // Scrolling backward: find the last slot inside the view rectangle, moving down from
            // the current last index.
            if (m_view_last_index == 0)
            {
                return;
            }

            before_index = m_view_last_index;

            for (; m_view_last_index >= 0; m_view_last_index--)
            {
                if (m_table_view_data[m_view_last_index].IsInBounds(m_view_bounds))
                {
                    break;
                }
            }

            if (before_index == m_view_first_index)
            {
                return;
            }

            // The first index is VIEW_COUNT before the last, clamped at 0.
            int view_first_index = m_view_last_index - VIEW_COUNT;
            m_view_first_index = view_first_index >= 0 ? view_first_index : 0;

            // Instance解放.
            int last_buffer_index = (m_view_last_index + BUFFER_COUNT) < length ? m_view_last_index + BUFFER_COUNT : length - 1;

            // Slots from BUFFER_COUNT past the last index to the end are released, unless that
            // range starts at the final slot.
            if (last_buffer_index != length - 1)
            {
                for (int j = last_buffer_index; j < length; j++)
                {
                    m_table_view_data[j].ReleaseInstance();
                    m_target.OnInstanceReleased(j);
                }
            }

            int start_buffer_index = (m_view_first_index - BUFFER_COUNT) >= 0 ? m_view_first_index - BUFFER_COUNT : 0;

            for (int j = m_view_first_index; j >= start_buffer_index; j--)
            {
                CheckObject(j);
            }

            for (int j = m_view_last_index; j < m_view_last_index + BUFFER_COUNT && j < length; j++)
            {
                CheckObject(j);
            }
        }

        // Finally, every slot from the first index up to, but not including, the last is filled,
        // so the visible range has no gaps.
        for (int j = m_view_first_index; j < m_view_last_index; j++)
        {
            CheckObject(j);
        }

        return;
    }

    /// <summary>
    /// オブジェクトの移動.
    /// </summary>
    /// <param name="index"> TableObjectのIndex. </param>
    private void CheckObject(int index)
    {
        // Slots that already hold an item are left alone, so callers can pass overlapping ranges.
        if (m_table_view_data[index].INSTANCE != null)
        {
            return;
        }

        GameObject instance = m_target.GetTableItemObject(index, this);

        // 親オブジェクト設定.
        if (instance.transform.parent != m_scroll_object.transform)
        {
            // Only items not yet under the scroll object are reparented, and each button gets a
            // UIDragScrollView once, so dragging on a card scrolls this view.
            aeGameObject.AddChild(m_scroll_object, instance);
            aeUIButtonComponent button = m_target.GetButton(index);
            UIDragScrollView drag = aeGameObject.GetComponent<UIDragScrollView>(button.gameObject);

            if (drag == null)
            {
                drag = aeGameObject.AddComponent<UIDragScrollView>(button.gameObject);
                drag.scrollView = this;
            }
        }

        m_table_view_data[index].SetInstanceInTransform(instance);
        m_table_view_data[index].INSTANCE = instance;
    }

    /// <summary>
    /// Viewの大きさを更新する.
    /// </summary>
    public void UpdateViewRect()
    {
        // The view rectangle is centered on the negated content position, so moving the content up
        // by 100 moves the rectangle down by 100 in content space.
        m_view_bounds.center = -transform.localPosition;
        m_view_bounds.extents = new Vector3(panel.width, panel.height) / 2f;
    }

    /// <summary>
    /// Tableのindex位置のオブジェクトを削除したい時に呼び出される処理.
    /// 非同期処理でGameObjectを作ることになるOBJPoolでは使えない.
    /// 消したのを再生成しなければならないため.
    /// </summary>
    /// <param name="obj">削除したいObject</param>
    public int GetIndex(GameObject obj)
    {
        // Returns -1 when no slot holds obj, as Array.FindIndex does when nothing matches.
        return Array.FindIndex(m_table_view_data, dat => dat.INSTANCE == obj);
    }

    /// <summary>
    /// オブジェクトを削除したい時に呼び出される処理.
    /// 非同期処理でGameObjectを作ることになるOBJPoolでは使えない.
    /// 消したのを再生成しなければならないため.
    /// </summary>
    /// <param name="del_index">削除したいObjectのIndex</param>
    public void DeleteObject(int del_index)
    {
        // Indices outside the slot array are ignored.
        if (del_index < 0 || del_index >= m_table_view_data.Length)
        {
            return;
        }

        Vector2 table_size = RECT_SIZE;

        if (m_table_view_data[del_index].INSTANCE != null)
        {
            aeGameObject.Delete(m_table_view_data[del_index].INSTANCE);
        }

        // Items shift one slot toward the front while slot positions stay fixed, so each shifted
        // item is moved to its new slot's position; the last slot is then dropped.
        for (int i = del_index; i < m_table_view_data.Length - 1; i++)
        {
            m_table_view_data[i].INSTANCE = m_table_view_data[i + 1].INSTANCE;

            if (m_table_view_data[i].INSTANCE != null)
            {
                m_table_view_data[i].INSTANCE.transform.localPosition = m_table_view_data[i].LOCAL_POSITION;
            }
        }

        Array.Resize(ref m_table_view_data, m_table_view_data.Length - 1);

        // The remaining count comes from the creator, and a count of zero disables the view.
        int item_count = m_target.GetTableItemCount(this);

        if (item_count == 0)
        {
            enabled = false;
            return;
        }

        if (m_view_last_index >= item_count)
        {
            m_view_last_index = item_count - 1;
        }

        // Rows and the scroll area are recomputed for the new count before missing items from the
        // deleted index to m_view_last_index + BUFFER_COUNT are filled.
        m_row_count = (item_count + LINE_COUNT - 1) / LINE_COUNT;
        UpdateViewRect();
        InitializeTableArea();

        for (int i = del_index; i < m_view_last_index + BUFFER_COUNT; i++)
        {
            if (i >= m_table_view_data.Length)
            {
                break;
            }

            if (m_table_view_data[i].INSTANCE == null)
            {
                CheckObject(i);
            }
        }

        // 中心を再設定.
        Vector3 move_value;

        // Every slot position moves half a cell down (or left) while the content moves half a cell
        // the other way, so items keep their on-screen place. base.MoveRelative bypasses this
        // class's override, so m_delta_move and the view rectangle are not updated here.
        if (movement == UIScrollView.Movement.Vertical)
        {
            for (int i = 0; i < m_table_view_data.Length; i++)
            {
                m_table_view_data[i].LOCAL_POSITION.y -= table_size.y / 2;

                if (m_table_view_data[i].INSTANCE != null)
                {
                    m_table_view_data[i].INSTANCE.transform.localPosition = m_table_view_data[i].LOCAL_POSITION;
                }
            }

            move_value = new Vector3(0, table_size.y / 2, 0);
            base.MoveRelative(move_value);
        }
        else
        {
            for (int i = 0; i < m_table_view_data.Length; i++)
            {
                m_table_view_data[i].LOCAL_POSITION.x -= table_size.x / 2;

                if (m_table_view_data[i].INSTANCE != null)
                {
                    m_table_view_data[i].INSTANCE.transform.localPosition = m_table_view_data[i].LOCAL_POSITION;
                }
            }

            move_value = new Vector3(table_size.x / 2, 0, 0);
            base.MoveRelative(move_value);
        }
    }

    /// <summary>
    /// 指定Indexに移動.
    /// </summary>
    public void MoveToIndex(int index)
    {
        // Does nothing before Initialize has built the slots, or for an index outside them.
        if (m_table_view_data == null)
        {
            return;
        }

        if (0 > index || m_table_view_data.Length <= index)
        {
            return;
        }

        // Negates the slot position, then adds half the clip size and the clip offset: slot (120,
        // -120) with clip (0, 0, 720, 720) gives (240, 480).
        Vector3 target_position = -m_table_view_data[index].LOCAL_POSITION + new Vector3(panel.baseClipRegion.z, panel.baseClipRegion.w) / 2f + new Vector3(panel.baseClipRegion.x, panel.baseClipRegion.y);
        MoveToPosition(target_position);
    }

    /// <summary>
    /// Destroy時にインスタンスを削除する.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Only references are dropped here; item GameObjects are not deleted.
        if (m_table_view_data != null)
        {
            for (int i = 0; i < m_table_view_data.Length; i++)
            {
                m_table_view_data[i] = null;
            }
        }

        m_table_view_data = null;
        m_target = null;
    }
}

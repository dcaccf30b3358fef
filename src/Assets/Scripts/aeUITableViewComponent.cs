/*
 * Lays out items supplied by an aeTableViewDataInterface as a grid inside the scroll view, and
 * creates their GameObjects either all at once or only around the visible window. Initialize
 * builds in a fixed order: item sizes, then the content widget's size, then each item's local
 * position, then instantiation; OnEnable keeps the component disabled until that has run. While
 * scrolling, SetDragAmount and MoveRelative refresh the view bounds and, in buffer mode, slide the
 * [m_view_first_index, m_view_last_index] window, creating items ahead and deleting those left
 * behind. DeleteObject removes one item and compacts the arrays against the target's reduced
 * count.
 */
using UnityEngine;
using System;

public class aeUITableViewComponent : aeUIScrollViewComponent
{
    public enum eItemRectType
    {
        PrefabSize = 0,
        AppointSize,
    }

    public enum eShowType
    {
        ShowAll = 0,
        UseBufferArea,
    }

    /// <summary>
    /// Items per line across the non-scrolling axis: columns in vertical movement, items stacked in
    /// a column in horizontal movement. It is also the divisor for m_row_count and the modulus in
    /// every layout loop, so it must be non-zero.
    /// </summary>
    public int LINE_COUNT = 4;
    /// <summary>
    /// How many items past the visible window are created ahead of the scroll and kept behind it in
    /// UseBufferArea mode.
    /// </summary>
    public int BUFFER_COUNT = 5;

    public eShowType SHOW_TYPE;
    public eItemRectType ITEM_RECT_TYPE;

    public Vector2 RECT_SIZE = new Vector2(100, 100);
    public Vector2 SPACING_SIZE = Vector2.zero;

    /// <summary>
    /// When set, the content widget is stretched to the panel's clip size on that axis if the
    /// laid-out content is smaller.
    /// </summary>
    public bool FILL_VERTICAL_GAP = false;
    public bool FILL_HORIZONAL_GAP = false;

    /// <summary>
    /// Turns on UICenterOnChild and UICenterOnClick for the items, plus the OnCenterFinish
    /// callback. CENTER_POWER becomes the centering spring strength.
    /// </summary>
    public bool USE_CLICK_ON_CENTER = false;
    public float CENTER_POWER = 10f;

    /// <summary>
    /// Set only at the end of Initialize; until then OnEnable switches the component back off.
    /// </summary>
    protected bool m_is_initialized = false;

    /// <summary>
    /// Per-item slot. It holds the laid-out local position of the item's center inside the scroll
    /// object, and the live instance, which is null while the item is not instantiated.
    /// </summary>
    public class TableViewData
    {
        public Vector3 LOCAL_POSITION;
        public GameObject INSTANCE;

        public bool IsInBounds(Bounds bounds)
        {
            // Tests only the item's center point against the view, on x and y, with strict
            // inequality. A center lying exactly on the edge counts as outside.
            return (
                (Mathf.Abs(bounds.center.x - LOCAL_POSITION.x) < bounds.extents.x) &&
                (Mathf.Abs(bounds.center.y - LOCAL_POSITION.y) < bounds.extents.y)
            );
        }

        /// <summary>
        /// Called after AddViewObject. It resets scale to one and applies LOCAL_POSITION as the
        /// instance's local position.
        /// </summary>
        public void SetInstanceInTransform(GameObject instance)
        {
            INSTANCE = instance;
            INSTANCE.transform.localScale = Vector3.one;
            INSTANCE.transform.localPosition = LOCAL_POSITION;
        }

        public void DeleteInstance()
        {
            if (INSTANCE != null)
                aeGameObject.Delete(INSTANCE);
        }
    }

    /// <summary>
    /// One slot per item from the target, indexed the same way as the target's items.
    /// </summary>
    protected TableViewData[] m_table_view_data;

    /// <summary>
    /// Number of lines along the scroll axis, computed as ceil(items / LINE_COUNT).
    /// </summary>
    protected int m_row_count = 0;
    /// <summary>
    /// Per-item size: RECT_SIZE for AppointSize, or the target's reported size for PrefabSize.
    /// </summary>
    protected Vector2[] m_size_list;

    /// <summary>
    /// Inclusive window of item indices treated as visible in buffer mode. Both ends move together
    /// while scrolling.
    /// </summary>
    protected Int32 m_view_first_index = 0;
    protected Int32 m_view_last_index = 0;

    /// <summary>
    /// Panel-sized box centered on the content point under the panel, refreshed by UpdateViewRect.
    /// </summary>
    protected Bounds m_view_bounds;

    protected aeTableViewDataInterface m_target;

    protected UICenterOnChild m_center_on_child;

    public delegate void OnCenterFinishDelegate(int id);
    protected OnCenterFinishDelegate m_on_center_finish;

    /// <summary>
    /// Signed motion along the scroll axis from the last SetDragAmount or MoveRelative call. Its
    /// sign picks which end of the window OnTableShift extends.
    /// </summary>
    protected float m_delta_move;

    protected override void OnEnable()
    {
        // Stops the base scroll view from running before Initialize has built the content.
        if (m_is_initialized == false)
        {
            this.enabled = false;
            return;
        }

        base.OnEnable();
    }

    /// <summary>
    /// Drops the content object and the centering component and rewinds the window. The slot and
    /// size arrays are replaced by Initialize right after this call.
    /// </summary>
    public void Reset()
    {
        if (m_scroll_object != null)
            aeGameObject.Delete(m_scroll_object);

        m_center_on_child = null;

        m_scroll_object = null;
        m_view_first_index = 0;
        m_view_last_index = 0;
    }

    public void Initialize(aeTableViewDataInterface target)
    {
        if (target == null)
        {
            this.enabled = false;
            return;
        }

        m_target = target;

        Reset();

        // Example: 10 items with LINE_COUNT 4 give ceil(2.5) = 3 lines.
        Int32 table_item_count = target.GetTableItemCount(this);

        m_row_count = (int)Mathf.Ceil((float)table_item_count / LINE_COUNT);

        m_table_view_data = new TableViewData[table_item_count];
        for (Int32 i = 0; i < m_table_view_data.Length; ++i)
            m_table_view_data[i] = new TableViewData();

        // Order matters here. The area pass reads m_size_list, the item pass reads the widget
        // bounds set by the area pass, and the view pass places instances at the positions the
        // item pass computed.
        CreateSizeList();

        InitializeTableArea();
        InitializeTableItems();
        InitializeTableView();

        // Flagged before enabling, so OnEnable proceeds instead of disabling the component again.
        m_is_initialized = true;

        if (this.enabled == false)
            this.enabled = true;

        UpdateScrollbars(true);

        // Offsets the content along the scroll axis by half the difference between panel and
        // content size. For a 400-high panel and 1000-high content in vertical mode, y becomes 200
        // − 500 = −300. Horizontal mode applies the same offset negated on x.
        if (movement == Movement.Vertical)
        {
            SetDragAmount((float)this.transform.localPosition.x,  (float)(panel.height)/2f - m_scroll_widget.height/2f, true);
            this.transform.localPosition = new Vector3(this.transform.localPosition.x,  (float)(panel.height)/2f - m_scroll_widget.height/2f, 0f);
        }
        else
        {
            this.transform.localPosition = new Vector3(((float)(panel.width)/2f - m_scroll_widget.width/2f)*-1, this.transform.localPosition.y, 0f);
            SetDragAmount((float)(panel.width)/2f - m_scroll_widget.width/2f, (float)this.transform.localPosition.y, true);
        }

        SetScrollWidgetDepthLowValue();
    }

    protected void InitializeTableArea()
    {
        Int32 table_item_count = m_target.GetTableItemCount(this);

        // Starts from the spacing between items plus the four margins; the spacing is truncated to
        // an integer before multiplying. With LINE_COUNT 4, 3 lines, spacing 10 and zero margins
        // in vertical mode, this gives width 30 and height 20.
        Int32 width = (movement == Movement.Vertical)
            ? (Int32)SPACING_SIZE.x * (LINE_COUNT - 1) + (RIGHT_DIFFERENCE + LEFT_DIFFERENCE)
                : (Int32)SPACING_SIZE.x * (m_row_count - 1) + (RIGHT_DIFFERENCE + LEFT_DIFFERENCE);
        
        Int32 height =  (movement == Movement.Vertical)
            ? (Int32)SPACING_SIZE.y * (m_row_count - 1) + (TOP_DIFFERENCE + DOWN_DIFFERENCE)
                : (Int32)SPACING_SIZE.y * (LINE_COUNT - 1) + (TOP_DIFFERENCE + DOWN_DIFFERENCE);

        switch (ITEM_RECT_TYPE)
        {
            // Fixed cell size. Continuing the example with RECT_SIZE 100×100, width becomes 30 +
            // 400 = 430 and height becomes 20 + 300 = 320.
            case eItemRectType.AppointSize:
                width += (movement == Movement.Vertical)
                    ? (Int32)(RECT_SIZE.x * LINE_COUNT)
                        : (Int32)(RECT_SIZE.x * m_row_count);

                height += (movement == Movement.Vertical)
                    ? (Int32)(RECT_SIZE.y * m_row_count)
                        : (Int32)(RECT_SIZE.y * LINE_COUNT);
                break;

            // Per-item sizes. Along the non-scrolling axis, the widest line (its item sizes plus
            // margins and spacing) replaces the starting value. Along the scroll axis, each line
            // adds its largest item size to the starting spacing-plus-margins value.
            case eItemRectType.PrefabSize:
                {
                    Int32 row_width = 0;
                    Int32 row_height = 0;

                    Int32 max_row_width = 0;
                    Int32 max_row_height = 0;

                    if (movement == Movement.Vertical)
                    {
                        row_width = LEFT_DIFFERENCE + (Int32)(SPACING_SIZE.x * (LINE_COUNT - 1)) + RIGHT_DIFFERENCE;

                        for (Int32 i = 0; i < table_item_count; ++i)
                        {
                            Vector2 size = m_size_list[i];

                            row_width += (Int32)size.x;
                            if (max_row_height < size.y)
                                max_row_height = (Int32)size.y;

                            // A line ends at every LINE_COUNT-th item or at the last item, so a
                            // short final line is still counted.
                            if ((((i % LINE_COUNT) + 1) == LINE_COUNT) || (i == table_item_count - 1))
                            {
                                if (max_row_width < row_width)
                                    max_row_width = row_width;

                                height += max_row_height;

                                row_width = LEFT_DIFFERENCE + (Int32)(SPACING_SIZE.x * (LINE_COUNT - 1)) + RIGHT_DIFFERENCE;
                                max_row_height = 0;
                            }
                        }

                        width = max_row_width;
                    }
                    else
                    {
                        row_height = TOP_DIFFERENCE + (Int32)(SPACING_SIZE.y * (LINE_COUNT - 1)) + DOWN_DIFFERENCE;

                        for (Int32 i = 0; i < table_item_count; ++i)
                        {
                            Vector2 size = m_size_list[i];

                            row_height += (Int32)size.y;
                            if (max_row_width < size.x)
                                max_row_width = (Int32)size.x;

                            if ((((i % LINE_COUNT) + 1) == LINE_COUNT) || (i == table_item_count - 1))
                            {
                                if (max_row_height < row_height)
                                    max_row_height = row_height;

                                width += max_row_width;

                                row_height = TOP_DIFFERENCE + (Int32)(SPACING_SIZE.y * (LINE_COUNT - 1)) + DOWN_DIFFERENCE;
                                max_row_width = 0;
                            }
                        }

                        height = max_row_height;
                    }
                }
                break;
        }
    
        // CreateScrollObject can still enlarge this size through the FILL_VERTICAL_GAP and
        // FILL_HORIZONAL_GAP options.
        CreateScrollObject(width, height);
    }

    private void CreateScrollObject(Int32 width, Int32 height)
    {
        // The content object is created once and reused. The size, collider and drag settings
        // below are applied on every call, which is how DeleteObject resizes through
        // InitializeTableArea.
        if (m_scroll_object == null)
        {
            m_scroll_object = aeGameObject.Create(SCROLL_OBJECT_NAME);
            m_scroll_object.transform.parent = this.gameObject.transform;
            m_scroll_object.transform.localScale = Vector3.one;
            m_scroll_object.transform.localPosition = Vector3.zero;

            m_scroll_widget = aeGameObject.AddComponent<UIWidget>(m_scroll_object);
        }

        // Ensures a SpringPanel on this object and routes the centering finish to OnCenterFinish,
        // which reports the centered index.
        if (USE_CLICK_ON_CENTER == true)
        {
            m_center_on_child = aeGameObject.GetComponent<UICenterOnChild>(m_scroll_object);
            if (m_center_on_child == null)
                m_center_on_child = aeGameObject.AddComponent<UICenterOnChild>(m_scroll_object);

            m_center_on_child.springStrength = CENTER_POWER;

            SpringPanel spring_panel = aeGameObject.GetComponent<SpringPanel>(this.gameObject);
            if (spring_panel == null)
                spring_panel = aeGameObject.AddComponent<SpringPanel>(this.gameObject);

            m_center_on_child.onFinished = new SpringPanel.OnFinished(OnCenterFinish);
        }

        m_scroll_widget.height = (FILL_VERTICAL_GAP == true) && (panel.baseClipRegion.w > height)
            ? (Int32)panel.baseClipRegion.w
                : height;
        m_scroll_widget.width = (FILL_HORIZONAL_GAP == true) && (panel.baseClipRegion.z > width)
            ? (Int32)panel.baseClipRegion.z
                : width;

        // The collider spans the whole content widget, and UIDragScrollView forwards drags on it
        // to this scroll view, so the gaps between items drag too.
        BoxCollider box_collider = m_scroll_object.GetComponent<BoxCollider>();
        if (box_collider == null)
            box_collider = m_scroll_object.AddComponent<BoxCollider>();
        box_collider.size = new Vector3(m_scroll_widget.width, m_scroll_widget.height, 0f);

        UIDragScrollView drag_scroll_view = m_scroll_object.GetComponent<UIDragScrollView>();
        if (drag_scroll_view == null)
            drag_scroll_view = m_scroll_object.AddComponent<UIDragScrollView>();
        drag_scroll_view.scrollView = this;
    }

    protected void InitializeTableItems()
    {
        Transform panel_transform = m_scroll_object.transform;
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(panel_transform, panel_transform);
        m_view_bounds = new Bounds();

        // Start corner: x becomes center.x − extents.x and y becomes extents.y − center.y. The
        // point is then moved inward by LEFT_DIFFERENCE and TOP_DIFFERENCE.
        Vector3 local_point = bounds.extents - bounds.center;
        local_point.x *= -1f;
        local_point.x += LEFT_DIFFERENCE;
        local_point.y -= TOP_DIFFERENCE;

        Vector3 org_point = local_point;

        switch (ITEM_RECT_TYPE)
        {
            case eItemRectType.AppointSize:
                if (movement == Movement.Vertical)
                {
                    // Positions are item centers, so the first one sits half a cell in from the
                    // corner. With RECT_SIZE 100, SPACING_SIZE 10 and LINE_COUNT 4, items 0–3 step
                    // right by 110 each, then item 4 returns to the first column 110 lower.
                    local_point.y -= RECT_SIZE.y / 2f;
                    local_point.x += RECT_SIZE.x / 2f;

                    for (Int32 i = 0; i < m_table_view_data.Length; ++i)
                    {
                        m_table_view_data[i].LOCAL_POSITION = local_point;

                        if (((i % LINE_COUNT) + 1) == LINE_COUNT)
                        {
                            local_point.y -= RECT_SIZE.y + SPACING_SIZE.y;
                            local_point.x = org_point.x + RECT_SIZE.x / 2f;
                        }
                        else
                            local_point.x += RECT_SIZE.x + SPACING_SIZE.x;
                    }
                }
                else // movement == Movement.Horizontal
                {
                    // Mirror of the vertical case. Items fill a column downward, and every
                    // LINE_COUNT-th item starts a new column, 110 further right in the same
                    // example.
                    local_point.y -= RECT_SIZE.y / 2f;
                    local_point.x += RECT_SIZE.x / 2f;

                    for (Int32 i = 0; i < m_table_view_data.Length; ++i)
                    {
                        m_table_view_data[i].LOCAL_POSITION = local_point;

                        if (((i % LINE_COUNT) + 1) == LINE_COUNT)
                        {
                            local_point.x += RECT_SIZE.x + SPACING_SIZE.x;
                            local_point.y = org_point.y - RECT_SIZE.y / 2f;
                        }
                        else
                            local_point.y -= RECT_SIZE.y + SPACING_SIZE.y;
                    }
                }
                break;

            case eItemRectType.PrefabSize:
                {
                    if (m_size_list.Length == 0)
                        break;

                    Vector2 row_size = Vector2.zero;
                    // One pass per line. When the count is an exact multiple of LINE_COUNT, the
                    // last pass covers no items and only moves local_point.
                    Int32 row_count = m_table_view_data.Length / LINE_COUNT + 1;
                    Int32 inc_itr = 0;
                    if (movement == Movement.Vertical)
                    {
                        for (Int32 i = 1; i <= row_count; ++i)
                        {
                            Int32 row_first_index = inc_itr;

                            // First finds the line's tallest item; the whole size vector is kept
                            // but only y is used. Every item in the line is then centered half
                            // that height below the line's top.
                            for (; inc_itr < i*LINE_COUNT && inc_itr < m_table_view_data.Length; ++inc_itr)
                            {
                                if (row_size.y < m_size_list[inc_itr].y)
                                    row_size = m_size_list[inc_itr];
                            }
                            local_point.y -= row_size.y / 2f;

                            // Then lays the line out left to right, each item centered on its own
                            // width with SPACING_SIZE.x between neighbors.
                            for (; row_first_index < i*LINE_COUNT && row_first_index < m_table_view_data.Length; ++row_first_index)
                            {
                                local_point.x += m_size_list[row_first_index].x / 2f;
                                m_table_view_data[row_first_index].LOCAL_POSITION = local_point;
                                local_point.x += (m_size_list[row_first_index].x / 2f + SPACING_SIZE.x);
                            }
                            local_point.x = org_point.x;
                            local_point.y -= (row_size.y / 2f + SPACING_SIZE.y);

                            row_size = Vector2.zero;
                        }
                    }
                    else // movement == Movement.Horizontal
                    {
                        // Horizontal mirror: each column is as wide as its widest item, and items
                        // stack downward by their own heights.
                        for (Int32 i = 1; i <= row_count; ++i)
                        {
                            Int32 row_first_index = inc_itr;

                            for (; inc_itr < i*LINE_COUNT && inc_itr < m_table_view_data.Length; ++inc_itr)
                            {
                                if (row_size.x < m_size_list[inc_itr].x)
                                    row_size = m_size_list[inc_itr];
                            }
                            local_point.x += row_size.x / 2f;

                            for (; row_first_index < i*LINE_COUNT && row_first_index < m_table_view_data.Length; ++row_first_index)
                            {
                                local_point.y -= m_size_list[row_first_index].y / 2f;
                                m_table_view_data[row_first_index].LOCAL_POSITION = local_point;
                                local_point.y -= (m_size_list[row_first_index].y / 2f + SPACING_SIZE.y);
                            }
                            local_point.y = org_point.y;
                            local_point.x += row_size.x / 2f + SPACING_SIZE.x;

                            row_size = Vector2.zero;
                        }
                    }
                }
                break;
        }
    }

    protected void InitializeTableView()
    {
        switch (SHOW_TYPE)
        {
            case eShowType.ShowAll:
                for (Int32 i = 0; i < m_table_view_data.Length; ++i)
                    AddObject(i);
                break;

            // Creates items until the accumulated line size reaches the view size, then creates
            // the next BUFFER_COUNT + 1 items. Only the first item of each line adds to the
            // distance, and spacing is not counted. Example with LINE_COUNT 1, 100-high items and
            // a 300-high view: items 0 and 1 are added at distances 100 and 200. At item 2 the
            // distance reaches 300, so m_view_last_index becomes 2 and, with BUFFER_COUNT 5, items
            // 2–7 are added.
            case eShowType.UseBufferArea:
                {
                    m_view_first_index = 0;

                    UpdateViewRect();

                    float view_distance = ((movement == Movement.Vertical) ? m_view_bounds.size.y : m_view_bounds.size.x);

                    float distance = 0f;
                    for (Int32 i = 0; i < m_table_view_data.Length; ++i)
                    {
                        if (i%LINE_COUNT == 0)
                            distance += ((movement == Movement.Vertical) ? m_size_list[i].y : m_size_list[i].x);

                        if (view_distance > distance)
                        {
                            AddObject(i);
                            continue;
                        }

                        m_view_last_index = i;
                        // The inner loop runs i to the end of the array, so the outer loop ends
                        // right after it; items past the buffer are skipped.
                        do
                        {
                            if (m_view_last_index + BUFFER_COUNT >= i)
                                AddObject(i);
                        }
                        while ((++i) < m_table_view_data.Length);
                    }
                }
                break;
        }
    }

    public override void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        base.SetDragAmount(x, y, updateScrollbars);

        // Stores the scroll-axis component of the drag amount passed in. Only its sign matters to
        // OnTableShift.
        m_delta_move = (movement == Movement.Vertical)
            ? y
                : x;

        UpdateViewRect();
        OnTableShift();
    }

    public override void MoveRelative(Vector3 relative)
    {
        base.MoveRelative(relative);

        // Same as SetDragAmount, but stores the scroll-axis component of the relative move.
        m_delta_move = (movement == Movement.Vertical)
            ? relative.y
                : relative.x;

        UpdateViewRect();
        OnTableShift();
    }

    protected void CreateSizeList()
    {
        m_size_list = new Vector2[m_target.GetTableItemCount(this)];

        if (ITEM_RECT_TYPE == eItemRectType.AppointSize)
        {
            for (Int32 i = 0; i < m_size_list.Length; ++i)
                m_size_list[i] = RECT_SIZE;
        }
        else
        {
            for (Int32 i = 0; i < m_size_list.Length; ++i)
                m_size_list[i] = m_target.GetTableItemSize(i, this);
        }
    }

    protected void OnTableShift()
    {
        if (SHOW_TYPE != eShowType.UseBufferArea)
            return;

        // Positive vertical or negative horizontal motion extends the window forward; the opposite
        // signs extend it backward. Zero leaves it unchanged.
        if (m_delta_move > 0f)
        {
            if (movement == Movement.Vertical)
                CompleteFront();
            else
                CompleteBack();
        }
        else if (m_delta_move < 0f)
        {
            if (movement == Movement.Vertical)
                CompleteBack();
            else
                CompleteFront();
        }
    }

    private void CompleteFront()
    {
        int length = m_target.GetTableItemCount(this);
        if (length == 0)
            return;
        // Acts only once the first visible item's center has left the view. Each step deletes the
        // instance BUFFER_COUNT + 1 behind the first index (first 10 with BUFFER_COUNT 5 deletes
        // 4), advances both ends by one and creates the new last item. It stops at the end of the
        // list.
        if (m_table_view_data[m_view_first_index].IsInBounds(m_view_bounds) == false)
        {
            do
            {
                if (m_view_last_index == (length - 1))
                    break;

                if (m_view_first_index - BUFFER_COUNT - 1 >= 0)
                    m_table_view_data[m_view_first_index - BUFFER_COUNT - 1].DeleteInstance();

                ++m_view_last_index;
                ++m_view_first_index;

                AddObject(m_view_last_index);
            } while (m_table_view_data[m_view_first_index].IsInBounds(m_view_bounds) == false);

            // Then makes sure the BUFFER_COUNT + 1 items ahead of the window exist, clamped to the
            // last index. AddObject skips slots that already have an instance.
            int n = m_view_last_index + BUFFER_COUNT + 1;
            if (n >= length)
                n = length - 1;
            for (int i = m_view_last_index; i <= n; ++i)
                AddObject(i);
        }
    }

    private void CompleteBack()
    {
        int length = m_target.GetTableItemCount(this);
        if (length == 0)
            return;
        // Mirror of CompleteFront, triggered when the last visible item leaves the view. It shifts
        // the window back one item at a time, deleting the instance BUFFER_COUNT + 1 past the last
        // index, and stops at index 0.
        if (m_table_view_data[m_view_last_index].IsInBounds(m_view_bounds) == false)
        {
            do
            {           
                if (m_view_first_index == 0)
                    break;

                if (m_view_last_index + BUFFER_COUNT + 1 < length)
                    m_table_view_data[m_view_last_index + BUFFER_COUNT + 1].DeleteInstance();

                --m_view_last_index;
                --m_view_first_index;

                AddObject(m_view_first_index);
            } while (m_table_view_data[m_view_last_index].IsInBounds(m_view_bounds) == false);

            // Then fills the buffer before the window, down to index 0 at the lowest.
            int n = m_view_first_index - BUFFER_COUNT - 1;
            if (n < 0)
                n = 0;
            for (int i = m_view_first_index; i >= n; --i)
                AddObject(i);
        }
    }

    private void AddObject(int index)
    {
        // Slots that already have an instance are left alone, so the window code can call this
        // repeatedly for the same index.
        if (m_table_view_data[index].INSTANCE != null)
            return;

        // The target supplies the object, which is handed to AddViewObject before it is
        // positioned.
        GameObject instance = m_target.GetTableItemObject(index, this);
        this.AddViewObject(instance);

        m_table_view_data[index].SetInstanceInTransform(instance);
        m_table_view_data[index].INSTANCE = instance;

        // Each newly created instance gets its own UICenterOnClick.
        if (USE_CLICK_ON_CENTER == true)
        {
            aeGameObject.AddComponent<UICenterOnClick>(instance);
        }
    }

    private void OnCenterFinish()
    {
        if (m_on_center_finish == null)
        {
            return;
        }

        // Reports the first instantiated item whose world position maps to the origin of the
        // panel's parent, using Unity's approximate Vector3 equality. If none matches, no callback
        // is made.
        Transform panel_transform = panel.cachedTransform.parent;

        for (Int32 i = 0; i < m_table_view_data.Length; ++i)
        {
            if (m_table_view_data[i].INSTANCE == null)
                continue;

            if (panel_transform.InverseTransformPoint(m_table_view_data[i].INSTANCE.transform.position) == Vector3.zero)
            {
                m_on_center_finish(i);
                break;
            }
        }
    }

    public void SetOnCenterFinish(OnCenterFinishDelegate on_center_finish)
    {
        m_on_center_finish = on_center_finish;
    }

    public void UpdateViewRect()
    {
        // Negates this transform's local position to get the content point under the panel. The
        // extents are half the panel's width and height.
        m_view_bounds.center = -this.transform.localPosition;
        m_view_bounds.extents = new Vector3(panel.width, panel.height) / 2f;
    }

    public Int32 GetIndex(GameObject obj)
    {
        // Returns −1 if no slot holds obj. Because unloaded slots hold null, a null argument
        // matches the first of them.
        return System.Array.FindIndex(m_table_view_data, 
            delegate(TableViewData dat) {
                return (dat.INSTANCE == obj);
            });
    }

    /// <summary>
    /// Reads the target's count after shrinking the arrays and disables the table when it is zero,
    /// so the target is expected to have removed the item already.
    /// </summary>
    public void DeleteObject(Int32 del_index)
    {
        if (del_index < 0 || del_index >= m_table_view_data.Length)
            return;

        Vector2 delete_size = m_size_list[del_index];
        
        if (m_table_view_data[del_index].INSTANCE != null)
            aeGameObject.Delete(m_table_view_data[del_index].INSTANCE);
        
        // Instances move down one slot into the previous slot's stored position; the positions
        // themselves stay put. The last slot, now a duplicate, is dropped by the resize below.
        for (Int32 i = del_index; i < m_table_view_data.Length - 1; ++i)
        {
            m_table_view_data[i].INSTANCE = m_table_view_data[i + 1].INSTANCE;
            
            if (m_table_view_data[i].INSTANCE != null)
                m_table_view_data[i].INSTANCE.transform.localPosition = m_table_view_data[i].LOCAL_POSITION;
        }
        
        for (Int32 i = del_index; i < m_size_list.Length - 1; ++i)
            m_size_list[i] = m_size_list[i + 1];
        
        System.Array.Resize(ref m_size_list, m_size_list.Length - 1);
        System.Array.Resize(ref m_table_view_data, m_table_view_data.Length - 1);
        
        Int32 table_item_count = m_target.GetTableItemCount(this);
        if (table_item_count == 0)
        {
            this.enabled = false;
            return;
        }
        
        if (m_view_last_index >= table_item_count)
            m_view_last_index = table_item_count - 1;
        m_row_count = (int)Mathf.Ceil((float)table_item_count / LINE_COUNT);
        UpdateViewRect();
        
        // Rebuilds the content widget for the new count. The stored item positions are kept, not
        // recomputed.
        InitializeTableArea();
        
        // Fills any empty slots from the deleted index up to, but not including, m_view_last_index
        // + BUFFER_COUNT.
        for (Int32 i = del_index; i < m_view_last_index + BUFFER_COUNT; ++i)
        {
            if (i >= m_table_view_data.Length)
                break;

            if (m_table_view_data[i].INSTANCE == null)
                AddObject(i);
        }
        
        // Shifts every stored position by half the deleted item's size along the scroll axis. The
        // view moves by the same half through base.MoveRelative, which skips this class's window
        // update.
        if (movement == Movement.Vertical)
        {
            for (Int32 i = 0; i < m_table_view_data.Length; ++i)
            {
                m_table_view_data[i].LOCAL_POSITION.y -= delete_size.y / 2f;
                
                if (m_table_view_data[i].INSTANCE != null)
                    m_table_view_data[i].INSTANCE.transform.localPosition = m_table_view_data[i].LOCAL_POSITION;
            }
            base.MoveRelative(new Vector3(0f, delete_size.y / 2f, 0f));
        }
        else // movement == Movement.Horizontal
        {
            for (Int32 i = 0; i < m_table_view_data.Length; ++i)
            {
                m_table_view_data[i].LOCAL_POSITION.x -= delete_size.x / 2f;
                
                if (m_table_view_data[i].INSTANCE != null)
                    m_table_view_data[i].INSTANCE.transform.localPosition = m_table_view_data[i].LOCAL_POSITION;
            }
            base.MoveRelative(new Vector3(delete_size.x / 2f, 0f, 0f));
        }
    }

    public void MoveToIndex(int index)
    {
        if (m_table_view_data == null)
            return;

        if (index < 0 || m_table_view_data.Length <= index)
            return;

        // The target is the negated item position plus half the clip size plus the clip offset.
        // With clip (0, 0, 400, 600) and an item at (50, −300), relative is (−50 + 200, 300 + 300)
        // = (150, 600).
        Vector3 relative =  -(m_table_view_data[index].LOCAL_POSITION) + new Vector3(panel.baseClipRegion.z, panel.baseClipRegion.w)/2f + new Vector3(panel.baseClipRegion.x, panel.baseClipRegion.y);
        
        MoveToPosition(relative);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (m_table_view_data != null)
        {
            for (Int32 i = 0; i < m_table_view_data.Length; ++i)
                m_table_view_data[i] = null;
            m_table_view_data = null;
        }

        m_size_list = null;
        m_target = null;
    }
}

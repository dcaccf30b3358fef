/*
 * Tracks which table-view item sits nearest the origin of the panel's parent and reports it
 * through a callback. Initialize builds the table, makes sure a SpringPanel exists, picks the
 * nearest item (or a forced index), centers on it and fires the callback once. After that, Update
 * rescans only when this transform has moved, and fires the callback only when the nearest index
 * actually changes. m_center_index is shared by both scans and is also the index passed to the
 * callback.
 */
using UnityEngine;

public class AppUICenterViewComponent : aeUITableViewComponent {

    public delegate void OnCenterObjectChangeDelegate(int index, GameObject obj);

    private OnCenterObjectChangeDelegate m_on_center_change;

    /// <summary>
    /// Index into m_table_view_data of the item currently treated as centered; subclasses read it
    /// in their OnCenter/OnFirstCenter overrides.
    /// </summary>
    protected int m_center_index;

    private Transform m_panel_parent;
    private Transform m_transform;

    protected override void OnEnable()
    {
        m_transform = transform;
        base.OnEnable();
    }

	/// <summary>
	/// Must run before Update does useful work, because it sets m_panel_parent and the callback.
	/// first_center of -1 keeps the nearest item; any other value overrides it.
	/// </summary>
	public virtual void Initialize(aeTableViewDataInterface target, OnCenterObjectChangeDelegate on_center_change, int first_center)
    {
        Initialize(target);
        m_spring_panel = aeGameObject.GetComponent<SpringPanel>(gameObject);
        if(m_spring_panel == null)
        {
            m_spring_panel = aeGameObject.AddComponent<SpringPanel>(gameObject);
        }
        m_on_center_change = on_center_change;
        m_panel_parent = panel.cachedTransform.parent;
        // The larger screen dimension is the starting cutoff, so an item farther than that from
        // the origin is never picked; if none qualifies, m_center_index keeps its previous value.
        float screen_size = Mathf.Max(aeViewPort.GetScreenWidth(), aeViewPort.GetScreenHeight());

        for (int i = 0; i < m_table_view_data.Length; i++)
        {
            if (m_table_view_data[i].INSTANCE == null)
            {
                continue;
            }
            // Each item's world position is converted into the panel parent's local space, and its
            // distance to that space's origin is measured.
            float distance = Vector3.Distance(m_panel_parent.InverseTransformPoint(m_table_view_data[i].INSTANCE.transform.position), Vector3.zero);
            if (screen_size > distance)
            {
                m_center_index = i;
                screen_size = distance;
            }
        }

        if (first_center != -1)
        {
            m_center_index = first_center;
        }

        if (m_center_on_child != null)
        {
            // Assumes the first child's children are in the same order as m_table_view_data, so
            // the data index can be used as a child index.
            Transform center_object = gameObject.transform.GetChild(0).GetChild(m_center_index);
            m_center_on_child.CenterOn(center_object);
        }
        OnFirstCenter();
    }

    protected virtual void OnCenter()
    {
        if (m_on_center_change != null)
        {
            m_on_center_change(m_center_index, m_table_view_data[m_center_index].INSTANCE);
        }
    }
    protected virtual void OnFirstCenter()
    {
        if (m_on_center_change != null)
        {
            m_on_center_change(m_center_index, m_table_view_data[m_center_index].INSTANCE);
        }
    }

    protected virtual void Update()
    {
        if (m_transform.hasChanged == true)
        {
            m_transform.hasChanged = false;
            int index = m_center_index;
            // Here the cutoff is the screen height only; items at or beyond it are ignored.
            float screen_size = aeViewPort.GetScreenHeight();
            for (int i = 0; i < m_table_view_data.Length; i++)
            {
                if (m_table_view_data[i].INSTANCE != null)
                {
                    float distance = m_panel_parent.InverseTransformPoint(m_table_view_data[i].INSTANCE.transform.position).magnitude;
                    if (screen_size > distance)
                    {
                        screen_size = distance;
                        m_center_index = i;
                    }
                }
            }
            // The callback fires only on a change, so small scrolls that keep the same item
            // nearest are silent.
            if(index != m_center_index)
            {
                OnCenter();
            }
        }
    }
}

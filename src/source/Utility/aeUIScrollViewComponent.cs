/*
 * Extends the NGUI scroll view with a generated drag surface. On the first enable in play mode, it
 * creates a child object sized to the content bounds plus the four padding values, carrying a
 * UIWidget, a BoxCollider and a UIDragScrollView. AddViewObject parents content under that
 * surface, so it must run after that first enable. The widget size and the panel clip region give
 * the two scroll limits used by MoveToUpperLimit, MoveToDownLimit and MoveToValue through
 * MoveToPosition.
 */
using UnityEngine;

public class aeUIScrollViewComponent : UIScrollView, aeUIComponent
{
    protected enum eFlag
    {
        Pause,
    }

    protected const string SCROLL_OBJECT_NAME = "__aeScrollObject";

    public int TOP_DIFFERENCE;      //!< ScrollObjectのBoundsの上辺から、ScrollViewのクリッピング領域と合わせる補正量
    public int DOWN_DIFFERENCE;     //!< ScrollObjectのBoundsの下辺から、ScrollViewのクリッピング領域と合わせる補正量
    public int RIGHT_DIFFERENCE;    //!< ScrollObjectのBoundsの右辺から、ScrollViewのクリッピング領域と合わせる補正量
    public int LEFT_DIFFERENCE;     //!< ScrollObjectのBoundsの左辺から、ScrollViewのクリッピング領域と合わせる補正量


    /// <summary>
    /// Applied to the drag widget on every enable; the default of -1 places it below widgets at
    /// depth 0 or higher.
    /// </summary>
    public int SCROLL_OBJECT_DEPTH = -1;          //!< ScrollObjectのDepthを調整するための項目


    protected GameObject    m_scroll_object;    //!< ドラッグスクロールに使用するUIWidgetを持つオブジェクト
    protected UIWidget      m_scroll_widget;    //!< スクロールオブジェクト管理用のWidget
    protected SpringPanel   m_spring_panel;     //!< スクロールビューのドラッグが終了したときに、領域内にいれるためのこいつを非アクティブにしたかった

    protected aeFlag m_flag = new aeFlag();       //!< スクロールの停止など


    protected virtual void OnEnable()
    {
        //初回のみ実行
        if( Application.isPlaying )
        {
            // The surface is built only once; later enables reuse it but still refresh the scroll
            // bars and depth.
            if( m_scroll_object == null )
            {
                // Bounds of the widgets under this transform, measured in the parent's space and
                // including inactive ones; their centre becomes the surface's local position.
                Transform scroll_transform = transform;
                //Widgetの中でも、character以外だったらBounds
                Bounds scroll_bounds = NGUIMath.CalculateRelativeWidgetBounds( scroll_transform.parent, scroll_transform, true );

                //ドラッグスクロールに使用するwidgetを持つオブジェクト作成
                m_scroll_object = aeGameObject.Create( SCROLL_OBJECT_NAME );
                m_scroll_object.transform.parent = gameObject.transform;
                m_scroll_object.transform.localScale = Vector3.one;
                m_scroll_object.transform.localPosition = scroll_bounds.center;

                //UIWidget追加と初回位置調整
                m_scroll_widget = aeGameObject.AddComponent<UIWidget>( m_scroll_object );
                // Size is the full extent plus padding: extents.y of 150 with TOP 10 and DOWN 20
                // gives a height of 330. The cast applies before doubling, so 150.7 also gives 300
                // before padding.
                m_scroll_widget.height = (int)scroll_bounds.extents.y * 2 + ( TOP_DIFFERENCE + DOWN_DIFFERENCE );
                m_scroll_widget.width = (int)scroll_bounds.extents.x * 2 + ( RIGHT_DIFFERENCE + LEFT_DIFFERENCE );

                BoxCollider box_collider = m_scroll_object.AddComponent<BoxCollider>();
                // The collider matches the widget, so a drag anywhere on the surface scrolls this
                // view.
                box_collider.size = new Vector3( m_scroll_widget.width,m_scroll_widget.height,0.0f );

                 //UIDragScrollViewを追加し登録
                UIDragScrollView drag_scroll = m_scroll_object.AddComponent<UIDragScrollView>();
                drag_scroll.scrollView = this;
                
                
            }

            UpdateScrollbars( true );
            SetScrollWidgetDepthLowValue();
        }
    }

    public void AddViewObject( GameObject add_object )
    {
        //ドラッグスクロールのスクロールビューオブジェクトの子に設定
        aeGameObject.AddChild( m_scroll_object.gameObject, add_object );

        //すべてのコライダーに、UIDragScrollView追加
        Collider[] colliders = aeGameObject.GetComponents<Collider>( add_object );
        // Each returned collider also gets a UIDragScrollView, so drags on the added content
        // scroll this view.
        for ( int i = 0; i < colliders.Length; i++ )
        {
            UIDragScrollView drag_scroll = aeGameObject.AddComponent<UIDragScrollView>( colliders[i].gameObject );
            drag_scroll.scrollView = this;
        }
    }

    public bool IsSpringPanelEnable()
    {
        // The SpringPanel is looked up lazily and cached once found; until then, each call
        // searches again.
        if( m_spring_panel == null )
        {
            m_spring_panel = aeGameObject.GetComponent<SpringPanel>( gameObject );
        }

        return m_spring_panel != null && m_spring_panel.enabled;

    }

    protected void SetScrollWidgetDepthLowValue()
    {
        m_scroll_widget.depth = SCROLL_OBJECT_DEPTH;
    }

    protected virtual void OnDestroy()
    {
        m_scroll_object         = null;
        m_scroll_widget         = null;

        m_spring_panel = null;

        m_flag.Clear();
        m_flag                  = null;
    }

    public virtual void SetPauseStatus( bool active )
    {
        if( active )
        {
            m_flag.On( (int)eFlag.Pause );
        }
        else
        {
            m_flag.Off( (int)eFlag.Pause );
        }
    }
    
    public void MoveToPosition( Vector3 position )
    {

        // The locked axis keeps its current position, so only the scrolling axis moves, and
        // MoveRelative receives the offset from the current local position.
        if( movement  == Movement.Horizontal )
        {
            position.y = transform.localPosition.y;
        }
        else if( movement == Movement.Vertical )
        {
            position.x = transform.localPosition.x;
        }

        MoveRelative( position - transform.localPosition );
    }

    /// <summary>
    /// 可動座標の上限値に移動する
    /// </summary>
	public void MoveToUpperLimit()
    {
        // Does nothing before the surface exists or when there is no panel.
        if( m_scroll_widget == null || panel == null )
        {
            return;
        }

        Vector3 upper_limit = GetUpperLimit();

        MoveToPosition( upper_limit );

    }

    /// <summary>
    /// 可動座標の下限値に移動する
    /// </summary>
    public void MoveToDownLimit()
    {
        if( m_scroll_widget == null || panel == null )
        {
            return;
        }

        Vector3 down_limit = GetDownLimit();

        MoveToPosition( down_limit );
    }

    public void MoveToValue( float value )
    {
        if( m_scroll_widget == null || panel == null )
        {
            return;
        }

        Vector3 upper_limit = GetUpperLimit();
        Vector3 down_limit = GetDownLimit();

        // A value of 0 gives the upper limit and 1 the down limit; Vector3.Lerp clamps values
        // outside that range.
        Vector3 move_position = Vector3.Lerp( upper_limit, down_limit, value );
        MoveToPosition( move_position );
    }


    private Vector3 GetUpperLimit()
    {
        // Half the difference between clip size and surface size, pulled inward by half the
        // padding. With a clip height of 400, a widget height of 1000 and padding of 30, y is
        // (400-1000)/2 - 15 = -315.
        Vector2 limit = new Vector2( panel.baseClipRegion.z - m_scroll_widget.width,
                                    panel.baseClipRegion.w - m_scroll_widget.height );

        //外枠には触れさせない（外枠中心でしか関数出来ないので近似）
        limit /= 2;
        limit -= new Vector2( RIGHT_DIFFERENCE + LEFT_DIFFERENCE, TOP_DIFFERENCE + DOWN_DIFFERENCE ) /
            2;

        // The Vector2 converts to a Vector3 with z set to 0.
        return GetLimit( limit );
    }

    private Vector3 GetDownLimit()
    {
        // Mirror of GetUpperLimit: with the same numbers, y becomes (1000-400)/2 + 15 = 315.
        Vector2 limit = new Vector2( m_scroll_widget.width - panel.baseClipRegion.z,
                                          m_scroll_widget.height - panel.baseClipRegion.w );
        limit /= 2;
        limit += new Vector2( RIGHT_DIFFERENCE + LEFT_DIFFERENCE, TOP_DIFFERENCE + DOWN_DIFFERENCE ) /
            2;
        return GetLimit( limit );
    }

    private Vector3 GetLimit( Vector3 position )
    {
        // The sign flips when a horizontal bar fills right to left or a vertical bar fills bottom
        // to top, which swaps the ends; other movement modes return the value unchanged.
        switch( movement )
        {
            case Movement.Horizontal:
                if( horizontalScrollBar != null &&
                        horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft )
                {
                    position *= -1;
                }

                break;

            case Movement.Vertical:
                if( verticalScrollBar != null &&
                        verticalScrollBar.fillDirection == UIProgressBar.FillDirection.BottomToTop )
                {
                    position *= -1;
                }

                break;

            case Movement.Unrestricted:
                break;

            case Movement.Custom:
                break;
        }

        return position;
    }

    /// <summary>
    /// スクロールオブジェクトのUIWidgetの高さを得る
    /// </summary>
    /// <returns>スクロールオブジェクトのUIWidget現在のheight</returns>
    public float GetScrollObjectHeight()
    {
        // Returns 0 before the surface has been created.
        return m_scroll_widget != null ? m_scroll_widget.height : 0.0f;
    }

    public float GetScrollObjectWidth()
    {
        return m_scroll_widget != null ? m_scroll_widget.width : 0.0f;
    }

}

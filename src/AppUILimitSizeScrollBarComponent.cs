/*
 * Scroll bar whose thumb size is forced to LIMIT_SIZE on every ForceUpdate.
 */
using UnityEngine;

public class AppUILimitSizeScrollBarComponent : UIScrollBar {

    public float LIMIT_SIZE;

    public override void ForceUpdate()
    {
        mSize = LIMIT_SIZE;
        base.ForceUpdate();
    }
}

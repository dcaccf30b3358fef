/*
 * Fixes the UI root to a constant scale whose height matches the screen height reported by
 * aeViewPort.
 */
using UnityEngine;

public class aeUIRootComponent : UIRoot 
{
    protected override void Awake()
    {
        base.Awake();
        scalingStyle   = Scaling.FixedSize;
        manualHeight = (int)aeViewPort.GetScreenHeight();
    }
}

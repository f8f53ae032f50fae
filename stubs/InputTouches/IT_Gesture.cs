// Stand-in for Input.Touches (IT_Gesture), the touch-gesture library: the host raises drags and pinches
// with IT_Gesture.Drag and IT_Gesture.Pinch.
using UnityEngine;

public class DragInfo
{
    public Vector2 delta;
    public DragInfo(Vector2 delta) { this.delta = delta; }
}

public class PinchInfo
{
    public float magnitude;
    public PinchInfo(float magnitude) { this.magnitude = magnitude; }
}

public static class IT_Gesture
{
    public delegate void DraggingHandler(DragInfo dragInfo);
    public delegate void PinchHandler(PinchInfo pinchInfo);

    public static event DraggingHandler onDraggingE;
    public static event PinchHandler onPinchE;

    /// <summary>
    /// This stub always returns 1, while Input.Touches derives the factor from the screen's DPI.
    /// </summary>
    public static float GetDPIFactor() { return 1f; }

    public static void Drag(Vector2 delta)
    {
        if (onDraggingE != null) onDraggingE(new DragInfo(delta));
    }

    public static void Pinch(float magnitude)
    {
        if (onPinchE != null) onPinchE(new PinchInfo(magnitude));
    }
}

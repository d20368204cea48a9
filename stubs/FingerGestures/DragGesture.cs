// Stand-in for FingerGestures (input gesture plugin): DragGesture, the data of a drag event (filled by whoever sends it)
using UnityEngine;

public class DragGesture
{
    public ContinuousGesturePhase Phase { get; set; }
    public Vector2 Position { get; set; }
    public Vector2 StartPosition { get; set; }
    public Vector2 DeltaMove { get; set; }
}

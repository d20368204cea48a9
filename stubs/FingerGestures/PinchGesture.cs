// Stand-in for FingerGestures (input gesture plugin): PinchGesture, the data of a pinch event (filled by whoever sends it)
public class PinchGesture
{
    public ContinuousGesturePhase Phase { get; set; }

    // Change of the finger gap since the last event; above 0 the fingers move apart.
    public float Delta { get; set; }
}

// Stand-in for FingerGestures (input gesture plugin): ContinuousGesturePhase, the phase of a drag or pinch
public enum ContinuousGesturePhase
{
    Started,
    Updated,
    Ended
}

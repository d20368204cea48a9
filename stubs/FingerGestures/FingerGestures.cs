// Stand-in for FingerGestures (input gesture plugin): FingerGestures, holding the SwipeDirection enum src names
public static class FingerGestures
{
    public enum SwipeDirection
    {
        Right,
        Up,
        Down,
        UpLeft,
        UpRight,
        LowerLeftDiagonal,
        LowerRightDiagonal
    }
}

// Stand-in for FingerGestures (input gesture plugin): SwipeGesture, the data of a swipe event (filled by whoever sends it)
public class SwipeGesture
{
    public FingerGestures.SwipeDirection Direction { get; set; }
}

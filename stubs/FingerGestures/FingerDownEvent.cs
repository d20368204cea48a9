// Stand-in for FingerGestures (input gesture plugin): FingerDownEvent, a finger touching down (src reads none of its data)
public class FingerDownEvent
{
}

// Stand-in for FingerGestures (input gesture plugin): FingerUpEvent, a finger lifting (src reads none of its data)
public class FingerUpEvent
{
}

// Stand-in for FingerGestures (input gesture plugin): TapGesture, a tap event (src reads none of its data)
public class TapGesture
{
}

using UnityEngine;

// The framework's gesture input: hands each event of the gesture library (FingerGestures, on the same object) on to its signal.
public class TallenorGestureListener : MonoBehaviour
{
    void OnDrag(DragGesture pGesture)
    {
        TallenorSignals.DragGestureSignal.Dispatch(pGesture);
    }

    void OnPinch(PinchGesture pGesture)
    {
        TallenorSignals.PinchGestureSignal.Dispatch(pGesture);
    }

    void OnSwipe(SwipeGesture pGesture)
    {
        TallenorSignals.SwipeGestureSignal.Dispatch(pGesture);
    }

    void OnFingerDown(FingerDownEvent pEvent)
    {
        TallenorSignals.DownEventSignal.Dispatch(pEvent);
    }

    void OnFingerUp(FingerUpEvent pEvent)
    {
        TallenorSignals.UpEventSignal.Dispatch(pEvent);
    }
}

// Stand-in for FingerGestures (input gesture plugin): FingerGestures, the recognizer of one finger's gestures. Each frame it reads the
// engine's pointer (Input.touchCount, Input.mousePosition; the wheel, Input.mouseScrollDelta, is a pinch as in FingerGestures' mouse
// input) and sends its events to the components of its own object, as the plugin's SendMessage does: OnFingerDown, OnDrag (Started,
// Updated, Ended), OnSwipe (when a fast move ends), OnFingerUp, OnPinch (Started, Updated, Ended).
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down,
        UpLeft,
        UpRight,
        LowerLeftDiagonal,
        LowerRightDiagonal
    }

    // a move that ends at least this far from where it began (pixels), and this fast (pixels a second), is a swipe
    const float SwipeMinDistance = 50f;
    const float SwipeMinVelocity = 500f;
    // swipe directions by the nearest multiple of 45 degrees, counterclockwise from the right
    static readonly SwipeDirection[] s_Directions = { SwipeDirection.Right, SwipeDirection.UpRight, SwipeDirection.Up, SwipeDirection.UpLeft,
        SwipeDirection.Left, SwipeDirection.LowerLeftDiagonal, SwipeDirection.Down, SwipeDirection.LowerRightDiagonal };

    bool mDown, mDragging, mPinching;
    Vector2 mStartPosition, mLastPosition;
    float mStartTime;

    void Update()
    {
        Vector2 tPosition = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            if (!mDown)
            {
                mDown = true;
                mStartPosition = mLastPosition = tPosition;
                mStartTime = Time.time;
                Send("OnFingerDown", new FingerDownEvent());
            }
            else if ((tPosition - mLastPosition).magnitude > 0f)
            {
                Send("OnDrag", new DragGesture { Phase = mDragging ? ContinuousGesturePhase.Updated : ContinuousGesturePhase.Started,
                    Position = tPosition, StartPosition = mStartPosition, DeltaMove = tPosition - mLastPosition });
                mDragging = true;
                mLastPosition = tPosition;
            }
        }
        else if (mDown)
        {
            mDown = false;
            if (mDragging)
                Send("OnDrag", new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = mLastPosition, StartPosition = mStartPosition });
            mDragging = false;
            Vector2 tMove = mLastPosition - mStartPosition;
            if (tMove.magnitude >= SwipeMinDistance && tMove.magnitude / (Time.time - mStartTime) >= SwipeMinVelocity)
                Send("OnSwipe", new SwipeGesture { Direction = s_Directions[(Mathf.RoundToInt(Mathf.Atan2(tMove.y, tMove.x) * Mathf.Rad2Deg / 45f) + 8) % 8] });
            Send("OnFingerUp", new FingerUpEvent());
        }

        float tWheel = Input.mouseScrollDelta.y;
        if (tWheel != 0f)
        {
            if (!mPinching)
                Send("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Started });
            mPinching = true;
            Send("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Updated, Delta = tWheel });
        }
        else if (mPinching)
        {
            mPinching = false;
            Send("OnPinch", new PinchGesture { Phase = ContinuousGesturePhase.Ended });
        }
    }

    void Send(string pMessage, object pEvent)
    {
        Engine.SendMessageToScripts(gameObject, pMessage, pEvent);
    }
}

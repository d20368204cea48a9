// Stand-in for ScrollSnap (third-party UI script that pages a ScrollRect): ScrollSnap
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Sits beside a ScrollRect whose content holds one child a page, side by side.
public class ScrollSnap : MonoBehaviour
{
    public class OnReleaseEvent : UnityEvent<int> { }

    // Raised with the page index when a swipe is released, and by MoveToIndex.
    public OnReleaseEvent onRelease = new OnReleaseEvent();

    public void MoveToIndex(int index)
    {
        RectTransform content = GetComponent<ScrollRect>().content;
        float pageWidth = content.sizeDelta.x / Mathf.Max(1, content.childCount);
        content.anchoredPosition = new Vector2(-index * pageWidth, content.anchoredPosition.y);
        onRelease.Invoke(index);
    }
}

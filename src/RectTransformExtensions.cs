/*
 * Extension methods that read and write a RectTransform's sizeDelta; each setter keeps the other
 * axis. sizeDelta equals the real size only when the anchors meet, and with stretched anchors it
 * is an offset.
 */
using UnityEngine;

public static class RectTransformExtensions
{
    public static float GetHeight(this RectTransform pRect)
    {
        return pRect.sizeDelta.y;
    }

    public static void SetHeight(this RectTransform pRect, float pHeight)
    {
        // Example: sizeDelta (100, 40) with SetHeight(60) becomes (100, 60).
        pRect.sizeDelta = new Vector2(pRect.sizeDelta.x, pHeight);
    }

    public static float GetWidth(this RectTransform pRect)
    {
        return pRect.sizeDelta.x;
    }

    public static void SetWidth(this RectTransform pRect, float pWidth)
    {
        pRect.sizeDelta = new Vector2(pWidth, pRect.sizeDelta.y);
    }

    public static Vector2 GetSize(this RectTransform pRect)
    {
        return pRect.sizeDelta;
    }

    public static void SetSize(this RectTransform pRect, Vector2 pSize)
    {
        pRect.sizeDelta = pSize;
    }
}

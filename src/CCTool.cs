/*
 * Static helpers shared by views. They look up objects in the first context's injection binder,
 * make random picks and write English ordinals. Small edits to images and transforms copy a struct
 * value, change one field and write the whole value back.
 */
using System.Collections.Generic;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.UI;

public static class CCTool
{
    public static T GetInstance<T>()
    {
        return ((MVCSContext)Context.firstContext).injectionBinder.GetInstance<T>();
    }

    public static bool RandomBool
    {
        // With int arguments Range excludes the upper bound, so the result is 0 or 1 with even
        // odds.
        get { return Random.Range(0, 2) == 0; }
    }

    public static void SetImageOpacity(Image img, float alpha)
    {
        Color tColor = img.color;
        tColor.a = alpha;
        img.color = tColor;
    }

    public static string RankSuffix(int rank)
    {
        // Numbers ending in 11 to 13 always take th: 112 gives 112th, while 21 gives 21st and 102
        // gives 102nd.
        int tTen = rank % 100;
        if (tTen >= 11 && tTen <= 13)
            return rank + "th";
        switch (rank % 10)
        {
            case 1:
                return rank + "st";
            case 2:
                return rank + "nd";
            case 3:
                return rank + "rd";
            default:
                return rank + "th";
        }
    }

    public static T GetRandomItem<T>(this List<T> list)
    {
        // Throws on an empty list, because Range(0, 0) returns 0 and index 0 is then out of range.
        return list[Random.Range(0, list.Count)];
    }

    public static void SetLocal_X(this Transform trans, float x)
    {
        Vector3 tPos = trans.localPosition;
        tPos.x = x;
        trans.localPosition = tPos;
    }

    public static void SetLocal_Y(this Transform trans, float y)
    {
        Vector3 tPos = trans.localPosition;
        tPos.y = y;
        trans.localPosition = tPos;
    }

    public static IEnumerable<Transform> GetChildren(this Transform trans)
    {
        List<Transform> tChildren = new List<Transform>();
        for (int i = 0; i < trans.childCount; i++)
            tChildren.Add(trans.GetChild(i));
        return tChildren;
    }

    public static void RemoveAllChildren(this Transform trans)
    {
        // Walks from the last child so the indexes stay valid; Destroy only takes effect at the
        // end of the frame.
        for (int i = trans.childCount - 1; i >= 0; i--)
            Object.Destroy(trans.GetChild(i).gameObject);
    }
}

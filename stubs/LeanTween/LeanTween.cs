// Stand-in for LeanTween (Dented Pixel tweening library): LeanTween, the static tween starters src calls
using System;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    private static LeanTweenRunner runner;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localScale, v => t.localScale = v, to, false);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return scale(rectTrans.gameObject, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.position, v => t.position = v, to, false);
    }

    // A path is one cubic Bezier curve per 4 points (start, control 1, control 2, end), each end the next start.
    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => f => (t.position = Bezier(to, f)).x);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localPosition, v => t.localPosition = v, to, false);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => f => (t.localPosition = Bezier(to, f)).x);
    }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), to, false);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z), to, false);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), to, false);
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localPosition.z, z => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z), to, false);
    }

    // Rotations take the shorter way round to the target angles.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.localEulerAngles, v => t.localEulerAngles = v, to, true);
    }

    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.eulerAngles.y, y => t.eulerAngles = new Vector3(t.eulerAngles.x, y, t.eulerAngles.z), to, true);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Tween(gameObject, time, () => t.eulerAngles.z, z => t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, z), to, true);
    }

    // Turns by 'add' degrees about the local axis, on top of the rotation at the start.
    public static LTDescr rotateAroundLocal(RectTransform rectTrans, Vector3 axis, float add, float time)
    {
        return Add(rectTrans.gameObject, time, () =>
        {
            Quaternion from = rectTrans.localRotation;
            return f =>
            {
                rectTrans.localRotation = from * Quaternion.AngleAxis(add * f, axis);
                return add * f;
            };
        });
    }

    // alpha and color act on the UI graphic (Image, Text, ...) of the RectTransform.
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        Graphic g = rectTrans.GetComponent<Graphic>();
        return Tween(rectTrans.gameObject, time, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), to, false);
    }

    public static LTDescr color(RectTransform rectTrans, Color to, float time)
    {
        Graphic g = rectTrans.GetComponent<Graphic>();
        return Add(rectTrans.gameObject, time, () =>
        {
            Color from = g.color;
            return f =>
            {
                g.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
                return f;
            };
        });
    }

    // value tweens only a number; setOnUpdate (or the callOnUpdate argument) receives it each frame.
    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, () => f => from + (to - from) * f);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, time, () => f => from + (to - from) * f);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    // Stops every tween of the object, without calling their callbacks.
    public static void cancel(GameObject gameObject)
    {
        if (runner == null)
            return;
        foreach (LTDescr tween in runner.tweens)
        {
            if (ReferenceEquals(tween.target, gameObject))
                tween.finished = true;
        }
    }

    private static LTDescr Tween(GameObject gameObject, float time, Func<float> get, Action<float> set, float to, bool angle)
    {
        return Add(gameObject, time, () =>
        {
            float from = get();
            float end = angle ? from + DeltaAngle(from, to) : to;
            return f =>
            {
                float v = from + (end - from) * f;
                set(v);
                return v;
            };
        });
    }

    private static LTDescr Tween(GameObject gameObject, float time, Func<Vector3> get, Action<Vector3> set, Vector3 to, bool angle)
    {
        return Add(gameObject, time, () =>
        {
            Vector3 from = get();
            Vector3 end = angle ? from + new Vector3(DeltaAngle(from.x, to.x), DeltaAngle(from.y, to.y), DeltaAngle(from.z, to.z)) : to;
            return f =>
            {
                Vector3 v = from + (end - from) * f;
                set(v);
                return v.x;
            };
        });
    }

    private static float DeltaAngle(float from, float to)
    {
        float d = (to - from) % 360;
        return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
    }

    private static Vector3 Bezier(Vector3[] path, float f)
    {
        int segments = (path.Length - 1) / 3;
        int s = Math.Clamp((int)MathF.Floor(f * segments), 0, segments - 1);
        float u = f * segments - s, v = 1 - u;
        int i = s * 3;
        return path[i] * (v * v * v) + path[i + 1] * (3 * v * v * u) + path[i + 2] * (3 * v * u * u) + path[i + 3] * (u * u * u);
    }

    // The runner is made on first use, and again if it was destroyed (an engine reset).
    private static LTDescr Add(GameObject gameObject, float time, Func<Func<float, float>> start)
    {
        // The stub keeps every tween in one list that grows without limit. LeanTween itself
        // preallocates a fixed number of tween slots (400 unless init is given another count) and
        // logs an error when they run out.
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        LTDescr tween = new LTDescr(gameObject, time, start);
        runner.tweens.Add(tween);
        return tween;
    }
}

// Stand-in for LeanTween (Dented Pixel tweening library): LTDescr, one running tween and its settings
using System;
using UnityEngine;

public class LTDescr
{
    public Action onComplete;

    internal readonly GameObject target;             // null for a tween of a bare value
    internal bool finished;
    private readonly float time;
    private readonly Func<Func<float, float>> start; // reads the start value; gives the setter of an eased ratio
    private Func<float, float> apply;                // sets the tweened value for an eased ratio and returns it
    private LeanTweenType ease = LeanTweenType.linear;
    private bool ignoreTimeScale;
    private Action<float> onUpdate;
    private bool pingPong;
    private int loopCount;                           // 0 or 1: one run; n > 1: n runs (ping-pong: n halves); < 0: forever
    private float passed;
    private float direction = 1f;

    internal LTDescr(GameObject target, float time, Func<Func<float, float>> start)
    {
        this.target = target;
        this.time = time;
        this.start = start;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setEaseInQuad()
    {
        return setEase(LeanTweenType.easeInQuad);
    }

    public LTDescr setEaseOutQuad()
    {
        return setEase(LeanTweenType.easeOutQuad);
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        ignoreTimeScale = useUnScaledTime;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        if (loopCount == 0)
            loopCount = -1;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        return this;
    }

    // One frame of the tween, run by LeanTweenRunner. A tween whose object was destroyed is dropped without callbacks.
    internal void Update()
    {
        if ((object)target != null && target == null)
        {
            finished = true;
            return;
        }
        if (apply == null)
            apply = start();
        passed += (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) * direction;
        bool end = direction > 0 ? passed >= time : passed <= 0;
        if (end)
            passed = direction > 0 ? time : 0;
        float ratio = time > 0 ? passed / time : (direction > 0 ? 1 : 0);
        float value = apply(Ease(ease, ratio));
        if (onUpdate != null)
            onUpdate(value);
        if (!end)
            return;
        if (loopCount == 0 || loopCount == 1)
        {
            finished = true;
            if (onComplete != null)
                onComplete();
            return;
        }
        if (loopCount > 0)
            loopCount--;
        if (pingPong)
            direction = -direction;
        else
            passed = 0;
    }

    // Robert Penner's easing equations, as a factor of the distance from start to end for a ratio t in 0..1.
    private static float Ease(LeanTweenType type, float t)
    {
        const float back = 1.70158f;
        switch (type)
        {
            case LeanTweenType.easeOutQuad:
                return -t * (t - 2);
            case LeanTweenType.easeInQuad:
                return t * t;
            case LeanTweenType.easeInOutSine:
                return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
            case LeanTweenType.easeInBack:
                return t * t * ((back + 1) * t - back);
            case LeanTweenType.easeOutBack:
                t -= 1;
                return t * t * ((back + 1) * t + back) + 1;
            case LeanTweenType.easeOutBounce:
                if (t < 1 / 2.75f)
                    return 7.5625f * t * t;
                if (t < 2 / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case LeanTweenType.easeOutElastic:
                if (t <= 0 || t >= 1)
                    return t <= 0 ? 0 : 1;
                const float period = 0.3f;
                return MathF.Pow(2, -10 * t) * MathF.Sin((t - period / 4) * (2 * MathF.PI) / period) + 1;
            default:
                return t;
        }
    }
}

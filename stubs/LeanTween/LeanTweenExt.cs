// Stand-in for LeanTween (Dented Pixel tweening library): LeanTweenExt, the GameObject shortcuts src calls
using UnityEngine;

public static class LeanTweenExt
{
    public static LTDescr LeanMoveLocal(this GameObject gameObject, Vector3 to, float time)
    {
        return LeanTween.moveLocal(gameObject, to, time);
    }

    public static LTDescr LeanRotateLocal(this GameObject gameObject, Vector3 to, float time)
    {
        return LeanTween.rotateLocal(gameObject, to, time);
    }
}

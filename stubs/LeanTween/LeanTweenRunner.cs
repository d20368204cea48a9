// Stand-in for LeanTween (Dented Pixel tweening library): LeanTweenRunner, the hidden object whose Update advances every tween
using System.Collections.Generic;
using UnityEngine;

internal class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.finished)
                tween.Update();
        }
        tweens.RemoveAll(tween => tween.finished);
    }
}

/*
 * Plays a scale tween on a UI element each time it is enabled. After an optional one-time delay,
 * it snaps to initScale, tweens to targetScale, optionally tweens back, and restarts itself when
 * looping.
 */
using UnityEngine;

public class GameLeanTweenScaleView :MonoBehaviour
{
    public Vector3 initScale;
    public Vector3 targetScale;
    public float time;
    public LeanTweenType mLeanTweenType;
    public bool isLoop;
    public float delay;
    public bool isPingPong;

    private bool isPlay = false;


    void OnEnable()
    {
        if (!isPlay)
        {
            isPlay = true;
            StartCoroutine("ChangeScale");
        }
    }

    void OnDisable()
    {
        isPlay = false;
        StopCoroutine("ChangeScale");
    }

    System.Collections.IEnumerator ChangeScale()
    {
        if (delay != 0)
        {
            yield return new WaitForSeconds(delay);
            // Zeroing delay means later loops and later re-enables start at once. For example,
            // with time 0.5 and both ping-pong and loop set, each cycle lasts about 1 second.
            delay = 0;
        }
        this.transform.localScale = initScale;
        LeanTween.scale(this.GetComponent<RectTransform>(), targetScale, time).setEase(mLeanTweenType);
        yield return new WaitForSeconds(time);
        if (isPingPong)
        {
            LeanTween.scale(this.GetComponent<RectTransform>(), this.initScale, time).setEase(mLeanTweenType);
            yield return new WaitForSeconds(time);
        }
        if (isLoop)
        {
            StartCoroutine("ChangeScale");
        }
    }
}

/*
 * Plays a four-step count-down each time the object is enabled, then deactivates it. Each step
 * swaps the sprite, resizes the image to it, plays a sound and pulses the scale from 1 to 2 and
 * back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GYMCountDownView : TabTale.GameView
{
    public Sprite[] countDownSprites;
    public float totalTime = 3.2f;

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    private void OnEnable()
    {
        StartCoroutine("StartCountDown");
    }

    private IEnumerator StartCountDown()
    {
        // Four steps of two halves each make eight intervals, so the whole run lasts totalTime;
        // the default 3.2 gives 0.4 s per half and 0.8 s per step.
        var time = totalTime / 8f;

        // Resets the scale so a re-enabled object starts from normal size even if an earlier run
        // was cut short.
        transform.localScale = Vector3.one;
        // The sprites are shown in index order 2, 1, 0 and then 3, so countDownSprites needs at
        // least four entries.
        GetComponent<Image>().sprite = countDownSprites[2];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);
        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main);
        yield return new WaitForSeconds(time);
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        GetComponent<Image>().sprite = countDownSprites[1];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);
        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main);
        yield return new WaitForSeconds(time);
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        GetComponent<Image>().sprite = countDownSprites[0];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);
        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main);
        yield return new WaitForSeconds(time);
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        GetComponent<Image>().sprite = countDownSprites[3];
        GetComponent<Image>().SetNativeSize();
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 2, time);
        soundManager.PlaySound(CustomSoundMapping.Map.CountDown, TabTale.SoundLayer.Main);
        yield return new WaitForSeconds(time);
        LeanTween.scale(GetComponent<RectTransform>(), Vector3.one * 1, time);
        yield return new WaitForSeconds(time);

        gameObject.SetActive(false);
    }
}

/*
 * A button that can pulse between scale 1 and 1.1. Show pops it in from zero with an overshooting
 * ease and a particle effect, then starts the pulse. Pressing stops every tween on it, and
 * releasing restarts the pulse.
 */
using UnityEngine;
using TabTale;

public class SceneNextButton : CCButton
{
    [SerializeField]
    private bool m_PlayPingpong;

    protected override void Start()
    {
        base.Start();
        if (m_PlayPingpong)
        {
            PlayPingpong();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(PlayPingpong);
        CCLoad.LoadGameObject("particle_getfree", transform, true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void PlayPingpong()
    {
        // Resetting to scale 1 and cancelling first keeps the pulse from building on a leftover
        // scale or stacking on a running tween.
        transform.localScale = Vector3.one;
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one * 1.1f, 1f).setLoopPingPong();

    }
    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);
        // A press freezes the button at its current scale. Only a release, when press is false,
        // starts the pulse again.
        LeanTween.cancel(gameObject);
        if (!press)
        {
            PlayPingpong();
        }

    }

}

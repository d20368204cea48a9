/*
 * A popup that scales its m_ScaleParent in from zero when started, and back to zero before it
 * destroys itself; the back key also closes it. Start registers with the back-button service, then
 * runs Init and the show tween, and OnUnRegister removes the listener. Closing runs CloseBtnClick,
 * then HideAnim, then ClosePopup, and subclasses can override each step.
 */
using System;
using TabTale;
using UnityEngine;

public class TallenorPopupBase : GameView, IBackButtonListener
{
    [Inject]
    public IBackButtonService backButtonService { get; set; }

    [SerializeField]
    protected GameObject m_ScaleParent;

    protected float mNormalAniTime = 0.3f;

    public Action onClose;

    protected override void Start()
    {
        base.Start();
        backButtonService.AddListener(this);
        Init();
        ShowAnim();
    }

    protected override void OnUnRegister()
    {
        backButtonService.RemoveListener(this);
        base.OnUnRegister();
    }

    protected virtual void Init()
    {
    }

    protected virtual void ShowAnim()
    {
        // Starting from zero, easeOutBack overshoots past full size and then settles; unscaled
        // time keeps the tween running while Time.timeScale is 0.
        m_ScaleParent.transform.localScale = Vector3.zero;
        LeanTween.scale(m_ScaleParent, Vector3.one, mNormalAniTime).
            setEase(LeanTweenType.easeOutBack).
            setIgnoreTimeScale(true).
            setOnComplete(() => { OnShowFinished(); });
    }

    protected virtual void OnShowFinished()
    {
    }

    protected virtual void CloseBtnClick()
    {
        HideAnim();
    }

    protected virtual void HideAnim()
    {
        LeanTween.scale(m_ScaleParent, Vector3.zero, mNormalAniTime).
            setEase(LeanTweenType.easeInQuad).
            setIgnoreTimeScale(true).
            setOnComplete(() => { ClosePopup(); });
    }

    protected virtual void ClosePopup()
    {
        if (onClose != null)
        {
            // onClose is cleared before the call, so a callback that closes the popup again cannot
            // run twice.
            Action tClose = onClose;
            onClose = null;
            tClose();
        }
        Destroy(gameObject);
    }

    public bool HandleBackButtonPress()
    {
        return OnBackButtonPress();
    }

    protected virtual bool OnBackButtonPress()
    {
        CloseBtnClick();
        return true;
    }
}

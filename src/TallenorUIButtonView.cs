/*
 * A UI button, driven by Unity's pointer events, that shrinks to toScale while pressed. On a
 * click, or on a back-key press while subscribed, it reports itself on three global signals.
 * enableButton blocks all of this, handleClick blocks clicks and scaling, and handleScale blocks
 * only the scaling. The back key works only between SubscribeToBackButtonEvent and
 * UnSubscribeFromBackButtonEvent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

public class TallenorUIButtonView : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBackButtonListener
{
    [Inject]
    public IBackButtonService backButtonService { get; set; }
    [Inject]
    public SoundManager soundManager { get; set; }

    public TallenorUIButtonId selfButtonId = TallenorUIButtonId.None;
    public bool enableButton = true;
    public bool handleClick = true;
    public bool handleScale = true;
    public Vector3 toScale = new Vector3(0.9f, 0.9f, 0.9f);

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (!enableButton)
            return;
        if (handleClick && handleScale)
            transform.localScale = toScale;
        // OnButtonPress still runs when handleClick is off, so subclasses see press and release
        // even on a button that does not click.
        OnButtonPress(true);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (!enableButton)
            return;
        if (handleClick && handleScale)
            transform.localScale = Vector3.one;
        OnButtonPress(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enableButton || !handleClick)
            return;
        OnClick();
    }

    protected virtual void OnButtonPress(bool press)
    {
    }

    // tells the listeners which button was clicked: by id, by name and by view
    protected virtual void OnClick()
    {
        // This order matters to code that listens on more than one of these signals: the id goes
        // first, then the object's name, then the view.
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(selfButtonId);
        TallenorSignals.tallenorUIButtonNameSignal.Dispatch(gameObject.name);
        TallenorSignals.TallenorUIButtonSignal.Dispatch(this);
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener(this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener(this);
    }

    // the back key clicks the button, unless it is disabled
    public bool HandleBackButtonPress()
    {
        if (!enableButton || !handleClick)
            return false;
        OnClick();
        return true;
    }
}

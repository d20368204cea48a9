/*
 * A pressable close control: pointer down grows it to 1.1 scale over 0.1 seconds, and pointer up
 * cancels that tween and restores its scale. A click or a back-key press dispatches
 * CloseBornGameSignal. It joins the injected back-button service when its listeners are added and
 * leaves it when they are removed.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using UnityEngine.EventSystems;
using TabTale;

public class ClinicCloseBoneGameView : GameView,  IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IBackButtonListener
{

    [Inject]
    public IBackButtonService    backButtonService    { get; set; }

    protected override void AddListeners()
    {
        base.AddListeners();

        SubscribeToBackButtonEvent();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();

        UnSubscribeFromBackButtonEvent();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        LeanTween.scale(this.transform.gameObject, Vector3.one * 1.1f, 0.1f);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        BackButtonClick();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Cancel before resetting, or the still-running scale-up tween would overwrite the
        // restored scale on later frames.
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
    }

    public void BackButtonClick()
    {
        TallenorSignals.CloseBornGameSignal.Dispatch();
    }


    #region Back Button handling

    public void SubscribeToBackButtonEvent ()
    {
        backButtonService.AddListener (this);
    }

    public void UnSubscribeFromBackButtonEvent ()
    {
        backButtonService.RemoveListener (this);
    }

    public bool HandleBackButtonPress ()
    {
        // When the parent object is inactive it returns false without dispatching, so a hidden
        // game is not closed by the back key.
        if(!this.transform.parent.gameObject.activeSelf)
        {
            return false;
        }

        BackButtonClick ();
        return true;
    }

    #endregion
}

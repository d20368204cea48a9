/*
 * Runs the boiled-egg mini-game as a state machine in crt_step: Peel, then Cut, then Finish. In
 * Peel, taps on "RestaurantGameEggCK" are counted and scrub egg1Model's "egg01" animation to fixed
 * poses. The fifth tap swaps to egg2Model and slides its two halves into place, then enters Cut.
 * In Cut, drag gestures push egg2Top down, and its height maps to a cut progress that scrubs
 * "egg02". Reaching the bottom enters Finish and dispatches RestaurantGameShowOKSignal. Listeners
 * added in OnRegister are removed in OnUnRegister.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class RestMiniGameEgg: GameView
{
    
    [Inject]
    public GameData gameData { get; set; }
    
    [Inject]
    public SoundManager soundManager { get; set; }
    /// <summary>
    /// Matches the five entries of the pose table in EggAni. The fifth tap ends peeling.
    /// </summary>
    private int CLICK_MAX_COUNT = 5;
    private enum EggStep {
        None,
        Peel,
        Cut,
        Finish
    }
    
    public GameObject egg0Model;
    public GameObject egg1Model;
    public GameObject egg2Model;
    public GameObject foodParent;
    public GameObject modelParent;
    public GameObject egg2Top;
    public GameObject egg2Btm;
    public Camera modelCamera;
    
    protected override void OnRegister() {
        base.OnRegister();
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(onUIButtonByNameClick);
        TallenorSignals.DragGestureSignal.AddListener(onDragGestureHandler);
        modelCamera  = modelParent.GetComponentInChildren<Camera>() ;

        egg0Model.SetActive(true);
        egg1Model.SetActive(false);
        egg2Model.SetActive(false);
    }
    
    /// <summary>
    /// Cancels any running tween on egg2Top before the references are dropped.
    /// </summary>
    protected override void OnUnRegister() {
        base.OnUnRegister();
        if (egg2Top != null) {
            LeanTween.cancel(egg2Top);
        }
        egg1Model = null;
        modelParent = null;
        foodParent = null;
        modelCamera = null;
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onUIButtonByNameClick);
        TallenorSignals.DragGestureSignal.RemoveListener(onDragGestureHandler);
    }
    
    private void Start(){
        // crt_step starts at its default, None, so taps and drags are ignored until this runs.
        crt_step = EggStep.Peel;
        
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.EggClick, true);
    }

    private int clickCount = 0;
    private void onUIButtonByNameClick(string btnName) {
        if (btnName.Equals("RestaurantMiniGameClose")) {
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.BoiledEgg);
        } else if (btnName.Equals("RestaurantGameEggCK")) {
            // Taps count only in Peel. During the roughly 1.5 s transition after the fifth tap,
            // clickCount keeps rising, but EggAni returns early and only the clickEgg bounce
            // plays.
            if (crt_step == EggStep.Peel) {
                StartCoroutine(clickEgg());
                if (clickCount == 0) {
                    TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.EggClick, false);
                }

                clickCount++;
                StartCoroutine(EggAni());
            }
        }
    }
    
    private IEnumerator EggAni() {
        if (clickCount > CLICK_MAX_COUNT) {
            yield break;
        }
        egg0Model.SetActive(false);
        egg1Model.SetActive(true);
        float[] pros = {0.025f,0.088f,0.449f,0.520f,0.520f };
        // clickCount has already been incremented, so the third tap uses pros[2], which is 0.449.
        float tar = pros[clickCount - 1];//动画效果需要
        Animation ani = egg1Model.GetComponent<Animation>();
        // Setting normalizedTime, playing for one frame and then stopping freezes the model at
        // that fraction of the clip.
        ani["egg01"].normalizedTime = tar;
        ani.Play();
        yield return new WaitForEndOfFrame();
        if (clickCount < CLICK_MAX_COUNT) {
            ani.Stop();
        } else {
            yield return new WaitForSeconds(1);
            egg1Model.SetActive(false);
            egg2Model.SetActive(true);
            egg2Top.SetActive(true);
            float topBtmMoveTime = 0.5f;
            // The top starts at 1.7 and the bottom at -1. Both tween over 0.5 s, with overshoot,
            // to 1.38 and 0.
            egg2Top.transform.localPosition = new Vector3(egg2Top.transform.localPosition.x, EGGTOP_TOP, egg2Top.transform.localPosition.z);
            egg2Btm.transform.localPosition = new Vector3(egg2Btm.transform.localPosition.x, -1f, egg2Btm.transform.localPosition.z);
            LeanTween.moveLocalY(egg2Top, EGGTOP_MID, topBtmMoveTime).setEase(LeanTweenType.easeOutBack);
            LeanTween.moveLocalY(egg2Btm, 0, topBtmMoveTime).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(topBtmMoveTime);
            TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(true);
            // Cut is entered only after the tweens end, so drags during the transition are
            // ignored.
            crt_step = EggStep.Cut;
        }
    }
    
    /// <summary>
    /// Bounces egg1Model down 0.5, then 1, then back to 0 over a few frames on each tap.
    /// </summary>
    private IEnumerator clickEgg() {
        egg1Model.transform.localPosition = new Vector3(0f, -0.5f, 0);
        yield return new WaitForEndOfFrame();
        egg1Model.transform.localPosition = new Vector3(0f, -1f, 0);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        egg1Model.transform.localPosition = new Vector3(0f, 0f, 0);
        yield return new WaitForEndOfFrame();
    }
    
    private EggStep crt_step;
    private float cut_pro = 0;
    /// <summary>
    /// Holds the most recent EggRip so it can be stopped when the cut completes.
    /// </summary>
    private Coroutine ripCoroutine;
    
    /// <summary>
    /// These are local Y values for egg2Top: the start height, the resting height, where cutting
    /// begins, and the lowest allowed point.
    /// </summary>
    private const float EGGTOP_TOP = 1.7f;
    private const float EGGTOP_MID = 1.38f;
    private const float EGGTOP_TOUCH_EGG = 1.175f;
    private const float EGGTOP_BTM = 0.28f;
    
    private void onDragGestureHandler(DragGesture pDragGesture) {
        if (crt_step != EggStep.Cut) return;
        switch (pDragGesture.Phase) {
            case ContinuousGesturePhase.Started:
                TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(false);
                break;
            case ContinuousGesturePhase.Updated:
                float top_pos_y = 0;
                Vector3 orign_pos;
                Camera model_comp = modelCamera.GetComponent<Camera>();
                
                // Projects the top half to the screen to get its depth. The drag position at that
                // depth is then turned back into world space, and only its Y is applied.
                orign_pos = model_comp.WorldToScreenPoint(egg2Top.transform.position);
                orign_pos = model_comp.ScreenToWorldPoint(new Vector3(pDragGesture.Position.x, pDragGesture.Position.y,orign_pos.z));
                egg2Top.transform.position = new Vector3(egg2Top.transform.position.x, orign_pos.y,  egg2Top.transform.position.z);
                top_pos_y = egg2Top.transform.localPosition.y;
                // The top can move down to EGGTOP_BTM but never above its resting height,
                // EGGTOP_MID.
                top_pos_y = Mathf.Clamp(top_pos_y, EGGTOP_BTM, EGGTOP_MID);
                egg2Top.transform.localPosition = new Vector3(egg2Top.transform.localPosition.x, top_pos_y,  egg2Top.transform.localPosition.z);
                // This equals EGGTOP_TOUCH_EGG minus EGGTOP_BTM (1.175 − 0.28), so progress runs
                // from 0 at first contact to 1 at the bottom. For example, a height of 0.7275
                // gives (1.175 − 0.7275) / 0.895 = 0.5.
                float allCutDis = 0.895f;
                float crtCutDis = EGGTOP_TOUCH_EGG - top_pos_y;
                float crtProgress = crtCutDis / allCutDis;
                crtProgress = Mathf.Clamp(crtProgress, 0, 1);
                // Progress only advances, so dragging back up never rewinds the cut. A full 1
                // never starts EggRip; FinishDrag handles the bottom instead.
                if (cut_pro < crtProgress && crtProgress < 1f) {
                    cut_pro = crtProgress;
                    ripCoroutine = StartCoroutine(EggRip());
                }
                if (top_pos_y <= EGGTOP_BTM) {
                    if (ripCoroutine != null) {
                        StopCoroutine(ripCoroutine);
                    }
                    // FinishDrag sets Finish, so later Updated phases return at the step check.
                    StartCoroutine(FinishDrag());
                }
                break;
            case ContinuousGesturePhase.Ended:
                break;
        }
    }

    private IEnumerator EggRip() {
        Animation ani = egg2Model.GetComponent<Animation>();
        // Only the first half of "egg02" is used for cutting; for example, cut_pro 0.5 scrubs to
        // 0.25.
        ani["egg02"].normalizedTime = cut_pro * 0.5f;
        ani.Play();
        yield return new WaitForEndOfFrame();
        ani.Stop();
    }
    
    /// <summary>
    /// Lifts the top back to its resting height and lets "egg02" play from the current point. It
    /// waits half the clip length before dispatching the OK signal.
    /// </summary>
    private IEnumerator FinishDrag() {
        TallenorSignals.RestaurantGameShowHideDownHandTipSignal.Dispatch(false);
        crt_step = EggStep.Finish;
        LeanTween.moveLocalY(egg2Top, EGGTOP_MID, 0.5f);
        Animation ani = egg2Model.GetComponent<Animation>();
        ani["egg02"].normalizedTime = cut_pro * 0.5f;
        ani.Play();
        yield return new WaitForSeconds(ani.clip.length * 0.5f );
        TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
    }
}

/*
 * Runs a swipe-driven banana mini game inside a popup. Downward swipes step through peel clips and
 * then, unless the eat type is Raw, through slice clips. Start shows the peel tip and subscribes
 * ProcessSwipeGesture, and foodStatus decides which step a swipe drives. After four peel swipes a
 * Raw banana ends with the OK signal; otherwise PlayBananaAfterPeelAnim swaps models, moves the
 * camera and re-subscribes for six knife swipes, which also end with the OK signal. The close
 * button dispatches RestaurantFinishGameSignal with Banana, which RestaurantSceneManager handles
 * in finishGameHandler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TabTale;

public class RestMiniGameBanana : GameView
{
    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    /// <summary>
    /// Current phase of the game. Only Peel and UseKnife accept swipes; PutOnBoard covers the gap
    /// while the transition coroutine runs.
    /// </summary>
    private FoodStatus foodStatus;
    public GameObject modelParent;
    /// <summary>
    /// Camera under modelParent that renders the banana models. initCameraView shrinks its
    /// viewport, and it is tweened to a new pose between phases.
    /// </summary>
    private UnityEngine.Camera modelCamera;
    public Animation firstPartModelAnim;
    public Animation firstPeelModelAnim;

    public Animation secondPartModelAnim;

    public Animation thirdPartModelAnim;


    private bool miniGameFinished = false;
    /// <summary>
    /// Number of peel swipes handled so far, from 0 to 4; it selects the next peel clip.
    /// </summary>
    private int curPeelStepIndex;
    /// <summary>
    /// Number of knife swipes handled, from 0 to 6. OnRegister does not reset it, so it starts at
    /// the field default of 0.
    /// </summary>
    private int curSliceStepIndex;

    private enum FoodStatus
    {
        None = 0,
        Peel = 1,
        PutOnBoard = 2,
        UseKnife = 3
    }

    protected override void OnRegister()
    {
        base.OnRegister();

        modelCamera = modelParent.GetComponentInChildren<UnityEngine.Camera>();
        // Camera pose for the peel phase; PlayBananaAfterPeelAnim later tweens the camera to the
        // slicing pose.
        modelCamera.transform.localPosition = new Vector3(0f, 119f, -103f);
        modelCamera.transform.localEulerAngles = new Vector3(10, 0, 0);

        curPeelStepIndex = 0;

        // For Raw the peel model replaces the first model and the field is repointed.
        // ProcessPeelBanana and the coroutine can then work on whichever model is shown without
        // checking the eat type again.
        if (gameData.curRestaurantEatType == RestaurantEatType.Raw)
        {
            firstPartModelAnim.gameObject.SetActive(false);
            firstPeelModelAnim.gameObject.SetActive(true);
            firstPartModelAnim = firstPeelModelAnim;
        }
        else
        {
            firstPeelModelAnim.gameObject.SetActive(false);
        }
        firstPartModelAnim.gameObject.SetActive(true);
        secondPartModelAnim.gameObject.SetActive(false);
        thirdPartModelAnim.gameObject.SetActive(false);

        // Swipes are not subscribed here; AppearPopupView does that from Start.
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(onUIButtonByNameClick);
    }

    protected override void OnUnRegister()
    {
        firstPartModelAnim = null;
        secondPartModelAnim = null;
        thirdPartModelAnim = null;
        modelParent = null;
        // Removing the swipe listener here covers leaving mid-game, before a step method has
        // removed it.
        TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(onUIButtonByNameClick);
        Resources.UnloadUnusedAssets();
        base.OnUnRegister();
    }

    void Start()
    {
        AppearPopupView();
        initCameraView();
    }
	
	private void initCameraView()
	{
        // Sizes the camera viewport to a centred area of 688 by 588 canvas units. For a 1376 by
        // 1176 canvas the rect is 0.5 by 0.5, with x and y at (1 - 0.5) / 2 = 0.25.
        Vector2 desireSize = new Vector2(688, 588);
        RectTransform canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        Vector2 disSize = new Vector2(canvasRect.GetWidth(), canvasRect.GetHeight());
        Rect desireCameraRect = new Rect(0, 0, desireSize.x / disSize.x, desireSize.y / disSize.y);

        desireCameraRect.x = (1 - desireCameraRect.width) / 2;
        desireCameraRect.y = (1 - desireCameraRect.height) / 2;
        modelCamera.rect = desireCameraRect;
    }
	
    #region Scene Interact

    void onUIButtonByNameClick(string btnName)
    {
        if (btnName.Equals("RestaurantMiniGameClose"))
        {
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.Banana);
        }
    }

    void AppearPopupView()
    {
        foodStatus = FoodStatus.Peel;
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.BananaPeelCutDown, true);
        TallenorSignals.SwipeGestureSignal.AddListener(ProcessSwipeGesture);
    }

    void ProcessSwipeGesture(SwipeGesture pGesture)
    {
        // Swipes during None or PutOnBoard are ignored, so input while the transition coroutine
        // runs does nothing.
        if (foodStatus != FoodStatus.UseKnife && foodStatus != FoodStatus.Peel)
        {
            return;
        }

        switch (pGesture.Direction)
        {
            // Only downward swipes, straight or diagonal, advance a step; every other direction
            // falls to default.
            case FingerGestures.SwipeDirection.Down:
            case FingerGestures.SwipeDirection.LowerLeftDiagonal:
            case FingerGestures.SwipeDirection.LowerRightDiagonal:
                if (foodStatus == FoodStatus.Peel)
                {
                    TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.BananaPeelCutDown, false);
                    ProcessPeelBanana();
                }
                else if (foodStatus == FoodStatus.UseKnife)
                {
                    TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.BananaPeelCutDown, false);
                    ProcessSliceBanana();
                }
                break;
            default:
                break;
        }
    }

    void ProcessPeelBanana()
    {
        // A swipe while the previous clip is still playing is dropped and the index does not
        // advance, so each of the four steps needs its own swipe.
        if (firstPartModelAnim.isPlaying)
        {
            return;
        }

        // Clip names are this prefix plus a two-digit step number; for example, step index 2 plays
        // prefix + "03".
        var type = gameData.curRestaurantEatType == RestaurantEatType.Raw ? "eating_peel_banana" : "slice_banana_part+A";

        switch (curPeelStepIndex)
        {
            case 0:
                firstPartModelAnim.clip = firstPartModelAnim.GetClip(type + "01");
                break;
            case 1:
                firstPartModelAnim.clip = firstPartModelAnim.GetClip(type + "02");
                break;
            case 2:
                firstPartModelAnim.clip = firstPartModelAnim.GetClip(type + "03");
                break;
            case 3:
                firstPartModelAnim.clip = firstPartModelAnim.GetClip(type + "04");
                break;
        }

        firstPartModelAnim.Play();
        curPeelStepIndex++;

        // Once the fourth clip starts, swipes stop being handled. Raw bananas go straight to the
        // OK button; other types continue to the board and knife phase.
        if (curPeelStepIndex == 4)
        {
            TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
            foodStatus = FoodStatus.PutOnBoard;
            if (gameData.curRestaurantEatType == RestaurantEatType.Raw)
            {
                TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
            }
            else
            {
                StartCoroutine(PlayBananaAfterPeelAnim());
            }
        }
    }

    IEnumerator PlayBananaAfterPeelAnim()
    {
        // Hides the tip and waits until the last peel clip ends. It then swaps to the board model
        // while the camera tweens over 1 second to the slicing pose, and plays that model's clip
        // at double speed. Only after that clip finishes does it hand over to the knife model.
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.BananaPeelCutDown, false);
        yield return new WaitForEndOfFrame();
        while (firstPartModelAnim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        firstPartModelAnim.gameObject.SetActive(false);
        secondPartModelAnim.gameObject.SetActive(true);

        modelCamera.gameObject.LeanMoveLocal(new Vector3(0, 176, 119f), 1f);
        modelCamera.gameObject.LeanRotateLocal(new Vector3(60f, 0, 0), 1f);

        secondPartModelAnim.clip = secondPartModelAnim.GetClip("slice_banana_part+A05");
        secondPartModelAnim[secondPartModelAnim.clip.name].speed = 2f;
        secondPartModelAnim.Play();
        while (secondPartModelAnim.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        secondPartModelAnim.gameObject.SetActive(false);
        thirdPartModelAnim.gameObject.SetActive(true);
        // The listener and the UseKnife status are set in the same frame, so no swipe is handled
        // under the old status.
        TallenorSignals.SwipeGestureSignal.AddListener(ProcessSwipeGesture);
        foodStatus = FoodStatus.UseKnife;
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.BananaPeelCutDown, true);
    }

    void ProcessSliceBanana()
    {
        // Same rule as peeling: a swipe during a playing slice clip is dropped without advancing
        // the index.
        if (thirdPartModelAnim.isPlaying)
        {
            return;
        }

        switch (curSliceStepIndex)
        {
            case 0:
                thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B01");
                break;
            case 1:
                thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B02");
                break;
            case 2:
                thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B03");
                break;
            case 3:
                thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B04");
                break;
            case 4:
                thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B05");
                break;
            case 5:
                thirdPartModelAnim.clip = thirdPartModelAnim.GetClip("slice_banana_part+B06");
                break;
        }

        // Each slice clip plays at double speed through its AnimationState, looked up by the name
        // of the clip just assigned.
        thirdPartModelAnim[thirdPartModelAnim.clip.name].speed = 2f;
        thirdPartModelAnim.Play();

        curSliceStepIndex++;
        // Six slices finish the game: swipes stop being handled and the OK button is shown.
        if (curSliceStepIndex == 6)
        {
            TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
            TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
        }
    }
    #endregion
}

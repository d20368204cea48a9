/*
 * Runs a salad mini-game as a sequence of steps held in crt_step. Swipes drive five knife cuts,
 * and a leftward drag pushes the cut pieces off a tilted board into a bowl. A held horizontal drag
 * grates cheese, a drag of growing length pours sauce, and dropped items then decorate the bowl.
 * Gesture and button signals arrive through listeners attached in OnRegister, while coroutines
 * play the tweens and clips between steps and move crt_step forward. playProgress and isPlayAni
 * are shared by several steps and reset at the hand-offs. Start relies on OnRegister having
 * already found modelCamera.
 */
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class RestMiniGameSalad : GameView
{
    /// <summary>
    /// Steps run in declaration order from Cut. None is only the default before Start sets Cut, and
    /// this class never assigns Finish.
    /// </summary>
    private enum EggStep
    {
        None,
        Cut,
        Drag,
        Cheese,
        SaladSauce,
        Decorate,
        Finish
    }

    [Inject]
    public GameData gameData{ get; set; }

    [Inject]
    public SoundManager soundManager{ get; set; }

    public GameObject foodParent;

    public GameObject modelParent;
    public Camera modelCamera;

    /// <summary>
    /// Indexes CutAniNames from 0 to 5. Each accepted swipe adds one, and reaching the last index
    /// ends the cut step.
    /// </summary>
    private int cutIndex = 0;//第几刀
    /// <summary>
    /// Set while a cut clip or the sauce coroutine runs. Meanwhile swipes are ignored and no second
    /// sauce coroutine starts.
    /// </summary>
    private bool isPlayAni;
    public GameObject VegetablesModel;
    public GameObject BoardModel;
    public GameObject KnifeModel;
    public GameObject BowlModel;
    public GameObject cheesePeeler;
    public GameObject cheeseModel;
    public GameObject cheeseAni;
    /// <summary>
    /// Captured in Start, so the grating shrink is always computed from the original size.
    /// </summary>
    private Vector3 cheeseScale;
    /// <summary>
    /// StartCut plays these in order: index 0 at Start, 1 to 3 after upward swipes, and 4 and 5
    /// after rightward swipes.
    /// </summary>
    private string[] CutAniNames = {"enter", "first", "second", "third", "fouth", "end"};
    /// <summary>
    /// Filled in StartDrag with every piece that has a collider. DragKnife tests these pieces and
    /// then freezes them.
    /// </summary>
    private List<GameObject> veget_parts = new List<GameObject>();
    /// <summary>
    /// Knife local positions at the start and end of the push. Drag progress from 0 to 1
    /// interpolates between them.
    /// </summary>
    private Vector3 KnifeFromPos = new Vector3(-0.1818f, 0.1848f, 0.0000f);
    private Vector3 KnifeEndPos = new Vector3(-0.0398f, 0.0404f, 0.0013f);

    public GameObject SaladSauceModel;

    /// <summary>
    /// The From pose is used for cutting, dragging and decorating, and the End pose for cheese and
    /// sauce.
    /// </summary>
    private Vector3 modelCamFromPos = new Vector3(0, 628, 364);
    private Vector3 modelCamFromAngles = new Vector3(60, 180, 0);
    private Vector3 modelCamEndPos = new Vector3(0f, 370, 623f);
    private Vector3 modelCamEndAngles = new Vector3(29.5f, -180, 0);

    private Camera UICamera;
    /// <summary>
    /// These are defaults only. Start replaces both with the screen x of the left and right
    /// markers.
    /// </summary>
    float KnifeScreenMinX = 80f;
    float KnifeScreenMaxX = 300f;

    private EggStep crt_step;

    private bool isCanDrag;
    /// <summary>
    /// Shared progress: knife push in Drag, saved clip time in Cheese, and drag length in
    /// SaladSauce.
    /// </summary>
    private float playProgress;

    private Vector3 pos1;
    private Vector3 pos2;

    //初始化
    protected override void OnRegister()
    {
        base.OnRegister();
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(this.onUIButtonByNameClick);
        TallenorSignals.DragGestureSignal.AddListener(this.onDragGestureHandler);
        TallenorSignals.RestaurantAddItemModeSignal.AddListener(AddItemModelHandler);
        TallenorSignals.SwipeGestureSignal.AddListener(ProcessSwipeGesture);

        // modelCamera is found here, before Start uses it for the viewport and marker projections.
        modelCamera = modelParent.GetComponentInChildren<Camera>();
        modelCamera.transform.localPosition = modelCamFromPos;
        modelCamera.transform.localEulerAngles = modelCamFromAngles;
    }

    //关闭
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        modelParent = null;
        foodParent = null;
        modelCamera = null;

        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(this.onUIButtonByNameClick);
        TallenorSignals.DragGestureSignal.RemoveListener(this.onDragGestureHandler);
        TallenorSignals.RestaurantAddItemModeSignal.RemoveListener(AddItemModelHandler);
        TallenorSignals.SwipeGestureSignal.RemoveListener(ProcessSwipeGesture);
    }

    /// <summary>
    /// 根据视窗制作camera的rect
    /// </summary>
    private void initCameraView()
    {
        Vector2 uiSize = new Vector2(688f, 588f);
        RectTransform canvasRectTransform = transform.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        Vector2 canvasSize = new Vector2(canvasRectTransform.GetWidth(), canvasRectTransform.GetHeight());
        // The 688 by 588 area becomes a fraction of the canvas and is centered. A 1376 by 1176
        // canvas gives width and height 0.5 and x and y 0.25.
        Rect viewRect = new Rect(0, 0, uiSize.x / canvasSize.x, uiSize.y / canvasSize.y);
        viewRect.x = (1 - viewRect.width) / 2;
        viewRect.y = (1 - viewRect.height) / 2;
        modelCamera.rect = viewRect;
    }

    void Start()
    {
        initCameraView();


        UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        // The markers under the camera's parent are projected with the UI camera, so the knife
        // drag maps onto their screen span.
        KnifeScreenMinX = UICamera.WorldToScreenPoint(modelCamera.transform.parent.Find("left").transform.position).x;
        KnifeScreenMaxX = UICamera.WorldToScreenPoint(modelCamera.transform.parent.Find("right").transform.position).x;

        BowlModel.SetActive(false);
        cheeseAni.SetActive(false);
        cheeseModel.SetActive(false);
        cheesePeeler.SetActive(false);
        cheeseScale = cheeseModel.transform.localScale;

        SaladSauceModel.SetActive(false);

        KnifeModel.SetActive(true);

        // This first StartCut runs at cutIndex 0, playing enter and showing the vertical cut tip
        // when it ends.
        crt_step = EggStep.Cut;
        StartCoroutine(StartCut());
    }

    /// <summary>
    /// Swipes matter only in the Cut step. The current tip hides on any swipe, even one in the
    /// wrong direction.
    /// </summary>
    private void ProcessSwipeGesture(SwipeGesture pGesture)
    {
        if (crt_step == EggStep.Cut)
        {
            if (cutIndex == 0)
            {
                TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladCutVertical, false);
            }
            else if (cutIndex == 3)
            {
                TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladCutHorizontal, false);
            }

            // Ignored while a clip plays, and no swipe is taken once cutIndex reaches 5.
            if (!isPlayAni && cutIndex < CutAniNames.Length - 1)
            {
                // Indexes 0 to 2 accept upward swipes for the vertical cuts, while indexes 3 and 4
                // accept a rightward swipe.
                if (cutIndex < 3)
                {
                    switch (pGesture.Direction)
                    {
                        case FingerGestures.SwipeDirection.Up:
                        case FingerGestures.SwipeDirection.UpLeft:
                        case FingerGestures.SwipeDirection.UpRight:
                            cutIndex++;
                            StartCoroutine(StartCut());
                            break;
                    }
                }
                else
                {
                    switch (pGesture.Direction)
                    {
                        case FingerGestures.SwipeDirection.Right:
                            cutIndex++;
                            StartCoroutine(StartCut());
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Routes each drag gesture by the current step; the Cut and Decorate steps ignore drags.
    /// </summary>
    private void onDragGestureHandler(DragGesture pDragGesture)
    {
        if (crt_step == EggStep.Drag)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladDragLeft, false);
                    Ray ray = modelCamera.ScreenPointToRay(pDragGesture.Position);
                    Debug.DrawRay(ray.origin, ray.direction, Color.red);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        // A drag may start only on the board, the knife or a lettuce piece. A miss
                        // leaves isCanDrag false, since Ended always clears it.
                        isCanDrag = hit.transform.name == "board" || hit.transform.name == "knife" || hit.transform.name.Contains("lettuce_piece");
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    if (isCanDrag)
                    {
                        var pos = pDragGesture.Position;
                        // Progress grows as the finger moves left of the right marker. With
                        // markers at x 100 and 500, a finger at x 300 gives 0.5, and one at or
                        // right of 500 gives 0.
                        float progress = (KnifeScreenMaxX > pos.x ? (KnifeScreenMaxX - pos.x) / Mathf.Abs(KnifeScreenMaxX - KnifeScreenMinX) : 0f);
                        progress = Mathf.Clamp01(progress);
                        // Only a larger progress moves the knife, so within one drag it never
                        // slides back.
                        if (playProgress < progress)
                        {
                            playProgress = progress;
                            Vector3 lerpPos = Vector3.Lerp(KnifeFromPos, KnifeEndPos, progress);
                            KnifeModel.transform.localPosition = lerpPos;
                        }
                    }
                    break;
                // Every release returns the knife and schedules a check of whether all pieces have
                // fallen.
                case ContinuousGesturePhase.Ended:
                    playProgress = 0f;
                    isCanDrag = false;
                    KnifeModel.transform.localPosition = KnifeFromPos;
                    StartCoroutine(DragKnife());
                    break;
            }
        }
        else if (crt_step == EggStep.Cheese)
        {
            var cheeseAnimation = cheeseAni.GetComponent<Animation>();
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladCheeseLeftRight, false);
                    // Animation.Stop on release rewinds the clip, so the saved time is restored
                    // here to resume grating.
                    cheeseAnimation["slicing_cheese02"].normalizedTime = playProgress;
                    cheeseAnimation.Play();
                    cheeseModel.transform.Find("Particle_cheese").transform.GetComponent<ParticleSystem>().Play();
                    break;
                case ContinuousGesturePhase.Updated:
                    var pos = cheeseModel.transform.localPosition;
                    float scale = 0.3f;
                    // The cheese moves opposite the horizontal drag at 0.3 units per pixel and
                    // stays between -8 and 11 local x.
                    pos.x -= pDragGesture.DeltaMove.x * scale;
                    pos.x = Mathf.Clamp(pos.x, -8f, 11f);
                    cheeseModel.transform.localPosition = pos;
                    // Progress is read from the playing clip's time, not from how far the finger
                    // moved.
                    playProgress = cheeseAnimation["slicing_cheese02"].normalizedTime;
                    var cheeseTemScale = new Vector3(cheeseScale.x, cheeseScale.y, cheeseScale.z);
                    // Depth shrinks linearly toward half: progress 0.6 gives 1 - 0.5 × 0.6 = 0.7
                    // of the original.
                    cheeseTemScale.z = cheeseScale.z * (1 - 0.5f * playProgress);
                    cheeseModel.transform.localScale = cheeseTemScale;
                    // The step ends at 95% rather than at the clip's end.
                    if (playProgress >= 0.95f)
                    {
                        playProgress = 0;
                        FinishCheese();
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    // Saved before Stop rewinds the clip, so the next Started can resume from it.
                    playProgress = cheeseAnimation["slicing_cheese02"].normalizedTime;
                    cheeseAnimation.Stop();
                    cheeseModel.transform.Find("Particle_cheese").transform.GetComponent<ParticleSystem>().Stop();
                    break;
            }
        }
        else if (crt_step == EggStep.SaladSauce)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isCanDrag = true;
                    TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladSauceLeft, false);
                    break;
                case ContinuousGesturePhase.Updated:
                    if (isCanDrag)
                    {
                        // Once the sauce is full, further movement is ignored.
                        if (playProgress >= 1)
                        {
                            return;
                        }
                        float maxSlidingX = 100f;
                        // Uses straight-line distance from the drag start, and 100 pixels fills
                        // it, so 40 pixels gives 0.4.
                        float sliding = Vector2.Distance(pDragGesture.Position, pDragGesture.StartPosition);
                        float progress = sliding / maxSlidingX;
                        progress = Mathf.Clamp(progress, 0, 1);
                        // playProgress is not reset between drags, so a new drag advances the
                        // sauce only beyond the longest earlier one.
                        if (playProgress < progress)
                        {
                            playProgress = progress;
                            if (!isPlayAni)
                            {
                                StartCoroutine(PlaySaucePro());
                            }
                        }
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    isCanDrag = false;
                    break;
            }
        }
    }

    private void onUIButtonByNameClick(string btnName)
    {
        if (btnName.Equals("RestaurantMiniGameClose"))
        {
            TallenorSignals.RestaurantFinishGameSignal.Dispatch(GameRestaurantItemId.Salad);
        }
        else if (btnName.Equals("RestaurantGameButtonClick"))
        {
        }
    }

    /// <summary>
    /// Plays the clip for cutIndex on the knife and the vegetables, waits for it, then shows a tip
    /// or hands over to the Drag step.
    /// </summary>
    private IEnumerator StartCut()
    {
        isPlayAni = true;
        string aniName = CutAniNames[cutIndex];

        GameObject[] cuts = { KnifeModel, VegetablesModel };
        foreach (var cut in cuts)
        {
            var ani = cut.GetComponent<Animation>();
            if (ani != null)
            {
                ani.Play(aniName);
            }
        }
        Animation animation = cuts[0].GetComponent<Animation>();
        // The wait comes from the knife's clip, so the knife needs an Animation holding every cut
        // clip.
        yield return new WaitForSeconds(animation[aniName].clip.length);

        if (cutIndex == 0)
        {
            TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladCutVertical, true);
        }
        else if (cutIndex == 3)
        {
            TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladCutHorizontal, true);
        }
        isPlayAni = false;

        // The cut step ends only after the end clip at index 5.
        if (cutIndex >= CutAniNames.Length - 1)
        {
            crt_step = EggStep.Drag;
            StartCoroutine(StartDrag());
        }
    }

    /// <summary>
    /// Moves the pieces onto the board and tilts the board over the bowl. It then makes the pieces
    /// falling bodies that the knife can push.
    /// </summary>
    private IEnumerator StartDrag()
    {
        playProgress = 0f;
        var time = 0.5f;

        // Reparenting to the board keeps the pieces visible once VegetablesModel is hidden.
        var colliders = VegetablesModel.transform.GetComponentsInChildren<Collider>();
        foreach (var temCollider in colliders)
        {
            temCollider.transform.SetParent(BoardModel.transform);
            veget_parts.Add(temCollider.gameObject);
        }

        VegetablesModel.SetActive(false);

        // The board's scale, tilt and move, and the bowl's rise from y -100 to -80 with 1.4 times
        // growth, all share the same 0.5 seconds.
        LeanTween.scale(BoardModel, BoardModel.transform.localScale * 0.75f, time);
        LeanTween.rotateLocal(BoardModel.transform.parent.gameObject, new Vector3(0, 0, -45),
            time);
        LeanTween.moveLocal(BoardModel.transform.parent.gameObject, new Vector3(-0.13f, 0.118f, 0),
            time);

        BowlModel.SetActive(true);
        GameObject bowlParent = BowlModel.transform.parent.gameObject;
        bowlParent.transform.localPosition = new Vector3(0, -100, 0);
        LeanTween.moveLocal(bowlParent, new Vector3(0, -80, 0), time);
        LeanTween.scale(bowlParent, bowlParent.transform.localScale * 1.4f, time);

        yield return new WaitForSeconds(time);
        // Only after the tweens end do the pieces get enabled colliders, the bowl as parent and
        // gravity. Each piece needs a Rigidbody.
        foreach (var temPart in veget_parts)
        {
            var temCollider = temPart.GetComponent<Collider>();
            temCollider.enabled = true;
            temCollider.gameObject.transform.SetParent(BowlModel.transform);
            temCollider.GetComponent<Rigidbody>().useGravity = true;
        }

        // The knife takes its push pose with its collider on, so it can shove the pieces
        // physically.
        KnifeModel.transform.localPosition = KnifeFromPos;
        KnifeModel.transform.localRotation = Quaternion.Euler(new Vector3(-44.5f, 88, 91));
        KnifeModel.transform.localScale = new Vector3(0.7f, 1.6f, 1.5f);
        KnifeModel.GetComponent<Collider>().enabled = true;
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladDragLeft, true);
    }

    private IEnumerator DragKnife()
    {
        // The 0.7-second wait lets the pieces settle. The step test then drops the check if an
        // earlier check has already moved the step on.
        yield return new WaitForSeconds(0.7f);
        if (crt_step != EggStep.Drag)
        {
            yield break;
        }
        // A piece counts as fallen when its local z is not above BowlTop's. Any higher piece keeps
        // the Drag step going, while an empty list counts as all fallen.
        var isAllDrop = true;
        var topPos = BowlModel.transform.Find("BowlTop").transform.localPosition;
        foreach (var temPart in veget_parts)
        {
            if (temPart.transform.localPosition.z > topPos.z)
            {
                isAllDrop = false;
                break;
            }
        }
        if (isAllDrop)
        {
            StopCoroutine(DragKnife());
            crt_step = EggStep.Cheese;

            BoardModel.SetActive(false);
            KnifeModel.SetActive(false);

            // Each piece loses its collider and Rigidbody, and gains a copy under the same parent,
            // 0.3 higher in local z.
            foreach (var temPart in veget_parts)
            {
                var temCollider = temPart.GetComponent<Collider>();
                temCollider.enabled = false;
                Destroy(temCollider.GetComponent<Rigidbody>());
                var part = GameObject.Instantiate(temCollider.gameObject, temCollider.transform.position, temCollider.transform.rotation);
                part.transform.SetParent(temCollider.transform.parent);
                part.transform.localScale = temCollider.transform.localScale;
                var temLocalPos = part.transform.localPosition;
                temLocalPos.z += 0.3f;
                part.transform.localPosition = temLocalPos;
                // Destroy takes effect at the end of the frame, so the copy still carries a
                // Rigidbody and has to lose its own.
                Destroy(part.GetComponent<Rigidbody>());
            }

            StartCoroutine(StartCheese());
        }
    }



    /// <summary>
    /// Returns true only when the nearest hit under the screen point has the given name. A miss
    /// returns false.
    /// </summary>
    bool check(Vector2 pScreenPos, string hitName)
    {
        Ray ray = modelCamera.ScreenPointToRay(pScreenPos);

        Debug.DrawRay(ray.origin, ray.direction * 30, Color.red);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return hit.transform.name == hitName;
        }
        return false;
    }


    /// <summary>
    /// Moves the camera to the End pose, then shows the cheese tip and the cheese objects.
    /// </summary>
    private IEnumerator StartCheese()
    {
        var time = 0.5f;
        LeanTween.moveLocal(modelCamera.gameObject, modelCamEndPos, time);
        LeanTween.rotateLocal(modelCamera.gameObject, modelCamEndAngles, time);
        yield return new WaitForSeconds(time);
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladCheeseLeftRight, true);
        cheeseAni.SetActive(true);
        cheeseModel.SetActive(true);
        cheesePeeler.SetActive(true);
    }

    /// <summary>
    /// Called by the drag handler at 95% progress. It hides the peeler and cheese and disables the
    /// cheese Animation, while cheeseAni stays active.
    /// </summary>
    private void FinishCheese()
    {
        crt_step = EggStep.SaladSauce;
        playProgress = 0;
        cheesePeeler.SetActive(false);
        cheeseModel.SetActive(false);
        cheeseAni.GetComponent<Animation>().enabled = false;
        StartCoroutine(StartSalad());
    }

    /// <summary>
    /// Slides the bowl 20 units along x before showing the sauce tip and model.
    /// </summary>
    private IEnumerator StartSalad()
    {
        float time = 0.5f;
        GameObject bowlParent = BowlModel.transform.parent.gameObject;
        LeanTween.moveLocalX(bowlParent, bowlParent.transform.localPosition.x + 20, time);
        yield return new WaitForSeconds(time);
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladSauceLeft, true);
        SaladSauceModel.SetActive(true);
    }

    /// <summary>
    /// Scrubs the sauce clip to a point set by playProgress and plays it for two frames. At full
    /// progress it plays on and then starts decorating.
    /// </summary>
    private IEnumerator PlaySaucePro()
    {
        isPlayAni = true;
        var ani = SaladSauceModel.GetComponent<Animation>();
        // Progress maps onto clip time from 0.1 to 0.3, so 0.5 gives 0.1 + 0.5 × 0.2 = 0.2.
        ani["slicing_sauce"].normalizedTime = 0.1f + playProgress * 0.2f;
        ani.Play();

        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();
        // Stopping after two frames keeps a partial drag from playing the whole clip.
        if (playProgress < 1f)
        {
            ani.Stop();
        }
        else
        {
            // At full progress, half the clip plays before the Decorate step starts.
            yield return new WaitForSeconds(ani.clip.length * 0.5f);
            if (playProgress >= 1)
            {
                StartCoroutine(StartDecorate());
            }
        }
        isPlayAni = false;
    }

    /// <summary>
    /// Enables the bowl collider that AddItemModelHandler tests against and dispatches the
    /// show-drag-item signal with 0. It then returns the camera to the From pose and shows the
    /// decorate tip.
    /// </summary>
    private IEnumerator StartDecorate()
    {
        crt_step = EggStep.Decorate;
        BowlModel.transform.Find("bowl_collider").GetComponent<MeshCollider>().enabled = true;
        TallenorSignals.RestaurantGameShowDragItemSignal.Dispatch(0);

        yield return new WaitForEndOfFrame();       

        float time = 0.5f;
        LeanTween.moveLocal(modelCamera.gameObject, modelCamFromPos, time);
        LeanTween.rotateLocal(modelCamera.gameObject, modelCamFromAngles, time);
        yield return new WaitForSeconds(time);
        TallenorSignals.RestaurantCommonTip.Dispatch(RestaurantTipType.SaladDecorateLeftDown, true);
    }

    /// <summary>
    /// Handles a drop of gameData.curFeedDragModelItem without checking the step. Afterward the
    /// field is always null, because the item is either recorded or destroyed.
    /// </summary>
    private void AddItemModelHandler(Vector3 pScreenPos)
    {
        if (gameData.curFeedDragModelItem != null)
        {
            GameObject bowl_ct = BowlModel.transform.Find("bowl_ct").gameObject;
            gameData.curFeedDragModelItem.transform.SetParent(bowl_ct.transform);
            var items = gameData.curFeedDragModelItem.GetComponentsInChildren<Transform>();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].gameObject.layer = bowl_ct.layer;
            }
            gameData.curFeedDragModelItem.transform.localScale = Vector3.one;

            Ray ray = modelCamera.ScreenPointToRay(pScreenPos);
            RaycastHit hit;
            Debug.DrawRay(ray.origin, ray.direction * 30, Color.red);
            // Only bowl_collider accepts items, and StartDecorate is where its MeshCollider is
            // enabled.
            if (Physics.Raycast(ray, out hit) && hit.transform.name == "bowl_collider")
            {
                GameObject curFoodItem = gameData.curFeedDragModelItem;
                curFoodItem.transform.localRotation = Quaternion.Euler(Vector3.zero);
                curFoodItem.transform.position = hit.point;
                curFoodItem.transform.localScale = Vector3.one * 2f;

                // The item starts 0.1 local z above the hit point. Over 0.35 seconds it tweens
                // back down and shrinks from 2 to 1.5.
                Vector3 temLocalPos = curFoodItem.transform.localPosition;
                temLocalPos.z += 0.1f;
                curFoodItem.transform.localPosition = temLocalPos;

                LeanTween.moveLocalZ(curFoodItem, temLocalPos.z - 0.1f, 0.35f).setEase(LeanTweenType.easeOutQuad);
                LeanTween.scale(curFoodItem, Vector3.one * 1.5f, 0.35f);

                // Each salad type is recorded once, however many of its items are dropped.
                if (!gameData.SaladTypeRecords.Contains(gameData.curFeedSaladType))
                {
                    gameData.SaladTypeRecords.Add(gameData.curFeedSaladType);
                }

                // The name gets the list count before the add, so the first item recorded ends in
                // _0.
                curFoodItem.name = curFoodItem.name + "_" + gameData.porridgeAddFoods.Count;
                gameData.porridgeAddFoods.Add(gameData.curFeedDragModelItem);

                gameData.curFeedDragModelItem = null;

                TallenorSignals.RestaurantGameShowOKSignal.Dispatch();
            }

            // This is still set only after a miss, and then the item is discarded.
            if (gameData.curFeedDragModelItem != null)
            {
                GameObject.Destroy(gameData.curFeedDragModelItem);
                gameData.curFeedDragModelItem = null;
            }
        }
    }
}

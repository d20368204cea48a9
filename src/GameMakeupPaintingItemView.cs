/*
 * A makeup item button in a scrolling category list: it shows the item's icon, works out whether
 * the item is free, bought, unlockable by rewarded ad or locked, and routes touch input. A
 * category-wide init signal hands in the asset data once. Init then sets the lock rules, loads the
 * icon, measures the scroll layout and computes lock state, and the refresh signal can recompute
 * that state later. Press, drag and release are forwarded to a shared drag tool found by name. A
 * sideways drag or a tap on a locked item instead opens the rewarded-ad confirm popup or the mini
 * store, and vertical drags scroll the parent ScrollRect by hand. A successful ad reward is stored
 * in game data and a refresh is dispatched.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;


public class GameMakeupPaintingItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameProductId targetProductId = GameProductId.AllItems;
    public Image mTargetImage;
    /// <summary>
    /// True only when the record state allows ads and the plugin reports an ad ready; a tap or
    /// sideways drag on a locked item reads it to choose between the ad popup and the store.
    /// </summary>
    private bool mIsRvReady;
    private bool mIsSelect;
    public GameObject mLockekObj;
    public GameObject mGetFreeObj;
    public GameObject mSelectObj;
    public GameObject getFreeEffect;
    /// <summary>
    /// Starts true and is set for real in InitLoackStatus; it decides whether drags reach the drag
    /// tool and whether a tap opens the unlock flow.
    /// </summary>
    private bool mIsUnlocked = true;
    private bool useRvLock;
    private bool useRankLock;
    private int rankLockLevel;
    private bool rankLock;
    /// <summary>
    /// Icon scale captured in Start; release restores it after the 1.05 press enlargement.
    /// </summary>
    private Vector3 scale;
    [Inject]
    public CocoAssetData makeupAssetData { get; set; }
    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public GamePluginManager pluginManager { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }
    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }


    protected override void OnRegister()
    {
        base.OnRegister();
        // Init unsubscribes itself at its end, so each item keeps only the first asset data
        // dispatched after registration.
        CocoSignals.InitUICategoryItemButtonSignal.AddListener(Init);
        // Unity's Find returns null when no active object has this name, and GetComponent on that
        // null then throws, so the scene needs an active DragToolButton.
        gameMakeupDragToolView = GameObject.Find("DragToolButton").GetComponent<GameMakeupDragToolView>();
        // Lets a reward, or any other refresh, recompute the lock badges without re-running Init.
        CocoSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        mSelectObj.SetActive(false);
        
    }

    private void Start()
    {
        eventsys = EventSystem.current;
        scale = mTargetImage.transform.localScale;
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        CocoSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
        CocoSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
        // Drops a reward listener that is still waiting if the button goes away before an ad
        // result arrives.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    private void Init(CocoAssetData _TargetCocoAsseTData)
    {
        makeupAssetData = _TargetCocoAsseTData;

        // The holder flags are read first, and the index pattern below then overrides the default
        // lock and the RV flag.
        useRvLock = makeupAssetData.AssetsHolder.useRvLock;
        useRankLock = makeupAssetData.AssetsHolder.useRankLock;
        rankLockLevel = makeupAssetData.AssetsHolder.rankLevel;

        // The four branches cover every non-negative index. For example, 0, 1, 4 and 7 are free;
        // 2, 5 and 8 are locked and ad-unlockable; 3, 6 and 9 are locked without ads. The index 0
        // is kept out of the last case by its != 0 check.
        if (makeupAssetData.targetIndex == 0)
        {
            makeupAssetData.lockDefault = false;
            useRvLock = false;
        }

        if (makeupAssetData.targetIndex % 3 == 1)
        {
            makeupAssetData.lockDefault = false;
             useRvLock = false;
        }

        if (makeupAssetData.targetIndex % 3 == 2)
        {
            makeupAssetData.lockDefault = true;
             useRvLock = true;
        }

        if (makeupAssetData.targetIndex != 0 && makeupAssetData.targetIndex % 3 == 0)
        {
            makeupAssetData.lockDefault = true;
             useRvLock = false;
        }

        // The icon, the layout measurements and then the lock state must all exist before the
        // first touch, because the drag and scroll code reads them.
        InitIcon();

         InitUiData();

          InitLoackStatus();

        CocoSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
    }

    private void InitIcon()
    {
        // With no data or no image path, the icon keeps whatever the prefab shows.
        if (makeupAssetData == null || makeupAssetData.AssetsHolder.imageHolderList.Count < 1)
        {
            return;
        }
            

        string _TargetPath = makeupAssetData.AssetsHolder.imageHolderList[0].imagePath;
        Debug.LogWarning("------------" + _TargetPath + "---------" + makeupAssetData.AssetsHolder.iconChangeColor);

        // Colour-changeable icons get their own copy of the loaded material, so changes to this
        // button's material leave the shared asset alone. The rect is then sized from the copy's
        // _MainTex texture.
        if (makeupAssetData.AssetsHolder.iconChangeColor)
        {
            Material _TargetMaterial = Resources.Load(_TargetPath, typeof(Material)) as Material;
            _TargetMaterial = Instantiate(_TargetMaterial);
            mTargetImage.material = _TargetMaterial;
            Vector2 _TargetSize = new Vector2(_TargetMaterial.GetTexture("_MainTex").width, _TargetMaterial.GetTexture("_MainTex").height);
            mTargetImage.GetComponent<RectTransform>().SetSize(_TargetSize);
        }
        else
        {
            Sprite _TargetSprite = new Sprite();
            Texture2D _TargetT2D = Resources.Load(_TargetPath, typeof(Texture2D)) as Texture2D;
            // Other icons are loaded as a texture and wrapped in a sprite that covers the whole
            // texture with a bottom-left pivot, then shown at native size.
            _TargetSprite = Sprite.Create(_TargetT2D, new Rect(0, 0, _TargetT2D.width, _TargetT2D.height), Vector2.zero);
            mTargetImage.sprite = _TargetSprite;
            mTargetImage.color = Color.white;
            mTargetImage.SetNativeSize();
        }
    }

    private void InitButtonSelectStatus()
    {
        // Shows the selection marker only when the current character wears this exact asset in
        // this category; with no character or nothing worn, the marker is left as it is.
        if (dressController.mCurCharacterController == null) return;
        CocoAssetData _TargetAssetData = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType);
        if (_TargetAssetData == null) return;
        mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId;
        mSelectObj.SetActive(mIsSelect);
    }

    private void InitLoackStatus()
    {
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        // Items that are not locked by default are always unlocked, and locked ones unlock once
        // the product is bought (AllItems unless the inspector sets another).
        mIsUnlocked = makeupAssetData.lockDefault ? GameMainController.Instance.IsPurchased(targetProductId) : true;
        
        if (!mIsUnlocked)
        {
            if (useRvLock)
            {
                //find it is unlock by RV
                mIsUnlocked = gameData.GetExistRvButtonData(makeupAssetData.targetAssetId);

                if (!mIsUnlocked) //RV Unlock
                {
                    // Ads must be both allowed and loaded. The result is reported to the plugin on
                    // each refresh, and it picks the lock badge when no ad is ready or the
                    // get-free badge when one is.
                    mIsRvReady = recordStateModel.CanShowAds;
                    if (mIsRvReady)
                    {
                         mIsRvReady = pluginManager.RvIsReady;
                    }
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex, mIsRvReady);
                    mLockekObj.SetActive(!mIsRvReady);
                    mGetFreeObj.SetActive(mIsRvReady);
                }
            }
            else if (useRankLock)
            {
                
               // Example: with rankLockLevel 3, a curRankLevel of 4 sets rankLock and leaves the
               // item locked, while 3 or lower unlocks it. No badge is shown in this branch.
               rankLock = mainController.curRankLevel > rankLockLevel;
               Sprite _TargetSprite =  Resources.Load<Sprite>("league"+ rankLockLevel);

                mIsUnlocked = !rankLock;

            }
            else
            {
                // Without ad or rank unlocking, only a purchase opens the item, so the lock badge
                // stays on.
                mLockekObj.SetActive(true);
            }

        }
    }

    private void InitUiData()
    {
        scrollRect = GetComponentInParent<ScrollRect>();
        if (scrollRect == null)
        {
            // This fallback is for when no ScrollRect sits among the ancestors: it takes the one
            // three parents up.
            scrollRect = transform.parent.parent.parent.GetComponent<ScrollRect>();
        }

        // These two heights feed SetScrollData's pixel-to-normalized conversion.
        uiCanvasScalerHeight = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetHeight();
        if (GetComponentInParent<GridLayoutGroup>() == null)
            uiGridHeight = transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
        else
        {
            uiGridHeight = GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
        }
    }

    #region OnClick
    public void OnPointerDown(PointerEventData eventData)
    {

        // A press shows this item on the drag tool, enlarges the icon 5%, moves the main camera to
        // a fixed local spot over 0.3 s and flags a touch. NoDrag is reset so that a release with
        // no movement counts as a tap.
        CocoSignals.InitMakeupDragToolViewSignal.Dispatch(makeupAssetData);
        mTargetImage.transform.localScale = Vector3.one * 1.05f;

        gameMakeupDragToolView.OnPointerDown(eventData);

        LeanTween.moveLocal(Camera.main.gameObject, new Vector3(-0.057f, 1.15f, 0.5f), 0.3f).setEase(LeanTweenType.easeOutQuad);

        gameData.isTouched.Dispatch(true);

        NoDrag = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The release goes to the drag tool first, whatever the lock state.
        gameMakeupDragToolView.OnPointerUp(eventData);

        // A tap on a locked item opens the unlock flow unless an ad is already playing. OnEndDrag
        // is called by hand so that touch state and the icon are restored before the popup.
        if (NoDrag && !mIsUnlocked)
        {
            mTargetImage.transform.localScale = scale;
            if (CocoGlobalDefs.RvIsPlaying) return;

            eventsys.enabled = false;
            eventsys.enabled = true;

            OnEndDrag(eventData);

           

            // After confirmation both paths record the click. In test mode the popup's success
            // flag goes straight to RewardResultEvent; otherwise RewardResultEvent is subscribed
            // first and then an ad is requested for this asset.
            if (useRvLock && mIsRvReady)
            {
                StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) =>
                {
                    if (isDebugMode)
                    {
                        pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                        RewardResultEvent(success, new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                    }
                    else
                    {
                        pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                        rewardAdResultSignal.AddListener(RewardResultEvent);
                        requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                    }
                }, CocoSettings.Instance.isRvTestMode));
            }
            else
            {
                // With no ad unlock, or no ad ready, the mini store opens instead.
                gameData.curCocoStoreType = CocoStoreType.Mini;
                GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
            }
        }
        else
        {
            // Unlocked items, and any release after a drag, only get their scale back.
            mTargetImage.transform.localScale = scale;
        }

        
    }
    #endregion

    #region DragCategory
    /// <summary>
    /// A drag's direction is fixed once per gesture, from its first movement beyond 2 pixels.
    /// </summary>
    private enum DragDirection
    {
        None,
        Horizontal,
        Vertical,
    }
    [SerializeField]
    private DragDirection dragDir = DragDirection.None;
    [SerializeField]
    private float dragAngel = 60f;
    private ScrollRect scrollRect;
    private float startTime;
    private Vector2 startDragPos = Vector2.zero;
    private GameMakeupDragToolView gameMakeupDragToolView;
    private EventSystem eventsys;

    /// <summary>
    /// Placeholders until InitUiData measures the real canvas and grid heights.
    /// </summary>
    private float uiCanvasScalerHeight = 768;
    private float uiGridHeight = 768;
    /// <summary>
    /// True from the press until the first OnDrag; release uses it to tell a tap from a drag.
    /// </summary>
    private bool NoDrag = true;
    public void OnBeginDrag(PointerEventData eventData)
    {
        dragDir = DragDirection.None;
        startDragPos = eventData.position;
        startTime = Time.time;

        // Locked items never start a drag-tool drag, so nothing is picked up from them.
        if(mIsUnlocked)
            gameMakeupDragToolView.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {

        NoDrag = false;

        switch (dragDir)
        {
            case DragDirection.None:
                Vector2 dragOffset = eventData.position - startDragPos;
                float dirLenSqr = Vector2.SqrMagnitude(dragOffset);
                // A squared length over 4 means more than 2 pixels of movement. An offset of (3,
                // 6) gives about 63.4°, which is over 60 and so vertical, while (6, 3) gives 26.6°
                // and counts as horizontal.
                if (dirLenSqr > 4)
                {
                    float angle = Mathf.Atan2(Mathf.Abs(dragOffset.y), Mathf.Abs(dragOffset.x)) * Mathf.Rad2Deg;
                    dragDir = angle > dragAngel ? DragDirection.Vertical : DragDirection.Horizontal;
                }
                break;
            case DragDirection.Horizontal:
                // A sideways drag on a locked item runs the same unlock flow as a tap. Because
                // OnEndDrag resets dragDir to None, any further movement is classified again.
                if (!mIsUnlocked)
                {
                    {
                        if (CocoGlobalDefs.RvIsPlaying) return;
                        eventsys.enabled = false;
                        eventsys.enabled = true;

                        OnEndDrag(eventData);

                        if (useRvLock && mIsRvReady)
                        {
                            StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) =>
                            {
                                if (isDebugMode)
                                {
                                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                                    RewardResultEvent(success, new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                                }
                                else
                                {
                                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                                    rewardAdResultSignal.AddListener(RewardResultEvent);
                                    requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                                }
                            }, CocoSettings.Instance.isRvTestMode));
                        }
                        else
                        {
                            gameData.curCocoStoreType = CocoStoreType.Mini;
                            GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
                        }
                    }
                }
                else
                {
                    // Unity names instantiated copies with a "(Clone)" suffix, so this finds a
                    // drag-tool copy parented under the icon. That copy's image, or else the icon
                    // itself, is hidden while the drag tool follows the finger.
                    if (mTargetImage.transform.Find("ItemDragToolButton(Clone)") != null)
                    {
                        mTargetImage.transform.Find("ItemDragToolButton(Clone)").GetComponentInChildren<Image>().enabled = false;
                    }
                    else
                    {
                        mTargetImage.enabled = false;
                    }
                    gameMakeupDragToolView.OnDrag(eventData);
                }
                break;
            case DragDirection.Vertical:
                // Vertical drags drive the list instead of the item.
                SetScrollData(eventData);
                break;
            default:
                break;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The touch flag is cleared first, and OnEndDrag also runs when called by hand from the
        // locked-item paths. A vertical drag flings the list with total movement over elapsed
        // time; for example, 300 px in 0.5 s gives 600 px/s.
        gameData.isTouched.Dispatch(false);
        if (dragDir == DragDirection.Horizontal)
        {
            if (mIsUnlocked)
                gameMakeupDragToolView.OnEndDrag(eventData);
        }
        else if (dragDir == DragDirection.Vertical)
        {
            scrollRect.velocity = (eventData.position - startDragPos) / (Time.time - startTime) * 1f;
        }

        // Restores whichever image OnDrag hid.
        if (mTargetImage.transform.Find("ItemDragToolButton(Clone)") != null)
        {
            mTargetImage.transform.Find("ItemDragToolButton(Clone)").GetComponentInChildren<Image>().enabled = true;
        }
        else
        {
            mTargetImage.enabled = true;
        }
        dragDir = DragDirection.None;
        
        scrollRect.movementType = ScrollRect.MovementType.Elastic;

    }

    private void SetScrollData(PointerEventData eventData)
    {
        // Finger pixels are turned into canvas units, then into a fraction of the grid's overflow,
        // then halved. With a screen of 1536, a canvas of 768, a grid of 1536 and delta.y of 30,
        // that is 30/1536*768/768*0.5 ≈ 0.0098.
        float num2 = eventData.delta.y / Screen.height * this.uiCanvasScalerHeight / (this.uiGridHeight - this.uiCanvasScalerHeight);
        this.scrollRect.verticalNormalizedPosition += num2 * 0.5f;
    }
    #endregion

    #region Event
    private void ItemButtonSelectedEvent(CocoAssetData pTargetAssetData)
    {
        // Only a selection in this item's category changes the marker, which shows when the
        // selected asset is this one.
        if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType) return;
        mIsSelect = pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId;
        mSelectObj.SetActive(mIsSelect);
    }

    private void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // Results for other assets are ignored and the listener stays subscribed, so the button
        // keeps waiting for its own result.
        if (pData.key != makeupAssetData.targetAssetId) return;
        if (pResult)
        {
            if (getFreeEffect != null)
            {
                var tr_star_effect = Instantiate(getFreeEffect);
                tr_star_effect.transform.SetParent(transform);
                tr_star_effect.transform.localPosition = Vector3.zero;
                tr_star_effect.transform.localEulerAngles = Vector3.zero;
                // The effect is centred on the button and scaled up to 160 by 130.
                tr_star_effect.transform.localScale = new Vector3(160, 130, 1);
            }
            
            // Saves the ad unlock, which GetExistRvButtonData then reads in InitLoackStatus.
            gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
        }
        // The refresh is dispatched whether or not the reward succeeded, so the badges match the
        // ad's new readiness. Removing the listener keeps one request tied to one result.
        CocoSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }
    #endregion

}

/*
 * A button for one makeup item in a scrolling grid. When it first receives asset data it picks a
 * lock rule from the item's index, loads its icon layers, finds its ScrollRect and layout heights,
 * and shows the lock or get-free badge. Pointer input is split by drag direction: a horizontal
 * drag on an unlocked item goes to the shared drag tool, and a vertical drag scrolls the list. A
 * tap or horizontal drag on a locked item opens a rewarded-ad confirm popup or the mini store. A
 * successful reward records the asset as earned and dispatches a refresh signal, which re-runs the
 * lock check on every item.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using TabTale.Plugins.Ads;
using TabTale;

public class GameMakeupLipglossItemView : GameView, IPointerDownHandler, IPointerUpHandler,IBeginDragHandler, IDragHandler,IEndDragHandler
{

    public Image mTargetImage;
    public Image mTargetImage2;
    Vector3 scale;

    /// <summary>
    /// Set only for locked items that can be unlocked with an ad; on tap it decides between the ad
    /// popup and the mini store.
    /// </summary>
    bool mIsRvReady = false;
    bool mIsSelect = false;
    [InjectAttribute]
    public CocoAssetData makeupAssetData{ get; set;}
    [InjectAttribute]
    public GamePlayerDressController dressController { get; set; }
    [InjectAttribute]
    public GameData gameData{get;set;}
    [InjectAttribute]
    public GameRecordStateModel recordStateModel{ get; set; }
    [InjectAttribute]
    public GamePluginManager pluginManager{ get; set; }
    [InjectAttribute]
    public GameMainController mainController{ get; set; }
    [InjectAttribute]
    public RequestRewardedAdsSignal requestRvSignal { get; set;}
    [InjectAttribute]
    public RewardedAdResultSignal rewardAdResultSignal { get; set;}
    /// <summary>
    /// Purchasing this product unlocks every item whose lockDefault is true.
    /// </summary>
    public GameProductId targetProductId = GameProductId.AllItems;
    /// <summary>
    /// Decides whether drags reach the drag tool and whether a tap opens an unlock popup.
    /// </summary>
    bool mIsUnlocked = true;
    public GameObject mLockekObj;
    public GameObject mGetFreeObj;
    public GameObject mSelectObj;

    public GameObject getFreeEffect;

    /// <summary>
    /// Set in Init from the item index. The rank branch of InitLoackStatus runs only when
    /// useRankLock is true and useRvLock is false.
    /// </summary>
    private bool useRvLock = false;
    private bool useRankLock = false;
    private int rankLockLevel = 0;
    private bool rankLock = false;

    EventSystem eventsys;

    protected override void OnRegister()
    {
        base.OnRegister();
        CocoSignals.InitUICategoryItemButtonSignal.AddListener(Init);
        CocoSignals.UICategoryItemButtonSelectSignal.AddListener(ItemButtonSelectedEvent);
        // The pointer and drag handlers forward to this scene object, so an object named
        // "DragToolButton" must exist when the view registers.
        gameMakeupDragToolView = GameObject.Find("DragToolButton").GetComponent<GameMakeupDragToolView>();
        // The refresh signal re-runs the lock check after a reward or any other dispatch of it.
        CocoSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
        // Badges stay hidden until InitLoackStatus works out the real state.
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        mSelectObj.SetActive(false);
    }
    void Start()
    {
        // Cached so the handlers can disable and re-enable it to cancel the current press or drag.
        eventsys = EventSystem.current;
    }
    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        CocoSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
        CocoSignals.UICategoryItemButtonSelectSignal.RemoveListener(ItemButtonSelectedEvent);
        CocoSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
        // Drops a reward listener that may still be waiting if the view goes away mid-ad.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    /// <summary>
    /// The index modulo 3 picks the lock rule. Indexes 0, 1, 4, 7 are free; 2, 5, 8 are locked but
    /// can be unlocked with an ad; 3, 6, 9 are locked behind a purchase. For example, index 5 gives
    /// 5 % 3 = 2, so lockDefault and useRvLock are both true.
    /// </summary>
    void Init(CocoAssetData _TargetCocoAsseTData)
    {
        makeupAssetData = _TargetCocoAsseTData;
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
        // The != 0 guard keeps index 0 free, because 0 % 3 is also 0.
        if (makeupAssetData.targetIndex != 0 && makeupAssetData.targetIndex % 3 == 0)
        {
            makeupAssetData.lockDefault = true;
            useRvLock = false;
        }
        // InitLoackStatus must run last, because it reads lockDefault and useRvLock set above.
        InitIcon();
        InitUiData();
        InitLoackStatus();
        // After the first call the item stops listening, so later broadcasts meant for other items
        // cannot overwrite its data.
        CocoSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
    }
    void InitIcon()
    {
        // Only the first image holder drives the main icon. A second holder, if present, fills the
        // overlay image.
        if (makeupAssetData != null && makeupAssetData.AssetsHolder.imageHolderList.Count >= 1)
        {
            string path = makeupAssetData.AssetsHolder.imageHolderList[0].imagePath;
            Debug.LogWarning("------------" + path + "---------" + makeupAssetData.AssetsHolder.iconChangeColor);
            if (makeupAssetData.AssetsHolder.iconChangeColor)
            {
                // The loaded material is copied before it is assigned, so changes to this icon's
                // material leave the shared asset untouched. The image is then sized to the
                // material's _MainTex.
                Material mat = Resources.Load( path, typeof(Material) ) as Material;
                mat = UnityEngine.Object.Instantiate(mat);
                mTargetImage.material = mat;
                Vector2 tex_size = new Vector2( mat.GetTexture("_MainTex").width , mat.GetTexture("_MainTex").height) ;
                mTargetImage.GetComponent<RectTransform>().SetSize( tex_size );
            }else{
                Sprite sprite = new Sprite(); 
                Texture2D tex = Resources.Load( path, typeof(Texture2D) ) as Texture2D;
                // The sprite covers the whole texture with its pivot at the bottom-left corner.
                sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                mTargetImage.sprite = sprite;
                mTargetImage.color = Color.white;
                mTargetImage.SetNativeSize();
            }

            // The overlay layer loads only when there are exactly two holders. OnDrag hides it
            // during a horizontal drag, and OnEndDrag shows it again.
            if (makeupAssetData != null && makeupAssetData.AssetsHolder.imageHolderList.Count == 2)
            {
                string path2 = makeupAssetData.AssetsHolder.imageHolderList[1].imagePath;
                Texture2D tex2 = Resources.Load( path2, typeof(Texture2D) ) as Texture2D;
                Sprite sprite2 = new Sprite(); 
                sprite2 = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), Vector2.zero);
                mTargetImage2.sprite = sprite2;
                mTargetImage2.color = Color.white;
                mTargetImage2.SetNativeSize();
            }
        }
    }
    void InitLoackStatus()
    {
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        // Items with lockDefault unlock once the product is purchased; every other item is
        // unlocked.
        mIsUnlocked = makeupAssetData.lockDefault ? GameMainController.Instance.IsPurchased(targetProductId) : true;
         
        if (!mIsUnlocked)
        {
            if (useRvLock)
            {
                // An ad-locked item also counts as unlocked once its asset id has been saved by
                // RewardResultEvent.
                mIsUnlocked = gameData.GetExistRvButtonData(makeupAssetData.targetAssetId);
                if (!mIsUnlocked)
                {
                    // An ad counts as ready only when ads are allowed and the plugin reports an ad
                    // loaded. That availability is recorded per category and index.
                    mIsRvReady = recordStateModel.CanShowAds;
                    if (mIsRvReady)
                    {
                        mIsRvReady = pluginManager.RvIsReady;
                    }
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex, mIsRvReady);
                    // Exactly one badge shows: the lock badge when no ad is ready, the get-free
                    // badge when one is.
                    mLockekObj.SetActive(!mIsRvReady);
                    mGetFreeObj.SetActive(mIsRvReady);
                }
            }else if (useRankLock)
            {
                // The item stays locked while curRankLevel is above rankLockLevel.
                rankLock = mainController.curRankLevel > rankLockLevel;
                Sprite lockIcon = Resources.Load<Sprite>("league"+rankLockLevel.ToString());

                mIsUnlocked = !rankLock;
            }else
            {
                // Purchase-only items always show the lock badge.
                mLockekObj.SetActive(true);
            }
        }
    }
    #region Drag ScrollView
    GameMakeupDragToolView gameMakeupDragToolView;
    enum DragDirection { None, Horizontal, Vertical };
    [SerializeField] DragDirection dragDir;
    [SerializeField] float dragAngel = 60;
    ScrollRect scrollRect;
    float uiCanvasScalerHeight = 768;
    float uiGridHeight = 768;
    Vector2 startDragPos = Vector2.zero;
    float startTime;
    bool NoDrag = true;
    void InitUiData()
    {
        // Looks for a ScrollRect among the ancestors first, then falls back to the
        // great-grandparent.
        scrollRect = GetComponentInParent<ScrollRect>();
        if(scrollRect == null)
        {
            scrollRect = transform.parent.parent.parent.GetComponent<ScrollRect>();
        }
        // SetScrollData uses these two heights to turn a pixel drag into a normalized scroll
        // position.
        uiCanvasScalerHeight = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetHeight();
        if (GetComponentInParent<GridLayoutGroup>() == null)
        {
            uiGridHeight = transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
        }
        else
        {
            uiGridHeight = GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        // Broadcasting the selection lets every item in the category update its select badge. The
        // drag tool is configured with this asset before the press is forwarded to it.
        CocoSignals.UICategoryItemButtonSelectSignal.Dispatch(makeupAssetData);
        CocoSignals.InitMakeupDragToolViewSignal.Dispatch(makeupAssetData);
        gameMakeupDragToolView.OnPointerDown(eventData);
        // Tweens the main camera to a fixed local position over 0.3 seconds.
        LeanTween.moveLocal(Camera.main.gameObject, new Vector3(-0.057f, 1.15f, 0.5f), .3f).setEase(LeanTweenType.easeOutQuad) ;
        // Enlarges the icon slightly as press feedback; OnPointerUp sets it back to normal size.
        mTargetImage.transform.localScale = Vector3.one*1.05f;
        mTargetImage2.transform.localScale = Vector3.one*1.05f;
        // OnDrag clears this flag, so OnPointerUp treats the release as a tap only if no drag
        // event arrived in between.
        NoDrag = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        gameMakeupDragToolView.OnPointerUp(eventData);
        if (NoDrag && !mIsUnlocked)
        {
            mTargetImage.transform.localScale = Vector3.one;
            mTargetImage2.transform.localScale = Vector3.one;
            // Ignores taps while a rewarded ad is playing.
            if(CocoGlobalDefs.RvIsPlaying)
            {
                return;
            }
            // Turning the EventSystem off and on ends the current press. OnEndDrag then resets the
            // drag direction and the scroll movement type before a popup opens.
            eventsys.enabled = false;
            eventsys.enabled = true;
            this.OnEndDrag(eventData);
            
            if (useRvLock && mIsRvReady)
            {
                // In debug mode the callback applies the result right away. Otherwise it
                // subscribes to the reward result and requests an ad; RewardResultEvent later
                // removes that listener.
                StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) => 
                {
                    if (isDebugMode)
                    {
                        pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                        RewardResultEvent(success, new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                    }else{
                        pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                        rewardAdResultSignal.AddListener(RewardResultEvent);
                        requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                    }
                }, CocoSettings.Instance.isRvTestMode, string.Empty));

            }else{
                // Locked items that cannot use an ad open the mini store instead.
                gameData.curCocoStoreType = CocoStoreType.Mini;
                GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);   
            }

        }else{
            mTargetImage.transform.localScale = Vector3.one;
            mTargetImage2.transform.localScale = Vector3.one;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The direction is decided in OnDrag once the pointer has moved far enough.
        dragDir = DragDirection.None;
        startDragPos = eventData.position;
        startTime = Time.time;
        // Locked items never start a drag-tool drag.
        if (mIsUnlocked)
        {
            gameMakeupDragToolView.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        NoDrag = false;
        switch (dragDir)
        {
            case DragDirection.None:
                var v = eventData.position - startDragPos;
                // The squared length must exceed 4, so the pointer must move more than 2 pixels
                // before a direction is chosen.
                if (Vector2.SqrMagnitude(v) > 4)
                {
                    // The angle from horizontal runs from 0 to 90 degrees. For example, v = (3,
                    // 10) gives about 73 degrees, which is above the default 60, so the drag is
                    // vertical; v = (10, 3) gives about 17 degrees, so it is horizontal.
                    float angle = Mathf.Atan2(Mathf.Abs(v.y), Mathf.Abs(v.x)) * Mathf.Rad2Deg;
                    dragDir = angle > dragAngel ? DragDirection.Vertical : DragDirection.Horizontal;
                }
                break;
            case DragDirection.Horizontal:
                // A horizontal drag on a locked item behaves like a tap on it.
                if (!mIsUnlocked)
                {
                    if (CocoGlobalDefs.RvIsPlaying)
                    {
                        return;
                    }
                    eventsys.enabled = false;
                    eventsys.enabled = true;
                    this.OnEndDrag(eventData);
                    if (useRvLock && mIsRvReady)
                    {
                        StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) => 
                        {
                            if (isDebugMode)
                            {
                                pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                                RewardResultEvent(success, new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                            }else{
                                pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                                rewardAdResultSignal.AddListener(RewardResultEvent);
                                requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId, 0));
                            }
                        }, CocoSettings.Instance.isRvTestMode, string.Empty));
                    }else{
                        gameData.curCocoStoreType = CocoStoreType.Mini;
                        GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);   
                    }
                    return;
                }
                // Hides the overlay layer while the drag tool is dragging.
                mTargetImage2.enabled = false;
                gameMakeupDragToolView.OnDrag(eventData);
                break;
            case DragDirection.Vertical:
                SetScrollData(eventData);
                break;
            default:
                break;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Signals that touching has ended, whichever way the drag went.
        gameData.isTouched.Dispatch(false);
        if (dragDir == DragDirection.Horizontal)
        {
            if (mIsUnlocked)
            {
                gameMakeupDragToolView.OnEndDrag(eventData);
            }
        }
        else if (dragDir == DragDirection.Vertical)
        {
            // The flick velocity is total displacement divided by elapsed time. For example, 300
            // px in 0.5 s gives 600 px/s.
            scrollRect.velocity = (eventData.position - startDragPos) / (Time.time - startTime) * 1;
        }
        mTargetImage2.enabled = true;
        dragDir = DragDirection.None;
        // Elastic movement lets the list bounce back at its ends after the manual scrolling.
        scrollRect.movementType = ScrollRect.MovementType.Elastic;
    }

    private void SetScrollData(PointerEventData eventData)
    {
        // The pixel delta is converted to canvas units, then divided by the scrollable range (grid
        // height minus canvas height). For example, a 10 px delta on a 1536 px screen with a 768
        // canvas and a 1768 grid gives 5 units / 1000 = 0.005.
        float dragAmount = eventData.delta.y / Screen.height * uiCanvasScalerHeight / (uiGridHeight - uiCanvasScalerHeight);
        // Half of the converted amount is added, which damps the scrolling.
        scrollRect.verticalNormalizedPosition += dragAmount*0.5f;
    }

    #endregion
    private void ItemButtonSelectedEvent(CocoAssetData pTargetAssetData)
    {
        // Selections in other categories leave this item's badge unchanged.
        if(pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType)
            return;
        // Only the item whose asset id matches shows the select badge, so one item per category
        // appears selected.
        mIsSelect = (pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId);
        mSelectObj.SetActive(mIsSelect);
    }

    private void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // Every waiting item hears the shared reward signal, so results for other assets are
        // ignored.
        if (pData.key != makeupAssetData.targetAssetId)
            return;

        if (pResult)
        {
            if(getFreeEffect != null)
            {
                GameObject clientEffect = GameObject.Instantiate(getFreeEffect);
                clientEffect.transform.SetParent(transform);
                clientEffect.transform.localPosition = Vector3.zero;
                clientEffect.transform.localEulerAngles = Vector3.zero;
                // The effect is parented to this button, centered on it and given a fixed local
                // scale.
                clientEffect.transform.localScale = new Vector3(160f, 130f, 1f);
            }
            // Saves the asset as earned, so InitLoackStatus will treat it as unlocked.
            gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
        }

        // Refreshes lock status on all items whatever the result, then unsubscribes so one request
        // gets one handling.
        CocoSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

}

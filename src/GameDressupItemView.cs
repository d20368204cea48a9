/*
 * A dressup item button that receives its asset data by signal, shows the item's icon, works out
 * whether the item is unlocked, and on click either dresses or undresses the current character or
 * offers a rewarded video, a rank badge or the mini store. Init has to run before clicks mean
 * anything, because the lock state and click handling read clothAssetData and the lock flags it
 * sets. Buttons keep their selection markers in step through UICategoryItemButtonSelectSignal.
 * refreshButtonRvSignal makes each registered button recompute its lock state after an ad result.
 */
using System;
using TabTale;
using TabTale.Plugins.Unity.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.context.impl;

public class GameDressupItemView : GameView, IPointerClickHandler,IPointerDownHandler
{
    public GameObject mLockekObj;
    public GameObject mGetFreeObj;
    public GameObject mSelectObj;

    /// <summary>
    /// True when this item is the one worn in its category. It drives the select marker and decides
    /// whether a click removes or requests the cloth.
    /// </summary>
    private bool mIsSelect;

    public Image mTargetImage;
    public Material targetMaterial;

    /// <summary>
    /// Buying this product unlocks every lockDefault item of this button.
    /// </summary>
    public GameProductId targetProductId = GameProductId.AllItems;

    public GameObject getFreeEffect;
    public GameObject rankLockUI;

    /// <summary>
    /// Set by InitLoackStatus and read by OnPointerClick to choose between dressing and the unlock
    /// paths.
    /// </summary>
    private bool mIsUnlocked;
    public bool isNeverLock;
    private bool useRvLock;
    /// <summary>
    /// True only when the record model allows ads and the plugin reports a rewarded video ready.
    /// </summary>
    private bool mIsRvReady;

    private bool useRankLock;
    private int rankLockLevel;
    /// <summary>
    /// Set when the current rank level is greater than rankLockLevel.
    /// </summary>
    private bool rankLock;

    /// <summary>
    /// goldCount and goldScore are sent with GenerateStarSingal on the first equip after
    /// registration; once limits this to one dispatch and is reset in OnRegister.
    /// </summary>
    private int goldCount = 3;
    private int goldScore = 25;
    private bool once = true;

    [Inject]
    public CocoAssetData clothAssetData { get; set; }

    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    [Inject]
    public GameMainController mainController { get; set; }
    
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }
    
    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }
    
	#region GameView lifecycle
	protected override void OnRegister()
	{
        base.OnRegister();

        CocoSignals.InitUICategoryItemButtonSignal.AddListener(Init);
        CocoSignals.UICategoryItemButtonSelectSignal.AddListener(ItemButtonSelectEvent);
        CocoSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
        once = true;
    }

    protected override void OnUnRegister()
	{
	    base.OnUnRegister();
        
        CocoSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
        CocoSignals.UICategoryItemButtonSelectSignal.RemoveListener(ItemButtonSelectEvent);
        CocoSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
        // The ad-result listener is only added when an ad is requested, so it is also removed here
        // in case the view unregisters before a result arrives.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }
	#endregion

    void Init(CocoAssetData pTargetData)
    {
        clothAssetData = pTargetData;
        useRvLock = clothAssetData.AssetsHolder.useRvLock;
        useRankLock = clothAssetData.AssetsHolder.useRankLock;
        rankLockLevel = clothAssetData.AssetsHolder.rankLevel;
       	var groupType = clothAssetData.targetCategoryType;

        //unlock default

        if (clothAssetData.targetIndex == 0)
        {
            // Index 0 is always free. After that the lock cycles by index mod 3 and overrides the
            // holder's useRvLock: 1 is free, 2 is locked behind a rewarded video, 0 is locked
            // without a video. For indices 0 to 6 this gives free, free, video, locked, free,
            // video, locked.
            clothAssetData.lockDefault = false;
            useRvLock = false;
        }

        if (clothAssetData.targetIndex % 3 == 1)
        {
            clothAssetData.lockDefault = false;
            useRvLock = false;
        }

        if (clothAssetData.targetIndex % 3 == 2)
        {
            clothAssetData.lockDefault = true;
            useRvLock = true;
        }

        if (clothAssetData.targetIndex != 0 && clothAssetData.targetIndex % 3 == 0)
        {
            clothAssetData.lockDefault = true;
            useRvLock = false;
        }

        InitIcon();
        InitLoackStatus();
        // Unsubscribes after the first call, so later broadcasts do not replace this button's
        // data.
        CocoSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
    }

    void InitIcon()
    {
        // With no data or no image entry, this returns before the selection marker is initialised
        // too.
        if (clothAssetData == null || clothAssetData.AssetsHolder.imageHolderList.Count < 1)
        {
            return;
        }

        string targetPath = clothAssetData.AssetsHolder.imageHolderList[0].imagePath;
        Debug.LogWarning("------------" + targetPath + "---------"+ clothAssetData.AssetsHolder.iconChangeColor);
        // With iconChangeColor the path names a Material. It is copied per button, and the image
        // is sized to that material's _MainTex. Otherwise the path names a Texture2D, which is
        // wrapped whole in a sprite pivoted at its bottom-left corner and shown at native size.
        if (clothAssetData.AssetsHolder.iconChangeColor)
        {
            Material tmpMaterial = Resources.Load(targetPath, typeof(Material)) as Material;
            tmpMaterial = Instantiate<Material>(tmpMaterial);
            mTargetImage.material = tmpMaterial;
            Vector2 tmpSize = new Vector2(tmpMaterial.GetTexture("_MainTex").width, tmpMaterial.GetTexture("_MainTex").height);
            mTargetImage.gameObject.GetComponent<RectTransform>().SetSize(tmpSize);
        }
        else
        {
            Sprite tmpTargetSprite = new Sprite();

            Texture2D targetTexture2D = Resources.Load(targetPath, typeof(Texture2D)) as Texture2D;
            tmpTargetSprite = Sprite.Create(targetTexture2D, new Rect(0f, 0f, targetTexture2D.width, targetTexture2D.height), Vector2.zero);
            mTargetImage.sprite = tmpTargetSprite;
            mTargetImage.color = Color.white;
            mTargetImage.SetNativeSize();
        }

        InitButtonSelectStatus();
    }

    void InitButtonSelectStatus()
    {
        // Leaves mIsSelect unchanged when there is no current character or no dress status for
        // this category.
        if (dressController.mCurCharacterController == null)
        {
            return;
        }
        if (dressController.mCurCharacterController.GetDressupStatusRef(clothAssetData.targetCategoryType) == null)
        {
            return;
        }
        mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(clothAssetData.targetCategoryType).targetAssetId == clothAssetData.targetAssetId;
        mSelectObj.SetActive(mIsSelect);
    }
    
    void InitLoackStatus()
    {
        // A never-locked button returns before the lock visuals are touched.
        if(isNeverLock){
            mIsUnlocked = true;
            return;
        }
        // All lock visuals are hidden first, so a rerun from refreshButtonRvSignal starts clean.
        mLockekObj.SetActive(false);
        mGetFreeObj.SetActive(false);
        rankLockUI.SetActive(false);

        //if store amp was activated than all dressup items should be unlocked 
        mIsUnlocked = clothAssetData.lockDefault ? GameMainController.Instance.IsPurchased(targetProductId) || gameData.IsDefaultDress(clothAssetData.targetAssetId) : true;
        
        if (!mIsUnlocked)
        {
            if (useRvLock)
            {
                // A video reward recorded earlier in gameData keeps the item unlocked.
                mIsUnlocked = gameData.GetExistRvButtonData(clothAssetData.targetAssetId);
                if (!mIsUnlocked)
                {
                    mIsRvReady = recordStateModel.CanShowAds;
                    if(mIsRvReady)
                    {
                        mIsRvReady = pluginManager.RvIsReady;
                    }

                    // Availability is recorded whether or not a video is ready.
                    pluginManager.ButtonRvAvailableRecord(clothAssetData.targetCategoryType, clothAssetData.targetIndex, mIsRvReady);
                    
                    // With no video ready the lock icon shows; otherwise the get-free badge shows.
                    mLockekObj.SetActive(!mIsRvReady);
                    mGetFreeObj.SetActive(mIsRvReady);
                }
            }
            else if (useRankLock)
            {
                rankLock = mainController.curRankLevel > rankLockLevel;
                
                rankLockUI.SetActive((rankLock));
                // The badge sprite name is "league" followed by the level, so rankLockLevel 2
                // loads "league2". The badge is placed 40 units below the button's centre.
                Sprite tmpSp = Resources.Load<Sprite>("league" + rankLockLevel);
                rankLockUI.GetComponent<Image>().sprite = tmpSp;
                rankLockUI.GetComponent<Image>().SetNativeSize();
                rankLockUI.transform.localPosition = Vector3.down * 40;
                mIsUnlocked = !rankLock;
            }
            else
            {
                // Plain locked items show the lock, and a click opens the mini store.
                mLockekObj.SetActive(true);
            }
        }
    }

    #region Event
    public void OnPointerDown(PointerEventData eventData)
    {
        // The click sound plays on every press, locked or not.
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!mIsUnlocked)
        {
            // Clicks are ignored while a rewarded video is playing.
            if (CocoGlobalDefs.RvIsPlaying)
            {
                return;
            }
            
            if (useRvLock && mIsRvReady)
            {
                // In debug mode the callback skips the ad and passes the popup's success flag
                // straight to RewardResultEvent. Otherwise the result listener is added before the
                // request is dispatched, so a result signalled during the dispatch still reaches
                // this view.
                StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((isDebugMode, success) =>
                {
                    if(isDebugMode)
                    {
                        pluginManager.ButtonRvClickedRecord(clothAssetData.targetCategoryType, clothAssetData.targetIndex);
                        RewardResultEvent(success, new GameElementData(GameElementType.State, clothAssetData.targetAssetId, 0));
                    }
                    else
                    {
                        pluginManager.ButtonRvClickedRecord(clothAssetData.targetCategoryType, clothAssetData.targetIndex);
                        rewardAdResultSignal.AddListener(RewardResultEvent);
                        requestRvSignal.Dispatch(new GameElementData(GameElementType.State, clothAssetData.targetAssetId, 0));
                    }
                }, CocoSettings.Instance.isRvTestMode));
            }
            else if (useRankLock && rankLock)
            {
                // A rank-locked item does nothing on click.
                return;
            }
            else
            {   
                // The store type is set before the popup opens.
                gameData.curCocoStoreType = CocoStoreType.Mini;
                GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
            }
        }
        else
        {
            if(mIsSelect) {
                dressController.mCurCharacterController.RemoveClothByClothAssetData(clothAssetData, true);
                // The dispatched data carries only the category and no asset id, which clears the
                // selection marker on the buttons of this category.
                CocoSignals.UICategoryItemButtonSelectSignal.Dispatch(new CocoAssetData { targetCategoryType = clothAssetData.targetCategoryType });
            }
            else {
                dressController.mCurCharacterController.MakeCharacterFaceToCamera(Camera.main.transform);
                dressController.mCurCharacterController.RequestNewClothByClothAssetData(clothAssetData, true);
                CocoSignals.UICategoryItemButtonSelectSignal.Dispatch(clothAssetData);
                CocoSignals.DressAniPlaySignal.Dispatch(dressController.currentCategory);
                // changedCategory holds each changed category once.
                if(!dressController.changedCategory.Contains(dressController.currentCategory)) {
                    dressController.changedCategory.Add(dressController.currentCategory);
                }
                if (once) {
                    // A record value of 0 for the Dress scene gives score 35. Any other value
                    // gives 25, or 35 for lockDefault items. goldCount stays 3 in every case, so a
                    // free item on a later visit sends (3, 25).
                    switch(recordStateModel.GetInt(GameSceneID.Dress.ToString())) {
                        case 0:
                            goldScore = 35;
                            if (clothAssetData.lockDefault) {
                                goldCount = 3;
                            }
                            break;
                        default:
                            goldScore = 25;
                            if (clothAssetData.lockDefault) {
                                goldScore = 35;
                                goldCount = 3;
                            }
                            break;
                    }
                    CocoSignals.GenerateStarSingal.Dispatch(goldCount, goldScore);
                    once = false;
                }
                Debug.Log(dressController.changedCategory.Count);
            }
        }
    }

    void ItemButtonSelectEvent(CocoAssetData pTargetData)
    {
        // Selection broadcasts for other categories are ignored.
        if(pTargetData.targetCategoryType != clothAssetData.targetCategoryType)
        {
            return;
        }
        mIsSelect = pTargetData.targetAssetId == clothAssetData.targetAssetId;
        mSelectObj.SetActive(mIsSelect);
    }
    #endregion

    void RewardResultEvent(bool pResult, GameElementData pData)
    {
        Debug.LogError("XXXXXXXX " + pData.key);
        // Every button with a pending listener receives each result, and only the one whose asset
        // id matches acts on it. A mismatched button returns here and keeps its listener.
        if(pData.key != clothAssetData.targetAssetId)
        {
            return;
        }

        if (pResult)
        {
            if (getFreeEffect != null)
            {
                var tmpEffect = Instantiate(getFreeEffect);
                tmpEffect.transform.SetParent(transform);
                tmpEffect.transform.localPosition = Vector3.zero;
                tmpEffect.transform.localEulerAngles = Vector3.zero;
                tmpEffect.transform.localScale = new Vector3(160, 130, 1);
            }
            
            // Storing the reward makes GetExistRvButtonData report the item as unlocked on the
            // next lock check.
            gameData.AddRvGetButtonDatas(clothAssetData.targetAssetId);
        }
        // The refresh is sent after success and after failure alike, so every button recomputes
        // its lock and video readiness. The listener is then dropped, so the next ad needs a fresh
        // subscription.
        CocoSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }
}

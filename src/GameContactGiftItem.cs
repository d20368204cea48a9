/*
 * Drives one gift card in the contact gift grid: it shows the gift's name, base heart bonus and
 * icon, then picks one of four lock states and toggles the matching buttons. UpdateLockState is
 * the hub, called from InitUI, OnEnable, the shared refresh signal, the end of the countdown
 * coroutine and every send, and it saves contact data each time. The receiving role comes from the
 * ContactGiftButtonClick signal, so that signal must fire before any send. A rewarded-ad send
 * subscribes to the ad result signal just for that request, and the subscription is dropped once
 * the result for this gift arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;
using UospSdkGui;

public class GameContactGiftItem : CCDragButton
{
    [SerializeField] Text m_GiftNameText;
    [SerializeField] Text m_HeartText;
    [SerializeField] Text m_SendTimeText;
    [SerializeField] Image m_GiftIconImage;
    [SerializeField] GameObject m_LockMaskGameObject;
    [SerializeField] CocoUIButtonView m_SendBtn;
    [SerializeField] CocoUIButtonView m_TimeBtn;
    [SerializeField] CocoUIButtonView m_RVBtn;
    [SerializeField] CocoUIButtonView m_LockMask;
    [SerializeField] CocoUIButtonView m_LockBtn;

    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public GamePluginManager pluginManager { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }

    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    /// <summary>
    /// Gift shown by this card; null until Init, and InitUI and OnEnable skip all work while it is
    /// null.
    /// </summary>
    ContactGiftData mGiftData;
    GameContactRoleItem mRoleButton;
    /// <summary>
    /// Set only by OnRoleItemGiftBtnClick; OnSendSuccess dereferences it, so a send before any role
    /// selection fails.
    /// </summary>
    ContactRoleData mRoleData;

    GiftOutLockState mGiftOutLockState;
    bool CanSend = true;

    /// <summary>
    /// Cached by RVIsReady, which runs only when the gift is RV-locked and otherwise free;
    /// OnRVBtnClick reads this cached value rather than asking again.
    /// </summary>
    bool mIsRvReady;

    /// <summary>
    /// Non-null while a countdown runs, so repeated UpdateLockState calls in TimeLock do not stack
    /// coroutines.
    /// </summary>
    Coroutine mCountDownCoroutine;

    public static GameContactGiftItem Create(ContactGiftData pGiftData, Transform pTrans)
    {
        // The prefab is loaded under pTrans first, so Init runs on a live instance whose
        // serialized fields are already bound.
        GameContactGiftItem tItem = CCLoad.Load<GameContactGiftItem>("GameContactGiftItem", pTrans);
        tItem.Init(pGiftData);
        return tItem;
    }

    //------------------------------------------------------------
    protected override void AddListeners()
    {
        // The ad result signal is not subscribed here; OnRVBtnClick adds it per request.
        base.AddListeners();
        CocoSignals.CocoUIButtonSignal.AddListener(OnBtnClick);
        CocoSignals.ContactGiftButtonClick.AddListener(OnRoleItemGiftBtnClick);
        CocoSignals.refreshButtonRvSignal.AddListener(RefreshLoackStatus);
    }
    protected override void RemoveListeners()
    {
        CocoSignals.CocoUIButtonSignal.RemoveListener(OnBtnClick);
        CocoSignals.ContactGiftButtonClick.RemoveListener(OnRoleItemGiftBtnClick);
        CocoSignals.refreshButtonRvSignal.RemoveListener(RefreshLoackStatus);
        // Also drops any pending ad-result subscription, so a result arriving after removal cannot
        // reach this item.
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
        base.RemoveListeners();
    }

    //------------------------------------------------------------
    public void Init(ContactGiftData pGiftData)
    {
        mGiftData = pGiftData;

        InitUI();
    }

    //------------------------------------------------------------
    void InitUI()
    {
        if (mGiftData == null)
        {
            return;
        }

        m_GiftNameText.text = GameLocalization.Get(mGiftData.giftName.GiftNameLanguage());
        // Shows only the base value, for example relationships 5 gives "+5"; the hobby bonus is
        // added at send time and never displayed.
        m_HeartText.text = "+" + mGiftData.relationships;
        m_GiftIconImage.SetSprite(mGiftData.giftName.GiftIco());

        UpdateLockState();
    }

    void UpdateLockState()
    {
        // The all-items purchase overrides both the timer and the ad requirement.
        if (GameMainController.Instance.IsPurchased(GameProductId.AllItems))
        {
            mGiftOutLockState = GiftOutLockState.IAPUnlock;
        }
        else
        {
            if (!mGiftData.TimeCountFinished())
            {
                mGiftOutLockState = GiftOutLockState.TimeLock;
            }
            else
            {
                mGiftOutLockState = GiftOutLockState.Free;
            }
        }

        // An RV gift whose timer is done falls back to IAPLock when no ad can be shown; RVIsReady
        // refreshes mIsRvReady as a side effect here.
        if (mGiftData.lockState == GiftInLockState.RV && mGiftOutLockState == GiftOutLockState.Free)
        {
            RVIsReady();
            if (!mIsRvReady)
            {
                mGiftOutLockState = GiftOutLockState.IAPLock;
            }
        }

        GameContactData.Instance.Save();

        // Leaving TimeLock ends the countdown; staying in TimeLock keeps the running one.
        if (mCountDownCoroutine != null && mGiftOutLockState != GiftOutLockState.TimeLock)
        {
            StopCoroutine(mCountDownCoroutine);
            mCountDownCoroutine = null;
        }

        switch (mGiftOutLockState)
        {
            case GiftOutLockState.IAPUnlock:
                m_LockMaskGameObject.SetActive(false);
                m_SendBtn.gameObject.SetActive(true);
                m_TimeBtn.gameObject.SetActive(false);
                m_RVBtn.gameObject.SetActive(false);
                m_LockBtn.gameObject.SetActive(false);
                break;
            case GiftOutLockState.Free:
                m_LockMaskGameObject.SetActive(false);
                m_TimeBtn.gameObject.SetActive(false);
                // If the gift's own lockState is neither Free nor RV, no action button is shown.
                m_SendBtn.gameObject.SetActive(mGiftData.lockState == GiftInLockState.Free);
                m_RVBtn.gameObject.SetActive(mGiftData.lockState == GiftInLockState.RV);
                m_LockBtn.gameObject.SetActive(false);
                break;
            case GiftOutLockState.TimeLock:
                m_LockMaskGameObject.SetActive(true);
                m_SendBtn.gameObject.SetActive(false);
                m_RVBtn.gameObject.SetActive(false);
                m_TimeBtn.gameObject.SetActive(true);
                m_LockBtn.gameObject.SetActive(false);
                if (mCountDownCoroutine == null)
                {
                    mCountDownCoroutine = StartCoroutine(CountDown());
                }
                break;
            case GiftOutLockState.IAPLock:
                m_LockMaskGameObject.SetActive(true);
                m_SendBtn.gameObject.SetActive(false);
                m_RVBtn.gameObject.SetActive(false);
                m_TimeBtn.gameObject.SetActive(false);
                m_LockBtn.gameObject.SetActive(true);
                break;
        }
    }

    //------------------------------------------------------------
    void OnBtnClick(CocoUIButtonView pBtn)
    {
        // CocoUIButtonSignal is shared by every button, so each item compares against its own
        // buttons and ignores clicks from other cards.
        if (pBtn == m_SendBtn)
        {
            OnSendBtnClick();
        }
        else if (pBtn == m_RVBtn)
        {
            OnRVBtnClick();
        }
        else if (pBtn == m_TimeBtn ||
                 pBtn == m_LockMask ||
                 pBtn == m_LockBtn)
        {
            OnLockBtnClick();
        }
    }

    void OnSendBtnClick()
    {
        OnSendSuccess();
    }

    void OnRVBtnClick()
    {
        // Ignored while an ad is playing; a not-ready ad also does nothing because the RV button
        // is only shown when mIsRvReady was true.
        if (CocoGlobalDefs.RvIsPlaying)
        {
            return;
        }

        if (mIsRvReady)
        {
            StartCoroutine(pluginManager.ShowWatchRvConfirmPopup((pIsDebugMode, pSuccess) =>
            {
                // In debug mode the popup's result is applied directly; otherwise the listener is
                // added before the request so the result cannot be missed, and the gift name is
                // the key RewardResultEvent matches.
                if (pIsDebugMode)
                {
                    pluginManager.ButtonRvClickFlurry(mGiftData.giftName.GiftName());
                    RewardResultEvent(pSuccess, new GameElementData(GameElementType.State,mGiftData.giftName.ToString()));
                }
                else
                {
                    pluginManager.ButtonRvClickFlurry(mGiftData.giftName.GiftName());
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    requestRvSignal.Dispatch(new GameElementData(GameElementType.State,mGiftData.giftName.ToString()));
                }    
            }, CocoSettings.Instance.isRvTestMode));
        }
    }

    void OnLockBtnClick()
    {
        if (CocoGlobalDefs.RvIsPlaying)
        {
            return;
        }

        gameData.curCocoStoreType = CocoStoreType.map_phone_gift_popup;
        GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab");
    }

    //------------------------------------------------------------
    void OnSendSuccess()
    {
        // Starts the cooldown in UTC ticks, for example lockTime 3600 puts nextUnLockTime one hour
        // from now, which CountDown compares against DateTime.UtcNow.Ticks.
        GameContactData.Instance.recordModel.giftSendTimes++;
        mGiftData.nextUnLockTime = DateTime.UtcNow.AddSeconds(mGiftData.lockTime).Ticks;

        int tAddHeart = mGiftData.relationships;
       
        // A hobby match adds matchBoyHobbyAddScore, for example relationships 5 plus a bonus of 3
        // gives 8 hearts.
        if (mGiftData.giftName.GiftMappingBobby(mRoleData.Hobby))
        {
            tAddHeart += mGiftData.matchBoyHobbyAddScore;
            GamePluginManager.Instance.LogEvent("Gift_Match_Sent");
        }

        GameContactData.Instance.AddHeart(mRoleData, tAddHeart);
        mRoleData.getGiftNumber++;

        //the BtnUI change to the send time left:
        UpdateLockState();

        // GameContactMsgRecordCtrl.Init reads this flag to post one random thank-you message, and
        // saving here keeps it across sessions.
        mRoleData.hadNewGiftMsg = true;
        GameContactData.Instance.Save();


        CocoSignals.OnContactGiftItemSendSuccess.Dispatch(mGiftData);
    }


    void OnRoleItemGiftBtnClick(GameContactRoleItem pBtn)
    {
        // Every gift card receives this signal, so all of them record the same selected role.
        mRoleButton = pBtn;
        mRoleData = mRoleButton.roleData;
    }

    /// <summary>
    /// Refreshes the label once a second until nextUnLockTime passes, then calls UpdateLockState,
    /// which leaves TimeLock and clears the handle. Only the Hours component is shown, so 1 day 2 h
    /// 3 min 4 s displays "2:03:04".
    /// </summary>
    IEnumerator CountDown()
    {
        while (mGiftData.nextUnLockTime > DateTime.UtcNow.Ticks)
        {
            var elapsedTicks = mGiftData.nextUnLockTime - DateTime.UtcNow.Ticks;
            var elapsedSpan = new TimeSpan(elapsedTicks);
            m_SendTimeText.text = string.Format("{0}:{1:D2}:{2:D2}",
                                    (int)elapsedSpan.Hours,
                                    (int)elapsedSpan.Minutes,
                                    (int)elapsedSpan.Seconds);
            yield return new WaitForSeconds(1);
        }

        UpdateLockState();
    }


    void OnEnable()
    {
        // On first load this can run before Init, hence the null check; on later re-enables it
        // restarts the countdown that OnDisable stopped.
        if (mGiftData != null)
        {
            UpdateLockState();
        }
    }

    void OnDisable()
    {
        // Clearing the handle lets UpdateLockState start a fresh countdown on re-enable instead of
        // treating a stopped one as running.
        if (mCountDownCoroutine != null)
        {
            StopCoroutine(mCountDownCoroutine);
            mCountDownCoroutine = null;
        }
    }

    void RefreshLoackStatus()
    {
        UpdateLockState();
    }


    void RewardResultEvent(bool pResult, GameElementData pData)
    {
        // A result for another gift leaves this subscription in place; on a match, success sends
        // the gift, then every card refreshes and this card unsubscribes.
        if (pData.key != mGiftData.giftName.ToString()) return;
        if (pResult)
        {
            OnSendSuccess();
        }
        CocoSignals.refreshButtonRvSignal.Dispatch();
        rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    void RVIsReady()
    {
        // Ready only if both CanShowAds and the plugin's RvIsReady are true; the status is
        // reported through ButtonRvStatusFlurry on every check.
        mIsRvReady = recordStateModel.CanShowAds;
        if (mIsRvReady)
        {
            mIsRvReady = pluginManager.RvIsReady;
        }
        pluginManager.ButtonRvStatusFlurry(mIsRvReady, mGiftData.giftName.GiftName());
    }
}

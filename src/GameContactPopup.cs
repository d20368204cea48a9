/*
 * Drives a phone-style contact popup where the player scrolls through role cards and, for the
 * selected role, calls, sends gifts or opens messages. Role cards and gift grids are built from
 * GameContactData's record model; the scroll snap's release callback keeps mCurRole, and so
 * curRoleItem, in step with the visible card. Gift and message panels slide in over the role list
 * while touch is disabled, and the matching hide coroutines slide them back. Call sequences run
 * through m_CallCtrl, and isCalling hides the role list and close button until the call ends.
 * Analytics events are logged on open and close, with gift and message counts reported as
 * differences from snapshots taken when the popup opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class GameContactPopup : CocoPopupBase
{
    [Inject]
    public GameLoadLevelSignal loadLevelSignal { get; set; }
    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    public bool showCall { get; set; }
    public bool useDownUpAnim { get; set; }
    public bool showFirstPairFinish { get; set; }

    [SerializeField]
    CocoUIButtonView m_GiftBackBtn;

    [SerializeField]
    CocoUIButtonView m_CallBtn;
    [SerializeField]
    CocoUIButtonView m_GiftBtn;
    [SerializeField]
    CocoUIButtonView m_MsgBtn;

    [SerializeField]
    CocoUIButtonView m_MsgBackBtn;
    [SerializeField]
    CocoUIButtonView m_CloseBtn;

    [SerializeField]
    CocoUIButtonView m_UnlockAllBtn;
    [SerializeField]
    CocoUIButtonView m_AllowUnlockAllBtn;

    [SerializeField]
    GameObject m_RoleRoot;
    [SerializeField]
    GameObject m_GiftRoot;
    [SerializeField]
    GameObject m_MsgRoot;

    [SerializeField]
    GameObject m_HandTip;
    [SerializeField]
    GameObject m_CloseBtnObject;

    [SerializeField]
    public GameContactSpriteAnimCtrl m_GiftCarCtrl;
    [SerializeField]
    GameContactCallCtrl m_CallCtrl;

    [SerializeField]
    GameContactMagCtrl m_MsgCtr;

    [SerializeField]
    ScrollSnap m_RoleScrollSnap;
    [SerializeField]
    ScrollSnap m_GiftScrollSnap;
    [SerializeField]
    ScrollRect m_RoleScrollRect;

    [SerializeField]
    ScrollRect m_GiftScrollRect;
    [SerializeField]
    Image m_CallBtnImage;
    [SerializeField]
    Image m_GiftBtnImage;
    [SerializeField]
    Image m_MsgBtnImage;
    [SerializeField]
    GameObject m_SendGiftMsgTipObject;
    /// <summary>
    /// Raised with true when a successful call closes the popup, and with false when a call-mode
    /// popup is closed without choosing anyone.
    /// </summary>
    public Action<bool> OnChooseContactEvent;

    ContactPopupState mPopupState;
    EnteySceneClickType enteySceneClickType;

    /// <summary>
    /// Set by ShowFirstCallTip so the hand tip can be shown again whenever the role scroll settles
    /// back on index 0.
    /// </summary>
    bool pShowFirstCallTip;

    int mUnlockRoleButton;
    int mCurRole;
    List<GameContactRoleItem> mRoleItemList;

    bool mGiftItemsInit;

    bool _isCalling;

    /// <summary>
    /// Message send count captured when the message panel opens; HideMsgPanle compares it with the
    /// current count to decide whether the role reacts to new messages.
    /// </summary>
    int mAllMessage;

    /// <summary>
    /// Gift and message send counts captured when the popup opens, so the close event can report
    /// how many were sent during this visit.
    /// </summary>
    int mOriginGift;
    /// <summary>
    /// Off-screen start point for the slide-up animation; mTargetPosition is the resting point.
    /// </summary>
    Vector3 mOriginPosition = new Vector3(0, -1700, 0);
    Vector3 mTargetPosition = new Vector3(0, 0, 0);
    int mOriginMsg;
    List<ContactRoleName> mInteractRole;

    /// <summary>
    /// Enum value of the role whose messages were last opened, written by ShowMsgPanle.
    /// </summary>
    public static int curMsgRole = 0;
    /// <summary>
    /// Besides subscribing to the signals, marks the map popup status as the contact popup and logs
    /// the open analytics.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        CocoSignals.CocoUIButtonSignal.AddListener(OnCocoUIButtonClick);
        CocoSignals.OnContactGiftItemSendSuccess.AddListener(OnGiftSendSuccess);
        CocoSignals.OnContactCallTalkEmojiButtonClick.AddListener(OnEmojiClick);
        CocoSignals.OnContactCallTalkTextButtonClick.AddListener(OnTextClick);

        gameData.curMapPopupStatus = MapPopupStatus.Coupler;
        StartFlurry();
    }

    /// <summary>
    /// Undoes everything AddListeners did, in reverse, before the base class tears down its own
    /// listeners.
    /// </summary>
    protected override void RemoveListeners()
    {
        CocoSignals.CocoUIButtonSignal.RemoveListener(OnCocoUIButtonClick);
        CocoSignals.OnContactGiftItemSendSuccess.RemoveListener(OnGiftSendSuccess);
        CocoSignals.OnContactCallTalkEmojiButtonClick.RemoveListener(OnEmojiClick);
        CocoSignals.OnContactCallTalkTextButtonClick.RemoveListener(OnTextClick);

        gameData.curMapPopupStatus = MapPopupStatus.None;
        EndFlurry();

        base.RemoveListeners();
    }

    /// <summary>
    /// Opening analytics are skipped in the Show scene; EndFlurry skips the same scene, so start
    /// and end events stay paired.
    /// </summary>
    void StartFlurry()
    {
        if (gameData.CurSceneID == GameSceneID.Show)
        {
            return;
        }

        GameMainController.Instance.CurPopupName = "Phone";

        GamePluginManager.Instance.SceneEntryRecord("Phone");
        GamePluginManager.Instance.StartSceneEntryFlurry(enteySceneClickType, false, "Phone");
        GamePluginManager.Instance.ShowSceneStartDurationFlurry("Phone");

        PhoneOpenedFlurry();
    }

    void EndFlurry()
    {
        if (gameData.CurSceneID == GameSceneID.Show)
        {
            return;
        }

        GameMainController.Instance.CurPopupName = string.Empty;

        GamePluginManager.Instance.ShowSceneEndDurationFlurry("Phone");

        // A panel sits at local x 0 only while it is slid in, so this closes the duration timer
        // for whichever sub-panel was still open when the popup closed.
        if (m_GiftRoot.transform.localPosition.x == 0f)
        {
            GamePluginManager.Instance.ShowSceneEndDurationFlurry("Phone_Gifts");
        }

        if (m_MsgRoot.transform.localPosition.x == 0f)
        {
            GamePluginManager.Instance.ShowSceneEndDurationFlurry("Phone_Messages");
        }

        PhoneCloseFlurry();
    }

    /// <summary>
    /// With useDownUpAnim the popup slides up from y -1700 to 0 instead of the base animation;
    /// ignoring time scale keeps it moving while the game is paused.
    /// </summary>
    protected override void ShowAnim()
    {
        if (useDownUpAnim)
        {
            m_ScaleParent.transform.localPosition = mOriginPosition;
            LeanTween.moveLocal(m_ScaleParent, mTargetPosition, mNormalAniTime).
                setEase(LeanTweenType.easeInOutSine).
                setIgnoreTimeScale(true).
                setOnComplete(() => { OnShowFinished(); });
        }
        else
        {
            base.ShowAnim();
        }
    }

    /// <summary>
    /// Slides back down to the start point and only closes the popup once the tween finishes.
    /// </summary>
    protected override void HideAnim()
    {
        if (useDownUpAnim)
        {
            LeanTween.moveLocal(m_ScaleParent, mOriginPosition, mNormalAniTime).
                setEase(LeanTweenType.easeInOutSine).
                    setIgnoreTimeScale(true).
                    setOnComplete(() =>
                    {
                        ClosePopup();
                    });
        }
        else
        {
            base.HideAnim();
        }
    }

    /// <summary>
    /// Public entry so other code can close the popup without the close-button checks.
    /// </summary>
    public void ClosePop()
    {
        ClosePopup();
    }

    /// <summary>
    /// Closes the popup.
    /// </summary>
    protected override void ClosePopup()
    {
        // Panel transitions turn touch off while they run, so closing turns it back on in case the
        // popup closes mid-transition.
        base.ClosePopup();

        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// The unlock-all buttons only appear in test mode, and only while something is still locked.
    /// showCall chooses between a call-only popup and one offering gifts and messages. All panels
    /// start hidden; InitUI decides what to show.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        if (CocoSettings.Instance.isTestMode)
        {
            if (!GameContactData.Instance.IsAllUnlock())
            {
                m_UnlockAllBtn.gameObject.SetActive(true);
            }
            if (!GameContactData.Instance.IsAllAllowUnlock())
            {
                m_AllowUnlockAllBtn.gameObject.SetActive(true);
            }
        }

        m_HandTip.SetActive(false);
        m_CallBtn.gameObject.SetActive(showCall);
        m_GiftBtn.gameObject.SetActive(!showCall);
        m_MsgBtn.gameObject.SetActive(!showCall);

        m_GiftRoot.SetActive(false);
        m_MsgRoot.SetActive(false);

        m_RoleRoot.SetActive(false);

        InitUI();
    }

    //相关按钮的响应
    void OnCocoUIButtonClick(CocoUIButtonView pBtn)
    {
        HideHandTip();

        // Lets the current card react to the three action buttons before the action itself runs;
        // these buttons only respond while the role is unlocked (see RefreshFunctionUI).
        if (pBtn == m_GiftBtn || pBtn == m_CallBtn || pBtn == m_MsgBtn)
        {
            curRoleItem.OnInteractive();
        }

        if (pBtn == m_GiftBackBtn)
        {
            StartCoroutine(HideGiftPanle());
        }
        else if (pBtn == m_MsgBackBtn)
        {
            StartCoroutine(HideMsgPanle());
        }
        else if (pBtn == m_GiftBtn)
        {
            OnGiftButtonClick();
        }
        else if (pBtn == m_CallBtn)
        {
            if (!GameContactData.Instance.recordModel.callButtonClicked)
            {
                GameContactData.Instance.recordModel.callButtonClicked = true;
            }
            OnCallBtnClick();
        }
        else if (pBtn == m_MsgBtn)
        {
            OnMsgBtnClick();
        }
        else if (m_UnlockAllBtn == pBtn)
        {
            GameContactData.Instance.UnLockAllRole();
        }
        else if (m_AllowUnlockAllBtn == pBtn)
        {
            GameContactData.Instance.AllowUnLockAllRole();
        }
        else if (m_CloseBtn == pBtn)
        {
            CloseBtnClick();
        }
    }

    protected override void OnShowFinished()
    {
        base.OnShowFinished();
    }

    /// <summary>
    /// Remembers the request even when the call button is not yet available, so the scroll callback
    /// can show the tip later.
    /// </summary>
    public void ShowFirstCallTip()
    {
        pShowFirstCallTip = true;
        if (m_CallBtn != null)
        {
            ShowHandTip(m_CallBtn.transform);
        }
    }

    /// <summary>
    /// The normal path builds the role list before HadBoyUnLock, which needs mRoleItemList and
    /// moves mCurRole to a newly unlocked role. The first-pair path only plays a short call and
    /// closes.
    /// </summary>
    void InitUI()
    {
        if (!showFirstPairFinish)
        {
            UpdateRoleItemList();
            HadBoyUnLock();
        }
        else
        {
            FinishFirstPairShow();
        }
    }

    //角色切换相关
    #region change role
    void UpdateRoleItemList()
    {
        m_RoleRoot.gameObject.SetActive(true);
        InitRoleItems(GameContactData.Instance.recordModel.RoleList);
    }

    /// <summary>
    /// Builds one card per role under the scroll content. Each page is 400 wide, so 5 roles give a
    /// 2000-wide strip.
    /// </summary>
    void InitRoleItems(List<ContactRoleData> pData)
    {
        mRoleItemList = new List<GameContactRoleItem>();
        GameContactRoleItem tRoleItem;
        foreach (ContactRoleData data in pData)
        {
            tRoleItem = GameContactRoleItem.Create(data, m_RoleScrollRect.content.transform);
            mRoleItemList.Add(tRoleItem);
        }

        m_RoleScrollRect.content.SetWidth(pData.Count * 400); //这里的defaultWith是DefaultPageSize

        // The role enum value minus one is used as both list index and scroll page, so a role
        // whose value is 3 maps to mRoleItemList[2] and page 2.
        mCurRole = (int)GameContactData.Instance.curRoleData.name - 1;
        m_RoleScrollSnap.MoveToIndex(mCurRole);
        RefreshFunctionUI();

        // Fires when a drag ends on a page: the new page index becomes the current role, and the
        // function buttons are refreshed for it.
        m_RoleScrollSnap.onRelease.AddListener((int index) =>
        {
            soundManager.PlaySound(CustomSoundMapping.Map.contactScrolling_01, SoundLayer.Main);
            HideHandTip();
            mCurRole = index;
            RefreshFunctionUI();
            if (index == 0 && pShowFirstCallTip)
            {
                ShowHandTip(m_CallBtn.transform);
            }
        });
    }

    /// <summary>
    /// Only valid after InitRoleItems has filled mRoleItemList and mCurRole is within its range.
    /// </summary>
    GameContactRoleItem curRoleItem
    {
        get
        {
            return mRoleItemList[mCurRole];
        }
    }

    //这个方法用来在滑动Scroll的时候，看是否开启功能按钮
    void RefreshFunctionUI()
    {
        // A locked role dims the three action buttons to 40 percent and stops them handling
        // clicks; an unlocked one restores them and shows the new gift-message tip if the role has
        // one.
        bool tLock = GameContactData.Instance.RoleLock(curRoleItem.roleData);
        if (tLock)
        {
            CCTool.SetImageOpacity(m_CallBtnImage, 0.4f);
            CCTool.SetImageOpacity(m_GiftBtnImage, 0.4f);
            CCTool.SetImageOpacity(m_MsgBtnImage, 0.4f);
            m_CallBtn.handleClick = false;
            m_GiftBtn.handleClick = false;
            m_MsgBtn.handleClick = false;
            m_SendGiftMsgTipObject.SetActive(false);
        }
        else
        {
            CCTool.SetImageOpacity(m_CallBtnImage, 1f);
            CCTool.SetImageOpacity(m_GiftBtnImage, 1f);
            CCTool.SetImageOpacity(m_MsgBtnImage, 1f);
            m_CallBtn.handleClick = true;
            m_GiftBtn.handleClick = true;
            m_MsgBtn.handleClick = true;
            m_SendGiftMsgTipObject.SetActive(curRoleItem.roleData.hadNewGiftMsg);
        }
    }

    #endregion

    /// <summary>
    /// Ignored while a call is running. In call mode, closing without a successful call resets the
    /// default role and reports false to the listener.
    /// </summary>
    protected override void CloseBtnClick()
    {
        if (isCalling) { return; }

        onClose = () =>
        {
            if (showCall)
            {
                GameContactData.Instance.SetDefaultRole();
                if (OnChooseContactEvent != null)
                {
                    OnChooseContactEvent(false);
                }
            }
        };
        base.CloseBtnClick();
    }

    //礼物相关
    #region Gift
    void OnGiftButtonClick()
    {
        m_GiftRoot.SetActive(true);
        InitGiftItems();
        StartCoroutine(ShowGiftPanle());
    }

    /// <summary>
    /// Touch stays off for the 0.3 second slide: the role list slides to x -100 and hides, and the
    /// gift panel slides to x 0. The current card is dispatched to gift listeners only after the
    /// slide finishes.
    /// </summary>
    IEnumerator ShowGiftPanle()
    {
        GameMainController.Instance.CurPopupName = "Phone_Gifts";

        GamePluginManager.Instance.LogEvent("Gifts_Opened");
        GamePluginManager.Instance.SceneEntryRecord("Phone_Gifts");
        GamePluginManager.Instance.StartSceneEntryFlurry(enteySceneClickType, false, "Phone_Gifts");
        GamePluginManager.Instance.ShowSceneStartDurationFlurry("Phone_Gifts");

        GameMainController.Instance.SetTouchEnable(false);

        yield return new WaitForEndOfFrame();

        LeanTween.moveLocalX(m_RoleRoot, -100, 0.3f).setOnComplete(() =>
        {
            m_RoleRoot.SetActive(false);
        });

        LeanTween.moveLocalX(m_GiftRoot, 0f, 0.3f);
        yield return new WaitForSeconds(0.3f);

        CocoSignals.ContactGiftButtonClick.Dispatch(curRoleItem);
        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// Reverses ShowGiftPanle: the role list is shown and returns to x 0, the gift panel slides out
    /// to x 500 and hides, and the gift scroll resets to its first page.
    /// </summary>
    IEnumerator HideGiftPanle()
    {
        GameMainController.Instance.CurPopupName = "Phone";
        GamePluginManager.Instance.ShowSceneEndDurationFlurry("Phone_Gifts");

        GameMainController.Instance.SetTouchEnable(false);

        m_RoleRoot.SetActive(true);

        LeanTween.moveLocalX(m_RoleRoot, 0, 0.3f);
        LeanTween.moveLocalX(m_GiftRoot, 500, 0.3f).setOnComplete(() =>
        {
            m_GiftRoot.SetActive(false);
        });

        yield return new WaitForSeconds(0.3f);
        m_GiftScrollSnap.MoveToIndex(0);
        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// Packs gifts four to a grid page. For 10 gifts, i takes 0, 4 and 8, giving three pages with
    /// the last holding two, and a content width of 1200.
    /// </summary>
    void InitGiftItems()
    {
        if (mGiftItemsInit)
        {
            return;
        }

        List<ContactGiftData> tDataList = GameContactData.Instance.recordModel.GiftList;

        int tGrid = 0;
        for (int i = 0; i < tDataList.Count; i += 4)
        {
            tGrid++;
            GameContactGiftItemGrid tGridItem = GameContactGiftItemGrid.Create(m_GiftScrollRect.content.transform);
            for (int ii = 0; ii < 4; ii++)
            {
                int tIndex = i + ii;
                if (tIndex < tDataList.Count)
                {
                    tGridItem.AddGiftItem(tDataList[tIndex]);
                }
            }
        }
        // Added only once, because of the mGiftItemsInit guard; the scroll sound plays only while
        // the gift panel is slid in.
        m_GiftScrollSnap.onRelease.AddListener((int index) =>
        {
            if (m_GiftRoot.transform.localPosition.x == 0f)
            {
                soundManager.PlaySound(CustomSoundMapping.Map.contactScrolling_01, SoundLayer.Main);
            }
        });

        m_GiftScrollRect.content.SetWidth(tGrid * 400);
        mGiftItemsInit = true;
    }

    /// <summary>
    /// Records the role as interacted with for the close event, then logs whether the gift was free
    /// or unlocked another way.
    /// </summary>
    void OnGiftSendSuccess(ContactGiftData pGiftData)
    {
        interactRole = curRoleItem.roleData.name;
        StartCoroutine(OnGiftItemSend(pGiftData));
        GamePluginManager.Instance.LogEvent("GIft_Sent", "Gift_type", pGiftData.lockState == GiftInLockState.Free ? "Free" : "RV_Unlocked");
    }

    /// <summary>
    /// Runs in order: delivery animation, panel slide-out, then the card's receive reaction. The
    /// tip appears half a second later if the gift produced a new message and the tip is not
    /// already showing.
    /// </summary>
    IEnumerator OnGiftItemSend(ContactGiftData pGiftData)
    {
        yield return ShowGiftCar();
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(HideGiftPanle());
        yield return new WaitForEndOfFrame();
        yield return curRoleItem.OnReciveGift(pGiftData);

        //第一次收到的时候要提示
        yield return new WaitForSeconds(0.5f);
        if (curRoleItem.roleData.hadNewGiftMsg && !m_SendGiftMsgTipObject.activeSelf)
        {
            m_SendGiftMsgTipObject.SetActive(true);
            soundManager.PlaySound(CustomSoundMapping.Map.contactWhistle, SoundLayer.Main);
        }
    }

    IEnumerator ShowGiftCar()
    {
        GameMainController.Instance.SetTouchEnable(false);

        yield return m_GiftCarCtrl.PlayAnim();

        GameMainController.Instance.SetTouchEnable(true);
    }

    #endregion

    /// <summary>
    /// Setting this also hides the role list and close button while a call is running, and shows
    /// them again when it ends.
    /// </summary>
    bool isCalling
    {
        get { return _isCalling; }
        set
        {
            _isCalling = value;
            m_RoleRoot.SetActive(!value);
            m_CloseBtnObject.SetActive(!value);
        }
    }

    //加好友相关
    #region add friend
    void OnCallBtnClick()
    {
        // The call succeeds when relationship has reached the role's minimum. Outside CoverShoot,
        // one random index (Range(1, 4) gives 1 to 3) picks matching girl and boy lines, e.g. 2
        // gives txt_invite_002_girl and txt_invite_002_boy_success.
        if (isCalling) { return; }
        isCalling = true;

        bool tResult = (curRoleItem.roleData.relationship >= curRoleItem.roleData.minNecessaryRelationship);

        string[] thoughtMsgs;
        string[] touchMsgs;

        if (gameData.CurSceneID == GameSceneID.CoverShoot)
        {
            thoughtMsgs = new string[] { GameLocalization.Get("txt_covershoot_invite_girl") };
            touchMsgs = new string[] { tResult ? GameLocalization.Get("txt_covershoot_invite_boy_success") : GameLocalization.Get("txt_covershoot_invite_boy_fail") };
        }
        else
        {
            int tIndex = UnityEngine.Random.Range(1, 4);
            string tThought = string.Format("txt_invite_{0:D3}_girl", tIndex);
            string tThoughtValue = string.Format(GameLocalization.Get(tThought), gameData.curCharacterName);

            thoughtMsgs = new string[] { tThoughtValue };
            string tTouchSuccess = string.Format("txt_invite_{0:D3}_boy_success", tIndex);
            string tTouchFail = string.Format("txt_invite_{0:D3}_boy_fail", tIndex);
            touchMsgs = new string[] { tResult ? GameLocalization.Get(tTouchSuccess) : GameLocalization.Get(tTouchFail) };
        }

        // On success the role becomes the chosen one, is saved, and the popup closes reporting
        // true. On failure the call view is dismissed and the card shows its heart tip.
        StartCoroutine(m_CallCtrl.Call(curRoleItem.roleData, thoughtMsgs, touchMsgs, true, () =>
        {
            if (tResult)
            {
                GameContactData.Instance.recordModel.curRole = curRoleItem.roleData.name;
                GameContactData.Instance.Save();

                onClose = () =>
                {
                    if (OnChooseContactEvent != null)
                    {
                        OnChooseContactEvent(true);
                    }
                };

                base.CloseBtnClick();
            }
            else
            {
                isCalling = false;
                m_CallCtrl.m_Root.SetActive(false);
                curRoleItem.ShowHeartTip();
            }
        }));
    }

    /// <summary>
    /// Only in gift/message mode and only when a role is newly unlocked: scrolls to it and plays
    /// its introduction call. Kevin gets a three-step script; other roles get two steps keyed by
    /// their enum number, with the boy line formatted with the role's name.
    /// </summary>
    void HadBoyUnLock()
    {
        if (showCall) { return; }

        ContactRoleData tNewUnLockRole = GameContactData.Instance.NewUnLockRole();
        if (tNewUnLockRole == null) { return; }
        if (isCalling) { return; }
        isCalling = true;

        m_CallCtrl.gameObject.SetActive(true);

        mCurRole = (int)tNewUnLockRole.name - 1;
        m_RoleScrollSnap.MoveToIndex(mCurRole);

        string[] thoughtMsgs = new string[] { string.Empty, GameLocalization.Get("txt_ftue_002"), GameLocalization.Get("txt_ftue_004") };
        string[] touchMsgs = new string[] { GameLocalization.Get("txt_ftue_001"), GameLocalization.Get("txt_ftue_003"), string.Empty };

        if (tNewUnLockRole.name != ContactRoleName.Kevin)
        {
            thoughtMsgs = new string[] { string.Empty, GameLocalization.Get(string.Format("txt_boyunlock_girl_{0:D3}", (int)tNewUnLockRole.name)) };
            string tTouchValue = string.Format("txt_boyunlock_boy_{0:D3}", (int)tNewUnLockRole.name);
            string tTouchMsgs = string.Format(GameLocalization.Get(tTouchValue), tNewUnLockRole.name.ToString());
            touchMsgs = new string[] { tTouchMsgs, string.Empty };
        }

        // Marks the role unlocked with a UTC tick timestamp and saves before logging the new
        // unlocked count. If this is the only unlocked role the popup closes; otherwise the card
        // flip effect plays.
        StartCoroutine(m_CallCtrl.Call(tNewUnLockRole, thoughtMsgs, touchMsgs, false, () =>
        {
            tNewUnLockRole.isNewUnLock = ContactNewUnlockType.Unlocked;
            tNewUnLockRole.lastActivity = DateTime.UtcNow.Ticks;
            GameContactData.Instance.Save();

            GamePluginManager.Instance.LogEvent("Partner_unlocked", "boy", GameContactData.Instance.AllUnlockRoleCount().ToString());

            CoverInstallFlurry();

            if (GameContactData.Instance.AllUnlockRoleCount() == 1)
            {
                HideAnim();
            }
            else
            {
                isCalling = false;
                curRoleItem.StartCoroutine(ShowNewUnLockRoleEffect());
                m_CallCtrl.gameObject.SetActive(false);
            }
        }));

    }

    /// <summary>
    /// Turns the card edge-on (90 degrees) so the refresh to its unlocked look happens while it
    /// cannot be seen, then turns it back. When exactly two roles are unlocked, it points the hand
    /// tip at the gift button afterwards.
    /// </summary>
    IEnumerator ShowNewUnLockRoleEffect()
    {
        yield return new WaitForSeconds(0.3f);
        LeanTween.rotateY(curRoleItem.gameObject, 90, 0.3f).setEaseInQuad();
        yield return new WaitForSeconds(0.3f);
        curRoleItem.RefreshUI();

        RefreshFunctionUI();
        curRoleItem.OnCardUnLock();

        soundManager.PlaySound(CustomSoundMapping.Map.contact_bling, SoundLayer.Main);

        LeanTween.rotateY(curRoleItem.gameObject, 0, 0.3f).setEaseOutQuad();
        yield return new WaitForSeconds(0.3f);
        isCalling = false;
        yield return new WaitForSeconds(1f);

        if (GameContactData.Instance.AllUnlockRoleCount() == 1)
        {
        }
        else if (GameContactData.Instance.AllUnlockRoleCount() == 2)
        {
            ShowHandTip(m_GiftBtn.transform);
        }
    }

    /// <summary>
    /// 只有第二个人的显示
    /// </summary>
    void FinishFirstPairShow()
    {
        if (isCalling) { return; }
        isCalling = true;
        m_CallCtrl.gameObject.SetActive(true);

        string[] thoughtMsgs = new string[] { GameLocalization.Get("txt_ftue_005") };
        string[] touchMsgs = new string[] { string.Empty };

        isCalling = true;
        StartCoroutine(m_CallCtrl.Call(GameContactData.Instance.curRoleData, thoughtMsgs, touchMsgs, false, () =>
        {
            isCalling = false;
            m_CallCtrl.gameObject.SetActive(false);
            base.CloseBtnClick();
        }));
    }

    #endregion

    //消息相关
    #region script
    void OnMsgBtnClick()
    {
        StartCoroutine(ShowMsgPanle());
    }

    /// <summary>
    /// Snapshots the message count, clears the gift-message tip and sets up the message view for
    /// the current role before it slides in like the gift panel.
    /// </summary>
    IEnumerator ShowMsgPanle()
    {
        GameMainController.Instance.CurPopupName = "Phone_Messages";

        GamePluginManager.Instance.LogEvent("Message_Opened");

        GamePluginManager.Instance.SceneEntryRecord("Phone_Messages");
        GamePluginManager.Instance.StartSceneEntryFlurry(enteySceneClickType, false, "Phone_Messages");
        GamePluginManager.Instance.ShowSceneStartDurationFlurry("Phone_Messages");

        mAllMessage = GameContactData.Instance.recordModel.msgSendTimes;

        GameMainController.Instance.SetTouchEnable(false);

        m_SendGiftMsgTipObject.SetActive(false);

        curMsgRole = (int)curRoleItem.roleData.name;

        m_MsgCtr.Init(curRoleItem.roleData);
        m_MsgRoot.SetActive(true);
        yield return new WaitForEndOfFrame();
        LeanTween.moveLocalX(m_RoleRoot, -100, 0.3f).setOnComplete(() =>
        {
            m_RoleRoot.SetActive(false);
        });
        LeanTween.moveLocalX(m_MsgRoot, 0f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        GameMainController.Instance.SetTouchEnable(true);
    }

    /// <summary>
    /// Slides the message panel out and clears it. If the send count grew since the panel opened,
    /// the card plays its receive-messages reaction before touch comes back.
    /// </summary>
    IEnumerator HideMsgPanle()
    {
        GameMainController.Instance.CurPopupName = "Phone";
        GamePluginManager.Instance.ShowSceneEndDurationFlurry("Phone_Messages");

        GameMainController.Instance.SetTouchEnable(false);

        m_SendGiftMsgTipObject.SetActive(curRoleItem.roleData.hadNewGiftMsg);

        m_RoleRoot.SetActive(true);
        yield return new WaitForEndOfFrame();
        LeanTween.moveLocalX(m_RoleRoot, 0, 0.3f);
        LeanTween.moveLocalX(m_MsgRoot, 500, 0.3f).setOnComplete(() =>
        {
            m_MsgRoot.SetActive(false);
        });
        yield return new WaitForSeconds(0.3f);

        m_MsgCtr.Clear();

        if (mAllMessage < GameContactData.Instance.recordModel.msgSendTimes)
        {
            yield return curRoleItem.OnReceiveMessages();
        }

        GameMainController.Instance.SetTouchEnable(true);
    }
    #endregion

    /// <summary>
    /// Moves the hand to the target's world position, so the target must already be laid out.
    /// </summary>
    public void ShowHandTip(Transform pTrans)
    {
        m_HandTip.transform.position = pTrans.transform.position;
        m_HandTip.gameObject.SetActive(true);
    }

    public void HideHandTip()
    {
        m_HandTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores the counts used for the differences in PhoneCloseFlurry. A negative pair rank is
    /// replaced with 97 and written back, so the close event reports the same value.
    /// </summary>
    void PhoneOpenedFlurry()
    {
        mOriginGift = GameContactData.Instance.recordModel.giftSendTimes;
        mOriginMsg = GameContactData.Instance.recordModel.msgSendTimes;

        Dictionary<string, object> dict = new Dictionary<string, object>();
        if (recordStateModel.couplerankValue < 0)
        {
            recordStateModel.couplerankValue = 97; //自己添加的为了正式有意义的数值
        }
        dict.Add("Pair_rank", recordStateModel.couplerankValue);
        dict.Add("Gifts_Sent", mOriginGift);
        dict.Add("Messages_Sent", GameContactData.Instance.recordModel.msgSendTimes);
        dict.Add("Main_SIngle_scenes_played", recordStateModel.ShowCompleteSoleTimes);
        dict.Add("Main_Couple_scenes_played", recordStateModel.ShowCompleteCoupleTimes);
        GamePluginManager.Instance.LogEvent("Phone_Opened", dict);
    }

    /// <summary>
    /// Set-only: collects each distinct role interacted with during this visit, creating the list
    /// on first use.
    /// </summary>
    ContactRoleName interactRole
    {
        set
        {
            if (mInteractRole == null)
            {
                mInteractRole = new List<ContactRoleName>();
            }
            if (!mInteractRole.Contains(value))
            {
                mInteractRole.Add(value);
            }
        }
    }

    /// <summary>
    /// Emoji and text messages are handled the same way: log, record the role, increment its
    /// message count, and save.
    /// </summary>
    void OnEmojiClick(ContactMsgEmojiType pType)
    {
        GamePluginManager.Instance.LogEvent("Message_Sent");
        interactRole = curRoleItem.roleData.name;
        curRoleItem.roleData.getMsgNumber++;
        GameContactData.Instance.Save();
    }

    void OnTextClick(ContactMsgTextType pType)
    {
        GamePluginManager.Instance.LogEvent("Message_Sent");
        interactRole = curRoleItem.roleData.name;
        curRoleItem.roleData.getMsgNumber++;
        GameContactData.Instance.Save();
    }

    /// <summary>
    /// Reports sends made during this visit as differences from the opening snapshot (opened at 5
    /// gifts, closed at 7, reports 2), plus interacted roles as text such as "2of4".
    /// </summary>
    void PhoneCloseFlurry()
    {
        if (mInteractRole == null)
        {
            mInteractRole = new List<ContactRoleName>();
        }
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("Pair_rank", recordStateModel.couplerankValue);
        dict.Add("Gifts_Sent", GameContactData.Instance.recordModel.giftSendTimes - mOriginGift);
        dict.Add("Messages_Sent", GameContactData.Instance.recordModel.msgSendTimes - mOriginMsg);
        dict.Add("Partners_Interaction", mInteractRole.Count + "of" + GameContactData.Instance.AllUnlockRoleCount());
        GamePluginManager.Instance.LogEvent("Phone_Closed", dict);
    }

    /// <summary>
    /// Logs only when the stored app version differs from the current version and the
    /// scene-complete flag is still false.
    /// </summary>
    void CoverInstallFlurry()
    {
        if (recordStateModel.AppVersion != gameData.version) //被Flurry认为是已经安装的
        {
            if (!recordStateModel.showSceneCompleteNEW)
            {
                GamePluginManager.Instance.LogEvent("Old_Users_FirstTimeFlow_Phone_Conversation_Complete");
            }
        }
    }

    /// <summary>
    /// Always returns true, so the back press is consumed. While touch is off it does nothing.
    /// Otherwise it closes the open message panel first, then the gift panel, and only then the
    /// popup.
    /// </summary>
    protected override bool OnBackButtonPress()
    {
        if (GameMainController.Instance != null && !GameMainController.Instance.GetTouchEnable())
        {
            return true;
        }

        if (m_MsgBackBtn.gameObject.activeInHierarchy)
        {
            StartCoroutine(HideMsgPanle());
            return true;
        }
        if (m_GiftBackBtn.gameObject.activeInHierarchy)
        {
            StartCoroutine(HideGiftPanle());
            return true;
        }
        CloseBtnClick();
        return true;
    }
}

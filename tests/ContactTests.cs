/*
 * Tests the contact phone through the running game: role data rules, the phone popup's call,
 * browse, gift and chat flows, and the small scene widgets that belong to it. Each test drives the
 * UI with EventSystem events and moves time forward with Host.Frames. Phone is the shared entry
 * point: it boots the host, clears the contact data singleton, lets the test seed it, and can open
 * the popup. Assertions check both the live GameContactData and a newly built
 * GameContactRecordStateModel, which the tests use to read what was stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ContactTests
{
    // Boots with fresh contact data, lets the test change it, then opens the phone as the program does (ShowPopup, then showCall) unless pShowCall is null.
    static GameContactPopup Phone(Action<GameContactData> pSetup, bool? pShowCall)
    {
        Host.Boot();
        // Setting the private static _instance to null makes GameContactData.Instance build fresh
        // data on its next access, so role changes from an earlier test do not carry over. This
        // must run after Host.Boot and before pSetup touches Instance.
        typeof(GameContactData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        if (pSetup != null)
            pSetup(GameContactData.Instance);
        GameMainController tMain = CCTool.GetInstance<GameMainController>();
        // A null pShowCall stops after boot and seeding, so tests that only need the data or build
        // their own widgets get no popup and a null return.
        if (pShowCall == null)
            return null;
        GameContactPopup tPopup = tMain.ShowPopup<GameContactPopup>("GameContactPopup", IModalMaskType.Masked);
        // showCall is set before any frame runs, and the 30 frames give the popup time to open
        // before the caller inspects it.
        tPopup.showCall = pShowCall.Value;
        Host.Frames(30);
        return tPopup;
    }

    // Kevin unlocked just now, as answering his first call leaves him
    static void MeetKevin(GameContactData pData)
    {
        pData.GetRoleData(ContactRoleName.Kevin).isNewUnLock = ContactNewUnlockType.Unlocked;
        pData.GetRoleData(ContactRoleName.Kevin).lastActivity = DateTime.UtcNow.Ticks;
    }

    static void Click(Component pRoot, string pPath = null)
    {
        // A null path clicks the root itself. Otherwise Transform.Find resolves a slash-separated
        // path below the root, and a wrong path returns null, so .gameObject throws rather than
        // clicking nothing.
        GameObject tTarget = (pPath == null ? pRoot.transform : pRoot.transform.Find(pPath)).gameObject;
        // Only the click handler is fired. Tests that need press and release states send
        // pointerDown and pointerUp themselves.
        ExecuteEvents.Execute(tTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Host.Frames(1);
    }

    /// <summary>
    /// Builds a component whose private serialized fields are filled before Unity runs its Awake
    /// and OnEnable, which mimics a scene object loaded with its inspector values.
    /// </summary>
    static T Place<T>(string pName, Dictionary<string, object> pFields) where T : Component
    {
        GameObject tObject = new GameObject(pName);
        // The object is inactive while the component is added, so Awake waits until
        // SetActive(true). By then the reflected fields are set, and the extra frame lets Start
        // run.
        tObject.SetActive(false);
        T tComponent = tObject.AddComponent<T>();
        foreach (KeyValuePair<string, object> tField in pFields)
            typeof(T).GetField(tField.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tComponent, tField.Value);
        tObject.SetActive(true);
        Host.Frames(1);
        return tComponent;
    }

    [Fact]
    public void ContactDataRulesGoThroughTheRecords()
    {
        Phone(null, null);
        GameContactData data = GameContactData.Instance;
        ContactRoleData kevin = data.GetRoleData(ContactRoleName.Kevin);
        ContactRoleData boy2 = data.GetRoleData(ContactRoleName.Boy2);
        // Fresh data has 10 roles and 20 gifts. The Kevin role is current, wears 8 dress items, is
        // the role offered for unlocking, is still locked, and no role counts as unlocked yet.
        Assert.Equal(10, data.recordModel.RoleList.Count);
        Assert.Equal(20, data.recordModel.GiftList.Count);
        Assert.Same(kevin, data.curRoleData);
        Assert.Equal(8, kevin.GetDress.Count);
        Assert.Same(kevin, data.NewUnLockRole());
        Assert.True(data.RoleLock(kevin));
        Assert.Equal(0, data.AllUnlockRoleCount());

        // hearts stay between the role's minimum and 100
        data.AddHeart(boy2, -100);
        // Boy2 starts at 60 hearts (see the record check below), so subtracting 100 stops at his
        // minimum of 50. Adding 100 then stops at the cap of 100.
        Assert.Equal(50, data.GetHeart(boy2));
        data.AddHeart(boy2, 100);
        Assert.Equal(100, data.GetHeart(boy2));
        // an unlocked role loses hearts every full 12 hours since his last activity; the rest of the time is kept
        boy2.isNewUnLock = ContactNewUnlockType.Unlocked;
        // Worked example: 25 hours since the last activity gives two full 12-hour periods, so
        // hearts go from 100 to 98. lastActivity moves forward by those 24 hours, which leaves
        // about one hour still counted.
        boy2.lastActivity = DateTime.UtcNow.AddHours(-25).Ticks;
        data.HeartAutoReduce(boy2);
        Assert.Equal(98, boy2.relationship);
        Assert.InRange(new TimeSpan(DateTime.UtcNow.Ticks - boy2.lastActivity).TotalHours, 0.9, 1.1);

        // the current role gains the activity's favour points; below the needed hearts he falls back to Kevin
        data.recordModel.curRole = ContactRoleName.Boy2;
        // DanceWin lifts the current role from 98 back to the cap of 100. At 100 hearts
        // SetDefaultRole keeps Boy2. After losing 40 he is at 60, which is below the needed
        // hearts, so the current role falls back to Kevin.
        data.UpdateFavorPoints(FavorPointsActivityType.DanceWin);
        Assert.Equal(100, boy2.relationship);
        data.SetDefaultRole();
        Assert.Equal(ContactRoleName.Boy2, data.recordModel.curRole);
        data.AddHeart(boy2, -40);
        data.SetDefaultRole();
        Assert.Equal(ContactRoleName.Kevin, data.recordModel.curRole);

        // a locked role whose rank is reached may be unlocked
        kevin.isNewUnLock = ContactNewUnlockType.Locked;
        // Kevin is relocked so AddNewUnLockRole can flag him as CanUnlock. Boy3 stays Locked, so
        // not all roles are unlocked until UnLockAllRole marks all 10.
        data.AddNewUnLockRole();
        Assert.Equal(ContactNewUnlockType.CanUnlock, kevin.isNewUnLock);
        Assert.Equal(ContactNewUnlockType.Locked, data.GetRoleData(ContactRoleName.Boy3).isNewUnLock);
        Assert.False(data.IsAllUnlock());
        data.UnLockAllRole();
        Assert.True(data.IsAllUnlock());
        Assert.Equal(10, data.AllUnlockRoleCount());

        // A newly built record model agrees with the live data: Kevin current, Boy2 at 60, the
        // tenth role unlocked, and the same dress list for Kevin.
        GameContactRecordStateModel saved = new GameContactRecordStateModel();
        Assert.Equal(ContactRoleName.Kevin, saved.curRole);
        Assert.Equal(60, saved.RoleList[1].relationship);
        Assert.Equal(ContactNewUnlockType.Unlocked, saved.RoleList[9].isNewUnLock);
        Assert.Equal(kevin.GetDress, saved.RoleList[0].GetDress);
    }

    [Fact]
    public void CallingAnUnlockedBoyChoosesHimAfterARefusalAndClosingFallsBackToTheDefault()
    {
        GameContactPopup popup = Phone(data =>
        {
            foreach (ContactRoleName boy in new[] { ContactRoleName.Boy2, ContactRoleName.Boy3 })
            {
                data.GetRoleData(boy).isNewUnLock = ContactNewUnlockType.Unlocked;
                // Both boys are unlocked and freshly active. Boy2's 70 hearts are enough to take a
                // call, while Boy3's 30 are not.
                data.GetRoleData(boy).relationship = boy == ContactRoleName.Boy2 ? 70 : 30;
                data.GetRoleData(boy).lastActivity = DateTime.UtcNow.Ticks;
            }
        }, true);
        var answers = new List<bool>();
        popup.OnChooseContactEvent += answers.Add;
        Assert.False(popup.transform.Find("Scale/Role/Call").GetComponent<TallenorUIButtonView>().handleClick);
        // Boy3 has too few hearts: he refuses and the phone stays open
        popup.transform.Find("Scale/Role/Cards").GetComponent<ScrollSnap>().MoveToIndex(2);
        Click(popup, "Scale/Role/Call");
        Host.Frames(80, 0.1f);
        Assert.True(popup.transform.Find("Scale/Close").gameObject.activeSelf);
        Assert.Empty(answers);
        popup.transform.Find("Scale/Role/Cards").GetComponent<ScrollSnap>().MoveToIndex(1);
        Click(popup, "Scale/Role/Call");
        Host.Frames(20, 0.1f);
        // Boy2 accepts: the call screen shows his name and plays the calling sound. Six more
        // seconds let the popup close itself, raising one true answer and saving Boy2 and
        // callButtonClicked.
        Assert.Equal("Boy2", popup.transform.Find("Scale/CallCtrl/Root/Name").GetComponent<Text>().text);
        Assert.Contains("calling", CCTool.GetInstance<SoundManager>().playedSounds);
        Host.Frames(60, 0.1f);

        Assert.Equal(new[] { true }, answers);
        Assert.True(popup == null);
        Assert.Equal(ContactRoleName.Boy2, new GameContactRecordStateModel().curRole);
        Assert.True(new GameContactRecordStateModel().callButtonClicked);

        // the chosen boy has fallen below the needed hearts: closing the phone answers no, with Kevin
        GameContactData.Instance.GetRoleData(ContactRoleName.Boy2).relationship = 40;
        popup = GameMainController.Instance.ShowPopup<GameContactPopup>("GameContactPopup", IModalMaskType.Masked);
        popup.showCall = true;
        popup.OnChooseContactEvent += answers.Add;
        Host.Frames(30);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(30);
        Assert.Equal(new[] { true, false }, answers);
        Assert.Equal(ContactRoleName.Kevin, GameContactData.Instance.recordModel.curRole);
        Assert.True(GameMainController.Instance.GetTouchEnable());
    }

    [Fact]
    public void BrowsingShowsEachBoysCardAndClosingHandsBackTheMap()
    {
        GameContactPopup popup = Phone(MeetKevin, false);
        GameData gameData = CCTool.GetInstance<GameData>();
        var events = GamePluginManager.Instance.loggedEvents;
        Transform cards = popup.transform.Find("Scale/Role/Cards/Content");
        Transform kevin = cards.GetChild(0);
        // With showCall false the phone only browses. One card is shown per role, and the map
        // popup status is Coupler while the phone is open.
        Assert.Equal(10, cards.childCount);
        Assert.Equal(MapPopupStatus.Coupler, gameData.curMapPopupStatus);
        Assert.Equal("Kevin, 21", kevin.Find("Profile/NameAge").GetComponent<Text>().text);
        Assert.Equal("Reading, Cooking", kevin.Find("Profile/Hobby").GetComponent<Text>().text);
        Assert.Equal("80/100", kevin.Find("Profile/Heart/Text").GetComponent<Text>().text);
        // MeetKevin marked him as just unlocked, so his card shows the New badge. Boy2 is still
        // locked, so his card hides the profile and shows the rank needed instead.
        Assert.True(kevin.Find("Profile/New").gameObject.activeSelf);
        Assert.False(cards.GetChild(1).Find("Profile").gameObject.activeSelf);
        Assert.Equal("Unlocks at 75th place", cards.GetChild(1).Find("Locked/Text").GetComponent<Text>().text);
        Assert.False(popup.transform.Find("Scale/Role/Call").gameObject.activeSelf);
        Assert.False(popup.transform.Find("Scale/UnlockAll").gameObject.activeSelf);
        Assert.False(popup.transform.Find("Scale/AllowUnlockAll").gameObject.activeSelf);
        Assert.Equal(97, (int)events.Find(e => e.Key == "Phone_Opened").Value["Pair_rank"]);

        // Closing resets the map popup status, logs the close and logs exactly one
        // SceneDurationEnd, for the phone scene.
        Click(popup, "Scale/Close");
        Host.Frames(30);
        Assert.True(popup == null);
        Assert.Equal(MapPopupStatus.None, gameData.curMapPopupStatus);
        Assert.Equal("0of1", events.Find(e => e.Key == "Phone_Closed").Value["Partners_Interaction"]);
        Assert.Equal(new object[] { "Phone" }, events.FindAll(e => e.Key == "SceneDurationEnd").ConvertAll(e => e.Value["scene"]));
        Assert.True(GameMainController.Instance.GetTouchEnable());
    }

    [Fact]
    public void AnsweringAnIncomingCallUnlocksTheBoy()
    {
        GameContactPopup popup = Phone(null, false);
        var lines = new List<string>();
        // With no setup, Kevin is still to be unlocked, so the phone plays his incoming call on
        // its own. The loop watches at most 30 s of play (300 frames of 0.1 s) and stops early
        // once the popup destroys itself.
        for (int i = 0; i < 300 && popup != null; i++)
        {
            foreach (Text line in popup.transform.Find("Scale/CallCtrl/Root").GetComponentsInChildren<Text>())
                if (line.name == "Text" && line.gameObject.activeInHierarchy && (lines.Count == 0 || lines[lines.Count - 1] != line.text))
                    lines.Add(line.text);
            Host.Frames(1, 0.1f);
        }
        Assert.Equal(new[] { "txt_ftue_001", "txt_ftue_002", "txt_ftue_003", "txt_ftue_004" }.Select(GameLocalization.Get), lines);
        Assert.True(popup == null);
        Assert.Equal(ContactNewUnlockType.Unlocked, new GameContactRecordStateModel().RoleList[0].isNewUnLock);

        // a second boy: his card turns over unlocked and the hand points at the gift button
        GameContactData.Instance.GetRoleData(ContactRoleName.Boy2).isNewUnLock = ContactNewUnlockType.CanUnlock;
        popup = GameMainController.Instance.ShowPopup<GameContactPopup>("GameContactPopup", IModalMaskType.Masked);
        Host.Frames(120, 0.1f);
        Assert.Equal(ContactNewUnlockType.Unlocked, new GameContactRecordStateModel().RoleList[1].isNewUnLock);
        Assert.True(popup.transform.Find("Scale/Role/Cards/Content").GetChild(1).Find("Profile").gameObject.activeSelf);
        Assert.True(popup.transform.Find("Scale/HandTip").gameObject.activeSelf);
        Assert.Equal("2", GamePluginManager.Instance.loggedEvents.FindLast(e => e.Key == "Partner_unlocked").Value["boy"]);
    }

    [Fact]
    public void AnOpenGiftRaisesTheHeartsAndALockedOneStaysLocked()
    {
        GameContactPopup popup = Phone(MeetKevin, false);
        Click(popup, "Scale/Role/GiftBtn");
        Host.Frames(20, 0.1f);
        Transform pages = popup.transform.Find("Scale/Gift/Pages/Content");
        // The chocolate gift is the third slot on the first of five gift pages and shows a gain of
        // 10 hearts.
        Transform chocolate = pages.GetChild(0).GetChild(2);
        Assert.Equal(5, pages.childCount);
        Assert.Equal("+10", chocolate.Find("Heart").GetComponent<Text>().text);
        // Sending a free gift starts its cooldown at once, with a timer reading seven-odd minutes.
        // After 8 s Kevin's hearts have gone from 80 to 90, and the gift, the activity flags and
        // one send are stored.
        Click(chocolate, "Send");
        Assert.True(chocolate.Find("Time").gameObject.activeSelf);
        Assert.StartsWith("0:07:", chocolate.Find("Time/Text").GetComponent<Text>().text);
        Host.Frames(80, 0.1f);
        Assert.Equal("90/100", popup.transform.Find("Scale/Role/Cards/Content").GetChild(0).Find("Profile/Heart/Text").GetComponent<Text>().text);
        GameContactRecordStateModel saved = new GameContactRecordStateModel();
        Assert.Equal(90, saved.RoleList[0].relationship);
        Assert.True(saved.RoleList[0].hadNewGiftMsg && saved.RoleList[0].hadActivity);
        Assert.Equal(1, saved.giftSendTimes);
        Assert.Equal("Free", GamePluginManager.Instance.loggedEvents.Find(e => e.Key == "GIft_Sent").Value["Gift_type"]);

        // a video gift with no video ready opens the mini store, unpaid
        Click(popup, "Scale/Role/GiftBtn");
        Host.Frames(20, 0.1f);
        Transform watch = pages.GetChild(0).GetChild(0);
        // The first slot is a video gift. With no video ready its lock opens the mini store under
        // the phone-gift store type, and the gift stays locked.
        Click(watch, "Lock");
        var modals = ((ModalityManager)CCTool.GetInstance<IModalityManager>()).openModals;
        Assert.Equal("UIPrefabs/MiniStorePrefab", modals.Last().handle.prefabPath);
        Assert.Equal(TallenorStoreType.map_phone_gift_popup, CCTool.GetInstance<GameData>().curCocoStoreType);
        Assert.True(watch.Find("Lock").gameObject.activeSelf);
        // with the button's video ready, the confirmed video finds no ad: the gift is not sent
        GamePluginManager.Instance.RvIsReady = true;
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        Click(watch, "RV");
        Click(modals.Last(), "Yes");
        Host.Frames(20, 0.1f);
        Assert.Equal(90, GameContactData.Instance.GetHeart(GameContactData.Instance.curRoleData));
        Assert.True(watch.Find("RV").gameObject.activeSelf);
        Assert.Equal(1, GameContactData.Instance.recordModel.giftSendTimes);
    }

    [Fact]
    public void ChattingPostsBubblesTheBoyAnswersAndTheDailyHeartsComeOnce()
    {
        GameContactPopup popup = Phone(data =>
        {
            MeetKevin(data);
            // hadNewGiftMsg is seeded so the chat opens with the boy's greeting bubble.
            data.GetRoleData(ContactRoleName.Kevin).hadNewGiftMsg = true;
        }, false);
        Click(popup, "Scale/Role/MsgBtn");
        Host.Frames(10, 0.1f);
        Transform talk = popup.transform.Find("Scale/Msg/Chat/Talk/Grid");
        Transform record = popup.transform.Find("Scale/Msg/Chat/Record/Content/Grid");
        // Describes a chat bubble as its prefab name, with "(Clone)" turned into a space, followed
        // by its first Text. Emoji bubbles have no Text, so the null text concatenates as empty
        // and leaves only the prefab name.
        Func<int, string> bubble = i => record.GetChild(i).name.Replace("(Clone)", " ") + record.GetChild(i).GetComponentInChildren<Text>()?.text;
        Assert.Equal(12, talk.childCount);
        // The chat offers 12 options, and the boy opens with one of three greetings, so any of
        // them is accepted.
        Assert.Contains(bubble(0), new[] { "txt_contact_msg_006", "txt_contact_msg_007", "txt_contact_msg_008" }.Select(k => "record_left_text " + GameLocalization.Get(k)));

        // Option 4 posts text message 003 on the right, and the boy answers with the same message
        // on the left.
        Click(talk.GetChild(4));
        Host.Frames(15, 0.1f);
        Assert.Equal(new[] { "record_right_text " + GameLocalization.Get("txt_contact_msg_003"), "record_left_text " + GameLocalization.Get("txt_contact_msg_003") },
            new[] { bubble(1), bubble(2) });
        // rock-paper-scissors: the boy plays back
        Click(talk, "msg_emoji_grid_002(Clone)/Img_009");
        Host.Frames(40, 0.1f);
        Assert.Equal(new[] { "record_right_emoji ", "record_left_emoji " }, new[] { bubble(3), bubble(4) });
        for (int i = 0; i < 8; i++)
            Click(talk, "msg_emoji_grid_001(Clone)/Img_001");
        Host.Frames(15, 0.1f);
        Assert.Equal(10, record.childCount);
        Assert.Equal("record_left_emoji ", bubble(9));

        // Leaving the chat clears its record and grants the daily hearts: 80 becomes 90. Ten
        // messages were counted: one text, one game emoji and eight emojis.
        Click(popup, "Scale/Msg/Back");
        Host.Frames(60, 0.1f);
        Assert.Equal(0, record.childCount);
        Assert.Equal(90, new GameContactRecordStateModel().RoleList[0].relationship);
        Assert.Equal(10, new GameContactRecordStateModel().msgSendTimes);
        Click(popup, "Scale/Role/MsgBtn");
        Host.Frames(10, 0.1f);
        // A second chat on the same day adds no hearts, so the total stays at 90.
        Click(talk, "msg_emoji_grid_001(Clone)/Img_001");
        Click(popup, "Scale/Msg/Back");
        Host.Frames(60, 0.1f);
        Assert.Equal(90, GameContactData.Instance.curRoleData.relationship);
    }

    [Fact]
    public void TheSceneTalkButtonSendsItsEmojiOnceTheSendingPopupIsDone()
    {
        Phone(null, null);
        GameObject highlight = new GameObject("Bg");
        // The button is built with emoji Img_004 and a highlight object that should appear only
        // while pressed.
        Game.GameContactTalkButton button = Place<Game.GameContactTalkButton>("TalkButton", new Dictionary<string, object> { { "m_Type", ContactMsgEmojiType.Img_004 }, { "m_Bg", highlight } });
        var sent = new List<ContactMsgEmojiType>();
        TallenorSignals.OnContactRoleTalkButtonClick.AddListener(sent.Add);
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Assert.True(highlight.activeSelf);
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        Click(button);
        AppModalView popup = ((ModalityManager)CCTool.GetInstance<IModalityManager>()).openModals.Last();
        Assert.Equal("GameContactSendMsgPopup", popup.handle.prefabPath);
        Host.Frames(20, 0.1f);
        // Escape starts closing the send popup, but one frame later it still exists and nothing
        // has been sent. The emoji is dispatched once, only after the popup is gone.
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.True(popup != null);
        Assert.Empty(sent);
        Host.Frames(30, 0.1f);
        // The listener is removed before the assertions so that a failure cannot leave it attached
        // to the static signal.
        TallenorSignals.OnContactRoleTalkButtonClick.RemoveListener(sent.Add);
        Assert.True(popup == null);
        Assert.Equal(new[] { ContactMsgEmojiType.Img_004 }, sent);
    }

    [Fact]
    public void TheTalkBubbleFollowsItsRoleAndHidesOnTapOrAfterThreeSeconds()
    {
        Phone(null, null);
        GameObject bubble = new GameObject("Bubble");
        // The bubble root starts hidden and is parented under the box, so Show must switch it on.
        bubble.SetActive(false);
        Text text = bubble.AddComponent<Text>();
        GameTalkBoxControl box = Place<GameTalkBoxControl>("TalkBox", new Dictionary<string, object> { { "m_Root", bubble }, { "m_TalkText", text } });
        bubble.transform.SetParent(box.transform);
        GameContactRoleItem card = new GameObject("Card").AddComponent<GameContactRoleItem>();
        card.transform.position = new Vector3(100f, 50f, 0f);

        box.Show(card, "Hello");
        Host.Frames(5);
        Assert.True(bubble.activeSelf);
        Assert.Equal("Hello", text.text);
        // The box copies the card's position each frame, so one frame after the card moves the box
        // sits on it.
        card.transform.position = new Vector3(120f, 60f, 0f);
        Host.Frames(1);
        Assert.Equal(card.transform.position, box.transform.position);
        // A tap hides the bubble within half a second.
        Click(box);
        Host.Frames(5, 0.1f);
        Assert.False(bubble.activeSelf);

        box.Show(card, "Again");
        Host.Frames(5);
        Assert.Equal("Again", text.text);
        Assert.True(bubble.activeSelf);
        // Without a tap the bubble hides by itself once three seconds pass. The test checks at 3.2
        // s (32 frames of 0.1 s).
        Host.Frames(32, 0.1f);
        Assert.False(bubble.activeSelf);
    }

    [Fact]
    public void ThePhoneButtonRingsForABoyToUnlockAndTheUnlockTipPulsesOnceABoyWasMet()
    {
        Phone(null, null);
        SoundManager sound = CCTool.GetInstance<SoundManager>();
        GameObject tip = new GameObject("Tip");
        GameObject phone = new GameObject("Phone");
        GameContactToolPhoneButton button = Place<GameContactToolPhoneButton>("PhoneButton", new Dictionary<string, object> { { "m_TipGameObject", tip }, { "m_AnimGameObject", phone } });
        // Closing the rank popup starts the ring: the tip shows, "phone" loops on the main sound
        // layer and the phone object tilts. A click stops all three and brings the tilt back to
        // zero.
        TallenorSignals.OnRankPopupClose.Dispatch();
        Host.Frames(3, 0.1f);
        Assert.True(tip.activeSelf);
        Assert.Equal(new[] { "phone" }, sound.loopingSounds[SoundLayer.Main]);
        Assert.NotEqual(0f, phone.transform.localEulerAngles.z);
        Click(button);
        Host.Frames(3, 0.1f);
        Assert.False(tip.activeSelf);
        Assert.Empty(sound.loopingSounds[SoundLayer.Main]);
        Assert.Equal(0f, phone.transform.localEulerAngles.z, 3);

        GameContactUnlockTipButton unlockTip = Place<GameContactUnlockTipButton>("UnlockTip", new Dictionary<string, object>());
        // The comparison uses Unity's overloaded equality, which is true for a destroyed
        // component: while no role has had activity, the unlock tip removes itself.
        Assert.True(unlockTip == null);
        GameContactData.Instance.GetRoleData(ContactRoleName.Kevin).hadActivity = true;
        unlockTip = Place<GameContactUnlockTipButton>("UnlockTip", new Dictionary<string, object>());
        Host.Frames(5, 0.1f);
        // Once Kevin has had activity the tip stays and pulses, so its scale rises above 1.01
        // within half a second.
        Assert.True(unlockTip.transform.localScale.x > 1.01f);
    }
}

/*
 * Checks services the scenes share: pointer input turned into gesture signals, the text table,
 * popups through the modality manager, timed dialogs, plugin pages and popups, the avatar picked
 * from the album, achievements, saved pictures, record cloning and the rate-us popup. Most tests
 * boot the host, call one service and read the result back through signals, the modality manager
 * or files in the persistent data path. ClickPopupButton clicks inside whichever modal is on top,
 * so a popup must be open before it is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using strange.extensions.injector.api;
using TabTale;
using TabTale.Plugins;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
    // The player clicks a button of the popup on top.
    static void ClickPopupButton(IInjectionBinder binder, string button)
    {
        // The last open modal is the one on top. Last throws if no modal is open, and
        // Transform.Find searches only the popup's direct children for the button.
        AppModalView popup = ((ModalityManager)binder.GetInstance<IModalityManager>()).openModals.Last();
        ExecuteEvents.Execute(popup.transform.Find(button).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Host.Frames(1);
    }

    [Fact]
    public void PointerDrivesTheGestureSignals()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        // the host's UI: a screen-space canvas with an image of 100x100 pixels centred at (100, 100)
        GameObject image = new GameObject("Image");
        image.AddComponent<RectTransform>();
        image.AddComponent<Image>();
        image.transform.SetParent(new GameObject("Canvas").AddComponent<Canvas>().transform);
        image.transform.position = new Vector3(100f, 100f, 0f);
        var events = new List<string>();
        Action<DragGesture> onDrag = g => events.Add("drag " + g.Phase + " " + g.DeltaMove.x);
        Action<SwipeGesture> onSwipe = g => events.Add("swipe " + g.Direction);
        Action<PinchGesture> onPinch = g => events.Add("pinch " + g.Phase + " " + g.Delta);
        Action<FingerDownEvent> onDown = e => events.Add("down " + mainCtrl.IsUITouched);
        Action<FingerUpEvent> onUp = e => events.Add("up");
        TallenorSignals.DragGestureSignal.AddListener(onDrag);
        TallenorSignals.SwipeGestureSignal.AddListener(onSwipe);
        TallenorSignals.PinchGestureSignal.AddListener(onPinch);
        TallenorSignals.DownEventSignal.AddListener(onDown);
        TallenorSignals.UpEventSignal.AddListener(onUp);
        // The listeners sit on static signals shared by every test, so the finally block removes
        // them even when a step throws.
        try
        {
            // a slow drag that starts on the UI, then a fast move up away from it, then a wheel turn
            foreach (var (x, y, down) in new[] { (100, 100, true), (110, 100, true), (130, 100, true), (130, 100, false),
                (500, 100, true), (500, 300, true), (500, 300, false) })
            {
                Engine.SetPointer(new Vector3(x, y, 0f), down);
                Host.Frames(1);
            }
            Engine.Scroll(2f);
            Host.Frames(2);
        }
        finally
        {
            TallenorSignals.DragGestureSignal.RemoveListener(onDrag);
            TallenorSignals.SwipeGestureSignal.RemoveListener(onSwipe);
            TallenorSignals.PinchGestureSignal.RemoveListener(onPinch);
            TallenorSignals.DownEventSignal.RemoveListener(onDown);
            TallenorSignals.UpEventSignal.RemoveListener(onUp);
        }

        Assert.Equal(new[] { "down True", "drag Started 10", "drag Updated 20", "drag Ended 0", "up",
            "down False", "drag Started 0", "drag Ended 0", "swipe Up", "up",
            "pinch Started 0", "pinch Updated 2", "pinch Ended 0" }, events);
    }

    [Fact]
    public void TextsComeFromTheTableOrAreTheKey()
    {
        Assert.Equal("Hi! How are you?", ContactMsgTextType.Text_001.MsgTextLanguage());
        // RankSuffix(5) supplies the "5th" that is placed into the table text.
        Assert.Equal("Unlocks at 5th place", string.Format(GameLocalization.Get("txt_contact_unlock"), CCTool.RankSuffix(5)));
        // A key that is missing from the table comes back as itself.
        Assert.Equal("txt_not_in_the_table", GameLocalization.Get("txt_not_in_the_table"));
    }

    [Fact]
    public void PopupOpensThroughTheModalityAndDisappears()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        IModalityManager modality = binder.GetInstance<IModalityManager>();

        TallenorUIPopupView popup = mainCtrl.ShowPopup<TallenorUIPopupView>("UIPrefabs/RateUsPopup", IModalMaskType.Masked);
        Assert.True(modality.IsModalPresent);
        Assert.Equal(IModalMaskType.Masked, popup.GetComponent<AppModalView>().handle.maskType);
        // Disappearing hides the popup and frees the modality at once, and the object is destroyed
        // a frame later.
        popup.DisappearPopupView();
        Assert.False(popup.gameObject.activeSelf);
        Assert.False(modality.IsModalPresent);
        Host.Frames(1);
        // Unity's overloaded == reports a destroyed object as null. Assert.Null compares
        // references and would not see it.
        Assert.True(popup == null);
        // A prefab path with no asset gives null instead of a popup.
        Assert.Null(mainCtrl.ShowPopup<TallenorUIPopupView>("UIPrefabs/NoSuchPopup", IModalMaskType.Masked));
    }

    [Fact]
    public void DialogSlidesInShowsItsTextAndHidesAfterItsTime()
    {
        IInjectionBinder binder = Host.Boot();
        TallenorDialogManager dialogs = binder.GetInstance<TallenorDialogManager>();
        GameObject dialog = dialogs.introDialogLeft;

        // The dialog starts left of x = -500 and slides to 0 within 50 frames, setting timeCount
        // into the future. After 100 more frames it has slid back out, and 30 frames later it is
        // hidden.
        dialogs.StartCoroutine(dialogs.ShowAutoCloseDialogAfterMove(dialog, 2f, true, GameLocalization.Get("txt_intro_1_mentor"), true));
        Host.Frames(1);
        Assert.True(dialog.activeSelf);
        Assert.True(dialog.transform.localPosition.x < -500f);
        Assert.Equal("Welcome! I'm your coach. Let's make you a skating star!", dialog.GetComponentInChildren<Text>().text);
        Host.Frames(50);
        Assert.Equal(0f, dialog.transform.localPosition.x, 2);
        Assert.True(dialogs.timeCount > Time.time);
        Host.Frames(100);
        Assert.True(dialog.transform.localPosition.x < -500f);
        Host.Frames(30);
        Assert.False(dialog.activeSelf);
    }

    [Fact]
    public void WatchRvPopupPassesThePlayersAnswer()
    {
        IInjectionBinder binder = Host.Boot();
        GamePluginManager plugin = binder.GetInstance<GamePluginManager>();
        var answers = new List<string>();

        // Test mode is off in the settings, so only the flag passed to each call sets the first
        // value of the answer.
        Assert.False(CocoSettings.Instance.isRvTestMode);
        // Yes in normal mode answers True, No in normal mode sends no answer, and No in test mode
        // answers False. Every click closes the modal.
        foreach (var (testMode, button) in new[] { (false, "Yes"), (false, "No"), (true, "No") })
        {
            plugin.StartCoroutine(plugin.ShowWatchRvConfirmPopup((isTestMode, yes) => answers.Add(isTestMode + " " + yes), testMode));
            ClickPopupButton(binder, button);
            Assert.False(binder.GetInstance<IModalityManager>().IsModalPresent);
        }

        Assert.Equal(new[] { "False True", "True False" }, answers);
    }

    [Fact]
    public void PagesOpenTheirAddresses()
    {
        IInjectionBinder binder = Host.Boot();
        GamePluginManager plugin = binder.GetInstance<GamePluginManager>();
        plugin.ShowPrivacyPolicyPage();
        // Engine.OpenedURL holds the last address opened, so each check reads the page just
        // requested.
        Assert.Equal("https://www.tabtale.com/privacy-policy/", Engine.OpenedURL);
        plugin.ShowTermsOfUse();
        Assert.Equal("https://www.tabtale.com/terms-of-use/", Engine.OpenedURL);
    }

    [Fact]
    public void AlbumPictureBecomesTheAvatarThatDownloads()
    {
        IInjectionBinder binder = Host.Boot();
        GamePluginManager plugin = binder.GetInstance<GamePluginManager>();
        string avatarPath = plugin.GetTexturePersistentDataPath(plugin.characterAvatarImagePathForBig);
        var loaded = new List<Texture2D>();

        // With no picked image, the request writes no avatar file; with a screenshot picked, the
        // next request saves it at the avatar path. pickedImage is static, so it is reset even if
        // the dispatch throws.
        binder.GetInstance<RequestPickImageByAlbumSignal>().Dispatch();
        Assert.False(File.Exists(avatarPath));
        NativeAlbum.pickedImage = ScreenCapture.CaptureScreenshotAsTexture();
        try
        {
            binder.GetInstance<RequestPickImageByAlbumSignal>().Dispatch();
        }
        finally
        {
            NativeAlbum.pickedImage = null;
        }
        // Loading the saved path gives a texture the size of the screen, and a path with no file
        // still gives a non-null texture. Two frames let both coroutines finish.
        plugin.StartCoroutine(plugin.ProcessDownloadImage(avatarPath, loaded.Add));
        plugin.StartCoroutine(plugin.ProcessDownloadImage(avatarPath + ".missing", loaded.Add));
        Host.Frames(2);

        Assert.Equal(new[] { Screen.width, Screen.height }, new[] { loaded[0].width, loaded[0].height });
        Assert.NotNull(loaded[1]);
    }

    [Fact]
    public void AchievementsKeepTheirProgressWhileSignInFails()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();

        // Sign-in fails here, yet each call still counts locally: gym twice gives 2 and the salon
        // once gives 1. Makeup counts distinct names, so lipstick_01 twice plus eyeshadow_02 once
        // gives 2.
        mainCtrl.ProcessAuthenticateGameCenter();
        mainCtrl.SetGymAchievements(1);
        mainCtrl.SetGymAchievements(1);
        mainCtrl.SetHairSalonAchievements(1);
        mainCtrl.SetMakeupAchievements("lipstick_01");
        mainCtrl.SetMakeupAchievements("lipstick_01");
        mainCtrl.SetMakeupAchievements("eyeshadow_02");

        Assert.False(Social.localUser.authenticated);
        Assert.Equal(new[] { 2, 1, 2 }, new[] { records.GetInt("GymAchievements"), records.GetInt("HairSalonAchievements"), records.GetInt("MakeupAchievements") });
    }

    [Fact]
    public void PicturesAreSavedAsPngFiles()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        var saved = new List<string>();
        binder.GetInstance<SaveImageSignal>().AddListener(saved.Add);

        // The file is written only after a frame passes, so it is absent right after the dispatch.
        // The saved picture is a PNG as wide as the screen.
        binder.GetInstance<SaveImageSignal>().Dispatch("cover_01.png");
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "cover_01.png")));
        Host.Frames(1);
        // SaveImageAndRecord also writes the preview whose path ends up in the current record.
        mainCtrl.SaveImageAndRecord();

        Texture2D photo = new Texture2D(1, 1);
        Assert.True(photo.LoadImage(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "cover_01.png"))));
        Assert.Equal(Screen.width, photo.width);
        string preview = GameData.Instance.curRecordVideoData.preViewTexturePath;
        Assert.True(photo.LoadImage(File.ReadAllBytes(GamePluginManager.Instance.GetTexturePersistentDataPath(preview))));
        Assert.Equal(new[] { "cover_01.png" }, saved);
    }

    [Fact]
    public void RecordCloneKeepsProgressAchievementsAndFloatEntries()
    {
        var data = new GameRecordData { styleProgress = 0.9f, boyname = "Tom" };
        data.floatKeyValueDic["volume"] = 0.5f;
        data.gymAchievementsList.Add("gym_01");
        // The clone keeps the float progress, the name, the float dictionary entry and the
        // achievement list.
        var copy = (GameRecordData)data.Clone();
        Assert.Equal((0.9f, "Tom", 0.5f, "gym_01"), (copy.styleProgress, copy.boyname, copy.floatKeyValueDic["volume"], copy.gymAchievementsList.Single()));
    }

    [Fact]
    public void RateUsPopupClosesWithItsSignal()
    {
        IInjectionBinder binder = Host.Boot();
        int closes = 0;
        binder.GetInstance<RateUsCloseSignal>().AddListener(() => closes++);

        binder.GetInstance<GameShowRateUsSignal>().Dispatch();
        // The popup appears a frame after the signal. Clicking RateUsRate sends the close signal
        // once, opens the store page and closes the modal.
        Host.Frames(1);
        Assert.True(binder.GetInstance<IModalityManager>().IsModalPresent);
        ClickPopupButton(binder, "RateUsRate");

        Assert.Equal(1, closes);
        Assert.Equal("market://details?id=com.DefaultCompany.Game", Engine.OpenedURL);
        Assert.False(binder.GetInstance<IModalityManager>().IsModalPresent);
    }
}

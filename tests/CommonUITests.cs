/*
 * Tests shared UI pieces: flying coins, the category column, the alert, the age gate, the finish
 * star, the sound button, the mini store, small helpers and the gift flow. Each test boots the
 * host and builds the objects a view expects; PlaceHud supplies the UI camera with its star icon
 * and bottom anchor. It then drives the view with signals, pointer events and key presses, and
 * steps frames so time passes before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CommonUITests
{
    // The host's part: the HUD every scene holds (the UI camera, the star icon that coins and stars fly to, the coins' anchor).
    internal static GameObject PlaceHud()
    {
        GameObject tHud = new GameObject("Camera_UI");
        Camera tCamera = tHud.AddComponent<Camera>();
        tCamera.orthographic = true;
        // An orthographic size of half the screen height makes one world unit match one pixel. A
        // 600-pixel screen gives size 300.
        tCamera.orthographicSize = Screen.height / 2f;
        foreach (string tName in new[] { "statesIcon", "Anchor_Bottom" })
        {
            GameObject tChild = new GameObject(tName);
            tChild.transform.SetParent(tHud.transform);
            // The star icon sits up and to the left, at (-400, 300); the bottom anchor sits below
            // the centre, at (0, -300).
            tChild.transform.localPosition = tName == "statesIcon" ? new Vector3(-400, 300, 10) : new Vector3(0, -300, 10);
            tChild.AddComponent<Image>();
        }
        return tHud;
    }

    static void Click(GameObject pTarget)
    {
        ExecuteEvents.Execute(pTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void CoinsLandingUpTo100CompleteTheSceneOnce()
    {
        IInjectionBinder binder = Host.Boot();
        GameSceneManagerBase manager = SceneBaseTests.PlaceScene(binder, GameSceneID.Clinic);
        GameObject spawner = new GameObject("GenerateStar");
        // The spawner is inactive while it is parented and given starRange, so its start-up sees
        // both.
        spawner.SetActive(false);
        spawner.transform.SetParent(PlaceHud().transform);
        // Five identical ranges, one more than the largest coin count dispatched here.
        spawner.AddComponent<GameGenerateStarView>().starRange = Enumerable.Repeat(new Vector2(-200, 200), 5).ToArray();
        spawner.SetActive(true);
        // every scene manager listens to the gift signal with its NextButton
        MethodInfo nextButton = typeof(GameSceneManagerBase).GetMethod("NextButton", BindingFlags.NonPublic | BindingFlags.Instance);
        int gifts = 0;
        // Counts the gifts and calls the manager's NextButton as a scene would.
        TallenorSignals.GameGenerGiftSignal.AddListener(() => { gifts++; nextButton.Invoke(manager, null); });
        var landed = new List<int>();
        TallenorSignals.GoldFlyToScoreBarFinishSignal.AddListener(landed.Add);

        TallenorSignals.GenerateStarSingal.Dispatch(4, 50);
        Host.Frames(150);
        GameGoldMoveView[] coins = Object.FindObjectsOfType<GameGoldMoveView>();
        // Four coins worth 50 in all are split as 2 + 16 + 16 + 16 = 50.
        Assert.Equal(new[] { 2, 16, 16, 16 }, coins.Select(coin => coin.value).OrderBy(v => v));
        // Clicking a coin lands it at once: its value is reported and three coins remain.
        Click(coins[0].gameObject);
        Host.Frames(50);
        Assert.Equal(new[] { coins[0].value }, landed);
        Assert.Equal(3, Object.FindObjectsOfType<GameGoldMoveView>().Length);

        TallenorSignals.GenerateStarSingal.Dispatch(5, 50);
        TallenorSignals.GenerateStarSingal.Dispatch(3, 30);
        // 50 + 50 + 30 = 130 is dispatched in all, yet the landed values add up to exactly 100 and
        // the gift fires once.
        Host.Frames(500);
        Assert.Empty(Object.FindObjectsOfType<GameGoldMoveView>());
        Assert.Equal(100, landed.Sum());
        Assert.Equal(1, gifts);
        Assert.True(manager.nextButton.activeSelf);
        // A further landing after completion does not fire the gift again.
        TallenorSignals.GoldFlyToScoreBarFinishSignal.Dispatch(10);
        Assert.Equal(1, gifts);
    }

    [Fact]
    public void CategoryColumnHoldsOneButtonPerCategoryOfTheScene()
    {
        IInjectionBinder binder = Host.Boot();
        GameObject scroll = new GameObject("Scroll_BigCategory");
        GameObject grid = new GameObject("Gride_BigCategory");
        grid.transform.SetParent(scroll.transform);
        RectTransform gridRect = grid.AddComponent<RectTransform>();
        scroll.AddComponent<ScrollRect>().content = gridRect;
        grid.AddComponent<GridLayoutGroup>().spacing = new Vector2(0, 10);
        GameObject oldParent = new GameObject("Old");
        oldParent.transform.SetParent(grid.transform);
        // An old child with a button sits in the grid and must not survive the rebuild.
        new GameObject("OldButton").AddComponent<Button>().transform.SetParent(oldParent.transform);
        var selected = new List<TallenorUICategoryData>();
        TallenorSignals.UICategoryButtonSelectSignal.AddListener(selected.Add);
        List<TallenorUICategoryData> makeup = binder.GetInstance<GameData>().SceneUIBigCategoryGroup.FindAll(data => data.targetSceneId == GameSceneID.MakeUp);

        binder.GetInstance<CreateUICategorySignal>().Dispatch(GameSceneID.MakeUp);
        Host.Frames(1);

        Assert.Equal(9, makeup.Count);
        // The grid's children match the category names exactly and in order, so the old child is
        // gone.
        Assert.Equal(makeup.Select(data => data.categoryName), grid.transform.Cast<Transform>().Select(child => child.name));
        Assert.Equal(makeup, grid.GetComponentsInChildren<GameMakeupCategoryView>().Select(view => view.selfCategoryData));
        // Building the column selects its first category.
        Assert.Equal(new[] { makeup[0] }, selected);
        Assert.Equal(980f, gridRect.GetHeight());
        Assert.Equal(-1470f, gridRect.localPosition.y);

        binder.GetInstance<CreateUICategorySignal>().Dispatch(GameSceneID.Spa);
        Host.Frames(1);

        // Rebuilding for the spa replaces the makeup buttons with the spa's two.
        Assert.Equal(new[] { "Spa_Cleanser", "Spa_Mask" }, grid.transform.Cast<Transform>().Select(child => child.name));
        // This rebuild sends no further selection.
        Assert.Single(selected);
        Assert.Equal(700f, gridRect.GetHeight());
        Assert.Null(scroll.GetComponent<ScrollRect>().content);
    }

    [Fact]
    public void AlertReusedWithTwoButtonsShowsBoth()
    {
        Host.Boot();
        var alert = new GameObject("Alert").AddComponent<GameUIAlertViewContentAdjuster>();
        // Each label's parent is the button object, the one that is shown or hidden.
        Text Label(string pName) { var b = new GameObject(pName); b.transform.SetParent(alert.transform); var t = new GameObject("Text").AddComponent<Text>(); t.transform.SetParent(b.transform); return t; }
        (alert.title, alert.message, alert.buttonOne, alert.buttonTwo) = (Label("Title"), Label("Message"), Label("One"), Label("Two"));
        // An empty second label hides the second button.
        alert.UpdateContent("Saved", "Done", "OK", "");
        Assert.False(alert.buttonTwo.transform.parent.gameObject.activeSelf);
        // Reusing the alert with a second label shows that button again and spreads the two to x =
        // -112 and 112.
        alert.UpdateContent("Leave?", "Sure?", "Yes", "No");
        Assert.True(alert.buttonTwo.transform.parent.gameObject.activeSelf);
        Assert.Equal((-112f, 112f), (alert.buttonOne.transform.parent.localPosition.x, alert.buttonTwo.transform.parent.localPosition.x));
    }

    static GameAgeGateManagerView OpenAgeGate(IInjectionBinder binder)
    {
        // Thirty frames pass before the view is looked for.
        binder.GetInstance<GameMainController>().ShowAgeGatePopup();
        Host.Frames(30);
        return Object.FindObjectOfType<GameAgeGateManagerView>();
    }

    static void Drag(GameObject pTarget, float pDeltaY)
    {
        // The drag starts at (500, 300) and moves by pDeltaY in one step; begin, drag and end
        // share one data object.
        var data = new PointerEventData(EventSystem.current) { position = new Vector2(500, 300) };
        ExecuteEvents.Execute(pTarget, data, ExecuteEvents.beginDragHandler);
        data.position += new Vector2(0, pDeltaY);
        ExecuteEvents.Execute(pTarget, data, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(pTarget, data, ExecuteEvents.endDragHandler);
    }

    [Fact]
    public void AgeGateWheelChoosesTheAgeThatOkSaves()
    {
        IInjectionBinder binder = Host.Boot();
        GameAgeGateManagerView ageGate = OpenAgeGate(binder);
        Text[] texts = GameObject.Find("Items").GetComponentsInChildren<Text>();
        // The centred entry is the one whose parent lies nearest y = 0.
        Text Centred() => texts.OrderBy(text => Mathf.Abs(text.transform.parent.localPosition.y)).First();

        Assert.Equal(82, texts.Length);
        // The ages run 1 to 25 at indices 0 to 24, then "--" at 25. Index i holds age i from 26,
        // so index 81 is 80+, for 82 entries in all.
        Assert.Equal(new[] { "1", "25", "--", "26", "80+" }, new[] { 0, 24, 25, 26, 81 }.Select(i => texts[i].text));
        Assert.Equal("--", Centred().text);
        // OK stays disabled while "--" is centred, and Escape does not close the gate then.
        Assert.True(ageGate.disableOkButton.activeSelf);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(30);
        Assert.True(ageGate != null);

        Click(GameObject.Find("AgeGateDown"));
        Host.Frames(60);
        // One step down from "--" reaches 26.
        Assert.Equal(26, ageGate.curAge);
        Assert.False(ageGate.disableOkButton.activeSelf);
        Click(GameObject.Find("AgeGateUp"));
        Click(GameObject.Find("AgeGateUp"));
        Host.Frames(60);
        // Two steps up from 26 pass "--" and reach 25.
        Assert.Equal(25, ageGate.curAge);
        Drag(ageGate.imageBgUI, 160);
        Host.Frames(60);
        // Dragging up 160 moves two entries, from 25 to 27.
        Assert.Equal(27, ageGate.curAge);
        Assert.Equal("27", Centred().text);
        // The centred entry is scaled to 1.2 and drawn white.
        Assert.Equal(1.2f, Centred().transform.localScale.x, 3);
        Assert.Equal(Color.white, Centred().color);

        Click(GameObject.Find("AgeGateOK"));
        Host.Frames(30);
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        // OK saves the age and the popup key, sets the birth year to the current year minus the
        // age, logs the over-13 event, destroys the gate and releases the modality.
        Assert.Equal(27, records.GetInt(mainCtrl.AgeGateAgeKey));
        Assert.True(records.HasKey(mainCtrl.AgeGatePopupKey));
        Assert.Equal(System.DateTime.Now.Year - 27, TabTale.Plugins.PSDK.PSDKMgr.Instance.GetAudience().birthYear);
        Assert.Contains(binder.GetInstance<GamePluginManager>().loggedEvents, e => e.Key == "Age_more_than_13");
        Assert.True(ageGate == null);
        Assert.False(binder.GetInstance<IModalityManager>().IsModalPresent);
    }

    [Fact]
    public void AgeGateBackKeyClosesOverTwelveAndSkipSavesEleven()
    {
        IInjectionBinder binder = Host.Boot();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GameAgeGateManagerView ageGate = OpenAgeGate(binder);
        Click(GameObject.Find("AgeGateDown"));
        Host.Frames(60);
        // With 26 chosen, Escape closes the gate and saves that age.
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(30);
        Assert.True(ageGate == null);
        Assert.Equal(26, records.GetInt("AgeGateAge"));

        OpenAgeGate(binder);
        // Skip saves 11 as the age and sets the birth year from it.
        Click(GameObject.Find("skip"));
        Host.Frames(30);
        Assert.Null(Object.FindObjectOfType<GameAgeGateManagerView>());
        Assert.Equal(11, records.GetInt("AgeGateAge"));
        Assert.Equal(System.DateTime.Now.Year - 11, TabTale.Plugins.PSDK.PSDKMgr.Instance.GetAudience().birthYear);
    }

    [Fact]
    public void FinishStarAddsOneStarUpToTheMaximumThenTellsTheScenes()
    {
        IInjectionBinder binder = Host.Boot();
        SceneBaseTests.PlaceScene(binder, GameSceneID.Dress);
        PlaceHud();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        SoundManager sound = binder.GetInstance<SoundManager>();
        int completes = 0;
        TallenorSignals.FinishedStarCompleteSignal.AddListener(() => completes++);

        // The star count rises at once, but the view shows 0/1 until its animation ends.
        binder.GetInstance<GameData>().AddSceneFinishStar(GameSceneID.Dress);
        Text number = Object.FindObjectOfType<GameFinishStarView>().startNum;
        Assert.Equal(1, records.currentStar);
        Assert.Equal("0/1", number.text);
        // Nothing completes within 100 frames; after 40 more the text reads 1/1 and completion
        // fires once.
        Host.Frames(100);
        Assert.Equal(0, completes);
        Host.Frames(40);
        Assert.Equal("1/1", number.text);
        Assert.Equal(1, completes);
        Assert.Null(Object.FindObjectOfType<GameFinishStarView>());
        Assert.False(binder.GetInstance<IModalityManager>().IsModalPresent);
        Assert.InRange(sound.playedSounds.Count(id => id == "1.05"), 1, 3); // once a bounce, not every frame near the ground

        // At the maximum of one star, a second finish adds nothing, and the view opens already
        // showing 1/1.
        binder.GetInstance<GameData>().AddSceneFinishStar(GameSceneID.Dress);
        Assert.Equal(1, records.currentStar);
        Assert.Equal("1/1", Object.FindObjectOfType<GameFinishStarView>().startNum.text);
    }

    [Fact]
    public void SoundButtonTogglesTheAudioSwitchAndItsIcon()
    {
        IInjectionBinder binder = Host.Boot();
        // The switch is turned off before the view activates, so it starts off and shows
        // switchSprite.
        ZenmeNia.TallenorAudio.IsOn = false;
        GameObject button = new GameObject("MusicButton");
        button.SetActive(false);
        Image icon = button.AddComponent<Image>();
        Sprite onSprite = icon.sprite = new Sprite();
        GameMusicSettingButtonView view = button.AddComponent<GameMusicSettingButtonView>();
        view.switchSprite = new Sprite();
        button.SetActive(true);
        Assert.False(view.isOn);
        Assert.Same(view.switchSprite, icon.sprite);

        Click(button);
        Assert.True(ZenmeNia.TallenorAudio.IsOn);
        // Turning on restores the icon's original sprite and plays one sound.
        Assert.Same(onSprite, icon.sprite);
        Assert.Equal(new[] { "1.01" }, binder.GetInstance<SoundManager>().playedSounds);
        Click(button);
        Assert.False(ZenmeNia.TallenorAudio.IsOn);
        Assert.Same(view.switchSprite, icon.sprite);
        // The static switch is set back on so later tests start with audio on.
        ZenmeNia.TallenorAudio.IsOn = true;
    }

    [Fact]
    public void MiniStoreOpensAnswersUnpaidAndReleasesTheModality()
    {
        IInjectionBinder binder = Host.Boot();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        GameData gameData = binder.GetInstance<GameData>();
        IModalityManager modality = binder.GetInstance<IModalityManager>();
        gameData.CurSceneID = GameSceneID.MakeUp;
        // Asking with true while in MakeUp opens no modal.
        binder.GetInstance<GameShowMiniStoreSignal>().Dispatch(true);
        Assert.False(modality.IsModalPresent);

        binder.GetInstance<GameShowMiniStoreSignal>().Dispatch(false);
        StoreView store = Object.FindObjectOfType<StoreView>();
        Assert.Contains("burst", binder.GetInstance<SoundManager>().playedSounds);
        var storeIds = System.Enum.GetValues(typeof(GameProductId)).Cast<GameProductId>().Select(gameData.GetProductBundleIdentifier).ToList();
        // Every product id maps to a distinct store identifier.
        Assert.Equal(storeIds.Count, storeIds.Distinct().Count());
        string allItems = gameData.GetProductBundleIdentifier(GameProductId.AllItems);
        // Buying everything here fails, and no purchase or inventory item is recorded.
        Assert.False(store.Purchase(allItems));
        Assert.False(mainCtrl.IsPurchased(GameProductId.AllItems));
        Assert.False(binder.GetInstance<InventoryStateModel>().HasItem(allItems));
        // Closing the store's modal view releases the modality after one frame.
        store.GetComponent<AppModalView>().Close();
        Host.Frames(1);
        Assert.False(modality.IsModalPresent);

        // Opening the prefab directly also creates a store.
        mainCtrl.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
        Assert.NotNull(Object.FindObjectOfType<StoreView>());
    }

    [Fact]
    public void HelpersScoreNameAndShowByTheirRules()
    {
        Host.Boot();
        (int, int) Star(GameSceneID pScene, int pTimes, int pIndex) { var s = new SceneStarScore(new TallenorAssetData { targetIndex = pIndex }, pScene, pTimes); return (s.Coins, s.Scores); }
        Assert.Equal((3, 35), Star(GameSceneID.MakeUp, 0, 1));
        // In MakeUp, with 2 times, indices 4 and 0 give 25 points while index 2 gives 35; with 0
        // times, index 1 gives 35.
        Assert.Equal((3, 25), Star(GameSceneID.MakeUp, 2, 4));
        Assert.Equal((3, 25), Star(GameSceneID.MakeUp, 2, 0));
        Assert.Equal((3, 35), Star(GameSceneID.MakeUp, 2, 2));
        Assert.Equal((5, 13), Star(GameSceneID.Spa, 0, 0));
        Assert.Equal((5, 13), Star(GameSceneID.Clinic, 3, 0));
        // Dress gives neither coins nor points.
        Assert.Equal((0, 0), Star(GameSceneID.Dress, 0, 0));

        var empty = new GeniricPropertyDataExtension("{}");
        // Empty JSON gives version 1 and zero or empty values for everything else.
        Assert.Equal((1, 0, "", "", ""), (empty.version, empty.lockDefault, empty.person, empty.scene, empty.tag));
        var full = new GeniricPropertyDataExtension("{\"person\":\"girl\",\"version\":3,\"lockDefault\":1,\"scene\":\"Dress\"}");
        Assert.Equal((3, 1, "girl", "Dress", ""), (full.version, full.lockDefault, full.person, full.scene, full.tag));
        // Clone carries over every parsed value.
        var copy = (GeniricPropertyDataExtension)full.Clone();
        Assert.Equal((3, 1, "girl", "Dress", ""), (copy.version, copy.lockDefault, copy.person, copy.scene, copy.tag));

        Assert.Equal(new[] { "Dressup", "DressupBoy", "Spa", "null" }, new[] { GameSceneID.Dress, GameSceneID.DressBoy, GameSceneID.Spa, GameSceneID.None }.Select(id => id.GetSceneName()));
        Assert.Equal(new[] { "Dress", "Home", "null" }, new[] { GameSceneID.Dress, GameSceneID.Shaping, GameSceneID.None }.Select(id => id.GetFlurrySceneName()));
        Assert.Equal(GameSceneID.DressBoy, GameSceneIDExtensions.GetSceneID("DressupBoy"));
        // Dress is not a scene name (that scene's name is Dressup), so the lookup gives None.
        Assert.Equal(GameSceneID.None, GameSceneIDExtensions.GetSceneID("Dress"));

        SceneNextButton next = new GameObject("NextButton").AddComponent<SceneNextButton>();
        next.Hide();
        Assert.False(next.gameObject.activeSelf);
        // Show activates the button at scale 0 and adds one child.
        next.Show();
        Assert.True(next.gameObject.activeSelf);
        Assert.Equal(0f, next.transform.localScale.x);
        Assert.Equal(1, next.transform.childCount);
        Host.Frames(75);
        // After 75 frames the button has grown past scale 1.
        Assert.True(next.transform.localScale.x > 1f);
        ExecuteEvents.Execute(next.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Vector3 pressed = next.transform.localScale;
        // While the pointer is down the scale stays where the press left it.
        Host.Frames(10);
        Assert.Equal(pressed, next.transform.localScale);
    }

    [Fact]
    public void GiftSignalThenFingerReleaseSavesTheImageAndOpensTheStarPopupOnce()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        // The flag is cleared first, so the assert below shows the gift flow sets it.
        gameData.ShowGetStarMobile = false;
        PlaceHud().AddComponent<GameShowGift>();
        // The finger is held down, so the gift waits.
        Engine.SetPointer(Vector3.zero, true);
        TallenorSignals.GameGenerGiftSignal.Dispatch();
        Host.Frames(5);
        Assert.Null(Object.FindObjectOfType<GameFinishStarView>());

        // Releasing the finger opens the star popup, sets the flag and saves the preview image.
        Engine.SetPointer(Vector3.zero, false);
        Host.Frames(1);
        Assert.NotNull(Object.FindObjectOfType<GameFinishStarView>());
        Assert.True(gameData.ShowGetStarMobile);
        Assert.True(System.IO.File.Exists(binder.GetInstance<GamePluginManager>().GetTexturePersistentDataPath(gameData.curRecordVideoData.preViewTexturePath)));
        Host.Frames(150);
        // A second gift opens no popup.
        TallenorSignals.GameGenerGiftSignal.Dispatch();
        Host.Frames(5);
        Assert.Null(Object.FindObjectOfType<GameFinishStarView>());
    }
}

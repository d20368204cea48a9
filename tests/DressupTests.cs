/*
 * Integration tests for the dress-up and shaping scenes. Each test boots an injection binder and
 * loads a scene through LoadScene, which builds the scene's objects in a callback. It then drives
 * clicks, pointer drags, wheel scrolls, signals and frame steps, and checks the character, the
 * item grids, the animator and the saved records. LoadDressup and LoadShaping fill each scene
 * manager's fields while its object is inactive. The small helpers find grids and items by name
 * and read back lock, select and animator state. Boot must run before a scene loads, and frames
 * must be advanced before checking anything that runs over time.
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

public class DressupTests
{
    // The host's part: when the game loads the scene, its objects are built (the camera, the HUD, the grids in their scroll views,
    // then the rest); the test then waits for the change to finish.
    static void LoadScene(IInjectionBinder binder, GameSceneID pScene, string[] pGrids, System.Action pBuild)
    {
        // The builder is registered under the scene's name before the load signal is dispatched,
        // so it runs only when the engine actually loads that scene.
        Engine.RegisterScene(pScene.GetSceneName(), () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            CommonUITests.PlaceHud();
            foreach (string tGrid in pGrids)
            {
                // Each grid sits under its own ScrollRect and keeps the exact name given, because
                // Grid() later finds it by that name.
                GameObject tScroll = new GameObject("Scroll " + tGrid);
                tScroll.AddComponent<ScrollRect>();
                GameObject tGridObj = new GameObject(tGrid);
                tGridObj.AddComponent<RectTransform>();
                tGridObj.AddComponent<GridLayoutGroup>();
                // Parenting the grid under the scroll object puts it in the scroll view that the
                // scene code uses for the grid.
                tGridObj.transform.SetParent(tScroll.transform);
            }
            // The caller's objects are built last, so the scene manager can already find the
            // camera, the HUD and the grids when it starts.
            pBuild();
        });
        // Dispatching the signal triggers the builder above. FinishSceneChange and five frames
        // then let the scene's startup code run before the test checks anything.
        binder.GetInstance<GameLoadLevelSignal>().Dispatch(pScene);
        Host.FinishSceneChange(binder);
        Host.Frames(5);
    }

    // The Dressup scene as its file holds it: the manager's fields and the background.
    internal static GameDressupSceneManager LoadDressup(IInjectionBinder binder)
    {
        // This is set only inside the builder, so it stays null if the Dress scene is never built.
        GameDressupSceneManager manager = null;
        LoadScene(binder, GameSceneID.Dress, new[] { "Gride - BigCategory", "Gride_CategoryItems" }, () =>
        {
            GameObject root = new GameObject("SceneManager");
            // The root is inactive while components are added, so Unity delays their Awake until
            // SetActive(true) below, after every field is filled in.
            root.SetActive(false);
            manager = root.AddComponent<GameDressupSceneManager>();
            manager.targetAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Character");
            manager.mirrorModel = new GameObject("Mirror");
            manager.mirrorParent = new GameObject("MirrorParent");
            manager.Hint = new GameObject("Hint");
            // BackMapButton is not public, so it is set through reflection. The first test finds
            // it by name and expects its scale to be zero.
            typeof(GameDressupSceneManager).GetField("BackMapButton", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new GameObject("BackMapButton"));
            manager.nextButton = new GameObject("NextButton");
            manager.bubble = new GameObject("Bubble");
            manager.bubbleImage = manager.bubble.AddComponent<Image>();
            // The background exists only as a named object. The leaving test checks that it is
            // destroyed.
            new GameObject("Canvas_SceneBg_Texture");
            root.SetActive(true);
        });
        return manager;
    }

    /// <summary>
    /// Guide index 2 is the default for the tests. The entering test passes 0 and expects the scene
    /// to move it to 1.
    /// </summary>
    static IInjectionBinder Boot(int pGuideIndex = 2)
    {
        IInjectionBinder binder = Host.Boot();
        binder.GetInstance<GameRecordStateModel>().curGuideIndex = pGuideIndex;
        return binder;
    }

    static Transform Grid(string pName)
    {
        // GameObject.Find sees only active objects, so a missing or hidden grid fails here with a
        // null reference.
        return GameObject.Find(pName).transform;
    }

    static void Click(GameObject pTarget)
    {
        // Pointer-down is sent before click, each with a fresh event on the current EventSystem,
        // so handlers that react to either one fire.
        ExecuteEvents.Execute(pTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(pTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void EnteringDressupPlacesTheCharacterAndBuildsTheCategoryColumn()
    {
        // Guide index 0 puts the scene in its first-time flow, which logs the tutorial event and
        // hides the back-to-map button.
        IInjectionBinder binder = Boot(0);
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        GameDressupSceneManager manager = LoadDressup(binder);

        Transform character = dressController.mCharacterTrans;
        // The character is scaled ten times and placed at a fixed spot for this scene; leaving the
        // scene sets the scale back to one.
        Assert.Equal(Vector3.one * 10, character.localScale);
        Assert.Equal(new Vector3(2.4f, 0f, 0.89f), character.localPosition);
        Assert.Same(manager.targetAnimatorController, character.GetComponent<Animator>().runtimeAnimatorController);
        Assert.Equal(1, records.curGuideIndex);
        Assert.Contains(binder.GetInstance<GamePluginManager>().loggedEvents, e => e.Key == "FirstTimeFlow_3_DU_Enter");
        Assert.NotNull(Object.FindObjectOfType<GameFinishStarView>());
        // The expected column is the config rows whose target scene is Dress, in config order.
        // Leotards comes first, so the item grid shows the tops.
        List<string> dress = binder.GetInstance<GameData>().SceneUIBigCategoryGroup.Where(data => data.targetSceneId == GameSceneID.Dress).Select(data => data.categoryName).ToList();
        Assert.Equal(dress, Grid("Gride - BigCategory").Cast<Transform>().Select(child => child.name));
        Assert.Equal("Dressup_Leotards", dress[0]);
        Assert.Equal(new[] { "top_001_1", "top_002_1", "top_003_1", "top_004_1", "top_005_1" }, Grid("Gride_CategoryItems").Cast<Transform>().Select(child => child.name));
        Assert.Equal(Vector3.zero, GameObject.Find("BackMapButton").transform.localScale);
        // The mentor dialog text is checked only after 30 frames, which gives it time to appear.
        Host.Frames(30);
        Assert.Equal(GameLocalization.Get("txt_tutorial_3_1_mentor"), binder.GetInstance<TallenorDialogManager>().mentorDialogLeft.GetComponentInChildren<Text>().text);
    }

    static GameObject Item(string pId)
    {
        // Transform.Find returns null for an unknown id, so a missing item fails on .gameObject.
        return Grid("Gride_CategoryItems").Find(pId).gameObject;
    }

    // the Animator's "Blend" parameter (the stand-in keeps what was set)
    static float Blend(Animator pAnimator)
    {
        // The value is read from the Animator's private parameter dictionary through reflection.
        // The indexer throws if "Blend" was never set.
        return (float)((Dictionary<string, object>)typeof(Animator).GetField("m_Params", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pAnimator))["Blend"];
    }

    static bool Shown(string pId, string pPart)
    {
        // This reads activeSelf, so a part counts as shown even while its item or grid is
        // inactive.
        return Item(pId).transform.Find(pPart).gameObject.activeSelf;
    }

    [Fact]
    public void SelectingACategoryFillsTheGridWithItsDressAssetsInIndexOrder()
    {
        IInjectionBinder binder = Boot();
        LoadDressup(binder);
        // A reference to a top from the first category is kept, to follow what happens to the old
        // items.
        Transform oldItem = Item("top_001_1").transform;

        Click(Grid("Gride - BigCategory").Find("Dressup_Shoes").gameObject);
        Host.Frames(1);
        // The old items are moved under an "OldItems_5" parent before the grid is refilled with
        // the four shoes.
        Assert.Equal(new[] { "shoes_001_1", "shoes_002_1", "shoes_003_1", "shoes_004_2" }, Grid("Gride_CategoryItems").Cast<Transform>().Select(child => child.name));
        Assert.Equal("OldItems_5", oldItem.parent.name);
        Assert.Equal("Dressup_Shoes", binder.GetInstance<GamePlayerDressController>().currentCategory);
        GridLayoutGroup grid = Grid("Gride_CategoryItems").GetComponent<GridLayoutGroup>();
        Assert.Equal(new Vector2(120, 120), grid.cellSize);
        Assert.Equal(700f, grid.GetComponent<RectTransform>().GetHeight());
        // After 30 frames, Unity's overloaded == reports the moved item as destroyed, and the
        // camera is back at its default spot.
        Host.Frames(30);
        Assert.True(oldItem == null);
        Assert.Equal(new Vector3(-2f, 9.2f, 28.01f), Camera.main.transform.localPosition);
    }

    [Fact]
    public void ItemsLockByIndexAndOpenOnceGotByVideoOrBought()
    {
        IInjectionBinder binder = Boot();
        GamePluginManager plugins = binder.GetInstance<GamePluginManager>();
        LoadDressup(binder);
        // index 0 and 1 free, 2 video, 3 store, 6 rank (rank 10 while the player's last rank is 100)
        Assert.Equal(new[] { false, false, true, true, false }, new[] { "top_001_1", "top_002_1", "top_003_1", "top_004_1", "top_005_1" }.Select(id => Shown(id, "Lock")));
        Assert.True(Shown("top_005_1", "RankLock"));
        Assert.False(Shown("top_003_1", "GetFree"));

        // With a video ready, the refresh signal turns the video item's Lock into GetFree.
        plugins.RvIsReady = true;
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        Assert.True(Shown("top_003_1", "GetFree"));
        Assert.False(Shown("top_003_1", "Lock"));
        // Once the id is recorded as got by video, both GetFree and Lock are hidden, while the
        // store item stays locked.
        binder.GetInstance<GameData>().AddRvGetButtonDatas("top_003_1");
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        Assert.False(Shown("top_003_1", "GetFree"));
        Assert.False(Shown("top_003_1", "Lock"));
        Assert.True(Shown("top_004_1", "Lock"));

        // Buying AllItems unlocks the store item and also clears the rank lock.
        binder.GetInstance<GameMainController>().purchasedProducts.Add(GameProductId.AllItems);
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        Assert.False(Shown("top_004_1", "Lock"));
        Assert.False(Shown("top_005_1", "RankLock"));
    }

    [Fact]
    public void TappingAnItemWearsItThenRemovesItAndLockedItemsStayLocked()
    {
        IInjectionBinder binder = Boot();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        LoadDressup(binder);
        GameCharacterController girl = dressController.mCharacterController;
        Animator animator = girl.GetComponent<Animator>();
        var stars = new List<(int, int)>();
        // Each star event is recorded as (count, score), to check how many times wearing an item
        // pays out.
        TallenorSignals.GenerateStarSingal.AddListener((count, score) => stars.Add((count, score)));

        Click(Item("top_002_1"));
        Host.Frames(1);
        Assert.Equal("top_002_1", girl.GetDressupStatusRef(AssetCategoryType.Dressup_Leotards).targetAssetId);
        Assert.True(Shown("top_002_1", "Select"));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"));
        Assert.Equal(0f, Blend(animator));
        // The first wear of a free top gives one (3, 35) event and marks the category as changed.
        Assert.Equal(new[] { (3, 35) }, stars);
        Assert.Equal(new[] { "Dressup_Leotards" }, dressController.changedCategory);
        // A second tap on the worn item takes it off, deselects it and leaves it out of the saved
        // record list.
        Click(Item("top_002_1"));
        Assert.Null(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Leotards));
        Assert.False(Shown("top_002_1", "Select"));
        Assert.DoesNotContain("top_002_1", binder.GetInstance<GameRecordStateModel>().CharacterRecordList);

        // a store item opens the mini store, unpaid; a video item whose video is not there stays locked
        Click(Item("top_004_1"));
        Assert.NotNull(Object.FindObjectOfType<StoreView>());
        binder.GetInstance<IModalityManager>().CloseAllModals();
        binder.GetInstance<GamePluginManager>().RvIsReady = true;
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        // With a video ready, the video item opens a popup. After Yes it still shows GetFree,
        // nothing is worn and no new star is added.
        Click(Item("top_003_1"));
        Host.Frames(1);
        Click(Object.FindObjectOfType<TallenorUIPopupView>().transform.Find("Yes").gameObject);
        Host.Frames(2);
        Assert.True(Shown("top_003_1", "GetFree"));
        Click(Item("top_003_1"));
        Host.Frames(1);
        Assert.Null(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Leotards));
        Assert.Equal(1, stars.Count);

        // the lower body's animation for shoes, once back in Idle
        Object.FindObjectOfType<TallenorUIPopupView>().DisappearPopupView();
        // The popup is closed and 110 frames pass so the character is back in Idle before the
        // category changes.
        Host.Frames(110);
        Click(Grid("Gride - BigCategory").Find("Dressup_Shoes").gameObject);
        Host.Frames(1);
        Click(Item("shoes_002_1"));
        Host.Frames(1);
        Assert.Equal("shoes_002_1", girl.GetDressupStatusRef(AssetCategoryType.Dressup_Shoes).targetAssetId);
        // Shoes set Blend to 1, while the leotard earlier left it at 0, so Blend chooses the body
        // part the Blend Tree animates.
        Assert.Equal(1f, Blend(animator));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"));
    }

    static void Pointer(Vector3 pPosition, bool pDown = true)
    {
        // The pointer's position and pressed state are set, then one frame passes so the input
        // code sees each step on its own. pDown false releases the pointer.
        Engine.SetPointer(pPosition, pDown);
        Host.Frames(1);
    }

    [Fact]
    public void DragRotatesOrMovesTheCharacterAndPinchZoomsTheCamera()
    {
        IInjectionBinder binder = Boot();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        LoadDressup(binder);
        Host.Frames(20);
        Transform character = dressController.mCharacterTrans;
        Transform camera = Camera.main.transform;
        // The screen point is taken 8 units above the character's position, so presses land on the
        // character and not on the floor.
        Vector3 onCharacter = Camera.main.WorldToScreenPoint(character.position + Vector3.up * 8f);
        float facing = character.eulerAngles.y;
        Assert.NotNull(GameObject.Find("Hint(Clone)"));

        // mostly sideways from the character: it turns by half the move
        foreach (float x in new[] { 0f, 10f, 30f })
            Pointer(onCharacter + new Vector3(x, 0f, 0f));
        Pointer(onCharacter, false);
        // The expected angle is wrapped into 0..360 like eulerAngles. For example, a facing of 5
        // gives (5 - 10 + 360) % 360 = 355.
        Assert.Equal((facing - 10f + 360f) % 360f, character.eulerAngles.y, 2);
        // The drag hint made when the scene loaded is removed by the first drag.
        Assert.Null(GameObject.Find("Hint(Clone)"));

        // the wheel zooms in along the line between far and near
        Engine.Scroll(100f);
        Host.Frames(2);
        // The wheel moves the camera from z 28.01 into the 26..27 band and x toward -1.5, while y
        // stays at 9.2.
        Assert.InRange(camera.localPosition.z, 26f, 27f);
        Assert.InRange(camera.localPosition.x, -2f, -1.5f);
        Assert.Equal(9.2f, camera.localPosition.y);

        // up from the character: the scene root rises, held by a limit that grows with the zoom
        foreach (float y in new[] { 0f, 10f, 400f })
            Pointer(onCharacter + new Vector3(0f, y, 0f));
        Pointer(onCharacter, false);
        float rise = dressController.mCharacterRootTrans.position.y;
        // The rise limit scales with how far the camera has zoomed in. For example, z = 26.5 gives
        // (28.01 - 26.5) / 14.36 * 3.7 ≈ 0.389, plus a 0.001 tolerance.
        Assert.InRange(rise, 0.1f, (28.01f - camera.localPosition.z) / 14.36f * 3.7f + 0.001f);
        // A vertical drag leaves the facing where the sideways drag put it.
        Assert.Equal(character.eulerAngles.y, (facing - 10f + 360f) % 360f, 2);

        // zooming out goes back to far and the root back to 0
        Engine.Scroll(-300f);
        Host.Frames(2);
        // A large outward scroll brings the camera back exactly to its starting spot and puts the
        // root back at zero.
        Assert.Equal(new Vector3(-2f, 9.2f, 28.01f), camera.localPosition);
        Assert.Equal(Vector3.zero, dressController.mCharacterRootTrans.localPosition);
    }

    [Fact]
    public void IdleWavesTheGiftCompletesAndLeavingSavesWhatIsWorn()
    {
        IInjectionBinder binder = Boot();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GameDressupSceneManager manager = LoadDressup(binder);
        Animator animator = dressController.mCharacterTrans.GetComponent<Animator>();
        bool waved = false;
        // Up to 60 steps of 0.1 seconds, six seconds in all, pass while waiting for the idle Wave.
        // The loop stops at the first step that reaches it.
        for (int i = 0; i < 60 && !waved; i++)
        {
            Host.Frames(1, 0.1f);
            waved = animator.GetCurrentAnimatorStateInfo(0).IsName("Wave");
        }
        Assert.True(waved);
        // The play-animation signal switches to the Blend Tree state at once, without a frame
        // step.
        binder.GetInstance<GameData>().playAnimSignal.Dispatch("Blend Tree");
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"));

        TallenorSignals.GameGenerGiftSignal.Dispatch();
        Host.Frames(60);
        // After the gift completes, the Dress record is 1 and the next button is shown at near
        // full scale.
        Assert.Equal(1, records.GetInt("Dress"));
        Assert.True(manager.nextButton.activeSelf);
        Assert.True(manager.nextButton.transform.localScale.x > 0.9f);

        // Passing false puts the socks on without saving them. Only leaving through NextScene adds
        // them to the record list.
        dressController.mCharacterController.RequestNewClothByDesign("socks_002_1", false);
        Assert.DoesNotContain("socks_002_1", records.CharacterRecordList);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.NextScene);
        Host.FinishSceneChange(binder);
        Assert.Contains("socks_002_1", records.CharacterRecordList);
        Assert.Equal(1, records.currentStar);
        // Leaving resets the character's scale and animator and destroys the background and the
        // mirror. The mirror is checked with Unity's == for destroyed objects.
        Assert.Equal(Vector3.one, dressController.mCharacterTrans.localScale);
        Assert.Null(animator.runtimeAnimatorController);
        Assert.Null(GameObject.Find("Canvas_SceneBg_Texture"));
        Assert.True(manager.mirrorModel == null);
        Assert.Null(binder.GetInstance<GameData>().lastSceneUICategoryData);
    }

    [Fact]
    public void TutorialHandWaitsThenTurnsTheCharacterAndSweepsThreeTimes()
    {
        // No scene is loaded here: the character is made directly and the camera placed by hand,
        // so only the hand view's timing is tested.
        IInjectionBinder binder = Host.Boot();
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().CreateMainCharacter(true);
        Camera.main.transform.position = new Vector3(5f, 1f, 0f);
        GameObject hand = Object.Instantiate(Resources.Load<GameObject>("UIPrefabs/AniGesture"));
        FeedTipHandView view = hand.GetComponent<FeedTipHandView>();
        Host.Frames(1);

        view.ShowAniGesture(new Vector3(100f, 0f, 0f), new Vector3(300f, 0f, 0f), true);
        // After 4.9 seconds the hand is still hidden and the character has not turned. By 5.1
        // seconds the hand shows and the character faces the camera.
        Host.Frames(49, 0.1f);
        Assert.False(view.yours.enabled);
        Assert.False(girl.IsFacingCamera);
        Host.Frames(2, 0.1f);
        Assert.True(view.yours.enabled);
        Assert.True(girl.IsFacingCamera);
        // About 0.8 seconds later the hand shows its second sprite and lies between the start x of
        // 100 and the end x of 300.
        Host.Frames(8, 0.1f);
        Assert.Same(view.showSprite[1], view.yours.sprite);
        Assert.InRange(hand.transform.position.x, 150f, 299f);
        // After the sweeps the hand is hidden again and back at the start, and the character's yaw
        // is 90 degrees.
        Host.Frames(36, 0.1f);
        Assert.False(view.yours.enabled);
        Assert.Equal(100f, hand.transform.position.x);
        Assert.Equal(90f, girl.mCharacterTrans.eulerAngles.y, 2);
    }

    // The Shaping (Home) scene as its file holds it: the manager with the name label, the two big-category buttons and the
    // panel parent, two face tabs.
    internal static GameShapingSceneManager LoadShaping(IInjectionBinder binder)
    {
        GameShapingSceneManager manager = null;
        // Shaping has only the item grid, with no big-category grid.
        LoadScene(binder, GameSceneID.Shaping, new[] { "Gride_CategoryItems" }, () =>
        {
            GameObject root = new GameObject("SceneManager");
            // The tabs and the manager are built while inactive, so their fields and the private
            // selfName are set before their Awake runs.
            root.SetActive(false);
            manager = root.AddComponent<GameShapingSceneManager>();
            manager.targetAnimController = Resources.Load<RuntimeAnimatorController>("Animators/Character");
            manager.characterNameText = new GameObject("Name").AddComponent<Text>();
            // Two big-category buttons are made from one prefab. The tab test uses index 1 as the
            // hair category.
            manager.categoryUIs = new[] { 0, 1 }.Select(i => Object.Instantiate(Resources.Load<GameObject>("UIPrefabs/BigCategoryButton"))).ToArray();
            manager.targetUICreateParentTrans = new GameObject("Panels").transform;
            // The panel parent gets Back and Front children, which are created here by name only.
            new GameObject("Back").transform.SetParent(manager.targetUICreateParentTrans);
            new GameObject("Front").transform.SetParent(manager.targetUICreateParentTrans);
            manager.nextButton = new GameObject("NextButton");
            manager.bubble = new GameObject("Bubble");
            manager.effectParticlePrefab = Resources.Load<GameObject>("particle_getfree");
            foreach (string tTab in new[] { "Home_Face_Shape", "Home_Eyes" })
            {
                GameObject tTabObj = new GameObject(tTab);
                tTabObj.SetActive(false);
                // Each tab gets its own sprite, separate from selectSprite, so the tests can tell
                // selected tabs from unselected ones by comparing them.
                tTabObj.AddComponent<Image>().sprite = new Sprite();
                new GameObject("Content").AddComponent<Image>().transform.SetParent(tTabObj.transform);
                GameShapingUICategoryView tView = tTabObj.AddComponent<GameShapingUICategoryView>();
                typeof(GameShapingUICategoryView).GetField("selfName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tView, tTab);
                tView.selectSprite = new Sprite();
                tTabObj.SetActive(true);
            }
            root.SetActive(true);
        });
        return manager;
    }

    // the Home_Hair category lists every hair asset, in the config's order
    static IEnumerable<string> HairIds(IInjectionBinder binder)
    {
        // The ids come from the HairSalon_Hair holder in list order. The tests compare them to the
        // grid's child names one by one.
        return binder.GetInstance<TallenorAssetsManager>().GetTargetCategoryHolder(AssetCategoryType.HairSalon_Hair).assetsHolderList.Select(holder => holder.id);
    }

    [Fact]
    public void ShapingDesignsTheFaceChangesHairAndNameAndSavesThemOnLeaving()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        GameCharacterController girl = dressController.CreateMainCharacter(true);
        // The tiara and glasses are worn before entering. Shaping hides them, and after leaving
        // they show again.
        girl.RequestNewClothByDesign("tiara_002", true);
        girl.RequestNewClothByDesign("glasses_002", true);
        gameData.curCharacterName = "Tallenor";
        GameShapingSceneManager manager = LoadShaping(binder);

        Assert.Equal(GameSceneID.Shaping, gameData.CurSceneID);
        Assert.Equal(30f, Camera.main.fieldOfView);
        Assert.Equal("Tallenor", manager.characterNameText.text);
        Assert.Equal(HairIds(binder), Grid("Gride_CategoryItems").Cast<Transform>().Select(child => child.name));
        Assert.False(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses).targetSMRs[0].enabled);
        Assert.False(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco).targetSMRs[0].gameObject.activeSelf);

        // face steps: chosen ones are kept, one entry a step; a skin preview is not
        GameMorphController morph = girl.GetComponent<GameMorphController>();
        // Choosing Eyes twice keeps only the latest value, 4. The skin preview enters morphValues
        // but not the saved face list.
        gameData.curDesignFaceItemSelectSignal.Dispatch(DesignFaceStep.Eyes, "eyes_002", 2);
        gameData.curDesignFaceItemSelectSignal.Dispatch(DesignFaceStep.Nose, "nose_001", 1);
        gameData.curDesignFaceItemSelectSignal.Dispatch(DesignFaceStep.Eyes, "eyes_004", 4);
        gameData.ChangeSkinOtherSignal.Dispatch(DesignFaceStep.Skin, "skin_003", 3);
        Assert.Equal(new Dictionary<DesignFaceStep, int> { { DesignFaceStep.Eyes, 4 }, { DesignFaceStep.Nose, 1 }, { DesignFaceStep.Skin, 3 } }, morph.morphValues);
        // The saved list holds one "step,value" entry per step, with the re-chosen Eyes now after
        // Nose.
        Assert.Equal(new[] { "Nose,1", "Eyes,4" }, gameData.GetDesingFaceDataList());

        Click(Item("hair_001_1"));
        Assert.Equal("hair_001_1", girl.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair).targetAssetId);
        // 60 frames after the hair choice, the next button has scaled in.
        Host.Frames(60);
        Assert.True(manager.nextButton.transform.localScale.x > 0.9f);

        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("HomeEditNameButton");
        TallenorUIPopupView popup = Object.FindObjectOfType<TallenorUIPopupView>();
        Assert.Equal("HomeEditNameUIPrefab(Clone)", popup.name);
        Assert.True(records.GetBool("HomeEditNameTip"));
        // The new name is held until the popup's OK button commits it to the game data and the
        // label.
        gameData.characterNameChangeSingal.Dispatch("Anna");
        Click(popup.transform.Find("HomeEditNameOk").gameObject);
        Assert.Equal("Anna", gameData.curCharacterName);
        Assert.Equal("Anna", manager.characterNameText.text);
        Assert.True(records.GetBool("FirstFlowEnteredHome"));

        // The next button switches to the Map scene. Finishing the change saves the record state,
        // including the name, to PlayerPrefs.
        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("NextButton");
        Assert.Equal(GameSceneID.Map, gameData.CurSceneID);
        Host.FinishSceneChange(binder);
        Assert.True(records.GetBool("FansBar"));
        Assert.Contains("\"characterName\":\"Anna\"", PlayerPrefs.GetString("GameRecordState"));
        Assert.True(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses).targetSMRs[0].enabled);
        Assert.True(girl.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco).targetSMRs[0].gameObject.activeSelf);

        // a character made later shows the saved face when a scene asks for it
        dressController.RemoveCharacterController(GamePlayerDressController.MainCharacterName);
        // One frame passes so the removed character is destroyed before a new one with the same
        // name is made.
        Host.Frames(1);
        Transform newGirl = dressController.CreateMainCharacter(true).mCharacterTrans;
        // The saved face is applied on request: Eyes and Nose come back, the skin preview does
        // not.
        gameData.setTargetMorphValueSignal.Dispatch(newGirl);
        Assert.Equal(new Dictionary<DesignFaceStep, int> { { DesignFaceStep.Eyes, 4 }, { DesignFaceStep.Nose, 1 } }, newGirl.GetComponent<GameMorphController>().morphValues);
    }

    [Fact]
    public void ShapingTabSelectsItselfAndClearsTheItemsUntilABigCategoryIsSelected()
    {
        IInjectionBinder binder = Host.Boot();
        GameShapingSceneManager manager = LoadShaping(binder);
        GameShapingUICategoryView[] tabs = Object.FindObjectsOfType<GameShapingUICategoryView>();
        GameShapingUICategoryView eyes = tabs.Single(tab => tab.name == "Home_Eyes");
        var shown = new List<string>();
        binder.GetInstance<GameData>().curShapingCategorySelectSignal.AddListener(shown.Add);

        Click(eyes.gameObject);
        // The second click on the already-selected tab does not signal again, so the listener sees
        // the category once.
        Click(eyes.gameObject);
        Host.Frames(1);
        Assert.Equal(new[] { "Home_Eyes" }, shown);
        Assert.Contains("1.18", binder.GetInstance<SoundManager>().playedSounds);
        Assert.True(binder.GetInstance<GameRecordStateModel>().GetBool("HomeDesignFaceTip"));
        Assert.Equal(new[] { true, false }, new[] { eyes, tabs.Single(tab => tab != eyes) }.Select(tab => tab.GetComponent<Image>().sprite == tab.selectSprite));
        // The selected tab moves its Content child to x 5. Selecting a big category deselects it
        // and moves the child back to 13.
        Assert.Equal(5f, eyes.transform.GetChild(0).localPosition.x);
        // Picking a face tab empties the item grid until a big category is selected.
        Assert.Empty(Grid("Gride_CategoryItems").Cast<Transform>());
        GameMakeupCategoryView hair = manager.categoryUIs[1].GetComponent<GameMakeupCategoryView>();
        Assert.NotSame(hair.selectSprite, hair.GetComponent<Image>().sprite);

        Click(hair.gameObject);
        Host.Frames(1);
        Assert.All(tabs, tab => Assert.NotSame(tab.selectSprite, tab.GetComponent<Image>().sprite));
        Assert.Equal(13f, eyes.transform.GetChild(0).localPosition.x);
        Assert.Equal(HairIds(binder), Grid("Gride_CategoryItems").Cast<Transform>().Select(child => child.name));
    }
}

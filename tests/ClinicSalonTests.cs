/*
 * Tests the clinic and hair-salon scenes. Each test registers a scene builder with the engine,
 * dispatches the load-level signal and finishes the scene change, then drives the scene through
 * signals, clicks, drags and stepped frames. Enter builds the manager on an inactive root and
 * fills the fields its jobs read before activating it. Leave returns to the map the same way.
 * WornHair and RecordedHair read the character's hair status and the hair ids in the saved record,
 * which the salon tests compare around entering and leaving.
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

public class ClinicSalonTests
{
    static GameObject Child(Component pParent, string pName, bool pActive = true)
    {
        // Creates a named object under pParent; passing pActive false leaves it inactive, as the
        // scene would hold it before use.
        GameObject tChild = new GameObject(pName);
        tChild.transform.SetParent(pParent.transform);
        tChild.SetActive(pActive);
        return tChild;
    }

    static void Set(object pTarget, string pField, object pValue)
    {
        // Writes a private instance field by reflection. A misspelt name makes GetField return
        // null, and the SetValue call then throws NullReferenceException.
        pTarget.GetType().GetField(pField, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pTarget, pValue);
    }

    static void Click(GameObject pTarget)
    {
        // ExecuteEvents.Execute runs the click handlers on pTarget itself only; the event does not
        // bubble to parents.
        ExecuteEvents.Execute(pTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    // The host's part: the scene file of the clinic or the salon (its manager with the fields its jobs read), loaded and entered.
    static T Enter<T>(IInjectionBinder pBinder, GameSceneID pScene) where T : GameSceneManagerBase
    {
        // The lambda is stored under the scene's name and builds the scene's objects; the
        // load-level dispatch below is what leads to it.
        Engine.RegisterScene(pScene.GetSceneName(), () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            GameObject tRoot = new GameObject("SceneManager");
            // The root stays inactive while components are added, so Unity defers the manager's
            // Awake and OnEnable until every field below is set.
            tRoot.SetActive(false);
            T tManager = tRoot.AddComponent<T>();
            tManager.nextButton = Child(tManager, "NextButton");
            tManager.bubble = Child(tManager, "Bubble");
            tManager.bubbleImage = tManager.bubble.AddComponent<Image>();
            // Plain sprites are assigned so any code reading these fields finds objects rather
            // than null.
            tManager.bubbleImage.sprite = new Sprite();
            tManager.showSprite = new Sprite();
            if (tManager is ClinicSceneManager tClinic)
            {
                tClinic.targetAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Clinic");
                // Four Animation components in the order Cup, IceBag, Towel, Pill, matched by
                // index in the assignments below; only the cup gets a clip, named cup.
                Animation[] tAnims = new[] { "Cup", "IceBag", "Towel", "Pill" }.Select(name => Child(tClinic, name).AddComponent<Animation>()).ToArray();
                tAnims[0].clip = new AnimationClip { name = "cup" };
                tClinic.CupAnim = tAnims[0];
                tClinic.IceBagAnim = tAnims[1];
                tClinic.TowelAnim = tAnims[2];
                tClinic.PillAnim = tAnims[3];
                tClinic.faceMaterial = new Material { name = "face" };
                tClinic.headMaterial = new Material { name = "head" };
                // The ice-bag particle object starts inactive.
                tClinic.IceBagPar = Child(tClinic, "IceBagPar", false).AddComponent<ParticleSystem>();
                tClinic.btmTalk = Child(tClinic, "BtmTalk");
                tClinic.nextSceneText = Child(tClinic, "NextText").AddComponent<Text>();
                tClinic.woman = Child(tClinic, "Woman").AddComponent<Image>();
            }
            else if (tManager is HairSalonSceneManager tSalon)
            {
                tSalon.targetAnimatorController = Resources.Load<RuntimeAnimatorController>("Animators/Character");
                // Eight step objects; only Step0 is active at first, and the steps test checks
                // that they open one after another.
                tSalon.StepsUIs = Enumerable.Range(0, 8).Select(i => Child(tSalon, "Step" + i, i == 0)).ToArray();
                tSalon.allItemAnima = tRoot.AddComponent<Animation>();
                tSalon.mColorGrid = Child(tSalon, "ColorGrid");
                tSalon.mHairTypeGrid = Child(tSalon, "HairTypeGrid");
                // The hair panel starts hidden; the steps test expects it shown after the fifth
                // step.
                tSalon.mHairPanel = Child(tSalon, "HairPanel", false);
                tSalon.ScoreBar = Child(tSalon, "ScoreBar");
                tSalon.BigPar = Child(tSalon, "BigPar").AddComponent<ParticleSystem>();
                tSalon.SmallPar = Child(tSalon, "SmallPar").AddComponent<ParticleSystem>();
            }
            // Activating the root runs the manager's Awake and OnEnable with all fields in place.
            tRoot.SetActive(true);
        });
        pBinder.GetInstance<GameLoadLevelSignal>().Dispatch(pScene);
        Host.FinishSceneChange(pBinder);
        // Looks up the manager after the change has finished, because FindObjectOfType only finds
        // active objects.
        return Object.FindObjectOfType<T>();
    }

    static void Leave(IInjectionBinder pBinder)
    {
        pBinder.GetInstance<GameLoadLevelSignal>().Dispatch(GameSceneID.Map);
        Host.FinishSceneChange(pBinder);
    }

    static string WornHair(IInjectionBinder pBinder)
    {
        // Reads mCharacterController's hair status, which holds the hair actually worn in the
        // salon.
        return pBinder.GetInstance<GamePlayerDressController>().mCharacterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair).targetAssetId;
    }

    static List<string> RecordedHair(IInjectionBinder pBinder)
    {
        // FindAll keeps the record's order and drops every id not starting with hair_.
        return pBinder.GetInstance<GameRecordStateModel>().CharacterRecordList.FindAll(id => id.StartsWith("hair_"));
    }

    [Fact]
    public void ClinicTreatsThePatientWithEachToolOnceThenWinsAndSendsToTheSpa()
    {
        IInjectionBinder binder = Host.Boot();
        GamePlayerDressController dressController = binder.GetInstance<GamePlayerDressController>();
        GameCharacterController girl = dressController.CreateMainCharacter(true);
        // Each coin burst is recorded as (count, value), and each clinic page move as its
        // MoveType.
        var coins = new List<(int, int)>();
        var pages = new List<MoveType>();
        var loads = new List<GameSceneID>();
        TallenorSignals.GenerateStarSingal.AddListener((count, value) => coins.Add((count, value)));
        TallenorSignals.ClinicItemUpDownStateSignal.AddListener(pages.Add);

        ClinicSceneManager clinic = Enter<ClinicSceneManager>(binder, GameSceneID.Clinic);
        GameCharacterController patient = dressController.mCurCharacterController;
        // Entering the clinic swaps in a separate patient in a hospital gown and hides the
        // player's girl.
        Assert.Equal("Stooge_Clinic", patient.selfCharacterName);
        Assert.Equal("clinic_hospitalgown_001_1", patient.GetDressupStatusRef(AssetCategoryType.Dressup_Dress).targetAssetId);
        Assert.False(girl.gameObject.activeSelf);

        GameClinicItemId[] tools = { GameClinicItemId.Corron, GameClinicItemId.IceBag, GameClinicItemId.Spray, GameClinicItemId.Perspective,
            GameClinicItemId.Injector, GameClinicItemId.Termomete, GameClinicItemId.Pill, GameClinicItemId.Stethoscope };
        foreach (GameClinicItemId tool in tools)
        {
            TallenorSignals.ClinicPlayAniSignal.Dispatch(tool);
            if (tool == GameClinicItemId.IceBag)
                TallenorSignals.ClinicPlayAniSignal.Dispatch(GameClinicItemId.Pill); // ignored while the ice bag plays
            // 90 frames of 0.04 s give each tool 3.6 s to finish.
            Host.Frames(90, 0.04f);
            // After the k-th tool exactly k items are complete. For Spray, third in the list,
            // TakeWhile counts 2 earlier tools, so 2 + 1 = 3. This also shows that the Pill sent
            // during the ice bag did not count.
            Assert.Equal(tools.TakeWhile(t => t != tool).Count() + 1, clinic.ItemCompleteState.Count(state => state.Value));
        }
        // Eight tools give eight equal bursts of (5, 13), one per finished tool.
        Assert.Equal(Enumerable.Repeat((5, 13), 8), coins);
        Assert.Equal(Enumerable.Repeat(MoveType.Down, 4), pages);
        Assert.True(patient.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Win"));
        Assert.NotNull(Object.FindObjectsOfType<ParticleSystem>().FirstOrDefault(particle => particle.name.StartsWith("Particle_heart_start")));

        // With all tools done, the gift signal shows the next button and the spa text.
        TallenorSignals.GameGenerGiftSignal.Dispatch();
        Assert.True(clinic.nextButton.activeSelf);
        Assert.Equal("All better! Let's relax at the spa.", clinic.nextSceneText.text);
        // The listener is added only now, so the load that entered the clinic is not recorded.
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.BubbleButton);
        Host.FinishSceneChange(binder);
        Assert.Equal(new[] { GameSceneID.Spa }, loads);
        // Unity's overloaded == reports a destroyed object as null; Assert.Null would not, because
        // the C# reference itself is not null.
        Assert.True(patient == null);
        Assert.True(girl.gameObject.activeSelf);
        Assert.Same(girl, dressController.mCurCharacterController);
        // The clinic item states are cleared once the scene is left.
        Assert.False(binder.GetInstance<GameData>().GetClinicItemState(GameClinicItemId.Corron));
    }

    [Fact]
    public void ClinicMenuShowsTheFinishedTreatmentsAndClosesByButtonOrBackKey()
    {
        IInjectionBinder binder = Host.Boot();
        Enter<ClinicSceneManager>(binder, GameSceneID.Clinic);
        var loads = new List<GameSceneID>();
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);
        // The menu is built inactive and its private fields are set by reflection before
        // activation, so its start-up finds them filled.
        GameObject menu = new GameObject("ClinicMenu");
        menu.SetActive(false);
        ClinicSceneMenuControl control = menu.AddComponent<ClinicSceneMenuControl>();
        GameObject popupAll = Child(control, "PopupAll", false);
        GameObject popup = Child(popupAll.transform, "Popup");
        Set(control, "m_PopupAll", popupAll);
        Set(control, "m_Popup", popup);
        Set(control, "m_ProcressBar", Child(popup.transform, "Bar").AddComponent<Image>());
        Set(control, "m_ProcressBarText", Child(popup.transform, "Text").AddComponent<Text>());
        // Keys are every GameClinicItemId value, and the icons are children in the same order,
        // named after their keys.
        var keys = new List<GameClinicItemId>((GameClinicItemId[])System.Enum.GetValues(typeof(GameClinicItemId)));
        List<GameObject> icons = keys.Select(key => Child(popup.transform, key.ToString())).ToList();
        Set(control, "m_ItemKey", keys);
        Set(control, "m_ItemValue", icons);
        menu.SetActive(true);

        TallenorSignals.ClinicPlayAniSignal.Dispatch(GameClinicItemId.Corron);
        TallenorSignals.ClinicPlayAniSignal.Dispatch(GameClinicItemId.Spray);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Clinic_OpenMenu);
        Host.Frames(20);
        Assert.True(popupAll.activeSelf);
        Assert.Equal(1f, popup.transform.localScale.x, 3);
        // Only the icons of the two dispatched tools are shown.
        Assert.Equal(new[] { "Corron", "Spray" }, icons.Where(icon => icon.activeSelf).Select(icon => icon.name));
        // The popup and its icons carry no Image or Text, so these lookups reach the bar and its
        // label. Two finished of the eight clinic tools is 2 / 8 = 0.25.
        Assert.Equal(0.25f, popup.GetComponentInChildren<Image>().fillAmount);
        Assert.Equal("25%", popup.GetComponentInChildren<Text>().text);

        // Escape closes the open menu without loading any scene.
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(20);
        Assert.False(popupAll.activeSelf);
        Assert.Empty(loads);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Clinic_OpenMenu);
        Host.Frames(20);
        // The close button also hides the menu after it is reopened.
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Clinic_CloseMenu);
        Host.Frames(20);
        Assert.False(popupAll.activeSelf);
    }

    [Fact]
    public void BoneGameClosesByTapOrBackKeyWhileShownAndItsPiecesComeBack()
    {
        IInjectionBinder binder = Host.Boot();
        var loads = new List<GameSceneID>();
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);
        SceneBaseTests.PlaceScene(binder, GameSceneID.Clinic);
        GameObject boneGame = new GameObject("BoneGame");
        GameObject close = Child(boneGame.transform, "Close");
        close.AddComponent<ClinicCloseBoneGameView>();
        int closes = 0;
        TallenorSignals.CloseBornGameSignal.AddListener(() => closes++);

        // A click and an Escape each send one close while the bone game is shown, so closes
        // reaches 2 and nothing loads.
        Click(close);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.Equal(2, closes);
        Assert.Empty(loads);
        // Once the bone game is inactive, Escape sends no close, and the test expects a load of
        // the map instead.
        boneGame.SetActive(false);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.Equal(2, closes);
        Assert.Equal(new[] { GameSceneID.Map }, loads);

        boneGame.SetActive(true);
        ClinicBoneControl bones = boneGame.AddComponent<ClinicBoneControl>();
        // The three pieces start inactive; InitItem must activate each of them.
        ClinicPieceDragItemView[] pieces = Enumerable.Range(0, 3).Select(i => Child(boneGame.transform, "Piece" + i, false).AddComponent<ClinicPieceDragItemView>()).ToArray();
        Set(bones, "m_PieceDragItem", pieces);
        bones.InitItem();
        Assert.All(pieces, piece => Assert.True(piece.gameObject.activeSelf));
    }

    [Fact]
    public void SalonStepsCompleteOnceEachAndBringTheStylePanelAtStepFive()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        var held = new List<bool>();
        var coins = new List<(int, int)>();
        // Entering the salon dispatches true and then false on this signal.
        gameData.loadLevelDelaySignal.AddListener(held.Add);
        TallenorSignals.GenerateStarSingal.AddListener((count, value) => coins.Add((count, value)));

        HairSalonSceneManager salon = Enter<HairSalonSceneManager>(binder, GameSceneID.HairSalon);
        // The listener is removed so later dispatches do not add to held.
        gameData.loadLevelDelaySignal.RemoveListener(held.Add);
        Assert.Equal(new[] { true, false }, held);
        // The salon puts on its own hair_001 model in the recorded colour while the record keeps
        // hair_002_1.
        Assert.Equal("hair_001_1", WornHair(binder));
        Assert.Equal(new[] { "hair_002_1" }, RecordedHair(binder));
        Assert.StartsWith("hairforsalon", GameObject.Find("Bip001 Head").transform.GetChild(0).name);
        Assert.Equal(new[] { 1, 2, 3, 4 }, salon.mColorGrid.GetComponentsInChildren<HairSalonItemView>().Select(item => item.itemData.colorIndex));
        Assert.Equal(new[] { "hair_001", "hair_002" }, salon.mHairTypeGrid.GetComponentsInChildren<HairSalonItemView>().Select(item => item.itemData.modelName));
        Assert.Equal("hair_001", gameData.mCurHairTypeSelectdata.modelName);

        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        // Each step sends the completion twice, yet only one more burst arrives per step, so a
        // step completes once.
        for (int step = 0; step < 6; step++)
        {
            Assert.Equal(0, records.GetInt("HairSalonAchievements"));
            TallenorSignals.SalonPayItemAnimationSignal.Dispatch(true);
            TallenorSignals.SalonPayItemAnimationSignal.Dispatch(true);
            // 70 frames of 0.1 s give each step 7 s.
            Host.Frames(70, 0.1f);
            Assert.Equal(step + 1, coins.Count);
            // The next step object opens for steps 0 to 3 (Step1 to Step4). For steps 4 and 5 it
            // stays closed, and the style panel comes instead.
            Assert.Equal(step < 4, salon.StepsUIs[step + 1].activeSelf);
            Assert.False(salon.StepsUIs[step].activeSelf);
        }
        Assert.Equal(Enumerable.Repeat((5, 18), 6), coins);
        // The achievement is counted only after all six steps.
        Assert.Equal(1, records.GetInt("HairSalonAchievements"));
        Assert.Equal(SalonItemType.HairType, gameData.curSalonItemType);
        Assert.True(salon.mHairPanel.activeSelf);
        Assert.Equal(-150f, salon.ScoreBar.transform.localPosition.x);
    }

    [Fact]
    public void SalonColourAndStylePicksChangeTheHairAndTheStyleIsKeptOnLeaving()
    {
        IInjectionBinder binder = Host.Boot();
        HairSalonSceneManager salon = Enter<HairSalonSceneManager>(binder, GameSceneID.HairSalon);
        // The third colour (index 2, colour 3) changes both the worn salon hair and the recorded
        // hair, and removes the object under the head bone.
        Click(salon.mColorGrid.transform.GetChild(2).gameObject);
        Host.Frames(5);
        Assert.Equal("hair_001_3", WornHair(binder));
        Assert.Equal(new[] { "hair_002_3" }, RecordedHair(binder));
        Assert.Equal(0, GameObject.Find("Bip001 Head").transform.childCount);

        // The second style keeps the picked colour: hair_002 in colour 3.
        Click(salon.mHairTypeGrid.transform.GetChild(1).gameObject);
        Host.Frames(5);
        Assert.Equal("hair_002_3", WornHair(binder));
        Leave(binder);
        Assert.Equal("hair_002_3", WornHair(binder));
        Assert.Equal(new[] { "hair_002_3" }, RecordedHair(binder));
    }

    [Fact]
    public void SalonLeavesTheOriginalModelInTheNewColourOrTheOriginalHair()
    {
        IInjectionBinder binder = Host.Boot();
        HairSalonSceneManager salon = Enter<HairSalonSceneManager>(binder, GameSceneID.HairSalon);
        // Colour 2 is picked and no style is picked, so leaving puts the original hair_002 back in
        // colour 2.
        Click(salon.mColorGrid.transform.GetChild(1).gameObject);
        Leave(binder);
        Assert.Equal("hair_002_2", WornHair(binder));

        // nothing picked (a locked colour can't be): the hair worn on entering comes back
        salon = Enter<HairSalonSceneManager>(binder, GameSceneID.HairSalon);
        // Entering again shows the salon model hair_001 in the recorded colour 2.
        Assert.Equal("hair_001_2", WornHair(binder));
        // Index 3 (colour 4) is locked, so the worn hair stays hair_001_2.
        Click(salon.mColorGrid.transform.GetChild(3).gameObject);
        Assert.Equal("hair_001_2", WornHair(binder));
        Leave(binder);
        Assert.Equal("hair_002_2", WornHair(binder));
        Assert.Equal(new[] { "hair_002_2" }, RecordedHair(binder));
    }

    [Fact]
    public void ScissorsCutEachHairZoneOnceAndTheFourthCompletesTheStep()
    {
        IInjectionBinder binder = Host.Boot();
        // The UI camera must exist under the name Camera_UI next to the main camera.
        new GameObject("Camera_UI").AddComponent<Camera>();
        Camera.main.transform.position = new Vector3(0.03f, 1f, -2f);
        GameObject icon = new GameObject("Scissors");
        icon.AddComponent<Image>();
        HairSalonScissorsItemView scissors = icon.AddComponent<HairSalonScissorsItemView>();
        scissors.itemObjParent = new GameObject("Items").transform;
        var cuts = new List<int>();
        var completes = new List<bool>();
        binder.GetInstance<HairSalonPutdownHairSignal>().AddListener(cuts.Add);
        TallenorSignals.SalonPayItemAnimationSignal.AddListener(completes.Add);
        // One frame passes so the components added above go through Start before dragging.
        Host.Frames(1);

        void Drag(params (float x, float y)[] points)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(icon, data, ExecuteEvents.beginDragHandler);
            foreach (var point in points)
            {
                // Each point is placed at z = -0.23 in the world, turned into a screen position
                // and set as the pressed pointer before the drag event.
                Engine.SetPointer(Camera.main.WorldToScreenPoint(new Vector3(point.x, point.y, -0.23f)), true);
                ExecuteEvents.Execute(icon, data, ExecuteEvents.dragHandler);
            }
        }
        Drag((-0.015f, 1.05f), (-0.015f, 1.06f));
        // While dragging, the icon's image hides and blade objects appear under itemObjParent.
        Assert.False(icon.GetComponent<Image>().enabled);
        GameObject blades = scissors.itemObjParent.GetChild(0).gameObject;
        Assert.True(blades.activeSelf);
        // Ending the drag hides the blades and shows the icon again.
        ExecuteEvents.Execute(icon, new PointerEventData(EventSystem.current), ExecuteEvents.endDragHandler);
        Assert.False(blades.activeSelf);
        Assert.True(icon.GetComponent<Image>().enabled);

        // This drag passes four points. The asserts expect zones 1 to 4 in order, a single
        // completion, the blades destroyed and the icon shown again.
        Drag((-0.015f, 0.99f), (0.1f, 1f), (0.05f, 0.95f), (-0.015f, 1.05f));
        Host.Frames(100);
        TallenorSignals.SalonPayItemAnimationSignal.RemoveListener(completes.Add);
        Assert.Equal(new[] { 1, 2, 3, 4 }, cuts);
        Assert.Equal(new[] { true }, completes);
        Assert.True(blades == null);
        Assert.True(icon.GetComponent<Image>().enabled);
        // No looping sound is left on the main layer after the cutting ends.
        Assert.Empty(binder.GetInstance<SoundManager>().loopingSounds[SoundLayer.Main]);
    }
}

/*
 * Tests the cover page (start button, first-run intro, idle dance show and back key) and the cover
 * shoot scene (solo and couple photos). Boot resets the game with a chosen intro flag and saved
 * age. LoadScene registers a hand-built scene with Engine so that the game's own load signal
 * builds it, then finishes the scene change. LoadCoverPage and LoadCoverShoot describe those
 * scenes by filling private fields through Set. Loads, Popups, Log, WaitForSound and Worn observe
 * what the game does: scene loads, open modals, the error stream, time until a sound plays, and
 * the meshes a character wears.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;
using TabTale;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class CoverTests
{
    static void Set(object pTarget, string pField, object pValue)
    {
        // Looks the field up on the runtime type, public or not. Private fields declared on a base
        // class are not found, and a missing field throws instead of being skipped.
        pTarget.GetType().GetField(pField, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(pTarget, pValue);
    }

    static GameObject Child(GameObject pParent, string pName)
    {
        GameObject tChild = new GameObject(pName);
        tChild.transform.SetParent(pParent.transform);
        return tChild;
    }

    static void Click(GameObject pTarget)
    {
        // Only a click is sent. Tests that check press behaviour send pointerDown and pointerUp
        // separately.
        ExecuteEvents.Execute(pTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    // A fresh game whose records hold the intro flag and, over 0, the age the age gate saved.
    static IInjectionBinder Boot(bool pIntroSeen, int pAge)
    {
        IInjectionBinder binder = Host.Boot();
        // This static flag is reset so that each test starts with gameplay not yet begun, whatever
        // an earlier test left behind.
        TallenorGlobalDefs.GamePlayIsStarted = false;
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        GameMainController mainCtrl = binder.GetInstance<GameMainController>();
        records.SetData("intro_in_flag", pIntroSeen);
        // With an age of 0 nothing about the age gate is stored, so the cover page shows the gate.
        if (pAge > 0)
        {
            records.SetData(mainCtrl.AgeGatePopupKey, true);
            records.SetData(mainCtrl.AgeGateAgeKey, pAge);
        }
        return binder;
    }

    // The host's part: when the game loads the scene, its camera and its root object, which pBuild fills as the scene file does.
    static void LoadScene(IInjectionBinder binder, GameSceneID pScene, System.Action<GameObject> pBuild)
    {
        // The builder runs when the game loads that scene name. It adds a camera tagged MainCamera
        // and keeps the root inactive while pBuild fills it, so the components' Awake and OnEnable
        // see every field already set.
        Engine.RegisterScene(pScene.GetSceneName(), () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            GameObject root = new GameObject(pScene.ToString());
            root.SetActive(false);
            pBuild(root);
            root.SetActive(true);
        });
        // The load goes through the game's own signal, the same path the game uses. Two frames
        // after the change finishes let the new components run Start.
        binder.GetInstance<GameLoadLevelSignal>().Dispatch(pScene);
        Host.FinishSceneChange(binder);
        Host.Frames(2);
    }

    // The CoverPage scene: the manager, the show and the models on one object, the start and intro UI, the environment.
    static void LoadCoverPage(IInjectionBinder binder)
    {
        LoadScene(binder, GameSceneID.CoverPage, root =>
        {
            GameObject environment = new GameObject("Environment");
            GameObject models = Child(environment, "Models");
            GameObject start = new GameObject("UIStart");
            GameObject startButton = Child(start, "Start");
            // The start button begins with the CoverPage_Start id. On a first run the game
            // switches it to Intro.
            startButton.AddComponent<TallenorUIButtonView>().selfButtonId = TallenorUIButtonId.CoverPage_Start;
            startButton.AddComponent<GameCoverPageStartAnimationControl>();
            GameCoverPageManager manager = root.AddComponent<GameCoverPageManager>();
            Set(manager, "m_UIStart", start);
            Set(manager, "m_UIIntro", new GameObject("UIIntro"));
            // Objects listed in m_IntroHideUI are hidden when the intro starts. The Legal object
            // here is checked for that in the first-run test.
            Set(manager, "m_IntroHideUI", new List<GameObject> { new GameObject("Legal") });
            GameCoverPagePlayerControl player = root.AddComponent<GameCoverPagePlayerControl>();
            // The player control and the model control share the one Models parent, so the test
            // can count the models it swaps in.
            Set(player, "m_EnvironmentModelsParent", models.transform);
            Set(player, "m_EnvironmentParent", environment.transform);
            Set(player, "m_TargetPlayerAnimatorController", Resources.Load<RuntimeAnimatorController>("Animators/Show"));
            player.trailFootPrefab = new GameObject("FootTrail");
            player.LightEffectPrefab = new GameObject("LightEffect");
            GameCoverPageModleControl modelControl = root.AddComponent<GameCoverPageModleControl>();
            Set(modelControl, "m_ModelParent", models.transform);
            Set(modelControl, "m_SceneModel", new List<GameObject>());
        });
    }

    static List<GameSceneID> Loads(IInjectionBinder binder)
    {
        var loads = new List<GameSceneID>();
        // Subscribes after the scene has loaded, so the list holds only loads triggered by the
        // test's own actions.
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);
        return loads;
    }

    [Fact]
    public void StartSendsTheSessionOnceLoadsTheMapAndLeavingPlacesTheCharacter()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverPage(binder);
        var loads = Loads(binder);
        int sessions = 0;
        binder.GetInstance<PsdkSessionStartSignal>().AddListener(() => sessions++);
        // The cover page turns ice ground on, and loading the map turns it off again.
        Assert.True(GameMainController.useIceGround);

        // A double click dispatches a map load twice, but the session start is sent only once.
        Click(GameObject.Find("Start"));
        Click(GameObject.Find("Start"));
        Host.FinishSceneChange(binder);

        Assert.Equal(1, sessions);
        Assert.Equal(new[] { GameSceneID.Map, GameSceneID.Map }, loads);
        Assert.Equal(GameSceneID.Map, binder.GetInstance<GameData>().CurSceneID);
        Assert.False(GameMainController.useIceGround);
        // Once the map has loaded, the character's local rotation is reset to zero.
        Assert.Equal(Vector3.zero, binder.GetInstance<GamePlayerDressController>().mCharacterController.transform.localEulerAngles);
    }

    // What the game logs (the Game Center stand-in's sign-in answer among it) while the action runs.
    static string Log(System.Action pAction)
    {
        // Console.Error is swapped for a StringWriter and restored in finally, so a throwing
        // action does not leave the error stream redirected.
        TextWriter tError = System.Console.Error;
        StringWriter tLog = new StringWriter();
        System.Console.SetError(tLog);
        try { pAction(); }
        finally { System.Console.SetError(tError); }
        return tLog.ToString();
    }

    [Fact]
    public void EntryAsksTheAgeOnceThenSignsInToGameCenterOverTwelve()
    {
        IInjectionBinder binder = Boot(true, 20);
        // A saved age of 20 skips the age gate and tries sign-in straight away, and the attempt is
        // logged with a False result.
        Assert.Contains("Game Center sign-in: False", Log(() => LoadCoverPage(binder)));
        Assert.Null(Object.FindObjectOfType<GameAgeGateManagerView>());

        binder = Boot(true, 0);
        // With no saved age the gate opens and sign-in waits. After the gate's buttons are used,
        // sign-in is tried within ten frames.
        Assert.DoesNotContain("Game Center", Log(() => LoadCoverPage(binder)));
        Assert.NotNull(Object.FindObjectOfType<GameAgeGateManagerView>());
        Click(GameObject.Find("AgeGateDown"));
        Host.Frames(60);
        Click(GameObject.Find("AgeGateOK"));
        Assert.Contains("Game Center sign-in: False", Log(() => Host.Frames(10)));
    }

    [Fact]
    public void LegalButtonsOpenTheirPagesAndStoreButtonsTheStore()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverPage(binder);
        SoundManager sound = binder.GetInstance<SoundManager>();

        // Button ids are dispatched directly on the shared signal, as a button press would. Each
        // legal id opens its page, and privacy settings raise the consent service's shown count by
        // one.
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.PrivacyPolicy);
        Assert.Equal("https://www.tabtale.com/privacy-policy/", Engine.OpenedURL);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.TermsOfUse);
        Assert.Equal("https://www.tabtale.com/terms-of-use/", Engine.OpenedURL);
        int shown = PSDKMgr.Instance.GetConsentService().privacySettingsShownCount;
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.PrivacySettings);
        Assert.Equal(shown + 1, PSDKMgr.Instance.GetConsentService().privacySettingsShownCount);

        // Each store id opens its own normal store with a burst sound, and the last one dispatched
        // sets the current store type.
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Map_Store);
        TallenorSignals.tallenorUIButtonIdSignal.Dispatch(TallenorUIButtonId.Map_ButtonStore);
        Host.Frames(1);
        Assert.Equal(2, Object.FindObjectsOfType<StoreView>().Length);
        Assert.Equal(new[] { "NormalStorePrefab", "NormalStorePrefab" }, Popups(binder));
        Assert.Equal(TallenorStoreType.MapButtonStore, binder.GetInstance<GameData>().curCocoStoreType);
        Assert.Equal(2, sound.playedSounds.Count(id => id == "burst"));
    }

    static List<string> Worn(GameCharacterController pCharacter)
    {
        // The names of the skinned mesh renderers under the character, which are the items it
        // wears.
        return pCharacter.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>().Select(renderer => renderer.name).ToList();
    }

    // Runs frames until the sound has played (or the time is out) and answers how long that took.
    static float WaitForSound(SoundManager pSound, string pId)
    {
        float tStart = Time.time;
        // Time advances 0.05 s per frame and is capped at 200 frames (10 s). The elapsed time is
        // therefore a multiple of about 0.05 s and about 10 s when the sound never plays.
        for (int i = 0; i < 200 && !pSound.playedSounds.Contains(pId); i++)
            Host.Frames(1, 0.05f);
        return Time.time - tStart;
    }

    [Fact]
    public void FirstRunIntroRunsTheCoachDanceAndDialogsThenLoadsTheMap()
    {
        IInjectionBinder binder = Boot(false, 20);
        LoadCoverPage(binder);
        var loads = Loads(binder);
        var progress = new List<float>();
        TallenorSignals.SceneLoadProgress.AddListener(progress.Add);
        SoundManager sound = binder.GetInstance<SoundManager>();
        TallenorDialogManager dialogs = binder.GetInstance<TallenorDialogManager>();
        GameObject start = GameObject.Find("Start");
        GameObject legal = GameObject.Find("Legal");
        Assert.Equal(TallenorUIButtonId.Intro, start.GetComponent<TallenorUIButtonView>().selfButtonId);
        // GameObject.Find skips inactive objects, so a null here shows the intro UI is still
        // hidden. The cover page also starts with three scene models.
        Assert.Null(GameObject.Find("UIIntro"));
        Assert.Equal(3, GameObject.Find("Models").transform.childCount);

        // Clicking starts the intro at once: the start and legal UI hide and a loading screen
        // appears.
        Click(start);
        Assert.False(start.activeInHierarchy);
        Assert.False(legal.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<GameLoadingManager>());
        float jumpAfter = WaitForSound(sound, "skate_jump");
        // The jump sound plays 3.3 to 3.45 s after the click, and the landing follows it by 0.6 s,
        // give or take 0.1 s.
        Assert.InRange(jumpAfter, 3.3f, 3.45f);
        Assert.InRange(WaitForSound(sound, "skate_land2"), 2.9f - 2.3f - 0.1f, 2.9f - 2.3f + 0.1f);
        // The load progress starts near 0, never goes down and ends at exactly 1, after which the
        // loading screen is gone.
        Assert.InRange(progress.First(), 0f, 0.1f);
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.Equal(1f, progress.Last());
        Assert.Null(Object.FindObjectOfType<GameLoadingManager>());
        Assert.Equal(new[] { "dance_01" }, sound.loopingSounds[SoundLayer.Music]);
        // The three cover models are replaced by the single gym model, and the coach wears the
        // coach outfit and shoes.
        Assert.Equal(new[] { "gym_001(Clone)" }, GameObject.Find("Models").transform.Cast<Transform>().Select(model => model.name));
        GameCharacterController coach = GameObject.Find("Stooge_0").GetComponent<GameCharacterController>();
        Assert.Contains("coach_001_1", Worn(coach));
        Assert.Contains("shoes_004_2", Worn(coach));

        var lines = new List<string>();
        // Runs up to 100 s of play (2000 frames of 0.05 s) until the map load is dispatched. Each
        // dialog line is recorded once, when its text changes.
        for (int i = 0; i < 2000 && loads.Count == 0; i++)
        {
            Host.Frames(1, 0.05f);
            foreach (GameObject dialog in new[] { dialogs.introDialogLeft, dialogs.introDialogRight })
            {
                if (dialog.activeSelf && (lines.Count == 0 || lines.Last() != dialog.GetComponentInChildren<Text>().text))
                    lines.Add(dialog.GetComponentInChildren<Text>().text);
            }
        }
        // The four intro lines alternate between mentor and player, and then the map loads exactly
        // once.
        Assert.Equal(new[] { "txt_intro_1_mentor", "txt_intro_2_player", "txt_intro_3_mentor", "txt_intro_4_player" }.Select(GameLocalization.Get), lines);
        Assert.Equal(new[] { GameSceneID.Map }, loads);
        // Both first-time-flow events are logged, and the intro flag is saved only after the scene
        // change completes.
        Assert.Equal(new[] { "First_Time_Flow_0_Intro_Started", "First_Time_Flow_1_Intro_Completed" },
            binder.GetInstance<GamePluginManager>().loggedEvents.Select(e => e.Key).Where(key => key.StartsWith("First_Time_Flow")));
        Host.FinishSceneChange(binder);
        Assert.True(binder.GetInstance<GameRecordStateModel>().GetBool("intro_in_flag"));
    }

    [Fact]
    public void IdleShowDancesDanceAfterDanceWithTurnsAndTrailsFollowTheToes()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverPage(binder);
        Transform environment = GameObject.Find("Environment").transform;
        // The show adds the camera animation parent and both roads after Models, in that order.
        // The model names are checked with their last ten characters removed.
        Assert.Equal(new[] { "Models", "ShowCameraAnimParent(Clone)", "CharacterRoad(Clone)", "CoachRoad(Clone)" }, environment.Cast<Transform>().Select(child => child.name));
        Assert.Equal(new[] { "decoration_scene", "Light_scene", "opera_stage_floor" }, GameObject.Find("Models").transform.Cast<Transform>().Select(model => model.name.Substring(0, model.name.Length - 10)));
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().mCharacterController;
        // The girl's animator is checked together with the first two animators in the environment,
        // which must stay in step with her.
        Animator[] animators = new[] { girl.GetComponent<Animator>() }.Concat(environment.GetComponentsInChildren<Animator>().Take(2)).ToArray();
        Transform leftToe = girl.transform.Find("Bip001/Bip001 L Toe0");

        var states = new List<string>();
        float last = 0f;
        for (int i = 0; i < 2400; i++)
        {
            Host.Frames(1, 0.05f);
            AnimatorStateInfo state = animators[0].GetCurrentAnimatorStateInfo(0);
            // First throws if the girl is in a state outside these three, so any other state fails
            // the test. All three animators must be in that same state on every frame.
            string name = new[] { "Blend Tree", "FrontToBack", "BackToFront" }.First(state.IsName);
            Assert.All(animators, animator => Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName(name)));
            // A drop in normalized time means a new state or a new loop began, so the state is
            // counted at each restart.
            if (state.normalizedTime < last)
                states.Add(name);
            last = state.normalizedTime;
        }
        // Over 120 s of show (2400 frames of 0.05 s) the dance loop restarts 15 to 30 times, and
        // both turn states occur.
        Assert.InRange(states.Count(name => name == "Blend Tree"), 15, 30);
        Assert.Contains("FrontToBack", states);
        Assert.Contains("BackToFront", states);

        GameObject trail = GameObject.Find("leftFootTrail");
        // The left foot trail sits over the left toe in x and z. Height is not compared.
        Assert.Equal(new Vector2(leftToe.position.x, leftToe.position.z), new Vector2(trail.transform.position.x, trail.transform.position.z));
        // After the girl is raised off the ground, the trail still exists 4 s later as a single
        // object and is gone after 2 s more.
        girl.transform.parent.position += Vector3.up;
        Host.Frames(4, 1f);
        Assert.Equal(1, Object.FindObjectsOfType<Transform>().Count(t => t.name == "leftFootTrail"));
        Host.Frames(2, 1f);
        Assert.Null(GameObject.Find("leftFootTrail"));
    }

    [Fact]
    public void StartButtonPulsesAndStopsWhilePressed()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverPage(binder);
        GameObject start = GameObject.Find("Start");
        var scales = new List<float>();
        for (int i = 0; i < 30; i++)
        {
            Host.Frames(1, 0.1f);
            scales.Add(start.transform.localScale.x);
        }
        // Over 3 s the start button pulses in scale between about 1 and 1.2.
        Assert.InRange(scales.Min(), 1f, 1.02f);
        Assert.InRange(scales.Max(), 1.18f, 1.2f);

        // While the button is held its scale stays fixed, and releasing it starts the pulse again.
        ExecuteEvents.Execute(start, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Host.Frames(5, 0.1f);
        Vector3 pressed = start.transform.localScale;
        Host.Frames(5, 0.1f);
        Assert.Equal(pressed, start.transform.localScale);
        ExecuteEvents.Execute(start, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        Host.Frames(5, 0.1f);
        Assert.NotEqual(pressed, start.transform.localScale);
    }

    [Fact]
    public void BackKeySkipsAnIntroLineOtherwiseQuits()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverPage(binder);
        GamePluginManager plugins = binder.GetInstance<GamePluginManager>();
        // On the cover page without the intro, the back key logs the back-button click and closes
        // the app.
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.Contains(plugins.loggedEvents, e => e.Key == "CoverPage" && (string)e.Value["Clicks"] == "Andriod_BackButton");
        Assert.Contains(plugins.loggedEvents, e => e.Key == "AppClose");

        binder = Boot(false, 20);
        LoadCoverPage(binder);
        plugins = binder.GetInstance<GamePluginManager>();
        TallenorDialogManager dialogs = binder.GetInstance<TallenorDialogManager>();
        Click(GameObject.Find("Start"));
        // Waits until the mentor's first line shows, up to 20 s, and then one more second before
        // pressing back.
        for (int i = 0; i < 400 && !dialogs.introDialogLeft.activeSelf; i++)
            Host.Frames(1, 0.05f);
        Host.Frames(20, 0.05f);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(20, 0.05f);
        // During the intro, back moves on to the player's line instead of quitting.
        Assert.False(dialogs.introDialogLeft.activeSelf);
        Assert.True(dialogs.introDialogRight.activeSelf);
        Assert.DoesNotContain(plugins.loggedEvents, e => e.Key == "AppClose");
    }

    // The CoverShoot scene: the manager with its camera rig, the three photo views, the shot and next buttons, the white flash and the camera effect.
    static void LoadCoverShoot(IInjectionBinder binder)
    {
        LoadScene(binder, GameSceneID.CoverShoot, root =>
        {
            GameCoverShootSceneManager manager = root.AddComponent<GameCoverShootSceneManager>();
            manager.targetAnimController = Resources.Load<RuntimeAnimatorController>("Animators/Character");
            // The white flash needs both a RectTransform and an Image. The shot and next buttons
            // are CCButtons found by their id names.
            Set(manager, "m_Camera_White", Child(root, "White").AddComponent<RectTransform>());
            manager.transform.Find("White").gameObject.AddComponent<Image>();
            Set(manager, "m_CameraEffect", Child(root, "CameraEffect"));
            foreach (GameButtonID id in new[] { GameButtonID.Photo_Photoshot, GameButtonID.Next_Screen })
                Set(Child(root, id.ToString()).AddComponent<CCButton>(), "m_ButtonID", id);
            Set(manager, "m_ShotButton", root.transform.Find("Photo_Photoshot").gameObject);
            // The camera rig has three step positions, zero, one forward and two forward, which it
            // steps through as photos are taken.
            Set(Child(root, "CameraRig").AddComponent<CSCameraControl>(), "m_StepPositions", new[] { Vector3.zero, Vector3.forward, Vector3.forward * 2 });
            foreach (CoverPhotoID id in new[] { CoverPhotoID.CS_Cover_01, CoverPhotoID.CS_Cover_02, CoverPhotoID.CS_Cover_03 })
            {
                CoverShootPhotoView view = Child(root, id.ToString()).AddComponent<CoverShootPhotoView>();
                Set(view, "m_PhotoID", id);
                Set(view, "m_Selected", Child(view.gameObject, "Selected"));
                view.Photo = Child(view.gameObject, "Photo").AddComponent<Image>();
                // Each photo view keeps its Photo image hidden until a shot fills it.
                view.Photo.gameObject.SetActive(false);
            }
        });
    }

    static List<string> Popups(IInjectionBinder binder)
    {
        // Prefab paths of the open modals, in the order they were opened.
        return ((ModalityManager)binder.GetInstance<IModalityManager>()).openModals.Select(modal => modal.handle.prefabPath).ToList();
    }

    // Answers the skating-mode popup as its buttons do: the mode goes to the scene, the popup closes.
    static void ChooseMode(SkatingType pType)
    {
        ChooseSkatingModePopup popup = Object.FindObjectOfType<ChooseSkatingModePopup>();
        // Calls the mode handler directly and then closes the popup's modal. The two frames let
        // the scene react to the chosen mode.
        popup.SkatingTypeFun(pType);
        popup.GetComponent<AppModalView>().Close();
        Host.Frames(2);
    }

    [Fact]
    public void SoleShootTakesThreePhotosKeepsTheSavedOneAndRestarts()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverShoot(binder);
        var loads = Loads(binder);
        SoundManager sound = binder.GetInstance<SoundManager>();
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().mCharacterController;
        CSCameraControl cameraControl = Object.FindObjectOfType<CSCameraControl>();
        CoverShootPhotoView[] views = Object.FindObjectsOfType<CoverShootPhotoView>().OrderBy(view => view.PhotoID).ToArray();
        GameObject shot = GameObject.Find("Photo_Photoshot");
        // In a solo shoot the girl stands at a fixed local spot and multi-touch is off. The mode
        // popup is the only one open, and choosing Sole replaces it with the start popup.
        Assert.Equal(new Vector3(-0.016f, 0.3f, 0.448f), girl.mCharacterTrans.localPosition);
        Assert.False(Input.multiTouchEnabled);
        Assert.Equal(new[] { "ChooseSkatingModePopup" }, Popups(binder));
        ChooseMode(SkatingType.Sole);
        Assert.Equal(new[] { "cover_start" }, Popups(binder));
        Assert.False(cameraControl.NORotate);
        binder.GetInstance<IModalityManager>().CloseAllModals();

        for (int i = 0; i < 3; i++)
        {
            Click(shot);
            // A second click on the same shot takes no extra photo, so three rounds play the
            // shutter sound three times.
            Click(shot);
            Host.Frames(50);
            Assert.True(File.Exists(views[i].SavePath));
            Assert.True(views[i].Photo.gameObject.activeSelf);
            Assert.Equal("Screenshot", views[i].Photo.sprite.name);
            // Worked example: after shots 1, 2 and 3 the camera is at step min(i+1, 2), so one,
            // two and two forward. The last shot does not move it past the final step.
            Assert.Equal(Vector3.forward * System.Math.Min(i + 1, 2), cameraControl.transform.localPosition);
        }
        Assert.Equal(3, sound.playedSounds.Count(id => id == "1.19"));
        // After three shots the third photo is selected, the shot button hides, the result popup
        // opens and the girl returns to standby.
        Assert.True(views[2].transform.Find("Selected").gameObject.activeSelf);
        Assert.False(views[1].transform.Find("Selected").gameObject.activeSelf);
        Assert.False(shot.activeSelf);
        Assert.Equal(new[] { "cover_result" }, Popups(binder));
        Assert.True(girl.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("com_standby"));

        string saved = views[1].SavePath;
        // The middle photo is saved. Restarting then deletes the other two files, hides all
        // photos, returns the camera to zero and opens the start popup on top of the result popup.
        binder.GetInstance<SaveImageSignal>().Dispatch(saved);
        string[] temporary = { views[0].SavePath, views[2].SavePath };
        TallenorSignals.CSRestartSingal.Dispatch();
        Host.Frames(50);
        Assert.True(File.Exists(saved));
        Assert.DoesNotContain(temporary, File.Exists);
        Assert.DoesNotContain(views, view => view.Photo.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, cameraControl.transform.localPosition);
        Assert.Equal(new[] { "cover_result", "cover_start" }, Popups(binder));
        Assert.True(shot.activeSelf);
        Click(shot);
        Host.Frames(30);
        Assert.True(File.Exists(views[0].SavePath));

        // Moving on loads the nail scene, deletes the unsaved photo and turns multi-touch back on.
        Click(GameObject.Find("Next_Screen"));
        Host.FinishSceneChange(binder);
        Assert.Equal(new[] { GameSceneID.Nail }, loads);
        Assert.False(File.Exists(views[0].SavePath));
        Assert.True(Input.multiTouchEnabled);
    }

    [Fact]
    public void CoupleShootDressesThePartnerAndNoModeGoesBackToTheMap()
    {
        IInjectionBinder binder = Boot(true, 20);
        LoadCoverShoot(binder);
        ChooseMode(SkatingType.Couple);
        // Choosing Couple opens the phone in call mode. Closing it with Escape leaves the current
        // role as the partner.
        GameContactPopup phone = Object.FindObjectOfType<GameContactPopup>();
        Assert.True(phone.showCall);
        Host.Frames(30);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(30);
        ContactRoleData partner = GameContactData.Instance.curRoleData;
        // The partner's object is named after his role. He stands where the girl stood alone,
        // wears one mesh per dress item and gets the boy's cover-shoot animator.
        GameCharacterController boy = GameObject.Find(partner.name.ToString()).GetComponent<GameCharacterController>();
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().mCharacterController;
        Assert.Equal(new Vector3(-0.016f, 0.3f, 0.448f), boy.transform.localPosition);
        Assert.Equal(partner.GetDress.Count, boy.GetComponentsInChildren<SkinnedMeshRenderer>().Length);
        Assert.Equal("coverShootBoyAnimator", boy.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Equal("coverShootAim_animator", girl.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Equal(SkatingType.Couple, Object.FindObjectOfType<CSStartPopup>().skatingType);
        Assert.False(Object.FindObjectOfType<CSCameraControl>().NORotate);
        binder.GetInstance<IModalityManager>().CloseAllModals();
        for (int i = 0; i < 3; i++)
        {
            Click(GameObject.Find("Photo_Photoshot"));
            Host.Frames(50);
        }
        // After three shots the boy returns to standby as well.
        Assert.True(boy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("com_standby"));

        binder = Boot(true, 20);
        LoadCoverShoot(binder);
        var loads = Loads(binder);
        // Choosing no mode sends the game back to the map.
        ChooseMode(SkatingType.None);
        Assert.Equal(new[] { GameSceneID.Map }, loads);
    }
}

/*
 * Drives the show screens of the dance game through their signals and checks what the views do
 * over simulated frames. Each test starts with Host.Boot, takes GameData and other models from the
 * returned binder, and builds only the views it needs with Place. It then dispatches step, item
 * and UI signals and advances time with Host.Frames before asserting on transforms, components,
 * sent signals and recorded data. SetStep and PlaceFinalScore build on Place to give a view its
 * step or to prepare the final-score popup. Many assertions follow a dispatch directly, while
 * those on movement or on destroyed objects come after a number of frames.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DanceShowTests
{
    // The host's part: an object of the Show scene under a parent, with its component T. Each field named in pChildren gets a
    // child of its type, then pFields sets the rest while the object is inactive, so that it registers as a scene object does.
    // UI graphics have a RectTransform, as in Unity.
    static T Place<T>(string pName, Transform pParent, System.Action<T> pFields = null, params string[] pChildren) where T : Component
    {
        GameObject tObject = new GameObject(pName);
        tObject.SetActive(false);
        tObject.transform.SetParent(pParent);
        // Adding the RectTransform first replaces the plain Transform, so the GetComponent below
        // finds it when T is RectTransform or a Graphic.
        if (typeof(Graphic).IsAssignableFrom(typeof(T)))
            tObject.AddComponent<RectTransform>();
        // Reuses a component the object already has, such as its Transform or the RectTransform
        // just added, and otherwise adds a new one.
        T tView = tObject.GetComponent<T>() ?? tObject.AddComponent<T>();
        foreach (string tField in pChildren)
        {
            // Every name in pChildren must be a field of T. If GetField finds nothing, the call
            // fails on FieldType.
            FieldInfo tInfo = typeof(T).GetField(tField, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            bool tIsObject = tInfo.FieldType == typeof(GameObject);
            // Calls this same generic method by reflection, because the child's type is only known
            // at run time. A GameObject field gets a plain Transform child, whose object is
            // stored. The params array is passed explicitly as an empty array. The child is named
            // after the field, so later lookups such as transform.Find("storeUIPanel") reach it.
            Component tChild = (Component)typeof(DanceShowTests).GetMethod("Place", BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(tIsObject ? typeof(Transform) : tInfo.FieldType).Invoke(null, new object[] { tField, tObject.transform, null, new string[0] });
            tInfo.SetValue(tView, tIsObject ? tChild.gameObject : tChild);
        }
        // Runs after the children exist, so the callback can reach them, for example
        // v.topLeftParent.transform in the finished-popup test.
        pFields?.Invoke(tView);
        tObject.SetActive(true);
        return tView;
    }

    [Fact]
    public void DesignDanceBuildsTheSkillListAndEnablesNextWhenEverySlotIsFilled()
    {
        // The binder returned here is the source of every model the test reads or sets.
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        gameData.curSkatingType = SkatingType.Couple;
        // Three slots, each starting at -1. The listener below writes a value into a slot as an
        // item lands.
        gameData.designDanceDataArray = new[] { -1, -1, -1 };
        gameData.listAvailableDanceItem = new List<DesignDanceEffectData> { new DesignDanceEffectData(), new DesignDanceEffectData() };
        // The canvas is given a size of 1136 by 640, so widths derived from it can be checked
        // exactly.
        RectTransform canvas = Place<RectTransform>("Canvas", null, c => c.gameObject.AddComponent<CanvasScaler>());
        canvas.sizeDelta = new Vector2(1136, 640);
        GameObject nextParent = null;
        DesignDanceManagerView view = Place<DesignDanceManagerView>("DesignDance", canvas, v =>
        {
            v.particleEffect = new GameObject("particle");
            nextParent = Place<Transform>("NextParent", v.transform).gameObject;
            v.nextButton = Place<Image>("Next", nextParent.transform).gameObject;
            Place<Transform>("NextDisabled", nextParent.transform);
            Place<Transform>("Icon", v.nextButton.transform);
        }, "danceListParent", "skillListParent", "buttonsParent", "processParent", "secondStep", "secondHandParent", "tipShield", "effectParent", "topLeftAnchor", "topRightAnchor", "backButton");
        var flown = new List<int>();
        // Records which slot indexes are reported and stores the reported value in that slot, as a
        // filled slot.
        gameData.initDanceListItemSignal.AddListener((index, image, anim, advanced) => { flown.Add(index); gameData.designDanceDataArray[index] = anim; });
        Host.Frames(2);

        // The step signal is static on TallenorSignals, unlike the per-model signals on GameData.
        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.DesignDance);
        Host.Frames(20);

        GameObject list = view.skillListParent;
        Assert.Equal(view.transform, list.transform.parent);
        // After the step's slide-in, the skill list sits 325 below the view's centre and the dance
        // list 325 above it.
        Assert.Equal(-325f, list.transform.localPosition.y, 3);
        Assert.Equal(325f, view.danceListParent.transform.localPosition.y, 3);
        Assert.All(list.GetComponentsInChildren<DesignDanceSkillItemView>(), item => Assert.Equal(SkatingType.Couple, item.skatingType));
        Assert.Equal(1136f, list.GetComponentInChildren<ScrollRect>().GetComponent<RectTransform>().GetWidth());
        // The expected width works out to 1440 + 160 + 40 = 1640, wider than the 1136 viewport of
        // the scroll view.
        Assert.Equal(160 * 9 + 20 * 8 + 40, list.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth());

        Transform skill = list.GetComponentInChildren<DesignDanceSkillItemView>().transform;
        GameObject slot = Place<Transform>("Slot", view.danceListParent.transform).gameObject;
        slot.transform.position = new Vector3(300, 200, 0);
        // Each pass flies an effect from the first skill item toward the slot at world (300, 200).
        // After 14 frames the effect is between x 300 and 400, and after 6 more frames it has
        // ended.
        foreach (int tIndex in new[] { 0, 2 })
        {
            gameData.initDanceListItemDataSignal.Dispatch(new DesignDanceEffectData { fromTrans = skill, toTrans = slot.transform, targetIndex = tIndex, targetAnimIndex = 4 });
            Host.Frames(14);
            Assert.InRange(view.effectParent.transform.GetChild(0).position.x, 300f, 400f);
            Host.Frames(6);
        }
        // Only the two dispatched slot indexes, 0 and 2, are reported, in dispatch order.
        Assert.Equal(new[] { 0, 2 }, flown);
        Assert.Equal(0, view.effectParent.transform.childCount);
        Assert.True(view.nextButton.GetComponent<Image>().raycastTarget);
        // Child 1 of nextParent is NextDisabled, because Next was placed first. It is scaled to
        // zero while Next is active.
        Assert.Equal(Vector3.zero, nextParent.transform.GetChild(1).localScale);
        Assert.True(view.nextButton.transform.localScale.x > 0.9f);

        gameData.designDanceDataArray[2] = -1;
        // Clearing slot 2 and asking for a check turns the button off at once, with no frames
        // needed.
        gameData.checkDesignDanceOverSignal.Dispatch();
        Assert.False(view.nextButton.GetComponent<Image>().raycastTarget);
        Assert.Equal(Vector3.one, nextParent.transform.GetChild(1).localScale);

        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.PlayDance);
        Host.Frames(20);
        // Unity's overloaded == makes a destroyed object equal null, while the C# reference itself
        // stays set. That is why this is checked with == rather than Assert.Null. The same holds
        // for the later null checks on items, trail and popup.
        Assert.True(list == null);
        Assert.Equal(325f, view.processParent.transform.localPosition.y, 3);
        // Entering PlayDance leaves the current skill index at -100.
        Assert.Equal(-100, gameData.curDanceSkillIndex);
    }

    [Fact]
    public void PlayDanceSlidesTheEffectsPanelInWithTheTrailsAndSwapsCategories()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        // The pause button is placed at the root, outside the view. This shows the view moves it
        // through its field, not as a child.
        PlayDanceManagerView view = Place<PlayDanceManagerView>("PlayDance", null, v =>
        {
            v.pauseButtonObj = Place<Transform>("Pause", null).gameObject;
            v.secondTipObj = Place<Transform>("Tip", v.transform).gameObject;
        });

        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.PlayDance);
        Host.Frames(20);
        // The pause button slides to x 75 during the 20 frames of the step change.
        Assert.Equal(75f, view.pauseButtonObj.transform.localPosition.x, 3);

        gameData.showEffectUISingal.Dispatch();
        Host.Frames(30);
        Assert.Equal(Vector3.zero, view.transform.localPosition);
        // Child 0 is the panel created for the effect category. It was added ahead of Tip, which
        // had been child 0 until then.
        Transform items = view.transform.GetChild(0);
        // The default category holds the three foot trails, in order.
        Assert.Equal(new[] { "Character_Foot_1", "Character_Foot_2", "Character_Foot_3" }, items.GetChild(0).Cast<Transform>().Select(item => item.name));
        Assert.Equal(-200f, items.localPosition.x, 3);

        // Choosing another category destroys the current panel. Destruction is deferred to the end
        // of a frame, so one frame passes before the checks.
        gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance, "UIPrefabs/Show_Effect_Audios");
        Host.Frames(1);
        Assert.True(items == null);
        Assert.Equal("Tip", view.transform.GetChild(0).name);
        // No frames pass here: the new trails panel starts at x 80, before any slide toward -200.
        gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance, "UIPrefabs/Show_Effect_Trails");
        Assert.Equal(80f, view.transform.GetChild(0).localPosition.x);

        // leaving the step and coming back brings the trails again
        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.Finished);
        // Re-entering the step and showing the effects UI again slides the new panel back to -200
        // within 30 frames.
        TallenorSignals.processDanceStepSignal.Dispatch(DanceStep.PlayDance);
        gameData.showEffectUISingal.Dispatch();
        Host.Frames(30);
        Assert.Equal(-200f, view.transform.GetChild(0).localPosition.x, 3);
    }

    static void SetStep(Component pView, DanceStep pStep = DanceStep.PlayDance)
    {
        // Works for views whose targetDanceStep is private or public. Views compare it with the
        // step of each item signal.
        pView.GetType().GetField("targetDanceStep", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).SetValue(pView, pStep);
    }

    [Fact]
    public void SelectedEffectsPlayAndAreRecordedWithTheirTime()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        GameRecordStateModel records = binder.GetInstance<GameRecordStateModel>();
        // a new show (the game data outlives the context)
        gameData.curRecordVideoData = new RecordVideoData();
        gameData.listRecordDanceEffect.Clear();
        gameData.EffectsScore = 0;
        // The girl's rig is Girl, then Hips, then Bone. The shadow effect below follows Bone by
        // name.
        GameCharacterController girl = Place<GameCharacterController>("Girl", null);
        Transform bone = Place<Transform>("Bone", Place<Transform>("Hips", girl.transform));
        bone.position = new Vector3(1, 0.5f, 2);
        // The effect views read the current character through this singleton field.
        GamePlayerDressController.Instance.mCurCharacterController = girl;
        AudioSource sound = null;
        Transform group = Place<Transform>("Group", Place<Transform>("Audios", Place<Transform>("Effects", null)));
        // The audio view sits under Effects/Audios/Group. Its AudioSource plays a clip loaded from
        // Resources.
        Place<PlayDanceAudioEffectView>("Audio_1", group, v => { SetStep(v); sound = Place<AudioSource>("Sound", v.transform, a => a.clip = Resources.Load<AudioClip>("Sounds/clap")); });
        ParticleSystem particles = null;
        Place<PlayDanceParticleEffectView>("Particle_1", null, v => { SetStep(v); particles = Place<ParticleSystem>("Fx", v.transform, p => p.playOnAwake = false); });
        ParticleSystem shadowFx = null;
        PlayDanceShadowEffectView shadow = Place<PlayDanceShadowEffectView>("Shadow_1", null, v =>
        {
            SetStep(v);
            v.isFollowPlayer = true;
            typeof(PlayDanceShadowEffectView).GetField("targetFollowName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(v, "Bone");
            shadowFx = Place<ParticleSystem>("Fx", v.transform);
        });
        // Each selection is recorded as "time,name", using this time index.
        gameData.curTimeIndex = 7;

        foreach (string tName in new[] { "Audio_1", "Particle_1", "Shadow_1" })
            gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, tName);
        Host.Frames(2);

        // All three selections are recorded with time index 7, in dispatch order.
        Assert.Equal(new[] { "7,Audio_1", "7,Particle_1", "7,Shadow_1" }, gameData.curRecordVideoData.danceEffectData);
        // Three distinct effects give a score of 80. Selecting Particle_1 again later leaves it at
        // 80.
        Assert.Equal(80, gameData.EffectsScore);
        Assert.Equal(3, records.ShowTeachStep);
        Assert.True(sound.isPlaying && particles.isPlaying && shadowFx.isPlaying);
        // The shadow takes the bone's x and z, but y 0, so it lies on the floor under the bone at
        // (1, 0.5, 2).
        Assert.Equal(new Vector3(1, 0, 2), shadow.transform.position);
        // Pausing stops the sound, and unpausing plays it again. Both happen directly on dispatch.
        gameData.pauseGameSignal.Dispatch(true);
        Assert.False(sound.isPlaying);
        gameData.pauseGameSignal.Dispatch(false);
        Assert.True(sound.isPlaying);
        // The stop signal halts both the sound and the particles.
        gameData.stopPlayDanceEffectSignal.Dispatch();
        Assert.False(sound.isPlaying || particles.isPlaying);

        gameData.curTimeIndex = 9;
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_1");
        Assert.True(particles.isPlaying);
        // A repeat selection is still recorded, with the new time index 9.
        Assert.Equal("9,Particle_1", gameData.curRecordVideoData.danceEffectData.Last());
        Assert.Equal(80, gameData.EffectsScore);
        // Neither Particle_2 nor Shadow_2 has a view here. Selecting them still stops Particle_1
        // and hides the shadow's effect, so a selection ends the playing effect of its own kind.
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_2");
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Shadow_2");
        Assert.False(particles.isPlaying || shadowFx.gameObject.activeSelf);
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_1");
        // Without any further selection, Particle_1 has stopped by the time 260 frames have
        // passed.
        Host.Frames(260);
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void SkateTrailFollowsTheFootOnTheIceAndFallsBackToTheDefault()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        Transform foot = Place<Transform>("Foot_L", Place<GameCharacterController>("Girl", null).transform);
        foot.position = new Vector3(1, 0.5f, 2);
        // The two prefabs are plain objects. The trail views instantiate them, and the assertions
        // count and track the copies.
        GameObject trailPrefab = Place<Transform>("Trail", null).gameObject, stonePrefab = Place<Transform>("IceStone", null).gameObject;
        // Both views follow Foot_L on the left. Only Character_Foot_1 is the default, which is
        // used again when a selected trail ends.
        PlayDanceTrailEffectView[] trails = new[] { "Character_Foot_1", "Character_Foot_2" }.Select(tName => Place<PlayDanceTrailEffectView>(tName, null, v =>
        {
            SetStep(v);
            v.isFollowPlayer = v.isLeft = true;
            v.isDefault = tName.EndsWith("1");
            v.workTime = 1;
            v.effectPrefab = trailPrefab;
            v.iceStonePrefab = stonePrefab;
            typeof(PlayDanceTrailEffectView).GetField("targetFollowName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(v, "Foot_L");
        })).ToArray();

        gameData.curTimeIndex = 3;
        // With the foot at height 0.5, the trail view moves under the foot at floor level but
        // creates no trail yet.
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Character_Foot_2");
        Host.Frames(2);
        Assert.Equal(new Vector3(1, 0, 2), trails[1].transform.position);
        Assert.Equal(0, trails[1].transform.childCount);
        // Lowering the foot to 0.05 counts as touching the ice. Within two frames a trail is
        // spawned, the left-foot flag is set, and an AutoFollowView tracks the foot.
        foot.position = new Vector3(1.5f, 0.05f, 2);
        Host.Frames(2);
        Transform trail = trails[1].transform.GetChild(0);
        Assert.True(gameData.leftFootSkating);
        Assert.Equal(foot, Object.FindObjectOfType<AutoFollowView>().followTrans);
        // Lifting the foot detaches the trail from the view at once, leaving it at the root, and
        // clears the flag.
        foot.position = new Vector3(2, 0.5f, 2);
        Host.Frames(1);
        Assert.Null(trail.parent);
        Assert.False(gameData.leftFootSkating);
        // After 50 frames the follower is gone, and the default trail has been recorded with the
        // earlier time index 3.
        Host.Frames(50);
        Assert.Null(Object.FindObjectOfType<AutoFollowView>());
        Assert.Equal("3,Character_Foot_1", gameData.curRecordVideoData.danceEffectData.Last());
        // Back on the ice, the default view spawns its own trail.
        foot.position = new Vector3(2, 0, 2);
        Host.Frames(2);
        Assert.Equal(1, trails[0].transform.childCount);
        // The detached trail is destroyed later on its own, while the default view keeps its
        // child.
        Host.Frames(200);
        Assert.True(trail == null);
        Assert.Equal(1, trails[0].transform.childCount);
    }

    [Fact]
    public void FinishedShowsTheRecordedPreviewThenTheVideoStepTakesACurtain()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        // 1 x 2 pixels: red above blue
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/preview.png", System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAACCAIAAAAW4yFwAAAADUlEQVR4nGP4zwAC/wEIAAH/2ZC7NQAAAABJRU5ErkJggg=="));
        gameData.curRecordVideoData.preViewTexturePath = "preview.png";
        var steps = new List<DanceStep>();
        // Records every step change, to show that the popup only advances after its sequence.
        TallenorSignals.processDanceStepSignal.AddListener(steps.Add);
        ShowFinalUIPopupViw popup = Place<ShowFinalUIPopupViw>("FinishedPopup", null, v =>
        {
            // The popup works as the Finished step and needs a TallenorUIPopupView on the same
            // object.
            v.targetDanceStep = DanceStep.Finished;
            v.gameObject.AddComponent<TallenorUIPopupView>();
            v.videoCaptureImage = Place<RawImage>("Capture", v.transform).gameObject;
            v.videoCaptureFlyImage = Place<RawImage>("Fly", v.transform).gameObject;
            v.topLeftParent.transform.position = new Vector3(-500, 300, 0);
            v.flashParticle.playOnAwake = false;
        }, "topLeftParent", "flashParticle");
        RawImage capture = popup.videoCaptureImage.GetComponent<RawImage>();
        GameObject fly = popup.videoCaptureFlyImage;
        ParticleSystem flash = popup.flashParticle;

        Host.Frames(2);
        Texture2D preview = (Texture2D)capture.texture;
        // GetPixels32 returns rows from the bottom, so the lower pixel, blue, comes first.
        Assert.Equal(new[] { new Color32(0, 0, 255, 255), new Color32(255, 0, 0, 255) }, preview.GetPixels32());
        // The fly image shares the same loaded texture object as the capture image.
        Assert.Same(preview, fly.GetComponent<RawImage>().texture);
        // The capture shows a band of the texture half its height, starting a quarter of the way
        // up.
        Assert.Equal(new Rect(0, 0.25f, 1, 0.5f), capture.uvRect);
        Host.Frames(60);
        Assert.True(flash.isPlaying);
        // 60 frames in, the flash is playing but no step has been sent yet.
        Assert.Empty(steps);
        Host.Frames(60);
        Assert.Contains("1.19", binder.GetInstance<TabTale.SoundManager>().playedSounds);
        // By 120 frames, the fly image has reached the top-left parent's world position and shrunk
        // to zero. Then ViewVideo has been sent and the popup destroyed.
        Assert.Equal(new Vector3(-500, 300, 0), fly.transform.position);
        Assert.Equal(Vector3.zero, fly.transform.localScale);
        Assert.Equal(new[] { DanceStep.ViewVideo }, steps);
        Assert.True(popup == null);

        popup = Place<ShowFinalUIPopupViw>("VideoPopup", null, v =>
        {
            v.targetDanceStep = DanceStep.ViewVideo;
        }, "previewVideoImage", "votingFansText", "tipShieldParent", "tipHandEffect");
        // The voting fans text is a whole number from 2000 to 5900.
        Assert.InRange(int.Parse(popup.votingFansText.text), 2000, 5900);
        // The curtain texture name joins "curtain_0" with the random video index chosen in
        // GameData.
        Assert.Equal("curtain_0" + gameData.curRandomVideoIndex, popup.previewVideoImage.texture.name);
        Assert.False(popup.tipHandEffect.activeSelf);
    }

    static ShowFinalUIPopupViw PlaceFinalScore(IInjectionBinder pBinder, SkatingType pType, int pTimes)
    {
        // Reads the private _data of the generic StateModel base by reflection. This lets the test
        // set the completion counts that the popup reads.
        GameRecordData tRecord = (GameRecordData)typeof(TabTale.StateModel<GameRecordData>).GetField("_data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pBinder.GetInstance<GameRecordStateModel>());
        // Both the sole and couple counts are set, so pTimes applies whichever skating type is
        // chosen.
        tRecord.showCompleteSoleTimes = tRecord.showCompleteCoupleTimes = pTimes;
        pBinder.GetInstance<GameData>().curSkatingType = pType;
        return Place<ShowFinalUIPopupViw>("FinalScorePopup", null, v =>
        {
            v.targetDanceStep = DanceStep.ShowFinalScore;
            // Three stars start at scale zero, so a star that grows shows an awarded cup.
            v.yellowStars = new[] { 1, 2, 3 }.Select(i => Place<Transform>("Star" + i, v.transform, t => t.localScale = Vector3.zero).gameObject).ToArray();
        }, "m_CloseButton", "totalScoreText", "m_StyleProcressImage", "m_FitnessProcressImage", "m_SkatingProcressImage", "m_PartnerProcresssImage",
            "m_StyleScroeText", "m_FitnessScoreText", "m_SkatingScoreText", "m_PartnerScoreText", "storeUIPanel", "effectPanel", "scorePanel", "centerpos");
    }

    [Fact]
    public void FinalScoreCountsTheTotalFillsTheBarsAndGivesCups()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        (gameData.styleScore, gameData.fitnessScore, gameData.danceScore, gameData.partnerScore) = (80, 70, 90, 50);
        var handled = new List<string>();
        TallenorSignals.tallenorUIButtonHandleNameSignal.AddListener(handled.Add);
        Place<ShowFinalUIPopupViw>("StorePopup", null, v => v.targetDanceStep = DanceStep.ShowStorePack);
        // Before the full version is owned, the refresh does nothing. Once it is owned, the store
        // popup closes itself.
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        Assert.Empty(handled);
        GameMainController.Instance.purchasedProducts.Add(GameProductId.FullVersion);
        TallenorSignals.refreshButtonRvSignal.Dispatch();
        Assert.Equal(new[] { "ShowStoreClose" }, handled);
        var names = new List<string>();
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(names.Add);

        // Zero completed shows leaves the cup count to the random draw.
        ShowFinalUIPopupViw popup = PlaceFinalScore(binder, SkatingType.Sole, 0);
        Host.Frames(200);

        Assert.False(popup.transform.Find("storeUIPanel").gameObject.activeSelf);
        // Each bar fills to its score divided by 100, so 80 gives 0.8. The shown total is 240.
        Assert.Equal("240", popup.transform.Find("totalScoreText").GetComponent<Text>().text);
        Assert.Equal(new[] { 0.8f, 0.7f, 0.9f, 0.5f }, new[] { "m_StyleProcressImage", "m_FitnessProcressImage", "m_SkatingProcressImage", "m_PartnerProcresssImage" }.Select(n => popup.transform.Find(n).GetComponent<Image>().fillAmount));
        Assert.Equal("90", popup.transform.Find("m_SkatingScoreText").GetComponent<Text>().text);
        int cups = gameData.getStarNum;
        Assert.InRange(cups, 1, 3);
        Assert.True(gameData.getStarNumFinish);
        Assert.Equal(new[] { "ChangeMedalPos" }, names);
        // Exactly as many stars grow past 0.9 as cups were awarded.
        Assert.Equal(cups, popup.yellowStars.Count(star => star.transform.localScale.x > 0.9f));
        // The analytics event carries the cup count in its Total entry.
        Assert.Equal(cups.ToString(), GamePluginManager.Instance.loggedEvents.Last(e => e.Key == "FirstTimeFlow_27_Competition_Dance_Result").Value["Total"]);
        Object.Destroy(popup.gameObject);
        Host.Frames(1);
        // Destroying the popup sends ShowFinalScoreClose once a frame has passed.
        Assert.Equal("ShowFinalScoreClose", names.Last());
    }

    [Fact]
    public void CupsFollowTheDrawUnlessTheFirstOrSecondShowSetsThem()
    {
        IInjectionBinder binder = Host.Boot();
        ShowFinalUIPopupViw popup = null;
        // Each case is skating type, completed shows, then the expected cups. On the first and
        // second shows the count is fixed: Sole gets 2 then 3, and Couple gets 1 then 2.
        foreach (var (tType, tTimes, tCups) in new[] { (SkatingType.Sole, 1, 2), (SkatingType.Sole, 2, 3), (SkatingType.Couple, 1, 1), (SkatingType.Couple, 2, 2) })
        {
            popup = PlaceFinalScore(binder, tType, tTimes);
            Host.Frames(100);
            Assert.Equal(tCups, binder.GetInstance<GameData>().getStarNum);
        }
        // a draw r of 0..99 gives 3 cups below pFirst, 1 above pFirst + pSecond, else 2
        Assert.All(Enumerable.Range(0, 200).Select(i => popup.RandomCupNumber(100, 0, 0)), cups => Assert.Equal(3, cups));
        // With pFirst = 0 and pFirst + pSecond = 99, no draw is below 0 or above 99, so every call
        // gives 2.
        Assert.All(Enumerable.Range(0, 200).Select(i => popup.RandomCupNumber(0, 99, 1)), cups => Assert.Equal(2, cups));
        // With pFirst + pSecond = 40, draws 41 to 99 give 1. Over 200 calls, at least one is
        // expected to do so.
        Assert.Contains(1, Enumerable.Range(0, 200).Select(i => popup.RandomCupNumber(0, 40, 60)));
    }

    static void Drag(GameObject pTarget, float pScreenX, float pScreenY)
    {
        // Begin, drag and end all use one event at the same screen point, so a drag is judged only
        // by where it ends.
        PointerEventData tData = new PointerEventData(EventSystem.current) { position = new Vector2(pScreenX, pScreenY) };
        ExecuteEvents.Execute(pTarget, tData, ExecuteEvents.beginDragHandler);
        ExecuteEvents.Execute(pTarget, tData, ExecuteEvents.dragHandler);
        ExecuteEvents.Execute(pTarget, tData, ExecuteEvents.endDragHandler);
    }

    [Fact]
    public void MedalGoesOnThePlateAndDraggedIntoItsBoxClosesTheMedalStep()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        (gameData.getStarNum, gameData.curSkatingType) = (3, SkatingType.Sole);
        // With orthographicSize set to half the screen height, one world unit equals one screen
        // pixel under this camera.
        Camera uiCamera = Place<Camera>("Camera_UI", null, c => (c.orthographic, c.orthographicSize) = (true, Screen.height / 2f));
        ShowFinalUIPopupViw popup = Place<ShowFinalUIPopupViw>("MedalPopup", uiCamera.transform, v =>
        {
            v.targetDanceStep = DanceStep.ShowMedal;
            v.grayBgUI.AddComponent<Image>();
            Place<Transform>("Slot", v.plateUI.transform).localPosition = new Vector3(0, -200, 0);
            // The medal box aims at the popup's centre point. The medal image is its child, so the
            // box is what moves.
            v.medalImage = Place<Image>("Medal", Place<ShowDragMedalUIView>("MedalBox", v.transform, m => m.targetPoint = v.centerPoint.transform).transform);
            v.medalImage.transform.parent.gameObject.AddComponent<Image>();
            v.medalImage1 = Place<Image>("Medal1", v.medalImage.transform.parent);
        }, "grayBgUI", "plateUI", "centerPoint", "moveParent");
        var tip = new List<Vector3[]>();
        gameData.showFeedTipHandSignal.AddListener((id, loop, path) => tip.Add(path));
        var handled = new List<string>();
        TallenorSignals.tallenorUIButtonHandleNameSignal.AddListener(handled.Add);
        GameObject medal = popup.medalImage.transform.parent.gameObject;
        Host.Frames(80);

        // Three cups give the gold medal, and the second medal image stays hidden for a Sole show.
        Assert.Equal("medal_gold", popup.medalImage.sprite.name);
        Assert.False(popup.medalImage1.gameObject.activeSelf);
        Assert.Equal(-138f, popup.plateUI.transform.localPosition.x, 3);
        Assert.Equal(popup.plateUI.transform.GetChild(0).position, medal.transform.position);
        // After 80 frames the box sits on the plate's slot at 0.3 scale, and the hint hand shows
        // one path from the medal to the centre.
        Assert.Equal(0.3f, medal.transform.localScale.x, 3);
        Assert.Equal(new[] { medal.transform.position, popup.centerPoint.transform.position }, tip.Single());

        // Dropping 300 pixels right of the centre is too far from the target, so the box returns
        // to the slot.
        Drag(medal, Screen.width / 2 + 300, Screen.height / 2);
        Assert.Equal(popup.plateUI.transform.GetChild(0).position, medal.transform.position);
        Assert.Empty(handled);
        // Dropping 20 right and 10 below the centre is close enough. The box shrinks to zero and
        // the step closes.
        Drag(medal, Screen.width / 2 + 20, Screen.height / 2 - 10);
        Assert.Equal(Vector3.zero, medal.transform.localScale);
        Assert.True(EventSystem.current.enabled);
        Assert.Equal(new[] { "ShowMedalClose" }, handled);
        Host.Frames(20);
        // Afterwards the plate slides from -138 to -450.
        Assert.Equal(-450f, popup.plateUI.transform.localPosition.x, 3);
    }

    [Fact]
    public void NothingIsRecordedForAnotherStepWhileEffectsAreOffOrWhileTheRecordPlays()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        (gameData.curRecordVideoData, gameData.EffectsScore) = (new RecordVideoData(), 0);
        gameData.listRecordDanceEffect.Clear();
        ParticleSystem particles = null;
        Place<PlayDanceParticleEffectView>("Particle_1", null, v => { SetStep(v); particles = Place<ParticleSystem>("Fx", v.transform, p => p.playOnAwake = false); });

        // Ignored because the view belongs to PlayDance.
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.DesignDance, "Particle_1");
        gameData.canPlayDanceEffect = false;
        // Ignored because effects are turned off.
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_1");
        gameData.canPlayDanceEffect = true;
        bool played = particles.isPlaying;
        gameData.isPlayingRecord = true;
        // Plays the effect, but nothing is recorded while a record is playing back.
        gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, "Particle_1");
        gameData.isPlayingRecord = false;

        Assert.False(played);
        Assert.True(particles.isPlaying);
        Assert.Empty(gameData.curRecordVideoData.danceEffectData);
        Assert.Equal(0, gameData.EffectsScore);
    }

    [Fact]
    public void RosesRainTowardTheCharacterUntilStoppedAndAreCleared()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        Transform root = Place<Transform>("CharacterRoot", null);
        root.position = new Vector3(5, 0, 5);
        // Roses aim at the character root read from this controller, at (5, 0, 5).
        binder.GetInstance<GamePlayerDressController>().mCharacterRootTrans = root;
        ShowDropRoseView view = Place<ShowDropRoseView>("Roses", null, v => v.rosePrefab = Place<BoxCollider>("Rose", null).gameObject);

        // The rose signal's value selects the action: 0 starts dropping, 1 stops, 2 clears.
        gameData.showEffectRoseSingal.Dispatch(0);
        Host.Frames(100);
        gameData.showEffectRoseSingal.Dispatch(1);
        int count = view.transform.childCount;
        // After 100 frames of dropping, from 4 to 21 roses exist.
        Assert.InRange(count, 4, 21);
        Host.Frames(110);
        // Stopping ends new drops, and within 110 more frames each rose lies at height 0.1, within
        // 1.5 of the root on x and z.
        Assert.Equal(count, view.transform.childCount);
        Assert.All(view.transform.Cast<Transform>(), rose =>
        {
            Assert.Equal(0.1f, rose.position.y, 3);
            Assert.InRange(rose.position.x, 3.5f, 6.5f);
            Assert.InRange(rose.position.z, 3.5f, 6.5f);
        });
        gameData.showEffectRoseSingal.Dispatch(2);
        Host.Frames(1);
        // Clearing removes all roses after one frame, as destruction is deferred.
        Assert.Equal(0, view.transform.childCount);
    }

    [Fact]
    public void AwardsRigPlaysThePosesAndTheAwardOnEveryAnimatorAndSetsBothFlags()
    {
        Host.Boot();
        Animator[] animators = Enumerable.Range(0, 5).Select(i => Place<Animator>("Anim" + i, null)).ToArray();
        AwardEntity award = new AwardEntity { girlAnim = animators[0], boyAnim = animators[1], flowerAnim = animators[2], girlMedalAnim = animators[3], boyMedalAnim = animators[4] };
        // Each action must put all five animators into the given state. The idle pose index
        // chooses which pose.
        foreach (var (tPlay, tState) in new (System.Action, string)[] { (() => award.PlayIdleAnim(0), "awards_pose03"), (() => award.PlayIdleAnim(2), "awards_pose02"), (award.PlayAward, "awards") })
        {
            tPlay();
            Assert.All(animators, anim => Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName(tState)));
        }
        GameCharacterController[] rigs = new[] { "Girl", "Boy" }.Select(tName => Place<GameCharacterController>(tName, null, c =>
        {
            c.mCharacterTrans = Place<Transform>("Body", c.transform);
            // The flag renderer sits under the rig's body transform. SetCountryFlag reaches the
            // girl directly and the boy through his role entity's dress.
            Place<MeshRenderer>("CountryFlag", c.mCharacterTrans).material = Resources.Load<Material>("Materials/flag");
        })).ToArray();
        (award.girlCtrl, award.boyEntity) = (rigs[0], new RoleEntity { dress = rigs[1] });
        award.SetCountryFlag("flag_fr");
        Assert.All(rigs, rig => Assert.Equal("flag_fr", rig.GetComponentInChildren<MeshRenderer>().material.mainTexture.name));
    }
}

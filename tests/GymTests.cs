/*
 * Tests for the Gym scene: helpers rebuild the scene's objects by hand, fill its private fields by
 * reflection, then drive it with signals, pointer events and stepped frames, and check game data,
 * UI text, animator states and emitted signals. Each test starts with Host.Boot, so no state
 * carries from one test to the next. PlaceGym must run after the boot because it reads GameData
 * from the binder, and StartWorkout adds grade selection and the countdown on top of PlaceGym. A
 * frame is 0.02 s of game time, so 50 frames make one second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GymTests
{
    /// <summary>
    /// Makes a bare named GameObject under pParent; the caller adds whatever components the scene
    /// file would hold.
    /// </summary>
    static GameObject Child(GameObject pParent, string pName)
    {
        GameObject tChild = new GameObject(pName);
        tChild.transform.SetParent(pParent.transform);
        return tChild;
    }

    /// <summary>
    /// Returns the added component rather than the object, so callers that need the GameObject go
    /// through .gameObject.
    /// </summary>
    static T Child<T>(GameObject pParent, string pName) where T : Component
    {
        return Child(pParent, pName).AddComponent<T>();
    }

    // a serialized field of the scene file, or a private value the job changes
    static object Field(object pTarget, string pName, object pValue = null)
    {
        // Only non-public instance fields declared on the runtime type are searched; a wrong name
        // leaves tField null and the next call on it throws.
        FieldInfo tField = pTarget.GetType().GetField(pName, BindingFlags.NonPublic | BindingFlags.Instance);
        // A null pValue means read only, so this helper cannot write null into a field; the value
        // read back after any write is returned either way.
        if (pValue != null)
            tField.SetValue(pTarget, pValue);
        return tField.GetValue(pTarget);
    }

    // The host builds the Gym scene as its file holds it: the manager with its three games and the HUD it points at, the gold fly.
    static GYMSceneManager PlaceGym(IInjectionBinder pBinder)
    {
        // The scene ID goes into GameData before the root is activated, so it is already set when
        // the manager's Awake and Start run.
        pBinder.GetInstance<GameData>().CurSceneID = GameSceneID.Gym;
        GameObject tRoot = new GameObject("GYMSceneManager");
        // Unity does not run Awake or OnEnable on components of an inactive object, so the manager
        // starts only after SetActive(true) below, once every reference it uses is assigned.
        tRoot.SetActive(false);
        GYMSceneManager tManager = tRoot.AddComponent<GYMSceneManager>();
        tManager.targetAnimatorController = Resources.Load<RuntimeAnimatorController>("GymCharacterController");
        GameObject tCountDown = Child<RectTransform>(tRoot, "CountDown").gameObject;
        // Starts hidden; the entry test expects it to be shown once the description popup closes.
        tCountDown.SetActive(false);
        tCountDown.AddComponent<Image>();
        // Only the array length is given: four slots, each null.
        tCountDown.AddComponent<GYMCountDownView>().countDownSprites = new Sprite[4];
        // The three game components sit on the manager's own GameObject, which is how the tests
        // reach them with GetComponent.
        tRoot.AddComponent<GYMJumpGame>().countDown = tCountDown;
        tRoot.AddComponent<GYMBalanceGame>();
        tRoot.AddComponent<GYMRotateGame>();
        // These names must match the manager's private field names exactly, because Field looks
        // them up by string.
        foreach (string tName in new[] { "CombooButPanel", "m_PausePanle" })
            Field(tManager, tName, Child(tRoot, tName));
        // These three carry Text components because the combo test reads their text back.
        foreach (string tName in new[] { "CombooPanel", "ScorePanel", "PerfectPanel" })
            Field(tManager, tName, Child<Text>(tRoot, tName).gameObject);
        tManager.TopPanel = Child(tRoot, "TopPanel");
        tManager.btnHome = Child(tRoot, "GymBtnHome");
        tManager.btnPause = Child(tRoot, "GymBtnPause");
        tManager.btmTalk = Child(tRoot, "BtmTalk");
        // Starts 300 below its parent; the gold test expects y to be 0 after
        // FinishedStarCompleteSignal.
        tManager.btmTalk.transform.localPosition = new Vector3(0, -300, 0);
        tManager.nextButton = Child(tRoot, "NextButton");
        tManager.bubble = Child(tRoot, "Bubble");
        tManager.bubbleImage = tManager.bubble.AddComponent<Image>();
        tManager.bubbleImage.sprite = Resources.Load<Sprite>("Sprites/gym_bubble");
        tManager.showSprite = Resources.Load<Sprite>("Sprites/show_bubble");
        // Sprites in clinic, spa, hair-salon order; the gold test maps the index of the shown
        // sprite to scene IDs and localisation keys in that same order.
        tManager.bubbleSprites = new[] { "clinic", "spa", "hairsalon" }.Select(name => Resources.Load<Sprite>("Sprites/bubble_" + name)).ToArray();
        tManager.nextSceneText = Child<Text>(tManager.bubble, "Text");
        tManager.woman = Child<Image>(tManager.bubble, "Woman");
        // The gold fly sits under its own root, not under the manager; the gold test finds spawned
        // gold by the name Anchor_Middle.
        GameObject tAnchor = new GameObject("Anchor_Middle");
        GymGoldFlyView tFly = Child(tAnchor, "GoldFly").AddComponent<GymGoldFlyView>();
        tFly.flyToTarget = Child(tAnchor, "ScoreBar");
        tFly.flyToTarget.transform.position = new Vector3(400, 300, 0);
        // Activation runs Awake and OnEnable; the two frames after it let Start and a first Update
        // run before the test acts.
        tRoot.SetActive(true);
        Host.Frames(2);
        return tManager;
    }

    // the grade is chosen and the description closed; the countdown runs
    static GYMSceneManager StartWorkout(IInjectionBinder pBinder, GYMGrade pGrade)
    {
        GYMSceneManager tManager = PlaceGym(pBinder);
        // The grade is written before GymSelectGrade is dispatched, which skips the popup's
        // buttons, and the description is closed through the button-name signal rather than a
        // pointer event.
        pBinder.GetInstance<GameData>().GymCrtGrade = pGrade;
        TallenorSignals.GymSelectGrade.Dispatch();
        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("GymDescCloseButton");
        // 162 frames are 3.24 s of game time, left for the countdown that starts when the
        // description closes.
        Host.Frames(162);
        return tManager;
    }

    static void Down(GameObject pTarget)
    {
        // Fires only the pointer-down handler; no up or click follows, and down alone is what the
        // targets score on in these tests.
        ExecuteEvents.Execute(pTarget, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
    }

    static void Until(Func<bool> pDone, Action pEachFrame = null)
    {
        // At most 5000 frames, which is 100 s; pEachFrame runs before each step, so its actions
        // land while the condition is still false.
        for (int i = 0; i < 5000 && !pDone(); i++)
        {
            pEachFrame?.Invoke();
            Host.Frames(1);
        }
        // Fails the test if the cap was reached before the condition held.
        Assert.True(pDone());
    }

    static T Spawn<T>(GameObject pPanel, string pPrefab)
    {
        return GYMSceneManager.AddChild(pPanel, Resources.Load(pPrefab) as GameObject).GetComponent<T>();
    }

    [Fact]
    public void EnterTheGymAndChooseTheDifficulty()
    {
        IInjectionBinder binder = Host.Boot();
        GYMSceneManager manager = PlaceGym(binder);
        GameData gameData = binder.GetInstance<GameData>();
        ModalityManager modals = (ModalityManager)binder.GetInstance<IModalityManager>();
        GameCharacterController girl = binder.GetInstance<GamePlayerDressController>().mCurCharacterController;
        // The manager's animator controller is put on the character, and the rotate game is handed
        // that same Animator.
        Assert.Same(manager.targetAnimatorController, girl.GetComponent<Animator>().runtimeAnimatorController);
        Assert.Same(girl.GetComponent<Animator>(), manager.GetComponent<GYMRotateGame>().charaterAnimator);
        Assert.Equal(0.04f, girl.mCharacterRootTrans.localPosition.y);
        AppModalView popup = Assert.Single(modals.openModals);
        Assert.Equal("UIPrefabs/GYMSelectGradePrefab", popup.handle.prefabPath);

        // Normal is pressed and released before Hard; the checks below show that only the first
        // choice counts: grade Normal and a single logged event.
        foreach (string grade in new[] { "Normal", "Hard" })
        {
            Down(popup.transform.Find(grade).gameObject);
            ExecuteEvents.Execute(popup.transform.Find(grade).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
        }
        Host.Frames(1);

        Assert.Equal(GYMGrade.Normal, gameData.GymCrtGrade);
        // Values the Normal grade is expected to set; its analytics label is "Medium".
        Assert.Equal(30, Field(manager, "DoubleButtonRatio"));
        Assert.Equal(1.0667f, Field(manager, "delayTime"));
        Assert.Single(binder.GetInstance<GamePluginManager>().loggedEvents, e => e.Key == "Gym_choose_difficulty_PopUp_selected" && (string)e.Value["Difficulty"] == "Medium");
        AppModalView desc = Assert.Single(modals.openModals);
        Assert.Equal("UIPrefabs/GYMDescPanel", desc.handle.prefabPath);

        ExecuteEvents.Execute(desc.transform.Find("GymDescCloseButton").gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Host.Frames(1);

        // After closing: countdown shown, home button hidden, pause button shown.
        Assert.True(manager.GetComponent<GYMJumpGame>().countDown.activeSelf);
        Assert.False(manager.btnHome.activeSelf);
        Assert.True(manager.btnPause.activeSelf);
    }

    [Fact]
    public void TheWorkoutSpawnsTargetsAtTheDataPositionsWhileAllowed()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        Transform panel = ((GameObject)Field(PlaceGym(binder), "CombooButPanel")).transform;
        gameData.GymCrtGrade = GYMGrade.Hard;
        TallenorSignals.GymSelectGrade.Dispatch();
        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("GymDescCloseButton");
        // 155 frames are 3.1 s; no target has spawned yet.
        Host.Frames(155);
        Assert.Equal(0, panel.childCount);

        // 100 more frames, 5.1 s in all, bring exactly two targets.
        Host.Frames(100);

        Assert.True(gameData.isCanCreateGymBtn);
        Assert.Equal(2, panel.childCount);
        // GymButtonData maps "One" to [x, y] arrays for single targets and "Two" to [x1, y1, x2,
        // y2] arrays for double targets.
        var positions = LitJson.JsonMapper.ToObject<Dictionary<string, List<float[]>>>(Resources.Load<TextAsset>("GymButtonData").text);
        foreach (Transform target in panel)
        {
            // A DanceSceneButton has one DanceButton child; anything else is taken as a double
            // with DanceButton1 and DanceButton2.
            Transform[] buttons = target.GetComponent<DanceSceneButton>() != null
                ? new[] { target.Find("DanceButton") } : new[] { target.Find("DanceButton1"), target.Find("DanceButton2") };
            float[] place = buttons.SelectMany(button => new[] { button.localPosition.x, button.localPosition.y }).ToArray();
            // Float values are compared exactly, so each target must sit on a position taken as it
            // stands from the data.
            Assert.Contains(positions[buttons.Length == 1 ? "One" : "Two"], data => data.SequenceEqual(place));
        }

        // With the flag cleared, 50 more frames spawn nothing new.
        gameData.isCanCreateGymBtn = false;
        Host.Frames(50);
        Assert.Equal(2, panel.childCount);
    }

    [Fact]
    public void ATapScoresByTheRingSizeAndAnUntappedTargetIsAMiss()
    {
        Host.Boot();
        GameObject panel = new GameObject("CombooButPanel");
        var clicks = new List<int>();
        var sent = new List<int>();
        int perfects = 0, misses = 0;
        // Only the score is kept from GymClickButtonSignal; the position argument is ignored.
        TallenorSignals.GymClickButtonSignal.AddListener((score, pos) => clicks.Add(score));
        TallenorSignals.GymShowSendScoreSignal.AddListener(sent.Add);
        TallenorSignals.GymClickPerfectSignal.AddListener(() => perfects++);
        TallenorSignals.GymMissSignal.AddListener(() => misses++);
        // Six single targets at one position, all started together at speed 1.
        DanceSceneButton[] targets = Enumerable.Range(0, 6).Select(i => Spawn<DanceSceneButton>(panel, "Catwalk_Button_One")).ToArray();
        foreach (DanceSceneButton target in targets)
        {
            target.SetButtonPosition(new TallenorDanceOneButtonClickData(-300, 150), true, new Vector3(400, 300, 0));
            target.SetAnimSpeed(1f);
        }

        // the ring shrinks from 2 to 0 over the 2 s clip: tapped at 1.6, 0.8, 0.5, 0.24 and 0.1
        int frame = 0;
        // Tap frames are absolute: each step runs the gap since the last tap, e.g. 60 - 20 = 40
        // frames. targets[clicks.Count] is the next untapped target, since each tap adds one
        // click.
        foreach (int tapFrame in new[] { 20, 60, 75, 88, 95 })
        {
            Host.Frames(tapFrame - frame);
            frame = tapFrame;
            Down(targets[clicks.Count].mButtonObj);
        }
        // targets[0] is pressed a second time; clicks stays at five, so a tapped target scores no
        // more.
        Down(targets[0].mButtonObj);
        // 60 more frames reach 3.1 s, past the 2 s clip, so the sixth target, never tapped, ends
        // as a miss.
        Host.Frames(60);

        // Ring size to score, from the taps above: 1.6 gives 40, 0.8 gives 45, 0.5 gives 50 (the
        // one perfect), 0.24 gives 45, 0.1 gives 40.
        Assert.Equal(new[] { 40, 45, 50, 45, 40 }, clicks);
        Assert.Equal(1, perfects);
        Assert.True(targets[2].mScorePerfect.activeSelf);
        Assert.True(targets[5].mScoreMiss.activeSelf);
        Assert.Equal(1, misses);
        // Every target reports a score, including 0 for the miss.
        Assert.Equal(new[] { 0, 40, 40, 45, 45, 50 }, sent.OrderBy(score => score));
        Host.Frames(50);
        // 50 frames later all six targets have been removed from the panel.
        Assert.Equal(0, panel.transform.childCount);
    }

    [Fact]
    public void ADoubleTargetWithOneButtonLeftCountsOneMissAndOneHitEarlyOneLateNone()
    {
        Host.Boot();
        GameObject panel = new GameObject("CombooButPanel");
        var sent = new List<int>();
        int misses = 0;
        TallenorSignals.GymShowSendScoreSignal.AddListener(sent.Add);
        TallenorSignals.GymMissSignal.AddListener(() => misses++);
        // Each call spawns a fresh double target with buttons at (-100, 0) and (100, 0), started
        // at speed 1.
        Func<DanceSceneDoubleButton> place = () =>
        {
            DanceSceneDoubleButton tTarget = Spawn<DanceSceneDoubleButton>(panel, "Catwalk_Button_Double");
            tTarget.setButtonPosition(new TallenorDanceTwoButtonClickData(-100, 0, 100, 0), true, new Vector3(400, 300, 0));
            tTarget.SetAnimSpeed(1f);
            return tTarget;
        };
        DanceSceneDoubleButton target = place();

        // Button 1 is tapped at 0.4 s; button 2 is left until the target ends.
        Host.Frames(20);
        Down(target.mButton1Obj);
        Host.Frames(90);

        // Each button reports its own score: 40 for the tap and 0 for the untouched button, which
        // is the one miss.
        Assert.Equal(1, misses);
        Assert.Equal(new[] { 0, 40 }, sent.OrderBy(score => score));
        // The miss marker shows over button 2 only.
        Assert.True(target.mScoreMiss[1].activeSelf);
        Assert.False(target.mScoreMiss[0].activeSelf);
        // The Flash child's x scale is checked to four decimal places against 200/479, about
        // 0.4175.
        Assert.Equal(200f / 479f, target.transform.Find("Flash").localScale.x, 4);

        // button 2 hit early, button 1 late (less than a second before the target ends)
        sent.Clear();
        target = place();
        Host.Frames(20);
        // Button 2 at 0.4 s, then button 1 at 1.6 s; 60 more frames end the target.
        Down(target.mButton2Obj);
        Host.Frames(60);
        Down(target.mButton1Obj);
        Host.Frames(60);

        // Still one miss: hitting both buttons adds none.
        Assert.Equal(1, misses);
        Assert.Equal(new[] { 40, 50 }, sent.OrderBy(score => score));
        // Unity's overloaded == is true for a destroyed object, so this checks the target was
        // removed.
        Assert.True(target == null);
    }

    [Fact]
    public void HitsRaiseTheComboAndScoreAndAMissResetsTheCombo()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        // Reset before the scene is placed, so the max combo checked below comes only from this
        // test.
        gameData.MaxCombooNum = 0;
        GYMSceneManager manager = PlaceGym(binder);
        gameData.GymCrtGrade = GYMGrade.Easy;
        var stars = new List<int>();
        TallenorSignals.GymGenerateStarSignal.AddListener((value, pos) => stars.Add(value));
        Text combo = ((GameObject)Field(manager, "CombooPanel")).GetComponent<Text>();
        Text score = ((GameObject)Field(manager, "ScorePanel")).GetComponent<Text>();
        Text perfect = ((GameObject)Field(manager, "PerfectPanel")).GetComponent<Text>();

        foreach (int hit in new[] { 40, 50, 45 })
            TallenorSignals.GymClickButtonSignal.Dispatch(hit, Vector3.zero);
        TallenorSignals.GymClickPerfectSignal.Dispatch();
        TallenorSignals.GymShowSendScoreSignal.Dispatch(45);
        Host.Frames(20);

        // Combo 3 from three hits, score 40 + 50 + 45 = 135, and one perfect.
        Assert.Equal(("3", "135", "1"), (combo.text, score.text, perfect.text));
        // Each hit makes a star worth 3.
        Assert.Equal(new[] { 3, 3, 3 }, stars);

        TallenorSignals.GymMissSignal.Dispatch();
        TallenorSignals.GymClickButtonSignal.Dispatch(40, Vector3.zero);
        Host.Frames(1);

        // The miss resets the combo, so one more hit gives combo 1 while max stays 3; score 135 +
        // 40 = 175.
        Assert.Equal((1, 3, 175, 1), (gameData.CombooNum, gameData.MaxCombooNum, gameData.ScoreNum, gameData.PerfectNum));
        Assert.Equal("1", combo.text);
        // Four hits at 3 gold each: 4 × 3 = 12.
        Assert.Equal(12, Field(manager, "goldScore"));
    }

    [Fact]
    public void EachStageFailsOnThreeMissesAndTheGoldScoreMovesTheGamesOn()
    {
        IInjectionBinder binder = Host.Boot();
        GYMSceneManager manager = StartWorkout(binder, GYMGrade.Easy);
        GameData gameData = binder.GetInstance<GameData>();
        Animator girl = binder.GetInstance<GamePlayerDressController>().mCurCharacterController.GetComponent<Animator>();
        Transform panel = ((GameObject)Field(manager, "CombooButPanel")).transform;
        Func<string, bool> inState = state => girl.GetCurrentAnimatorStateInfo(0).IsName(state);
        string[] wins = { "gym_jump_win", "gym_balance_win", "gym_rotate_win" };
        var winningHits = new List<int>();
        int hits = 0;
        TallenorSignals.GymClickButtonSignal.AddListener((score, pos) =>
        {
            hits++;
            // Records the running hit count when a hit lands while the girl is in the current
            // stage's win state, once per stage.
            if (winningHits.Count < 3 && inState(wins[winningHits.Count]))
                winningHits.Add(hits);
        });
        // the player taps every target on the screen
        Action tapAll = () =>
        {
            foreach (DanceSceneButton one in panel.GetComponentsInChildren<DanceSceneButton>())
                Down(one.mButtonObj);
            foreach (DanceSceneDoubleButton two in panel.GetComponentsInChildren<DanceSceneDoubleButton>())
            {
                Down(two.mButton1Obj);
                Down(two.mButton2Obj);
            }
        };
        Assert.True(inState("gym_jump_start"));

        foreach (string stage in new[] { "jump", "balance", "rotate" })
        {
            // three targets left: the fail, then the stage starts again
            Until(() => inState("gym_" + stage + "_drop"));
            // Target spawning is off while the fail plays.
            Assert.False(gameData.isCanCreateGymBtn);
            Until(() => gameData.isCanCreateGymBtn);
            // every target tapped: the stage is won at 33, 66 or 100 gold (3 a hit), and the next one starts after the hand-over
            Until(() => inState("gym_" + stage + "_win"), tapAll);
            float won = Time.time;
            if (stage == "rotate")
                break;
            // Taps continue through the hand-over, and any hits there count toward the next stage.
            Until(() => inState(stage == "jump" ? "gym_balance_start" : "gym_rotate_start"), tapAll);
            float handOver = stage == "jump" ? 3.5f : 2.3f;
            // Hand-over of 3.5 s after the jump win and 2.3 s after the balance win, give or take
            // 0.05 s (2.5 frames).
            Assert.InRange(Time.time - won, handOver - 0.05f, handOver + 0.05f);
        }
        // At 3 gold a hit: 11 × 3 = 33, 22 × 3 = 66, and 34 × 3 = 102, the first count to reach
        // 100.
        Assert.Equal(new[] { 11, 22, 34 }, winningHits);
        Assert.Contains(CustomSoundMapping.Map.GymPlayDrop[0], binder.GetInstance<SoundManager>().playedSounds);
        Assert.True(manager.btnHome.activeSelf);
        Assert.False(manager.TopPanel.activeSelf);
        // 140 frames (2.8 s) after the rotate win: the achievement is recorded, the panel is empty
        // and the rotate game component is gone.
        Host.Frames(140);
        Assert.Equal(1, binder.GetInstance<GameRecordStateModel>().GetInt("GymAchievements"));
        Assert.Equal(0, panel.childCount);
        Assert.Null(manager.GetComponent<GYMRotateGame>());
    }

    [Fact]
    public void AStageWonWhileItsFailPlaysDoesNotStartAgain()
    {
        IInjectionBinder binder = Host.Boot();
        GYMSceneManager manager = PlaceGym(binder);
        GameData gameData = binder.GetInstance<GameData>();
        // dynamic lets LaunchGame and TerminateGame resolve on each concrete game type at run
        // time.
        foreach (dynamic game in new GameView[] { manager.GetComponent<GYMJumpGame>(), manager.GetComponent<GYMBalanceGame>(), manager.GetComponent<GYMRotateGame>() })
        {
            game.LaunchGame();
            Until(() => gameData.isCanCreateGymBtn);
            // Three misses fail the stage, which turns spawning off.
            for (int i = 0; i < 3; i++)
                TallenorSignals.GymMissSignal.Dispatch();
            Until(() => !gameData.isCanCreateGymBtn);
            Host.Frames(50);
            // The game ends one second into its fail; 250 more frames (5 s) must not turn spawning
            // back on.
            game.TerminateGame();
            Host.Frames(250);
            Assert.False(gameData.isCanCreateGymBtn);
        }
    }

    [Fact]
    public void GoldFliesToTheScoreBarAndCompletesTheScene()
    {
        IInjectionBinder binder = Host.Boot();
        GYMSceneManager manager = PlaceGym(binder);
        var landed = new List<int>();
        TallenorSignals.GoldFlyToScoreBarFinishSignal.AddListener(landed.Add);

        TallenorSignals.GymGenerateStarSignal.Dispatch(3, new Vector3(10, 20, 0));
        // Spawned gold is named GYMGold(Clone) under Anchor_Middle and starts at the given
        // position.
        Transform star = GameObject.Find("Anchor_Middle").transform.Find("GYMGold(Clone)");
        Assert.Equal(new Vector3(10, 20, 0), star.position);
        Host.Frames(10);
        Assert.Empty(landed);
        // Gold lands between 10 and 16 frames (0.2 to 0.32 s), reports its value of 3 and is
        // destroyed.
        Host.Frames(6);
        Assert.Equal(new[] { 3 }, landed);
        Assert.True(star == null);

        // 33 more stars of 3 bring the total that has flown to 3 + 99 = 102.
        for (int i = 0; i < 33; i++)
            TallenorSignals.GymGenerateStarSignal.Dispatch(3, Vector3.zero);
        Host.Frames(20);

        Assert.True(manager.nextButton.activeSelf);
        // The bubble sprite chosen for the next scene picks, by the same index, the scene ID and
        // localised text checked below.
        int bubble = Array.IndexOf(manager.bubbleSprites, manager.bubbleImage.sprite);
        Assert.Equal(new[] { GameSceneID.Clinic, GameSceneID.Spa, GameSceneID.HairSalon }[bubble], manager.nextSceneId);
        Assert.Equal(GameLocalization.Get(new[] { "txt_traning_to_clinic", "txt_traning_to_spa", "txt_traning_to_hairsalon" }[bubble]), manager.nextSceneText.text);

        // Finishing the star sequence brings btmTalk up from -300 to 0.
        TallenorSignals.FinishedStarCompleteSignal.Dispatch();
        Host.Frames(20);
        Assert.Equal(0f, manager.btmTalk.transform.localPosition.y);
    }

    [Fact]
    public void PauseResumeBackKeyAndHome()
    {
        IInjectionBinder binder = Host.Boot();
        Input.multiTouchEnabled = false;
        GYMSceneManager manager = StartWorkout(binder, GYMGrade.Easy);
        // Starting the workout switches multi-touch on; going home switches it off again.
        Assert.True(Input.multiTouchEnabled);
        SoundManager sound = binder.GetInstance<SoundManager>();
        Transform pausePanel = ((GameObject)Field(manager, "m_PausePanle")).transform;
        var loads = new List<GameSceneID>();
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);

        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("GymBtnPause");
        float paused = Time.time;
        Host.Frames(10);
        // Paused: time scale 0, pause panel at scale 1, and Time.time frozen over the 10 frames.
        Assert.Equal((0f, 1f, paused), (Time.timeScale, pausePanel.localScale.x, Time.time));
        Assert.False(sound.loopingSounds.ContainsKey(SoundLayer.Music));

        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("GymBtnPlay");
        // Play undoes the pause at once, with no frame in between, and the music loop resumes.
        Assert.Equal((1f, 0f), (Time.timeScale, pausePanel.localScale.x));
        Assert.Equal(new[] { "activities" }, sound.loopingSounds[SoundLayer.Music]);

        // Losing focus pauses; Escape then resumes, and a second Escape pauses again.
        Engine.ApplicationFocus(false);
        Assert.Equal(0f, Time.timeScale);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Engine.PressKey(KeyCode.Escape);
        Host.Frames(1);
        Assert.Equal(0f, Time.timeScale);

        TallenorSignals.tallenorUIButtonNameSignal.Dispatch("GymBtnHome");
        // Home loads Map and restores time scale, touch mode, the character's root position and
        // the grade.
        Host.FinishSceneChange(binder);

        Assert.Equal(new[] { GameSceneID.Map }, loads);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Input.multiTouchEnabled);
        Assert.Equal(Vector3.zero, binder.GetInstance<GamePlayerDressController>().mCurCharacterController.mCharacterRootTrans.localPosition);
        Assert.Equal(GYMGrade.None, binder.GetInstance<GameData>().GymCrtGrade);
    }

    [Fact]
    public void ResultPopupShowsTheRecordsAndItsButtonsLoadTheirScenes()
    {
        IInjectionBinder binder = Host.Boot();
        GameData gameData = binder.GetInstance<GameData>();
        (gameData.MaxCombooNum, gameData.ScoreNum, gameData.PerfectNum) = (7, 350, 4);
        var loads = new List<GameSceneID>();
        binder.GetInstance<GameLoadLevelSignal>().AddListener(loads.Add);
        // as the popup's prefab holds it
        GameObject popup = new GameObject("GYMResultPopup");
        popup.SetActive(false);
        GYMResultView view = popup.AddComponent<GYMResultView>();
        view.txtTime = Child<Text>(popup, "Time");
        view.txtScore = Child<Text>(popup, "Score");
        view.txtCal = Child<Text>(popup, "Cal");
        GameObject yes = Child<TallenorUIButtonView>(popup, "GYMResultYesBtn").gameObject;
        GameObject home = Child<TallenorUIButtonView>(popup, "GYMResultHomeBtn").gameObject;
        popup.SetActive(true);
        Host.Frames(1);

        // As the code maps them, Time shows the max combo, Score the score and Cal the perfect
        // count.
        Assert.Equal(("7", "350", "4"), (view.txtTime.text, view.txtScore.text, view.txtCal.text));
        foreach (GameObject button in new[] { yes, home })
            ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        // Yes loads Clinic and Home loads Map, in click order.
        Assert.Equal(new[] { GameSceneID.Clinic, GameSceneID.Map }, loads);
    }
}

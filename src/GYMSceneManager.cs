/*
 * Controls the gym scene. It places the camera and the dressed character, asks for a difficulty,
 * and then runs the jump, balance and rotate mini-games in turn; all three are components on this
 * same object. While a stage has play open, OnLoop spawns tap buttons at a rate set by the grade.
 * Button signals update the combo, score and perfect counts and add to a progress total,
 * goldScore. Crossing 33, 66 and 100 hands over to the next stage or ends the game. It also
 * handles pause, the back key, loss of app focus and the choice of the next scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale.Plugins.Ads;
using TabTale;

public class GYMSceneManager : GameSceneManagerBase
{
	public RuntimeAnimatorController targetAnimatorController;

	

	private Animator charaterAnimator;
    [SerializeField]
    private GameObject CombooButPanel;

    [SerializeField]
    private GameObject CombooPanel;
    [SerializeField]
    private GameObject ScorePanel;
    [SerializeField]
    private GameObject PerfectPanel;

    [SerializeField]
    private GameObject m_PausePanle;

    private Text CombooNumText;
    private Text ScoreNumText;
    private Text PerfectNumText;

    public GameObject TopPanel;

    /// <summary>
    /// Holds the multi-touch setting found at Start so PlayEnd can restore it.
    /// </summary>
    private bool recordTouch;


    /// <summary>
    /// Percent threshold for spawning a double button, set from the grade: 10 for Easy, 30 for
    /// Normal, 50 otherwise.
    /// </summary>
    private int DoubleButtonRatio;

    /// <summary>
    /// Progress total that drives the stage changes; OnLoop keeps spawning while it is below 100.
    /// </summary>
    private int goldScore;

    private GYMGameState gameState = GYMGameState.None;

    /// <summary>
    /// Seconds between spawned buttons, set from the grade.
    /// </summary>
    private float delayTime;

    private GYMJumpGame jumpGame;
    private GYMBalanceGame balanceGame;
    private GYMRotateGame rotateGame;

    public GameObject btnHome;
    public GameObject btnPause;

    public GameObject btmTalk;

    private GYMType curType;

    private Coroutine loopCoroutine;

    private GameObject cameraAnimParent;

    public Text nextSceneText;

    private SkatingType _SkatingType;

    protected override void OnRegister()
    {
        base.OnRegister();
        CocoSignals.GameGenerGiftSignal.AddListener(NextButton);
        CocoSignals.GymSelectGrade.AddListener(selectGradeHandler);
        CocoSignals.GymMissSignal.AddListener(OnButtonMiss);
        CocoSignals.GymClickButtonSignal.AddListener(OnButtonClick);
        CocoSignals.GymClickPerfectSignal.AddListener(OnClickPerfect);
        CocoSignals.GymShowSendScoreSignal.AddListener(OnbuttonEffectOver);
        CocoSignals.FinishedStarCompleteSignal.AddListener(OnFinishStarCompleteHandler);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        CocoSignals.GameGenerGiftSignal.RemoveListener(NextButton);
        CocoSignals.GymSelectGrade.RemoveListener(selectGradeHandler);
        CocoSignals.GymMissSignal.RemoveListener(OnButtonMiss);
        CocoSignals.GymClickButtonSignal.RemoveListener(OnButtonClick);
        CocoSignals.GymClickPerfectSignal.RemoveListener(OnClickPerfect);
        CocoSignals.GymShowSendScoreSignal.RemoveListener(OnbuttonEffectOver);
        CocoSignals.FinishedStarCompleteSignal.RemoveListener(OnFinishStarCompleteHandler);
    }

	    protected override void Start ()
		{
				base.Start (); 
                // The pause panel is hidden by scaling it to zero and shown by scaling it to one,
                // not by deactivating it.
                m_PausePanle.transform.localScale = Vector3.zero;
				GameMainController.useIceGround = true;
				gameData.CurSceneID = GameSceneID.Gym;
				nextButton.transform.localScale = Vector3.zero;
				gameData.GymCrtGrade = GYMGrade.None;
				gameState = GYMGameState.None;
				gameData.isCanCreateGymBtn = false;
				bubble.SetActive (false);

				btnHome.SetActive (true);
				btnPause.SetActive (false);

				Camera camera = Camera.main;
				camera.transform.localPosition = new Vector3 (0, 1.195f, 3.671f);
				camera.transform.localEulerAngles = new Vector3 (5, 180, 0);

				// All three mini-games are read from this object; later stages destroy each
				// finished component, not the object.
				jumpGame = GetComponent<GYMJumpGame> ();
				balanceGame = GetComponent<GYMBalanceGame> ();
				rotateGame = GetComponent<GYMRotateGame> ();

				// InitCharacter hands the animator to the mini-games only after the clothes have
				// loaded.
				StartCoroutine (InitCharacter ());
				gameData.CombooNum = 0;
				gameData.ScoreNum = 0;
				gameData.PerfectNum = 0;
				InitCombooAndScore ();

				// Saves the current multi-touch setting before forcing it on; PlayEnd puts it
				// back.
				recordTouch = Input.multiTouchEnabled;
				Input.multiTouchEnabled = true;

				//打开装扮礼物的声音
				soundManager.PlaySound (CustomSoundMapping.Map.OpenGift, SoundLayer.Main, false);

                //弹出选择难度
                modalityManager.Add(new AppModalHandle("UIPrefabs/GYMSelectGradePrefab"), false, false);

                pluginManager.LogEvent ("Gym_choose_difficulty_PopUp_Open");
		}

    /// <summary>
    /// Shows the mode popup and waits for its callback. Couple leads on to choosing a partner,
    /// while Sole opens the difficulty chooser directly.
    /// </summary>
    IEnumerator ChooseSkatingMode() {
        var tPopup = GameMainController.Instance.ShowPopup<ChooseSkatingModePopup>("ChooseSkatingModePopup", IModalMaskType.NonMasked);
        bool tPopupColse = false;
        tPopup.SkatingTypeFun = (type) =>
        {
            _SkatingType = type;
            tPopupColse = true;
        };
        yield return new WaitUntil(() => tPopupColse);

        if (_SkatingType == SkatingType.Couple)
        {
            yield return ChooseDancingPartner();
        }
        else if (_SkatingType == SkatingType.Sole)
        {
            modalityManager.Add(new AppModalHandle("UIPrefabs/GYMSelectGradePrefab"), false, false);
        }
    }

    /// <summary>
    /// Waits until the contact popup reports a choice, then builds the partner whatever the result
    /// was.
    /// </summary>
    IEnumerator ChooseDancingPartner() {        
        var tContactPopup = GameMainController.Instance.ShowPopup<GameContactPopup>("GameContactPopup", IModalMaskType.Masked);
        tContactPopup.showCall = true;

        bool tContactPopupClose = false;
        bool tResult = false;
        tContactPopup.OnChooseContactEvent += (result) => 
        {
            tContactPopupClose = true;
            tResult = result;
        };
        yield return new WaitUntil(() => tContactPopupClose);
        CreateBoy();

    }
    /// <summary>
    /// Builds the partner from the current contact's name and dress list and gives both characters
    /// the pair animator controllers. It then switches all three mini-games to double mode with the
    /// boy's animator. It reads charaterAnimator, so InitCharacter must already have set it.
    /// </summary>
    public void CreateBoy()
    {
        GameContactData tC = GameContactData.Instance;
        ContactRoleData tData = tC.curRoleData;
        string tName = tData.name.ToString();
        RoleEntity tBoyEntity = GamePlayerDressController.Instance.CreateBoyEntity(tName);


        tData.GetDress.ForEach(dressid => {
            tBoyEntity.dress.RequestNewClothByDesign(dressid, true);
        });

        Animator tBoyAnimator = tBoyEntity.dress.transform.GetComponent<Animator>();
        tBoyAnimator.runtimeAnimatorController = Resources.Load("GymBoyCharacterController") as RuntimeAnimatorController;
        charaterAnimator.runtimeAnimatorController = Resources.Load("GymCharacterController") as RuntimeAnimatorController;

        modalityManager.Add(new AppModalHandle("UIPrefabs/GYMSelectGradePrefab"), false, false);
			jumpGame.IsDouble = true;
			jumpGame.boyCharaterAnimator = tBoyAnimator;
			balanceGame.IsDouble = true;
			balanceGame.boyCharaterAnimator = tBoyAnimator;
			rotateGame.IsDouble = true;
			rotateGame.boyCharaterAnimator = tBoyAnimator;
    }

    /// <summary>
    /// Creates the main character, resets its root and model transforms, and waits frame by frame
    /// until all clothes are ready before sharing the animator.
    /// </summary>
    protected IEnumerator InitCharacter()
    {
        GameCharacterController characterController = dressController.CreateMainCharacter(true);

        dressController.mCurCharacterController = characterController;

		charaterAnimator = characterController.GetComponent<Animator> ();

		charaterAnimator.runtimeAnimatorController = targetAnimatorController;


        characterController.mCharacterRootTrans.localPosition = new Vector3(0, 0.04f, 0);
        characterController.mCharacterTrans.localPosition = Vector3.zero;
        characterController.mCharacterTrans.localEulerAngles = Vector3.zero;
        characterController.mCharacterTrans.localScale = Vector3.one;

        while (!characterController.IsAllClothReady)
            yield return new WaitForEndOfFrame();

        jumpGame.charaterAnimator = charaterAnimator;
        balanceGame.charaterAnimator = charaterAnimator;
        rotateGame.charaterAnimator = charaterAnimator;
    }

    /// <summary>
    /// Each Text is looked up only when its panel is assigned, but UpdateCombooAndScore writes all
    /// three, so all three panels are needed.
    /// </summary>
    void InitCombooAndScore()
    {
        if (CombooPanel != null)
        {
            CombooNumText = CombooPanel.GetComponent<Text>();
        }
        if (ScorePanel != null)
        {
            ScoreNumText = ScorePanel.GetComponent<Text>();
        }
        if (PerfectPanel != null)
        {
            PerfectNumText = PerfectPanel.GetComponent<Text>();
        }
        UpdateCombooAndScore();
    }

    void UpdateCombooAndScore()
    {
        CombooNumText.text = gameData.CombooNum.ToString();
        ScoreNumText.text = gameData.ScoreNum.ToString();
        PerfectNumText.text = gameData.PerfectNum.ToString();
    }

    private void selectGradeHandler()
    {
        // Easy gives a ratio of 10 and 1.2 s between buttons, Normal 30 and 1.0667 s, and Hard or
        // any other grade 50 and 1.0333 s.
        DoubleButtonRatio = gameData.GymCrtGrade == GYMGrade.Easy
            ? 10
            : gameData.GymCrtGrade == GYMGrade.Normal ? 30 : 50;
        delayTime = gameData.GymCrtGrade == GYMGrade.Easy
            ? 1.2f
            : gameData.GymCrtGrade == GYMGrade.Normal ? 1.0667f : 1.0333f;
        soundManager.PlaySound(CustomSoundMapping.Map.OpenNextButton, SoundLayer.Main, false);
        // Opens the description panel; closing it with GymDescCloseButton starts the jump stage.
        modalityManager.Add(new AppModalHandle("UIPrefabs/GYMDescPanel", IModalMaskType.Masked), false, false);
    }

    /// <summary>
    /// Spawns one button and then waits delayTime. While paused, or while the current stage has
    /// play closed, it checks again the next frame. It stops once goldScore reaches 100.
    /// </summary>
    IEnumerator OnLoop()
    {
        while (goldScore < 100)
        {
            if (gameState == GYMGameState.Start && gameData.isCanCreateGymBtn)
            {
                ButtonType bt = RandomButton(gameData.GymCrtGrade);
                yield return new WaitForSeconds(delayTime);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Ends the jump stage, gives its win animation 3.5 s, removes the jump component, and launches
    /// the balance stage.
    /// </summary>
    IEnumerator StartBallance()
    {
        jumpGame.TerminateGame();
        yield return new WaitForSeconds(3.5f);
        GameObject.Destroy(jumpGame);
        jumpGame = null;
        curType = GYMType.Ballance;
        balanceGame.LaunchGame();
    }

    /// <summary>
    /// The same handover from balance to rotate, with a 2.3 s wait.
    /// </summary>
    IEnumerator StartRotate()
    {
        balanceGame.TerminateGame();
        yield return new WaitForSeconds(2.3f);
        GameObject.Destroy(balanceGame);
        balanceGame = null;
        curType = GYMType.Rotate;
        rotateGame.LaunchGame();
    }

    /// <summary>
    /// Ends the last stage. It stops spawning, swaps the pause button for home, hides the top
    /// panel, lets the rotate win play for 2.7 s, and then records the achievement.
    /// </summary>
    IEnumerator StopGame()
    {
        gameState = GYMGameState.Over;

        StopCoroutine(loopCoroutine);
        btnHome.SetActive(true);
        btnPause.SetActive(false);
        TopPanel.SetActive(false);
        rotateGame.TerminateGame();
        yield return new WaitForSeconds(2.7f);
        GameObject.Destroy(rotateGame);
        rotateGame = null;
        mainController.SetGymAchievements(1);
    }

    /// <summary>
    /// Easy, Normal and Hard set the button animation speed to 0.833, 0.94 and 0.97; any other
    /// grade leaves it at 0.
    /// </summary>
    private ButtonType RandomButton(GYMGrade grade)
    {
        float speed = 0;
        ButtonType bt = ButtonType.None;
        switch (grade)
        {
            case GYMGrade.Easy:
                speed = 0.833f;
                break;
            case GYMGrade.Normal:
                speed = 0.94f;
                break;
            case GYMGrade.Hard:
                speed = 0.97f;
                break;
        }

        // Random.Range(0, 100) returns 0 to 99 and the test is inclusive, so a ratio of 10 gives a
        // double button on 11 of the 100 values.
        bt = Random.Range(0, 100) <= DoubleButtonRatio ? ButtonType.Double : ButtonType.One;
        GenerButton(bt, speed);
        return bt;
    }

    private void GenerButton(ButtonType type, float speed)
    {
        switch (type)
        {
            case ButtonType.One:
                GameObject buttonOne = AddChild(CombooButPanel, Resources.Load("Catwalk_Button_One") as GameObject);
                DanceSceneButton sceneBtn = buttonOne.GetComponent<DanceSceneButton>();
                // Button positions come from gameData's dance layout data, and the score text's
                // world position is passed along with them.
                sceneBtn.SetButtonPosition(gameData.getDanceOneButtonData(), true, ScoreNumText.transform.position);
                sceneBtn.SetAnimSpeed(speed);
                break;
            case ButtonType.Double:
                GameObject buttonDouble = AddChild(CombooButPanel, Resources.Load("Catwalk_Button_Double") as GameObject);
                DanceSceneDoubleButton doubleBtn = buttonDouble.GetComponent<DanceSceneDoubleButton>();
                doubleBtn.setButtonPosition(gameData.getDanceTwoButtonData(), true, ScoreNumText.transform.position);
                doubleBtn.SetAnimSpeed(speed);
                break;
        }
    }

    /// <summary>
    /// A miss breaks the combo; the score and perfect texts are rewritten at the same time.
    /// </summary>
    private void OnButtonMiss()
    {
        gameData.CombooNum = 0;
        UpdateCombooAndScore();
    }

    private Coroutine combooAnim;

    Coroutine PerfectAnim;
    /// <summary>
    /// Counts the combo, keeps the best combo in MaxCombooNum and adds the hit score. The combo
    /// text update is deferred to the end of the frame, and a pending one is replaced.
    /// </summary>
    private void OnButtonClick(int score, Vector3 pos)
    {
        gameData.CombooNum++;
        if (gameData.MaxCombooNum < gameData.CombooNum)
        {
            gameData.MaxCombooNum = gameData.CombooNum;
        }
        gameData.ScoreNum += score;
        if (combooAnim != null)
        {
            StopCoroutine(combooAnim);
        }
        combooAnim = StartCoroutine(OnClickAction());

        // Integer Random.Range excludes its maximum, so Easy always adds 3, Normal adds 2 or 3,
        // and Hard adds 1 or 2.
        int nowAddScore = gameData.GymCrtGrade == GYMGrade.Easy
            ? UnityEngine.Random.Range(3, 4)
            : gameData.GymCrtGrade == GYMGrade.Normal ? UnityEngine.Random.Range(2, 4) : UnityEngine.Random.Range(1, 3);

        // Each threshold fires once, on the click that moves goldScore from below it to at or
        // above it; for example, 31 plus 3 gives 34 and starts the balance stage. A click adds at
        // most 3, so one click never crosses two thresholds.
        if (goldScore < 33 && goldScore + nowAddScore >= 33)
        {
            StartCoroutine(StartBallance());
        }
        if (goldScore < 66 && goldScore + nowAddScore >= 66)
        {
            StartCoroutine(StartRotate());
        }
        if (goldScore < 100 && goldScore + nowAddScore >= 100)
        {
            StartCoroutine(StopGame());
        }
        goldScore += nowAddScore;

        CocoSignals.GymGenerateStarSignal.Dispatch(nowAddScore, pos);
    }

    void OnClickPerfect()
    {
        gameData.PerfectNum++;
        if (PerfectAnim != null)
        {
            StopCoroutine(PerfectAnim);
        }
        PerfectAnim = StartCoroutine(playPerfectAnim());
    }
    /// <summary>
    /// Writes the perfect count at the end of the frame. OnClickPerfect restarts this coroutine, so
    /// several hits in one frame produce a single write.
    /// </summary>
    IEnumerator playPerfectAnim()
    {
        yield return new WaitForEndOfFrame();
        PerfectNumText.text = gameData.PerfectNum.ToString();
        PerfectAnim = null;
    }

    IEnumerator OnClickAction()
    {
        yield return new WaitForEndOfFrame();
        CombooNumText.text = gameData.CombooNum.ToString();
        combooAnim = null;
    }

    /// <summary>
    /// A positive score from the signal starts the score count-up; zero or less leaves the text as
    /// it is.
    /// </summary>
    private void OnbuttonEffectOver(int score)
    {
        if (score > 0)
        {
            StartCoroutine(ScoreAnim());
        }
    }

    /// <summary>
    /// Counts the score text up from the value it shows to gameData.ScoreNum over 0.3 s. The text
    /// must hold a plain integer for int.Parse to succeed.
    /// </summary>
    IEnumerator ScoreAnim()
    {
        yield return new WaitForEndOfFrame();
        int scoreFormNum = int.Parse(ScoreNumText.text);
        LeanTween.value(ScoreNumText.gameObject, (num) =>
        {
            ScoreNumText.text = ((int)num).ToString();
        }, scoreFormNum, gameData.ScoreNum, 0.3f);
    }

    protected override void OnButtonClickById(CocoUIButtonId pId)
    {
        switch (pId)
        {
            default:
                {
                    break;
                }
        }
        base.OnButtonClickById(pId);
    }

    /// <summary>
    /// Losing focus pauses the game; regaining focus does not resume it.
    /// </summary>
    protected override void ProcessAppFocusEvent(bool focus)
    {
        base.ProcessAppFocusEvent(focus);
        if (!focus)
        {
            setIsPause(true);
        }
    }

    protected override void OnButtonClickByName(string pName)
    {
        switch (pName)
        {
            // Launching only when the state is not already Start keeps a repeated close from
            // starting a second loop while play is running.
            case "GymDescCloseButton":
                if (gameState != GYMGameState.Start)
                {
                    gameState = GYMGameState.Start;
                    curType = GYMType.Jump;
                    jumpGame.LaunchGame();
                    loopCoroutine = StartCoroutine(OnLoop());
                    btnHome.SetActive(false);
                    btnPause.SetActive(true);
                }
                break;
            case "GymBtnPause":
                setIsPause(true);
                break;
            case "GymBtnPlay":
                setIsPause(false);
                break;
            // Time scale is global and survives a scene load, so it is reset to 1 in case the game
            // was paused.
            case "GymBtnHome":
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                gameState = GYMGameState.Over;
                Time.timeScale = 1;
                loadLevelSignal.Dispatch(backSceneId);
                break;
            default:
                base.OnButtonClickByName(pName);
                break;
        }
    }

    /// <summary>
    /// Until the game is over, the back key toggles pause and is consumed here; after that the base
    /// class handles it.
    /// </summary>
    protected override bool ProcessBackkeyEvent()
    {
        if (gameState != GYMGameState.Over)
        {
            if (!mCurrentPause)
            {
                OnButtonClickByName("GymBtnPause");
            }
            else
            {
                OnButtonClickByName("GymBtnPlay");
            }
            return true;
        }
        else
        {
            return base.ProcessBackkeyEvent();
        }
    }

    private bool mCurrentPause;

    /// <summary>
    /// Pause only takes effect from Start and resume only from Stop, so repeated calls change
    /// nothing. A time scale of 0 also freezes the WaitForSeconds waits in the coroutines.
    /// </summary>
    private void setIsPause(bool pause)
    {
        mCurrentPause = pause;
        if (pause)
        {
            if (gameState == GYMGameState.Start)
            {

                soundManager.PlaySound(CustomSoundMapping.Map.OpenNextButton, SoundLayer.Main, false);
                m_PausePanle.transform.localScale = Vector3.one;
                soundManager.StopSoundLayer(SoundLayer.Music);
                gameState = GYMGameState.Stop;
                Time.timeScale = 0;
            }
        }
        else
        {
            if (gameState == GYMGameState.Stop)
            {
                m_PausePanle.transform.localScale = Vector3.zero;
                gameData.playGameMusicSignal.Dispatch();
                gameState = GYMGameState.Start;
                Time.timeScale = 1;
            }
        }
    }

    
    /// <summary>
    /// Leaves the scene. It turns the ice ground off, marks the game over, closes button spawning,
    /// clears the grade, rebuilds the main character at the root origin, and restores the saved
    /// multi-touch setting.
    /// </summary>
    protected override void PlayEnd(GameSceneID pSceneId)
    {
        base.PlayEnd(pSceneId);

        GameMainController.useIceGround = false;
        StopCoroutine(StopGame());
        gameState = GYMGameState.Over;
        gameData.isCanCreateGymBtn = false;
        gameData.GymCrtGrade = GYMGrade.None;

        GameCharacterController characterController = dressController.CreateMainCharacter(true);

        characterController.mCharacterRootTrans.localPosition = Vector3.zero;
        Animator characterAni = characterController.GetComponent<Animator>();

        Input.multiTouchEnabled = recordTouch;

    }

    /// <summary>
    /// Slides the bottom talk panel to local y 0 over 0.3 s when the star effect finishes.
    /// </summary>
    private void OnFinishStarCompleteHandler()
    {
        LeanTween.moveLocalY(btmTalk, 0, 0.3f);
    }

    public Sprite[] bubbleSprites;

    public Sprite womanSprite;

    public Image woman;

    /// <summary>
    /// If the bubble already shows showSprite, only the text changes, to the ice skating prompt.
    /// Otherwise Clinic, Spa or HairSalon is picked at random for the text, the bubble and the next
    /// scene.
    /// </summary>
    protected override void NextButton()
    {
        base.NextButton();

        if (bubbleImage.sprite == showSprite)
        {
            nextSceneText.text = GameLocalization.Get("txt_traning_to_ice_skating");
        }
        else
        {
            // The index is drawn from bubbleSprites.Length but also indexes the three-entry
            // arrays, so bubbleSprites must hold no more than three sprites, in Clinic, Spa,
            // HairSalon order.
            int randomSprite = Random.Range(0, bubbleSprites.Length);
            string[] textString = new string[3] { "txt_traning_to_clinic", "txt_traning_to_spa", "txt_traning_to_hairsalon" };
            GameSceneID[] sceneId = new GameSceneID[3] { GameSceneID.Clinic, GameSceneID.Spa, GameSceneID.HairSalon };

            nextSceneText.text = GameLocalization.Get(textString[randomSprite]);
            bubbleImage.sprite = bubbleSprites[randomSprite];
            nextSceneId = bubbleSceneId = sceneId[randomSprite];

            if (nextSceneId != GameSceneID.Clinic)
            {
                woman.sprite = womanSprite;
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab under the parent with an identity local position, rotation and
    /// scale. It copies the parent's layer to the new root object only, since setting a layer does
    /// not recurse into children.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefabs)
    {

        GameObject baseObj = Instantiate(prefabs) as GameObject;
        baseObj.transform.SetParent(parent.transform);
        baseObj.transform.localPosition = Vector3.zero;
        baseObj.transform.localRotation = Quaternion.identity;
        baseObj.transform.localScale = Vector3.one;
        baseObj.layer = parent.layer;
        return baseObj;
    }
}

/*
 * Base view for gameplay scenes that wires scene-wide signals, analytics timing, background music,
 * back-button handling and the end-of-scene next button and thought bubble. OnRegister subscribes
 * the handlers that OnUnRegister removes; Start reads the current scene id that isSceneLocked, the
 * music choice and every tracking call then use. Timing runs as a chain: wait for the scene
 * transition, start locked or unlocked duration tracking, watch a locked scene until it unlocks,
 * and close the timing in PlayEnd. Subclasses override the virtual hooks and call NextButton when
 * their scene is finished.
 */
using System;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneManagerBase : GameView, IBackButtonListener
{
    [Inject]
    public GameData gameData { get; set;}
    [Inject]
    public GameMainController mainController { get; set;}
    [Inject]
    public IModalityManager modalityManager { get; set;}
    [Inject]
    public GamePlayerDressController dressController { get; set;}
    [Inject]
    public GameLoadLevelSignal loadLevelSignal { get; set;}
    [Inject]
    public GamePluginManager pluginManager { get; set;}
    [Inject]
    public SoundManager soundManager { get; set;}
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }   
    [Inject]
    public IBackButtonService backButtonService { get; set; }  
    [Inject]
    public TallenorDialogManager tallenorDialogManager { get; set; }
    [Inject]
    public TallenorAssetsManager tallenorAssetsManager { get; set; }
    /// <summary>
    /// Same injected manager instances, exposed under the Coco types for code written against
    /// those.
    /// </summary>
    protected CocoAssetsManager cocoAssetsManager => tallenorAssetsManager;
    protected CocoDialogManager cocoDialogManager => tallenorDialogManager;

    protected override void OnRegister()
    {
        base.OnRegister();
        // PlayEnd unsubscribes itself from this signal on its first call, so only the first end
        // signal per registration reaches it.
        gameData.endSceneSignal.AddListener(PlayEnd);
        gameData.playGameMusicSignal.AddListener(PlayBgMusic);        
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(OnButtonClickByName);
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(OnButtonClickById);
        TallenorSignals.TallenorUIButtonSignal.AddListener(OnButtonClick);
        TallenorSignals.GoldFlyToScoreBarFinishSignal.AddListener(OnGoldFlyToScoreBarFinish);
        SubscribeToBackButtonEvent();
    }
   
    protected override void OnUnRegister()
    {        
        gameData.endSceneSignal.RemoveListener(PlayEnd);
        gameData.playGameMusicSignal.RemoveListener(PlayBgMusic);                        
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(OnButtonClickByName);
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(OnButtonClickById);
        TallenorSignals.TallenorUIButtonSignal.RemoveListener(OnButtonClick);
        TallenorSignals.GoldFlyToScoreBarFinishSignal.RemoveListener(OnGoldFlyToScoreBarFinish);
        UnSubscribeFromBackButtonEvent();
        base.OnUnRegister();
       
    }

    /// <summary>
    /// Targets used by OnButtonClickById for BackHome, NextScene and BubbleButton; all default to
    /// Map, and NextButton can switch the next and bubble targets to Show.
    /// </summary>
    public GameSceneID backSceneId = GameSceneID.Map;
    public GameSceneID nextSceneId = GameSceneID.Map;
    public GameSceneID bubbleSceneId = GameSceneID.Map;
    public Image bubbleImage;
    public Sprite showSprite;
    private GameSceneID curSceneId;
    public GameObject nextButton;
    public GameObject bubble;
    /// <summary>
    /// Set only when the scene is locked at entry, so PlayEnd can stop the unlock watcher; stays
    /// null otherwise.
    /// </summary>
    private Coroutine waitSceneUnlockCoro = null;
    /// <summary>
    /// Running total of coin values from the score bar; it starts at 0 with the view and is not
    /// reset here.
    /// </summary>
    private int mScoreBarValue;

    protected override void Start()
    {              
        base.Start();
        
        curSceneId = gameData.CurSceneID;
        Debug.LogWarning("GameSceneManagerBase " + curSceneId);

        // Counts entries into unlocked gameplay scenes other than Map, Show and CoverPage, once
        // the guide is over, at least 3 stars are held and UltimateDance is not owned.
        if (!isSceneLocked && curSceneId != GameSceneID.Map &&
                curSceneId != GameSceneID.Show && curSceneId != GameSceneID.CoverPage &&
                mainController.isGuideOver && recordStateModel.currentStar >= 3 &&
                !mainController.IsPurchased (GameProductId.UltimateDance)) {
            // The counter lives in the record's key-value store; for example a stored 4 becomes 5,
            // is saved and is logged as "5".
            int count = recordStateModel.GetInt ("Scenes_entered_after_3stars_reached");
            count++;
            recordStateModel.SetData ("Scenes_entered_after_3stars_reached", count);
            pluginManager.LogEvent ("Scenes_entered_after_3stars_reached", "Count", count.ToString ());
        }
        //  日志记录差异
        StartCoroutine(StartSceneDurationFlurry());
        PlayBgMusic();
    }

    //场景结束时调用
    protected virtual void PlayEnd (GameSceneID pSceneId)
    {
        // isSceneLocked is read again here: a scene still locked ends its timing as locked and
        // stops the watcher, while one unlocked during play ends as unlocked, its watcher having
        // already finished.
        if (isSceneLocked) {
            if (waitSceneUnlockCoro != null) {
                StopCoroutine (waitSceneUnlockCoro);
            }
            pluginManager.EndCurSceneDurationFlurry (curSceneId, true);
        } else {
            pluginManager.EndCurSceneDurationFlurry (curSceneId, false);
        }
        modalityManager.CloseAllModals();
        gameData.endSceneSignal.RemoveListener (PlayEnd);
    }

    void PlayBgMusic () {
        // Music is stopped first, so scenes in neither group below, such as Show or Photo, run
        // without music from this method.
        soundManager.StopSoundLayer (SoundLayer.Music);
        switch (curSceneId) {
            case GameSceneID.Nail:
            case GameSceneID.Clinic:
            case GameSceneID.Shaping:
            case GameSceneID.Gym:
            case GameSceneID.CoverShoot:
            case GameSceneID.Spa:
            case GameSceneID.MakeUp:
            case GameSceneID.HairSalon:
            case GameSceneID.DressBoy:
            case GameSceneID.Dress:
                soundManager.PlaySound (new System.Collections.Generic.List<string> { "activities" }, SoundLayer.Music, true);
                break;
            case GameSceneID.CoverPage:
            case GameSceneID.Map:
                soundManager.PlaySound (new System.Collections.Generic.List<string> { "map" }, SoundLayer.Music, true);
                break;
        }
    }

    void OnApplicationPause(bool pause)
    {
        ProcessAppPauseEvent (pause);
    }

    protected virtual void ProcessAppPauseEvent(bool pause) {
    }

    void OnApplicationFocus(bool focus){
        ProcessAppFocusEvent (focus);
    }
    /// <summary>
    /// Only losing focus starts the app-close tracking; regaining focus does nothing here, and
    /// quitting starts the same tracking through ProcessAppQuitEvent.
    /// </summary>
    protected virtual void ProcessAppFocusEvent(bool focus){
        if (!focus) {
            pluginManager.StartAppCloseFlurry (isSceneLocked, curSceneId);
        }
    }

    void OnApplicationQuit(){
        ProcessAppQuitEvent ();
    }
    protected virtual void ProcessAppQuitEvent() {
        pluginManager.StartAppCloseFlurry (isSceneLocked, curSceneId);
    }

    IEnumerator StartSceneDurationFlurry () {
        // Polls once per frame, at frame end, until the main controller reports the transition
        // finished.
        while (!mainController.SceneTranstionFinished) {
            yield return new WaitForEndOfFrame ();
        }
        pluginManager.SceneEntryRecord (curSceneId, isSceneLocked);
        pluginManager.StartSceneEntryFlurry (isSceneLocked, curSceneId);
        // The lock is sampled after the transition; a locked scene starts locked timing plus a
        // watcher that switches the timing once it unlocks, checking every frame.
        if (isSceneLocked) {
            pluginManager.StartCurSceneDurationFlurry (curSceneId, true);
            waitSceneUnlockCoro = StartCoroutine (waitSceneUnlock ());
        } else {
            pluginManager.StartCurSceneDurationFlurry (curSceneId, false);
        }
    }

    IEnumerator waitSceneUnlock () {
        while (isSceneLocked) {
            yield return new WaitForEndOfFrame ();
        }
        pluginManager.ChangeCurSceneDurationFlurry ();
        yield break;
    }
    public bool isSceneLocked{
        get {
            // Show is locked by stars: with currentStar 2, maxStar 3 and no UltimateDance purchase
            // it is locked; reaching 3 stars or buying UltimateDance unlocks it. Other scenes ask
            // the main controller.
            if(curSceneId == GameSceneID.Show)
            {
                return recordStateModel.currentStar < recordStateModel.maxStar && !mainController.IsPurchased(GameProductId.UltimateDance);
            }
            else
            {
                return mainController.GetSceneIsLocked(curSceneId);
            }
        }
    }

    // the score bar: the values of the coins that land add up; at 100 the scene is complete, once
    private void OnGoldFlyToScoreBarFinish(int pValue)
    {
        // The short-circuit freezes the total once it reaches 100: coins of 60 and 50 give 110 and
        // dispatch the gift signal, and a further coin fails the < 100 test, so it adds nothing
        // and dispatches nothing.
        if (mScoreBarValue < 100 && (mScoreBarValue += pValue) >= 100)
            TallenorSignals.GameGenerGiftSignal.Dispatch();
    }

    protected virtual void OnButtonClickByName (string pName) {
    }

    protected virtual void OnButtonClickById (TallenorUIButtonId pId) {
        switch (pId) {
            case TallenorUIButtonId.BackHome:
                // The entry type is set before Dispatch so handlers of the load signal can read
                // how the next scene was reached.
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
                loadLevelSignal.Dispatch (backSceneId);
                break;
            case TallenorUIButtonId.NextScene:
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                loadLevelSignal.Dispatch (nextSceneId);
                break;
            case TallenorUIButtonId.BubbleButton:
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Thought_Bubble_Click;
                loadLevelSignal.Dispatch (bubbleSceneId);
                break;
            case TallenorUIButtonId.TestButton:
                mainController.ShowPopup ("Prefabs/RenreRiaTestPenel", IModalMaskType.Masked); 
                break;
        }
    }

    protected virtual void OnButtonClick (TallenorUIButtonView pButton) {
    }

    public void SubscribeToBackButtonEvent()
    {
        backButtonService.AddListener (this);
    }

    public void UnSubscribeFromBackButtonEvent()
    {
        backButtonService.RemoveListener (this);
    }

    public bool HandleBackButtonPress()
    {
        return ProcessBackkeyEvent ();
    }

    //返回按键 interface
    protected virtual bool ProcessBackkeyEvent()
    {
        // While the dialog manager's timeCount lies in the future, a back press only clears it to
        // 0 and stays in the scene; the next press goes back. Both paths return true, so the press
        // always counts as handled.
        if (tallenorDialogManager.timeCount > Time.time)
        {
            tallenorDialogManager.timeCount = 0;
            return true;
        }
        OnButtonClickById(TallenorUIButtonId.BackHome);
        return true;
    }

    //场景完成后打开的下一步按钮
    protected virtual void NextButton()
    {
        if(mainController.isGuideOver){
            
            // These progress events are logged only after the guided flow is over; the completion
            // event below is logged every time.
            pluginManager.LogEvent("Scene_Completed_After_1st_Time_Flow", "scene", pluginManager.GetFlurryStringBySceneId(curSceneId));
            
            pluginManager.LogEvent ("Main_Scene_Unlock_Progress", "Progress",
                recordStateModel.currentStar.ToString () + "_of_" + recordStateModel.maxStar.ToString ());
            if (recordStateModel.currentStar >= recordStateModel.maxStar) {
                pluginManager.LogEvent ("Main_Scene_Unlocked");
            } else {
                pluginManager.LogEvent ("Main_Scene_Lock");
            }
        }
        pluginManager.LogEvent("Scene_Complete_" + pluginManager.GetFlurryStringBySceneId(curSceneId));

        // A per-scene completion counter keyed by the enum name, e.g. "Gym"; a stored 2 becomes 3
        // because of the pre-increment.
        int count = recordStateModel.GetInt (curSceneId.ToString());
        recordStateModel.SetData (curSceneId.ToString(), ++count);
        gameData.AddCompleteScene (curSceneId);
       
        if (curSceneId == GameSceneID.Dress ) {
            if (mainController.isGuideOver) {
                // When all stars are held and UltimateDance is not owned, both the next button and
                // the bubble point to Show and the bubble shows showSprite.
                if (recordStateModel.currentStar >= recordStateModel.maxStar && !mainController.IsPurchased (GameProductId.UltimateDance)) {
                    nextSceneId = GameSceneID.Show;
                    bubbleSceneId = GameSceneID.Show;
                    bubbleImage.sprite = showSprite;
                    bubbleImage.SetNativeSize ();
                }

                StartCoroutine (ShowBubble ());
            } else {
                // During the guided flow, finishing Dress leads to Map and no bubble is shown.
                nextSceneId = GameSceneID.Map;
            }
        }else{
            if (recordStateModel.currentStar >= recordStateModel.maxStar && !mainController.IsPurchased (GameProductId.UltimateDance)) {
                nextSceneId = GameSceneID.Show;
                bubbleSceneId = GameSceneID.Show;
                bubbleImage.sprite = showSprite;
                bubbleImage.SetNativeSize ();
            }
            
            StartCoroutine (ShowBubble ());
        }
        nextButton.SetActive(true);
        soundManager.PlaySound(CustomSoundMapping.Map.OpenNextButton, SoundLayer.Main, false);
        // The button starts at scale 0 and pops to full size with an elastic ease over 1 second,
        // then PingpongAnim pulses it between 1 and 1.1 without end.
        nextButton.transform.localScale = Vector3.zero;
        ParticleSystem particle = nextButton.transform.GetComponentInChildren<ParticleSystem> ();
        if (particle != null) {
            particle.Play ();
        }
        LeanTween.scale(nextButton, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
    }
    private void PingpongAnim(){
        LeanTween.scale(nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong();
    }

    /// <summary>
    /// Runs in a 10-second cycle until stopped: 1 second pop-in, 6 seconds of pulsing, hidden for 3
    /// seconds, then a fresh coroutine starts the next cycle. Unity stops these coroutines when the
    /// object is destroyed or deactivated.
    /// </summary>
    protected virtual IEnumerator ShowBubble(){
        bubble.SetActive(true);
        soundManager.PlaySound(CustomSoundMapping.Map.OpenBubble, SoundLayer.Main, false);
        bubble.transform.localScale = Vector3.zero;
        LeanTween.scale(bubble, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(1f);
        LeanTween.scale(bubble, Vector3.one * 1.1f, 1f).setLoopPingPong().setRepeat(3);
        yield return new WaitForSeconds(6f);
        bubble.SetActive(false);
        yield return new WaitForSeconds(3f);
        StartCoroutine(ShowBubble());
    }
}

/*
 * Runs the cover page scene: it marks the scene as current, turns the ice ground on while the
 * scene is open, and opens either Game Center sign-in or the age gate popup at start. It routes
 * button clicks to the map, the store, the legal pages and the intro. A flag saved under
 * mIntroFlagKey decides whether the start button begins the intro; PlayEnd sets and saves it. Back
 * presses are consumed during the intro and otherwise quit on Android.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;
using DG.Tweening;
using TabTale.Plugins;
using TabTale.Plugins.PSDK;

public class GameCoverPageManager : GameSceneManagerBase
{
    [Inject]
    public PsdkSessionStartSignal psdkSessionStartSignal { get; set; }


    [SerializeField]
    private GameObject m_UIStart;
    [SerializeField]
    private GameObject m_UIIntro;
    [SerializeField]
    private List<GameObject> m_IntroHideUI;
    private bool mIntroFlag = false;
    private bool mIsIntroing = false;
    /// <summary>
    /// Record key for the saved "intro already seen" flag, read in InitIntro and written in
    /// PlayEnd.
    /// </summary>
    private readonly string mIntroFlagKey = "intro_in_flag";




    protected override void OnRegister()
	{
		base.OnRegister ();

		// Tags the shared game data so other code can tell that the cover page is the active
		// scene.
		gameData.CurSceneID = GameSceneID.CoverPage;	
	}



	protected override void Start ()
	{
		base.Start ();

	    // Turned off again in PlayEnd, so the static flag only holds while this scene is open.
	    GameMainController.useIceGround = true;

        // Must run before the player can click, because it may swap the start button's id to
        // Intro.
        InitIntro();
        
        // Game Center sign-in only runs when an age gate record exists and the stored age is above
        // 12; otherwise the age gate is shown, and its OK button leads to
        // TryResumeGameCenterButton.
        if (recordStateModel.HasKey(mainController.AgeGatePopupKey) 
            && recordStateModel.GetInt(mainController.AgeGateAgeKey) > 12)
        {
            mainController.ProcessAuthenticateGameCenter();
        }
        else
        {
            mainController.ShowAgeGatePopup();
        }
    }

    protected override void PlayEnd(GameSceneID pSceneId)
    {
        GameMainController.useIceGround = false;

        // Builds the main character before base.PlayEnd runs, with its local rotation reset to
        // zero.
        GameCharacterController tPlayer = dressController.CreateMainCharacter(true);
        tPlayer.transform.localEulerAngles = Vector3.zero;
        
        // Saves the flag only once, so on later launches InitIntro leaves the start button's own
        // id in place.
        if(!mIntroFlag)
        {
            mIntroFlag = true;
            recordStateModel.SetData(mIntroFlagKey, mIntroFlag);
        }

        base.PlayEnd(pSceneId);
    }
    
    protected override void OnUnRegister()
    {
        CocoSignals.ShowOrHideMoreAppsSignal.Dispatch(false);
		base.OnUnRegister ();
	}
	
    
	protected override void OnButtonClickByName(string pName)
	{
		switch(pName)
        {
            case "AgeGateOK":
                // Invoke finds the method by its name string, so renaming
                // TryResumeGameCenterButton silently breaks this; the 0.1 second delay lets the
                // current click finish before the stored age is read.
                Invoke("TryResumeGameCenterButton", 0.1f);
                break;
            default:
				base.OnButtonClickByName (pName);
				break;
        }
	}

	protected override void OnButtonClickById(CocoUIButtonId pId)
	{
	    switch (pId) {
	    case CocoUIButtonId.CoverPage_Start:
	        {
	            // The global flag makes sure the session start signal goes out at most once,
	            // whether Start or Intro is clicked first.
	            if (CocoGlobalDefs.GamePlayIsStarted == false) {
	                CocoGlobalDefs.GamePlayIsStarted = true;
	                psdkSessionStartSignal.Dispatch();
	            }
	            loadLevelSignal.Dispatch (GameSceneID.Map);
	        }
	            break;
	        case CocoUIButtonId.PrivacyPolicy:
	            pluginManager.ShowPrivacyPolicyPage();
	            break;
	        case CocoUIButtonId.PrivacySettings:
	            PSDKMgr.Instance.GetConsentService().ShowPrivacySettings();
	            break;
	        case CocoUIButtonId.TermsOfUse:
	            pluginManager.ShowTermsOfUse();
	            break;
	        case CocoUIButtonId.Map_Store:
	            {
	                soundManager.PlaySound(CustomSoundMapping.Map.OpenGift, SoundLayer.Main, false);
                    modalityManager.Add(new AppModalHandle("NormalStorePrefab", IModalMaskType.NonMasked), true, false);
	            }
	            break;
            // Unlike Map_Store, this case first sets the store type, so the store opens with
            // MapButtonStore as its context.
            case CocoUIButtonId.Map_ButtonStore:
            {
                gameData.curCocoStoreType = CocoStoreType.MapButtonStore;
                soundManager.PlaySound(CustomSoundMapping.Map.OpenGift, SoundLayer.Main, false);
                modalityManager.Add(new AppModalHandle("NormalStorePrefab", IModalMaskType.NonMasked), true, false);
                break;
            }
            case CocoUIButtonId.Intro:
            {
                if (CocoGlobalDefs.GamePlayIsStarted == false) {
                    CocoGlobalDefs.GamePlayIsStarted = true;
                    psdkSessionStartSignal.Dispatch();
                }
                OnIntroBtnClick();
                break;
            }
            default:
	            base.OnButtonClickById(pId);
	            break;
        }
    }

    /// <summary>
    /// Checks the age again without the HasKey test used in Start, because the age gate has just
    /// been answered.
    /// </summary>
    private void TryResumeGameCenterButton()
    {
        if (recordStateModel.GetInt(mainController.AgeGateAgeKey) > 12)
        {
            mainController.ProcessAuthenticateGameCenter();
        }
    }

    protected override bool ProcessBackkeyEvent()
    {
        if (HandleBackButtonPress())
        {
            return true;
        }
        else
        {
            return base.ProcessBackkeyEvent();
        }
    }

    /// <summary>
    /// Returns true in every branch, so the back press is always consumed here.
    /// </summary>
    public bool HandleBackButtonPress()
    {
        //intro
        if (mIsIntroing)
        {
            GameCoverPagePlayerControl tPlayerControl = transform.GetComponent<GameCoverPagePlayerControl>();
            if (tPlayerControl.introAnimEnd)
            {
                // If the dialog timer still lies in the future, setting it to 0 ends the current
                // dialog wait early instead of leaving the scene.
                if (tPlayerControl.cocoDialogManager.timeCount > Time.time)
                {
                    tPlayerControl.cocoDialogManager.timeCount = 0;
                }
                return true;
            }
        }

        // On Android the back press is logged and then quits the app; on other platforms it is
        // swallowed.
        if (Application.platform == RuntimePlatform.Android)
        {
            pluginManager.LogEvent("CoverPage", "Clicks", "Andriod_BackButton");
            Application.Quit();
            return true;
        }
        else
        {
            return true;
        }
    }

    private void InitIntro()
    {
        // When no saved value exists the flag reads as false, so on a first run the start button
        // gets the Intro id and the intro UI stays hidden.
        mIntroFlag = recordStateModel.GetBool(mIntroFlagKey);
        if (!mIntroFlag)
        {
            CocoUIButtonView tStartButton = m_UIStart.GetComponentInChildren<CocoUIButtonView>();
            tStartButton.selfButtonId = CocoUIButtonId.Intro;
            m_UIIntro.SetActive(false);

        }
    }

    private void OnIntroBtnClick()
    {
        foreach(GameObject tUI in m_IntroHideUI)
        {
            tUI.SetActive(false);
        }
        
        m_UIIntro.SetActive(false);
        m_UIStart.SetActive(false);

        mIsIntroing = true;
    }
    

	/// <summary>
	/// Moves a skinned mesh onto the skeleton around tar by matching bone names, then copies the
	/// mesh and materials.
	/// </summary>
	public static void tmpBindPart(SkinnedMeshRenderer src, SkinnedMeshRenderer tar)
	{
		// Searches tar's parent and all its children, so bones anywhere under that parent can
		// match.
		var tParentBones = tar.transform.parent.GetComponentsInChildren<Transform>();
		var tBones = src.bones;
		List<Transform> bonesToNew = new List<Transform>();

		foreach (Transform tSrcBone in tBones)
		{
			foreach (Transform tTarBone in tParentBones)
			{
				// The first target transform with the same name wins; a source bone that has no
				// match is left out, so the new bone array can be shorter than src.bones.
				if (tSrcBone != null && tTarBone != null && tSrcBone.name == tTarBone.name)
				{
					bonesToNew.Add(tTarBone);
					break;
				}
			}
		}

		tar.bones = bonesToNew.ToArray();
		tar.sharedMesh = src.sharedMesh;
		tar.sharedMaterials = src.sharedMaterials;
        tar.updateWhenOffscreen = true;
        tar.quality = SkinQuality.Bone4;

        // Resets tar's position and scale so it lines up with its parent's skeleton.
        tar.transform.localPosition = Vector3.zero;
		tar.transform.localScale = Vector3.one;
	}
}

/*
 * Runs the cover-page show, in which a dressed main character dances in a loop along animated road
 * and camera rigs. A button signal switches the show into a scripted intro with a coach, and the
 * intro ends by loading the map scene. OnRegister builds the rigs, and InitCharacter then starts
 * the random dance loop in PlayAnim unless the intro was already requested. After each clip,
 * SetAnimEndPos rebases the rigs so the next clip starts where the last one ended. Meanwhile
 * Update keeps the camera on the rig and the character on the road's end point, and spawns foot
 * trails. IntroAnimPlayEnd stops the loop, plays one fixed dance and the coach entrance, and then
 * ShowIntroDialog runs the conversation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using RedBlueGames;
using DG.Tweening;
using UnityEngine.UI;

public class GameCoverPagePlayerControl:GameView
{
	[SerializeField]
	private Transform m_EnvironmentModelsParent;
	[SerializeField]
	private Transform m_EnvironmentParent;
	[SerializeField]
	private RuntimeAnimatorController m_TargetPlayerAnimatorController;

 
    [SerializeField]
    private float  m_EffectNumber;
    [SerializeField]
    private Button bgButton;
    [SerializeField]
    private GameObject  handTip;


    private Animator roadAnim;
    private Animator coachRoadAnim;
    private Animator camAnim;
    private Transform camMove;
    private Transform camFocus;
    /// <summary>
    /// Dummy001 node on the player's road rig; its world position is the point Update keeps the
    /// character on and the point each clip is rebased from.
    /// </summary>
    private Transform endPointTrans;
    private Transform coachEndPointTrans;

    /// <summary>
    /// Ground-plane target for SetAnimEndPos, set just before each call.
    /// </summary>
    private Vector3 endPoint;

    public GameObject trailFootPrefab;

    public GameObject trailHandPrefab;

    public GameObject LightEffectPrefab;

    private Transform leftFoot;
    private Transform righFoot;

    private GameObject leftFootTrail;
    private GameObject rightFootTrail;


    
  
   

    private Animator characterAnimator;

    private GameObject mLightEffect;

    private GameObject mHandLeftEffect;

    private GameObject mHandRightEffect;

    private Coroutine mPlayAnim;

    private Transform mCoverPagecamMove;
    private Transform mCoverPagecamFocus;

    private bool mIntroAnimStart;
    private bool mIntroAnimEnd;
    /// <summary>
    /// Becomes true only once the coach entrance has finished, which also stops the follow and
    /// trail work in Update.
    /// </summary>
    public bool introAnimEnd { get { return mIntroAnimEnd; } }

    [SerializeField]
    private Transform m_CameraFouseTrans;



	[Inject]
	public GamePlayerDressController dressController{get;set;}
	[Inject]
	public GameData gameData { get;set;}
	[Inject]
	public TallenorDialogManager tallenorDialogManager { get;set;}
	/// <summary>
	/// The same injected dialog manager, exposed under the CocoDialogManager type.
	/// </summary>
	public CocoDialogManager cocoDialogManager => tallenorDialogManager;
	[Inject]
	public GameLoadLevelSignal loadLevelSignal { get; set;}
	[Inject]
	public GameRecordStateModel recordStateModel { get; set;}
	[Inject]
	public SoundManager soundManager{get;set;}
	[Inject]
	public IModalityManager modalityManager {get;set;}
    
    /// <summary>
    /// Replaced in OnRegister by the saved "intro_in_flag"; the first-time-flow analytics events
    /// fire only while it is false.
    /// </summary>
    private bool mIntroFlag = true;

    protected override void OnRegister ()
	{
		base.OnRegister ();

        mIntroFlag = recordStateModel.GetBool("intro_in_flag");
       
        // Removed again in OnUnRegister so the static signal stops calling this handler once the
        // view unregisters.
        TallenorSignals.tallenorUIButtonIdSignal.AddListener(OnUIButtonByIdClick);

        // InitSceneAnim must run first because it fills roadAnim, camAnim and endPointTrans, which
        // PlayAnim and Update read once the character exists.
        InitSceneAnim();
		StartCoroutine (InitCharacter ());
    }

    protected override void OnUnRegister()
    {
        // Both the unregister path and the intro click null-check and clear these fields, so an
        // effect is destroyed at most once.
        if (mLightEffect != null)
        {
            Destroy(mLightEffect);
            mLightEffect = null;
        }
        if (mHandLeftEffect != null)
        {
            Destroy(mHandLeftEffect);
            mHandLeftEffect = null;
        }
        if (mHandRightEffect != null)
        {
            Destroy(mHandRightEffect);
            mHandRightEffect = null;
        }

        // The dance rebasing moved and turned this character, so both it and its parent are put
        // back at the world origin with no rotation.
        if (characterAnimator != null)
        {
            characterAnimator.transform.parent.position = Vector3.zero;
            characterAnimator.transform.parent.localEulerAngles = Vector3.zero;
            characterAnimator.transform.position = Vector3.zero;
            characterAnimator.transform.localEulerAngles = Vector3.zero;
        }
  
        TallenorSignals.tallenorUIButtonIdSignal.RemoveListener(OnUIButtonByIdClick);

        base.OnUnRegister();
    }

    


    /// <summary>
    /// Creates the main character and gives it the show animator controller. It then waits frame by
    /// frame until IsAllClothReady is true, and only after that looks up the toe bones and spawns
    /// the light effect.
    /// </summary>
    private IEnumerator InitCharacter(){
        GameCharacterController tCharacterController = dressController.CreateMainCharacter(true);
        tCharacterController.GetComponent<GamePlayerShadowController>().offsetPos = new Vector3(0f, 0.001f, 0f);
        // IntroAnimPlayEnd later sets this back to dressController.mCharacterController.
        dressController.mCurCharacterController = tCharacterController;
		Transform tCharacterTrans = tCharacterController.transform;
		characterAnimator=tCharacterTrans.GetComponent<Animator> ();
		characterAnimator.runtimeAnimatorController = m_TargetPlayerAnimatorController;
        while (!tCharacterController.IsAllClothReady) {
			yield return new WaitForEndOfFrame ();
		}

        // Trails stay off until both toe bones are found, because CheckTrailEffects returns early
        // when either is null.
        leftFoot = tCharacterController.transform.FindNode("Bip001 L Toe0", true);
        righFoot = tCharacterController.transform.FindNode("Bip001 R Toe0", true);

        // Turns groundDis from an offset into an absolute world height: with the environment at y
        // = 2 and the default 0.05, feet count as grounded below 2.05.
        groundDis = m_EnvironmentModelsParent.transform.position.y + groundDis;
        mLightEffect = Instantiate(LightEffectPrefab);
        // Parented to the character's parent, which Update moves, so the light stays under the
        // character at a local height of 0.01.
        mLightEffect.transform.SetParent(tCharacterController.transform.parent);
        mLightEffect.transform.localPosition = new Vector3(0, 0.01f, 0);

        yield return new WaitForEndOfFrame();
        // If the intro button was pressed while the clothing loaded, the idle loop is not started,
        // because IntroAnimPlayEnd already drives the animators.
        if (!mIntroClick)
        {
            mPlayAnim = StartCoroutine(PlayAnim());
        }
    }

    /// <summary>
    /// Instantiates the camera rig and two copies of the road rig under m_EnvironmentParent at
    /// local zero. The camera rig's first child must contain nodes named camera and cameratarget,
    /// and each road animator object must contain Dummy001.
    /// </summary>
    private void InitSceneAnim()
    {
        GameObject race = Resources.Load<GameObject>("Show/ShowCameraAnimParent");
        if (race != null)
        {
            race = Instantiate(race);
            race.transform.SetParent(m_EnvironmentParent);
            race.transform.localPosition = Vector3.zero;
        }

        camAnim = race.GetComponentInChildren<Animator>();
        camMove = race.transform.GetChild(0).Find("camera");
        camFocus = race.transform.GetChild(0).Find("cameratarget");

        Vector3 tPos = new Vector3(0, 0, 0);
        // Empty child objects at the origins of the camera and target nodes, so they move with the
        // animated rig.
        GameObject temp = new GameObject();
        temp.transform.SetParent(camMove);
        temp.transform.localPosition = tPos;
        mCoverPagecamMove = temp.transform;

        temp = new GameObject();
        temp.transform.SetParent(camFocus);
        temp.transform.localPosition = tPos;
        mCoverPagecamFocus = temp.transform;

        GameObject raceLevel = Resources.Load<GameObject>("Show/RoadParent");
        // The instance copies this name from the loaded asset, with Unity's (Clone) suffix added.
        raceLevel.name = "CharacterRoad";
        if (raceLevel != null)
        {
            raceLevel = Instantiate(raceLevel);
            raceLevel.transform.SetParent(m_EnvironmentParent);
            raceLevel.transform.localPosition = Vector3.zero;
        }

        roadAnim = raceLevel.GetComponentInChildren<Animator>();
        endPointTrans = roadAnim.transform.Find("Dummy001");


        // A second, independent road rig for the coach; Update keeps the coach on its Dummy001.
        raceLevel = Resources.Load<GameObject>("Show/RoadParent");
        raceLevel.name = "CoachRoad";
        if (raceLevel != null)
        {
            raceLevel = Instantiate(raceLevel);
            raceLevel.transform.SetParent(m_EnvironmentParent);
            raceLevel.transform.localPosition = Vector3.zero;
        }

        coachRoadAnim= raceLevel.GetComponentInChildren<Animator>();
        coachEndPointTrans = coachRoadAnim.transform.Find("Dummy001");
    }

  
    /// <summary>
    /// Endless dance loop that runs until IntroAnimPlayEnd stops it. All three animators share one
    /// blend value, so the body, the road path and the camera move as one clip. The first clip
    /// starts from the rigs' current placement, and later clips are rebased to where the previous
    /// one ended.
    /// </summary>
    private IEnumerator PlayAnim()
    {
		// Integer Random.Range excludes its upper bound, so the first dance is 1 to 14, while
		// later picks are 0 to 15.
		int tDanceIndex = Random.Range (1, 15);
        bool tFirstPlay = true;
		while (true) {
			characterAnimator.SetFloat ("Blend", tDanceIndex);
			characterAnimator.Play ("Blend Tree", 0, 0);
            roadAnim.SetFloat("Blend", tDanceIndex);
            roadAnim.Play("Blend Tree", 0, 0);
            camAnim.SetFloat("Blend", tDanceIndex);
            camAnim.Play("Blend Tree", 0, 0);
          
            if (!tFirstPlay)
            {
                // Read before the frame wait, while Dummy001 still reflects the previous clip's
                // final pose; that point becomes the new origin.
                endPoint = endPointTrans.position;
                yield return new WaitForEndOfFrame();
                SetAnimEndPos();
            }
            else
            {
                tFirstPlay = false;
                yield return new WaitForEndOfFrame();
            }
			// normalizedTime reaches 1 at the end of the state's first pass, so this waits out one
			// play of the clip.
			while (characterAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1.0f) {
				yield return new WaitForEndOfFrame ();
			}
			int tTemp = tDanceIndex;
			tDanceIndex = Random.Range (0, 16);
			// Asks gameData for a bridging state between the finished and the next dance; a null
			// or empty name means the next dance follows directly.
			string pChangeFrontBackState = gameData.GetChangeFrontBackState(tTemp,tDanceIndex,SkatingType.Sole);
			if (!string.IsNullOrEmpty(pChangeFrontBackState)) {
				characterAnimator.Play (pChangeFrontBackState,0,0);
				roadAnim.Play(pChangeFrontBackState, 0, 0);
				camAnim.Play(pChangeFrontBackState, 0, 0);

                endPoint = endPointTrans.position;
                yield return new WaitForEndOfFrame();
                SetAnimEndPos();


                while (characterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

    }

    /// <summary>
    /// Moves the road and camera rigs to endPoint on the ground plane. If the road's Dummy002 then
    /// lies outside |x| 15 or |z| 30 in m_EnvironmentModelsParent's local space, it also turns the
    /// rigs and the character about y.
    /// </summary>
    private void SetAnimEndPos()
    {
        endPoint.y = 0;
        roadAnim.transform.parent.position = endPoint;
        camAnim.transform.parent.position = endPoint;
 
        Transform mMain = roadAnim.transform.Find("Dummy002");
        // A temporary object at endPoint measures two world yaws with LookAt, one toward Dummy002
        // and one toward the environment. For example, yaws of 100 and 40 give addY = 60, and
        // subtracting 60 turns Dummy002's direction onto the environment.
        GameObject _TestAngel = new GameObject("TestAngel");
        _TestAngel.transform.position = endPoint;
        _TestAngel.transform.LookAt(mMain);
        float rotationY = _TestAngel.transform.localEulerAngles.y;
        _TestAngel.transform.LookAt(m_EnvironmentModelsParent.transform);
        float addY = rotationY - _TestAngel.transform.localEulerAngles.y;
        Destroy(_TestAngel);

        Vector3 tV3 = m_EnvironmentModelsParent.InverseTransformPoint(mMain.position);
        // Inside the area only the position rebase happens, with no turn.
        if (Mathf.Abs(tV3.x) > 15f || Mathf.Abs(tV3.z) > 30f)
        {
            roadAnim.transform.parent.localEulerAngles -= Vector3.up * addY;
            camAnim.transform.parent.localEulerAngles -= Vector3.up * addY;
            characterAnimator.transform.parent.localEulerAngles -= Vector3.up * addY;
        } 

    }

    private bool mIntroClick;

	private void Update()
	{
         
        // The main camera copies the animated camera node each frame and aims at the animated
        // target node.
        if (mCameraFollow) {
            Camera.main.transform.position = camMove.transform.position;
            Camera.main.transform.LookAt(camFocus);
        }

        if (!mIntroAnimEnd) {
            if (mCharacterFollow) {
                // During the idle loop the character starts from the road end point at its own
                // height and is shifted a quarter of the viewport to the left at the same camera
                // depth; for example, viewport x 0.6 becomes 0.35.
                if (!mStartIntro) {

                    Vector3 worldPots = new Vector3(endPointTrans.position.x, characterAnimator.transform.parent.position.y, endPointTrans.position.z);

                    Vector3 tPos = Camera.main.WorldToViewportPoint(worldPots);

                    tPos.x -= 0.25f;

                    worldPots = Camera.main.ViewportToWorldPoint(tPos);

                    characterAnimator.transform.parent.position = worldPots;
                }
                else {
                    Vector3 worldPots = new Vector3(endPointTrans.position.x, characterAnimator.transform.parent.position.y, endPointTrans.position.z);
                    characterAnimator.transform.parent.position = worldPots;
                }
                
            }


            if (mCoachFollow)
            {
                Vector3 worldPots = new Vector3(coachEndPointTrans.position.x, coachAnimator.transform.parent.position.y, coachEndPointTrans.position.z);
                coachAnimator.transform.parent.position = worldPots;
            }

            // Trails are updated only until the intro ends.
            CheckTrailEffects();
        }
	}

    

    private bool mCameraFollow = true;

   	/// <summary>
   	/// Stops the idle loop before zeroing the rigs, so PlayAnim cannot rebase them again during the
   	/// scripted intro.
   	/// </summary>
   	private IEnumerator IntroAnimPlayEnd()
	{
        mStartIntro = true;

        if (!mIntroFlag)
        {
            GamePluginManager.Instance.LogEvent("First_Time_Flow_0_Intro_Started");
        }


        if (mPlayAnim != null)
        {
            StopCoroutine(mPlayAnim);
        }



        Camera.main.fieldOfView = 35;


        // The coach is dressed piece by piece, reuses the show animator controller, and stays
        // hidden through a zero scale on its parent until its entrance.
        mDancerCharacterCtrl = dressController.CreateNewCharaterTrans("Stooge_0", DressPersonType.tallenor, 0);
		mDancerCharacterCtrl.GetComponent<GamePlayerShadowController> ().offsetPos = new Vector3 (0f, 0.001f, 0f);


		mDancerCharacterCtrl.RequestNewClothByDesign ("head_001", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("eyecolor_001_1", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("eyelash_002", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("eyeshadow_001", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("hand_001", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("top_004_1", false);	
		mDancerCharacterCtrl.RequestNewClothByDesign ("shoes_004_2", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("eyebrow_001_1", false);
		mDancerCharacterCtrl.RequestNewClothByDesign ("coach_001_1", false);
		coachAnimator=mDancerCharacterCtrl.GetComponent<Animator> ();
		coachAnimator.runtimeAnimatorController = m_TargetPlayerAnimatorController;
        coachAnimator.transform.parent.localScale = Vector3.zero;

        // The rigs return to the environment origin so the scripted dance starts from a fixed
        // place.
        roadAnim.transform.parent.localPosition = Vector3.zero;
        roadAnim.transform.parent.localEulerAngles = Vector3.zero;

        camAnim.transform.parent.localPosition = Vector3.zero;
        camAnim.transform.parent.localEulerAngles = Vector3.zero;

        characterAnimator.transform.localEulerAngles = Vector3.zero;
        yield return new WaitForSeconds(1f);

        // The country popup appears only when no country was chosen and the stored app version
        // equals the current one; the intro then waits while any modal is open.
        if (!recordStateModel.FirstChooseCountry && GameData.Instance.version == recordStateModel.AppVersion)
        {
            GameMainController.Instance.ShowPopup("SelectCountryPopup",IModalMaskType.Masked);
        }

        while (modalityManager.IsModalPresent)
		{
			yield return null;
		}

        // The intro always uses dance 8. endPoint is set to zero, so SetAnimEndPos places the rigs
        // at the origin on the ground plane.
        int danceIndex = 8;
        characterAnimator.SetFloat("Blend", danceIndex);
        characterAnimator.Play("Blend Tree", 0, 0);
        roadAnim.SetFloat("Blend", danceIndex);
        roadAnim.Play("Blend Tree", 0, 0);
        camAnim.SetFloat("Blend", danceIndex);
        camAnim.Play("Blend Tree", 0, 0);
        endPoint = Vector3.zero;
        yield return new WaitForEndOfFrame();

        SetAnimEndPos();



        float tJumpTime = Time.time;
        DanceAnimData tDanceData = gameData.GetDanceAnimDataByIndex(danceIndex, SkatingType.Sole);
        // These are copies, so entries can be removed as their sounds play without touching the
        // dance data's own lists.
        List<float> cheerTimeList = new List<float>(tDanceData.cheerTimeList);
        List<float> jumpTimeList = new List<float>(tDanceData.jumpTimeList);
        List<float> landTimeList = new List<float>(tDanceData.landTimeList);
        float timePass = 0f;

        while (characterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            // Seconds since the dance began. Each jump or land time that has passed plays its
            // sound once and is removed, and i-- makes sure the element that shifts into slot i is
            // still checked. For example, times 0.5 and 0.6 both play in the frame where timePass
            // is 0.7.
            timePass = Time.time - tJumpTime;
            for (int i = 0; i < jumpTimeList.Count; i++)
            {
                if (jumpTimeList[i] < timePass)
                {
                    soundManager.PlaySound(CustomSoundMapping.Map.danceJumpAudio, SoundLayer.Main, false);
                    jumpTimeList.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < landTimeList.Count; i++)
            {
                if (landTimeList[i] < timePass)
                {
                    soundManager.PlaySound(CustomSoundMapping.Map.danceLandAudio, SoundLayer.Main, false);
                    landTimeList.RemoveAt(i);
                    i--;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        
		endPoint = endPointTrans.position;

        yield return new WaitForEndOfFrame();

        SetAnimEndPos();


        // Clearing this freezes the character where the dance ended while the talk animations
        // play.
        mCharacterFollow = false;
       

        characterAnimator.Play("talk_standby", 0, 0);
        camAnim.Play("talk_in", 0, 0);

        coachAnimator.transform.parent.localScale = Vector3.one;
        // Both figures get a 180 degree yaw, and the coach's road copies the main road's placement
        // so the coach enters relative to the same spot.
        characterAnimator.transform.parent.localEulerAngles = coachAnimator.transform.parent.localEulerAngles = new Vector3(0, 180f, 0);
        coachRoadAnim.transform.parent.position = roadAnim.transform.parent.position;
        coachRoadAnim.transform.parent.localEulerAngles = roadAnim.transform.parent.localEulerAngles;
        coachAnimator.Play("talk_coach_in", 0, 0);
        coachRoadAnim.Play("talk_coach_in", 0, 0);
        yield return new WaitForEndOfFrame();

        // Enabled one frame after the entrance starts; from here on, Update keeps the coach on its
        // road's Dummy001 until the intro ends.
        mCoachFollow = true;


        while (coachRoadAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {


            yield return new WaitForEndOfFrame();
        }




        yield return new WaitForEndOfFrame();

        // Ends Update's follow and trail work, leaving the coach where its entrance finished.
        mIntroAnimEnd = true;
        StartCoroutine(ShowIntroDialog());

        dressController.mCurCharacterController = dressController.mCharacterController;
    }

	/// <summary>
	/// Four lines alternate between the coach on the left and the player on the right, each awaited
	/// in turn while the speaker plays its talk animation. After a half-second pause, the map scene
	/// is requested.
	/// </summary>
	private IEnumerator ShowIntroDialog()
	{
        coachAnimator.Play ("talk_coach",0,0);
		yield return StartCoroutine( tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.introDialogLeft, 8f,false, GameLocalization.Get("txt_intro_1_mentor"),true));
       
        characterAnimator.Play ("talk",0,0);
		yield return StartCoroutine( tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.introDialogRight, 8f,false, GameLocalization.Get("txt_intro_2_player"),true));

        coachAnimator.Play ("talk_coach",0,0);
		yield return StartCoroutine( tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.introDialogLeft, 8f,false, GameLocalization.Get("txt_intro_3_mentor"),true));

        characterAnimator.Play ("talk",0,0);
		yield return StartCoroutine( tallenorDialogManager.ShowAutoCloseDialogAfterMove(tallenorDialogManager.introDialogRight, 8f,false, GameLocalization.Get("txt_intro_4_player"),true));
        yield return new WaitForSeconds(0.5f);
        if (!mIntroFlag) {
            GamePluginManager.Instance.LogEvent("First_Time_Flow_1_Intro_Completed");
        }

       

        loadLevelSignal.Dispatch (GameSceneID.Map);
    }



    private bool mStartIntro;

    /// <summary>
    /// World height at which trail objects are placed, independent of the foot's own height.
    /// </summary>
    public float trailPosY;

    /// <summary>
    /// Foot height below which a trail is drawn; InitCharacter adds the environment's y to it.
    /// </summary>
    public float groundDis = .05f;

    /// <summary>
    /// Each foot works as a small state machine. With no trail and the foot below groundDis, a
    /// trail is spawned at the foot's x and z; while the foot stays down, the trail follows it.
    /// When the foot rises above groundDis, the trail is detached and destroyed 5 seconds later. A
    /// foot exactly at groundDis neither starts nor ends a trail.
    /// </summary>
    private void CheckTrailEffects(){
        if(leftFoot == null || righFoot == null){
            return;
        }

        if(leftFootTrail == null){
            if(leftFoot.position.y < groundDis){
                Vector3 pos = leftFoot.position;
                pos.y = trailPosY;
                leftFootTrail = Instantiate(trailFootPrefab, pos, Quaternion.identity);
                leftFootTrail.name = "leftFootTrail";
            }
        }else{
            if(leftFoot.position.y > groundDis){
                GameObject temp = leftFootTrail;
                leftFootTrail = null;
                Destroy(temp, 5f);
            }else{
                Vector3 pos = leftFoot.position;
                pos.y = trailPosY;
                leftFootTrail.transform.position = pos;
            }            
        }

        if(rightFootTrail == null){
            if(righFoot.position.y < groundDis){
                Vector3 pos = righFoot.position;
                pos.y = trailPosY;
                rightFootTrail = Instantiate(trailFootPrefab, pos, Quaternion.identity);
                rightFootTrail.name = "rightFootTrail";
            }
        }else{
            if(righFoot.position.y > groundDis){
                GameObject temp = rightFootTrail;
                rightFootTrail = null;
                Destroy(temp, 5f);
            }else{
                Vector3 pos = righFoot.position;
                pos.y = trailPosY;
                rightFootTrail.transform.position = pos;
            }            
        }
    }

    /// <summary>
    /// Sets a constant emission rate on the first ParticleSystem found in pGo's children.
    /// </summary>
    private void SetEmissionRate(GameObject pGo, float pValue){
        ParticleSystem particleSystem = pGo.GetComponentInChildren<ParticleSystem>();
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.rate = new ParticleSystem.MinMaxCurve(pValue);
    }

    /// <summary>
    /// Only the Intro id is handled; every other id is ignored.
    /// </summary>
    private void OnUIButtonByIdClick(TallenorUIButtonId id)
    {
        switch (id)
        {
            case TallenorUIButtonId.Intro:
                OnIntroBtnClick();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// mIntroClick stops InitCharacter from starting the idle loop if the click arrives before the
    /// clothing is ready.
    /// </summary>
    private void OnIntroBtnClick()
    {
        mIntroClick = true;
        if (mLightEffect != null)
        {
            Destroy(mLightEffect);
            mLightEffect = null;
        }
        if (mHandLeftEffect != null)
        {
            Destroy(mHandLeftEffect);
            mHandLeftEffect = null;
        }
        if (mHandRightEffect != null)
        {
            Destroy(mHandRightEffect);
            mHandRightEffect = null;
        }

        StartCoroutine(IntroAnimPlayEnd());
    }

    private GameCharacterController mDancerCharacterCtrl { get; set; }
    private Animator coachAnimator;

    private bool mCoachFollow;

    /// <summary>
    /// Starts true so Update keeps the character on the road from the first frame; IntroAnimPlayEnd
    /// clears it after the intro dance.
    /// </summary>
    private bool mCharacterFollow = true;
}

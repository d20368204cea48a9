/*
 * Drives the hair salon scene. Start runs InitCharacter, which waits for the character's clothes
 * to load, records the original hair id, swaps in hair_001 in that colour, hides the real hair
 * mesh, attaches m_FakeHair and fills the colour and hair-type grids. Each completed step arrives
 * as a signal into ChangeChangeNextItem, which scores it once. PlayCharacterAnimation then plays a
 * reaction, and NextItem slides to the next step UI while IsMoving blocks further scoring. Colour
 * and hair-type picks go through SelectChangeHandler, and PlayEnd restores the hair and input
 * state when the scene ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RedBlueGames;
using strange.extensions.context.api;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Plugins.Ilrd;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class HairSalonSceneManager : GameSceneManagerBase
{
    #region 属性


    private GameCharacterController characterController;

    private Transform mCharacterTrans;

    private Animator characterAnimator;

    /// <summary>
    /// Assigned to the character's Animator once it exists, and cleared in PlayEnd.
    /// </summary>
    public RuntimeAnimatorController targetAnimatorController;

    private Transform mSceneRootTrans;

    private Vector3 initPos;
    public GameObject[] StepsUIs;

    public Animation allItemAnima;

    private Transform hairTrans;

    public Image[] needChangeColorItem;

    [SerializeField] public GameObject mColorGrid;
    [SerializeField] public GameObject mColorPaintGrid;
    [SerializeField] public GameObject mHairTypeGrid;
    [SerializeField] public GameObject mHairPanel;
    [SerializeField] public GameObject ScoreBar;

    #endregion

    /// <summary>
    /// Current step: an index into StepsUIs, and also cast to GameSalonItemId to key the three item
    /// dictionaries.
    /// </summary>
    private int currStepIndex;
    public ParticleSystem BigPar;
    public ParticleSystem SmallPar;

    #region 布尔状态

    private bool IsMoving = false;
    /// <summary>
    /// Multi-touch setting as it was on entry, so PlayEnd can put it back.
    /// </summary>
    private bool recordTouch = false;
    /// <summary>
    /// Running total of 18 points per completed step; reaching 100 grants the salon achievement and
    /// stops SaveHairColor from being started.
    /// </summary>
    private int crt_score;
    private bool isChangeColor = false;
    private int crt_color;

    /// <summary>
    /// Prefab parented under the head bone by AddFakeHair; destroyed on the first colour or
    /// hair-type pick, or in PlayEnd.
    /// </summary>
    private GameObject m_FakeHair;
    /// <summary>
    /// Set on the first accepted colour or hair-type pick; PlayEnd uses the pair to decide which
    /// hair to leave on the character.
    /// </summary>
    private bool isHairColor = false;
    private bool isHairType = false;

    #endregion

    /// <summary>
    /// True once a step has been scored, so a repeated completion signal for the same step adds no
    /// points.
    /// </summary>
    private Dictionary<GameSalonItemId, bool> ItemCompleteState =new Dictionary<GameSalonItemId, bool>();
    /// <summary>
    /// Star count sent with GenerateStarSingal for each step.
    /// </summary>
    private Dictionary<GameSalonItemId, int> GameGenerateItemCount = new Dictionary<GameSalonItemId, int>();
    private Dictionary<GameSalonItemId, int> GameGenerateItemValue = new Dictionary<GameSalonItemId, int>();



    /// <summary>
    /// Guards the idle loop: PlayIdleAnima exits after any wait when this is false, and
    /// PlayIdleAnim(true) starts a new loop only when it is false.
    /// </summary>
    private bool isPlayingIdle;
    private Coroutine characterAnimCoroutine;
    /// <summary>
    /// Idle clips already played in the current round, so the five clips are shuffled without
    /// repeats before any comes back.
    /// </summary>
    private List<int> idleAnimationList;
    private string IdleLookAniName = "Base Layer.Stand_look";
    private string Mirror01AniName = "Base Layer.Mirror_01";
    private string Mirror02AniName = "Base Layer.Mirror_02";
    private string SmileAniName = "Base Layer.Smile";
    private string WinAniName = "Base Layer.Win";

    /// <summary>
    /// Overwritten in InitCharacter with the colour parsed from the character's own hair id.
    /// </summary>
    private int defaultColorIndex = 1;

    private string defaultHairType = "hair_001";

    /// <summary>
    /// Hair asset id the character wore before the salon, in the form name_number_colour, such as
    /// hair_005_3.
    /// </summary>
    private string originalHairId = String.Empty;


    #region IView回调，初始化

    protected override void OnRegister()
    {
        // Delays the level load until InitCharacter dispatches false once the character and UI are
        // ready.
        gameData.loadLevelDelaySignal.Dispatch(true);

        base.OnRegister();
        idleAnimationList=new List<int>();
        InitData();
        currStepIndex = 0;
        crt_score = 0;
        isChangeColor = false;
        // Saves the current setting and then allows only single touch while in the scene; PlayEnd
        // restores it.
        recordTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;




        gameData.CurSceneID = GameSceneID.HairSalon;

        // Each of these five listeners is removed in OnUnRegister; adding one without removing it
        // there would keep it firing after the view is gone.
        TallenorSignals.SalonPlayIdleAniSignal.AddListener(PlayIdleAnim);
        TallenorSignals.SalonPayItemAnimationSignal.AddListener(ChangeChangeNextItem);
        TallenorSignals.SalonChangeHairActiveSignal.AddListener(changeHairActiveHandler);
        TallenorSignals.SalonSelectItemSignal.AddListener(SelectChangeHandler);
        TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);

        // The next button starts at zero scale and the bubble is hidden.
        nextButton.transform.localScale =Vector3.zero;
        bubble.SetActive(false);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();

        TallenorSignals.SalonPlayIdleAniSignal.RemoveListener(PlayIdleAnim);
        TallenorSignals.SalonSelectItemSignal.RemoveListener(SelectChangeHandler);
        TallenorSignals.SalonPayItemAnimationSignal.RemoveListener(ChangeChangeNextItem);
        TallenorSignals.SalonChangeHairActiveSignal.RemoveListener(changeHairActiveHandler);
        TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);

    }

    /// <summary>
    /// Restores input and accessories, shows the real hair again and decides what hair to keep. A
    /// hair-type pick leaves the current hair as is. A colour-only pick rebuilds the original hair
    /// id with the new colour. No pick restores the original id.
    /// </summary>
    protected override void PlayEnd(GameSceneID pSceneId)
    {
        base.PlayEnd(pSceneId);
        Input.multiTouchEnabled = recordTouch;
        setAccessoriesActive(true);

        changeHairActiveHandler(true);

        if (isHairColor && !isHairType)
        {
            // Example: originalHairId hair_005_3 with colour index 7 splits into hair, 005, 3; the
            // last part is replaced, giving hair_005_7.
            string[] temp = originalHairId.Split('_');
            temp[temp.Length - 1] = string.Empty + gameData.mCurColorSelectData.colorIndex;
            string hairFabrId = String.Join("_", temp);
            characterController.RequestNewClothByDesign(hairFabrId);
        }
        else if (!isHairColor && !isHairType)
        {
            characterController.RequestNewClothByDesign(originalHairId);
        }




        // m_FakeHair may already have been destroyed in SelectChangeHandler.
        Destroy(m_FakeHair);

        HairSalonCurlerData.curlyAnimList.Clear();
        if (characterAnimCoroutine != null)
            StopCoroutine(characterAnimCoroutine);
        // PlayIdleAnima is always started by its string name, so only the string form of
        // StopCoroutine can stop it.
        StopCoroutine("PlayIdleAnima");

        characterAnimator.runtimeAnimatorController = null;
        targetAnimatorController = null;
    }

    #endregion


    /// <summary>
    /// Seven items, each worth 5 stars and 18 points. Because Dictionary.Add throws on a duplicate
    /// key, this can run only once per instance.
    /// </summary>
    private void InitData()
    {

        GameGenerateItemCount.Add(GameSalonItemId.Scissors, 5);
        GameGenerateItemCount.Add(GameSalonItemId.Shampo, 5);
        GameGenerateItemCount.Add(GameSalonItemId.Shower, 5);
        GameGenerateItemCount.Add(GameSalonItemId.Drier, 5);
        GameGenerateItemCount.Add(GameSalonItemId.Bacteria, 5);
        GameGenerateItemCount.Add(GameSalonItemId.Dye, 5);
        GameGenerateItemCount.Add(GameSalonItemId.Comb, 5);

        GameGenerateItemValue.Add(GameSalonItemId.Scissors, 18);
        GameGenerateItemValue.Add(GameSalonItemId.Shampo, 18);
        GameGenerateItemValue.Add(GameSalonItemId.Shower, 18);
        GameGenerateItemValue.Add(GameSalonItemId.Drier, 18);
        GameGenerateItemValue.Add(GameSalonItemId.Bacteria, 18);
        GameGenerateItemValue.Add(GameSalonItemId.Dye, 18);
        GameGenerateItemValue.Add(GameSalonItemId.Comb, 18);

        ItemCompleteState.Add(GameSalonItemId.Scissors, false);
        ItemCompleteState.Add(GameSalonItemId.Shampo, false);
        ItemCompleteState.Add(GameSalonItemId.Shower, false);
        ItemCompleteState.Add(GameSalonItemId.Drier, false);
        ItemCompleteState.Add(GameSalonItemId.Bacteria, false);
        ItemCompleteState.Add(GameSalonItemId.Dye, false);
        ItemCompleteState.Add(GameSalonItemId.Comb, false);
    }

    /// <summary>
    /// Looks only at direct children of the character whose names contain accessories.
    /// </summary>
    private void setAccessoriesActive(bool IsShow)
    {
        foreach (Transform tt in mCharacterTrans)
        {
            if (tt.name.Contains("accessories"))
            {
                tt.gameObject.SetActive(IsShow);
            }
        }
    }


    protected override void Start()
    {
        base.Start();
        // Character setup spans several frames, so it runs as a coroutine.
        StartCoroutine(InitCharacter());
    }


    void Update()
    {
    }

    #region 初始化

    private IEnumerator InitCharacter()
    {
        // The character root is moved to the origin, and its previous local position is kept in
        // initPos.
        characterController = dressController.CreateMainCharacter(true);
        mCharacterTrans = dressController.mCharacterTrans;
        mCharacterTrans.localPosition = Vector3.zero;
        mCharacterTrans.localEulerAngles = Vector3.zero;

        characterAnimator = mCharacterTrans.GetComponent<Animator>();
        characterAnimator.runtimeAnimatorController = targetAnimatorController;
        mSceneRootTrans = dressController.mCharacterRootTrans;

        initPos = mSceneRootTrans.localPosition;
        mSceneRootTrans.localPosition = new Vector3(0, 0, 0);

        // The hair record cannot be read until every clothing asset has finished loading.
        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }
        
        TallenorAssetData hairdata=characterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
        originalHairId=hairdata.targetAssetId;
        
        // The last underscore-separated part must be an integer colour, or int.Parse throws. For
        // hair_005_3 this gives 3, so the salon starts on hair_001_3.
        string[] tmpHairIds = originalHairId.Split('_');
        defaultColorIndex=int.Parse(tmpHairIds[tmpHairIds.Length-1]);

        string idx=defaultHairType+"_"+defaultColorIndex;
        
        characterController.RequestNewClothByDesign(idx);
        
        yield return new WaitForEndOfFrame();
        // A frame is given for the new hair to be created before searching for the first direct
        // child whose name contains hair. If no child matches, hairTrans stays null and the next
        // line throws.
        foreach (Transform child in mCharacterTrans)
        {
            if (child.name.Contains("hair"))
            {
                hairTrans = child;
                break;
            }
        }
        hairTrans.gameObject.SetActive(false);

        AddFakeHair();


        // Stores the pair of the salon hair id and the original id.
        characterController.SaveHairRecord(idx,originalHairId);
        Material[] hairMats = hairTrans.GetComponentInChildren<SkinnedMeshRenderer>(true).materials;

        setAccessoriesActive(false);
        // Starts by name so the StopCoroutine("PlayIdleAnima") calls can stop it.
        StartCoroutine("PlayIdleAnima");
        isPlayingIdle = true;

        initHairitem();
        // Ends the load delay that OnRegister started.
        gameData.loadLevelDelaySignal.Dispatch(false);


        // Holds the coroutine until the scene transition reports finished.
        while (!mainController.SceneTranstionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public void AddFakeHair()
    {
        // GameObject.Find returns null when no active object has this bone name, and .transform
        // then throws.
        Transform HairTrans = GameObject.Find("Bip001 Head").transform;
        m_FakeHair = CCLoad.LoadGameObject("hairforsalon", HairTrans);
    }


    #endregion


    #region 切换模式，使用哪种模式刷新子物体。

    /// <summary>
    /// Resets the item mode to None and instantiates one scaled item view per colour entry and per
    /// hair-type entry. Each hair-type icon gets a material matching the starting colour.
    /// </summary>
    private void initHairitem()
    {
        gameData.curSalonItemType = SalonItemType.None;
        List<SalonItemData> tmpColorDatas = gameData.GetSalonItemDatas(SalonItemType.Color);
        if (tmpColorDatas != null)
        {
            foreach (SalonItemData itemData in tmpColorDatas)
            {
                GameObject instanceGO = (GameObject) GameObject.Instantiate(Resources.Load("UIPrefabs/SalonColorItem"));
                instanceGO.transform.SetParent(mColorGrid.transform);
                instanceGO.transform.localPosition = Vector3.zero;
                instanceGO.transform.localRotation = Quaternion.identity;
                instanceGO.transform.localScale = Vector3.one *0.9f;

                HairSalonItemView tmpSalonItemView = instanceGO.GetComponentInChildren<HairSalonItemView>();
                tmpSalonItemView.Init(itemData);
            }
        }

        tmpColorDatas = gameData.GetSalonItemDatas(SalonItemType.HairType);
        if (tmpColorDatas != null)
        {
            // Preselects the hair-type data whose model is hair_001.
            gameData.mCurHairTypeSelectdata = gameData.GetSalonItemdataInHairTypeByHairModel(defaultHairType);
            foreach (SalonItemData itemData in tmpColorDatas)
            {
                GameObject instanceGO = (GameObject) GameObject.Instantiate(Resources.Load("UIPrefabs/SalonHairTypeItem"));
                instanceGO.transform.SetParent(mHairTypeGrid.transform);
                instanceGO.transform.localPosition = Vector3.zero;
                instanceGO.transform.localRotation = Quaternion.identity;
                instanceGO.transform.localScale = Vector3.one *0.9f;

                HairSalonItemView tmpSalonItemView = instanceGO.GetComponentInChildren<HairSalonItemView>();
                tmpSalonItemView.Init(itemData);
				// Only the last character of modelName is parsed, so hair-type numbers must be
				// single digits.
				int HairIndex=int.Parse(tmpSalonItemView.itemData.modelName.Substring (tmpSalonItemView.itemData.modelName.Length - 1, 1));
				string mat_Path = string.Empty;
                // Pads the colour to three digits. Hair 2 with colour 4 loads
                // hair_002_mat_001_color_004; colour 12 loads color_012.
                if(defaultColorIndex <= 9){
					mat_Path="hair_00"+HairIndex+"_mat_001_color_00"+defaultColorIndex;
				}else{
					mat_Path="hair_00"+HairIndex+"_mat_001_color_0"+defaultColorIndex;
				}
				Material mat=Resources.Load<Material> ("icon/Materials/" + mat_Path);
				tmpSalonItemView.mTargetImage.material= mat;
				
            }
        }

        var temp = gameData.GetSalonItemdataInHairColorByColorIndex((int) defaultColorIndex);
    }

    /// <summary>
    /// The first colour pick and the first hair-type pick each score a step through
    /// ChangeChangeNextItem, unless a step transition is running. Any later pick, or one made while
    /// IsMoving, only replays a character reaction. Every pick then rebuilds the hair id from the
    /// current hair type and colour.
    /// </summary>
    private void SelectChangeHandler(SalonItemData data)
    {
        if (data.type == SalonItemType.Color)
        {
            // If IsMoving is true, the pick falls to the else branch and isHairColor stays false,
            // so a later colour pick can still score.
            if (!isHairColor && !IsMoving)
            {
                isHairColor = true;
                ChangeChangeNextItem(true);
            }
            else
            {
                characterAnimCoroutine = StartCoroutine(PlayCharacterAnimation(false));
                // Large particles play until a hair type has been chosen, then small ones.
                if (isHairType)
                {
                    PlayParicleEffect(false);
                }
                else
                {
                    PlayParicleEffect(true);
                }

            }
        }
        else
        {
            if (!isHairType && !IsMoving)
            {
                isHairType = true;
                ChangeChangeNextItem(true);
            }
            else
            {
                characterAnimCoroutine = StartCoroutine(PlayCharacterAnimation(false));
            }
            

            // Always switches to the small particles, stopping the large burst that
            // ChangeChangeNextItem may have just started.
            PlayParicleEffect(false);
            Debug.LogError("3:play");
        }
        Destroy(m_FakeHair);
        // Example: hair type hair_002 with colour 5 requests hair_002_5. A missing selection falls
        // back to hair_001 or defaultColorIndex.
        string itemId = gameData.mCurHairTypeSelectdata != null ? gameData.mCurHairTypeSelectdata.modelName : defaultHairType;
        itemId += gameData.mCurColorSelectData != null ? "_" + gameData.mCurColorSelectData.colorIndex : "_" + defaultColorIndex;
        characterController.RequestNewClothByDesign(itemId);


        // Starts SaveHairColor for colour picks while the score is below 100.
        if (crt_score < 100 && data.type == SalonItemType.Color)
        {
            StartCoroutine(SaveHairColor());
        }
    }

    /// <summary>
    /// Waits for the requested hair to load, then records the current hair asset against the
    /// original hair id with its colour part replaced by the chosen colour, as in PlayEnd.
    /// </summary>
    private IEnumerator SaveHairColor()
    {
        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }
        
        string[] tmpHairs = originalHairId.Split('_');
        tmpHairs[tmpHairs.Length - 1] = string.Empty + gameData.mCurColorSelectData.colorIndex;
        string hairId = String.Join("_", tmpHairs);
        
        TallenorAssetData hairdata=characterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
        characterController.SaveHairRecord(hairdata.targetAssetId,hairId);
    }
    #endregion

    #region 播放动画


    /// <summary>
    /// true starts the idle loop if it is not running. false snaps to Idle and stops the loop.
    /// </summary>
    private void PlayIdleAnim(bool value)
    {
        if (value)
        {
            if (!isPlayingIdle)
            {
                StartCoroutine("PlayIdleAnima");
                isPlayingIdle = true;
            }
        }
        else
        {
            characterAnimator.Play("Base Layer.Idle");
            isPlayingIdle = false;
            StopCoroutine("PlayIdleAnima");
        }
    }

    /// <summary>
    /// One idle cycle: it waits, plays one clip, waits about that clip's length, then starts itself
    /// again by name. Any StopCoroutine("PlayIdleAnima") ends the chain.
    /// </summary>
    private IEnumerator PlayIdleAnima()
    {
        // The integer Range excludes its maximum, so the pause is 2 to 5 whole seconds.
        int random = UnityEngine.Random.Range(2, 6);
        yield return new WaitForSeconds(random);
        if (!isPlayingIdle)
        {
            yield break;
        }
        // Draws 0 to 4, skipping clips already used this round. The list is cleared once all five
        // have played, so the while loop always has a free value to find.
        random = UnityEngine.Random.Range(0, 5);
        if (idleAnimationList.Count == 5)
        {
            idleAnimationList.Clear();
        }
        while (idleAnimationList.Contains(random))
        {
            random = UnityEngine.Random.Range(0, 5);
        }
        idleAnimationList.Add(random);
        switch (random)
        {
            case 0:
            characterAnimator.Play(IdleLookAniName); 
            yield return new WaitForSeconds(3.4f);
                break;
            case 1: 
                characterAnimator.Play(Mirror01AniName);
                yield return new WaitForSeconds(3.4f);
                break;
            case 2: 
                characterAnimator.Play(Mirror02AniName);
                yield return new WaitForSeconds(3.7f);
                break;
            case 3: 
                characterAnimator.Play(SmileAniName);
                yield return new WaitForSeconds(2.4f);
                break;
            case 4: 
                characterAnimator.Play(WinAniName);
                yield return new WaitForSeconds(3.6f);
                break;
            default: 
                characterAnimator.Play(IdleLookAniName);
                yield return new WaitForSeconds(3.4f);
                break;
        }
        if (!isPlayingIdle)
        {
            yield break;
        }
        // Rechecked after the clip wait, so a PlayIdleAnim(false) during the clip ends the chain.
        StartCoroutine("PlayIdleAnima");
    }

    /// <summary>
    /// Plays a reaction chosen by step. Steps 0 to 2 smile; middle steps play a random mirror clip
    /// and then resume idling; the last step plays Win unless it is already playing. When
    /// isChangeItem is set, it also starts NextItem.
    /// </summary>
    private IEnumerator PlayCharacterAnimation(bool isChangeItem)
    {
        // Steps 0 to 2 leave isPlayingIdle true while the loop is stopped, so PlayIdleAnim(true)
        // will not restart it. From step 3 on it is false, which lets the calls below restart the
        // loop.
        isPlayingIdle = currStepIndex <= 2;
        StopCoroutine("PlayIdleAnima");

        // From step 6 on, the transition starts at once, alongside the reaction. Below step 6, it
        // waits for the reaction to finish, in the check at the end.
        if (currStepIndex >= 6 && isChangeItem)
        {
            StartCoroutine(NextItem(1));
        }
        if (currStepIndex < 3)
        {
            characterAnimator.Play(SmileAniName, 0, 0.0f);
            yield return new WaitForSeconds(2.4f);
        }
        else if (currStepIndex < StepsUIs.Length - 1 && currStepIndex >= 3)
        {
            // The integer Range(1, 3) yields 1 or 2, a coin flip between the two mirror clips.
            int random = UnityEngine.Random.Range(1, 3);
            if (random == 1)
            {
                characterAnimator.Play(Mirror01AniName, 0, 0.0f);
                yield return new WaitForSeconds(3.4f);
            }
            else
            {
                characterAnimator.Play(Mirror02AniName, 0, 0.0f);
                yield return new WaitForSeconds(3.7f);
            }
            PlayIdleAnim(true);
        }
        else if (currStepIndex == StepsUIs.Length - 1)
        {
            // Skips the Win clip and the idle restart if Win is already the current state.
            if (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName(WinAniName))
            {
                characterAnimator.Play(WinAniName, 0, 0.0f);
                yield return new WaitForSeconds(3.6f);
                PlayIdleAnim(true);
            }
        }

        if (isChangeItem && currStepIndex < 6)
        {
            StartCoroutine(NextItem(1));
        }
    }

    /// <summary>
    /// Every call plays the star sound. Large mode restarts BigPar; small mode stops BigPar and
    /// restarts SmallPar.
    /// </summary>
    private void PlayParicleEffect(bool isBig = true)
    {
        soundManager.PlaySound(CustomSoundMapping.Map.CompleteStarParticle, SoundLayer.Main, false);
        if (isBig)
        {
            BigPar.GetComponent<ParticleSystem>().Stop();
            BigPar.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            BigPar.GetComponent<ParticleSystem>().Stop();
            SmallPar.GetComponent<ParticleSystem>().Stop();
            SmallPar.GetComponent<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// Entry point when a step is finished, called from the pay-item signal and from first picks in
    /// SelectChangeHandler. Particles always play, but points, stars and the step change happen
    /// only once per step and not during a transition.
    /// </summary>
    private void ChangeChangeNextItem(bool isChangeItem)
    {
        PlayParicleEffect(true);
        // currStepIndex cast to GameSalonItemId must be one of the seven keys added in InitData,
        // or the lookup throws.
        if (!IsMoving && !ItemCompleteState[(GameSalonItemId)currStepIndex])
        {
            ItemCompleteState[(GameSalonItemId)currStepIndex] = true;
            crt_score += GameGenerateItemValue[(GameSalonItemId)currStepIndex];
            // At 18 points per step, the score reaches 90 after five steps and 108 after six, so
            // the achievement call first fires on the sixth completed step and again on each later
            // one.
            if (crt_score >= 100)
            {
                mainController.SetHairSalonAchievements(1);
            }
            // Sends the step's star count and value, which are 5 and 18 for every item.
            TallenorSignals.GenerateStarSingal.Dispatch(GameGenerateItemCount[(GameSalonItemId)currStepIndex], GameGenerateItemValue[(GameSalonItemId)currStepIndex]);
            characterAnimCoroutine = StartCoroutine(PlayCharacterAnimation(isChangeItem));
        }
    }

    /// <summary>
    /// Moves from the current step to currStepIndex + index. Nothing happens at the last step or
    /// when index is zero or less. IsMoving is held true throughout, which blocks scoring and first
    /// picks.
    /// </summary>
    private IEnumerator NextItem(int index)
    {
        if (index > 0 && currStepIndex < StepsUIs.Length - 1)
        {
            IsMoving = true;
            // Steps 5 and 6 have no item-down animation, and their StepsUIs entries are not hidden
            // here.
            if (currStepIndex != 6 && currStepIndex != 5)
            {
                allItemAnima.clip = allItemAnima.GetClip("Salon_ItemDown");
                allItemAnima.Play();
                yield return new WaitForSeconds(allItemAnima.clip.length);
                StepsUIs[currStepIndex].SetActive(false);
            }

            if (index > 0 && currStepIndex == StepsUIs.Length - 1)
            {
                currStepIndex = StepsUIs.Length - 1;
            }
            else
            {
                // For example, with index 1, step 3 becomes step 4.
                currStepIndex += index;
            }
            // Entering step 5 switches to hair-type mode and slides the grids, hair panel, score
            // bar, camera and big particles over 0.1 to 0.5 seconds. Entering step 6 shows no step
            // UI at all.
            bool isSpecialStep = currStepIndex == 6 || currStepIndex == 5;
            if (isSpecialStep)
            {
                if (currStepIndex == 5)
                {
                    gameData.curSalonItemType = SalonItemType.HairType;
                    TallenorSignals.refreshButtonRvSignal.Dispatch();
                    LeanTween.moveLocalY(mHairTypeGrid, -1000f, 0.1f);;
                    LeanTween.moveLocalY(mColorGrid, -1500, 0.1f);;
                    mHairPanel.SetActive(true);

                    LeanTween.moveLocalX(mHairPanel, 0, 0.5f);
                    LeanTween.moveLocalX(ScoreBar, -150, 0.5f);


                    LeanTween.moveX(Camera.main.gameObject, 0.06f, 0.5f);
                    LeanTween.moveLocalX(BigPar.gameObject, -130, 0.1f);

                    yield return new WaitForSeconds(0.5f);
                }

            }
            else
            {
                // Any other step shows its StepsUIs entry and waits for the item-up clip to
                // finish.
                StepsUIs[currStepIndex].SetActive(true);
                allItemAnima.clip = allItemAnima.GetClip("Salon_ItemUp");
                allItemAnima.Play();
                yield return new WaitForSeconds(allItemAnima.clip.length);

            }
            // Reached on every path inside the guard, so scoring is enabled again after the
            // transition.
            IsMoving = false;
        }
    }

    #endregion
    /// <summary>
    /// The null check covers signals that arrive before InitCharacter has found the hair mesh.
    /// </summary>
    private void changeHairActiveHandler(bool value)
    {
        if (hairTrans != null)
        {
            hairTrans.gameObject.SetActive(value);
        }
    }





    protected override void OnButtonClickById(TallenorUIButtonId pId)
    {
        base.OnButtonClickById(pId);
    }
}

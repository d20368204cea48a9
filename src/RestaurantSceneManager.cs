/*
 * Drives the restaurant scene: builds the dressed character, opens a food mini game when an item
 * is picked, then plays an eating animation and awards stars. startMiniGameHandler hides the
 * catalog, takes the next eat type from a fixed cycle, and either loads the item's popup pair or,
 * for a Raw item other than banana, calls finishGameHandler at once. finishGameHandler, also
 * reached through RestaurantFinishGameSignal, clears the popups, sets the pose blend and starts
 * one eating coroutine. Each eating coroutine ends by showing the catalog and calling
 * GenerateStar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public class RestaurantSceneManager : GameSceneManagerBase
{
    private Animator charaterAnimator;
    #region Behavior
    public RuntimeAnimatorController targetAnimatorController;
    private Transform mSceneRootTrans;
    private Transform mCharacterTrans;

    private GameCharacterController characterController;

    private bool isPlaingIdle = false;

    private Dictionary<GameRestaurantItemId, int> GameGenerateItemCount = new Dictionary<GameRestaurantItemId, int>();
    private Dictionary<GameRestaurantItemId, int> GameGenerateItemValue = new Dictionary<GameRestaurantItemId, int>();
    
    public Dictionary<GameRestaurantItemId, bool> ItemCompleteState = new Dictionary<GameRestaurantItemId, bool>();
    
    private AudioSource audioSource;

    public GameObject catalogParent;

    public GameObject dialogGameParent;
    public GameObject dialogTopUIParent;

    public Animation OtamealAni;
    public Animation EggAni;
    public Animation SaladAni;
    public Animation BananaAni;
    public Animation BananaWholeAni;
    public Animation JuiceAni;

    public GameObject btnBack;
    private int itemCompleteCount = 0;

    /// <summary>
    /// Multitouch setting seen at OnRegister, kept so OnUnRegister can restore it.
    /// </summary>
    private bool multiTouch;

    private bool isShowCatalog = false;

    /// <summary>
    /// Kept so PlayEnd can stop the idle loop and a pending catalog slide; catalogCoroutine holds
    /// only the most recently started slide.
    /// </summary>
    private Coroutine idleCoroutine;
    private Coroutine catalogCoroutine;

    /// <summary>
    /// Parallel tables indexed by eatIndex. The type entry is cast to RestaurantEatType, and the
    /// pose entry sets the animator Blend in finishGameHandler. Both have nine entries and must
    /// stay the same length.
    /// </summary>
    private int[] EAT_RANDOM_TYPE = new int[] { 1, 2, 1, 1, 2, 2, 1, 1, 2 };
    private int[] EAT_RANDOM_POSE = new int[] { 1, 2, 3, 2, 1, 3, 2, 3, 1 };
    /// <summary>
    /// Set to a random value from 0 to 8 in Start and advanced by one per mini game, so each
    /// session starts at a different point in the fixed cycle.
    /// </summary>
    private int eatIndex = -1;

    //************************* MonoBehaviours *************************
    protected override void Start()
    {
        base.Start();

        eatIndex = UnityEngine.Random.Range(0, EAT_RANDOM_TYPE.Length);

        StartCoroutine(InitCharacter());
        idleCoroutine = StartCoroutine(PlayIdle());
    }

    IEnumerator InitCharacter()
    {
        // Creating the character may leave clothing still loading. The loop below waits for
        // IsAllClothReady before the morph values are applied and the transforms reset.
        characterController = dressController.CreateMainCharacter(true);

        mCharacterTrans = dressController.mCharacterTrans;
        mCharacterTrans.localPosition = new Vector3(0, 0, 0);

        charaterAnimator = mCharacterTrans.GetComponent<Animator>();
        charaterAnimator.runtimeAnimatorController = targetAnimatorController;

        mSceneRootTrans = dressController.mCharacterRootTrans;
        mSceneRootTrans.position = new Vector3(0, 0, 0);

        while (!characterController.IsAllClothReady)
        {
            yield return new WaitForEndOfFrame();
        }

        // Root and character are reset again after the morph signal so both end at the origin with
        // no rotation.
        gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);

        mSceneRootTrans.position = new Vector3(0, 0, 0);
        mSceneRootTrans.localEulerAngles = new Vector3(0, 0, 0);
        mCharacterTrans.localPosition = new Vector3(0, 0, 0);
        mCharacterTrans.localEulerAngles = Vector3.zero;
    }

    protected override void OnRegister()
    {
        base.OnRegister();
        // Multitouch is turned off for this scene, with the previous value stored first.
        multiTouch = Input.multiTouchEnabled;
        Input.multiTouchEnabled = false;
        isPlaingIdle = true;
        gameData.CurSceneID = GameSceneID.Nail;
        TallenorSignals.GameGenerGiftSignal.AddListener(NextButton);
        nextButton.transform.localScale = Vector3.zero;
        bubble.SetActive(false);
        TallenorSignals.RestaurantStartMiniGameSignal.AddListener(startMiniGameHandler);
        TallenorSignals.RestaurantFinishGameSignal.AddListener(finishGameHandler);
        // Reuses an existing AudioSource or adds one.
        audioSource = GetComponent<AudioSource>() == null ? gameObject.AddComponent<AudioSource>() : GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.spread = 0;

        // Egg model shown, salad and banana hidden: the default layout that EatBanana and EatSalad
        // restore when they finish.
        EggAni.gameObject.SetActive(true);
        SaladAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);

    }

    protected override void OnUnRegister()
    {
        Input.multiTouchEnabled = multiTouch;
        TallenorSignals.RestaurantStartMiniGameSignal.RemoveListener(startMiniGameHandler);
        TallenorSignals.RestaurantFinishGameSignal.RemoveListener(finishGameHandler);
        TallenorSignals.GameGenerGiftSignal.RemoveListener(NextButton);
        base.OnUnRegister();
    }

    protected override void PlayEnd(GameSceneID pSceneId)
    {
        base.PlayEnd(pSceneId);
        // Stops the idle loop started in Start and any pending catalog slide. It then cancels
        // tweens on the next button and the catalog before dropping the catalog reference.
        StopCoroutine(idleCoroutine);
        if (catalogCoroutine != null)
        {
            StopCoroutine(catalogCoroutine);
        }
        isPlaingIdle = false;

        if (nextButton != null)
        {
            LeanTween.cancel(nextButton);
        }

        LeanTween.cancel(catalogParent);
        catalogParent = null;

        mSceneRootTrans.localPosition = Vector3.zero;

        // Detaching the controller stops the character playing this scene's states.
        charaterAnimator.runtimeAnimatorController = null;
        targetAnimatorController = null;
    }
    #endregion

    #region UI Buttons
    protected override void OnButtonClickById(TallenorUIButtonId pId)
    {
        base.OnButtonClickById(pId);
    }

    protected override void OnButtonClickByName(string pName)
    {
        switch (pName)
        {
            // Back from a mini game. Destroys the popups and every object a popup may have handed
            // over through gameData (oatmeal toppings, juice parts, salad choices), so the next
            // game starts empty. It then shows the catalog and hides this button.
            case "RestaurantBackGame":
                dialogGameParent.transform.RemoveAllChildren();
                dialogTopUIParent.transform.RemoveAllChildren();
                if (gameData.curFeedAddFoodParent != null)
                {
                    Destroy(gameData.curFeedAddFoodParent);
                    gameData.curFeedAddFoodParent = null;
                    for (int i = 0; i < gameData.porridgeAddFoods.Count; i++)
                    {
                        Destroy(gameData.porridgeAddFoods[i]);
                        gameData.porridgeAddFoods[i] = null;
                    }
                }
                Destroy(gameData.restaurantJuiceCup);
                Destroy(gameData.restaurantJuiceStraw);
                Destroy(gameData.restaurantJuiceFruit);
                gameData.SaladTypeRecords.Clear();

                ShowOrHideCatalog(true);
                btnBack.SetActive(false);
                break;
            default:
                base.OnButtonClickByName(pName);
                break;
        }
    }

    #endregion

    #region Actions

    private IEnumerator PlayIdle()
    {
        // Every 6 seconds, if layer 0 is playing the standby clip, switches to the look state;
        // other clips, such as eating, are left alone.
        while (true)
        {
            yield return new WaitForSeconds(6f);
            if (charaterAnimator != null && charaterAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "restaurant_eating_food_standby01")
            {
                charaterAnimator.Play("look");
            }
        }
    }
    

    private void startMiniGameHandler(GameRestaurantItemId itemId)
    {
        ShowOrHideCatalog(false);

        // Advances before use and wraps at 9. From 8 it goes to 0, which gives type entry 1 and
        // pose entry 1.
        eatIndex++;
        if (eatIndex >= EAT_RANDOM_TYPE.Length)
        {
            eatIndex = 0;
        }

        gameData.curRestaurantEatType = (RestaurantEatType)EAT_RANDOM_TYPE[eatIndex];
        gameData.curRestaurrantItemId = itemId;
        // A Raw item other than banana skips the popup, and its eating animation starts at once. A
        // Raw banana still opens the popup, which then runs only the peel steps.
        if (gameData.curRestaurantEatType == RestaurantEatType.Raw && itemId != GameRestaurantItemId.Banana)
        {
            finishGameHandler(itemId);
            return;
        }

        // Each item loads a game popup and its top UI from Resources. An item id not listed here
        // shows only the back button.
        btnBack.SetActive(true);
        if (itemId == GameRestaurantItemId.Oatmeal)
        {
            CreateUIPopup("Feed_Game_Oatmeal", dialogGameParent);
            CreateUIPopup("Feed_Game_Oatmeal_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.BoiledEgg)
        {
            CreateUIPopup("Feed_Game_Egg", dialogGameParent);
            CreateUIPopup("Feed_Game_Egg_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.Salad)        
        {
            CreateUIPopup("Feed_Game_Salad", dialogGameParent);
            CreateUIPopup("Feed_Game_Salad_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.Banana)
        {
            CreateUIPopup("Feed_Game_Banana", dialogGameParent);
            CreateUIPopup("Feed_Game_Banana_TopUI", dialogTopUIParent);
        }
        else if (itemId == GameRestaurantItemId.Juice)
        {
            CreateUIPopup("Feed_Game_Juice", dialogGameParent);
            CreateUIPopup("Feed_Game_Juice_TopUI", dialogTopUIParent);
        }
    }

    private void finishGameHandler(GameRestaurantItemId itemId)
    {
        dialogGameParent.transform.RemoveAllChildren();
        dialogTopUIParent.transform.RemoveAllChildren();

        btnBack.SetActive(false);
        
        // Pose 1, 2 or 3 maps to Blend 0, 0.5 or 1; for example, pose 3 gives (3 - 1) * 0.5 = 1.
        float anim = (EAT_RANDOM_POSE[eatIndex] - 1) * 0.5f;
        charaterAnimator.SetFloat("Blend", anim);

        if (itemId == GameRestaurantItemId.Oatmeal)
        {
            StartCoroutine(EatOatmeal());
        }
        else if (itemId == GameRestaurantItemId.BoiledEgg)
        {
            StartCoroutine(EatEgg());
        }
        else if (itemId == GameRestaurantItemId.Juice)
        {
            // Raw juice and Raw banana use their own whole-item animations instead of the objects
            // built in the popup.
            if (gameData.curRestaurantEatType == RestaurantEatType.Raw)
            {
                StartCoroutine(EatOriginalJuice());
            }
            else
            {
                StartCoroutine(EatJuice());
            }
        }
        else if (itemId == GameRestaurantItemId.Salad)
        {
            StartCoroutine(EatSalad());
        }
        else if (itemId == GameRestaurantItemId.Banana)
        {
            if (gameData.curRestaurantEatType == RestaurantEatType.Raw)
            {
                StartCoroutine(EatWholeBanana());
            }
            else
            {
                StartCoroutine(EatBanana());
            }
        }
    }

    private IEnumerator EatOatmeal()
    {
        GameObject pFoodModel = OtamealAni.gameObject;

        // Toppings built in the oatmeal popup are parented to Bone022 of the oatmeal model so they
        // follow its animation. They are destroyed, along with each entry of porridgeAddFoods,
        // once the clip length has passed.
        if (gameData.curFeedAddFoodParent != null)
        {
            Transform mouthtrans = pFoodModel.transform.Find("Bone022");
            gameData.curFeedAddFoodParent.transform.SetParent(mouthtrans);
            gameData.curFeedAddFoodParent.transform.localPosition = new Vector3(0, 0, 0.049f);
            gameData.curFeedAddFoodParent.transform.localEulerAngles = new Vector3(0, -90f, 90f);
            gameData.curFeedAddFoodParent.transform.localScale = Vector3.one * 0.7f;
        }

        // Stopping, then waiting a frame before Play, makes the character and the food start their
        // animations together.
        OtamealAni.playAutomatically = false;
        OtamealAni.Stop();

        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatOatmeal");
        OtamealAni.Play();
        // The wait uses the food clip's length, not the character state, before returning to the
        // catalog.
        yield return new WaitForSeconds(OtamealAni.clip.length);

        if (gameData.curFeedAddFoodParent != null)
        {
            Destroy(gameData.curFeedAddFoodParent);
            gameData.curFeedAddFoodParent = null;
            for (int i = 0; i < gameData.porridgeAddFoods.Count; i++)
            {
                Destroy(gameData.porridgeAddFoods[i]);
                gameData.porridgeAddFoods[i] = null;
            }
        }

        ShowOrHideCatalog(true);
        GenerateStar();
   }
    private IEnumerator EatEgg()
    {
        EggAni.gameObject.SetActive(true);
        EggAni.Stop();
        yield return new WaitForEndOfFrame();
        charaterAnimator.Play("EatEggBanana");
        EggAni.Play();
        yield return new WaitForSeconds(EggAni.clip.length);

        ShowOrHideCatalog(true);
        GenerateStar();
    }

    private IEnumerator EatOriginalJuice()
    {
        // A fresh copy of the juice model is played and then destroyed, leaving the JuiceAni
        // object itself untouched.
        Animation juiceAni = Instantiate(JuiceAni.gameObject).GetComponent<Animation>();

        charaterAnimator.Play("EatJuice");
        juiceAni.Play();        
        yield return new WaitForSeconds(juiceAni.clip.length);

        Destroy(juiceAni.gameObject);

        ShowOrHideCatalog(true);
        GenerateStar();
    }

    private IEnumerator EatJuice()
    {
        yield return new WaitForEndOfFrame();
        // The wait is timed by the cup's clip, or by restaurantJuiceYinying's clip when no cup was
        // built. Straw and fruit play only if they exist.
        Animation ani = (gameData.restaurantJuiceCup != null ? gameData.restaurantJuiceCup : gameData.restaurantJuiceYinying).GetComponent<Animation>();
        ani.Play();
        if (gameData.restaurantJuiceStraw != null)
        {
            gameData.restaurantJuiceStraw.GetComponent<Animation>().Play();
        }
        if (gameData.restaurantJuiceFruit != null)
        {
            gameData.restaurantJuiceFruit.GetComponent<Animation>().Play();
        }
        gameData.restaurantJuiceYinying.GetComponent<Animation>().Play();

        charaterAnimator.Play("EatJuice");
        
        yield return new WaitForSeconds(ani.clip.length);

        Destroy(gameData.restaurantJuiceCup);
        Destroy(gameData.restaurantJuiceStraw);
        Destroy(gameData.restaurantJuiceFruit);
        Destroy(gameData.restaurantJuiceYinying);

        ShowOrHideCatalog(true);
        GenerateStar();
    }

    private IEnumerator EatBanana()
    {
        // Only the banana model is shown during this clip; afterwards the default egg layout
        // returns.
        SaladAni.gameObject.SetActive(false);
        EggAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(true);
        BananaAni.Stop();
        yield return new WaitForEndOfFrame();

        charaterAnimator.Play("EatEggBanana");
        BananaAni.Play();
        yield return new WaitForSeconds(BananaAni.clip.length);

        ShowOrHideCatalog(true);
        GenerateStar();
        EggAni.gameObject.SetActive(true);
        SaladAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
    }

    private IEnumerator EatWholeBanana()
    {
        BananaWholeAni.Stop();
        yield return new WaitForEndOfFrame();

        charaterAnimator.Play("EatWholeBanana");
        BananaWholeAni.Play();
        yield return new WaitForSeconds(BananaWholeAni.clip.length);

        ShowOrHideCatalog(true);
        GenerateStar();
    }

    private IEnumerator EatSalad()
    {
        SaladAni.gameObject.SetActive(true);
        EggAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
        SaladAni.Stop();
        yield return new WaitForEndOfFrame();

        charaterAnimator.Play("EatSalad");
        SaladAni.Play();

        // Maps each salad topping to a bone of the salad model. A bone is shown only if the popup
        // recorded that topping in SaladTypeRecords, and bones that are not found are skipped.
        Dictionary<SaladDecorateType, string> dict = new Dictionary<SaladDecorateType, string>();
        dict.Add(SaladDecorateType.Cucumber, "Bone001");
        dict.Add(SaladDecorateType.Onions, "Bone004");
        dict.Add(SaladDecorateType.Orange, "Bone003");
        dict.Add(SaladDecorateType.Tomato, "Bone002");

        foreach (var key in dict.Keys)
        {
            var isVisible = gameData.SaladTypeRecords.Contains(key);
            Transform tmp = SaladAni.transform.Find(dict[key]);
            if (tmp != null)
            {
                tmp.gameObject.SetActive(isVisible);
            }
        }

        yield return new WaitForSeconds(SaladAni.clip.length);

        // Records are cleared so the next salad starts with no toppings.
        gameData.SaladTypeRecords.Clear();
        EggAni.gameObject.SetActive(true);
        SaladAni.gameObject.SetActive(false);
        BananaAni.gameObject.SetActive(false);
        ShowOrHideCatalog(true);
        GenerateStar();
    }
    #endregion

    void GenerateStar()
    {
        this.gameData.curRestaurrantItemId = GameRestaurantItemId.None;
        // Raw items award 15 and prepared ones 25. Clearing curRestaurrantItemId first marks that
        // no item is in progress.
        int starValue = gameData.curRestaurantEatType == RestaurantEatType.Raw ? 15 : 25;
        TallenorSignals.GenerateStarSingal.Dispatch(5, starValue);
	}
    
    private void CreateUIPopup(string pPath, GameObject pParent)
    {
        // If the prefab is not found, the method does nothing.
        var Obj = Resources.Load<GameObject>(pPath);

        if (Obj == null)
        {
            return;
        }
        
        // Restores the prefab's name, since Instantiate appends "(Clone)".
        string _Name = Obj.name;
        Obj = Instantiate(Obj);
        Obj.name = _Name;

        Obj.transform.SetParent(pParent.transform);
        Obj.transform.localScale = Vector3.one;
        Obj.transform.localPosition = Vector3.zero;

        // Zero offsets put the popup's edges on its anchors inside the parent.
        Obj.transform.GetComponent<RectTransform>().offsetMin = Vector3.zero;
        Obj.transform.GetComponent<RectTransform>().offsetMax = Vector3.zero;
    }

    private void ShowOrHideCatalog(bool isShow)
    {
        isShowCatalog = isShow;
        // Each call starts a new waiting coroutine. isShowCatalog is read only when the slide
        // happens, so the last call before the character reaches Idle or look decides the
        // direction.
        catalogCoroutine = StartCoroutine(doMoveCatalog());
    }

    IEnumerator doMoveCatalog()
    {
        while (true)
        {
            // Polls layer 0 each frame until the character is in Idle or look, so the catalog
            // never moves during an eating state. It then tweens to x 0 (shown) or 200 (hidden)
            // over 0.2 seconds.
            var asi = charaterAnimator.GetCurrentAnimatorStateInfo(0);

            if (asi.IsName("Idle") || asi.IsName("look"))
            {
                float targetPos = isShowCatalog ? 0f : 200f;
                LeanTween.moveLocalX(catalogParent, targetPos, 0.2f);
                break;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
}

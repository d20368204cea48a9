/*
 * Runs a drag-and-drop spa tool that, once dropped, plays a timed stage and then has to be dragged
 * away to finish its category. Releasing the item moves it to targetPutPos and dispatches
 * cleanMainPaintSignal. It also fills a progress bar over about four seconds and hides every other
 * item in the shared gameData.listNoseStripTrans. After that a blink loop waits for the player to
 * drag the item off, which ends the category, hides the item and selects the next category button.
 * playT and startShowEffect are the flags that stop the pointer and drag handlers from acting in
 * the wrong stage. Tool tips for the category are shown until the first drop records them in
 * gameData.listTipCategoryDatas.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameSpaDropPaintItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public AssetCategoryType     targetCategoryType;
    public GameObject[]           hideObjs;
    public Vector3                 changeScale=Vector3.one;
    public Vector3                 targetPutPos=Vector3.zero;
    Vector3                         recordScale;
    Vector3                         recordPos;
    public Vector3                toolPosOffSet;
    public Vector3                toolRayPos;
    Vector3                         recordEurAngle;
    public Vector3                changeAngle;
    Image                         dragParentImage;
    Transform                     recordParentTrans;
    public Image                  processBarImage;
    Image                          selfImage;
    /// <summary>
    /// Makes this instance dispatch SpaCategoryOverSignal no more than once.
    /// </summary>
    bool isCategoryFinished = false;
	Camera uiCamera;
    
    [Inject]
    public GamePlayerDressController dressController{get;set;}
    [Inject]
    public GameData gameData { get; set;}
    [Inject]
    public SpaCleanMainPaintSignal cleanMainPaintSignal { get; set;}
    [Inject]
    public SoundManager soundManager { get; set;}
    /// <summary>
    /// playT is true from release until one second after the bar fills; while it is set, Update
    /// advances the bar and every input handler returns early.
    /// </summary>
    bool playT=false;
    Animator animator;
    Animator MC
    {
        get
        {
            if (animator == null)
            {
                animator = dressController.mCurCharacterTrans.GetComponent<Animator>();
            }
            return animator;
        }
        set
        {
            animator = value;
        }
    }
    /// <summary>
    /// Reads 0 whenever the bar object is inactive; SetProcessBarValue turns the object off for a
    /// value of 0 and on for any positive value.
    /// </summary>
    float GetProcessBarValue
    {
        get
        {
            return processBarImage.gameObject.activeSelf?processBarImage.fillAmount:0;
        }
    }
    protected override void OnRegister ()
    {
        base.OnRegister ();
        recordScale = transform.localScale;
        recordPos    = transform.localPosition;
        recordEurAngle =  transform.localEulerAngles;
        recordParentTrans = transform.parent;
        // Adds this item to the shared list that ProcessSpecialTools walks to hide the other
        // items.
        InitPutToolsData();
        InitTipData();
        dragParentImage = GameObject.Find("Spa_ToolsDragParent").GetComponent<Image>();
        // The blink effect changes the Image on the first child and not the item's own Image.
        selfImage = transform.GetChild(0).GetComponent<Image>();
		CocoSignals.ShowOrHideSpaPlateSignal.AddListener(ShowOrHideSpaPlateEvent);
        SetProcessBarValue(0);
        playT =false;
    }
    protected override void OnUnRegister ()
    {
        dragParentImage = null;
        recordParentTrans = null;
		CocoSignals.ShowOrHideSpaPlateSignal.RemoveListener(ShowOrHideSpaPlateEvent);
        gameData.listNoseStripTrans.Remove(transform);
        HideTipData();
        base.OnUnRegister ();
    }
    void Start()
    {
        uiCamera = GetComponentInParent<Camera>();
    }
    void Update()
    {
        if (playT)
        {
            if (GetProcessBarValue<=1)
            {
                // The value rises by 0.25 each second, so it goes from 0.01 to 1 in about 3.96
                // seconds.
                float pValue = GetProcessBarValue + Time.deltaTime * 0.25f;
                pValue = Mathf.Clamp(pValue,0,1);
                SetProcessBarValue(pValue);
            }
            if (GetProcessBarValue>=1)
            {
                // Both the bar's Image and its child ProcessBar Image are disabled at full; wait
                // then ends playT one second later.
                processBarImage.enabled=false;
                processBarImage.transform.Find("ProcessBar").GetComponent<Image>().enabled=false;
                StartCoroutine(wait());
            }
        }
    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(1);
        // Clears the raycast block that OnPointerUp set on the item's own Image, and stops the
        // progress in Update.
        transform.GetComponent<Image>().raycastTarget = true;
        playT =false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (playT)
        {
            return;
        }
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick,SoundLayer.Main);
        // Once the blink stage has begun, a press only plays the click sound; taking the item off
        // is left to the drag handlers.
        if (startShowEffect)
            return;
        SetDragToolParent(true);
        // Here true deactivates the hideObjs objects, because HideTargetObjs sets the opposite of
        // its argument.
        HideTargetObjs(true);
        ChangeTransform(true,(Vector3)eventData.position);
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        dressController.mCurCharacterController.MakeCharacterFaceToCamera();
        if (!MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1"))
            MC.Play("face_blink1",0,0);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (startShowEffect)
            return;
        if (playT)
        {
            return;
        }
        FinishedTip();
        SetDragToolParent(false);
        // The clean-paint signal is sent only when the 0.2 s move to targetPutPos completes.
        LeanTween.moveLocal(gameObject,targetPutPos,0.2f).setOnComplete(ProcessCleanMainMaskPaint);
        gameData.spaDropItemInUse = true;
        // A value above zero turns the bar object on; without it GetProcessBarValue would keep
        // reading 0.
        SetProcessBarValue(0.01f);
        playT =true;
        transform.GetComponent<Image>().raycastTarget = false;
        StartCoroutine(ProcessSpecialTools());
    }
    /// <summary>
    /// startShowEffect is set by ProcessSpecialTools when the blink stage begins; stopShowEffect is
    /// set by the first drag after that and ends the blink loop.
    /// </summary>
    bool startShowEffect;
    bool stopShowEffect;
    #region Drag Func.
    public   void   OnBeginDrag(PointerEventData eventData)
    {
        if (playT)
        {
            return;
        }
        if (startShowEffect)
        {
            // The first drag after the blink stage starts ends the loop, plays the strip sound and
            // reports the category as over.
            stopShowEffect = true;
            soundManager.PlaySound(CustomSoundMapping.Map.Nosestripdown,SoundLayer.Main);
            if (!isCategoryFinished)
            {
                isCategoryFinished = true;
                CocoSignals.SpaCategoryOverSignal.Dispatch(targetCategoryType);
            }
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (playT)
        {
            return;
        }
        transform.position = uiCamera.ScreenToWorldPoint((Vector3)eventData.position);
        transform.position =  transform.TransformPoint(toolPosOffSet);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (playT)
        {
            return;
        }
        if (startShowEffect)
        {
            gameData.spaDropItemInUse = false;
            // The parent is scaled to zero, the same way ProcessSpecialTools hides the other
            // items, so the item and its siblings under that parent disappear.
            transform.parent.localScale = Vector3.zero;
            if(MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1"))
                    MC.Play("face_blink2",0,0);
            ProcessCategoryOver();
        }
    }

    #endregion
    void InitPutToolsData()
    {
        gameData.listNoseStripTrans.Add(transform);
    }
    void ProcessCleanMainMaskPaint()
    {
        cleanMainPaintSignal.Dispatch(targetCategoryType,true);
    }
    IEnumerator ProcessSpecialTools()
    {
        // Every other registered item has its parent scaled to zero, so only this item is left
        // visible.
        foreach (Transform pTrans in gameData.listNoseStripTrans)
        {
            if (transform!=pTrans)  
            {
                pTrans.parent.localScale = Vector3.zero;
            }
        }
        soundManager.PlaySound(CustomSoundMapping.Map.PimpleSwab,SoundLayer.Main);
        yield return new WaitForEndOfFrame();
        // Waiting one frame before turning raycast blocking back on lets the item take the next
        // press, which starts the drag.
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        startShowEffect=true;
        // The first blink waits 4 s, the same time the bar takes to fill at 0.25 per second; after
        // that the alpha flips every 0.5 s.
        float timeDuration = Time.time +4f;
        bool colorStatus = false;
        while (startShowEffect&&!stopShowEffect)
        {
            if (timeDuration < Time.time)
            { 
                timeDuration = Time.time+0.5f;
                Color pTemp = selfImage.color;
                // The alpha switches between 255 and 0, and leaving the loop sets the color back
                // to white.
                pTemp.a = colorStatus?255:0;
                selfImage.color = pTemp;
                colorStatus = !colorStatus;
            }
            yield return new WaitForEndOfFrame();
        }
        selfImage.color = Color.white;
    }
	void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
    {
        // Both arguments are ignored: any plate change frees the in-use flag and shrinks the item
        // to zero scale.
        gameData.spaDropItemInUse = false;
        transform.localScale = Vector3.zero;
    }

    #region helper Func.
    void    HideTargetObjs(bool pStatus)
    {
        for (int i=0;i<hideObjs.Length;i++)
        {
            hideObjs[i].SetActive(!pStatus);
        }
    }
    void    SetDragToolParent(bool pStatus)
    {
        dragParentImage.enabled = pStatus;
        Transform curParent = pStatus?dragParentImage.transform:recordParentTrans;
        transform.SetParent(curParent);
    }
    void SetProcessBarValue(float pValue) 
    { 
        // The bar object is turned on or off before fillAmount is written, so a value of 0 both
        // empties and hides it.
        processBarImage.gameObject.SetActive(pValue>0); 
        processBarImage.fillAmount = pValue;
    }
    void    ChangeTransform(bool pStatus, Vector3 pPos)
    {
        transform.localScale =  pStatus?changeScale:recordScale;
		transform.localEulerAngles = pStatus ? changeAngle : recordEurAngle;
		if (pStatus)
		{
			transform.position = uiCamera.ScreenToWorldPoint(pPos);
			transform.position = transform.TransformPoint(toolPosOffSet);
		}
		else
		{
			transform.localPosition = recordPos;
		}
    }
    void    ProcessCategoryOver()
    {
        if(gameData.listSpaOverCategory.Contains(targetCategoryType))
        {
            // Scores only if the category is already in listSpaOverCategory, giving 13 to the
            // plate view found among the parents, and then selects the next category's button.
            transform.GetComponentInParent<GameSpaPlateToolView>().StarScore(targetCategoryType,13);
            CocoSignals.UICategoryButtonSelectByNameSignal.Dispatch(gameData.GetNextSpaCategoryName(targetCategoryType));
        }
    }
    void    InitTipData()
    {
        // A category whose tip was already shown once is skipped, so its tool tip doesn't appear
        // again.
        if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
        {
            CocoSignals.ShowOrHideToolTipSignal.Dispatch(targetCategoryType, true);
        }
    }
    void    HideTipData()
    {
        CocoSignals.ShowOrHideToolTipSignal.Dispatch(targetCategoryType, false);
    }
    void    FinishedTip()
    {
        // Records the tip as seen before hiding it, so later registrations don't show it again.
        if (!gameData.listTipCategoryDatas.Contains(targetCategoryType))
        {
            gameData.listTipCategoryDatas.Add(targetCategoryType);
            HideTipData();
        }
    }
    #endregion

}

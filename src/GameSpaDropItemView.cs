/*
 * Lets the player drag a spa tool over the character and drop it into one of a fixed set of slots.
 * Pressing lifts the item under a shared drag parent, hides the hideObjs objects, resizes and
 * rotates it, and moves it to the pointer. Releasing puts it back under its own parent and, for
 * Spa_Mask, moves it to the nearest free slot from gameData.listSpaPutPos. Every instance shares
 * that list, so a slot taken by one mask item is no longer free for the others. When the nozzle
 * starts spraying, SpaNozzleStatusSignal either resets the item to its resting place or hides it
 * for good.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameSpaDropItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public AssetCategoryType     targetCategoryType;
    public GameObject[]           hideObjs;
    public Vector3                 changeScale=Vector3.one;
    /// <summary>
    /// recordScale, recordPos, recordEurAngle and recordParentTrans hold the layout captured in
    /// OnRegister, and every later restore reads from them.
    /// </summary>
    Vector3                         recordScale;
    Vector3                         recordPos;
    public Vector3                toolPosOffSet;
    public Vector3                toolRayPos;
    Vector3                         recordEurAngle;
    public Vector3                changeAngle;
    Image                         dragParentImage;
    Transform                     recordParentTrans;
    Camera                         uiCamera;

    
    [Inject]
    public GamePlayerDressController dressController{get;set;}
    [Inject]
    public GameData gameData { get; set;}
    [Inject]
    public SoundManager soundManager { get; set;}
    Animator animator;
    /// <summary>
    /// Looks up the Animator on the current character only while the cached one is null; Unity's
    /// null check also treats a destroyed Animator as null, so the lookup runs again after that.
    /// </summary>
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
    protected override void OnRegister ()
    {
        base.OnRegister ();
        // These values are read before anything moves the item, so they describe its resting state
        // under its original parent.
        recordScale = transform.localScale;
        recordPos    = transform.localPosition;
        recordEurAngle =  transform.localEulerAngles;
        recordParentTrans = transform.parent;
        InitPutToolsData();
        // Every instance finds the same named object, and its Image is only enabled while an item
        // is held.
        dragParentImage = GameObject.Find("Spa_ToolsDragParent").GetComponent<Image>();
        CocoSignals.SpaNozzleStatusSignal.AddListener(SpaNozzleStatusEvent);
		CocoSignals.ShowOrHideSpaPlateSignal.AddListener(ShowOrHideSpaPlateEvent);
    }
    protected override void OnUnRegister ()
    {
        dragParentImage = null;
        recordParentTrans = null;
        CocoSignals.SpaNozzleStatusSignal.RemoveListener(SpaNozzleStatusEvent);
		CocoSignals.ShowOrHideSpaPlateSignal.RemoveListener(ShowOrHideSpaPlateEvent);
        gameData.listNoseStripTrans.Remove(transform);
        base.OnUnRegister ();
    }
    void Start()
    {
        uiCamera = GetComponentInParent<Camera>();
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick,SoundLayer.Main); 
        SetDragToolParent(true);
        HideTargetObjs(false);
        // Casting the pointer's Vector2 gives z = 0, which ChangeTransform passes to
        // ScreenToWorldPoint as the depth.
        ChangeTransform(true,(Vector3)eventData.position);
        // Turning off raycast blocking lets pointer events pass through the held item to what lies
        // beneath it.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        dressController.mCurCharacterController.MakeCharacterFaceToCamera();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // The item is put back under its parent first, so ProsscessPutTools reads localPosition in
        // that parent's space and not the drag parent's.
        SetDragToolParent(false);
        HideTargetObjs(true);
        ProsscessPutTools();
    }
    #region Drag Func.
    public   void   OnBeginDrag(PointerEventData eventData)
    {
        switch (targetCategoryType)
        {
            case AssetCategoryType.Spa_Mask:
                break;
            default:
                break;
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        transform.position = uiCamera.ScreenToWorldPoint((Vector3)eventData.position);
        // The first line puts the pivot under the pointer; TransformPoint then treats
        // toolPosOffSet as a local offset, scaled and rotated with the item.
        transform.position =  transform.TransformPoint(toolPosOffSet);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
    }

    #endregion
    /// <summary>
    /// Replaces the shared slot list with two new slots, so any mask instance that registers resets
    /// the free slots for all of them.
    /// </summary>
    void InitPutToolsData()
    {
        switch (targetCategoryType)
        {
            case AssetCategoryType.Spa_Mask:
                gameData.listSpaPutPos = new List<Vector3>();
                gameData.listSpaPutPos.Add(new Vector3(-190, 365, 0));
                gameData.listSpaPutPos.Add(new Vector3(-385, 365, 0));
                break;
            default:
                break;
        }
    }
    void ProsscessPutTools()
    {
        Vector3 desreiedPos = Vector3.zero;
        switch (targetCategoryType)
        {
            case AssetCategoryType.Spa_Mask:
                // A slot counts only if its x distance is under 1000; if none qualifies,
                // desreiedPos stays Vector3.zero.
                float recordMin = 1000;
                foreach (Vector3 pPos in gameData.listSpaPutPos)
                {
                    // Only x is compared, e.g. local x = -250 gives distances 60 and 135, so the
                    // slot (-190, 365) is chosen.
                    float tDis = Mathf.Abs(pPos.x - transform.localPosition.x);
                    if (tDis < recordMin)
                    {
                        desreiedPos = pPos;
                        recordMin = tDis;
                    }
                }
                // Taking the slot out of the list keeps a later drop from choosing it again;
                // List.Remove changes nothing when the value isn't present.
                gameData.listSpaPutPos.Remove(desreiedPos);
                LeanTween.moveLocal(gameObject,desreiedPos,0.2f);
                gameData.spaDropItemInUse = true;
                if (!MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1"))
                    MC.Play("face_blink1",0,0);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Only a true status, which the nozzle sends when it starts spraying, has any effect; false is
    /// ignored.
    /// </summary>
    void SpaNozzleStatusEvent(bool pStatus)
    {
        if (pStatus)
        {
            gameData.spaDropItemInUse = false;
            switch (targetCategoryType)
            {
                case AssetCategoryType.Spa_Mask:
                    // After one of the two slots is taken, Count is 1, so the list is rebuilt and
                    // the item goes back to rest; once both are taken, Count is 0 and the item is
                    // shrunk to zero scale.
                    if (gameData.listSpaPutPos.Count > 0)
                    {
                        InitPutToolsData();
                        ChangeTransform(false, recordPos);
                        GetComponent<CanvasGroup>().blocksRaycasts = true;
                    }else{
                        transform.localScale = Vector3.zero;
                    }
                    break;
                default:
                    break;
            }
        }
    }
	void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
    {
        // Runs the same reset as a nozzle start, whatever the plate arguments are, and then moves
        // the face from face_blink1 to face_blink2.
        SpaNozzleStatusEvent(true);
        if (MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1"))
            MC.Play("face_blink2",0,0);
    }
    #region helper Func.
    void    HideTargetObjs(bool pStatus)
    {
        for (int i=0;i<hideObjs.Length;i++)
        {
            hideObjs[i].SetActive(pStatus);
        }
    }
    void    SetDragToolParent(bool pStatus)
    {
        dragParentImage.enabled = pStatus;
        // SetParent keeps the world position, so local position, scale and rotation are recomputed
        // against the new parent.
        Transform curParent = pStatus?dragParentImage.transform:recordParentTrans;
        transform.SetParent(curParent);
    }
    void    ChangeTransform(bool pStatus, Vector3 pPos)
    {
        // While held, the item uses 0.8 of changeScale; pPos is only read in the held case, and
        // the release case always restores recordPos.
        transform.localScale =  pStatus?changeScale*0.8f:recordScale;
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

    #endregion

}

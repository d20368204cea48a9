/*
 * Drives the spa water nozzle, which follows MoveModelByPosSignal and sprays onto the character's
 * face mesh through makeupController.mSpaKit. Each move shifts the screen point up and to the
 * left, casts a ray from the main camera and paints, or erases, at the mesh's texture coordinate.
 * It also fades in an extra water material appended to that renderer. Hits are checked against UV
 * checkpoints in gameData; when these run out the category is scored once and
 * SpaCategoryOverSignal is sent. A move with negative z ends the spray and can finish the
 * category. Spraying starts and stops drive SpaNozzleStatusSignal, which the drop items listen to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

public class GameSpaNozzleItemView : GameView
{
    Camera mainCamera;
    Animator animator;
    public ParticleSystem waterParticle;
    AssetCategoryType curCategoryType;
    public Transform rayPos;
    public Vector3 shootPos;

    public Texture2D brushMask;
    public Texture2D eraseMask;

    public Texture2D cleanserEraseCanvasMask;
    public Texture2D maskEraseCanvasMask;

    /// <summary>
    /// showPos is the local resting place used while a Cleanser or Mask category is active; hidePos
    /// parks the nozzle out of view.
    /// </summary>
    Vector3 showPos = new Vector3(0.111f,1.031f,-0.1141f);
    Vector3 hidePos = new Vector3(10,10,10);
    /// <summary>
    /// Used as the z depth passed to ScreenToWorldPoint, i.e. how far in front of the camera the
    /// nozzle is placed.
    /// </summary>
    public float offSet =0.011f;
    Material paintWaterMat;
    Material waterMat;
    bool isCategoryFinished=false;
    bool initWaterMat=false;
    public GameObject board;
    /// <summary>
    /// Holds the last screen point that was painted; it is reset to zero each time spraying starts.
    /// </summary>
    Vector3 lastPoint = Vector3.zero;
    float durationTime;
    public GameSpaPlateToolView tool;

    private void Update() { 
        // Draws a green line in the Scene view for 0.2 s, starting at shootPos and following the
        // camera ray through that screen point.
        Debug.DrawRay(shootPos, Camera.main.ScreenPointToRay(shootPos).direction, Color.green, 0.2f);
    }
    [Inject]
    public GameMakeupController makeupController{get;set;}
    [Inject]
    public GamePlayerDressController dressController{get;set;}
    [Inject]
    public GameData gameData { get; set;}
    [Inject]
    public SpaCleanMainPaintSignal cleanMainPaintSignal { get; set;}
    [Inject]
    public SoundManager soundManager { get; set;}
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
	    // Parks the nozzle at hidePos until ShowOrHidePlateEvent moves it into view.
	    transform.localPosition = hidePos;
        CocoSignals.ShowOrHideSpaPlateSignal.AddListener(ShowOrHidePlateEvent);
        CocoSignals.MoveModelByPosSignal.AddListener(MovePosEvent);
        mainCamera = Camera.main;
        // Falls back to the first ParticleSystem among the children when none is assigned, and
        // stops it so it doesn't play until spraying starts.
        if (waterParticle == null)
            waterParticle = GetComponentInChildren<ParticleSystem>();
        waterParticle.playOnAwake =false;
        waterParticle.Stop();
        InitPaintData();
    }
    protected override void OnUnRegister ()
    {
        base.OnUnRegister ();
        CocoSignals.MoveModelByPosSignal.RemoveListener(MovePosEvent);
        CocoSignals.ShowOrHideSpaPlateSignal.RemoveListener(ShowOrHidePlateEvent);
        CleanPaintData();
        brushMask=null;
        eraseMask=null;
        cleanserEraseCanvasMask=null;
        maskEraseCanvasMask=null;
        paintWaterMat=null;
        waterMat=null;
    }
    void InitPaintData()
    {
        // Does nothing until a target mesh exists, and after that runs only once because
        // initWaterMat stays true.
        if (makeupController.SpaTargetTrans == null)
            return;
        if (initWaterMat)
            return;
        initWaterMat = true;

        // The material path depends on whether the current role is Bella.
        string materialPath = gameData.curRole == GameCharacterTypes.Bella?"brush/spa_water_002":"brush/spa_water_001";
        paintWaterMat= Resources.Load(materialPath, typeof(Material)) as Material;
        // The fade changes this instantiated copy, so the loaded material asset keeps its own
        // color.
        waterMat = Instantiate(paintWaterMat);
        Material[] tempMat = makeupController.SpaTargetTrans.GetComponent<Renderer>().materials;
        // The water copy is added as one extra material slot after the mesh's existing materials
        // and assigned back as a whole array.
        Material[] originalMat = new Material[tempMat.Length+1];
        for (int i=0;i<tempMat.Length;i++)
        {
            originalMat[i] = tempMat[i];
        }
        originalMat[tempMat.Length] = waterMat;
        makeupController.SpaTargetTrans.GetComponent<Renderer>().materials = originalMat;
        Color pTempColor = waterMat.color;
        // The water layer starts fully transparent and only becomes visible as spray hits add
        // alpha.
        pTempColor.a = 0;
        waterMat.color = pTempColor;
    }
    void AddWaterColorAlpha(bool pAdd=true)
    {
        if (waterMat==null)
            return;
        Color pTempColor = waterMat.color;
        // Each call adds half the frame time; with a hit on every frame, alpha goes from 0 to 1 in
        // about 2 seconds, and the clamp keeps it there.
        pTempColor.a+=Time.deltaTime*0.5f;
        pTempColor.a = Mathf.Clamp(pTempColor.a,0,1);
        if (!pAdd)
        {
            pTempColor.a = 0;
        }
        waterMat.color = pTempColor;
    }
    void    InitEraseData()
    {
        // In both categories the kit erases using that category's canvas layer, mask and pattern;
        // any other category keeps whatever layer and mask were set before.
        makeupController.mSpaKit.IsEraseMode = true;
        switch (curCategoryType)
        {
            case AssetCategoryType.Spa_Cleanser:
                makeupController.mSpaKit.CurrentStepType = MakeupStepType.FacePainting;
                makeupController.mSpaKit.SetCurrentCanvasLayer(7);
                makeupController.mSpaKit.CurrentPaintMask = new CocoMakeupMask(cleanserEraseCanvasMask);
                makeupController.mSpaKit.CurrentPattern = new CocoMakeupPattern(cleanserEraseCanvasMask,CocoMakeupPattern.FillMode.CanvasArea);
                break;
            case AssetCategoryType.Spa_Mask:
                makeupController.mSpaKit.CurrentStepType = MakeupStepType.EyeShadow;
                makeupController.mSpaKit.SetCurrentCanvasLayer(3);
                makeupController.mSpaKit.CurrentPaintMask = new CocoMakeupMask(maskEraseCanvasMask);
                makeupController.mSpaKit.CurrentPattern = new CocoMakeupPattern(maskEraseCanvasMask,CocoMakeupPattern.FillMode.CanvasArea);
                break;
        }
        makeupController.mSpaKit.CurrentBrush = new CocoMakeupBrush(eraseMask);
        // The erase brush is set for every category.
        makeupController.mSpaKit.CurrentBrush.Size = 150;
    }
    void    CleanPaintData()
    {
        makeupController.ResetSpa();
        makeupController.ClearMakupDataAssets();
    }
    void InitPaintOverPosData()
    {
        isCategoryFinished = false;
        // Both lists start with the same six UV points; only listSpaNozzlePos has entries taken
        // out by CheckHitOverPos.
        gameData.listSpaPaintPos = new List<Vector2>();
        gameData.listSpaPaintPos.Add( new Vector2(0.4492f,0.584f));
        gameData.listSpaPaintPos.Add( new Vector2(0.7402f,0.584f));
        gameData.listSpaPaintPos.Add( new Vector2(0.5566f,0.4375f));
        gameData.listSpaPaintPos.Add( new Vector2(0.3809f,0.3047f));
        gameData.listSpaPaintPos.Add( new Vector2(0.7363f,0.3145f));
        gameData.listSpaPaintPos.Add( new Vector2(0.5488f,0.1836f));
        gameData.listSpaNozzlePos = new List<Vector2>();
        gameData.listSpaNozzlePos.Add( new Vector2(0.4492f,0.584f));
        gameData.listSpaNozzlePos.Add( new Vector2(0.7402f,0.584f));
        gameData.listSpaNozzlePos.Add( new Vector2(0.5566f,0.4375f));
        gameData.listSpaNozzlePos.Add( new Vector2(0.3809f,0.3047f));
        gameData.listSpaNozzlePos.Add( new Vector2(0.7363f,0.3145f));
        gameData.listSpaNozzlePos.Add( new Vector2(0.5488f,0.1836f));
    }
    void MovePosEvent(GameObject pObj,Vector3 pScreenPos)
    {
        if (pObj != gameObject)
        {
            return;
        }
        // A negative z means the spray has ended: the nozzle returns to showPos, the water and its
        // sound stop, and the category may be finished.
        if (pScreenPos.z<0)
        {
            MC.Play("face_blink2",0,0);
            transform.localPosition = showPos;
            waterParticle.Stop();
            PlaySoundEffect(false);
            CocoSignals.SpaNozzleStatusSignal.Dispatch(false);
            ProcessCategoryOver();
            return;
        }
        // Only the first move after a stop starts the particles, sends a true status, makes sure
        // the paint data exists and sets up erase mode.
        if (!waterParticle.isPlaying)
        {
            if (!MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1"))
                MC.Play("face_blink1",0,0);
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();
            waterParticle.Play();
            PlaySoundEffect(true);
            CocoSignals.SpaNozzleStatusSignal.Dispatch(true);
            InitPaintData();
            InitEraseData();
            lastPoint = Vector3.zero;
        }
        // The paint ray is cast 50 pixels up and 120 pixels left of the pointer, not at the nozzle
        // itself.
        Vector3 rayPosV3 = pScreenPos + Vector3.up*50 + Vector3.left*120;
        shootPos = rayPosV3;
        ProcessMakeupUpdate(rayPosV3);
        // z is replaced with offSet so that ScreenToWorldPoint places the nozzle at a fixed
        // distance from the camera.
        pScreenPos.z = offSet;
        transform.position = mainCamera.ScreenToWorldPoint(pScreenPos);
    }
    void    ProcessMakeupUpdate(Vector3 pPropPoint)
    {
        if (durationTime>Time.time)
            return;
        // A squared distance under 4 skips moves shorter than 2 pixels, so holding still doesn't
        // repaint the same spot.
        if (Vector3.SqrMagnitude(pPropPoint-lastPoint)<4)
        {
            return;
        }
        lastPoint = pPropPoint;
        Ray ray = Camera.main.ScreenPointToRay(pPropPoint);
        MeshCollider hitTarget = makeupController.SpaTargetTrans.GetComponent<MeshCollider>();
        RaycastHit rch;
        // Only the face's MeshCollider is tested, up to 5 units away; a miss ends the current
        // stroke with PaintEnd.
        if( hitTarget.Raycast(ray,out rch,5f) )
        {
            makeupController.mSpaKit.Paint(rch.textureCoord);
            AddWaterColorAlpha();
            CheckHitOverPos(rch.textureCoord); 
        }
        else
        {
            makeupController.mSpaKit.PaintEnd();
        }
    }
    void    CheckHitOverPos(Vector2 pTargetPos)
    {
        // While listSpaPaintPos has any entry, both lists are rebuilt and nothing else is checked;
        // checkpoints are consumed only once listSpaPaintPos is empty.
        if (gameData.listSpaPaintPos.Count>0)
        {
            InitPaintOverPosData();
            return;
        }
        // Once every checkpoint has been hit, the category scores 12 and is reported over one
        // time, and the kit's layer and step are reset.
        if (gameData.listSpaNozzlePos.Count==0)
        {
            if (!isCategoryFinished)
            {
                isCategoryFinished = true;
                tool.StarScore(curCategoryType,12);
                CocoSignals.SpaCategoryOverSignal.Dispatch(curCategoryType);
                makeupController.mSpaKit.ResetCurrentLayer();
                InitEraseData();
                makeupController.ResetCurrentStepType();
            }
            return;
        }
        for (int i=0;i<gameData.listSpaNozzlePos.Count;i++)
        {
            // A squared UV distance under 0.1 counts as a hit, e.g. (0.5, 0.5) against (0.5566,
            // 0.4375) gives 0.0071; at most one point is removed per hit.
            if (Vector2.SqrMagnitude(gameData.listSpaNozzlePos[i]-pTargetPos)<0.1f)
            {
                gameData.listSpaNozzlePos.RemoveAt(i);
                Debug.LogWarning("nozz num "+gameData.listSpaNozzlePos.Count);
                break;
            }
        }
    }
    void ProcessCategoryOver()
    {
        // Both conditions must hold, the category appearing in listSpaOverCategory and this nozzle
        // having finished it; then the board is shown, the water is cleared and the next category
        // is selected.
        if(gameData.listSpaOverCategory.Contains(curCategoryType)&&isCategoryFinished)
        {
           board.SetActive(true);
           AddWaterColorAlpha(false);
           if(MC.GetCurrentAnimatorStateInfo(0).IsName("face_blink1")) 
                MC.Play("face_blink2",0,0);
           CocoSignals.UICategoryButtonSelectByNameSignal.Dispatch(gameData.GetNextSpaCategoryName(curCategoryType));
        }
    }
    void PlaySoundEffect(bool pStart)
    {
        // The spray sound is skipped while the Music layer is muted, or when the particle object
        // has no AudioSource.
        if (soundManager.IsLayerMuted(SoundLayer.Music))
            return;
        if (waterParticle.GetComponent<AudioSource>()== null)
            return;
        if (pStart)
        {
            waterParticle.GetComponent<AudioSource>().Play();
        }else{
            waterParticle.GetComponent<AudioSource>().Stop();
        }
    }
    public void ShowOrHidePlateEvent(bool pShow, AssetCategoryType pCategoryType)
    {
        // pShow is not read: Cleanser and Mask bring the nozzle to showPos and reset its
        // checkpoints and water alpha, and any other category only moves it to hidePos.
        bool pIsMask = pCategoryType == AssetCategoryType.Spa_Cleanser||pCategoryType == AssetCategoryType.Spa_Mask;
        Vector3 pPos = pIsMask?showPos:hidePos;
        LeanTween.moveLocal(gameObject,pPos,0.2f);
        if (!pIsMask)
            return;
        curCategoryType = pCategoryType;
        InitPaintOverPosData();
        AddWaterColorAlpha(false);
    }
    
}

/*
 * Lets the player drag a makeup tool icon onto the character and paints onto the face mesh that
 * matches the selected category. Init runs when InitMakeupDragToolViewSignal fires with the chosen
 * asset. It binds the head, eye shadow and eyelash meshes once, picks the per-category tool and
 * ray offsets, loads the icon and sends the brush texture out. On each drag, the tool follows the
 * pointer and a ray from a point on the tool hits the category's mesh collider, and the kit paints
 * at the hit UV. OnEndDrag awards stars, plays a face animation and records the item. The handlers
 * share the flags once, playOne, fallStar and paintWorked, which OnPointerDown and OnBeginDrag
 * reset before OnDrag reads them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;

/// <summary>
/// Plain data holder for one makeup step: its type, name, layer, optional mask textures and the
/// fill mode used for a pattern.
/// </summary>
public class MakeupStepData
{
    public MakeupStepType stepType;
    public string stepName;
    public int layerId;
    public Texture2D brushMask = null;
    public Texture2D eraseMask = null;
    public Texture2D canvasMask = null;
    public Texture2D patternMask = null;
    public CocoMakeupPattern.FillMode patternFillMode;
}

/// <summary>
/// Implements the EventSystem pointer and drag interfaces, so Unity calls these handlers when a
/// pointer presses, drags and releases on this UI object.
/// </summary>
public class GameMakeupDragToolView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Inject]
    public GamePlayerDressController dressController{ get; set; }

    [Inject]
    public CocoAssetData cocoAssetData{ get; set; }

    [Inject]
    public GameMakeupSetupSignal makeupSetupSignal{ get; set; }

    [Inject]
    public GameMakeupController makeupController{ get; set; }

    [Inject]
    public GameData gameData{ get; set; }

    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    [Inject]
    public GameRecordStateModel recordData{ get; set; }



    public Image targetToolImage;

    Animator animator;
    /// <summary>
    /// Fetches the Animator from the dress controller's character on first use and caches it.
    /// Setting it to null makes the next read look it up again.
    /// </summary>
    Animator MC
    {
        get
        {
            if (animator == null)
            {
                animator = dressController.mCharacterController.GetComponent<Animator>();
            }

            return animator;
        }
        set
        {
            animator = value;
        }
    }

    /// <summary>
    /// Set by the first Init. It stops the mesh search from running again, and OnUnRegister uses it
    /// to decide whether makeupController.Clean is needed.
    /// </summary>
    bool initMakeupTargetCharacter = false;

    CapsuleCollider roleCapsuleCollider;

    Texture2D targetTexture = null;

    Camera uiCamera;

    /// <summary>
    /// World position captured at registration; OnPointerUp snaps the tool back here.
    /// </summary>
    Vector3 startPos;

    /// <summary>
    /// Local-space shift applied after the tool is placed at the pointer, chosen per category by
    /// GetItemsDragOffSet.
    /// </summary>
    Vector3 curToolPosOffSet;

    /// <summary>
    /// Local point on the tool from which the paint ray is cast, chosen per category by
    /// GetItemsRayPos.
    /// </summary>
    Vector3 curToolRayPos;

    Vector3 tempPos;

    public Transform dragParentPosition;

    /// <summary>
    /// Parent at registration; OnEndDrag reparents back here after OnDrag moved the tool under
    /// dragParentPosition.
    /// </summary>
    Transform OrigParentPosition;

    /// <summary>
    /// Both are cleared in OnBeginDrag and set on any hit during the drag. fallStar triggers
    /// StarScore at drag end, and paintWorked triggers the achievement and record updates.
    /// </summary>
    bool fallStar = false;
    bool paintWorked = false;

    /// <summary>
    /// Destinations for the gesture hint animation, picked by getEndPos from the category.
    /// </summary>
    public Transform pos1;
    public Transform pos2;
    public Transform pos3;
    public Transform pos4;

    GameObject GestureGameObject;
    public GameObject GestureParent;

    /// <summary>
    /// imaPos is the pointer's world position at drag start, where the hint spawns; endPos is where
    /// it moves to.
    /// </summary>
    Vector3 imaPos;
    Vector3 endPos;

    bool OneGesture = false;

    /// <summary>
    /// True until the first OnDrag of each drag, so the face animation and tooltip start only once
    /// per drag.
    /// </summary>
    bool playOne =  true;

    /// <summary>
    /// Re-armed on every pointer down; the first OnDrag after it spawns the hint and plays the
    /// sound.
    /// </summary>
    bool once = true;

    protected override void OnRegister()
    {
        base.OnRegister();

        // Falls back to the first child's Image when none is assigned.
        if (targetToolImage == null)
            targetToolImage = transform.GetChild(0).GetComponent<Image>();

        // Captures the home position and parent before any drag can change them.
        startPos = transform.position;
        OrigParentPosition = transform.parent;

        // Camera on this object or an ancestor, used to convert pointer screen positions to world
        // space and back.
        uiCamera = GetComponentInParent<Camera>();

        CocoSignals.InitMakeupDragToolViewSignal.AddListener(Init);

        // Resets every kit that exists so painting starts fresh; kits that are null are skipped.
        if (makeupController.mMakeupKit != null)
        {
            makeupController.mMakeupKit.Reset();
        }

        if (makeupController.mMainMakeupKit != null)
        {
            makeupController.mMainMakeupKit.Reset();
        }

        if (makeupController.mMakeupEyeShadowKit != null)
        {
            makeupController.mMakeupEyeShadowKit.Reset();
        }

        if (makeupController.mMakeupEyeLashKit != null)
        {
            makeupController.mMakeupEyeLashKit.Reset();
            // The eyelash kit also needs the character's eyelash paint forced to reinitialise, but
            // only when a character controller is present.
            if (dressController.mCharacterController != null)
            {
                dressController.mCharacterController.ForceInitEyelashPaint();
            }
        }

        if (makeupController.mMakeupPaintingKit != null)
        {
            makeupController.mMakeupPaintingKit.Reset();
        }

        gameData.makeupClearItemFinihedSignal.AddListener(new System.Action<bool>(onClearItemFinishedEvent));
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();

        targetTexture = null;

        gameData.makeupClearItemFinihedSignal.RemoveListener(new System.Action<bool>(onClearItemFinishedEvent));

        CocoSignals.InitMakeupDragToolViewSignal.RemoveListener(Init);

        // Makeup data is always cleared, but the makeup target is cleaned only if Init ever bound
        // the meshes.
        makeupController.ClearMakeupData();

        if (initMakeupTargetCharacter)
        {
            makeupController.Clean();
        }

        if (cocoAssetData != null)
        {
            cocoAssetData.CleanAll();
        }

        fallName = null;

    }

    private void onClearItemFinishedEvent(bool pEffect)
    {
        // Blanking the id while eyelash is selected means a later Init with the same eyelash asset
        // no longer hits Init's equal-id early return.
        if (cocoAssetData.targetCategoryType == AssetCategoryType.Makeup_Eyelash)
        {
            cocoAssetData.targetAssetId = string.Empty;
        }
    }

    public void Init(CocoAssetData pTargetAssetData)
    {
        // Reselecting the current asset keeps the existing setup and returns without reloading.
        if (pTargetAssetData.targetAssetId == cocoAssetData.targetAssetId)
        {
            return;
        }

        // Replaces the injected asset data with a new instance initialised from the incoming
        // holder, so later reads use the new selection.
        cocoAssetData = new CocoAssetData();
        cocoAssetData.InitAssetData(pTargetAssetData.AssetsHolder);

        if (!initMakeupTargetCharacter)
        {
            // Scale is set to one while meshes are searched and bound, then restored afterwards.
            Vector3 originalScale = dressController.mCharacterTrans.localScale;
            dressController.mCharacterTrans.localScale = Vector3.one;

            //find skinmesh
            SkinnedMeshRenderer[] _meshRender = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            // Binds meshes by name substring, and the head check comes first. A head mesh serves
            // both the main makeup target and the painting target on _DetailTex. An eyeshadow mesh
            // is the eye shadow target. Only the first eyelash match is used, because later ones
            // are skipped once that target is set.
            foreach (SkinnedMeshRenderer _mesh in _meshRender)
            {
                if (_mesh.transform.name.Contains("head"))
                {
                    makeupController.SetMakeupTarget(_mesh.transform, null);

                    makeupController.SetMakeupPaintingTarget(_mesh.transform, "_DetailTex");
                }
                else if (_mesh.transform.name.Contains("eyeshadow"))
                {
                    makeupController.SetMakeupEyeShadowTarget(_mesh.transform, null);
                }
                else if (_mesh.gameObject.name.Contains("eyelash") && makeupController.MakeupEyeLashTarget == null)
                {
                    makeupController.SetMakeupEyeLashTarget(_mesh.transform, null);
                }
            }

            dressController.mCharacterTrans.localScale = originalScale;
            //get collider
            roleCapsuleCollider = dressController.mCharacterTrans.GetComponent<CapsuleCollider>();
        }

        initMakeupTargetCharacter = true;

        // Categories missing from these switches get zero, so the tool and the ray point sit
        // exactly at the pointer.
        curToolRayPos = GetItemsRayPos(cocoAssetData.targetCategoryType);

        curToolPosOffSet = GetItemsDragOffSet(cocoAssetData.targetCategoryType);
        //reset icon&ray
        InitIcon();

        //reset paint data
        InitPaintTexture();
    }

    private void InitIcon()
    {
        // The icon comes from the second image entry, so fewer than two entries leave the current
        // sprite unchanged.
        if (cocoAssetData.AssetsHolder.imageHolderList.Count < 2)
        {
            return;
        }

        Sprite sp = new Sprite();
        Texture2D _tex = (Resources.Load(cocoAssetData.AssetsHolder.imageHolderList[1].imagePath, typeof(Texture2D)) as Texture2D);
        // Wraps the whole texture in a sprite whose pivot is at the bottom-left, then sizes the
        // image to it and clears its rotation.
        sp = Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), Vector2.zero);
        targetToolImage.sprite = sp;
        targetToolImage.SetNativeSize();
        targetToolImage.transform.localEulerAngles = Vector3.zero;
    }

    public void InitPaintTexture()
    {
        var assetData = cocoAssetData;
        if (assetData.targetAssetId != cocoAssetData.targetAssetId)
        {
            return;
        }

        // The brush texture is the main texture of the first listed material. Without a material,
        // or with no main texture, nothing is dispatched.
        if (assetData.AssetsHolder.materialHolderList == null || assetData.AssetsHolder.materialHolderList.Count < 1)
        {
            return;
        }

        var mat = Resources.Load(assetData.AssetsHolder.materialHolderList[0].materialPath, typeof(Material)) as Material;
        Debug.LogWarning(assetData.AssetsHolder.materialHolderList[0].materialPath);
        if (mat.mainTexture == null)
        {
            return;
        }

        targetTexture = mat.mainTexture as Texture2D;

        // Sends the category and texture over makeupSetupSignal.
        makeupSetupSignal.Dispatch(cocoAssetData.targetCategoryType, targetTexture);
    }

    // 拖曳工具工作
    public void OnPointerDown(PointerEventData eventData)
    {
        // Tilts the tool to 305 degrees about Z while held, and turns the character toward the
        // camera.
        transform.localEulerAngles = Vector3.forward * 305f;

        gameData.isTouched.Dispatch(true);
        dressController.mCharacterController.MakeCharacterFaceToCamera(null, null);
        once = true;

        // getEndPos reads curItemId during the first OnDrag, so it must be stored here first.
        gameData.curItemId = cocoAssetData.targetAssetId;
        gameData.ShowOrDestroy.Dispatch(cocoAssetData.targetCategoryType, false, true);

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Returns the tool to its home position with a rotation of -90 degrees about Z.
        // ShowOrDestroy is dispatched with the two flags reversed from pointer down.
        transform.position = startPos;
        transform.localEulerAngles = Vector3.forward * (-90f);

        CocoSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
        gameData.isTouched.Dispatch(false);
        gameData.ShowOrDestroy.Dispatch(cocoAssetData.targetCategoryType, true, false);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        paintWorked = false;

        playOne = true;

        fallStar = false;

        // Stored before OnDrag runs so createGesture can spawn the hint at the press point.
        imaPos = uiCamera.ScreenToWorldPoint(eventData.position);
    }

    // 开始作画
    public void OnDrag(PointerEventData eventData)
    {
        if(once)
        {
            once = false;
            createGesture();
            soundManager.PlaySound(new System.Collections.Generic.List<string> {"1.01"}, SoundLayer.Main);
        }

        // Places the tool at the pointer, then shifts it by the offset in its own rotated and
        // scaled space. For eye shadow, (-80,0,0) puts it 80 local units to the tool's left of the
        // pointer.
        transform.SetParent(dragParentPosition);
        transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
        transform.position = transform.TransformPoint(curToolPosOffSet);

        // Eye shadow and eyeline play face_blink1 from the start of layer 0; all other categories
        // play face_stay. The category tooltip is shown alongside.
        if (playOne==true)
        {
            switch (cocoAssetData.targetCategoryType)
            {
                case AssetCategoryType.Makeup_EyeShadow:
                case AssetCategoryType.Makeup_Eyeline:
                    MC.Play("face_blink1", 0, 0f);
                    break;
                default:
                    MC.Play("face_stay", 0, 0f);
                    break;
            }
            CocoSignals.ShowOrHideToolTipSignal.Dispatch(cocoAssetData.targetCategoryType, true);
        }

        playOne = false;

        // Projects the tool's ray point back to screen space so the main camera can cast from it
        // into the scene.
        Vector3 screenPosition = uiCamera.WorldToScreenPoint(transform.TransformPoint(curToolRayPos));
        // No painting happens while none of the four kits has a current step.
        if (makeupController.mCurrMakeupStepData == null && makeupController.mCurrEyeShadowMakeupStepData == null && makeupController.mCurrEyeLashMakeupStepData == null && makeupController.mCurrPaintingMakeupStepData == null)
        {
            return;
        }

        // Each category casts against its own MeshCollider, since RaycastHit.textureCoord is only
        // filled for mesh colliders. A hit removes the hint, hides the tooltip, sets both flags,
        // records the last item id and paints at the hit UV. A miss calls PaintEnd on that kit.
        switch (cocoAssetData.targetCategoryType)
        {
            // Eyeline shares the eye shadow mesh and kit.
            case AssetCategoryType.Makeup_Eyeline:
            case AssetCategoryType.Makeup_EyeShadow:
                Ray ray = Camera.main.ScreenPointToRay(screenPosition);

                RaycastHit rayCastHit;
                MeshCollider eyeShadowCollider = makeupController.MakeupEyeShadowTarget.GetComponent<MeshCollider>();

                if (eyeShadowCollider.Raycast(ray, out rayCastHit, Mathf.Infinity))
                {
                    if (GestureGameObject!=null)
                    {
                        Destroy(GestureGameObject);
                    }

                    CocoSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    fallStar = true;
                    gameData.curItemIdOld = cocoAssetData.targetAssetId;
                    paintWorked = true;
                    makeupController.mMakeupEyeShadowKit.Paint(rayCastHit.textureCoord);
                }
                else
                {
                    makeupController.mMakeupEyeShadowKit.PaintEnd();
                }
                break;
            case AssetCategoryType.Makeup_Eyelash:
                ray = Camera.main.ScreenPointToRay(screenPosition);

                MeshCollider eyeLashCollider = makeupController.MakeupEyeLashTarget.GetComponent<MeshCollider>();

                if (eyeLashCollider.Raycast(ray, out rayCastHit, Mathf.Infinity))
                {
                    if (GestureGameObject!=null)
                    {
                        Destroy(GestureGameObject);
                    }
                    CocoSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    fallStar = true;
                    gameData.curItemIdOld = cocoAssetData.targetAssetId;
                    paintWorked = true;
                    makeupController.mMakeupEyeLashKit.Paint(rayCastHit.textureCoord);
                }
                else
                {
                    makeupController.mMakeupEyeLashKit.PaintEnd();
                }

                break;
            // Painting uses the painting target, which is the head mesh bound in Init.
            case AssetCategoryType.Makeup_Painting:
                ray = Camera.main.ScreenPointToRay(screenPosition);
                MeshCollider paintingCollider = makeupController.MakeupPaintingTarget.GetComponent<MeshCollider>();

                if (paintingCollider.Raycast(ray, out rayCastHit, Mathf.Infinity))
                {
                    if (GestureGameObject!=null)
                    {
                        Destroy(GestureGameObject);
                    }
                    CocoSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    fallStar = true;
                    gameData.curItemIdOld = cocoAssetData.targetAssetId;
                    paintWorked = true;
                    makeupController.mMakeupPaintingKit.Paint(rayCastHit.textureCoord);
                }
                else
                {
                    makeupController.mMakeupPaintingKit.PaintEnd();
                }
                break;
            // Any other category, such as lipstick, lipgloss and cheek, paints the main target
            // with mMakeupKit.
            default:
                ray = Camera.main.ScreenPointToRay(screenPosition);

                MeshCollider roleCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();

                if (roleCollider.Raycast(ray, out rayCastHit, Mathf.Infinity))
                {
                    if (GestureGameObject!=null)
                    {
                        Destroy(GestureGameObject);
                    }
                    CocoSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);
                    fallStar = true;
                    gameData.curItemIdOld = cocoAssetData.targetAssetId;
                    paintWorked = true;
                    makeupController.mMakeupKit.Paint(rayCastHit.textureCoord);
                }
                else
                {
                    makeupController.mMakeupKit.PaintEnd();
                }
                break;
        }
    }

    // 结束拖曳
    public void OnEndDrag(PointerEventData eventData)
    {
        // Puts the tool back under its original parent after OnDrag moved it under
        // dragParentPosition.
        transform.SetParent(OrigParentPosition);

        playOne = true;

        if (GestureGameObject!=null)
        {
            Destroy(GestureGameObject);
        }

        CocoSignals.ShowOrHideToolTipSignal.Dispatch(AssetCategoryType.None, false);

        // StarScore runs only if some frame of this drag hit the mesh.
        if (fallStar==true)
        {
            StarScore();
        }

        switch (cocoAssetData.targetCategoryType)
        {
            case AssetCategoryType.Makeup_EyeShadow:
            case AssetCategoryType.Makeup_Eyeline:
                // Eye shadow and eyeline play face_blink2 to close the blink started in OnDrag;
                // all other categories return to Idle.
                MC.Play("face_blink2", 0, 0f);
                break;
            default:
                MC.Play("Idle", 0, 0f);
                break;

        }

        if (paintWorked == true)
        {
            GameMainController.Instance.SetMakeupAchievements(cocoAssetData.targetAssetId);

            // The two lists are kept parallel, with one entry per category and the latest last.
            // For example, [Lipstick, Cheek] with names [a, b]: using lipstick item c removes
            // index 0 and appends, giving [Cheek, Lipstick] and [b, c].
            if (gameData.MakeupToolsRecordList.Contains(cocoAssetData.targetCategoryType))
            {
                int recordIndex = gameData.MakeupToolsRecordList.IndexOf(cocoAssetData.targetCategoryType);

                gameData.MakeupToolsRecordList.Remove(cocoAssetData.targetCategoryType);
                gameData.MakeupToolsRecordNameList.RemoveAt(recordIndex);
            }

            gameData.MakeupToolsRecordNameList.Add(cocoAssetData.targetAssetId);
            gameData.MakeupToolsRecordList.Add(cocoAssetData.targetCategoryType);

            CocoSignals.makeupCategoryOverSignal.Dispatch(cocoAssetData.targetCategoryType, cocoAssetData.targetAssetId);
        }
    }

    /// <summary>
    /// Tool offset to the left in local units: 80 for eye shadow and lips, 100 for eyelash and
    /// eyeline, 70 for cheek and painting, and zero for anything else.
    /// </summary>
    Vector3 GetItemsDragOffSet(AssetCategoryType pTargetType)
    {
        Vector3 _tempOffset = Vector3.zero;

        switch (pTargetType)
        {
            case AssetCategoryType.Makeup_EyeShadow:
                _tempOffset = Vector3.left * 80f;
                break;
            case AssetCategoryType.Makeup_Lipstick:
            case AssetCategoryType.Makeup_Lipgloss:
                _tempOffset = Vector3.left * 80f;
                break;
            case AssetCategoryType.Makeup_Eyelash:
            case AssetCategoryType.Makeup_Eyeline:
                _tempOffset = Vector3.left * 100f;
                break;
            case AssetCategoryType.Makeup_Cheek:
            case AssetCategoryType.Makeup_Painting:
                _tempOffset = Vector3.left * 70f;
                break;
        }
        return _tempOffset;
    }

    /// <summary>
    /// Ray point matches the drag offset except for lips, at 60 instead of 80, and eyelash, at 80
    /// instead of 100. This moves where paint lands relative to the drawn tool.
    /// </summary>
    Vector3 GetItemsRayPos(AssetCategoryType pTargetType)
    {
        Vector3 _tempOffset = Vector3.zero;

        switch (pTargetType)
        {
            case AssetCategoryType.Makeup_EyeShadow:
                _tempOffset = Vector3.left * 80f;
                break;
            case AssetCategoryType.Makeup_Lipstick:
            case AssetCategoryType.Makeup_Lipgloss:
                _tempOffset = Vector3.left * 60f;
                break;
            case AssetCategoryType.Makeup_Eyelash:
                _tempOffset = Vector3.left * 80f;
                break;
            case AssetCategoryType.Makeup_Eyeline:
                _tempOffset = Vector3.left * 100f;
                break;
            case AssetCategoryType.Makeup_Cheek:
            case AssetCategoryType.Makeup_Painting:
                _tempOffset = Vector3.left * 70f;
                break;
        }
        return _tempOffset;
    }


    void createGesture()
    {
        // Spawns the Gesture prefab from Resources under GestureParent at the drag start point,
        // scaled to 0.8. It then starts the prefab's move toward the category's end point.
        GameObject pre = Resources.Load("UIPrefabs/Gesture", typeof(GameObject)) as GameObject;

        GestureGameObject = (GameObject)Instantiate(pre);

        GestureGameObject.transform.SetParent(GestureParent.transform);
        GestureGameObject.transform.position = imaPos;

        GestureGameObject.transform.localScale = Vector3.one*0.8f;

        getEndPos();

        GestureGameObject.GetComponent<GameMakeupGesture>().showGesture(endPos);

    }

    void getEndPos()
    {
        // Eye categories aim at pos1, lips at pos2, and cheek and painting at pos3. The four
        // listed painting ids use pos4 instead. Any other category leaves endPos as it was.
        switch (cocoAssetData.targetCategoryType)
        {
            case AssetCategoryType.Makeup_Eyelash:
            case AssetCategoryType.Makeup_Eyeline:
            case AssetCategoryType.Makeup_EyeShadow:
                endPos = pos1.position;
                break;
            case AssetCategoryType.Makeup_Lipgloss:
            case AssetCategoryType.Makeup_Lipstick:
                endPos = pos2.position;
                break;
            case AssetCategoryType.Makeup_Cheek:
            case AssetCategoryType.Makeup_Painting:
                endPos = pos3.position;

                if (gameData.curItemId == "painting_001_1" || gameData.curItemId == "painting_002_1" || gameData.curItemId == "painting_003_1" || gameData.curItemId == "painting_004_1")
                {
                    endPos = pos4.position;
                }
                break;
        }
    }

    /// <summary>
    /// Asset ids that have already awarded stars during this view's registration.
    /// </summary>
    List<string> fallName = new List<string>();

    public void StarScore()
    {
        // Awards at most once per asset id, so a repeat id returns without dispatching.
        foreach (string _name in fallName)
        {
            if (_name == cocoAssetData.targetAssetId)
            {
                return;
            }
        }

        fallName.Add(cocoAssetData.targetAssetId);

        // The int stored under the current scene id selects the coin type. The scene's star info
        // for this asset supplies the coins and scores that are dispatched.
        int coinType = recordData.GetInt(gameData.CurSceneID.ToString());
        SceneStarScore _starOrCoin = gameData.GetSceneStarInfo(cocoAssetData, coinType);

        CocoSignals.GenerateStarSingal.Dispatch(_starOrCoin.Coins, _starOrCoin.Scores);
    }
}

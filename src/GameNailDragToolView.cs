/*
 * Drives the nail brush: Init, run on the init signal, finds the hand mesh to paint and sends the
 * asset's first material texture to the makeup setup signal. While dragging, the tool follows the
 * pointer and casts a ray from its tip onto the nail mesh, painting with the controller's nail kit
 * at the hit's texture coordinate. Lifting the pointer or ending the drag puts the tool back where
 * it stood when registered.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

// The nail brush: it follows the finger and paints the nail under its tip through the controller's nail step,
// as GameMakeupDragToolView does for the face.
public class GameNailDragToolView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public GameMakeupSetupSignal makeupSetupSignal { get; set; }

    [Inject]
    public GameMakeupController makeupController { get; set; }

    [Inject]
    public GameData gameData { get; set; }

    // the brush tip, from the tool's centre
    public Vector3 toolRayPos = Vector3.left * 60f;

    private TallenorAssetData mAssetData = new TallenorAssetData();
    private Camera uiCamera;
    private Vector3 startPos;

    protected override void OnRegister()
    {
        base.OnRegister();
        startPos = transform.position;
        uiCamera = GetComponentInParent<Camera>();
        TallenorSignals.InitMakeupDragToolViewSignal.AddListener(Init);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        TallenorSignals.InitMakeupDragToolViewSignal.RemoveListener(Init);
    }

    private void Init(TallenorAssetData pAssetData)
    {
        // Sending the asset already set up again does nothing, so the setup signal fires once per
        // change of asset.
        if (pAssetData.targetAssetId == mAssetData.targetAssetId)
            return;
        mAssetData = pAssetData;

        if (makeupController.NailTarget == null)
        {
            // Every skinned mesh whose name contains "hand" (case-sensitive) becomes the target in
            // turn; with several, the last one found is kept, each call having made a new kit.
            foreach (SkinnedMeshRenderer tMesh in dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                if (tMesh.name.Contains("hand"))
                    makeupController.SetNailTarget(tMesh.transform);
            }
        }

        if (pAssetData.AssetsHolder.materialHolderList.Count < 1)
            return;
        // Only the first material is read; its main texture goes out as a Texture2D together with
        // the asset's category.
        Material tMat = Resources.Load(pAssetData.AssetsHolder.materialHolderList[0].materialPath, typeof(Material)) as Material;
        makeupSetupSignal.Dispatch(pAssetData.targetCategoryType, tMat.mainTexture as Texture2D);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        gameData.isTouched.Dispatch(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.position = startPos;
        gameData.isTouched.Dispatch(false);
    }

    // the stroke starts at the first hit of OnDrag
    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
        if (makeupController.mCurrNailStepData == null)
            return;

        // The tip offset is turned into world space, then into a screen point by the UI camera,
        // and the ray is cast from the main camera through that point.
        Ray tRay = Camera.main.ScreenPointToRay(uiCamera.WorldToScreenPoint(transform.TransformPoint(toolRayPos)));
        RaycastHit tHit;
        // Only the nail mesh's own collider is tested, so other objects can't block the brush; a
        // miss ends the stroke so the next hit does not join across the gap.
        if (makeupController.NailTarget.GetComponent<MeshCollider>().Raycast(tRay, out tHit, Mathf.Infinity))
            makeupController.mNailKit.Paint(tHit.textureCoord);
        else
            makeupController.mNailKit.PaintEnd();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.position = startPos;
        if (makeupController.mNailKit != null)
            makeupController.mNailKit.PaintEnd();
    }
}

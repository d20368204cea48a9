/*
 * Drives a drag tool that wipes one makeup layer from the character. SetCurrentType chooses the
 * category, and that category decides the face animation, the gesture target and which kit gets
 * cleared. A press zooms the camera and records where the tool started. Beginning the drag
 * reparents the tool under Canvas/DragParent and spawns a gesture hint that runs from that start
 * point to a scene marker. While dragging, the tool follows the pointer, and a ray is cast from
 * its tip marker through the main camera; hitting the eye or lip collider resets the matching
 * kit's current layer and dispatches a finished signal. The wan flag then blocks further clears
 * until the next press, and release or end of drag puts the tool back under oldParent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using TabTale;
using DG;
using DG.Tweening;

public class GameMakeupClearItemView : GameView
	, IBeginDragHandler
	, IDragHandler
	, IEndDragHandler
	,IPointerDownHandler
	,IPointerUpHandler
{

	private Camera uiCamera;
	private Vector3 curToolRayPos = Vector3.right*80;
	public Transform curToolRayPos1;

	/// <summary>
	/// Looked up on every pointer down. OnBeginDrag reparents into it, which depends on Unity
	/// firing the press before the drag begins.
	/// </summary>
	private Transform dragParent;
	
	/// <summary>
	/// Parent the tool returns to, with its local position zeroed, on both pointer up and end drag.
	/// </summary>
	public Transform oldParent;

	public GameObject particlePrefab;

	private Animator animator;
	private AssetCategoryType assetCategoryTypeNew;
	private Vector3 startPos;

	private SkinnedMeshRenderer targetMeshRender;
	public Transform curToolPosOffSet;
	private string ID;
	/// <summary>
	/// Reset on each press. Set once a clear succeeds, so the rest of that drag does nothing more.
	/// </summary>
	private bool wan;

	[Inject]
	public GameData gameData { get; set; }
	
	[Inject]
	public GameMakeupController makeupController {get;set;}

	[Inject]
	public GamePlayerDressController dressController { get; set; }

	[Inject]
	public TabTale.SoundManager soundManager { get; set; }
	#region Event

	public void SetCurrentType(AssetCategoryType assetCategoryType){
		assetCategoryTypeNew = assetCategoryType;
	}


	protected override void OnRegister()
	{
		// Scene objects are found by name at registration, so Camera_UI and pos1 to pos4 must
		// already exist at that point.
		uiCamera=GameObject.Find("Camera_UI").GetComponent<Camera>();
		pos1=GameObject.Find("pos1").transform;
		pos2=GameObject.Find("pos2").transform;
		pos3=GameObject.Find("pos3").transform;
		pos4=GameObject.Find("pos4").transform;
	}

	protected override void OnUnRegister()
	{
		
	}

	#endregion
	private Animator MC
	{
		get{ 
			// The Animator is fetched lazily from the character controller and cached after the
			// first access.
			if (animator == null) {
				animator=dressController.mCharacterController.GetComponent<Animator> ();
			}
			return animator;
		}
		set{ 
			animator = value;
		}
	}

	private void RemovePaintingImage(){
		SkinnedMeshRenderer[] smrs = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer> ();
		// Keeps the first skinned renderer whose material has _DetailTex3. If none has it,
		// targetMeshRender keeps whatever it held before.
		foreach (SkinnedMeshRenderer tSMR in smrs) {
			if (tSMR.material.HasProperty ("_DetailTex3")) {
				targetMeshRender = tSMR;
                break;
			}
		}
		Texture tTexture = targetMeshRender.material.GetTexture ("_DetailTex3");
		// The reference is cleared from the material before the texture asset is unloaded.
		targetMeshRender.material.SetTexture ("_DetailTex3",null);
		if (tTexture != null) {
			Resources.UnloadAsset (tTexture);
		}
	}



	#region Interface Realization

    public void OnPointerDown(PointerEventData eventData)
    {
		gameData.isTouched.Dispatch (true);
		dressController.mCharacterController.MakeCharacterFaceToCamera ();
		GameObject canvas=GameObject.Find("Canvas").gameObject;
		GameObject t=canvas.transform.Find ("DragParent").gameObject;
		dragParent = t.transform;
		LeanTween.moveLocal(Camera.main.gameObject,new Vector3(-0.057f,1.15f,0.5f),0.3f).setEase(LeanTweenType.easeOutQuad);
		wan = false;
		// Dispatches (false, true) on press and (true, false) on release for the current category.
		gameData.ShowOrDestroy.Dispatch (assetCategoryTypeNew, false, true);
        // Start point of the gesture hint that createGesture places.
        imaPos = transform.position;
		this.transform.localScale = Vector3.one * 1.1f;
    }

    public void OnPointerUp(PointerEventData eventData)
	{
        this.transform.SetParent (oldParent);
        this.transform.localPosition = Vector3.zero;
		gameData.ShowOrDestroy.Dispatch (assetCategoryTypeNew, true, false);
		this.transform.localScale = Vector3.one;
		gameData.isTouched.Dispatch (false);
    }

    public void OnBeginDrag (PointerEventData eventData)
	{
		// curItemId is swapped to curItemIdOld while the gesture is built, so getEndPos reads the
		// old id, and it is restored at the end of this method.
		ID=gameData.curItemId;
		gameData.curItemId=gameData.curItemIdOld;
		this.transform.SetParent (dragParent);
		switch (assetCategoryTypeNew) {
		case AssetCategoryType.Makeup_EyeShadow:
		case AssetCategoryType.Makeup_Eyeline:
			MC.Play ("face_blink1",0,0);
			break;
		default:
			MC.Play ("face_stay",0,0);
			break;
		}
       		createGesture();
   		TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,true);
		gameData.curItemId=ID;
    }
    private bool mPlayDragSound = true;
    public void OnDrag (PointerEventData eventData)
	{
        if (mPlayDragSound)
        {
            // Plays once per drag; OnEndDrag re-arms the flag.
            soundManager.PlaySound(new List<string> { "1.01" }, SoundLayer.Main, false);
            mPlayDragSound = false;
        }
        // The tool is placed at a screen point 52 px left of and 24 px above the pointer,
        // converted by the UI camera.
        this.transform.position = uiCamera.ScreenToWorldPoint (eventData.position+new Vector2(-52,24));

		// The tip marker is projected to screen space with the UI camera, and the main camera then
		// casts its ray through that same screen point.
		Vector3 pos = uiCamera.WorldToScreenPoint (curToolRayPos1.position);
		// With no current step data in any of the four slots there is nothing to clear, so no ray
		// is cast.
		if (makeupController.mCurrMakeupStepData == null && makeupController.mCurrEyeShadowMakeupStepData == null && makeupController.mCurrEyeLashMakeupStepData == null && makeupController.mCurrPaintingMakeupStepData==null) {
			return;
		}

        Ray tRay = Camera.main.ScreenPointToRay(pos);

		if (wan) {
			return;
		}
		// Every case raycasts and checks the collider name. Eyeline, eyeshadow, cheek and lip
		// cases first set a canvas layer (4, 3, 2, 1) on any hit, even if the name does not match.
		// HavePaint is read before ResetCurrentLayer, so the signal reports whether anything was
		// actually wiped.
		switch (assetCategoryTypeNew) {
		case AssetCategoryType.Makeup_Eyeline:
			RaycastHit tRayCasthit2;
			if (Physics.Raycast(tRay, out tRayCasthit2))
				{	
					makeupController.mMakeupEyeShadowKit.SetCurrentCanvasLayer (4);
					if(tRayCasthit2.transform.name == "EyeLeft" || tRayCasthit2.transform.name == "EyeRight")
					{ 
						bool temp = makeupController.mMakeupEyeShadowKit.HavePaint;
						makeupController.mMakeupEyeShadowKit.ResetCurrentLayer();
						wan = true;
						gameData.makeupClearItemFinihedSignal.Dispatch(temp);
						if(GestureGameObject != null){
							Destroy(GestureGameObject);
						}
						TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
					}
				}
			break;
		case AssetCategoryType.Makeup_EyeShadow:
			RaycastHit tRayCasthit1;
			if (Physics.Raycast(tRay, out tRayCasthit1))
			{	
				makeupController.mMakeupEyeShadowKit.SetCurrentCanvasLayer (3);
				if(tRayCasthit1.transform.name == "EyeLeft" || tRayCasthit1.transform.name == "EyeRight")
				{ 
					bool temp = makeupController.mMakeupEyeShadowKit.HavePaint;
					makeupController.mMakeupEyeShadowKit.ResetCurrentLayer();
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(temp);
					if(GestureGameObject != null){
						Destroy(GestureGameObject);
					}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Eyelash:
			RaycastHit tRayCastHit3;
			if (Physics.Raycast(tRay, out tRayCastHit3))
			{
				if(tRayCastHit3.transform.name == "EyeLeft" || tRayCastHit3.transform.name == "EyeRight")
				{ 
					bool temp = makeupController.mMakeupEyeLashKit.HavePaint;
					makeupController.mMakeupEyeLashKit.ResetCurrentLayer();
					// Eyelash clearing also reinitialises the character's eyelash paint after the
					// kit layer is reset.
					dressController.mCharacterController.ForceInitEyelashPaint ();
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(temp);
					if(GestureGameObject != null){
						Destroy(GestureGameObject);
					}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Painting:
			RaycastHit tRayCastHit7;
			if (Physics.Raycast(tRay, out tRayCastHit7))
			{
				if(tRayCastHit7.transform.name == "EyeLeft" || tRayCastHit7.transform.name == "EyeRight")
				{ 
					bool temp = makeupController.mMakeupPaintingKit.HavePaint;
					makeupController.mMakeupPaintingKit.ResetCurrentLayer();
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(temp);
					if(GestureGameObject != null){
						Destroy(GestureGameObject);
					}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Cheek:
			RaycastHit tRayCastHit4;
			if (Physics.Raycast(tRay, out tRayCastHit4))
			{	
				makeupController.mMakeupKit.SetCurrentCanvasLayer (2);
				if(tRayCastHit4.transform.name == "Chun")
				{
					bool temp = makeupController.MakeupKit.HavePaint;
					makeupController.mMakeupKit.ResetCurrentLayer();
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(temp);
					if(GestureGameObject != null){
						Destroy(GestureGameObject);
					}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Lipgloss:
			RaycastHit tRayCastHit5;
			if (Physics.Raycast(tRay, out tRayCastHit5))
			{	
				makeupController.mMakeupKit.SetCurrentCanvasLayer (1);
				if(tRayCastHit5.transform.name == "Chun")
				{
					bool temp = makeupController.MakeupKit.HavePaint;
					makeupController.mMakeupKit.ResetCurrentLayer();
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(temp);
					if(GestureGameObject != null){
						Destroy(GestureGameObject);
					}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
				}
			}
			break;
		case AssetCategoryType.Makeup_Lipstick:
			RaycastHit tRayCastHit6;
			if (Physics.Raycast(tRay, out tRayCastHit6))
			{	
				makeupController.mMakeupKit.SetCurrentCanvasLayer (1);
				if(tRayCastHit6.transform.name == "Chun")
				{
					bool temp = makeupController.MakeupKit.HavePaint;
					makeupController.mMakeupKit.ResetCurrentLayer();
					wan = true;
					gameData.makeupClearItemFinihedSignal.Dispatch(temp);
					if(GestureGameObject != null){
						Destroy(GestureGameObject);
					}
					TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
				}
			}
			break;
		}
    }

    public void OnEndDrag (PointerEventData eventData)
	{
        // Re-arms the drag sound for the next drag.
        mPlayDragSound = true;

        this.transform.SetParent (oldParent);
        this.transform.localPosition = Vector3.zero;
		switch (assetCategoryTypeNew) {
		case AssetCategoryType.Makeup_EyeShadow:
		case AssetCategoryType.Makeup_Eyeline:
			// Eye tools end with face_blink2, others return to Idle, pairing with the animations
			// chosen in OnBeginDrag.
			MC.Play ("face_blink2",0,0);
			break;
		default:
			MC.Play ("Idle",0,0);
			break;
		}
		if(GestureGameObject != null){
			Destroy(GestureGameObject);
		}
		TallenorSignals.ShowOrHideToolTipSignal.Dispatch (assetCategoryTypeNew,false);
    }

	GameObject GestureGameObject;
	GameObject GestureParent;

	//记录手势图标移动，拖动起始点
	Vector3 imaPos;
	
	//记录手势图标移动，拖动终止点 
	private Vector3 endPos;
	private bool OneGesture;
	Transform pos1;
	Transform pos2;
	Transform pos3;
	Transform pos4;

	private void createGesture(){

		getEndPos();
		
		// The parent comes from the first GameMakeupDragToolView found in the scene.
		GestureParent = FindObjectOfType<GameMakeupDragToolView>().GestureParent;
		GameObject go = Resources.Load("UIPrefabs/Gesture", typeof(GameObject)) as GameObject;
		GestureGameObject = Instantiate(go);
		GestureGameObject.transform.SetParent(GestureParent.transform);
		
		GestureGameObject.transform.position = imaPos;
		
		GestureGameObject.transform.localScale = Vector3.one*0.8f;

		// The gesture prefab animates from imaPos toward endPos.
		GestureGameObject.GetComponent<GameMakeupGesture>().showGesture(endPos);
	}

	/// <summary>
	/// Eye types aim at pos1, lip types at pos2, and cheek and painting at pos3. The four listed
	/// painting ids aim at pos4 instead. Any other type leaves endPos unchanged.
	/// </summary>
	private void getEndPos(){
		switch (assetCategoryTypeNew) {
		case AssetCategoryType.Makeup_Eyelash:
		case AssetCategoryType.Makeup_Eyeline:
		case AssetCategoryType.Makeup_EyeShadow:
			endPos=pos1.position;
			break;
		case AssetCategoryType.Makeup_Lipgloss:
		case AssetCategoryType.Makeup_Lipstick:
			endPos=pos2.position;
			break;
		case AssetCategoryType.Makeup_Cheek:
		case AssetCategoryType.Makeup_Painting:
			endPos=pos3.position;
			if(gameData.curItemId=="painting_001_1"|| gameData.curItemId=="painting_002_1"||gameData.curItemId=="painting_003_1"||gameData.curItemId=="painting_004_1"){
				endPos=pos4.position;
			}
			break;
		}
	}

	#endregion
}

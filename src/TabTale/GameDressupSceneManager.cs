/*
 * Runs the dress-up scene. Start parks the camera at a far position and launches InitCharacter,
 * which builds and enlarges the main character, hooks up its Animator, rebuilds the big-category
 * buttons and selects the first one. It then waits until every cloth is ready and the scene
 * transition has finished before it reparents the mirror, background and hint, and may play the
 * first mentor dialog. Choosing a category goes through ProcessCategorySelectEvent into
 * CreateCategoryItems, which swaps the item grid's contents and tweens the camera and scene root.
 * Drag gestures on the character either rotate it or slide the scene root vertically. Pinch
 * gestures move the camera between the far and near positions, and OnRegister and OnUnRegister
 * pair up the signal listeners and restore the character's transform and animator.
 */
using System;
using UnityEngine;
using System.Collections;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

namespace TabTale
{
	public class GameDressupSceneManager : GameSceneManagerBase
	{
		/// <summary>
		/// Scene id used to pick this scene's entries out of the big-category list and passed to
		/// createDressupCategorySignal.
		/// </summary>
		public GameSceneID mSceneId = GameSceneID.Dress;
		/// <summary>
		/// The first category selection skips the camera tween, so the camera stays where Start
		/// placed it.
		/// </summary>
		private bool isFirstEnter = true;

		private Camera mMainCamera;
		private Transform mSceneRootTrans;

		private Animator characterAni;
		private AnimatorStateInfo animatorInfo;

		/// <summary>
		/// Fixed when a drag starts: true rotates the character, false moves the scene root
		/// vertically.
		/// </summary>
		private bool mIsDragRotating = false;
		/// <summary>
		/// World point under the finger on the character's z plane, with x forced to the
		/// character's x, so a vertical drag keeps the grabbed point under the finger.
		/// </summary>
		private Vector3 mHitPointPos;
		private Vector3 mHitPointOffset;
		private Transform mCharacterTrans;
		private Transform mBgTextureTrans;
		private GameCharacterController characterController; 

		/// <summary>
		/// Far camera position set in Start; pinch clamping and the zoom test in isCameraZoom are
		/// based on it.
		/// </summary>
		private Vector3 mCameraFarPos;
		private Vector3 mCameraMoveDir;
		private float mCameraPosOffSet;

		/// <summary>
		/// Vertical drag limits, recomputed at each drag start from the current zoom.
		/// </summary>
		private float mYLimitUp;
		private float mYLimitDown;
		/// <summary>
		/// Character scale before InitCharacter enlarges it, written back in OnUnRegister.
		/// </summary>
		private Vector3 mRecordScale;

		private bool isPlaying;
		private bool isUGUITouched = false;

		public RuntimeAnimatorController targetAnimatorController;
		private int recordAnimIndex;
		private bool animChanged;
		private float animDuration;
		/// <summary>
		/// Idle time accumulated by Update; a wave plays once it reaches randomTime, which is drawn
		/// once per scene between 3 and 5 seconds.
		/// </summary>
		private float currentTime;
		private float randomTime;
		private float blendValue;

		public GameObject mirrorModel;
		public GameObject mirrorParent;

		public GameObject Hint;
		private GameObject hintObj;

		[SerializeField]
		GameObject BackMapButton;

		//展示台
		private float showInterval = 10f;
		/// <summary>
		/// Countdown used by LateUpdate while zoomed in; it starts at showInterval and is reset to
		/// it.
		/// </summary>
		private float curshowTime = 10f;
		private bool haveFinishScene = false;
        private CocoUICategoryData mCurCateforyData;
        /// <summary>
        /// Multipliers for the up and down drag limits; at full zoom the scene root may move from
        /// -0.8 to 3.7 in y.
        /// </summary>
        private float upFactor = 0.8f;
        private float downFactor = 3.7f;
        private bool havetapSomething = false;
		private bool isOperateCharacter = false;

		/// <summary>
		/// Set while the first mentor dialog runs, so drag gestures are ignored.
		/// </summary>
		private bool isStoryOn = false;
        [Inject]
        public CreateUICategorySignal createDressupCategorySignal { get; set; }
        [Inject]
        public CocoUICategoryData dressCategoryData { get; set; }

        protected override void Start ()
		{
			base.Start ();
			// Random.Range with float arguments includes both ends, so the idle delay is anywhere
			// from 3 to 5 seconds.
			randomTime = UnityEngine.Random.Range (3.0f, 5.0f);
			mCameraFarPos = new Vector3 (-2.0f, 9.2f, 28.01f);
			mMainCamera = Camera.main;
			mMainCamera.transform.localPosition = mCameraFarPos;
			mMainCamera.transform.localEulerAngles = new Vector3 (5, -180, 0);
			mMainCamera.transform.localScale = Vector3.one;
			Vector3 mCameraNearPos = new Vector3 (0.5f, 9.2f, 13.65f);
			// Direction from the near to the far position, (-2.5, 0, 14.36); a pinch moves the
			// camera along it.
			mCameraMoveDir = mCameraFarPos - mCameraNearPos;
			// Depth range of the zoom: 28.01 - 13.65 = 14.36, used to normalise the drag limits.
			mCameraPosOffSet = mCameraFarPos.z - mCameraNearPos.z;

			// The background is later reparented under the scene root so it moves with drags, and
			// it is destroyed in OnUnRegister.
			mBgTextureTrans = GameObject.Find ("Canvas_SceneBg_Texture").transform;
			StartCoroutine (InitCharacter ());
		}

		void Update ()
		{
			if (characterAni == null) {
				return;
			}
			// Idle time counts only while layer 0 is in the "Idle" state, so waves and dress
			// animations pause the timer without resetting it.
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {
				if (currentTime < randomTime) {
					currentTime += Time.deltaTime;
				} else {
					RandomWave ();	
				}

			}
		}

		protected override void OnRegister ()
		{
			base.OnRegister ();

			gameData.CurSceneID = GameSceneID.Dress;

			// The hint is created here but is parented to the character only after all clothes are
			// ready in InitCharacter.
			hintObj = GameObject.Instantiate (Hint) as GameObject;
			CocoSignals.DragGestureSignal.AddListener (ProcessDragGesture);
            CocoSignals.PinchGestureSignal.AddListener(ProcessPinchGesture);
            CocoSignals.UICategoryButtonSelectSignal.AddListener (ProcessCategorySelectEvent);
			gameData.playAnimSignal.AddListener (ProcessPlayAnimEvent);

			CocoSignals.GameGenerGiftSignal.AddListener (NextButton);
			CocoSignals.DressAniPlaySignal.AddListener(PlayAni);
			// The next button stays hidden by zero scale until something else shows it.
			nextButton.transform.localScale = Vector3.zero;
			// Changed category and dress lists start empty on each entry, and the current category
			// defaults to leotards.
			dressController.changedCategory = new List<string>();
			dressController.changedDress = new List<string>();
			dressController.currentCategory = "Dressup_Leotards";
			gameData.endSceneSignal.AddListener (PlayEnd);
			Input.multiTouchEnabled = true;
		}

		/// <summary>
		/// Moves the mirror back out of the scene root it was reparented under in InitCharacter,
		/// then removes itself so it runs once per registration.
		/// </summary>
		private void PlayEnd(GameSceneID pSceneId){
			mirrorModel.transform.SetParent (mirrorParent.transform);
			gameData.endSceneSignal.RemoveListener (PlayEnd);
		}

		/// <summary>
		/// Tweens the camera back to the far position and the character's parent to y 0 over 0.3
		/// seconds, and sets haveFinishScene, which LateUpdate requires before doing anything.
		/// </summary>
		private void ResetCameraPos (GameSceneID id)
		{
			LeanTween.moveLocal (mMainCamera.gameObject, mCameraFarPos, 0.3f);
			haveFinishScene = true;
			LeanTween.moveLocalY (mCharacterTrans.parent.gameObject, 0f, 0.3f);
		}

		protected override void OnUnRegister ()
		{
			if (hintObj != null) {
				GameObject.Destroy (hintObj);
			}

			// While the guide is unfinished, leaving this scene sets the current star to 1.
			if (!mainController.isGuideOver) {
				recordStateModel.currentStar = 1;
			}
			gameData.endSceneSignal.RemoveListener (PlayEnd);
			// Cloth choices are saved before listeners are removed and the transforms are reset.
			characterController.SaveClothRecord ();
			CocoSignals.DragGestureSignal.RemoveListener (ProcessDragGesture);
            CocoSignals.PinchGestureSignal.RemoveListener(ProcessPinchGesture);
            CocoSignals.UICategoryButtonSelectSignal.RemoveListener (ProcessCategorySelectEvent);
			gameData.playAnimSignal.RemoveListener (ProcessPlayAnimEvent);
			CocoSignals.GameGenerGiftSignal.RemoveListener (NextButton);

			if (mSceneRootTrans != null) {
				mSceneRootTrans.localPosition = Vector3.zero;
			}
			if (mCharacterTrans != null) {
				// Undoes the tenfold enlargement applied in InitCharacter.
				mCharacterTrans.localScale = mRecordScale;
			}
            gameData.lastSceneUICategoryData = null;
            GameObject.Destroy (mBgTextureTrans.gameObject);
			CocoSignals.DressAniPlaySignal.RemoveListener(PlayAni);
			if (mCharacterTrans != null) {
				mCharacterTrans.localEulerAngles = Vector3.zero;
			}
			if (mSceneRootTrans != null) {
				mSceneRootTrans.localEulerAngles = Vector3.zero;
			}

			// The character is put back into Idle before its controller is cleared, and both
			// controller references are dropped before UnloadUnusedAssets so the controller can be
			// unloaded.
			characterAni.Play("Idle", 0, 0);
			characterAni.runtimeAnimatorController = null;
			targetAnimatorController = null;
			Resources.UnloadUnusedAssets();


            base.OnUnRegister ();
			characterAni.runtimeAnimatorController = null;
		}

		private void InitDressupCategories ()
		{
            // Asks the category system to build categories for this scene id.
            createDressupCategorySignal.Dispatch(mSceneId);
		}

		private IEnumerator InitCharacter ()
		{
			// A guide index of 0 marks the first visit: the event is logged, a star is awarded and
			// the index becomes 1, so the mentor story below will start.
			if (recordStateModel.curGuideIndex == 0) {
				pluginManager.LogEvent ("FirstTimeFlow_3_DU_Enter");


				recordStateModel.curGuideIndex = 1;
				gameData.AddSceneFinishStar (GameSceneID.Dress);

			}
			if (!mainController.isGuideOver) {
				BackMapButton.transform.localScale = Vector3.zero;
			}

			characterController = dressController.CreateMainCharacter (true);
			mCharacterTrans = dressController.mCharacterTrans;

			// The scale is recorded before the character is enlarged ten times, so OnUnRegister
			// can restore it.
			mRecordScale = mCharacterTrans.localScale;
			mCharacterTrans.localScale = Vector3.one*10;
			mCharacterTrans.localPosition = new Vector3 (2.4f, 0f, 0.89f);
			characterAni = mCharacterTrans.GetComponent<Animator> ();
			characterAni.runtimeAnimatorController = targetAnimatorController;

			characterController.MakeCharacterFaceToCamera (mMainCamera.transform);

			// mSceneRootTrans must be set before InitDressupCategoriesUI, because selecting the
			// first category reaches OnDressupItemsCreateEvent, which tweens this transform.
			mSceneRootTrans = dressController.mCharacterRootTrans;
			mSceneRootTrans.position = Vector3.zero;
            InitDressupCategoriesUI ();

			// Polls once per frame end until every cloth reports ready; the parenting below waits
			// on it.
			while (!characterController.IsAllClothReady) {
				yield return new WaitForEndOfFrame ();
			}	

			// Mirror and background become children of the scene root, so vertical drags and
			// category tweens move them together with the character.
			mirrorModel.transform.SetParent (mSceneRootTrans);
			mBgTextureTrans.SetParent (mSceneRootTrans);
			if (hintObj != null) {
				hintObj.transform.SetParent (mCharacterTrans);
				hintObj.transform.localPosition = Vector3.zero;
				hintObj.transform.localScale = Vector3.one*0.8f;
				hintObj.transform.eulerAngles = new Vector3 (-90,0,0);
			}

			while (!mainController.SceneTranstionFinished) {
				yield return new WaitForEndOfFrame ();
			}	

			if (recordStateModel.curGuideIndex == 1) {
				StartCoroutine (StartStoryFirt ());
			}
		}

		/// <summary>
		/// Turns the character toward the camera and stores the category data. It then tweens the
		/// camera to the category's cameraPos (not on the first call) and the scene root to
		/// characterPos, both over 0.5 seconds with ease-out.
		/// </summary>
		private void OnDressupItemsCreateEvent (CocoUICategoryData pTargetData)
		{
			if (characterController != null) {
				characterController.MakeCharacterFaceToCamera (mMainCamera.transform);
			}
			if (pTargetData == null) {
				return;
			}
            dressCategoryData = pTargetData;
            if (!isFirstEnter) {
				LeanTween.moveLocal (mMainCamera.gameObject, pTargetData.cameraPos, 0.5f).setEase (LeanTweenType.easeOutQuad);
			} else {
				isFirstEnter = false;
			}
			LeanTween.moveLocal (mSceneRootTrans.gameObject, pTargetData.characterPos, 0.5f).setEase (LeanTweenType.easeOutQuad);
		}

		/// <summary>
		/// Plays the named state from its start on layer 0 whenever playAnimSignal fires.
		/// </summary>
		private void ProcessPlayAnimEvent (string pAnimState)
		{
			if (characterAni == null) {
				return;
			}
			Debug.LogError (  "pAnimState is : " +pAnimState);

            characterAni.Play(pAnimState, 0, 0);
        }

		/// <summary>
		/// Rebuilds the big-category column. Existing buttons are destroyed, including a wrapper
		/// parent when a button is not a direct child of the grid. Then one prefab is created per
		/// category of this scene, in list order, and the first one is selected.
		/// </summary>
		private void InitDressupCategoriesUI ()
		{
			List<CocoUICategoryData> bigCategoryGroup = gameData.SceneUIBigCategoryGroup;
			if (bigCategoryGroup.Count == 0) {
				return;
			}
			List<CocoUICategoryData> targetCategoryGroup = new List<CocoUICategoryData> ();
			foreach (CocoUICategoryData targetdata in bigCategoryGroup) {
				if (targetdata.targetSceneId == mSceneId) {
					targetCategoryGroup.Add (targetdata);
					continue;
				}
			}
			GridLayoutGroup categoryGridLayout = GameObject.Find ("Gride - BigCategory").GetComponent<GridLayoutGroup> ();
			Button[] categoryButtons = categoryGridLayout.transform.GetComponentsInChildren<Button> ();
			if (categoryButtons.Length > 0) {
				for (int i = 0; i < categoryButtons.Length; i++) {
					if (categoryButtons [i].transform.parent != categoryGridLayout.transform) {
						GameObject.Destroy (categoryButtons [i].transform.parent.gameObject);
					} else {
						GameObject.Destroy (categoryButtons [i].gameObject);
					}
				}
			}
			foreach (CocoUICategoryData dressupCategory in targetCategoryGroup) {
				GameObject categoryPrefab = Resources.Load (dressupCategory.categoryPrefabName, typeof(GameObject)) as GameObject;
				GameObject dressupCategoryObj = GameObject.Instantiate (categoryPrefab) as GameObject;
				dressupCategoryObj.transform.SetParent (categoryGridLayout.transform);
				dressupCategoryObj.transform.localScale = Vector3.one;
				dressupCategoryObj.name = dressupCategory.categoryName;
                CocoSignals.InitUICategoryButtonSignal.Dispatch(dressupCategory);
			}
			RectTransform categoryRect = categoryGridLayout.GetComponent<RectTransform> ();
			// Height is rows times cell height plus gaps plus 20. For example, 6 categories with
			// 120 cells and 20 spacing give 720 + 100 + 20 = 840, over 700, so the grid becomes
			// 840 high and sits at y -1260. Five give exactly 700, which takes the else branch.
			float categoryHeight = (targetCategoryGroup.Count) * (categoryGridLayout.cellSize.y) + (targetCategoryGroup.Count - 1) * (categoryGridLayout.spacing.y) + 20;
			Debug.LogWarning ("----------" + categoryHeight);
			if (categoryHeight > 700) {
				categoryRect.SetHeight (categoryHeight);
				Vector3 pos = Vector3.down * (categoryRect.GetHeight ()) * 1.5f;
				categoryRect.localPosition = pos;
			} else {
				ScrollRect scrollRect = categoryGridLayout.GetComponentInParent<ScrollRect>();
                categoryRect.SetHeight (700);
			}
			if (targetCategoryGroup.Count > 0) {
				// This selection dispatch runs ProcessCategorySelectEvent, so the item grid is
				// filled for the first category.
				CocoSignals.UICategoryButtonSelectSignal.Dispatch (targetCategoryGroup [0]);
			}
		}

		//点击切换按钮之后的回调
		private void ProcessCategorySelectEvent (CocoUICategoryData pCategoryData)
		{
			// Categories without an item prefab name do not change the item grid.
			if (string.IsNullOrEmpty (pCategoryData.itemPrefabName)) {
				return;
			}
			dressController.currentCategory = pCategoryData.categoryName;
            StartCoroutine (CreateCategoryItems (pCategoryData));
		}

		/// <summary>
		/// Has no yield before its end, so it finishes inside StartCoroutine in the same frame. The
		/// ScrollRect content is detached while the grid is rebuilt and reattached at the end.
		/// </summary>
		private IEnumerator CreateCategoryItems (CocoUICategoryData pCategoryData)
		{
            mCurCateforyData = pCategoryData;
			OnDressupItemsCreateEvent (pCategoryData);

			GridLayoutGroup categoryItemsGridLayoutGroup = GameObject.Find ("Gride_CategoryItems").GetComponent<GridLayoutGroup> ();
			ScrollRect scrollRect = categoryItemsGridLayoutGroup.GetComponentInParent<ScrollRect> ();
			scrollRect.content = null;
			RectTransform categoryRect = categoryItemsGridLayoutGroup.GetComponent<RectTransform> ();
			List<Transform> oldItems = categoryItemsGridLayoutGroup.transform.GetChildren ().ToList ();
			if (oldItems.Count > 0) {
				// Old item buttons are moved into a temporary object at the grid's position, which
				// slides down by 1.5 times the grid height and is destroyed after the same 0.2
				// seconds.
				GameObject oldGridItems = new GameObject ("OldItems_" + oldItems.Count);
				oldGridItems.transform.SetParent (categoryRect.parent);
				oldGridItems.layer = categoryRect.gameObject.layer;
				oldGridItems.transform.localPosition = categoryRect.localPosition;
				for (int i = 0; i < oldItems.Count; i++) {
					oldItems [i].transform.SetParent (oldGridItems.transform);
				}
				float moveoffset = -categoryRect.GetHeight () * 1.5f;
				LeanTween.moveLocalY (oldGridItems, moveoffset, 0.2f);
				GameObject.Destroy (oldGridItems, 0.2f);
			}
			// The emptied grid is collapsed and moved far below view while the new buttons are
			// added.
			categoryRect.SetHeight (0);
			Vector3 pos = categoryItemsGridLayoutGroup.transform.localPosition;
			pos.y = -10000;
			categoryItemsGridLayoutGroup.transform.localPosition = pos;
			int totalCount = 0;
			foreach (AssetCategoryType categoryType in pCategoryData.assetCategoryTypes) {
				List<CocoAssetsHolder> curDressupAssetsHolder = new List<CocoAssetsHolder> ();
				// When the global config is not initialised, the list stays empty and this asset
				// type adds no buttons.
				if (cocoAssetsManager.GlobalConfigInit) {
					CocoDressCategoryConfigHolder dressupCategoryHolder = cocoAssetsManager.GetTargetCategoryHolder (categoryType);
					if (dressupCategoryHolder != null) {
						// Keeps only assets whose scene string equals the target scene id's enum
						// name, ordered by their index.
						curDressupAssetsHolder = dressupCategoryHolder.assetsHolderList.Where (item => {
							return item.scene == pCategoryData.targetSceneId.ToString();
                        }).OrderBy(item => {
                            return item.index;
                        }).ToList();
					}
				}
				GameObject itemPrefab = Resources.Load (pCategoryData.itemPrefabName, typeof(GameObject)) as GameObject;
				foreach (CocoAssetsHolder targetAssetConfigdata in curDressupAssetsHolder) {
					// totalCount sums the buttons over all asset types and drives the row count
					// below.
					totalCount++;
					GameObject categoryItemObj = GameObject.Instantiate (itemPrefab) as GameObject;
					categoryItemObj.transform.SetParent (categoryItemsGridLayoutGroup.transform);
					categoryItemObj.transform.localScale = Vector3.one;
					categoryItemObj.name = targetAssetConfigdata.id;
					CocoAssetData cocoAssetData = new CocoAssetData ();
					cocoAssetData.InitAssetData (targetAssetConfigdata);
					CocoSignals.InitUICategoryItemButtonSignal.Dispatch (cocoAssetData);
				}
			}
            //目的是为了加载资源时格子不会错乱
            categoryItemsGridLayoutGroup.cellSize = Vector2.zero;
            // Cleared once every button for the category has been dispatched.
            gameData.processNewCategoryItem = false;
			if (scrollRect == null || categoryItemsGridLayoutGroup == null || categoryRect == null) {
                yield break;
			}


            categoryItemsGridLayoutGroup.cellSize = pCategoryData.itemGrideCellVec;
            categoryItemsGridLayoutGroup.spacing = pCategoryData.itemGrideSpace;
            Vector3 gridPos = categoryItemsGridLayoutGroup.transform.localPosition;
            gridPos.x = pCategoryData.itemGrideX;
            categoryItemsGridLayoutGroup.transform.localPosition = gridPos;


            // Rows are rounded up. For example, 10 items with 3 columns give 4 rows; with 150
            // cells and 10 spacing that is 600 + 30 + 20 = 650, so the grid is set to the 700
            // minimum.
            int targetRowCount = (int)Mathf.CeilToInt((float)totalCount / categoryItemsGridLayoutGroup.constraintCount);
			float categoryItemHeight = targetRowCount * (categoryItemsGridLayoutGroup.cellSize.y) + (targetRowCount - 1) * (categoryItemsGridLayoutGroup.spacing.y) + 20;
			
			if (categoryItemHeight > 700) {
				categoryRect.SetHeight (categoryItemHeight);
				Vector3 categoryRectPos = categoryRect.localPosition;
				categoryRectPos.y = -categoryRect.GetHeight () * 1.5f;
				categoryRect.localPosition = categoryRectPos;
			} else {
				categoryRect.SetHeight (700);
			}
			// When items were replaced, the grid always starts at -1.5 times its height; with the
			// 700 minimum that is y -1050.
			if (oldItems.Count > 0) {
				Vector3 listPosition = categoryRect.localPosition;
				listPosition.y = -categoryRect.GetHeight () * 1.5f;
				categoryRect.localPosition = listPosition;
			}
			scrollRect.content = categoryRect;

		}

		/// <summary>
		/// Intersects the screen ray with the plane z = pZ. With an origin at z 28 and direction z
		/// -1, pZ 0.89 gives a distance of 27.11 along the ray.
		/// </summary>
		private Vector3 GetWorldPos (Camera pCamera, Vector2 pScreenPos, float pZ)
		{
			Ray ray = pCamera.ScreenPointToRay (pScreenPos);

			float depth = (pZ - ray.origin.z) / ray.direction.z;
			return ray.GetPoint (depth);
		}

		/// <summary>
		/// Does nothing until haveFinishScene is true. While zoomed in it hides bubbles every frame
		/// and counts curshowTime down with smoothDeltaTime. At zero it returns the camera to the
		/// far position and restarts the countdown; a registered tap restarts it instead.
		/// </summary>
		void LateUpdate ()
		{
			if (!haveFinishScene) {
				return;
			}
			if (isCameraZoom ()) {
				gameData.HideBubbleSignal.Dispatch ();
				if (!havetapSomething) {
					if (curshowTime > 0) {
						curshowTime -= Time.smoothDeltaTime;
						if (curshowTime <= 0) {
							ResetCameraPos (GameSceneID.Dress);
							curshowTime = showInterval;
						}
					}
				} else {
					curshowTime = showInterval;
					havetapSomething = false;
				}
			} else {
				gameData.ReshowBubbleSignal.Dispatch();
			}
		}
		/// <summary>
		/// Marks a tap so the next LateUpdate restarts the zoom countdown.
		/// </summary>
		private void ProcessTapGesture (TapGesture pTapGesture)
		{
			havetapSomething = true;
		}

		private void ProcessDragGesture (DragGesture pDragGesture)
		{
			if (isStoryOn) {
				return;
			}
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				// Whether the drag began on UI is latched here; if it did, every update of this
				// drag is ignored.
				isUGUITouched = mainController.IsUITouched;
				Debug.LogWarning ("touched ui " + isUGUITouched);
				Ray ray = Camera.main.ScreenPointToRay (pDragGesture.Position);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit)) {
					Debug.Log (hit.transform.name);
					// Only a collider named "MainCharacter" starts character operation; if the
					// raycast misses, the whole drag does nothing.
					if (hit.transform.name == "MainCharacter") {
						isOperateCharacter = true;
						if (gameData.dressCanDrag) {
							if (!isPlaying) {
								// A mostly horizontal first movement means rotation. While
								// isPlaying is set, the previous mode is kept.
								mIsDragRotating = Mathf.Abs (pDragGesture.DeltaMove.x) > Mathf.Abs (pDragGesture.DeltaMove.y);

							}
							if (!mIsDragRotating) {
								mHitPointPos = GetWorldPos (mMainCamera, pDragGesture.Position, mCharacterTrans.position.z);
								mHitPointPos.x = mCharacterTrans.position.x;
								mHitPointOffset = mHitPointPos - mCharacterTrans.position;

								// The limits grow with zoom. At the far position offZ is 0, so y
								// is locked at 0. Halfway, at z 20.83, the ratio is 0.5, giving
								// limits of 0.4 up and 1.85 down.
								float offZ = mCameraFarPos.z - mMainCamera.transform.localPosition.z;
								mYLimitUp = Mathf.Abs (offZ) / Mathf.Abs (mCameraPosOffSet) * upFactor;
								mYLimitDown = Mathf.Abs (offZ) / Mathf.Abs (mCameraPosOffSet) * downFactor;

							}
						}
					}
				}
				break;
			case ContinuousGesturePhase.Updated:
				if (isUGUITouched) {
					return;
				}
				if (gameData.dressCanDrag && isOperateCharacter) {
					if (mIsDragRotating) {
						// Turns half a degree about y per pixel of horizontal movement; the first
						// rotation removes the hint.
						mCharacterTrans.Rotate (0, -pDragGesture.DeltaMove.x * 0.5f, 0);
						if (hintObj != null) {
							GameObject.Destroy (hintObj);
						}
					}
					else {
						// The finger point on the grab plane minus the grab offset keeps the
						// grabbed spot under the finger. x is held, y is clamped and z is fixed at
						// 0.
						Vector3 dragPos = GetWorldPos (mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
						dragPos.x = mSceneRootTrans.position.x;
						dragPos.y = Mathf.Clamp (dragPos.y, -mYLimitUp, mYLimitDown);
						dragPos.z = 0;
						mSceneRootTrans.position = dragPos;
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
				isOperateCharacter = false;
				break;
			}
		}

		private void ProcessPinchGesture (PinchGesture pPinchGesture)
		{
			switch (pPinchGesture.Phase) {
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainController.IsUITouched;
				break;
			case ContinuousGesturePhase.Updated:
				if (isUGUITouched) {
					return;
				}
                // Moves the camera against the near-to-far direction, so a positive Delta brings
                // it closer. It then clamps x to [-2, 0.5] and z to [13.65, 28.01], the two
                // endpoints from Start, and fixes y at 9.2.
                Vector3 campos = mMainCamera.transform.localPosition;
                campos -= mCameraMoveDir.normalized * pPinchGesture.Delta * Time.deltaTime * 0.8f;
                campos.x = Mathf.Clamp(campos.x, -2f, 0.5f);
                campos.y = 9.2f;
                campos.z = Mathf.Clamp(campos.z, 13.65f, 28.01f);
                mMainCamera.transform.localPosition = campos;
                float moveFactor = pPinchGesture.Delta;
                // A negative Delta also pulls the scene root toward the origin, by a lerp fraction
                // of -Delta × deltaTime × 1.7.
                if (moveFactor < 0) {
					mSceneRootTrans.localPosition = Vector3.Lerp (mSceneRootTrans.localPosition, Vector3.zero, -pPinchGesture.Delta * Time.deltaTime*1.7f);
                }
                break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
                break;
            }
		}

		private bool isCameraZoom ()
		{
			// The far z is 28.01, so about one unit of pinch toward the character counts as
			// zoomed.
			return mMainCamera.transform.localPosition.z < 27;
		}

		/// <summary>
		/// Public handler for DressAniPlaySignal.
		/// </summary>
		public void PlayAni (string currentCategory)
		{
			PlayDressAni (currentCategory);
		}

		/// <summary>
		/// Only reacts in Idle. Upper-body categories use blend 0 and lower-body ones blend 1;
		/// other categories play nothing. Resetting currentTime restarts the idle wave delay.
		/// </summary>
		private void PlayDressAni (string currentCategory)
		{
			if (!characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {
				return;
			} else {
				switch (currentCategory) {
				case "Dressup_Dress":
				case "Dressup_Earrings":
				case "Dressup_Leotards":
				case "Dressup_Necklace":
					currentTime = 0;
					PlayUpperDressAni ();
					break;
				case "Dressup_Bottom":
				case "Dressup_Shoes":
				case "Dressup_Socks":
					currentTime = 0;
					PlayLowerDressAni ();
					break;
				default:
					break;
				}
			}
		}

		private void RandomWave ()
		{
			// The integer Range excludes 4, so each of 0 to 3 is equally likely and becomes the
			// Wave blend value.
			switch (UnityEngine.Random.Range (0, 4)) {
			case 0:
				blendValue = 0;
				break;
			case 1:
				blendValue = 1;
				break;
			case 2:
				blendValue = 2;
				break;
			case 3:
				blendValue = 3;
				break;
			}
			characterAni.SetFloat ("Wave", blendValue);
			characterAni.SetTrigger ("IsWave");
			currentTime = 0;
		}

		private void PlayUpperDressAni ()
		{
			blendValue = 0f;
			characterAni.SetFloat ("Blend", blendValue);
			// From Idle or Wave the IsDress trigger moves into the blend tree; if the blend tree
			// is already playing, it restarts from time 0 with the new blend.
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Idle") || characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Wave")) {
				characterAni.SetTrigger ("IsDress");
			}
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Blend Tree")) {
				characterAni.Play ("Blend Tree", -1, 0);
			}
		}

		private void PlayLowerDressAni ()
		{
			blendValue = 1f;
			characterAni.SetFloat ("Blend", blendValue);
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Idle") || characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Wave")) {
				characterAni.SetTrigger ("IsDress");
			}
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Blend Tree")) {
				characterAni.Play ("Blend Tree", -1, 0);
			}
		} 

		private void PlayHairAni ()
		{
			// Cases 0 and 1 both give blend 1, so 1 is picked half the time, and 3 and 4 a quarter
			// each.
			switch (UnityEngine.Random.Range (0, 4)) {
			case 0:
			case 1:
				blendValue = 1;
				break;
			case 2:
				blendValue = 3;
				break;
			case 3:
				blendValue = 4;
				break;
			}
			characterAni.SetFloat ("Blend", blendValue);
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Idle") || characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Wave")) {
				characterAni.SetTrigger ("IsDress");
			}
			if (characterAni.GetCurrentAnimatorStateInfo (0).IsName ("Blend Tree")) {
				characterAni.Play ("Blend Tree", -1, 0);
			}
		}

        /// <summary>
        /// Waits for the mentor panel to slide in, sets the localized text and waits for the
        /// auto-closing dialog. It then starts the hide without waiting, so drags are enabled again
        /// while the panel slides out.
        /// </summary>
        private IEnumerator StartStoryFirt()
        {
			isStoryOn = true;
            GameObject pDialogParent = cocoDialogManager.mentorDialogLeft;
            yield return StartCoroutine(cocoDialogManager.ShowDialogByMove(pDialogParent, true));
            cocoDialogManager.SetTxtContent(pDialogParent, GameLocalization.Get("txt_tutorial_3_1_mentor"));
            yield return StartCoroutine(cocoDialogManager.ShowAutoCloseDialog(pDialogParent, 8f, true));
            StartCoroutine(cocoDialogManager.HideDialogByMove(pDialogParent, true));
			isStoryOn = false;
        }

    }
}

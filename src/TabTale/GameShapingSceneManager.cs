/*
 * Runs the shaping scene. OnRegister places the main camera, subscribes handlers to the game-data
 * and global signals, and starts InitCharacter. Over several frames, InitCharacter binds two
 * category views, selects the second by default, creates the main character with its animator
 * controller, and hides its accessories, glasses and hair decoration. While the scene is active,
 * drags rotate the character and Update plays random idle variants. Category selections rebuild
 * the item grid, and face item selections apply morphs. OnUnRegister undoes the character changes,
 * saves the name and face data, and removes every listener.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale
{
	public class GameShapingSceneManager : GameSceneManagerBase
	{
        public UnityEngine.RuntimeAnimatorController targetAnimController;

        private UnityEngine.Animator characterAnimator;
        private GameCharacterController characterController;
        private GameSceneID mCurSceneId = GameSceneID.Shaping;

        //static main camera which for charcter root transform
        private UnityEngine.Camera mMainCamera;

        private UnityEngine.Transform mCharacterTrans;
        /// <summary>
        /// Scale captured in InitCharacter before the scene changes the character, and written back
        /// in OnUnRegister.
        /// </summary>
        private Vector3 mOrignCharacteLocalScale;
        private Vector3 mOrignCharacteLocalRotate;

        // for judge current anim is completed or not
        private bool animChanged;
        private float animDuration;

        /// <summary>
        /// Pending name from the name-change signal; it becomes gameData.curCharacterName only when
        /// HomeEditNameOk is pressed and the value is non-empty.
        /// </summary>
        private string curCharacterNameString = string.Empty;

		// for temp root actived -- refactor later
		private bool characterActiveStatus = false;

        public Text characterNameText;
        public GameObject designFaceTip;
        public GameObject editNameTip;
        public GameObject effectParticlePrefab;

		public GameObject[] categoryUIs;
		/// <summary>
		/// Earliest Time.time at which Update may try another random idle variant.
		/// </summary>
		private float currentTime = 0;
		private float animRandomIndex = 0;

		/// <summary>
		/// Latched at drag start so that a drag which began on UI never rotates the character, even
		/// after the pointer leaves the UI.
		/// </summary>
		private bool isUGUITouched = false;

        /// <summary>
        /// Scratch reference reused first for the glasses and then for the hair decoration dressup
        /// data.
        /// </summary>
        private CocoAssetData glass;

        protected override void OnRegister ()
		{
			base.OnRegister ();
			// must get main camera in here
			mMainCamera = Camera.main;

			// The camera pose is set before InitCharacter runs, so MakeCharacterFaceToCamera later
			// turns the character toward this pose.
			mMainCamera.transform.localPosition = new Vector3 (-0.08f, 1.125f, 0.6f);
			mMainCamera.transform.localEulerAngles = new Vector3 (5 , 180f, 0f   );
			mMainCamera.transform.localScale = Vector3.one;
			mMainCamera.fieldOfView = 30f;

            gameData.CurSceneID = GameSceneID.Shaping;

			CocoSignals.DragGestureSignal.AddListener (ProcessDragGesture);

			gameData.curShapingCategorySelectSignal.AddListener (ProcessCategorySelectEvent);
			gameData.curDesignFaceItemSelectSignal.AddListener (ProcessItemSelectEvent);
			gameData.ChangeSkinOtherSignal.AddListener (ProcessItemSkinOther);
            gameData.characterNameChangeSingal.AddListener(ProcessCharacterNameChangeEvent);
            gameData.curDanceButtonUIPressSignal.AddListener(ProcessDesignFaceUIItemPressEvent);

            CocoSignals.UICategoryButtonSelectSignal.AddListener(ProcessCategorySelectEventNew);

            characterNameText.text = gameData.curCharacterName;

            // characterController, mCharacterTrans, characterAnimator and morphController are
            // assigned only inside this coroutine, after at least two end-of-frame waits; handlers
            // that use them check for null where noted.
            StartCoroutine(InitCharacter());

            // GameIsOver removes this listener itself after its first run.
            gameData.GameOver.AddListener(GameIsOver);
		}

		protected override void OnUnRegister ()
		{
			// Re-shows the accessory children hidden in InitCharacter; this must run before
			// mCharacterTrans is cleared below, because setGameActive iterates its children.
			setGameActive (true);

			// must release camera in onunregister
			mMainCamera = null;
			mCharacterTrans = null;

			// must release animator in onunregister if not will has ref error
			if (characterAnimator != null) {
				characterAnimator.runtimeAnimatorController = null;
            }

            targetAnimController = null;

            // revert current character transform info
            if (dressController.mCharacterTrans != null)
            {
                dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;
                // revert
                dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
            }

            // Stores the first-entered flag for this scene as false.
            recordStateModel.SetFirstEnteredScene(GameSceneID.Shaping, false);

			CocoSignals.DragGestureSignal.RemoveListener (ProcessDragGesture);
			gameData.curShapingCategorySelectSignal.RemoveListener (ProcessCategorySelectEvent);
			gameData.curDesignFaceItemSelectSignal.RemoveListener (ProcessItemSelectEvent);
			gameData.ChangeSkinOtherSignal.RemoveListener (ProcessItemSkinOther);
            gameData.characterNameChangeSingal.RemoveListener(ProcessCharacterNameChangeEvent);
            gameData.curDanceButtonUIPressSignal.RemoveListener(ProcessDesignFaceUIItemPressEvent);

            CocoSignals.UICategoryButtonSelectSignal.RemoveListener(ProcessCategorySelectEventNew);

            gameData.GameOver.RemoveListener(GameIsOver);

            // Persists the committed name and the face morph choices collected by
            // ProcessItemSelectEvent through AddDesignFaceData.
            recordStateModel.SetData(gameData.characterNameKey, gameData.curCharacterName);

            recordStateModel.GetCharacterFaceRecordList = gameData.GetDesingFaceDataList();

            // on unregister this scene show glass again
            glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses);
            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = true;
                }
            }
            // on unregister this scene show hair deco again
            glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco);
            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = true;
                }

                dressController.mCharacterController.ChangeHair(true);
            }

            base.OnUnRegister ();
        }

        /// <summary>
        /// HomeEditNameOk commits the pending name only when it is non-empty, so an empty entry
        /// keeps the old name. Both Ok and Close mark FirstFlowEnteredHome. Unknown names go to the
        /// base class.
        /// </summary>
        protected override void OnButtonClickByName(string pName)
        {
            switch (pName)
            {
                case "HomeEditNameButton":
                    soundManager.PlaySound(CustomSoundMapping.Map.OpenGift, SoundLayer.Main);
                    modalityManager.Add(new AppModalHandle("UIPrefabs/HomeEditNameUIPrefab", IModalMaskType.Masked), true, false);
                    recordStateModel.SetData("HomeEditNameTip", true);
                    break;
                case "HomeEditNameOk":
                    if (!string.IsNullOrEmpty(curCharacterNameString))
                    {
                        gameData.curCharacterName = curCharacterNameString;
                        characterNameText.text = gameData.curCharacterName;
                    }
                    recordStateModel.SetData("FirstFlowEnteredHome", true);
                    break;
                case "HomeEditNameClose":
                     recordStateModel.SetData("FirstFlowEnteredHome", true);
                    break;
                // for go to mapscene and set default flag
                case "NextButton":
                    EndHomeScene();
                    break;
                default:
                    base.OnButtonClickByName(pName);
                    break;
            }
        }

        /// <summary>
        /// The NextScene id ends the scene exactly like the NextButton name does.
        /// </summary>
        protected override void OnButtonClickById(CocoUIButtonId pId)
        {
            switch (pId)
            {
                case CocoUIButtonId.NextScene:
                    EndHomeScene();
                    break;
                default:
                    base.OnButtonClickById(pId);
                    break;
            }
        }

        /// <summary>
        /// Set once by EndHomeScene so that the map load is dispatched a single time, even if both
        /// the name and the id handlers fire or the button is pressed repeatedly.
        /// </summary>
        private bool isEndHomeScene = false;

        private void EndHomeScene()
        {
            if (!isEndHomeScene)
            {
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                isEndHomeScene = true;
                recordStateModel.SetData("FirstFlowEnteredHome", true);
                recordStateModel.SetData("FansBar", true);
                loadLevelSignal.Dispatch(GameSceneID.Map);
            }
        }

		/// <summary>
		/// Does nothing until InitCharacter assigns the animator. On layer 0 in Idle, once
		/// normalizedTime passes 0.95 (for a looping state it keeps growing, so this stays true
		/// after the first cycle) and the cooldown has passed, it sets a new 2 to 4 second
		/// cooldown. With 50% odds it then sets Blend to an integer 0 to 4 (the int Range excludes
		/// 5) and restarts the Blend Tree. Example: at Time.time 10 with a roll of 3.1, nothing
		/// more happens before 13.1, even if the coin flip failed.
		/// </summary>
		void Update(){
			if (characterAnimator == null) {
				return;
			}
			if (characterAnimator.GetCurrentAnimatorStateInfo (0).IsName ("Idle")) {
				if (characterAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.95f && currentTime < Time.time) {
					currentTime = Time.time + UnityEngine.Random.Range (2f, 4f);
					if (UnityEngine.Random.value > 0.5f) {
						characterAnimator.SetFloat ("Blend", (float)UnityEngine.Random.Range (0, 5));
						characterAnimator.Play ("Blend Tree", 0, 0f);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Started records whether the pointer was over UI; Updated rotates around Y only if it
		/// wasn't and the character is not facing the camera; Ended clears the latch.
		/// </summary>
		private void ProcessDragGesture(DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainController.IsUITouched;
				break;
			case ContinuousGesturePhase.Updated:
				if (isUGUITouched == false && dressController.mCurCharacterController.IsFacingCamera == false) {
					// Half a degree per unit of horizontal movement, inverted: a DeltaMove.x of 20
					// rotates the character by -10 degrees.
					mCharacterTrans.Rotate (0, -pDragGesture.DeltaMove.x * 0.5f, 0); 
				}
				break;
			case ContinuousGesturePhase.Ended: // 拖拽完毕
				isUGUITouched = false;
				break;
			}
		}

		IEnumerator InitCharacter(){

            yield return new WaitForEndOfFrame();

            // At least two groups must target the Shaping scene, or the indexing below throws;
            // group 0 feeds the first category view and group 1 the second.
            var pBigCategoryGroup = gameData.SceneUIBigCategoryGroup.Where(s => s.targetSceneId == GameSceneID.Shaping).ToList();

            categoryUIs[0].GetComponent<GameMakeupCategoryView>().GetCategoryData(pBigCategoryGroup[0]);
            categoryUIs[1].GetComponent<GameMakeupCategoryView>().GetCategoryData(pBigCategoryGroup[1]);

            yield return new WaitForEndOfFrame();

            // 默认选择 造型
            CocoSignals.UICategoryButtonSelectSignal.Dispatch(pBigCategoryGroup[1]);

			characterController = dressController.CreateMainCharacter (true);
			mCharacterTrans = characterController.mCharacterTrans;

			// old characterroot localscale 
			mOrignCharacteLocalScale = mCharacterTrans.localScale;
			mOrignCharacteLocalRotate = mCharacterTrans.localEulerAngles;

			// set characterroot transform
			dressController.mCharacterRootTrans.localPosition = Vector3.zero;
			dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;

			// set main character transform
			mCharacterTrans.localPosition = Vector3.zero;

            characterController.MakeCharacterFaceToCamera (mMainCamera.transform);
			characterAnimator = mCharacterTrans.GetComponent<Animator>();
			// Once characterAnimator is non-null, Update starts driving the idle variants.
			characterAnimator.runtimeAnimatorController = targetAnimController;

            morphController = characterController.mCharacterTrans.GetComponent<GameMorphController>();

			// Hides the accessory children until OnUnRegister shows them again.
			setGameActive (false);

			// The dressup renderers are touched only after all clothing reports ready.
			while (!characterController.IsAllClothReady) {
				yield return new UnityEngine.WaitForEndOfFrame ();
			}

            // revert main scene character->root status
            if (dressController.mCharacterTrans != null)
            {
                // The previous active state is recorded before forcing the character on, so that
                // OnUnRegister can put it back.
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
            }

            yield return new WaitForEndOfFrame();

            if (dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses) != null)
            {
                glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Glasses);
            }

            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = false;
                }
            }
            // Reset so that the hair decoration branch cannot act on the glasses data.
            glass = null;
            if (dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco) != null)
            {
                glass = dressController.mCharacterController.GetDressupStatusRef(AssetCategoryType.Dressup_Hairdeco);
            }

            if (glass != null)
            {
                foreach (SkinnedMeshRenderer render in glass.targetSMRs)
                {
                    render.enabled = false;
                }

                dressController.mCharacterController.ChangeHair(false);
            }

			while (!mainController.SceneTranstionFinished) {
				yield return new UnityEngine.WaitForEndOfFrame ();
			}
            yield return new WaitForSeconds(0.1f);
		}

		/// <summary>
		/// Iterating a Transform visits only its direct children, so only immediate children whose
		/// name contains "accessories" are toggled.
		/// </summary>
		private void setGameActive(bool IsShow)
		{
			foreach(Transform trans in mCharacterTrans){
				if (trans.name.Contains ("accessories")) {
					trans.gameObject.SetActive (IsShow);
				}
			}
		}


        /// <summary>
        /// Hides the next button by scaling it to zero, spawns the particle effect at the button's
        /// position on its layer, then grows the button back to full size over one second with an
        /// elastic ease before starting the pulse loop.
        /// </summary>
        private void GameIsOver()
        {
            nextButton.transform.localScale = Vector3.zero;
            GameObject effectParticle = GameObject.Instantiate(effectParticlePrefab) as GameObject;

            effectParticle.layer = nextButton.layer;
            effectParticle.transform.localScale = Vector3.one;
            effectParticle.transform.position = nextButton.transform.position;

            LeanTween.scale(nextButton, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
            gameData.GameOver.RemoveListener(GameIsOver);
        }

        private void PingpongAnim()
        {
            // Pulses the button between its current scale and 1.1 with no end.
            LeanTween.scale(nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong();
        }

        private void SceneTimesAdd()
        {
            recordStateModel.makeupSceneTimes++;
        }

        #region ui create logic

        // refactor later
        #region old create logic
        private GameObject targetItemsParent;

		/// <summary>
		/// The name doubles as a Resources path for the item panel prefab.
		/// </summary>
		private void ProcessCategorySelectEvent(string pName)
		{
			if (string.IsNullOrEmpty (pName)) {
				return;
			}

			// test logic which create category item prefab
			StartCoroutine (CreateItemsPrefab (pName));
		}

		public Transform targetUICreateParentTrans;

		// 暂用 old logic
		IEnumerator CreateItemsPrefab(string pName){

            // Old flow: the previous panel's grid slides down 2000 units in 0.2 s and is destroyed
            // after the wait. Every child of Gride_CategoryItems is then destroyed, and the new
            // prefab is loaded; a missing prefab ends the coroutine quietly.
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            // clear up cur view children character
            if (targetItemsParent != null)
            {
                // anim 优化
                GridLayoutGroup pGride = targetItemsParent.GetComponentInChildren<GridLayoutGroup>();
                if (pGride != null)
                {
                    LeanTween.moveLocalY(pGride.gameObject, -2000, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }

                GameObject.Destroy(targetItemsParent);
            }

			// destroy old items
			var ItemsTran = GameObject.Find ("Gride_CategoryItems").transform.GetChildren ().ToList();

			if (ItemsTran != null) {
				foreach (var item in ItemsTran) {
					GameObject.Destroy (item.gameObject);
				}
			}

            GameObject pResPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
            if (pResPrefab == null)
            {
                yield break;
            }

            targetItemsParent = GameObject.Instantiate (pResPrefab) as GameObject;
            if (targetItemsParent == null) {
                Debug.LogError("Prefab is not exit ! path : " + pName);
				yield break;
			}

            // 放置curui siblingindex - child count - 2
            targetItemsParent.transform.SetParent (targetUICreateParentTrans);
			// After SetParent the new panel is the last child; moving it to childCount - 2 keeps
			// the previously last child above it. For example, with 5 children beforehand the
			// panel lands at index 5 and moves to 4.
			targetItemsParent.transform.SetSiblingIndex (targetUICreateParentTrans.childCount - 2);

			targetItemsParent.transform.localPosition = Vector3.left * 212f;
			targetItemsParent.transform.localScale = Vector3.one;

			// anim
			var pGridItem = targetItemsParent.GetComponentInChildren<GridLayoutGroup> ();
			if (pGridItem == null) {
				yield break;
			}
			var pPos = pGridItem.transform.localPosition;
			pPos.y = -1200;
			pGridItem.transform.localPosition = pPos;

			#region testlogic
			// 代码设置scroll rect -- 为了设置scroll bar 
			int pChildNum = pGridItem.transform.childCount;
			if (pChildNum > 0) {
				// Grid height equals the cells plus the gaps between them: a cell height of 150, 4
				// children and a spacing of 20 give 600 + 60 = 660.
				var pLen = pGridItem.cellSize.y * pChildNum + pGridItem.spacing.y * (pChildNum - 1);
				pGridItem.GetComponent<RectTransform> ().SetHeight (pLen);
			}
			#endregion
		}

		#endregion

        /// <summary>
        /// refactor later ui create logic ----
        /// </summary>
        /// <param name="pCategoryData"></param>
        private void ProcessCategorySelectEventNew(CocoUICategoryData pCategoryData)
        {
            // Categories without an item prefab name build nothing and leave the current grid as
            // it is.
            if (string.IsNullOrEmpty(pCategoryData.itemPrefabName))
            {
                return;
            }

            // test logic which create category item prefab
            StartCoroutine(CreateCategoryItems(pCategoryData));
        }

        private CocoUICategoryData mCurCateforyData;

        // refactor later -  using pool structure
        IEnumerator CreateCategoryItems(CocoUICategoryData pCategoryData)
        {
            // Fills the shared Gride_CategoryItems grid with one item per asset holder of each
            // category type. The grid is detached from its ScrollRect while it is emptied, resized
            // and repositioned, and reattached at the end.
            mCurCateforyData = pCategoryData;

            // call this first 
            OnDressupItemsCreateEvent(pCategoryData);
            
            // remove from content
            GridLayoutGroup itemParentGride = GameObject.Find("Gride_CategoryItems").GetComponent<GridLayoutGroup>();
            ScrollRect pScrollRect = itemParentGride.GetComponentInParent<ScrollRect>();
            pScrollRect.content = null;

            // store rect trans
            pRectTrans = itemParentGride.GetComponent<RectTransform>();

            // Old items move to a temporary parent at the grid's position, which slides down by
            // 1.5 times the grid height and is destroyed after 0.2 s; a height of 700 sends it to
            // y -1050.
            oldItems = itemParentGride.transform.GetChildren().ToList();
            if (oldItems.Count != 0)
            {
                // create parent
                var pOldParentGo = new GameObject("OldItems_" + oldItems.Count);
                pOldParentGo.transform.SetParent(pRectTrans.parent);
                pOldParentGo.layer = pRectTrans.gameObject.layer;
                pOldParentGo.transform.localPosition = pRectTrans.localPosition;
                // transfer
                for (int i = 0; i < oldItems.Count; i++)
                {
                    oldItems[i].transform.SetParent(pOldParentGo.transform);
                }

                var pParentLocalposY = -pRectTrans.GetHeight() * 1.5f;
				LeanTween.moveLocalY (pOldParentGo, pParentLocalposY, 0.2f);

                // auto destroy
                GameObject.Destroy(pOldParentGo, 0.2f);
            }

            // clear up cur view children character
            if (targetItemsParent != null)
            {
                // anim 优化
                GridLayoutGroup pGride = targetItemsParent.GetComponentInChildren<GridLayoutGroup>();
                if (pGride != null)
                {
                    LeanTween.moveLocalY(pGride.gameObject, -2000, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
                GameObject.Destroy(targetItemsParent);
            }

            // init height
            pRectTrans.SetHeight(0);
            var pPos = itemParentGride.transform.localPosition;
			pPos.y = -10000;
            itemParentGride.transform.localPosition = pPos;

            int pItemNum = 0;
            // Holders come only from the remote config: if it isn't initialised, or has no holder
            // for a type, that type adds no items. pItemNum counts items across all types for the
            // row math.
            foreach (var pType in pCategoryData.assetCategoryTypes)
            {
                // load config /remote  get categorys holder
                List<CocoAssetsHolder> pAssetsHolder = new List<CocoAssetsHolder>();
                // remote is init -- if not just use local default
                if (cocoAssetsManager.GlobalConfigInit)
                {
                    CocoDressCategoryConfigHolder pConfigHolder = cocoAssetsManager.GetTargetCategoryHolder(pType);
                    if (pConfigHolder != null)
                    {
                        // get target category holder !
                        pAssetsHolder = pConfigHolder.assetsHolderList.ToList();
                    }
                }

                // generate item UI by category config data
                GameObject pResPrefab = Resources.Load(pCategoryData.itemPrefabName, typeof(GameObject)) as GameObject;
                // create item
                foreach (var assetHolder in pAssetsHolder)
                {
                    pItemNum++;

                    var pGo = GameObject.Instantiate(pResPrefab) as GameObject;
                    pGo.transform.SetParent(itemParentGride.transform);
                    // 默认设置为 local
                    pGo.transform.localScale = Vector3.one;

                    // Each item is named by its asset id; the prefab must contain a child named
                    // changeImage, or the scale line below throws.
                    pGo.name = assetHolder.id;

                    var pImg = pGo.transform.Find("changeImage");
                    pImg.transform.localScale = Vector3.one * 0.8f; // 再缩小点 方便容纳黑边框

                    // init item data
                    var pItemData = new CocoAssetData();
                    pItemData.InitAssetData(assetHolder);
                    // Only the initialised asset data goes out on the signal; the created
                    // GameObject isn't passed with it.
                    CocoSignals.InitUICategoryItemButtonSignal.Dispatch(pItemData);
                }
            }

            // init 参数   -- 奇葩逻辑 碰到个不知道如何解释的bug
            itemParentGride.cellSize = Vector2.zero;

            gameData.processNewCategoryItem = false;
            //testlogic
            if (pScrollRect == null || itemParentGride == null || pRectTrans == null)
            {
                yield break;
            }

            itemParentGride.cellSize = pCategoryData.itemGrideCellVec;
			itemParentGride.spacing = pCategoryData.itemGrideSpace;
            var pLocalPos = itemParentGride.transform.localPosition;
            pLocalPos.x = pCategoryData.itemGrideX;
            itemParentGride.transform.localPosition = pLocalPos;

            // Rows are the item count divided by the column constraint, rounded up; length is rows
            // × cell + (rows − 1) × spacing + 1. Example: 10 items, 3 columns, a cell height of
            // 200 and a spacing of 20 give 4 rows and 861, which is above 700, so the height
            // becomes 861 and y becomes -1291.5. Zero items give a negative length, so the height
            // becomes 700.
            int pRowNum = Mathf.CeilToInt((float)pItemNum / itemParentGride.constraintCount);
			float pGridlength = pRowNum * itemParentGride.cellSize.y + (pRowNum - 1) * itemParentGride.spacing.y + 1;
			// scrollrect height 固定为 700 
			if (pGridlength > 700) {
				pRectTrans.SetHeight (pGridlength);
				// set original pos y
				var pVec = pRectTrans.localPosition;
				pVec.y = -pRectTrans.GetHeight() * 1.5f;
				pRectTrans.localPosition = pVec;
			} else {
				pRectTrans.SetHeight (700);
			}
			// When old items were replaced, the grid is again set to start at −1.5 times its
			// height.
			if (oldItems.Count != 0) {
				var pLocalPosVec = pRectTrans.localPosition;
				pLocalPosVec.y = -pRectTrans.GetHeight () * 1.5f;
				pRectTrans.localPosition = pLocalPosVec;
			}

            pScrollRect.content = pRectTrans;
        }

		/// <summary>
		/// 创建总入口 
		/// </summary>
		/// <param name="pTargetData"></param>
		private void OnDressupItemsCreateEvent(CocoUICategoryData pTargetData){
            // 强制角色脸部对准摄像机
            if (characterController != null)
            {
                // The null check matters because the default selection in InitCharacter arrives
                // before the character exists.
                characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            }
		}

        /// <summary>
        /// Kept as fields so that they remain available across the coroutine's yield; they are used
        /// only by CreateCategoryItems.
        /// </summary>
        private List<Transform> oldItems;

        private RectTransform pRectTrans;

		#endregion

		#region DesignFace
		/// <summary>
		/// Ignored until InitCharacter assigns morphController. Turns the face to the camera,
		/// applies the morph for the step and index, and records the choice, which OnUnRegister
		/// saves through GetDesingFaceDataList.
		/// </summary>
		private void ProcessItemSelectEvent(DesignFaceStep pStep, string pItemName, int pIndex)
		{
            if (string.IsNullOrEmpty (pItemName) || morphController == null) {
				return;
			}

			// 调用 morph 改变 脸部
			characterController.MakeCharacterFaceToCamera (mMainCamera.transform);

			morphController.SetMorphValue (pStep, pIndex);

			// Add face
			gameData.AddDesignFaceData (pStep, pIndex);
		}


		/// <summary>
		/// Same morph as ProcessItemSelectEvent, but the choice is not recorded as design face
		/// data.
		/// </summary>
		private void ProcessItemSkinOther(DesignFaceStep pStep, string pItemName, int pIndex)
		{
			if (string.IsNullOrEmpty (pItemName) || morphController == null) {
				return;
			}
			// 调用 morph 改变 脸部
			characterController.MakeCharacterFaceToCamera (mMainCamera.transform);

			morphController.SetMorphValue (pStep, pIndex);
		}
		#endregion

        private bool isEditName;

        private void ProcessCharacterNameChangeEvent(string pName)
        {
            curCharacterNameString = pName;
            // Saves the committed gameData name, not pName; pName becomes current only through
            // HomeEditNameOk.
            recordStateModel.SetData(gameData.characterNameKey, gameData.curCharacterName);
        }

        private GameMorphController morphController;

        private void ProcessDesignFaceUIItemPressEvent(string pName)
        {
            if (string.IsNullOrEmpty(pName))
            {
                return;
            }

            // Category buttons dispatch this signal on each accepted click, so any non-empty press
            // marks the HomeDesignFaceTip flag.
            recordStateModel.SetData("HomeDesignFaceTip", true);
        }
	}
}

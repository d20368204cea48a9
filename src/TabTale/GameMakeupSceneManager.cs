/*
 * Mediates the makeup scene. On register it creates the main character, hides its accessory
 * children and subscribes to category, gesture, touch, gift and clear-finished signals; on
 * unregister it removes those listeners and shows the accessories again. Selecting a category
 * starts the CreateItems coroutine, which slides the old item buttons away, builds one button per
 * asset plus a clear button, sizes the grid, and a second later dispatches ShowOrDestroy. Finger
 * and drag events dispatch ShowOrDestroy for the current asset's category, and drags may rotate
 * the character. Update occasionally triggers a random idle animation, and playPar plays
 * completion effects for the last selected category.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace TabTale
{
	public class GameMakeupSceneManager : GameSceneManagerBase 
	{
		public GameSceneID mSceneId = GameSceneID.MakeUp;

		public RuntimeAnimatorController targetAnimController;

		private Dictionary<AssetCategoryType,int> GameGenerateItemCount = new Dictionary<AssetCategoryType, int>();
		private Dictionary<AssetCategoryType, int> GameGenerateItemValue = new Dictionary<AssetCategoryType, int>();

		private int[] starVale = new int[] {35,13,10,5};
		private int[] RVstarVale = new int[] {35,25,20,18};


        public Dictionary<TabTale.AssetCategoryType, bool> ItemCompleteState = new Dictionary<TabTale.AssetCategoryType, bool>();  //各个游戏环节是否完成

         

        [Inject] public CreateUICategorySignal createUICategorySignal { get; set; }

		private Animator characterAnimator;
		private GameCharacterController characterController;
		private Camera mMainCamera;
		private Transform mCharacterTrans;
		private SkinnedMeshRenderer[] mSkinnedMeshRenders;
		private Vector3 mOrignCharacteLocalScale;
		private Vector3 mOrignCharacteLocalRotate;

		private int recordAnimIndex = 0;
		private bool animChanged = false;
		private float animDuration = 0.0f;
		private bool characterActiveStatus = false;
		private Transform hairDecoTrans = null;

		public GameObject itemsGrideUI;
		/// <summary>
		/// Overwritten for every button CreateItems builds, so afterwards it holds the last
		/// button's data; the drag and finger handlers read its targetCategoryType.
		/// </summary>
		private CocoAssetData pAssetData;
		private Transform pNewBoneTrans;
		private CocoUICategoryData mCurCateforyData;

		/// <summary>
		/// The category-select listener is attached before createUICategorySignal is dispatched, so
		/// a selection raised synchronously by that dispatch already reaches
		/// ProcessCategorySelectEvent.
		/// </summary>
		protected override void OnRegister ()
		{
			base.OnRegister ();
			// Multi-touch stays off while this scene is registered and is turned back on in
			// OnUnRegister.
			Input.multiTouchEnabled = false;
			gameData.CurSceneID = GameSceneID.MakeUp;
			InitCHaracter ();
			// The next button is hidden by zero scale; NextButton is subscribed to the gift signal
			// below.
			nextButton.transform.localScale = Vector3.zero;
			CocoSignals.UICategoryButtonSelectSignal.AddListener (ProcessCategorySelectEvent);
			createUICategorySignal.Dispatch (GameSceneID.MakeUp);
			CocoSignals.DragGestureSignal.AddListener (ProcessDragGesture);
			CocoSignals.DownEventSignal.AddListener (downEvent);
			CocoSignals.UpEventSignal.AddListener (upEvent);
			CocoSignals.GameGenerGiftSignal.AddListener (NextButton);
			gameData.isTouched.AddListener (getBool);

			CocoSignals.makeupCategoryOverSignal.AddListener (CategoryOverEvent);


			gameData.makeupClearItemFinihedSignal.AddListener (playPar);
		}

		/// <summary>
		/// Undoes OnRegister: setGameActive(true) restores the accessories hidden in InitCHaracter,
		/// and Blink is cleared if an animator was found.
		/// </summary>
		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
			Input.multiTouchEnabled = true;
			setGameActive (true);
			CocoSignals.makeupCategoryOverSignal.RemoveListener (CategoryOverEvent);

			CocoSignals.UICategoryButtonSelectSignal.RemoveListener (ProcessCategorySelectEvent);
			CocoSignals.DragGestureSignal.RemoveListener (ProcessDragGesture);
			CocoSignals.DownEventSignal.RemoveListener (downEvent);
			CocoSignals.UpEventSignal.RemoveListener (upEvent);
			CocoSignals.GameGenerGiftSignal.RemoveListener (NextButton);

			if(characterAnimator != null)
			{
				characterAnimator.SetBool("Blink", false);
			}

			gameData.isTouched.RemoveListener (getBool);

			gameData.makeupClearItemFinihedSignal.RemoveListener (playPar);
		}
		/// <summary>
		/// Creates the character through dressController, swaps in targetAnimController, places it
		/// at the local origin turned -7.5 degrees about Y, and hides its accessories.
		/// </summary>
		private void InitCHaracter()
		{
			characterController = dressController.CreateMainCharacter (true);
			mCharacterTrans = characterController.mCharacterTrans;  
			characterAnimator = mCharacterTrans.GetComponent<Animator> ();
			characterAnimator.runtimeAnimatorController = targetAnimController;

			mCharacterTrans.localPosition = Vector3.zero;
			mCharacterTrans.localEulerAngles = new Vector3 (0f, -7.5f, 0f);
			setGameActive (false);
		}	

		/// <summary>
		/// Toggles only direct children whose names contain "accessories"; does nothing if no
		/// character transform exists yet.
		/// </summary>
		private void setGameActive(bool IsShow)
		{
			if (mCharacterTrans == null) 
			{
				return;
			}

			foreach (Transform t in mCharacterTrans) 
			{
				if (t.name.Contains ("accessories")) 
				{
					t.gameObject.SetActive (IsShow);
				}
			}
		}

		private void CategoryOverEvent(AssetCategoryType pTargetCategory,string pId)
		{
		}




		/// <summary>
		/// Categories without an item prefab name leave the current item list as it is.
		/// </summary>
		private void ProcessCategorySelectEvent( CocoUICategoryData pCategoryData)
		{
			if (string.IsNullOrEmpty (pCategoryData.itemPrefabName)) {
				return;
			}
			StartCoroutine (CreateItems(pCategoryData));
		}

		/// <summary>
		/// The single clear button in the grid, replaced whenever items are rebuilt.
		/// </summary>
		GameObject clearObj;
		/// <summary>
		/// Indexed 0 to 5 by playPar, so painting needs at least six entries.
		/// </summary>
		public ParticleSystem[] clearParticle;
		/// <summary>
		/// The first asset type of the last category built; selects the particles in playPar.
		/// </summary>
		AssetCategoryType curAssetCategory;
		/// <summary>
		/// 当点击左侧分类按钮的时候生成对应分类的按钮列表
		/// </summary>
		IEnumerator CreateItems(CocoUICategoryData pCategoryData)
		{
			mCurCateforyData = pCategoryData;
			// The grid is looked up by name on every call, so an object named
			// "Gride_CategoryItems" must exist in the scene.
			var itemsContain = GameObject.Find ("Gride_CategoryItems");
			var itemParentGride = itemsContain.GetComponent<GridLayoutGroup>();
			var pScrollRect = itemParentGride.GetComponentInParent<ScrollRect> ();
			// Detached while items are rebuilt and reattached once the grid is sized.
			pScrollRect.content = null;

			var pRectTrans = itemParentGride.GetComponent<RectTransform> ();
			// Old buttons move to a temporary parent that slides down by 1.5 times the grid height
			// over 0.2 s and is then destroyed; with a grid height of 700 it moves to y = -1050.
			var oldItems = itemParentGride.transform.GetChildren ().ToList ();
			if(oldItems.Count != 0)
			{
				var oldParent = new GameObject ("oldParent"+oldItems.Count);
				oldParent.transform.SetParent (pRectTrans.parent);
				oldParent.layer = pRectTrans.gameObject.layer;
				oldParent.transform.localPosition = pRectTrans.localPosition;
				for(int o = 0; o < oldItems.Count; o++)
				{
					oldItems [o].transform.SetParent (oldParent.transform);
				}
				var offsetVal = -pRectTrans.GetHeight ()*1.5f;
				LeanTween.moveLocalY(oldParent,offsetVal, 0.2f);
				GameObject.Destroy (oldParent, 0.2f);
			}

			// The grid is collapsed and pushed to y = -10000 while new buttons are added.
			pRectTrans.SetHeight (0);
			Vector3 itemPos = itemParentGride.transform.localPosition;
			itemPos.y = -10000f;
			itemParentGride.transform.localPosition = itemPos;

			int pItemNum = 0;
			// Buttons from every asset type in the category land in one grid, and pItemNum counts
			// all of them.
			foreach(var pAssetType in pCategoryData.assetCategoryTypes)
			{ 
				CocoDressCategoryConfigHolder pCategoryHolder = null;
				var pAssetsHolders = new List<CocoAssetsHolder> ();
				if( cocoAssetsManager.GlobalConfigInit )
				{
					pCategoryHolder = cocoAssetsManager.GetTargetCategoryHolder (pAssetType);
					if( pCategoryHolder != null )
					{
						// Holders are ordered by index; if the config is not initialized or has no
						// holder, no buttons are made for that type, but a clear button still is.
						pAssetsHolders = pCategoryHolder.assetsHolderList.OrderBy((item)=>item.index).ToList();
					}
				}
				//生成对应数量按钮
				var pPrefabRes =  Resources.Load(pCategoryData.itemPrefabName,typeof(GameObject)) as GameObject;
				foreach (var assetsHolder in pAssetsHolders) 
				{
					pItemNum++;


					var pCategoryItemButton = GameObject.Instantiate (pPrefabRes);
					pCategoryItemButton.transform.SetParent (itemParentGride.transform);
					pCategoryItemButton.transform.localScale = Vector3.one;
					pCategoryItemButton.name = assetsHolder.id;
					// Ids containing "eyeshadow", "cheek", "eyelash" or "painting" get a tool icon
					// built from the holder's second image, so such holders need at least two
					// images. Cheek uses its own rotation, offset and 0.7 scale.
					if (assetsHolder.id.Contains ("eyeshadow")) {
						var toolTrans = GameObject.Instantiate (Resources.Load ("UIPrefabs/ItemDragToolButton", typeof(GameObject)))as GameObject;
						toolTrans.transform.SetParent (pCategoryItemButton.transform.Find ("changeImage"));
						toolTrans.transform.localScale = Vector3.one;
						var toolTexture = Resources.Load (assetsHolder.imageHolderList [1].imagePath, typeof(Texture2D)) as Texture2D;
						var toolImage = toolTrans.GetComponentInChildren<Image> ();
						toolImage.sprite = Sprite.Create (toolTexture, new Rect (0f, 0f, toolTexture.width, toolTexture.height), Vector2.zero);
						toolImage.SetNativeSize ();
						toolTrans.transform.localRotation = Quaternion.Euler (0, 0, 22);
						toolTrans.transform.localPosition = new Vector3 (16, -27, 0);
					}
					if (assetsHolder.id.Contains ("cheek")) {
						var toolTrans = GameObject.Instantiate (Resources.Load ("UIPrefabs/ItemDragToolButton", typeof(GameObject)))as GameObject;
						toolTrans.transform.SetParent (pCategoryItemButton.transform.Find ("changeImage"));
						toolTrans.transform.localScale = Vector3.one;
						var toolTexture = Resources.Load (assetsHolder.imageHolderList [1].imagePath, typeof(Texture2D)) as Texture2D;
						var toolImage = toolTrans.GetComponentInChildren<Image> ();
						toolImage.sprite = Sprite.Create (toolTexture, new Rect (0f, 0f, toolTexture.width, toolTexture.height), Vector2.zero);
						toolImage.SetNativeSize ();
						toolTrans.transform.localRotation = Quaternion.Euler (0, 0, 320);
						toolTrans.transform.localPosition = new Vector3 (54, -33, 0);
						toolTrans.transform.localScale = new Vector3 (0.7f,0.7f,0.7f);
					}
					if (assetsHolder.id.Contains ("eyelash")) {
						var toolTrans = GameObject.Instantiate (Resources.Load ("UIPrefabs/ItemDragToolButton", typeof(GameObject)))as GameObject;
						toolTrans.transform.SetParent (pCategoryItemButton.transform.Find ("changeImage"));
						toolTrans.transform.localScale = Vector3.one;
						var toolTexture = Resources.Load (assetsHolder.imageHolderList [1].imagePath, typeof(Texture2D)) as Texture2D;
						var toolImage = toolTrans.GetComponentInChildren<Image> ();
						toolImage.sprite = Sprite.Create (toolTexture, new Rect (0f, 0f, toolTexture.width, toolTexture.height), Vector2.zero);
						toolImage.SetNativeSize ();
						toolTrans.transform.localRotation = Quaternion.Euler (0, 0, 22);
						toolTrans.transform.localPosition = new Vector3 (16, -27, 0);
					}
					if (assetsHolder.id.Contains ("painting")) {
						var toolTrans = GameObject.Instantiate (Resources.Load ("UIPrefabs/ItemDragToolButton", typeof(GameObject)))as GameObject;
						toolTrans.transform.SetParent (pCategoryItemButton.transform.Find ("changeImage"));
						toolTrans.transform.localScale = Vector3.one;
						var toolTexture = Resources.Load (assetsHolder.imageHolderList [1].imagePath, typeof(Texture2D)) as Texture2D;
						var toolImage = toolTrans.GetComponentInChildren<Image> ();
						toolImage.sprite = Sprite.Create (toolTexture, new Rect (0f, 0f, toolTexture.width, toolTexture.height), Vector2.zero);
						toolImage.SetNativeSize ();
						toolTrans.transform.localRotation = Quaternion.Euler (0, 0, 22);
						toolTrans.transform.localPosition = new Vector3 (16, -27, 0);
					}
					// Each button's data is announced through InitUICategoryItemButtonSignal.
					pAssetData = new CocoAssetData ();
					pAssetData.InitAssetData( assetsHolder );
					CocoSignals.InitUICategoryItemButtonSignal.Dispatch (pAssetData);
				}

				// Also destroys the clear button from the previous selection, which would
				// otherwise slide out with the old items. Because this runs once per asset type,
				// only one clear button survives, and it is always tied to the first type.
				if (clearObj != null) {
					Destroy (clearObj);
				}
				clearObj = GameObject.Instantiate (Resources.Load ("UIPrefabs/Makeup_Clear_Item_Prefab", typeof(GameObject)) as GameObject);
				clearObj.transform.SetParent (itemParentGride.transform);
				clearObj.transform.localScale = Vector3.one;
				clearObj.transform.localPosition = Vector3.zero;
				clearObj.transform.Find ("changeImage").GetComponent<GameMakeupClearItemView> ().SetCurrentType (pCategoryData.assetCategoryTypes [0]);
				curAssetCategory = pCategoryData.assetCategoryTypes [0];
			}
			itemParentGride.cellSize = Vector2.zero;
			if ( pScrollRect == null || itemParentGride == null || pRectTrans == null )
				yield break;
			itemParentGride.cellSize = pCategoryData.itemGrideCellVec;
			itemParentGride.spacing = pCategoryData.itemGrideSpace;

			var pLocalPos = itemParentGride.transform.localPosition;
			pLocalPos.x = pCategoryData.itemGrideX;
			itemParentGride.transform.localPosition = pLocalPos;

			// Example: 7 buttons with constraintCount 3 gives 7 / 3 = 2 in integer arithmetic, so
			// pRowNum is 2.
			int pRowNum = Mathf.CeilToInt (pItemNum / itemParentGride.constraintCount);
			// Example: 2 rows, cell height 150 and spacing 20 give 3*150 + 2*20 + 20 = 510, below
			// 700, so the height becomes 700.
			float pGridlength = (pRowNum + 1) * (itemParentGride.cellSize.y) + pRowNum * itemParentGride.spacing.y + 20f;

			// A taller grid keeps its computed height and starts 1.5 times that height below.
			if (pGridlength > 700f) {
				pRectTrans.SetHeight (pGridlength);
				var rectPos = pRectTrans.localPosition;
				rectPos.y = -pRectTrans.GetHeight () * 1.5f;
				pRectTrans.localPosition = rectPos;
			} else {
				pRectTrans.SetHeight (700f);
			}


			// When old items were slid away, the new grid also starts 1.5 times its height down.
			if(oldItems.Count != 0)
			{
				var rectPos = pRectTrans.localPosition;
				rectPos.y = -pRectTrans.GetHeight () * 1.5f;
				pRectTrans.localPosition = rectPos;
			}
			
			pScrollRect.content = pRectTrans;

			// After one second, sends the same ShowOrDestroy arguments a finger-up sends, for the
			// first asset type.
			yield return new WaitForSeconds (1.0f);
			gameData.ShowOrDestroy.Dispatch(pCategoryData.assetCategoryTypes[0],true,false);
		} 




		protected override void OnButtonClickById (CocoUIButtonId pId)
		{
			base.OnButtonClickById (pId);

		}
		/// <summary>
		/// Every 5 s of accumulated time, with a 50% chance, Blend is set to a random integer from
		/// 0 to 4 and ToTree is raised; wait clears ToTree 2 s later.
		/// </summary>
		public void Update()
		{
			if (characterAnimator == null) {
				return;
			}
			addTime += Time.deltaTime;
			if(addTime >= flushTime){
				addTime = 0;
				if (Random.value > 0.5) {
					int value = Random.Range (0, 5);
					characterAnimator.SetFloat ("Blend", value);
					characterAnimator.SetBool ("ToTree", true);
					StartCoroutine (wait ());
				}
			}
		}
		float addTime = 0f;
		float flushTime = 5;
		IEnumerator wait()
		{
			yield return new WaitForSeconds (2);
			characterAnimator.SetBool ("ToTree", false);
		}
		/// <summary>
		/// Mirrors gameData.isTouched; while it is true, drags do not rotate the character.
		/// </summary>
		public  void getBool(bool touch)
		{

			isTouched = touch;
		}
		private bool isUGUITouched = false;
		private bool isTouched = false;
		/// <summary>
		/// Started samples mainController.IsUITouched once per drag. If the drag did not begin on
		/// UI, it hides the tooltip and dispatches ShowOrDestroy with true, true. Ended resets that
		/// flag and sends true, false.
		/// </summary>
		private void ProcessDragGesture( DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				{
					isUGUITouched = mainController.IsUITouched;
					if (!isUGUITouched) {

						CocoSignals.ShowOrHideToolTipSignal.Dispatch (AssetCategoryType.None, false);
						gameData.ShowOrDestroy.Dispatch(pAssetData.targetCategoryType,true,true);

					}

					break;
				}
			case ContinuousGesturePhase.Updated:
				{

					// Rotation is -0.5 degrees per pixel of horizontal movement, so a 40-pixel
					// drag to the right turns the character -20 degrees about Y.
					if (gameData.dressCanDrag && !isTouched && !isUGUITouched && !dressController.mCurCharacterController.IsFacingCamera) {
						mCharacterTrans.Rotate (0, -pDragGesture.DeltaMove.x * 0.5f, 0);

					}
					break;
				}
			case ContinuousGesturePhase.Ended:
				{
					isUGUITouched = false;

					gameData.ShowOrDestroy.Dispatch(pAssetData.targetCategoryType,true,false);

					var itemScroll = itemsGrideUI.GetComponentInParent<ScrollRect> ();
					break;
				}
			}
		}

		/// <summary>
		/// Finger down sends true, true for the last built asset's category; finger up sends true,
		/// false.
		/// </summary>
		void downEvent(FingerDownEvent fingerEvent)
		{
			gameData.ShowOrDestroy.Dispatch (pAssetData.targetCategoryType,true,true);
		}

		void upEvent(FingerUpEvent fingerEvent)
		{
			gameData.ShowOrDestroy.Dispatch (pAssetData.targetCategoryType, true, false);
		}

		bool eventDouble = false;

		/// <summary>
		/// Runs on makeupClearItemFinihedSignal. When work is true, it plays the completion sound,
		/// then the particles for curAssetCategory: eye categories use 0 and 1, cheek 2 and 3, lips
		/// 4 and painting 5. Other categories get only the sound.
		/// </summary>
		void playPar(bool work)
		{
			if(work){
				soundManager.PlaySound (CustomSoundMapping.Map.EffectToComplete, SoundLayer.Main, false);
				switch (curAssetCategory) {
				case AssetCategoryType.Makeup_Eyebrow:
				case AssetCategoryType.Makeup_Eyecolor:
				case AssetCategoryType.Makeup_Eyelash:
				case AssetCategoryType.Makeup_Eyeline:
				case AssetCategoryType.Makeup_EyeShadow:
					clearParticle [0].Play ();
					clearParticle [1].Play ();
					break;
				case AssetCategoryType.Makeup_Cheek:
					clearParticle [2].Play ();
					clearParticle [3].Play ();
					break;
				case AssetCategoryType.Makeup_Lipstick:
				case AssetCategoryType.Makeup_Lipgloss:
					clearParticle [4].Play ();
					break;
				case AssetCategoryType.Makeup_Painting:
					clearParticle [5].Play ();
					break;
				}
			}
		}
	}
}

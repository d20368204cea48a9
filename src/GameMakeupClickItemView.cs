/*
 * Runs one item button in a makeup category list. Init receives the item's asset data once, loads
 * its icon, marks it selected if the character already wears it, and works out its lock state from
 * its index, purchases, rewarded unlocks and default dress. A click on a locked item offers a
 * rewarded video or opens the mini store. A click on an unlocked, unselected item broadcasts the
 * selection and asks the character controller to put the item on. Each button listening in the
 * same category then updates its highlight from that broadcast, and refreshButtonRvSignal makes
 * every button recompute its lock state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;

public class GameMakeupClickItemView : GameView
	,IPointerClickHandler{

    [Inject]
    public GamePlayerDressController dressController { get; set; }

    [Inject]
    public TallenorAssetData makeupAssetData { get; set; }

	[Inject]
	public GameData gameData { get; set; }

	[Inject]
	public TabTale.SoundManager soundManager { get; set; }
	[Inject]
	public GameRecordStateModel recordStateModel { get; set; }
	[Inject]
	public GamePluginManager pluginManager { get; set; }
	[Inject]
	public GameMainController mainController { get; set; }
    [Inject]
    public RequestRewardedAdsSignal requestRvSignal { get; set; }
    [Inject]
    public RewardedAdResultSignal rewardAdResultSignal { get; set; }

    public Image mTargetImage;

	/// <summary>
	/// Starts unlocked and is recomputed by InitLoackStatus.
	/// </summary>
	private bool mIsUnlocked = true;
	private bool mIsRvReady;

	public GameProductId targetProductId = GameProductId.AllItems;
	private bool mIsSelect = false;

	public GameObject mLockekObj;
	public GameObject mGetFreeObj;
	public GameObject mSelectObj;
	public GameObject getFreeEffect;

	/// <summary>
	/// True only for items locked behind a rewarded video instead of a purchase.
	/// </summary>
	private bool useRvLock = false;
	private EventSystem eventsys;
    protected override void OnRegister()
    {
        base.OnRegister();

        TallenorSignals.InitUICategoryItemButtonSignal.AddListener(Init);
        TallenorSignals.UICategoryItemButtonSelectSignal.AddListener(ItemButtonSelectedEvent);

		TallenorSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);

		mLockekObj.SetActive(false);
		mGetFreeObj.SetActive(false);
		mSelectObj.SetActive(false);
    }

	void Start(){
		eventsys=EventSystem.current;
	}

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
        TallenorSignals.UICategoryItemButtonSelectSignal.RemoveListener(ItemButtonSelectedEvent);

		TallenorSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
    }

    #region EventHandle

    /// <summary>
    /// 接受初始化静态数据  
    /// </summary>
    /// <param name="_TargetTallenorAsseTData"></param>
    private void Init(TallenorAssetData _TargetTallenorAsseTData)
    {
        makeupAssetData = _TargetTallenorAsseTData;

		// The lock type comes from the index. Index 4 gives 4 % 3 == 1, a rewarded-video lock;
		// index 5 gives a store lock. Index 3 matches no branch, so lockDefault stays as in the
		// data and useRvLock keeps its previous value.
		if (makeupAssetData.targetIndex == 0) {
			makeupAssetData.lockDefault=false;
			useRvLock=false;
		}
		if (makeupAssetData.targetIndex % 3 == 1) {
			makeupAssetData.lockDefault=true;
			useRvLock=true;
		}

		if (makeupAssetData.targetIndex % 3 == 2) {
			makeupAssetData.lockDefault=true;
			useRvLock=false;
		
		}

        InitIcon();
        InitLoackStatus();
        // Removed after the first payload, so each button binds to the first data dispatched after
        // it registered.
        TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
    }

    private void InitIcon()
    {
		// Returns early when there is no icon entry, which also skips InitButtonSelectStatus.
		if (makeupAssetData == null || makeupAssetData.AssetsHolder.imageHolderList.Count < 1)
        {
            return;
        }

		string targetIconPath = makeupAssetData.AssetsHolder.imageHolderList [0].imagePath;

		Debug.LogWarning ("------------" + targetIconPath+"---------"+makeupAssetData.AssetsHolder.iconChangeColor);
		if (makeupAssetData.AssetsHolder.iconChangeColor) {
			// Colour-changeable icons load a Material at the path, instantiate a copy for this
			// button, and size the rect to its _MainTex.
			Material targetMat = Resources.Load(targetIconPath, typeof(Material)) as Material;

			Material mat = GameObject.Instantiate (targetMat);
			mTargetImage.material = mat;
			Vector2 matSize = new Vector2 (mat.GetTexture ("_MainTex").width,mat.GetTexture ("_MainTex").height);
			mTargetImage.GetComponent<RectTransform> ().SetSize(matSize);
		} else {
			Sprite targetSprite = new Sprite ();
			Texture2D tTeture = Resources.Load(targetIconPath, typeof(Texture2D)) as Texture2D;
			// The sprite covers the whole texture with its pivot at the bottom-left corner.
			targetSprite = Sprite.Create (tTeture, new Rect (0, 0, tTeture.width, tTeture.height), Vector2.zero);
			mTargetImage.sprite = targetSprite;
			mTargetImage.color = Color.white;
			mTargetImage.SetNativeSize ();
		}

        InitButtonSelectStatus();
    }

    private void InitButtonSelectStatus()
    {
        if (dressController.mCurCharacterController == null)
        {
            return;
        }
        TallenorAssetData tAssetData = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType);
        if (tAssetData == null)
        {
            return;
        }
		// Selected when the character's current dress for this category has the same asset id.
		mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId;
        mSelectObj.SetActive(mIsSelect);
    }

    private void InitLoackStatus()
    {
		mLockekObj.SetActive(false);
		mGetFreeObj.SetActive(false);

		// Items with lockDefault are unlocked if the product is purchased, the asset was obtained
		// by rewarded video, or it is a default dress. Items without lockDefault are always
		// unlocked.
		mIsUnlocked = makeupAssetData.lockDefault ? (GameMainController.Instance.IsPurchased(targetProductId) || gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) || gameData.IsDefaultDress(makeupAssetData.targetAssetId)) : true;
		
		if (!mIsUnlocked) {
			
			if (useRvLock) {
				mIsUnlocked=gameData.GetExistRvButtonData(makeupAssetData.targetAssetId);

				if(!mIsUnlocked){
					// The get-free badge shows only when ads may be shown and the plugin reports a
					// rewarded video ready; otherwise the lock icon shows. Each outcome is
					// recorded with the plugin manager.
					mIsRvReady=  recordStateModel.CanShowAds;
					if (mIsRvReady) {
						mIsRvReady=pluginManager.RvIsReady;
					}
					pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType,makeupAssetData.targetIndex,mIsRvReady);
					mLockekObj.SetActive(!mIsRvReady);
					mGetFreeObj.SetActive(mIsRvReady);
				}
			} 
			else {
				mLockekObj.SetActive(true);
			}
		}
    }

    #endregion

	private void RewardResultEvent(bool pResult, GameElementData pData){
		

		// The result signal is shared. Results for other assets are ignored, and the listener
		// stays until this asset's result arrives.
		if (pData.key != makeupAssetData.targetAssetId) {
			return;
		}

		if (pResult) {
			//播放礼花特效
			if(getFreeEffect!=null){
			GameObject effect=GameObject.Instantiate(getFreeEffect);
			effect.transform.SetParent(this.transform);
			effect.transform.localPosition=Vector3.zero;
			effect.transform.localEulerAngles=Vector3.zero;
			effect.transform.localScale=new Vector3(160f,130f,1);
			}
			//装扮穿上背包
			gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);

		}

		// Dispatched on success and on failure alike, so every button recomputes its lock and
		// ad-ready state.
		TallenorSignals.refreshButtonRvSignal.Dispatch ();

		rewardAdResultSignal.RemoveListener(RewardResultEvent);
	}

	#region Interface Realization

	public void OnPointerClick (PointerEventData eventData)
	{
		

		if (!mIsUnlocked) {
			//避免重复播放广告
			if (TallenorGlobalDefs.RvIsPlaying) {
				return;
			}
			if (useRvLock&&mIsRvReady) {

				StartCoroutine (pluginManager.ShowWatchRvConfirmPopup (delegate(bool isDebugMode, bool success) {

					// In debug mode the result is applied at once without an ad. Otherwise the
					// result listener is attached before the ad is requested.
					if(isDebugMode){
						pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType,makeupAssetData.targetIndex);
						RewardResultEvent(success,new GameElementData(GameElementType.State,makeupAssetData.targetAssetId));
					}
					else{
						pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType,makeupAssetData.targetIndex);
						rewardAdResultSignal.AddListener(RewardResultEvent);
						requestRvSignal.Dispatch(new GameElementData(GameElementType.State, makeupAssetData.targetAssetId));
					}
				}, TallenorSettings.Instance.isRvTestMode));

			} else {
			//跳转到商店 
			gameData.curTallenorStoreType = TallenorStoreType.Mini;
			GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
			}

			return;
		}


        // Clicking the item already worn does nothing.
        if (mIsSelect)
        {
            return;
        }
        dressController.mCurCharacterController.MakeCharacterFaceToCamera();

		soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main,false);
		gameData.GameOver.Dispatch ();
		// Every button in the same category receives this dispatch and updates its highlight in
		// ItemButtonSelectedEvent.
		TallenorSignals.UICategoryItemButtonSelectSignal.Dispatch (makeupAssetData);
        dressController.mCharacterTrans.GetComponent<GameCharacterController>().RequestNewClothByClothAssetData(makeupAssetData);
	}

	#endregion

    /// <summary>
    /// 在点击到某UI按钮时，所有UI状态需要改变
    /// </summary>
    /// <param name="pTargetAssetData"></param>
    private void ItemButtonSelectedEvent(TallenorAssetData pTargetAssetData)
    {
        // Buttons in other categories keep their highlight.
        if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType)
        {
            return;
        }
		mIsSelect = pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId;

        mSelectObj.SetActive(mIsSelect);

    }
}

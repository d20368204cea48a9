/*
 * Drives one item button in a scrolling nail-painting category list. It loads the button's icon
 * and sets a lock rule from the item's index, and it splits each drag into either a list scroll or
 * a horizontal pull that hands the item to a shared drag tool. Init runs from a signal, then
 * InitLoackStatus decides whether the item is open, unlockable by a rewarded ad, or locked. Taps
 * and horizontal drags on a locked item open an ad confirmation or the mini store. A reward result
 * records the unlock and dispatches the refresh signal, so subscribed buttons re-run
 * InitLoackStatus.
 */
using System;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameNailPaintingItemView : GameView, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Stays None at the start of a drag until the pointer has moved far enough; after that it is
	/// fixed until OnEndDrag resets it.
	/// </summary>
	private enum DragDirection
	{
		None,
		Horizontal,
		Vertical
	}

	public Image mTargetImage;

	public GameObject mSelectObj;

	private Animator animator;

	private bool mIsRvReady;

	private bool mIsSelect;

	[SerializeField]
	private DragDirection dragDir;

	private ScrollRect scrollRect;

	private float startTime;

	private GameNailDragToolView gameNailDragToolView;

	/// <summary>
	/// Set by a vertical drag so that the one click Unity sends after release is swallowed instead
	/// of acting as a tap.
	/// </summary>
	private bool IsDrag;

	public GameObject mLockekObj;

	public GameObject mGetFreeObj;

	public GameObject getFreeEffect;

	private bool mIsUnlocked;

	private bool useRvLock;

	private bool useRankLock;

	private int rankLockLevel;

	private bool rankLock;

	private bool mIsUnlocaked = true;

	/// <summary>
	/// Degrees above the horizontal axis; a drag steeper than this counts as vertical.
	/// </summary>
	[SerializeField]
	private float dragAngel = 60f;

	/// <summary>
	/// Filled by InitUiData from the RectTransform of the parent CanvasScaler.
	/// </summary>
	private float uiCanvasScalerHeight = 768f;

	private float uiGridHeight = 768f;

	private Vector2 startDragPos = Vector2.zero;

	/// <summary>
	/// Cleared on the first horizontal OnDrag frame; it stays false on a locked item until
	/// OnEndDrag, so the unlock popup opens once per drag.
	/// </summary>
	private bool mIsCanDrag = true;

	public GameProductId targetProductId = GameProductId.AllItems;

	[Inject]
	public TallenorAssetData tallenorAssetData
	{
		get;
		set;
	}

	[Inject]
	public GamePlayerDressController dressController
	{
		get;
		set;
	}

	[Inject]
	public GameData gameData
	{
		get;
		set;
	}

	[Inject]
	public GameRecordStateModel gameRecord
	{
		get;
		set;
	}

	[Inject]
	public GamePluginManager pluginManager
	{
		get;
		set;
	}

	[Inject]
	public RequestRewardedAdsSignal requestRvSignal
	{
		get;
		set;
	}

	[Inject]
	public RewardedAdResultSignal rewardAdResultSignal
	{
		get;
		set;
	}

	/// <summary>
	/// Fetches the Animator from the character controller on first read and caches it.
	/// </summary>
	private Animator MC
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

	protected override void OnRegister()
	{
		base.OnRegister();
		TallenorSignals.InitUICategoryItemButtonSignal.AddListener(Init);
		// Found by object name, so a "DragToolButton" object must exist when this view registers.
		gameNailDragToolView = GameObject.Find("DragToolButton").GetComponent<GameNailDragToolView>();
		TallenorSignals.refreshButtonRvSignal.AddListener(InitLoackStatus);
		TallenorSignals.UICategoryItemButtonSelectSignal.AddListener(ItemButtonSelectedEvent);
	}

	protected override void OnUnRegister()
	{
		base.OnUnRegister();
		TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
		TallenorSignals.UICategoryItemButtonSelectSignal.RemoveListener(ItemButtonSelectedEvent);
		TallenorSignals.refreshButtonRvSignal.RemoveListener(InitLoackStatus);
		// Also drops a reward listener left by an ad request that never returned.
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
	}

	private void Init(TallenorAssetData _TargetTallenorAsseTData)
	{
		tallenorAssetData = _TargetTallenorAsseTData;
		InitIcon();
		InitUiData();
		// Lock pattern by index: 0 is open; 1, 4, 7 are open; 2, 5, 8 are locked but unlockable by
		// ad; 3, 6, 9 are locked with no ad, so they lead to the store.
		if (tallenorAssetData.targetIndex == 0)
		{
			tallenorAssetData.lockDefault = false;
			useRvLock = false;
		}
		if (tallenorAssetData.targetIndex % 3 == 1)
		{
			tallenorAssetData.lockDefault = false;
			useRvLock = false;
		}
		if (tallenorAssetData.targetIndex % 3 == 2)
		{
			tallenorAssetData.lockDefault = true;
			useRvLock = true;
		}
		if (tallenorAssetData.targetIndex != 0 && tallenorAssetData.targetIndex % 3 == 0)
		{
			tallenorAssetData.lockDefault = true;
			useRvLock = false;
		}
		InitLoackStatus();
		// Unsubscribes after the first call, so this button initializes from one dispatch only.
		TallenorSignals.InitUICategoryItemButtonSignal.RemoveListener(Init);
	}

	private void InitIcon()
	{
		// Without at least one image holder, the icon is left unchanged.
		if (tallenorAssetData != null && tallenorAssetData.AssetsHolder.imageHolderList.Count >= 1)
		{
			string imagePath = tallenorAssetData.AssetsHolder.imageHolderList[0].imagePath;
			Debug.LogWarning("------------" + imagePath + "---------" + tallenorAssetData.AssetsHolder.iconChangeColor);
			Sprite sprite = new Sprite();
			Texture2D texture2D = Resources.Load(imagePath, typeof(Texture2D)) as Texture2D;
			// The sprite covers the whole texture with a bottom-left pivot, and SetNativeSize then
			// sizes the image to the texture.
			sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), Vector2.zero);
			mTargetImage.sprite = sprite;
			mTargetImage.color = Color.white;
			mTargetImage.SetNativeSize();
		}
	}

	private void InitUiData()
	{
		scrollRect = GetComponentInParent<ScrollRect>();
		if (scrollRect == null)
		{
			// Falls back to the great-grandparent when no ScrollRect is found among the parents.
			scrollRect = base.transform.parent.parent.parent.GetComponent<ScrollRect>();
		}
		uiCanvasScalerHeight = base.GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetHeight();
		if (base.GetComponentInParent<GridLayoutGroup>() == null)
		{
			// When no grid is among the parents, it searches under the grandparent's children
			// instead.
			uiGridHeight = base.transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
		}
		else
		{
			uiGridHeight = base.GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetHeight();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// The asset is announced before the tool view gets the press.
		TallenorSignals.InitMakeupDragToolViewSignal.Dispatch(tallenorAssetData);
		gameNailDragToolView.OnPointerDown(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		gameNailDragToolView.OnPointerUp(eventData);
		// Except for rings and accessories, the camera eases back to a fixed local position; the
		// running tween is cancelled first so the two moves do not overlap.
		if (tallenorAssetData.targetCategoryType != AssetCategoryType.Nail_Ring && tallenorAssetData.targetCategoryType != AssetCategoryType.Nail_Accessories)
		{
			LeanTween.cancel(Camera.main.gameObject);
			LeanTween.moveLocal(Camera.main.gameObject, new Vector3(0.054f, 1.498f, 0.27f), 0.3f).setEase(LeanTweenType.easeOutQuad);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Consumes only the first click after a vertical drag.
		if (IsDrag)
		{
			IsDrag = false;
		}
		else if (!mIsUnlocked)
		{
			// Ignores input while an ad is playing.
			if (TallenorGlobalDefs.RvIsPlaying)
			{
				return;
			}
			if (useRvLock && mIsRvReady)
			{
				// In debug mode the result is applied at once; otherwise RewardResultEvent
				// subscribes before the ad request, and the result comes back through the signal.
				StartCoroutine(pluginManager.ShowWatchRvConfirmPopup(delegate(bool isDebugMode, bool success)
				{
					if (isDebugMode)
					{
						pluginManager.ButtonRvClickedRecord(tallenorAssetData.targetCategoryType, tallenorAssetData.targetIndex);
						RewardResultEvent(success, new GameElementData(GameElementType.State, tallenorAssetData.targetAssetId, 0));
					}
					else
					{
						pluginManager.ButtonRvClickedRecord(tallenorAssetData.targetCategoryType, tallenorAssetData.targetIndex);
						rewardAdResultSignal.AddListener(RewardResultEvent);
						requestRvSignal.Dispatch(new GameElementData(GameElementType.State, tallenorAssetData.targetAssetId, 0));
					}
				}, TallenorSettings.Instance.isRvTestMode, string.Empty));
			}
			else if (!useRankLock || !rankLock)
			{
				// Reached for locked items without an ad unlock, or when the ad is not ready;
				// useRankLock is never set here, so this branch is not blocked.
				gameData.curTallenorStoreType = TallenorStoreType.Mini;
				GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragDir = DragDirection.None;
		startDragPos = eventData.position;
		startTime = Time.time;
		gameNailDragToolView.OnBeginDrag(eventData);
		scrollRect.OnBeginDrag(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (mIsCanDrag)
		{
			switch (dragDir)
			{
			default:
				return;
			case DragDirection.None:
			{
				Vector2 vector = eventData.position - startDragPos;
				// A squared threshold of 4 means the pointer must move more than 2 pixels before a
				// direction is chosen.
				if (Vector2.SqrMagnitude(vector) > 4f)
				{
					// Converts radians to degrees. For a delta of (3,4) the angle is 53.13°, which
					// is at most 60, so the drag is Horizontal. For (1,4) the angle is 75.96°, so
					// it is Vertical. The frame that picks the direction does nothing else.
					float f = Mathf.Atan2(Mathf.Abs(vector.y), Mathf.Abs(vector.x)) * 57.29578f;
					dragDir = ((!(f > dragAngel)) ? DragDirection.Horizontal : DragDirection.Vertical);
				}
				break;
			}
			case DragDirection.Horizontal:
				mIsCanDrag = false;
				if (!mIsUnlocked)
				{
					if (TallenorGlobalDefs.RvIsPlaying)
					{
						return;
					}
					if (useRvLock && mIsRvReady)
					{
						StartCoroutine(pluginManager.ShowWatchRvConfirmPopup(delegate(bool isDebugMode, bool success)
						{
							if (isDebugMode)
							{
								pluginManager.ButtonRvClickedRecord(tallenorAssetData.targetCategoryType, tallenorAssetData.targetIndex);
								RewardResultEvent(success, new GameElementData(GameElementType.State, tallenorAssetData.targetAssetId, 0));
							}
							else
							{
								pluginManager.ButtonRvClickedRecord(tallenorAssetData.targetCategoryType, tallenorAssetData.targetIndex);
								rewardAdResultSignal.AddListener(RewardResultEvent);
								requestRvSignal.Dispatch(new GameElementData(GameElementType.State, tallenorAssetData.targetAssetId, 0));
							}
						}, TallenorSettings.Instance.isRvTestMode, string.Empty));
					}
					else if (!useRankLock || !rankLock)
					{
						gameData.curTallenorStoreType = TallenorStoreType.Mini;
						GameMainController.Instance.ShowPopup("UIPrefabs/MiniStorePrefab", IModalMaskType.NonMasked);
					}
				}
				else
				{
					mIsCanDrag = true;
					// Hides either the attached tool clone's image or the icon itself while it is
					// being dragged; OnEndDrag shows it again.
					if (mTargetImage.transform.Find("ItemDragToolButton(Clone)") != null)
					{
						mTargetImage.transform.Find("ItemDragToolButton(Clone)").GetComponentInChildren<Image>().enabled = false;
					}
					else
					{
						mTargetImage.enabled = false;
					}
					if (tallenorAssetData.targetCategoryType != AssetCategoryType.Nail_Ring && tallenorAssetData.targetCategoryType != AssetCategoryType.Nail_Accessories)
					{
						// Eases the camera toward a drag framing position; OnPointerUp moves it
						// back.
						LeanTween.moveLocal(Camera.main.gameObject, new Vector3(0.054f, 1.5f, 0.24f), 0.3f).setEase(LeanTweenType.easeOutQuad);
					}
					gameNailDragToolView.OnDrag(eventData);
				}
				break;
			case DragDirection.Vertical:
				IsDrag = true;
				SetScrollData(eventData);
				break;
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Only horizontal drags were forwarded to the tool, so only they get its end call.
		if (dragDir == DragDirection.Horizontal)
		{
			gameNailDragToolView.OnEndDrag(eventData);
		}
		if (mTargetImage.transform.Find("ItemDragToolButton(Clone)") != null)
		{
			mTargetImage.transform.Find("ItemDragToolButton(Clone)").GetComponentInChildren<Image>().enabled = true;
		}
		else
		{
			mTargetImage.enabled = true;
		}
		dragDir = DragDirection.None;
		mIsCanDrag = true;
		// The ScrollRect always gets begin and end calls, but only vertical drags send it OnDrag.
		scrollRect.OnEndDrag(eventData);
	}

	private void SetScrollData(PointerEventData eventData)
	{
		scrollRect.OnDrag(eventData);
	}

	private void ItemButtonSelectedEvent(TallenorAssetData pTargetAssetData)
	{
		if (pTargetAssetData.targetCategoryType == tallenorAssetData.targetCategoryType)
		{
			// Only buttons in the same category react: the matching asset shows its selection
			// marker and the others hide theirs.
			mIsSelect = pTargetAssetData.targetAssetId == tallenorAssetData.targetAssetId;
			mSelectObj.SetActive(mIsSelect);
		}
	}

	private void InitLoackStatus()
	{
		mLockekObj.SetActive(value: false);
		mGetFreeObj.SetActive(value: false);
		// The item is unlocked if it is not locked by default, if the product is purchased
		// (AllItems by default), or if it is a default dress.
		mIsUnlocked = (!tallenorAssetData.lockDefault || GameMainController.Instance.IsPurchased(targetProductId) || gameData.IsDefaultDress(tallenorAssetData.targetAssetId));
		if (!mIsUnlocked)
		{
			if (useRvLock)
			{
				// An ad unlock earned earlier is kept in gameData by asset id.
				mIsUnlocked = gameData.GetExistRvButtonData(tallenorAssetData.targetAssetId);
				if (!mIsUnlocked)
				{
					// Ad readiness needs both CanShowAds and the plugin's ready flag. The button
					// shows the free badge when ready, otherwise the lock icon.
					mIsRvReady = gameRecord.CanShowAds;
					if (mIsRvReady)
					{
						mIsRvReady = pluginManager.RvIsReady;
					}
					pluginManager.ButtonRvAvailableRecord(tallenorAssetData.targetCategoryType, tallenorAssetData.targetIndex, mIsRvReady);
					mLockekObj.SetActive(!mIsRvReady);
					mGetFreeObj.SetActive(mIsRvReady);
				}
			}
			else
			{
				mLockekObj.SetActive(value: true);
			}
		}
	}

	private void RewardResultEvent(bool pResult, GameElementData pData)
	{
		// Ignores results meant for other buttons listening on the same signal.
		if (pData.key != tallenorAssetData.targetAssetId)
		{
			return;
		}
		if (pResult)
		{
			if (getFreeEffect != null)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(getFreeEffect);
				gameObject.transform.SetParent(base.transform);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localEulerAngles = Vector3.zero;
				gameObject.transform.localScale = new Vector3(160f, 130f, 1f);
			}
			gameData.AddRvGetButtonDatas(tallenorAssetData.targetAssetId);
		}
		// Refresh is dispatched even when the reward failed. The listener is removed so the next
		// request adds it fresh.
		TallenorSignals.refreshButtonRvSignal.Dispatch();
		rewardAdResultSignal.RemoveListener(RewardResultEvent);
	}
}
